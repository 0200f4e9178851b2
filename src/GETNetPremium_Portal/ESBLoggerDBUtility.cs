/*
 * Calls three HTTP services: a POST for a health-returns amount, and two GETs, one for a renewal
 * proposal and one for renewal details. Each call fills an ESBLoggerOBJ with request and response
 * text and times. In its finally block it passes that object to CallAsyncSaveWebServiceLog, so
 * success and failure are both logged. The log path is delegate BeginInvoke, then a Task that
 * waits on a static AutoResetEvent, then DBServiceLog runs a stored procedure, then the event is
 * set again. This lets only one database write run at a time, across all instances. Missing
 * cross-reference entries take the same route through DBxRefMissing, and the nested classes are
 * the JSON shapes read with Newtonsoft.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GETNetPremium_Portal
{
    public class ESBLoggerDBUtility
    {
        #region HRamount       

        /// <summary>
        /// Returns "0.0" when the call fails or no party matches, because response is only
        /// overwritten on a successful match. Exceptions are logged to the event log and are not
        /// rethrown.
        /// </summary>
        public string MakeCallHRAmount(string pNo, string strPartyCode)
        {
            string apiurl = ConfigurationManager.AppSettings.Get("GetHRAPI");
            string response = "0.0";
            // The policy is always queried with an empty partyCode, and the party is picked out of
            // the response below. CreationDateTime uses a 24-hour clock, and
            // TODID is a fresh GUID on every call.
            string requestJson = "{\"Metadata\": {\"Sender\": {\"ServiceCode\": \"SRV027\",\"LogicalID\": \"BaNCS\", \"TaskID\": \"PolicyWise Retrieval\",\"ReferenceID\": \"10023\", \"CreationDateTime\": \"" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "\",\"TODID\": \"" + Convert.ToString(Guid.NewGuid()) + "\" } }, \"HRS_POLICYWISE_RETRIEVAL\": { \"policy_number\":\"" + pNo + "\",\"partyCode\": \"\"  }}";

            // reqDT is taken before the request is sent, so reqDT and respDT together cover the
            // full round trip.
            ESBLoggerDBUtility.ESBLoggerOBJ objESBLog = new ESBLoggerDBUtility.ESBLoggerOBJ();
            objESBLog.uri = apiurl;
            objESBLog.reqMsg = requestJson;
            objESBLog.reqDT = DateTime.Now;
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(@apiurl);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                // 15000 ms is 15 seconds.
                webRequest.Timeout = 15000;
                Byte[] data = Encoding.UTF8.GetBytes(requestJson);
                Stream newStream = webRequest.GetRequestStream();
                newStream.Write(data, 0, data.Length);
                newStream.Close();

                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                var responseBody = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                webResponse.Close();

                // Deserialization runs before respDT and resMsg are set. If it throws, the catch
                // block logs the exception text instead of the raw body.
                ESBLoggerDBUtility.HRReturnResponse hrResponse = JsonConvert.DeserializeObject<ESBLoggerDBUtility.HRReturnResponse>(responseBody);
                objESBLog.respDT = DateTime.Now;
                objESBLog.resMsg = responseBody;
                

                // The party code "dummy" asks for the policy-level balance; any other code selects
                // one party's latest monthly figure.
                if (strPartyCode == "dummy")
                {
                    if (hrResponse.HRS_POLICYWISE_RETRIEVAL != null)
                        response = hrResponse.HRS_POLICYWISE_RETRIEVAL.hr_balance_policy_level;
                }
                else
                {
                    int yearCount = 0;
                    int monthCount = 0;

                    // The last year entry and its last month entry are used. For example, with 2
                    // year entries and 3 month entries in the second, the value comes from [1] and
                    // then [2]. An empty list gives index -1, which throws and is caught, so the
                    // result stays "0.0".
                    foreach (ESBLoggerDBUtility.partywisehrdetails pwhd in hrResponse.HRS_POLICYWISE_RETRIEVAL.partywise_hr_details)
                    {
                        if (pwhd.partyCode == strPartyCode)
                        {
                            yearCount = pwhd.yearwise_hr_details.Count();
                            monthCount = pwhd.yearwise_hr_details[yearCount - 1].monthwise_hr_details.Count();
                            response = pwhd.yearwise_hr_details[yearCount - 1].monthwise_hr_details[monthCount - 1].cf_health_returns_prev_month;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objESBLog.respDT = DateTime.Now;
                // Apostrophes are removed from the exception text before it is stored as the
                // response message.
                objESBLog.resMsg = ex.ToString().Replace("'", "");
                EventLog.WriteEntry("HRCall Exception", string.Format("Exception while calling " + apiurl + " API polNo : {0} and exceptnDetails : {1}", pNo, ex.Message));
            }
            finally
            {
                // The log is only queued here; the method returns without waiting for the database
                // insert.
                CallAsyncSaveWebServiceLog(objESBLog);
            }
            return response;
        }

        #endregion HRamount

        

        #region GetCombiQuotes
        /// <summary>
        /// GetCombiQuotes
        /// </summary>
        /// <param name="policyNo"></param>
        public string GetCombiQuotes(string policyNo)
        {
            // Trailing commas are trimmed, and then each part gets its own call. For "P1,P2," the
            // calls are for P1 and P2, and the results are joined as "r1,r2". A null or empty
            // input becomes a single call with an empty policy number.
            policyNo = !String.IsNullOrEmpty(policyNo) ? policyNo.TrimEnd(',') : string.Empty;
            List<string> pList = (policyNo.Split(',').ToList());
            string responsestr = string.Empty;
            foreach (var str in pList)
            {
                responsestr = responsestr + MakeCallSplit(str) + ",";
            }
            responsestr = responsestr.TrimEnd(',');
            return responsestr;
        }

        /// <summary>
        /// domain must exactly equal "Group", case included, to pick the group endpoint; anything
        /// else, including null, uses the standard one.
        /// </summary>
        public string MakeCallSplit(string pNo, string domain = null)
        {
            string url = string.Empty;
            if(!string.IsNullOrEmpty(domain) && domain == "Group")
            {
                url = ConfigurationManager.AppSettings.Get("GetGRPRenewalProposalAPI");
            }
            else
            {
                url = ConfigurationManager.AppSettings.Get("GetRenewalProposalAPI");
            }
            
            string resPropNo = string.Empty;
            ESBLoggerDBUtility.ESBLoggerOBJ objESBLog = new ESBLoggerDBUtility.ESBLoggerOBJ();

            string apiurl = url + "?policyNumber=" + pNo;
            EventLog.WriteEntry("Url", apiurl);
            objESBLog.uri = apiurl;
            // A GET has no body, so the logged request message is empty.
            objESBLog.reqMsg = "";
            objESBLog.reqDT = DateTime.Now;
            string resPolNo = string.Empty;
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(@apiurl);
                webRequest.Method = "GET";
                // The WebProxy is created with no address.
                webRequest.Proxy = new System.Net.WebProxy();
                
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                var responseBody = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                webResponse.Close();

                ESBLoggerDBUtility.GetrenewalPropslResp quoteResponse = JsonConvert.DeserializeObject<ESBLoggerDBUtility.GetrenewalPropslResp>(responseBody);
                objESBLog.respDT = DateTime.Now;
                objESBLog.resMsg = responseBody;
                
                // The first matching branch wins. Code "1001" gives "HB|...", and no quotes gives
                // "01|...". A non-split ("N") quote with a child policy gives "02|..." with that
                // policy. Otherwise the first N quote's proposal number is used, then the first Y
                // quote's proposal number, and if none apply the result is empty. The text before
                // "|" tells message codes apart from proposal numbers.
                if (quoteResponse.response.responseCode == "1001")
                {
                    resPropNo = "HB|Not available in JARVIS";
                    EventLog.WriteEntry("condition1", resPropNo);
                }
                else if (quoteResponse.renewedQuotes == null || (quoteResponse.renewedQuotes != null && quoteResponse.renewedQuotes.Count == 0))
                {
                    resPropNo = "01|There is no Renewed Quotes available for this policy number. Please contact our Customer Care." ;
                    EventLog.WriteEntry("condition2", resPropNo);
                } 
                else if ((quoteResponse.renewedQuotes.Where(f => f.splitIndicator == "N").Select(a => a.childPolicyNumber)).FirstOrDefault() != null)
                {
                    resPolNo = quoteResponse.renewedQuotes.Where(f => f.splitIndicator == "N").Select(a => a.childPolicyNumber).FirstOrDefault();
                    resPropNo = "02|There is already active renewed Policy no : " + resPolNo + " available for the given policy number. Please contact our Customer Care.";
                    EventLog.WriteEntry("condition3", resPropNo);
                }
                else if ((quoteResponse.renewedQuotes.Where(f => f.splitIndicator == "N").Select(a => a.childProposalNumber)).FirstOrDefault() != null)
                {
                    resPropNo = quoteResponse.renewedQuotes.Where(f => f.splitIndicator == "N").Select(a => a.childProposalNumber).FirstOrDefault();
                    EventLog.WriteEntry("condition4", resPropNo);
                }
                else if (quoteResponse.renewedQuotes?.Where(f => f.splitIndicator == "Y").Select(a => a.childProposalNumber).FirstOrDefault() != null)
                {
                    resPropNo = quoteResponse.renewedQuotes?.Where(f => f.splitIndicator == "Y").Select(a => a.childProposalNumber).FirstOrDefault();
                    EventLog.WriteEntry("condition5", resPropNo);
                }
            }
            catch (Exception ex)
            {
                objESBLog.respDT = DateTime.Now;
                objESBLog.resMsg = ex.ToString().Replace("'", "");
                // The exception is logged and not rethrown, so the caller gets an empty string.
                EventLog.WriteEntry("GetRenewalProposalAPI Exception", string.Format("Exception while calling " + apiurl + " API polNo : {0} and exceptnDetails : {1}", pNo, ex.Message));
            }
            finally
            {
                CallAsyncSaveWebServiceLog(objESBLog);
            }
            return resPropNo;
        }
        #endregion GetCombiQuotes

        #region GetQuotes

        /// <summary>
        /// Unlike the other two calls, this rethrows after recording the failure; the finally block
        /// still queues the log.
        /// </summary>
        public string MakeCall(string pNo)
        {
            string apiurl = ConfigurationManager.AppSettings.Get("GetRenewalDetails");
            string response = string.Empty;
            ESBLoggerDBUtility.ESBLoggerOBJ objESBLog = new ESBLoggerDBUtility.ESBLoggerOBJ();
             
            string url = apiurl + "?policyNumber=" + pNo ;
            objESBLog.uri = url;
            objESBLog.reqMsg = "";
            objESBLog.reqDT = DateTime.Now;
            try
            {

                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(@url);
                webRequest.Method = "GET";
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                var responseBody = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
                webResponse.Close();

                ESBLoggerDBUtility.GetRenewalDetailsResp quoteResponse = JsonConvert.DeserializeObject<ESBLoggerDBUtility.GetRenewalDetailsResp>(responseBody);
                objESBLog.respDT = DateTime.Now;
                objESBLog.resMsg = responseBody;
                // Only the first renewed quote is returned, and an empty list gives an empty
                // string.
                response = quoteResponse.renewedQuotes.Count > 0 ? quoteResponse.renewedQuotes[0].ToString() : string.Empty;
            }
            catch (Exception ex)
            {
                objESBLog.respDT = DateTime.Now;
                objESBLog.resMsg = ex.ToString().Replace("'", "");
                throw ex;
            }
            finally
            {
                CallAsyncSaveWebServiceLog(objESBLog);
            }
            return response;
        }
        #endregion GetQuotes
        #region RequestResponseDbInsert

        /// <summary>
        /// BeginInvoke runs SaveWebServiceLogAsync on a thread-pool thread with no callback, so the
        /// caller never waits on the logging or sees its errors.
        /// </summary>
        public void CallAsyncSaveWebServiceLog(ESBLoggerDBUtility.ESBLoggerOBJ objWebServiceLog)
        {
            SaveWebServiceLogAsyncMethod logsvc = new SaveWebServiceLogAsyncMethod(SaveWebServiceLogAsync);
            logsvc.BeginInvoke(objWebServiceLog, null, null);
        }
        public void DBServiceLog(ESBLoggerDBUtility.ESBLoggerOBJ obj)
        {
            SqlConnection conn = null;
            try
            {
                // This connection string is read from appSettings, while DBxRefMissing reads from
                // the connectionStrings section.
                conn = new SqlConnection(ConfigurationManager.AppSettings.Get("LogConnStr"));
                SqlCommand cmd = new SqlCommand("usp_InsertServiceLog_v1", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // Parameter names must match the stored procedure's parameters; AddWithValue
                // infers each SQL type from the .NET value.
                cmd.Parameters.AddWithValue("@RequestUri", obj.uri);
                cmd.Parameters.AddWithValue("@RequestMessage", obj.reqMsg);
                cmd.Parameters.AddWithValue("@RequestDateTime", obj.reqDT);
                cmd.Parameters.AddWithValue("@ResponseMessage", obj.resMsg);
                cmd.Parameters.AddWithValue("@ResponseDateTime", obj.respDT);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closing in finally releases the connection on both the success and the error
                // path.
                conn.Close();
            }
        }

        #endregion RequestResponseDbInsert

        #region xRefMissingDbInsert

        /// <summary>
        /// Same fire-and-forget pattern as CallAsyncSaveWebServiceLog, for missing cross-reference
        /// entries.
        /// </summary>
        public void InsertCallAsyncxRefMissing(ESBLoggerDBUtility.xREFMissingOBJ objxRefMissingLog)
        {
            SavexRefMMissingAsyncMethod logsvc = new SavexRefMMissingAsyncMethod(SavexRefMMissingAsync);
            logsvc.BeginInvoke(objxRefMissingLog, null, null);
        }


        public void DBxRefMissing(ESBLoggerDBUtility.xREFMissingOBJ obj)
        {
            SqlConnection conn = null;
            try
            {
                // The connection comes from the "Sit_Utility_str" entry in the connectionStrings
                // section.
                conn = new SqlConnection(ConfigurationManager.ConnectionStrings["Sit_Utility_str"].ConnectionString);
                SqlCommand cmd = new SqlCommand("usp_Insert_xRef_MissingValues", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@tblName", obj.tableName);
                cmd.Parameters.AddWithValue("@keyName", obj.keyName);
                cmd.Parameters.AddWithValue("@desc", obj.desc);
                cmd.Parameters.AddWithValue("@Catgry", obj.category);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
        }


        #endregion xRefMissingDbInsert
        
        #region AsyncHelpers
        /// <summary>
        /// One field shared by both async helpers; it holds the most recently started continuation.
        /// A task that is replaced while still running keeps running, just without a reference.
        /// </summary>
        private Task task = null;
        public void SaveWebServiceLogAsync(ESBLoggerDBUtility.ESBLoggerOBJ objWebServiceLog)
        {
            try
            {
                if (task != null && task.IsCompleted)
                {
                    task.Dispose();
                }

                // WaitOne blocks until the event is signalled, and the automatic reset then lets
                // only one insert run at a time. ContinueWith calls Set whether DBServiceLog
                // succeeded or threw, so a failed insert does not block later ones. The
                // antecedent's exception is never observed.
                task = Task.Factory.StartNew(() => { autoReset.WaitOne(); DBServiceLog(objWebServiceLog); }).ContinueWith(t => autoReset.Set());
            }
            catch (Exception)
            {
            }
        }

        public void SavexRefMMissingAsync(ESBLoggerDBUtility.xREFMissingOBJ objWebServiceLog)
        {
            try
            {
                if (task != null && task.IsCompleted)
                {
                    task.Dispose();
                }

                // This uses the same autoReset as the service log, so service-log inserts and xRef
                // inserts also wait for each other.
                task = Task.Factory.StartNew(() => { autoReset.WaitOne(); DBxRefMissing(objWebServiceLog); }).ContinueWith(t => autoReset.Set());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// It is static and starts signalled: the first waiting task runs at once, and the lock is
        /// shared by every instance in the process.
        /// </summary>
        static AutoResetEvent autoReset = new AutoResetEvent(true);

        #endregion AsyncHelpers

        #region DataContracts

        #region HRamount Datacontract      
        public class Error
        {
            public string ErrorCode { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// Property names with underscores match the JSON field names directly, so no mapping
        /// attributes are needed.
        /// </summary>
        public class HRSPOLICYWISERETRIEVAL
        {
            public string policy_number { get; set; }
            public string hr_balance_policy_level { get; set; }
            public string cf_health_returns_on_renewal { get; set; }
            public List<partywisehrdetails> partywise_hr_details { get; set; }
        }

        public class partywisehrdetails
        {
            public string partyCode { get; set; }
            public string party_full_name { get; set; }
            public string reltionship_with_proposer { get; set; }
            public string hr_expiry_date { get; set; }
            public List<yearwisehrdetails> yearwise_hr_details { get; set; }
        }
        public class yearwisehrdetails
        {
            public string year { get; set; }
            public List<monthwisehrdetails> monthwise_hr_details { get; set; }
        }

        public class monthwisehrdetails
        {
            public string month { get; set; }
            public string cf_health_returns_prev_month { get; set; }
            public string no_of_times_hr_burnt { get; set; }
            public string healthy_heart_score { get; set; }
            public string fitness_assessment { get; set; }
            public string active_days { get; set; }
            public string hr_percentage { get; set; }
        }

        /// <summary>
        /// Top-level shape of the health-returns response: a list of errors plus the policy-wise
        /// retrieval block.
        /// </summary>
        public class HRReturnResponse
        {
            public List<Error> Error { get; set; }
            public HRSPOLICYWISERETRIEVAL HRS_POLICYWISE_RETRIEVAL { get; set; }
        }
        #endregion HRamount Datacontract

        /// <summary>
        /// Each property maps to one parameter of usp_InsertServiceLog_v1 in DBServiceLog.
        /// </summary>
        public class ESBLoggerOBJ
        {
            public string uri { get; set; }
            public string reqMsg { get; set; }
            public DateTime reqDT { get; set; }
            public string resMsg { get; set; }
            public DateTime respDT { get; set; }
        }

        /// <summary>
        /// Each property maps to one parameter of usp_Insert_xRef_MissingValues in DBxRefMissing.
        /// </summary>
        public class xREFMissingOBJ
        {
            public string tableName { get; set; }
            public string keyName { get; set; }
            public string desc { get; set; }
            public string category { get; set; }
        }

        #region Combiquote Datacontract
        // Combiquote
        public class Message
        {
            public string messageCode { get; set; }
            public string messageDescription { get; set; }
            public string messageType { get; set; }
        }

        public class Response
        {
            public string responseCode { get; set; }
            public string responseMessage { get; set; }
            public List<Message> messages { get; set; }
        }
        public class RenewedQuote
        {
            public string childPolicyNumber { get; set; }
            public string childProposalNumber { get; set; }
            public string splitIndicator { get; set; }
        }
        /// <summary>
        /// Response shape read by MakeCallSplit. response.responseCode "1001" and the
        /// splitIndicator values "N" and "Y" decide the result.
        /// </summary>
        public class GetrenewalPropslResp
        {
            public string parentPolicyNumber { get; set; }
            public List<RenewedQuote> renewedQuotes { get; set; }
            public Response response { get; set; }
        }
        #endregion
        #region GetQuotes Datacontract

        /// <summary>
        /// Here renewedQuotes are plain strings, not RenewedQuote objects, and MakeCall returns the
        /// first one.
        /// </summary>
        public class GetRenewalDetailsResp
        {
            public string parentPolicyNumber { get; set; }
            public List<string> renewedQuotes { get; set; }
            public Response response { get; set; }
        }

        #endregion GetQuotes Datacontract


        #endregion DataContracts

        /// <summary>
        /// These delegate types exist so the save methods can be started with BeginInvoke.
        /// </summary>
        public delegate void SaveWebServiceLogAsyncMethod(ESBLoggerDBUtility.ESBLoggerOBJ objWebServiceLog);
        public delegate void SavexRefMMissingAsyncMethod(ESBLoggerDBUtility.xREFMissingOBJ xRefObj);


    }

}
