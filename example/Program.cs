// The library in use: does a page's part of the sample application inside an ASP.NET application
// domain hosted in this process, and prints what Links gives that page.
// Start: mono example/bin/Example.exe [<config file> [<users file> [<partner ID>]]]
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Com.EldaVex.Adapters.Pftoken.Util;
using Com.EldaVex.TelroTro.SampleApp.SampleAppUtility;

namespace Com.EldaVex.TelroTro.SampleApp.Example
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets Main hold a proxy to the instance made in the hosted
    /// ASP.NET domain, so Run executes there, with that domain's HttpContext and configuration.
    /// </summary>
    public class Program : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            // Both paths are made absolute against the current directory before crossing into the
            // hosted domain; the defaults resolve only when the program is started from the folder
            // that holds src.
            string configPath = Path.GetFullPath(args.Length > 0 ? args[0] : "src/config/config.properties");
            string usersPath = Path.GetFullPath(args.Length > 1 ? args[1] : "src/config/users.xml");
            string partnerId = args.Length > 2 ? args[2] : "sp:initech";
            // The application's physical folder is the parent of the executable's folder, so
            // ApplicationHost finds typeof(Program) in that folder's bin, where Example.exe sits.
            string dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            Program page = (Program)ApplicationHost.CreateApplicationHost(typeof(Program), "/SampleApp", dir);
            page.Run(configPath, usersPath, partnerId);
        }

        public void Run(string configPath, string usersPath, string partnerId)
        {
            Links links = new Links(Request(), configPath);
            Console.WriteLine("IdP start SSO:  " + links.getIdpStartSSOUrl(partnerId));
            Console.WriteLine("IdP SSO link:   " + links.getIdpSSOLink(partnerId));
            Console.WriteLine("IdP SLO link:   " + links.getIdpSLOLink());
            Console.WriteLine("IdP home:       " + links.getIdpHomeUrl());
            Console.WriteLine("IdP main page:  " + links.getIdpMainPageUrl());
            Console.WriteLine("SP start SSO:   " + links.getSpStartSSOUrl(partnerId, null, null));
            Console.WriteLine("SP SSO link:    " + links.getSpSSOLink(partnerId));
            Console.WriteLine("SP SLO link:    " + links.getSpSLOLink());
            Console.WriteLine("SP home:        " + links.getSpHomeUrl());
            Console.WriteLine("SP main page:   " + links.getSpMainPageUrl());

            // Each writer gets its own fresh current request, so a status or redirect set by one
            // writer is not reported by Print for the next.
            HttpContext context = Request();
            Print("User selector", links.WriteHtmlUserList(context, "user", usersPath), context);
            context = Request();
            Print("SP partners", links.WriteHtmlConnectionList(context.Request, context.Response, "getSPList", "partner"), context);
            context = Request();
            Print("IdP partners", links.WriteHtmlConnectionList(context.Request, context.Response, "getIDPList", "partner"), context);
            context = Request();
            Print("Adapters", links.WriteHtmlAdapterInstanceList(context.Request, "adapter"), context);

            // A null list means the users file could not be read or parsed; then, or when there
            // are no users, the attribute table is skipped.
            ArrayList users = new XmlUtility().GetPropsFromXmlFile(usersPath);
            if (users != null && users.Count > 0)
            {
                // The first user's element-name-to-text Hashtable becomes a multi-value dictionary
                // before it is written as table rows.
                Print("First user's attributes", links.WriteHtmlUserAttributes(context.Request, CollectionsHelper.ConvertToMultiStringDictionary((Hashtable)users[0])), context);
            }
        }

        /// <summary>
        /// A new request to the application's main page, made the current one.
        /// </summary>
        private static HttpContext Request()
        {
            // The worker request targets mainForm.aspx with an empty query, and its output goes to
            // a StringWriter that nothing reads.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("mainForm.aspx", "", new StringWriter()));
            return HttpContext.Current;
        }

        private static void Print(string name, string html, HttpContext context)
        {
            Console.WriteLine(name + ": " + html);
            // A writer that redirected leaves RedirectLocation set, and it is printed with the
            // status code, for example 302.
            if (context.Response.RedirectLocation != null)
            {
                Console.WriteLine("  redirected: " + context.Response.StatusCode + " " + context.Response.RedirectLocation);
            }
        }
    }
}
