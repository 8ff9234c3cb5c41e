/*
 * Sends one HTTP request with HttpWebRequest and returns the response body as text. The
 * constructors only fill EndPoint, Method, ContentType and PostData. MakeRequest reads those
 * properties when it is called, so they can be changed between requests on the same instance. A
 * body is sent only for POST or PUT with non-empty PostData, and failures come back as special
 * return values rather than exceptions.
 */
using System;
using System.Net;
using System.Text;
using System.IO;

namespace RenveRex.Utility.HttpUtilities
{
    public class RestClient
    {
        public string EndPoint { get; set; }
        public HttpVerb Method { get; set; }
        public string ContentType { get; set; }
        public string PostData { get; set; }

        public RestClient(HttpRequestContentType contentType)
        {
            EndPoint = "";
            Method = HttpVerb.GET;
            SetContentType(contentType);
            PostData = "";
        }

        /// <summary>
        /// Maps the enum to a MIME string. Because the constructors call this, a value that is
        /// neither XML nor JSON leaves ContentType null.
        /// </summary>
        private void SetContentType(HttpRequestContentType contentType)
        {
            if (contentType == HttpRequestContentType.XML) ContentType = "text/xml";
            else if (contentType == HttpRequestContentType.JSON) ContentType = "text/json";
        }

        public RestClient(string endpoint, HttpRequestContentType contentType)
        {
            EndPoint = endpoint;
            Method = HttpVerb.GET;
            SetContentType(contentType);
            PostData = "";
        }

        public RestClient(string endpoint, HttpVerb method, HttpRequestContentType contentType)
        {
            EndPoint = endpoint;
            Method = method;
            SetContentType(contentType);
            PostData = "";
        }

        public RestClient(string endpoint, HttpVerb method, string postData, HttpRequestContentType contentType)
        {
            EndPoint = endpoint;
            Method = method;
            SetContentType(contentType);
            PostData = postData;
        }

        public string MakeRequest()
        {
            return MakeRequest("");
        }

        /// <summary>
        /// The URL is built by plain concatenation with no separator added, so EndPoint "api/items"
        /// with parameters "?id=5" requests "api/items?id=5".
        /// </summary>
        public string MakeRequest(string parameters)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(EndPoint + parameters);

                // The enum member's name becomes the HTTP method string, so HttpVerb.GET sends
                // "GET".
                request.Method = Method.ToString();
                request.ContentLength = 0;
                request.ContentType = ContentType;
                request.UserAgent = ".NET";
                request.Accept = "*/*";

                // ContentLength must be set to the encoded byte count before the request stream is
                // opened. A request without a body keeps the zero set above.
                if (!string.IsNullOrEmpty(PostData) && (Method == HttpVerb.POST || Method == HttpVerb.PUT))
                {
                    var bytes = Encoding.GetEncoding("iso-8859-1").GetBytes(PostData);
                    request.ContentLength = bytes.Length;

                    using (var writeStream = request.GetRequestStream())
                    {
                        writeStream.Write(bytes, 0, bytes.Length);
                    }
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    var responseValue = string.Empty;

                    // Only status 200 yields a body. Another success code such as 201 returns an
                    // empty string even when content came back.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        return string.Empty;
                    }

                    // grab the response  
                    using (var responseStream = response.GetResponseStream())
                    {
                        if (responseStream != null)
                            using (var reader = new StreamReader(responseStream))
                            {
                                responseValue = reader.ReadToEnd();
                            }
                    }

                    return responseValue;
                }
            }catch (InvalidOperationException ioe)
            {
                // Error statuses land here because GetResponse throws WebException, which derives
                // from InvalidOperationException. Callers get the text form of DateTime.MinValue
                // instead of an exception.
                return DateTime.MinValue.ToString();
            }
            catch (IOException ioe)
            {
                return DateTime.MinValue.ToString();
            }
        }
    }
}
