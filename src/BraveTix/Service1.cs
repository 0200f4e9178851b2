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
            string log = string.Empty;
            string log1 = string.Empty;
            string log2 = string.Empty;
            string logres = string.Empty;
            string datares = string.Empty;

            Getproposaldetail c = new Getproposaldetail();
            DAL validate = new DAL();
            SearchReq reqq = new SearchReq();
            Getproposaldetail cer = new Getproposaldetail();
            Hashtable serLog = new Hashtable();
            APIRequest XlApi = new APIRequest();
            Apirequest1 ap = new Apirequest1();

            string sourname = string.Empty;

            Proposalnum_Req p = new Proposalnum_Req();
            string snum = string.Empty;
            List<string> numbers = new List<string>();

            Getproposaldetail c1 = new Getproposaldetail();
            c1.Response = new List<Response>();
            Response r = new Response();


            string source =  req.SourceName?.ToString();
            string mcode = req.MemberCode?.ToString();
            string pnum = req.ProposalNumber?.ToString() ?? "";


            string api1 = System.Configuration.ConfigurationManager.AppSettings.Get("APIBaseUrl") + "/RenewalRetail/getEntity?proposalNumber="+Uri.EscapeDataString(pnum)+"";
            string api2 = System.Configuration.ConfigurationManager.AppSettings.Get("APIBaseUrl") + "/HealthCore/searchEntity";

            log = new JavaScriptSerializer().Serialize(req);
            serLog.Clear();
            serLog.Add("@RequestUri", System.ServiceModel.OperationContext.Current.IncomingMessageHeaders.To.ToString());
            serLog.Add("@RequestMessage", log);
            int logid1 = validate.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
            reqq.partyCode = req.MemberCode?.ToString();

            log1 = new JavaScriptSerializer().Serialize(reqq);
            if (string.IsNullOrEmpty(pnum) && (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(mcode)))
            {
                var error1 = new Response
                {
                    responsemessege = "You must provide either a valid Proposal Number " +
                    " or Member Code with SourceName."

                };
                c1.Response.Add(error1);
                return c1;
            }
            else
            {

                if (!string.IsNullOrEmpty(req.ProposalNumber))
                {
                    serLog.Clear();
                    serLog.Add("@RequestUri", api1);
                    serLog.Add("@RequestMessage", "");
                    int logid = validate.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
                    XlApi.callApi(api1, ref logres);
                    logres = logres.Replace("200_", "");
                    serLog.Clear();
                    serLog.Add("@Id", logid);
                    serLog.Add("@ResMessage", logres);
                    validate.execute_sprc("SP_UpdateLogs", serLog);
                    sourname = req.SourceName?.ToString();
                    if (sourname != "" && sourname != null)
                    {
                            cer = p.getproposaldetail(logres, sourname);

                            log2 = new JavaScriptSerializer().Serialize(cer);
                            serLog.Clear();
                            serLog.Add("@Id", logid1);
                            serLog.Add("@ResMessage", log2);
                            validate.execute_sprc("SP_UpdateLogs", serLog);
                       
                    }

                    else if (sourname == "" || sourname == null)
                    {
                        cer = p.getproposaldetail(logres, sourname);

                        log2 = new JavaScriptSerializer().Serialize(cer);
                        serLog.Clear();
                        serLog.Add("@Id", logid1);
                        serLog.Add("@ResMessage", log2);
                        validate.execute_sprc("SP_UpdateLogs", serLog);
                    }
                }
                if (!string.IsNullOrEmpty(req.MemberCode))
                {
                    serLog.Clear();
                    serLog.Add("@RequestUri", api2);
                    serLog.Add("@RequestMessage", log1);
                    int logid2 = validate.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
                    ap.callsearchEntityApi(api2, log1, ref logres);
                    logres = logres.Replace("200_", "");
                    serLog.Clear();
                    serLog.Add("@Id", logid2);
                    serLog.Add("@ResMessage", logres);
                    validate.execute_sprc("SP_UpdateLogs", serLog);

                    Searchentityres res = new JavaScriptSerializer().Deserialize<Searchentityres>(logres);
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
                            cer.Response = cer.Response ?? new List<Response>(uniqueCount);
                            foreach (string n in set)
                            {

                                String api3 = System.Configuration.ConfigurationManager.AppSettings.Get("UnderwritingBaseUrl") + "/BaNCSServicesHL/api/UnderwritingServices/HealthMember/13.0/getEntity?proposalNumber=" + Uri.EscapeDataString(n);
                                serLog.Clear();
                                serLog.Add("@RequestUri", api3);
                                serLog.Add("@RequestMessage", "");
                                int logid = validate.execute_sprc_with_return("sp_TPA_InsertServiceLog", serLog);
                                XlApi.callApi(api3, ref logres);
                                logres = logres.Replace("200_", "");
                                serLog.Clear();
                                serLog.Add("@Id", logid);
                                serLog.Add("@ResMessage", logres);
                                validate.execute_sprc("SP_UpdateLogs", serLog);
                                sourname = req.SourceName?.ToString();
                                if (sourname != "" && sourname != null)
                                {
                                    cer.Response.AddRange(p.getproposaldetail(logres, sourname).Response);

                                    log2 = new JavaScriptSerializer().Serialize(cer);
                                    serLog.Clear();
                                    serLog.Add("@Id", logid1);
                                    serLog.Add("@ResMessage", log2);
                                    validate.execute_sprc("SP_UpdateLogs", serLog);

                                }

                                else if (sourname == "" || sourname == null)
                                {
                                    cer.Response.AddRange(p.getproposaldetail(logres, sourname).Response);

                                    log2 = new JavaScriptSerializer().Serialize(cer);
                                    serLog.Clear();
                                    serLog.Add("@Id", logid1);
                                    serLog.Add("@ResMessage", log2);
                                    validate.execute_sprc("SP_UpdateLogs", serLog);
                                }
                            }
                        }
                    }
                }
               
                return cer;
               }
                
            }
        }
}
