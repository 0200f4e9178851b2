/*
 * Serves the proposal detail operation: it logs the incoming request, checks that it names a
 * proposal or a member, fetches proposal JSON over HTTP and hands each body to
 * Proposalnum_Req.getproposaldetail. A proposal number leads to one getEntity call. A member code
 * leads to a search, and each distinct proposal number it returns is fetched from the underwriting
 * endpoint, with the records appended to the same result. Every outbound call is logged by
 * inserting a row and then updating it by id with the response. The row for the incoming request
 * is updated with the serialized result after each parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using ClaimSearchINFO;

namespace BraveTix
{
   public class Service1 : IService1
    {
        public Getproposaldetail getproposaldetail(Request req)
        {
            string requestLog = string.Empty;
            string searchLog = string.Empty;
            string detailLog = string.Empty;
            string logres = string.Empty;

            DAL dal = new DAL();
            SearchReq searchReq = new SearchReq();
            Getproposaldetail detail = new Getproposaldetail();
            Hashtable serLog = new Hashtable();
            APIRequest apiRequest = new APIRequest();
            Apirequest1 entitySearch = new Apirequest1();

            string sourname = string.Empty;

            Proposalnum_Req p = new Proposalnum_Req();
            string snum = string.Empty;
            List<string> numbers = new List<string>();

            // Returned only for the validation failure.
            Getproposaldetail errorDetail = new Getproposaldetail();
            errorDetail.Response = new List<Response>();


            string source =  req.SourceName;
            string mcode = req.MemberCode;
            // Only the proposal number is defaulted to empty; SourceName and MemberCode may stay
            // null.
            string pnum = req.ProposalNumber ?? "";


            // Both URLs are built from the APIBaseUrl setting. The proposal number is escaped, so
            // characters such as & or spaces cannot change the query.
            string getEntityUrl = System.Configuration.ConfigurationManager.AppSettings.Get("APIBaseUrl") + "/RenewalRetail/getEntity?proposalNumber="+Uri.EscapeDataString(pnum)+"";
            string searchEntityUrl = System.Configuration.ConfigurationManager.AppSettings.Get("APIBaseUrl") + "/HealthCore/searchEntity";

            requestLog = new JavaScriptSerializer().Serialize(req);
            serLog.Clear();
            // OperationContext.Current is set only inside a WCF operation, so this line needs the
            // service host. The request is logged before validation, so rejected requests are
            // recorded too, but their row never receives a response.
            serLog.Add("@RequestUri", System.ServiceModel.OperationContext.Current.IncomingMessageHeaders.To.ToString());
            serLog.Add("@RequestMessage", requestLog);
            int requestLogId = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
            searchReq.partyCode = req.MemberCode;

            searchLog = new JavaScriptSerializer().Serialize(searchReq);
            // Rejects the request when there is no proposal number and either the source name or
            // the member code is missing. For example, a member code without a source name is
            // rejected, while a proposal number alone passes and, when the fetch succeeds, is
            // answered with "Enter Source Name".
            if (string.IsNullOrEmpty(pnum) && (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(mcode)))
            {
                var error1 = new Response
                {
                    responsemessege = "You must provide either a valid Proposal Number " +
                    " or Member Code with SourceName."

                };
                errorDetail.Response.Add(error1);
                return errorDetail;
            }
            else
            {

                if (!string.IsNullOrEmpty(req.ProposalNumber))
                {
                    serLog.Clear();
                    serLog.Add("@RequestUri", getEntityUrl);
                    serLog.Add("@RequestMessage", "");
                    int logid = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
                    // On failure logres holds the exception message, which does not parse as JSON
                    // and ends up as "Invalid Proposal Number". Every "200_" substring is removed
                    // from the body before it is logged and parsed.
                    apiRequest.callApi(getEntityUrl, ref logres);
                    logres = logres.Replace("200_", "");
                    serLog.Clear();
                    serLog.Add("@Id", logid);
                    serLog.Add("@ResMessage", logres);
                    dal.execute_sprc("SP_UpdateLogs", serLog);
                    sourname = req.SourceName;
                    // A null or empty source name is passed through as is, and getproposaldetail
                    // answers it with its own message.
                    if (sourname != "" && sourname != null)
                    {
                            detail = p.getproposaldetail(logres, sourname);

                            detailLog = new JavaScriptSerializer().Serialize(detail);
                            serLog.Clear();
                            serLog.Add("@Id", requestLogId);
                            serLog.Add("@ResMessage", detailLog);
                            dal.execute_sprc("SP_UpdateLogs", serLog);
                       
                    }

                    else if (sourname == "" || sourname == null)
                    {
                        detail = p.getproposaldetail(logres, sourname);

                        detailLog = new JavaScriptSerializer().Serialize(detail);
                        serLog.Clear();
                        serLog.Add("@Id", requestLogId);
                        serLog.Add("@ResMessage", detailLog);
                        dal.execute_sprc("SP_UpdateLogs", serLog);
                    }
                }
                // Runs independently of the proposal-number branch, so a request with both values
                // returns the getEntity record followed by the records found for the member.
                if (!string.IsNullOrEmpty(req.MemberCode))
                {
                    serLog.Clear();
                    serLog.Add("@RequestUri", searchEntityUrl);
                    serLog.Add("@RequestMessage", searchLog);
                    int searchLogId = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
                    // logres is reused here and now holds the search reply, which is parsed as
                    // Searchentityres.
                    entitySearch.callsearchEntityApi(searchEntityUrl, searchLog, ref logres);
                    logres = logres.Replace("200_", "");
                    serLog.Clear();
                    serLog.Add("@Id", searchLogId);
                    serLog.Add("@ResMessage", logres);
                    dal.execute_sprc("SP_UpdateLogs", serLog);

                    Searchentityres res = new JavaScriptSerializer().Deserialize<Searchentityres>(logres);
                    // A reply without searchEntityDetail is treated as an empty list, and the
                    // HashSet drops duplicates; for example, numbers P1, P1, P2 lead to two
                    // underwriting calls. HashSet order is not guaranteed to follow the search
                    // order.
                    foreach (var prop in res.searchEntityDetail ?? new List<SearchEntityDetail>())
                    {
                        snum = prop.proposalNumber.ToString();
                        numbers.Add(snum);
                    }
                    HashSet<string> set = new HashSet<string>(numbers);
                    int uniqueCount = set.Count;
                    if (uniqueCount > 0)
                    {
                        if (res.response.responseCode == "200" && uniqueCount > 0)
                        {
                            // If Response is still null, for example on a fresh detail when only a
                            // member code was given, it is created here. With a proposal number,
                            // it already holds that record and the new ones are appended.
                            detail.Response = detail.Response ?? new List<Response>(uniqueCount);
                            foreach (string n in set)
                            {

                                String underwritingUrl = System.Configuration.ConfigurationManager.AppSettings.Get("UnderwritingBaseUrl") + "/BaNCSServicesHL/api/UnderwritingServices/HealthMember/13.0/getEntity?proposalNumber=" + Uri.EscapeDataString(n);
                                serLog.Clear();
                                serLog.Add("@RequestUri", underwritingUrl);
                                serLog.Add("@RequestMessage", "");
                                int logid = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
                                apiRequest.callApi(underwritingUrl, ref logres);
                                logres = logres.Replace("200_", "");
                                serLog.Clear();
                                serLog.Add("@Id", logid);
                                serLog.Add("@ResMessage", logres);
                                dal.execute_sprc("SP_UpdateLogs", serLog);
                                sourname = req.SourceName;
                                if (sourname != "" && sourname != null)
                                {
                                    // Only the Response list of each parsed result is kept; its
                                    // RefundInfo and ReneweInfo entries are not copied. The
                                    // request log row is rewritten after every proposal with the
                                    // cumulative result.
                                    detail.Response.AddRange(p.getproposaldetail(logres, sourname).Response);

                                    detailLog = new JavaScriptSerializer().Serialize(detail);
                                    serLog.Clear();
                                    serLog.Add("@Id", requestLogId);
                                    serLog.Add("@ResMessage", detailLog);
                                    dal.execute_sprc("SP_UpdateLogs", serLog);

                                }

                                else if (sourname == "" || sourname == null)
                                {
                                    detail.Response.AddRange(p.getproposaldetail(logres, sourname).Response);

                                    detailLog = new JavaScriptSerializer().Serialize(detail);
                                    serLog.Clear();
                                    serLog.Add("@Id", requestLogId);
                                    serLog.Add("@ResMessage", detailLog);
                                    dal.execute_sprc("SP_UpdateLogs", serLog);
                                }
                            }
                        }
                    }
                }
               
                // With only a member code and no search hits, detail is returned as constructed,
                // with no records added.
                return detail;
               }
                
            }
        }
}
