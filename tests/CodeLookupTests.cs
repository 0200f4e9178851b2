/*
 * Checks CodeLookup against its built-in CSV: a code read in each direction, and an unknown Gender
 * code that comes back as an empty string.
 */
using BraveTix;
using Xunit;

namespace Tests
{
    public class CodeLookupTests
    {
        [Fact]
        public void TurnsACodeIntoItsFilterCodeOrDescriptionAndAnUnknownOneIntoEmpty()
        {
            Assert.Equal("Customer Portal", CodeLookup.GetReferenceValue("Source_Code", "CUSTPORT", "bancs_Code_TO_filter_Code"));
            Assert.Equal("Family Floater", CodeLookup.GetReferenceValue("SumInsuredType", "FLT", "bancs_Code_TO_filter_desc"));
            Assert.Equal("", CodeLookup.GetReferenceValue("Gender", "X", "bancs_Code_TO_filter_desc"));
        }
    }
}
