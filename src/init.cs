/*
 * Registers a site with the check-in service. Run first checks that the access token and site id
 * are non-empty, then sends one multipart PATCH request and prints the raw reply. It parses the
 * reply into Root and logs either the error message or the returned integration id. Failures are
 * reported only through the log and by setting Program.status to 1, so Program.g must exist before
 * Run is called.
 */
using System;
using System.Threading.Tasks;
using RestSharp;
using Newtonsoft.Json;

namespace goki
{
    class Init
    {
        public static async Task Run(string accessToken, string site, string url)
        {
            // Only the empty string is rejected here; a null token passes this check.
            if (accessToken == "")
            {
                Program.g.WriteLog("accessToken blank or missing");
                Program.status = 1;
                return;
            }
            if (site == "")
            {
                Program.g.WriteLog("site blank or missing");
                Program.status = 1;
                return;
            }

            try
            {
                // Any exception in this block, from the network call, from parsing the reply or
                // from reading data or error when the reply lacks them, reaches the catch below
                // and sets status to 1.
                var client = new RestClient(url);
                var request = new RestRequest("/v1/endpoints", Method.PATCH);
                request.AddHeader("client-token", "YOUR-CLIENT-TOKEN");
                request.AddHeader("access-token", accessToken);
                request.AlwaysMultipartFormData = true;
                request.AddParameter("action", "getSpaces");
                request.AddParameter("token", site);
                request.AddParameter("method", "POST");
                request.AddParameter("url", "http://portal.vendor.example:3666/endpoint/spaces");

                IRestResponse response = await client.ExecuteAsync(request);
                Console.WriteLine(response.Content);

                Root resp = JsonConvert.DeserializeObject<Root>(response.Content);

                if (resp.error != null)
                {
                    Program.status = 1;
                    Program.g.WriteLog("Error:" + resp.error.message);
                }
                else
                {
                    Program.g.WriteLog("Success: " + resp.data.integrationId);

                }
            }
            catch (Exception e)
            {
                Program.status = 1;
                Program.g.WriteLog("Error: " + e.Message);
            }
        }

    }
    /// <summary>
    /// Shape of the reply's data member; of its fields, only integrationId is read.
    /// </summary>
    class Data
    {
        public string integrationId { get; set; }
        public string action { get; set; }
        public string method { get; set; }
        public string url { get; set; }
        public string token { get; set; }
    }

    public class Error
    {
        public int code { get; set; }
        public string title { get; set; }
        public int status { get; set; }
        public string message { get; set; }
        public string reason { get; set; }
    }

    /// <summary>
    /// Top-level reply: a non-null error means failure, otherwise data is read for the success log.
    /// </summary>
    class Root
    {
        public Data data { get; set; }
        public Error error { get; set; }
    }
}
