/*
 * Sends a form-encoded POST to a URL fixed at construction and returns the response body as text.
 * Callers add fields with Add and then call GetResponse; the pairs are joined with '&' in the
 * order they were added.
 */
using System;
using System.IO;
using System.Web;
using System.Net;
using System.Collections.Generic;

namespace BaseCampCommon
{
    class WebPostRequest
    {
        private WebRequest m_oRequest;
        private HttpWebResponse m_oResponse;
        private List<String> m_alQueryData;

        public WebPostRequest(string url)
        {
            m_oRequest = WebRequest.Create(url);
            m_oRequest.Method = "POST";
            m_alQueryData = new List<string>();
        }

        public void Add(string key, string value)
        {
            // Only the value is URL-encoded. The key is written as given.
            m_alQueryData.Add(string.Format("{0}={1}", key, HttpUtility.UrlEncode(value)));
        }

        public string GetResponse()
        {
            m_oRequest.ContentType = "application/x-www-form-urlencoded";

            string sRequestData = string.Join("&", m_alQueryData.ToArray());
            m_oRequest.ContentLength = sRequestData.Length;

            StreamWriter oSw = new StreamWriter(m_oRequest.GetRequestStream());
            oSw.Write(sRequestData);
            oSw.Close();

            // The cast assumes an HTTP or HTTPS URL. An error status from the server surfaces here
            // as a WebException.
            m_oResponse = (HttpWebResponse)m_oRequest.GetResponse();

            StreamReader oSr = new StreamReader(m_oResponse.GetResponseStream());
            string text = oSr.ReadToEnd();
            oSr.Close();
            return text;
        }
    }
}
