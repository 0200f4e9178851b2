/*
 * Checks the answers ESBLoggerDBUtility gives for policy numbers the back end knows, with the back
 * end and database processes started once by the shared Hosts fixture of the hosts collection.
 */
using GETNetPremium_Portal;
using Xunit;

namespace Tests
{
    [Collection("hosts")]
    public class EsbCallTests
    {
        [Fact]
        public void MakeCallHRAmountGivesThePolicyOrThePartysLastMonth()
        {
            ESBLoggerDBUtility esb = new ESBLoggerDBUtility();
            // With "dummy" the policy's own amount comes back, a party code gives a different
            // figure, and an unknown policy gives "0.0", not an empty string.
            Assert.Equal("1520.75", esb.MakeCallHRAmount("2101003", "dummy"));
            Assert.Equal("702.25", esb.MakeCallHRAmount("2101003", "PC1001"));
            Assert.Equal("0.0", esb.MakeCallHRAmount("9999", "dummy"));
        }

        /// <summary>
        /// Each policy reaches a different answer: the not-available message, one of two coded
        /// refusals, or a quote.
        /// </summary>
        [Theory]
        [InlineData("9999", "HB|Not available in JARVIS")]
        [InlineData("2101001", "01|There is no Renewed Quotes available for this policy number. Please contact our Customer Care.")]
        [InlineData("2101002", "02|There is already active renewed Policy no : 2201002 available for the given policy number. Please contact our Customer Care.")]
        [InlineData("2101003", "RP3001")]
        [InlineData("2101004", "RP4001")]
        public void MakeCallSplitTakesTheFirstBranchThatMatches(string policyNumber, string answer)
        {
            Assert.Equal(answer, new ESBLoggerDBUtility().MakeCallSplit(policyNumber));
        }

        [Fact]
        public void MakeCallSplitAsksTheGroupServiceOnlyForTheGroupDomain()
        {
            ESBLoggerDBUtility esb = new ESBLoggerDBUtility();
            // The same group policy is found only when "Group" is passed as the domain.
            Assert.Equal("GRP5001", esb.MakeCallSplit("G2101005", "Group"));
            Assert.Equal("HB|Not available in JARVIS", esb.MakeCallSplit("G2101005"));
        }

        [Fact]
        public void GetCombiQuotesJoinsTheAnswersInInputOrder()
        {
            // The trailing comma adds no empty answer, and answers keep the input's order.
            Assert.Equal("RP4001,RP3001", new ESBLoggerDBUtility().GetCombiQuotes("2101004,2101003,"));
        }

        [Fact]
        public void MakeCallGivesTheFirstRenewedQuote()
        {
            Assert.Equal("RP3001", new ESBLoggerDBUtility().MakeCall("2101003"));
        }
    }
}
