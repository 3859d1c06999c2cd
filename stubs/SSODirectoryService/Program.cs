// Stand-in for the SSO server's directory service: answers getIDPList, getSPList and
// getAdapterInstanceList with the RPC/encoded responses that src/ws.cs reads, built from the
// entries of a data file (directory.xml beside this file).
// Start: mono SSODirectoryService.exe <port> <directory file> [<user> <password>]
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace SSODirectoryService
{
    public class Program
    {
        public const string PATH = "/pf-ws/services/SSODirectoryService";

        public static void Main(string[] args)
        {
            XmlDocument directory = new XmlDocument();
            directory.Load(args[1]);
            // Started with a user and a password, only requests carrying them are answered.
            string authorization = null;
            if (args.Length > 3)
            {
                authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(args[2] + ":" + args[3]));
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + PATH);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerResponse response = context.Response;
                if (authorization != null && authorization != context.Request.Headers["Authorization"])
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"SSODirectoryService\"");
                    response.Close();
                    continue;
                }
                string answer = Answer(context.Request, directory);
                if (answer == null)
                {
                    response.StatusCode = 404;
                    response.Close();
                    continue;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                response.ContentType = "text/xml; charset=utf-8";
                response.Close(body, false);
            }
        }

        /// <summary>
        /// The response to the operation that the request's SOAP body names, or null for any other
        /// request.
        /// </summary>
        private static string Answer(HttpListenerRequest request, XmlDocument directory)
        {
            string operation = null;
            try
            {
                XmlDocument envelope = new XmlDocument();
                envelope.Load(request.InputStream);
                operation = envelope.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild.LocalName;
            }
            catch (Exception)
            {
                return null;
            }
            string entry = null;
            string type = "SSOEntity";
            if (operation == "getIDPList")
            {
                entry = "idp";
            }
            else if (operation == "getSPList")
            {
                entry = "sp";
            }
            else if (operation == "getAdapterInstanceList")
            {
                entry = "adapter";
                type = "NameId";
            }
            if (request.HttpMethod != "POST" || request.Url.AbsolutePath != PATH || entry == null)
            {
                return null;
            }
            // Each entry's attributes (entityId and company, or id and name) become the item's fields.
            XmlNodeList entries = directory.DocumentElement.SelectNodes(entry);
            StringBuilder items = new StringBuilder();
            foreach (XmlElement element in entries)
            {
                items.Append("<item xsi:type=\"ns2:" + type + "\">");
                foreach (XmlAttribute field in element.Attributes)
                {
                    items.Append("<" + field.Name + " xsi:type=\"xsd:string\">" + SecurityElement.Escape(field.Value) + "</" + field.Name + ">");
                }
                items.Append("</item>");
            }
            return "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"
                + "<soapenv:Body soapenv:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">"
                + "<ns1:" + operation + "Response xmlns:ns1=\"" + PATH + "\">"
                + "<" + operation + "Return xsi:type=\"soapenc:Array\" soapenc:arrayType=\"ns2:" + type + "[" + entries.Count + "]\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:ns2=\"urn:BeanService\">"
                + items + "</" + operation + "Return></ns1:" + operation + "Response></soapenv:Body></soapenv:Envelope>";
        }
    }
}
