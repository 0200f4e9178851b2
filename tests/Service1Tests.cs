/*
 * Posts JSON requests to the hosted Service1 at its getproposaldetail route and checks the
 * deserialized answers. These cover details by proposal number or by member code, the request's
 * validation messages, and the log rows a call leaves. Each test clears the kept output lines
 * first, so WaitFor sees only its own.
 */
using System.Linq;
using System.Net;
using BraveTix;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    [Collection("hosts")]
    public class Service1Tests
    {
        readonly Hosts hosts;

        public Service1Tests(Hosts hosts)
        {
            this.hosts = hosts;
            hosts.Forget();
        }

        /// <summary>
        /// Sends the three fields as a Request body with a JSON content type and reads the reply
        /// into Getproposaldetail. A null argument is sent as a JSON null.
        /// </summary>
        static Getproposaldetail Call(string proposalNumber, string sourceName, string memberCode)
        {
            using (WebClient web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                string body = JsonConvert.SerializeObject(new Request { ProposalNumber = proposalNumber, SourceName = sourceName, MemberCode = memberCode });
                return JsonConvert.DeserializeObject<Getproposaldetail>(web.UploadString(Hosts.ServiceUrl + "/getproposaldetail", body));
            }
        }

        [Fact]
        public void ByProposalNumberAnswersItsDetailsAndLogsTheCall()
        {
            // Single fails the test unless exactly one Response comes back for one proposal.
            Response r = Call("PR100001", "Customer Portal", "").Response.Single();

            Assert.Equal("Fetched Successfully", r.responsemessege);
            Assert.Equal("Health Shield", r.Product);
            Assert.Equal("Gold", r.Plan);
            // Dates come back as day/month/year strings.
            Assert.Equal("01/04/2026", r.PolicyStartDate);
            Assert.Equal("31/03/2027", r.PolicyEndDate);
            Assert.Equal("Arun K Mehta", r.Policy_Holder_Name);
            Assert.Equal("13570", r.premiumDetails.Single().Gross_Premium);
            Assert.Equal(new[] { "PC1001", "PC1002" }, r.memberdetails.Select(m => m.Partycode));
            // The first member's history statuses are compared as a sequence, so their order
            // matters.
            Assert.Equal(new[] { "UWPEND", "ISSUED" }, r.memberdetails[0].memberhistorydetails.Select(h => h.member_substatus));
            // Back-end codes come translated through CodeLookup.
            Assert.Equal("Male", r.Gender);
            Assert.Equal("Spouse", r.Relation);
            // A Wellness ID makes it a wellness policy, whatever the holder's other details hold.
            Assert.Equal("Y", r.EW_Policy);
            // The request's log row, and the back-end call's, each get their answer.
            hosts.WaitFor("ServiceLog", "Service1.svc/getproposaldetail", "Fetched Successfully");
            hosts.WaitFor("ServiceLog", "getEntity?proposalNumber=PR100001", "Health Shield");
        }

        [Fact]
        public void ByMemberCodeAnswersEveryProposalOfTheMember()
        {
            Getproposaldetail answer = Call(null, "Customer Portal", "PC1001");

            // Sorting before comparing keeps the check independent of the order the answers arrive
            // in.
            Assert.Equal(new[] { "PR100001", "PR100002" }, answer.Response.Select(r => r.ProposalNumber).OrderBy(n => n));
            Assert.All(answer.Response, r => Assert.Equal("Fetched Successfully", r.responsemessege));
            // Given a proposal number too, its answer stays beside those of the member (PC1002: PR100001).
            Assert.Equal(new[] { "PR100001", "PR100002" },
                Call("PR100002", "Customer Portal", "PC1002").Response.Select(r => r.ProposalNumber).OrderBy(n => n));
            // A member the back end finds nothing for gets no details, not a fault.
            Assert.Null(Call("", "Customer Portal", "PC404").Response);
        }

        [Fact]
        public void WithNeitherNumberNorMemberCodeAsksForThem()
        {
            // The message is matched exactly, double space included.
            Assert.Equal("You must provide either a valid Proposal Number  or Member Code with SourceName.",
                Call("", "Customer Portal", "").Response.Single().responsemessege);
        }

        /// <summary>
        /// Each row fails one check: an empty or null source name, a source name the service
        /// rejects, or a proposal number the back end does not know.
        /// </summary>
        [Theory]
        [InlineData("PR100001", "", "Enter Source Name")]
        [InlineData("PR100001", null, "Enter Source Name")]
        [InlineData("PR100001", "Agency", "Enter Valid Source Name")]
        [InlineData("PR404", "Customer Portal", "Invalid Proposal Number")]
        // PR100003 has no plan name: the failure is answered, not an empty list.
        [InlineData("PR100003", "Customer Portal", "Object reference not set to an instance of an object")]
        public void TheRequestsChecks(string proposalNumber, string sourceName, string message)
        {
            // Passing null as the member code leaves only the proposal number to look up.
            Assert.Equal(message, Call(proposalNumber, sourceName, null).Response.Single().responsemessege);
        }
    }
}
