using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace goki.Tests
{
    public class ActionTests : IClassFixture<ServiceFixture>
    {
        readonly string url;

        public ActionTests(ServiceFixture service)
        {
            url = "url=" + service.Url;
        }

        static string Booking(string content)
        {
            // Each call makes its own temporary file, and the returned filename= argument hands
            // its path to the program.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            return "filename=" + file;
        }

        static string BookingFor(string room)
        {
            return Booking("{\"booker\":{\"firstName\":\"Ada\"},\"pmsNumber\":\"PMS-" + room + "\",\"adultCount\":2,\"parentSpaceId\":\"" + room + "\"}");
        }

        [Fact]
        public void RegistersTheCallbackAndLogsTheIntegrationId()
        {
            var (code, _, log) = Goki.Run("action=init", "accesstoken=demo-access-token", "siteid=demo-site", url);
            Assert.Equal(0, code);
            Assert.Matches(@" Success: [0-9a-f-]{36}\n$", log);
        }

        [Fact]
        public void SiteOfAnotherTokenLogsTheServiceError()
        {
            var (code, _, log) = Goki.Run("action=init", "accesstoken=demo-access-token", "siteid=other-site", url);
            Assert.Equal(1, code);
            Assert.EndsWith(" Error:site other-site not found\n", log);
        }

        [Fact]
        public void BlankSiteIsRefusedBeforeAnyCall()
        {
            // With no siteid argument the blank default applies, which the program rejects.
            var (code, _, log) = Goki.Run("action=init", "accesstoken=demo-access-token", "url=http://127.0.0.1:9");
            Assert.Equal(1, code);
            Assert.EndsWith(" site blank or missing\n", log);
        }

        [Fact]
        public void RoomNameIsSwappedForItsIdAndTheBookingIsStored()
        {
            var (code, output, log) = Goki.Run("action=reservation", "accesstoken=demo-access-token", BookingFor("Room 102"), url);
            Assert.Equal(0, code);
            string id = Regex.Match(log, @" Success: ([0-9a-f-]{36})\n$").Groups[1].Value;
            Assert.NotEqual("", id);
            // The program prints the service's reply, which is the booking as the service stored it.
            Assert.Contains("\"parentSpaceId\":\"space-102\"", output);
            Assert.Contains("\"id\":\"" + id + "\"", output);
        }

        [Fact]
        public void RoomTheSiteLacksLogsTheServiceError()
        {
            var (code, _, log) = Goki.Run("action=reservation", "accesstoken=demo-access-token", BookingFor("Room 999"), url);
            Assert.Equal(1, code);
            Assert.EndsWith(" Error:space Room 999 is unknown\n", log);
        }

        [Fact]
        public void RefusedTokenIsLoggedAsAnError()
        {
            var (code, _, log) = Goki.Run("action=reservation", "accesstoken=bad-token", BookingFor("Room 101"), url);
            Assert.Equal(1, code);
            Assert.Matches(@" Error: .+\n$", log);
        }

        [Fact]
        public void MissingFileIsLoggedBeforeAnyCall()
        {
            var (code, _, log) = Goki.Run("action=reservation", "accesstoken=demo-access-token", "filename=no-such-booking.json", "url=http://127.0.0.1:9");
            Assert.Equal(1, code);
            Assert.Contains(" Error: file error ", log);
        }

        [Fact]
        public void FileThatIsNotJsonIsLoggedBeforeAnyCall()
        {
            var (code, _, log) = Goki.Run("action=reservation", "accesstoken=demo-access-token", Booking("not json"), "url=http://127.0.0.1:9");
            Assert.Equal(1, code);
            Assert.Contains(" Error: deserializing file ", log);
        }
    }
}
