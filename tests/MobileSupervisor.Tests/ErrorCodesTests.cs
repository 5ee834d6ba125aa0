/*
 * Checks ErrorCodes.GetErrorDescription. A known FMA code gives its fixed text, an unknown code or
 * null gives null, and a code with placeholders fills them from the static str_values dictionary,
 * which must be set before the call.
 */
using MobileSupervisor.View;
using Xunit;

namespace MobileSupervisor.Tests
{
    public class ErrorCodesTests
    {
        [Fact]
        public void KnownCodesGiveTheirTextAndUnknownOnesNull()
        {
            Assert.Equal("Session no longer valid. Please Login.", ErrorCodes.GetErrorDescription("FMA0003"));
            Assert.Null(ErrorCodes.GetErrorDescription("FMA4242"));
            Assert.Null(ErrorCodes.GetErrorDescription(null));
        }

        [Fact]
        public void ParameterisedCodesAreBuiltFromTheValues()
        {
            ErrorCodes.str_values["Action"] = "DROP";
            ErrorCodes.str_values["Status"] = "Closed";
            Assert.Equal("Cannot perform action [DROP] with job status of [Closed]", ErrorCodes.GetErrorDescription("FMA0019"));
        }
    }
}
