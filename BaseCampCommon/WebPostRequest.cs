using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Web;

namespace BaseCampCommon
{
    class WebPostRequest
    {
        private WebRequest m_oRequest;
        private HttpWebResponse m_oResponse;
        private List<string> m_alQueryData = new List<string>();

        public WebPostRequest(string url)
        {
            m_oRequest = WebRequest.Create(url);            
            m_oRequest.Method = "POST";
        }

        public void Add(string key, string value)
        {
            m_alQueryData.Add(string.Format("{0}={1}", key, HttpUtility.UrlEncode(value)));

        }

        public string GetResponse()
        {
            //Set the content type of the data being posted.
            m_oRequest.ContentType = "application/x-www-form-urlencoded";

            //Set the content length of the string being posted.
            string sRequestData = string.Join("&", m_alQueryData.ToArray());
            m_oRequest.ContentLength = sRequestData.Length;

            //Get the request stream for writing.
            using (var reqStream = new StreamWriter(m_oRequest.GetRequestStream()))
            {
                //Write the values.
                reqStream.Write(sRequestData);
            }

            //Create a WebResponse.
            m_oResponse = (HttpWebResponse)m_oRequest.GetResponse();

            //Get the response string and return
            using (var streamReader = new StreamReader(m_oResponse.GetResponseStream()))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
