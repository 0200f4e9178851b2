/*
 * Sends a JSON body by HTTP POST and reports the status and body through a ref string, and
 * declares classes that hold deserialized JSON. Benefit carries a list of Attribute entries,
 * ChildRow wraps a list of Row, and Document and PremiumDetails each wrap a list of name/value
 * pairs. CollectionDetail nests a list of its own type, so collection entries can form a tree.
 * EntityDetail groups an EntityDetails, a PremiumDetails and an untyped paymentCycles value.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.IO;

namespace BraveTix
{
    public class Apirequest1
    {
        /// <summary>
        /// Posts a JSON body and reports success through the return value. On success responseJson
        /// is the numeric status and the body joined by "_", e.g. "200_{...}". On any exception it
        /// holds only the exception message and false is returned. HTTP error statuses make
        /// GetResponse throw WebException, so they arrive as false with the message, not the body.
        /// </summary>
        public bool callsearchEntityApi(string url, string requestJson, ref string responseJson)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(@url);
                webRequest.Method = "POST";
                webRequest.ProtocolVersion = HttpVersion.Version11;
                webRequest.ContentType = "application/json";

                // ContentLength must equal the number of bytes written below. Counting UTF-8
                // bytes, not characters, keeps it right for non-ASCII text: "é" is one character
                // but two bytes.
                webRequest.ContentLength = Encoding.UTF8.GetByteCount(requestJson);
                // 180000 ms is three minutes.
                webRequest.Timeout = 180000;
                // A null Proxy sends the request directly instead of through the default system
                // proxy.
                webRequest.Proxy = null;
                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    if (requestStream == null)
                        return false;
                    //Writing the input string into the stream.
                    byte[] jsonBytes = Encoding.UTF8.GetBytes(requestJson);
                    requestStream.Write(jsonBytes, 0, jsonBytes.Length);
                    // The body is finished before GetResponse is called; the using block's Dispose
                    // closes the stream again.
                    requestStream.Close();
                }
                //Getting the response.
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                // The status code is read as an int so that it becomes a number such as 200 in the
                // result string, not an enum name such as "OK".
                int statusCode = (int)webResponse.StatusCode;
                //To read the response data
                StreamReader sr = new StreamReader(webResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                string result = sr.ReadToEnd();
                webResponse.Close();
                // For a 200 response with body {"a":1}, responseJson becomes "200_{\"a\":1}".
                responseJson = statusCode.ToString() + "_" + result;
                return true;
            }
            catch (Exception ex)
            {
                // A timeout, a DNS failure and an HTTP error status all end up here, and only the
                // message text is kept.
                responseJson = ex.Message;
                return false;

            }
        }
    }
    /// <summary>
    /// Properties typed object accept any JSON value, and JavaScriptSerializer fills them with
    /// null, a primitive, a dictionary or a list.
    /// </summary>
    public class Attribute
    {
        public string attributeName { get; set; }
        public string attributeValue { get; set; }
        public string name { get; set; }
        public string value { get; set; }
        /// <summary>
        /// Typed as object, unlike the string fields, so any JSON shape can be stored here.
        /// </summary>
        public object multisetAttribute { get; set; }
    }

    public class BasicdetailAttribute
    {
        public string name { get; set; }
        public string value { get; set; }
        public object multisetAttribute { get; set; }
    }

    public class Benefit
    {
        public string inceptionDate { get; set; }
        public string expiryDate { get; set; }
        public string benefitCode { get; set; }
        public string benefitName { get; set; }
        public string premium { get; set; }
        public string mandOpt { get; set; }
        public object deleteIndicator { get; set; }
        public string upsellSumInsured { get; set; }
        public string upsellPremium { get; set; }
        public List<Attribute> attributes { get; set; }
    }

    public class ChildRow
    {
        public List<Row> rows { get; set; }
    }

    public class CollectionDetail
    {
        public string chequeType { get; set; }
        public string collectionMode { get; set; }
        public string transactionReferenceNumber { get; set; }
        public string instrumentNumber { get; set; }
        public string collectionDate { get; set; }
        public string collectionAmount { get; set; }
        public string collectionSource { get; set; }
        public string instrumentAmount { get; set; }
        public string premiumToCollect { get; set; }
        public string receiptNumber { get; set; }
        /// <summary>
        /// Entries can hold their own child lists, so a consumer must walk the tree recursively to
        /// see every collection.
        /// </summary>
        public List<CollectionDetail> collectionDetails { get; set; }
    }

    public class CollectionDetail2
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class Column
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class ContactDetail
    {
        public string typeOfContact { get; set; }
        public string effectiveDate { get; set; }
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string addressLine3 { get; set; }
        public string pinCode { get; set; }
        public string districtCode { get; set; }
        public string cityCode { get; set; }
        public string stateCode { get; set; }
        public string countryCode { get; set; }
        public string telephoneNumber { get; set; }
        public string mobileNumber { get; set; }
        /// <summary>
        /// faxNumber, email2 and email3 are object, not string, so they can take a non-string JSON
        /// value such as null.
        /// </summary>
        public object faxNumber { get; set; }
        public string whatsappNumber { get; set; }
        public string email1 { get; set; }
        public object email2 { get; set; }
        public object email3 { get; set; }
    }

    public class DiagnosticCentreDetails
    {
        /// <summary>
        /// Every field is object, so callers must check the runtime type before using a value as
        /// text.
        /// </summary>
        public object dcid { get; set; }
        public object dcName { get; set; }
        public object dccity { get; set; }
        public object dcState { get; set; }
        public object dcAdress { get; set; }
        public object dcPinCode { get; set; }
        public object dcCategory { get; set; }
    }

    public class Document
    {
        public List<Document2> document { get; set; }
    }

    public class Document2
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class EntityDetail
    {
        public EntityDetails entityDetails { get; set; }
        public PremiumDetails premiumDetails { get; set; }
        /// <summary>
        /// paymentCycles is untyped and stays whatever the deserializer produced.
        /// </summary>
        public object paymentCycles { get; set; }
    }

    public class PremiumDetails
    {
        /// <summary>
        /// The premium data is a list of name/value pairs, so looking up a value means searching by
        /// name.
        /// </summary>
        public List<PremiumDetail> premiumDetails { get; set; }
    }
    public class PremiumDetail
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
