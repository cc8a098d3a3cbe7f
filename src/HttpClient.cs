/*
 * Sends one form-encoded POST whose body is a line typed at the console, then reads the whole
 * response text and closes the streams.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace EVDANO.Common
{
    class HttpClient
    {
        public void Post()
        {
            HttpWebRequest request = WebRequest.Create("http://www.baidu.com") as HttpWebRequest;
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "POST";
            // The body is written before the response is asked for.
            ReadCallback(request.BeginGetRequestStream(null, request));
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream responseStream = response.GetResponseStream();
            StreamReader streamRead = new StreamReader(responseStream);
            streamRead.ReadToEnd();
            responseStream.Close();
            streamRead.Close();
            response.Close();
        }
        /// <summary>
        /// Called directly rather than as a callback, so EndGetRequestStream blocks until the
        /// request stream is ready. Closing that stream finishes the body before Post calls
        /// GetResponse.
        /// </summary>
        private static void ReadCallback(IAsyncResult asynchronousResult)
        {
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
            Stream postStream = request.EndGetRequestStream(asynchronousResult);
            Console.WriteLine("Please enter the input data to be posted:");
            string str = Console.ReadLine();
            byte[] byteArray = Encoding.UTF8.GetBytes(str);

            postStream.Write(byteArray, 0, byteArray.Length);
            postStream.Close();
        }
    }
}
