/*
 * Performs a blocking HTTP GET and returns the body through a ref string, with the bool result
 * telling success from failure.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ClaimSearchINFO
{
    class APIRequest
    {
        public bool callApi(string url, ref string responseJson)
        {

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";

                request.ContentType = "application/json";

                // Timeout is in milliseconds, so 100000 allows 100 seconds; a null Proxy bypasses
                // proxy settings.
                request.Timeout = 100000;
                request.Proxy = null;
                using (WebResponse response = request.GetResponse())
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);


                    responseJson = reader.ReadToEnd();





                    if (response != null)

                        response.Close();
                }
                return true;
            }

            catch (Exception ex)
            {
                // Non-success status codes, timeouts and connection errors all land here because
                // GetResponse throws for them; the message replaces the body.
                responseJson = ex.Message;
                return false;

            }
        }
    }
}
