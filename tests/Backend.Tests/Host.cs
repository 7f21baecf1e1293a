using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using MySqlConnector;

namespace Backend.Tests
{
    // Calls the started host as a terminal does: HTTP POST form fields to /<Service>.asmx/<Method>.
    public static class Host
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };
        private static readonly string url = Environment.GetEnvironmentVariable("BACKEND_URL") ?? "http://127.0.0.1:8080/";

        public static HttpResponseMessage Post(string service, string method, params string[] fields)
        {
            return client.PostAsync(url + service + ".asmx/" + method, Form(fields)).Result;
        }

        // The form of name, value pairs that a call posts.
        private static FormUrlEncodedContent Form(string[] fields)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return new FormUrlEncodedContent(form);
        }

        // A page of the host, e.g. a service's WSDL.
        public static string Get(string path)
        {
            return client.GetStringAsync(url + path).Result;
        }

        // The answer of a method that succeeds, as XML.
        public static XElement Call(string service, string method, params string[] fields)
        {
            HttpResponseMessage response = Post(service, method, fields);
            string body = response.Content.ReadAsStringAsync().Result;
            if (response.StatusCode != HttpStatusCode.OK)
                throw new InvalidOperationException(method + ": " + (int)response.StatusCode + " " + body);
            return XElement.Parse(body);
        }

        // A method that answers nothing (void) and succeeds.
        public static void Run(string service, string method, params string[] fields)
        {
            HttpResponseMessage response = Post(service, method, fields);
            Xunit.Assert.True(response.StatusCode == HttpStatusCode.OK, method + ": " + response.Content.ReadAsStringAsync().Result);
        }

        // The items of an array answer.
        public static string[] Values(XElement array)
        {
            return array.Elements().Select(e => e.Value).ToArray();
        }

        // A value read from the database stand-in's tables.
        public static string Db(string sql)
        {
            using (MySqlConnection con = new MySqlConnection("Server=127.0.0.1;Port=3310;Database=wms;User ID=wms;Password=wms;SslMode=None"))
            {
                con.Open();
                return Convert.ToString(new MySqlCommand(sql, con).ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        // The error text of a method that fails.
        public static string Fault(string service, string method, params string[] fields)
        {
            HttpResponseMessage response = Post(service, method, fields);
            Xunit.Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            return WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result);
        }

        // Fault, from another address of this machine: the host keeps a terminal's files under its address.
        public static string FaultFrom(string address, string service, string method, params string[] fields)
        {
            string body = Form(fields).ReadAsStringAsync().Result;
            Uri uri = new Uri(url + service + ".asmx/" + method);
            using (TcpClient tcp = new TcpClient(new IPEndPoint(IPAddress.Parse(address), 0)))
            {
                tcp.Connect(uri.Host, uri.Port);
                byte[] request = Encoding.UTF8.GetBytes("POST " + uri.AbsolutePath + " HTTP/1.0\r\nHost: " + uri.Authority
                    + "\r\nContent-Type: application/x-www-form-urlencoded\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body);
                tcp.GetStream().Write(request, 0, request.Length);
                string answer = new System.IO.StreamReader(tcp.GetStream(), Encoding.UTF8).ReadToEnd();
                Xunit.Assert.Contains(" 500 ", answer.Substring(0, answer.IndexOf('\n')));
                return WebUtility.HtmlDecode(answer);
            }
        }
    }
}
