/*
 * Starts two copies of the SSODirectoryService program on loopback ports, shared by all tests in
 * DirectoryTests through an xUnit class fixture, and checks Links' HTML writers and the SOAP
 * client against them. One copy serves the shipped directory.xml and requires the user and
 * password that Config's test settings use; the other serves an empty directory and requires none.
 * Pages.Run runs each writer in a hosted ASP.NET domain and returns its output with the status and
 * redirect. These are compared for good calls, wrong passwords, ports with no listener, empty
 * lists and bad user files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Com.EldaVex.TelroTro.SampleApp.SampleAppUtility;
using Xunit;

namespace Com.EldaVex.TelroTro.SampleApp.SampleAppUtility.Tests
{
    /// <summary>
    /// The directory stand-in on a free loopback port, with the shipped data file and a password,
    /// and a second one with no entries and no password.
    /// </summary>
    public class DirectoryService : IDisposable
    {
        public int port = FreePort();
        public int emptyPort = FreePort();
        private Process service = null;
        private Process empty = null;

        public DirectoryService()
        {
            // The service's folder is two levels above the test binaries' folder, then
            // stubs/SSODirectoryService; Start expects its executable in that folder's bin.
            string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "SSODirectoryService");
            string emptyFile = Path.GetTempFileName();
            // A root with no children gives empty lists for every operation.
            File.WriteAllText(emptyFile, "<directory />");
            service = Start(stubs, port + " \"" + Path.Combine(stubs, "directory.xml") + "\" directory changeit");
            // Given only a port and a file, the program skips the Authorization check, so an empty
            // password in Config still gets answers.
            empty = Start(stubs, emptyPort + " \"" + emptyFile + "\"");
        }

        /// <summary>
        /// Binding port 0 lets the system pick an unused loopback port, which is read back and
        /// released; nothing listens on it until a service binds it.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static Process Start(string stubs, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(stubs, "bin", "SSODirectoryService.exe") + "\" " + arguments);
            start.UseShellExecute = false;
            // Redirecting output lets Start block on the service's first printed line, so no test
            // calls it before it listens.
            start.RedirectStandardOutput = true;
            Process process = Process.Start(start);
            // The stand-in prints its address once it listens.
            process.StandardOutput.ReadLine();
            return process;
        }

        public void Dispose()
        {
            service.Kill();
            empty.Kill();
        }
    }

    public class DirectoryTests : IClassFixture<DirectoryService>
    {
        /// <summary>
        /// Pages.Run reports the status and redirect joined by a space; a failed directory call
        /// leaves this 302 to the advanced config page with an error.
        /// </summary>
        private const string CONFIG_ERROR = "302 /SampleApp/config/config.aspx?showAdvanced=true&error=Could not obtain list of connections from TelroTro, please make sure the server is operationaly and verify the following configuration.";

        private DirectoryService directory = null;

        public DirectoryTests(DirectoryService directory)
        {
            this.directory = directory;
        }

        private static string SPList(Links links, System.Web.HttpContext context, string argument)
        {
            return links.WriteHtmlConnectionList(context.Request, context.Response, "getSPList", "partner");
        }

        private static string Adapters(Links links, System.Web.HttpContext context, string argument)
        {
            return links.WriteHtmlAdapterInstanceList(context.Request, "adapter");
        }

        [Fact]
        public void PartnerSelectorsLinkSPsThroughTheIdpSideAndIdPsThroughTheSpSide()
        {
            string pf = "http://127.0.0.1:" + directory.port;
            string config = Pages.Config("false", directory.port, "changeit");
            string[] sps = Pages.Run(config, "", SPList);
            // Option values point at the server's IdP-side start URL with PartnerSpId; an
            // ampersand in an ID is escaped in both value and text, and status 200 comes with no
            // redirect.
            Assert.Equal("<select id=\"partner\" name=\"partner\"><option value =\"" + pf + "/idp/startSSO.ping?PartnerSpId=sp:initech\">sp:initech</option>"
                + "<option value =\"" + pf + "/idp/startSSO.ping?PartnerSpId=https://umbrella.example.com/saml?tenant=1&amp;env=prod\">https://umbrella.example.com/saml?tenant=1&amp;env=prod</option></select>", sps[0]);
            Assert.Equal("200 ", sps[1]);
            string[] idps = Pages.Run(config, "", (links, context, argument) => links.WriteHtmlConnectionList(context.Request, context.Response, "getIDPList", "partner"));
            Assert.Contains("<option value =\"" + pf + "/sp/startSSO.ping?PartnerIdpId=idp:acme\">idp:acme</option><option value =\"" + pf + "/sp/startSSO.ping?PartnerIdpId=idp:globex\">", idps[0]);
        }

        [Fact]
        public void PartnerSelectorRedirectsToTheConfigPage()
        {
            // A wrong password, which the service answers with 401, and a port with no listener
            // both give null output and the error redirect.
            Assert.Equal(new string[] { null, CONFIG_ERROR }, Pages.Run(Pages.Config("false", directory.port, "wrong"), "", SPList));
            Assert.Equal(new string[] { null, CONFIG_ERROR }, Pages.Run(Pages.Config("false", DirectoryService.FreePort(), "changeit"), "", SPList));
            // An empty directory redirects to the config page with no error query.
            Assert.Equal("302 /SampleApp/config/config.aspx", Pages.Run(Pages.Config("false", directory.emptyPort, ""), "", SPList)[1]);
        }

        [Fact]
        public void AdapterSelectorIsNullWhenTheServiceFails()
        {
            string[] adapters = Pages.Run(Pages.Config("false", directory.port, "changeit"), "", Adapters);
            Assert.Equal("<select id=\"adapter\" name=\"adapter\"><option value =\"htmlform\">HTML Form Adapter</option><option value =\"kerberos\">Kerberos Adapter</option></select>", adapters[0]);
            Assert.Null(Pages.Run(Pages.Config("false", directory.port, "wrong"), "", Adapters)[0]);
        }

        [Fact]
        public void UserSelectorRedirectsToErrorPageWhenTheFileIsEmptyOrMissing()
        {
            string users = Path.GetTempFileName();
            File.WriteAllText(users, "<users><user><subject>a&amp;b</subject><mail>m</mail></user><user><subject>joe</subject></user></users>");
            string config = Pages.Config("false", directory.port, "changeit");
            Func<Links, System.Web.HttpContext, string, string> page = (links, context, path) => links.WriteHtmlUserList(context, "user", path);
            // Each user's subject becomes an escaped option, and other elements such as mail are
            // left out.
            Assert.Equal(new string[] { "<option value=\"a&amp;b\">a&amp;b</option><option value=\"joe\">joe</option>", "200 " }, Pages.Run(config, users, page));
            File.WriteAllText(users, "");
            // A file that can't be parsed gives empty output and a redirect to the error page; a
            // missing file redirects the same way.
            Assert.Equal(new string[] { "", "302 /error.aspx?message=Error in " }, Pages.Run(config, users, page));
            Assert.Equal("302 /error.aspx?message=Error in ", Pages.Run(config, users + ".missing", page)[1]);
        }

        [Fact]
        public void ClientCompletesAsynchronousCalls()
        {
            new Links(Pages.Request(), Pages.Config("false", directory.port, "changeit"));
            SSODirectoryServiceService service = new SSODirectoryServiceService();
            service.Credentials = new NetworkCredential("directory", "changeit");
            // PreAuthenticate sends the basic credentials with the first request instead of
            // waiting for a 401.
            service.PreAuthenticate = true;
            NameId[] adapters = null;
            ManualResetEvent completed = new ManualResetEvent(false);
            service.getAdapterInstanceListCompleted += (sender, e) =>
            {
                adapters = e.Result;
                completed.Set();
            };
            service.getAdapterInstanceListAsync();
            // The completion handler sets the event, and the test waits at most ten seconds for
            // it.
            Assert.True(completed.WaitOne(10000));
            Assert.Equal("kerberos", adapters[1].id);
            Assert.Equal("idp:globex", service.EndgetIDPList(service.BegingetIDPList(null, null))[1].entityId);
        }
    }
}
