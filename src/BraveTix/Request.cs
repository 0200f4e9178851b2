/*
 * Data shapes for the service's input and for the member search call: the incoming request, the
 * body sent to the search endpoint and the search reply, all written or read by
 * JavaScriptSerializer.
 */
using System.Collections.Generic;

namespace BraveTix
{
    /// <summary>
    /// Service1 needs either ProposalNumber, or both MemberCode and SourceName.
    /// </summary>
    public class Request
    {
        public string ProposalNumber { get; set; }
        public string SourceName { get; set; }

        public string MemberCode { get; set; }
    }


    public class AdvanceSearch
    {
        public object name { get; set; }
        public object value { get; set; }
    }

    /// <summary>
    /// Service1 sets only partyCode, so advanceSearch is serialized as null.
    /// </summary>
    public class SearchReq
    {
        public string partyCode { get; set; }
        public List<AdvanceSearch> advanceSearch { get; set; }
    }

    public class Response2
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public object messages { get; set; }
    }
    public class Searchentityres
    {
        public List<SearchEntityDetail> searchEntityDetail { get; set; }
        public Response2 response { get; set; }
        public int count { get; set; }
        public object resultCount { get; set; }
    }

    /// <summary>
    /// Service1 reads only proposalNumber from each entry.
    /// </summary>
    public class SearchEntityDetail
    {
        public string policyNumber { get; set; }
        public string proposalNumber { get; set; }
        public string statusCode { get; set; }
        public string statusCodeDescription { get; set; }
        public string inceptionDate { get; set; }
        public string expiryDate { get; set; }
        public string productCode { get; set; }
        public List<SearchResult> searchResult { get; set; }
    }

    public class SearchResult
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
