using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Com.EldaVex.TelroTro.SampleApp.SampleAppUtility;

namespace Com.EldaVex.TelroTro.SampleApp.SampleAppUtility.Tests
{
    /// <summary>
    /// Runs a page's part inside an ASP.NET application domain at /SampleApp, where redirects and
    /// the directory service client work: returns what the page wrote, then the response's status
    /// and redirect location.
    /// </summary>
    public class Pages : MarshalByRefObject
    {
        private static Pages host = null;

        public static string[] Run(string configPath, string argument, Func<Links, HttpContext, string, string> page)
        {
            if (host == null)
            {
                string dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
                host = (Pages)ApplicationHost.CreateApplicationHost(typeof(Pages), "/SampleApp", dir);
            }
            return host.RunPage(configPath, argument, page);
        }

        public string[] RunPage(string configPath, string argument, Func<Links, HttpContext, string, string> page)
        {
            HttpContext context = new HttpContext(new SimpleWorkerRequest("page.aspx", "", new StringWriter()));
            HttpContext.Current = context;
            string output = page(new Links(context, configPath), context, argument);
            return new string[] { output, context.Response.StatusCode + " " + context.Response.RedirectLocation };
        }

        /// <summary>
        /// A properties file of the shipped settings, with the given useSSL, port and password.
        /// </summary>
        public static string Config(string useSSL, int httpPort, string password)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "useSSL=" + useSSL + "\nhostPF= 127.0.0.1 \nhttpPort=" + httpPort + "\nhttpsPort=9031\n# directory service\nwsUname=directory\nwsPwd=" + password + "\n");
            return path;
        }

        /// <summary>
        /// A request outside any application domain, for Links' constructor and writers.
        /// </summary>
        public static HttpContext Request()
        {
            return new HttpContext(new HttpRequest("", "http://127.0.0.1:80/SampleApp/page.aspx", ""), new HttpResponse(TextWriter.Null));
        }
    }
}
