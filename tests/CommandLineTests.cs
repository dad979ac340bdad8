/*
 * Checks argument parsing and the log header by running the built program with bad or incomplete
 * arguments; each case exits with code 1.
 */
using Xunit;

namespace goki.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void NoArgumentsPrintsUsageAndExits1()
        {
            // With no arguments Goki.Run adds no path=, and the program stops at the usage before
            // writing any log, so the log is empty.
            var (code, output, log) = Goki.Run();
            Assert.Equal(1, code);
            Assert.Contains("missing parameter: action", output);
            Assert.Contains("accesstoken (mandatory)", output);
            Assert.Contains("filename (optional)", output);
            Assert.Equal("", log);
        }

        [Theory]
        [InlineData("colour=red")]
        [InlineData("action")]
        public void ArgumentOutsideTheTablePrintsUsageAndExits1(string arg)
        {
            var (code, output, _) = Goki.Run("action=init", "accesstoken=x", arg);
            Assert.Equal(1, code);
            Assert.Contains("invalid argument: " + arg, output);
            Assert.Contains("usage:", output);
        }

        [Fact]
        public void UnknownActionIsLoggedAfterTheHeaderAndExits1()
        {
            var (code, _, log) = Goki.Run("action=other", "accesstoken=x");
            Assert.Equal(1, code);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d goki", log);
            // Header lines follow insertion order: the given arguments, with path= appended last
            // by Goki.Run, then the defaults of unset names.
            Assert.Contains("\naction=other\naccesstoken=x\npath=", log);
            Assert.Contains("\nsiteid=\nfilename=\n", log);
            Assert.EndsWith(" invalid action: other\n", log);
        }
    }
}
