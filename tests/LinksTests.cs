/*
 * Unit tests for Links' URL builders, its HTML attribute rows, saving and reloading its settings,
 * and CollectionsHelper's conversions between Hashtable, Dictionary and MultiStringDictionary.
 * Each Links reads a temporary properties file from Pages.Config and takes a context from
 * Pages.Request, whose URL supplies the application URL. Parallel runs are switched off for the
 * whole assembly because the tests share Links' static server fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Com.EldaVex.TelroTro.SampleApp.SampleAppUtility;
using opentoken;
using Xunit;

// Links.hostPF is static: the tests that build a Links in this domain run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Com.EldaVex.TelroTro.SampleApp.SampleAppUtility.Tests
{
    public class LinksTests
    {
        /// <summary>
        /// The scheme, host and port of Pages.Request's URL; the application path /SampleApp is not
        /// part of these URLs.
        /// </summary>
        private const string APP = "http://127.0.0.1:80";
        private const string PF = "http://127.0.0.1:9030";

        /// <summary>
        /// xUnit makes a new LinksTests for each test, so each test gets a fresh Links and config
        /// file.
        /// </summary>
        private Links links = new Links(Pages.Request(), Pages.Config("false", 9030, "changeit"));

        [Theory]
        [InlineData("true", "https://127.0.0.1:9031")]
        [InlineData("True", "http://127.0.0.1:9030")]
        public void ServerUrlIsHttpsOnlyWhenUseSSLIsTrue(string useSSL, string hostPF)
        {
            // Lowercase true switches to https and httpsPort 9031; True stays on http and port
            // 9030, and httpHostPF is http in both cases.
            Links links = new Links(Pages.Request(), Pages.Config(useSSL, 9030, "changeit"));
            Assert.Equal(hostPF + "/sp/defederate.ping", links.getSpDefederateUrl());
            Assert.Equal(PF, Links.httpHostPF);
        }

        [Fact]
        public void MissingConfigFileThrows()
        {
            Assert.Throws<FileNotFoundException>(() => new Links(Pages.Request(), Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".properties")));
        }

        [Fact]
        public void IdpSideUrls()
        {
            Assert.Equal(APP, links.getIdpHomeUrl());
            Assert.Equal(APP + "/SSOIdpHandler.aspx", links.getSSOIdpHandlerUrl());
            // The resume path is added unescaped after cmd=sso; the adapter overload puts
            // IdpAdapterId ahead of TargetResource.
            Assert.Equal(APP + "/?cmd=sso&resumePath=/idp/startSSO.ping?PartnerSpId=sp:one", links.getIdpStartSSOUrl("sp:one"));
            Assert.Equal(APP + "/?cmd=sso&resumePath=/idp/startSSO.ping?PartnerSpId=sp:one&TargetResource=/t", links.getIdpStartSSOUrl("sp:one", "/t"));
            Assert.Equal(APP + "/?cmd=sso&resumePath=/idp/startSSO.ping?PartnerSpId=sp:one&IdpAdapterId=form&TargetResource=/t", links.getIdpStartSSOUrl("sp:one", "/t", "form"));
            Assert.Equal(APP + "/SLOIdpHandler.aspx", links.getIdpStartSLOUrl());
            Assert.Equal(PF + "/idp/startSSO.ping?PartnerSpId=sp:one", links.getIdpSSOLink("sp:one"));
            Assert.Equal(PF + "/idp/startSSO.ping?PartnerSpId=sp:one&TargetResource=/t", links.getIdpSSOLink("sp:one", "/t"));
            // Logout returns to the application's root, APP followed by a slash.
            Assert.Equal(PF + "/idp/startSLO.ping?TargetResource=" + APP + "/", links.getIdpSLOLink());
            Assert.Equal(APP + "/login.aspx?loginType=form", links.getIdpLoginPageUrl("form"));
            Assert.Equal(APP + "/mainForm.aspx", links.getIdpMainPageUrl());
            Assert.Equal(APP + "/error.aspx?message=", links.getIdpErrorPageUrl());
        }

        [Fact]
        public void SpSideUrls()
        {
            // In the three-argument form, TargetResource at the application root comes before any
            // optional flags.
            string start = PF + "/sp/startSSO.ping?PartnerIdpId=idp:one&TargetResource=" + APP + "/";
            Assert.Equal(APP, links.getSpHomeUrl());
            Assert.Equal(APP + "/SSOSpHandler.aspx", links.getSSOSpHandlerUrl());
            Assert.Equal(APP + "/AccountLinkingSpHandler.aspx", links.getAccountLinkingSpHandlerUrl());
            Assert.Equal(APP + "/accountLinking.aspx?loginType=form", links.getAccountLinkingSpPageUrl("form"));
            Assert.Equal(start, links.getSpStartSSOUrl("idp:one", null, null));
            // ForceAuthn and IsPassive are appended, in that order, only when not null; a false
            // value is still written.
            Assert.Equal(start + "&ForceAuthn=true", links.getSpStartSSOUrl("idp:one", "true", null));
            Assert.Equal(start + "&IsPassive=true", links.getSpStartSSOUrl("idp:one", null, "true"));
            Assert.Equal(start + "&ForceAuthn=true&IsPassive=false", links.getSpStartSSOUrl("idp:one", "true", "false"));
            // The four-argument form takes an adapter ID, placed before TargetResource, and no
            // ForceAuthn.
            Assert.Equal(PF + "/sp/startSSO.ping?PartnerIdpId=idp:one&SpSessionAuthnAdapterId=a1&TargetResource=" + APP + "/&IsPassive=true", links.getSpStartSSOUrl("idp:one", "a1", null, "true"));
            Assert.Equal(APP + "/SLOSpHandler.aspx", links.getSpStartSLOUrl());
            Assert.Equal(PF + "/sp/startSSO.ping?PartnerIdpId=idp:one", links.getSpSSOLink("idp:one"));
            Assert.Equal(PF + "/sp/startSLO.ping?TargetResource=" + APP + "/", links.getSpSLOLink());
            Assert.Equal(APP + "/login.aspx?loginType=form", links.getSpLoginPageUrl("form"));
            Assert.Equal(APP + "/mainForm.aspx", links.getSpMainPageUrl());
            Assert.Equal(APP + "/error.aspx?message=", links.getSpErrorPageUrl());
            Assert.Equal(PF + "/sp/defederate.ping", links.getSpDefederateUrl());
            Assert.Equal(PF + "/sp/resume?x=1", links.getResumePathUrl("/sp/resume?x=1"));
            // addParameter starts the query with ? and adds later parameters with &.
            Assert.Equal("a?b=1", links.addParameter("a", "b", "1"));
            Assert.Equal("a?x=1&b=1", links.addParameter("a?x=1", "b", "1"));
        }

        [Fact]
        public void UserAttributesFromHashtable()
        {
            Hashtable user = new Hashtable();
            user["authnContext"] = "urn:oasis:names:tc:SAML:2.0:ac:classes:PasswordProtectedTransport";
            user["mail"] = new string('m', 45);
            // With no request passed, authnContext shows only the part after its last colon, and
            // the 45-character mail is cut to MAX_LENGTH followed by three dots.
            string rows = links.WriteHtmlUserAttributes(null, user);
            Assert.Contains("\">PasswordProtectedTransport</TD></TR>", rows);
            Assert.Contains("\">" + new string('m', Links.MAX_LENGTH) + "...</TD></TR>", rows);
            // Hashtable order is not fixed, so the test counts cells: two rows alternating d1 and
            // d0 give two of each.
            Assert.Equal(2, Regex.Matches(rows, "class=\"d1\"").Count);
            Assert.Equal(2, Regex.Matches(rows, "class=\"d0\"").Count);
        }

        [Fact]
        public void UserAttributesFromMultiStringDictionary()
        {
            MultiStringDictionary user = new MultiStringDictionary();
            user.Add("authnContext", "urn:oasis:names:tc:SAML:2.0:ac:classes:Password");
            user.Add("authnContext", "urn:oasis:names:tc:SAML:2.0:ac:classes:X509");
            user.Add("groups", "a<b");
            user.Add("groups", new string('g', 41));
            // Only the first authnContext value is shown and X509 is dropped; each groups value
            // gets its own row, escaped and cut, and the row classes keep alternating from d1.
            Assert.Equal("<TR><TD class=\"d1\">authnContext</TD><TD class=\"d1\">Password</TD></TR>"
                + "<TR><TD class=\"d0\">groups</TD><TD class=\"d0\">a&lt;b</TD></TR>"
                + "<TR><TD class=\"d1\">groups</TD><TD class=\"d1\">" + new string('g', Links.MAX_LENGTH) + "...</TD></TR>", links.WriteHtmlUserAttributes(null, user));
        }

        [Fact]
        public void SavedConfigIsReadByANewLinks()
        {
            // The change goes into the field's configTable, so only this test's Links and file see
            // it.
            links.configTable["useSSL"] = "true";
            string path = Path.GetTempFileName();
            Links.SaveConfig(links.configTable, path);
            Links saved = new Links(Pages.Request(), path);
            // The saved file is read back in full: useSSL switches the new Links to https, and
            // wsPwd keeps its value.
            Assert.Equal("https://127.0.0.1:9031/sp/defederate.ping", saved.getSpDefederateUrl());
            Assert.Equal("changeit", saved.configTable["wsPwd"]);
        }

        [Fact]
        public void ListValuesSplitAndJoinBack()
        {
            Hashtable user = new Hashtable();
            // A value in square brackets is split at its commas into several values, and
            // ConvertToHashtable joins them back into the bracketed form.
            user["groups"] = "[a,b]";
            user["mail"] = "m";
            MultiStringDictionary values = CollectionsHelper.ConvertToMultiStringDictionary(user);
            Assert.Equal(new List<string> { "a", "b" }, values["groups"]);
            Assert.Equal(new List<string> { "m" }, values["mail"]);
            Hashtable joined = CollectionsHelper.ConvertToHashtable(values);
            Assert.Equal("[a,b]", joined["groups"]);
            Assert.Equal("m", joined["mail"]);
            Dictionary<string, string> dictionary = CollectionsHelper.ConvertToDictionary(user);
            Assert.Equal(new List<string> { "a", "b" }, CollectionsHelper.ConvertToMultiStringDictionary(dictionary)["groups"]);
            Assert.Equal("m", CollectionsHelper.ConvertToHashtable(dictionary)["mail"]);
        }

        [Fact]
        public void SubjectInAnyCaseIsAlsoCopiedAsSubject()
        {
            Hashtable user = new Hashtable();
            user["Subject"] = "joe";
            Dictionary<string, string> dictionary = CollectionsHelper.ConvertToDictionary(user);
            // A key spelled Subject in any case is also stored under lowercase subject, both from
            // Hashtable to Dictionary and from Dictionary to Hashtable.
            Assert.Equal("joe", dictionary["subject"]);
            Assert.Equal("joe", CollectionsHelper.ConvertToHashtable(new Dictionary<string, string> { { "SUBJECT", "joe" } })["subject"]);
        }
    }
}
