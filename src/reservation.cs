/*
 * Creates or updates a reservation from a JSON file. Run checks its inputs, reads and parses the
 * file into a Booking, and fetches the space list. It replaces the booking's parentSpaceId with
 * the id of the space whose name matches it, then sends the booking in a PATCH request and logs
 * the returned reservation id or error message. The nested types describe both replies, and each
 * failure sets Program.status to 1 and logs a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using RestSharp;
using Newtonsoft.Json;

namespace goki
{
    class Reservation
    {

        public static async Task Run(string accessToken, string filename, string url)
        {
            if (accessToken == "")
            {
                Program.g.WriteLog("accessToken blank or missing");
                Program.status = 1;
                return;
            }
            // As with the token, only an empty string is rejected.
            if (filename == "")
            {
                Program.g.WriteLog("filename blank or missing");
                Program.status = 1;
                return;
            }
            string json = "";

            // Read and parse errors return early with their own log text, so no request is sent
            // for an unreadable or unparsable file.
            try
            {
                json = File.ReadAllText(filename);
            }
            catch (Exception e)
            {
                Program.status = 1;
                Program.g.WriteLog("Error: file error " + e.Message);
                return;
            }

            Booking booking = new Booking();

            try
            {
                booking = JsonConvert.DeserializeObject<Booking>(json);

            }
            catch (Exception e)
            {
                Program.status = 1;
                Program.g.WriteLog("Error: deserializing file " + e.Message);
                return;
            }





            try
            {
            // Inside Reservation, Root, Data and Error name the nested types below rather than the
            // ones in init.cs, so both replies here are read with the nested shapes.
            var client = new RestClient(url);
            var request = new RestRequest("/v1/spaces", Method.GET);
            request.AddHeader("client-token", "YOUR-CLIENT-TOKEN");
            request.AddHeader("access-token", accessToken);
            IRestResponse response = await client.ExecuteAsync(request);
            Root spaces = JsonConvert.DeserializeObject<Root>(response.Content);
            // The file's parentSpaceId is matched against space names: if it holds a name and a
            // space with that name has some id, that id is sent instead. The first match wins, and
            // with no match the value is sent unchanged.
            foreach (var space in spaces.data.list)
            {
                if (space.name == booking.parentSpaceId)
                {
                    booking.parentSpaceId = space.id;
                    break;
                }
            }

            // A new request replaces the space query, while the client and its base url are
            // reused.
            request = new RestRequest("/v1/reservations", Method.PATCH);
            request.AddHeader("client-token", "YOUR-CLIENT-TOKEN");
            request.AddHeader("access-token", accessToken);
            request.AddHeader("Content-Type", "application/json");

            // The booking is serialized after the lookup, so any swapped-in space id is included;
            // the resulting string is passed as the JSON body.
            string body = JsonConvert.SerializeObject(booking);
            request.AddJsonBody(body);

            response = await client.ExecuteAsync(request);
            Console.WriteLine(response.Content);

            Root resp = JsonConvert.DeserializeObject<Root>(response.Content);


            // A reply with neither error nor data makes the success branch throw, and the catch
            // below logs that as an error.
            if (resp.error != null)
            {
                Program.status = 1;
                Program.g.WriteLog("Error:" + resp.error.message);
            }
            else
            {
                Program.g.WriteLog("Success: " + resp.data.id);

            }
            }
            catch (Exception e)
            {
                Program.status = 1;
                Program.g.WriteLog("Error: " + e.Message);
            }

        }
        /// <summary>
        /// One class covers both replies: list and total come from the space query, the other
        /// fields from the reservation reply, and fields absent from a reply keep their defaults.
        /// </summary>
        internal class Data
        {
            public List<Space> list { get; set; }
            public int total { get; set; }
            public string id { get; set; }
            public string hostelId { get; set; }
            public Booker booker { get; set; }
            public int adultCount { get; set; }
            public int childCount { get; set; }
            public DateTime from { get; set; }
            public DateTime to { get; set; }
            public string fromDate { get; set; }
            public string toDate { get; set; }
            public string pmsNumber { get; set; }
            public string channelManager { get; set; }
            public string channelNumber { get; set; }
            public string sourceName { get; set; }
            public string parentSpaceId { get; set; }
            public string state { get; set; }
            public int owing { get; set; }
            public string owingCurrency { get; set; }
            public PmsMeta pmsMeta { get; set; }
            public DateTime createdAt { get; set; }
            public DateTime updatedAt { get; set; }
        }

        internal class Error
        {
            public int code { get; set; }
            public string title { get; set; }
            public int status { get; set; }
            public string message { get; set; }
            public string reason { get; set; }
        }

        /// <summary>
        /// Only id and name are used, to map a space name to its id.
        /// </summary>
        public class Space
        {
            public string id { get; set; }
            public string name { get; set; }
            public string hostelId { get; set; }
            public string type { get; set; }
            public DateTime createdAt { get; set; }
            public DateTime updatedAt { get; set; }
        }
 

        internal class Root
        {
            public Data data { get; set; }
            public Error error { get; set; }
        }

        internal class Booker
        {
            public string firstName { get; set; }
            public string lastName { get; set; }
            public string email { get; set; }
        }

        internal class PmsMeta
        {
            public string id { get; set; }
            public string groupId { get; set; }
            public string updatedAt { get; set; }
        }

        /// <summary>
        /// Shape expected in the input file and sent as the request body; parentSpaceId carries a
        /// space name on input until Run swaps in the matching id.
        /// </summary>
        internal class Booking
        {
            public Booker booker { get; set; }
            public string fromDate { get; set; }
            public string toDate { get; set; }
            public string channelManager { get; set; }
            public string pmsNumber { get; set; }
            public int adultCount { get; set; }
            public int childCount { get; set; }
            public string state { get; set; }
            public int owing { get; set; }
            public string owingCurrency { get; set; }
            public string channelNumber { get; set; }
            public string sourceName { get; set; }
            public string parentSpaceId { get; set; }
            public PmsMeta pmsMeta { get; set; }
        }
    }
}
