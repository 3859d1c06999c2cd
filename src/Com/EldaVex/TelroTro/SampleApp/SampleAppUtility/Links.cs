/*
 * Builds the absolute URLs that the sample application's pages use to reach its own handlers and
 * the federation server, and renders HTML fragments (select lists and attribute table rows) for
 * those pages. The constructor loads a property file and combines its host and port keys with the
 * current request's scheme, host, port and application path; every URL getter then concatenates a
 * fixed path onto one of those stored prefixes. The static hostPF it sets is also read by the
 * SSODirectoryServiceService constructor, so a Links instance must be built before that service is
 * created, and each new instance overwrites the value for the whole process. The list-writing
 * methods query that SOAP service and turn its results into option elements, redirecting or
 * returning null when the call fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Net.Security;
using System.Net;
using System.Web;
using opentoken;
using Com.EldaVex.Adapters.Pftoken.Util;

namespace Com.EldaVex.TelroTro.SampleApp.SampleAppUtility
{  
    public class Links
    {
        /// <summary>
        /// Number of characters kept when an attribute value is shortened for display; longer
        /// values are cut to this length and get "..." appended.
        /// </summary>
        public const int MAX_LENGTH = 40;        
        /// <summary>
        /// Attribute key whose value is passed through Constants.DisplayAuthnContext before it is
        /// shown.
        /// </summary>
        public const string AUTHN_CTX_ATTRIBUTE_NAME = "authnContext";

        /// <summary>
        /// Static, so every Links instance and the SSODirectoryServiceService constructor share the
        /// value set by the most recently constructed instance.
        /// </summary>
        public static string hostPF = null;
        /// <summary>
        /// Always uses the http scheme and httpPort, whatever useSSL says.
        /// </summary>
        public static string httpHostPF = null;
        private string hostPFIdp = null;
        private string hostPFSp = null;
        private string hostAppIdp = null;
        private string hostAppSp = null;
        public IDictionary configTable = null;

        /// <summary>
        /// Throws NoSuchTagException when the property file yields no table, and throws if the
        /// useSSL, hostPF or port keys it reads are missing, because Trim and Equals are called on
        /// them directly.
        /// </summary>
        public Links(HttpContext context, string configPath)
        {
            HttpRequest request = context.Request;
            configTable = GetConfigProps(context, configPath);
            if (configTable == null)
            {
                throw new NoSuchTagException("Invalid config-file");
            }
            string useSSL = (string)configTable["useSSL"];
            if (useSSL.Equals("true"))
            {
                hostPF = "https://" + ((String)configTable["hostPF"]).Trim() + ":" + ((string)configTable["httpsPort"]).Trim();
            }
            else
            {
                hostPF = "http://" + ((string)configTable["hostPF"]).Trim() + ":" + ((string)configTable["httpPort"]).Trim();
            }
            httpHostPF = "http://" + ((string)configTable["hostPF"]).Trim() + ":" + ((string)configTable["httpPort"]).Trim();
            hostAppIdp = request.Url.Scheme + "://" + request.Url.Host + ":" + request.Url.Port + request.ApplicationPath;
            if (hostAppIdp != null)
            {
                hostAppIdp.Trim();
            }
            // Built exactly like hostAppIdp, so the IdP-side and SP-side app URLs are equal for a
            // given request.
            hostAppSp = request.Url.Scheme + "://" + request.Url.Host + ":" + request.Url.Port + request.ApplicationPath;
            if (hostAppSp != null)
            {
                hostAppSp.Trim();
            }
            hostPFIdp = hostPF + "/idp";
            hostPFSp = hostPF + "/sp";
        }

        public string getIdpHomeUrl()
        {
            string url = hostAppIdp;
            return url;
        }

        public string getSpHomeUrl()
        {
            string url = hostAppSp;
            return url;
        }

        public string getSSOIdpHandlerUrl()
        {
            string url = hostAppIdp + "/SSOIdpHandler.aspx";
            return url;
        }

        public string getSSOSpHandlerUrl()
        {
            string url = hostAppSp + "/SSOSpHandler.aspx";
            return url;
        }

        public string getAccountLinkingSpHandlerUrl()
        {
            string url = hostAppSp + "/AccountLinkingSpHandler.aspx";
            return url;
        }

        /// <summary>
        /// Points at the application's own root with cmd=sso, and passes the server-side start path
        /// in resumePath. Parameter values are concatenated without URL encoding.
        /// </summary>
        public string getIdpStartSSOUrl(string partnerSpId) // start SSO at IdP side - method to use the defaults set in PF for adapter and targetResource
        {
            string url = hostAppIdp + "/?cmd=sso&resumePath=/idp/startSSO.ping?PartnerSpId=" + partnerSpId;
            return url;
        }

        public string getIdpStartSSOUrl(string partnerSpId, string TargetResource) // start SSO at IdP side with explicit targetResource
        {
            string url = hostAppIdp + "/?cmd=sso&resumePath=/idp/startSSO.ping?PartnerSpId=" + partnerSpId + "&TargetResource=" + TargetResource;
            return url;
        }

        public string getIdpStartSSOUrl(string partnerSpId, string TargetResource, string IdpAdapterId) // start SSO at IdP side with explicit targetResource and adapter
        {
            string url = hostAppIdp + "/?cmd=sso&resumePath=/idp/startSSO.ping?PartnerSpId=" + partnerSpId + "&IdpAdapterId=" + IdpAdapterId + "&TargetResource=" + TargetResource;
            return url;
        }

        public string getSpStartSSOUrl(string partnerIdpId, string forceAuthn, string isPassive) //start SSO at SP side - method starts SSO - if forceAuthn/isPassive are not null - add to url
        {
            // TargetResource is the SP application root with a trailing slash. Any ForceAuthn or
            // IsPassive parameters are appended after it by addSSOParameters.
            string url = hostPFSp + "/startSSO.ping?PartnerIdpId=" + partnerIdpId + "&TargetResource=" + hostAppSp + "/";
            return addSSOParameters(url, forceAuthn, isPassive);
        }

        public string getSpStartSSOUrl(string partnerIdpId, string spSessionAuthnAdapterId, string forceAuthn, string isPassive) // same as above, with the addition of an SP adapter ID
        {
            string url = hostPFSp + "/startSSO.ping?PartnerIdpId=" + partnerIdpId + "&SpSessionAuthnAdapterId=" + spSessionAuthnAdapterId + "&TargetResource=" + hostAppSp + "/";
            return addSSOParameters(url, forceAuthn, isPassive);
        }

        public string getIdpStartSLOUrl()
        {
            string url = hostAppIdp + "/SLOIdpHandler.aspx";
            return url;
        }

        public string getSpStartSLOUrl()
        {
            string url = hostAppSp + "/SLOSpHandler.aspx";
            return url;
        }

        /// <summary>
        /// Unlike getIdpStartSSOUrl, this links straight to the server's IdP path rather than going
        /// through the application.
        /// </summary>
        public string getIdpSSOLink(string partnerSpId) // start SSO from html page, using simple HTTP ref
        {
            string url = hostPFIdp + "/startSSO.ping?PartnerSpId=" + partnerSpId;
            return url;
        }

        public string getIdpSSOLink(string partnerSpId, string TargetResource) // same with targetResource
        {
            string url = hostPFIdp + "/startSSO.ping?PartnerSpId=" + partnerSpId + "&TargetResource=" + TargetResource;
            return url;
        }

        public string getIdpSLOLink()
        {
            // After logout, the server is sent back to the IdP application root.
            string url = hostPFIdp + "/startSLO.ping?TargetResource=" + hostAppIdp + "/";
            return url;
        }

        public string getSpSSOLink(string partnerIdpId)
        {
            string url = hostPFSp + "/startSSO.ping?PartnerIdpId=" + partnerIdpId;
            return url;
        }

        public string getSpSLOLink()
        {
            string url = hostPFSp + "/startSLO.ping?TargetResource=" + hostAppSp + "/";
            return url;
        }

        public string getIdpLoginPageUrl(string loginType) // menu actions - change to login pages
        {
            string url = hostAppIdp + "/login.aspx?loginType=" + loginType;
            return url;
        }

        public string getSpLoginPageUrl(string loginType)
        {
            string url = hostAppSp + "/login.aspx?loginType=" + loginType;
            return url;
        }

        public string getAccountLinkingSpPageUrl(string loginType)
        {
            string url = hostAppSp + "/accountLinking.aspx?loginType=" + loginType;
            return url;
        }

        public string getIdpMainPageUrl()
        {
            string url = hostAppIdp + "/mainForm.aspx";
            return url;
        }

        public string getSpMainPageUrl()
        {
            string url = hostAppSp + "/mainForm.aspx";
            return url;
        }

        public string getIdpErrorPageUrl()
        {
            // Ends with "message=" so callers append the message text directly.
            string url = hostAppIdp + "/error.aspx?message=";
            return url;
        }

        public string getSpErrorPageUrl()
        {
            string url = hostAppSp + "/error.aspx?message=";
            return url;
        }

        public string getResumePathUrl(string resumePath)
        {
            string url = hostPF + resumePath;
            return url;
        }

        public string getSpDefederateUrl()
        {
            string url = hostPF + "/sp/defederate.ping";
            return url;
        }

        /// <summary>
        /// Uses "&amp;" if the URL already contains any "?", otherwise "?". Name and value are not
        /// encoded. For example, "x?a=1" with b and 2 gives "x?a=1&amp;b=2", while "x" gives
        /// "x?b=2".
        /// </summary>
        public string addParameter(string url, string name, string value)
        {
            string urlWithParam = null;
            if (url.IndexOf('?') != -1)
            {
                urlWithParam = url + '&' + name + '=' + value;
            }
            else
            {
                urlWithParam = url + '?' + name + '=' + value;
            }
            return urlWithParam;
        }

        /// <summary>
        /// Each non-null flag is appended as its own parameter, ForceAuthn first. When both are
        /// null the URL is returned unchanged. For example, forceAuthn "true" with isPassive null
        /// adds "&amp;ForceAuthn=true" to a start URL that already has a query.
        /// </summary>
        private string addSSOParameters(string url, string forceAuthn, string isPassive)
        {
            string urlWithParams = url;
            if (forceAuthn != null && isPassive == null)
            {
                urlWithParams = addParameter(url, "ForceAuthn", forceAuthn);
            }
            if (forceAuthn == null && isPassive != null)
            {
                urlWithParams = addParameter(url, "IsPassive", isPassive);
            }
            if (forceAuthn != null && isPassive != null)
            {
                urlWithParams = addParameter(url, "ForceAuthn", forceAuthn);
                urlWithParams = addParameter(urlWithParams, "IsPassive", isPassive);
            }
            return urlWithParams;
        }

        private IDictionary GetConfigProps(HttpContext context, string configPath)
        {
            PropertyReader pr = new PropertyReader();
            // The StreamReader opens configPath directly, so a missing or unreadable file throws
            // here, before the constructor's null check is reached.
            IDictionary props = pr.Load(new StreamReader(configPath));
            return props;
        }

        /* Below methods used to create and populate controls */
        public string WriteHtmlConnectionList(HttpRequest request, HttpResponse response, string entity, string controlId)
        {
            string entityId = null;
            // Only the option markup is encoded; controlId is inserted into the id and name
            // attributes as given.
            string output = "<select id=\"" + controlId + "\" name=\"" + controlId + "\">";
            SSOEntity[] connEntities = null;

            try
            {
                // This callback is set on the process-wide ServicePointManager, so it governs
                // every later HTTPS connection in the application, not only this call. It accepts
                // a server certificate only when the policy check reports no errors.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ServerCertCallback;
                // Query PF for connection list
                SSODirectoryServiceService service = new SSODirectoryServiceService();

                string wsUsername = (string)configTable["wsUname"];
                string wsPswd = (string)configTable["wsPwd"];
                // Basic credentials are attached only when both the wsUname and wsPwd keys hold
                // non-empty strings; otherwise the service is called without credentials.
                if (wsUsername != null && wsUsername.Length > 0 && wsPswd != null && wsPswd.Length > 0)
                {
                    NetworkCredential credentials = new NetworkCredential(wsUsername, wsPswd);
                    ICredentials credential = credentials.GetCredential(new Uri(service.Url), "Basic");
                    service.Credentials = credential;
                    //Adds the WWW-Authorization header directly to the http web request. 
                    //This avoids an initial unauthorized error and also avoids the service point
                    //connection setting of close (which generates the unauthorized error)
                    service.PreAuthenticate = true;
                }

                // Any entity value other than "getSPList" fetches the IdP list.
                if(entity.Equals("getSPList"))
                {
                    connEntities = service.getSPList();
                }
                else
                {
                    connEntities = service.getIDPList();
                }
            }
            catch (Exception e)
            {
                // On any failure, the exception is written to the page trace and the browser is
                // sent to the advanced config page.
                HttpContext.Current.Trace.Warn(e.ToString());
                response.Redirect(request.ApplicationPath + "/config/config.aspx?showAdvanced=true&error=Could not obtain list of connections from TelroTro, please make sure the server is operationaly and verify the following configuration.");
                return null;
            }

            IEnumerator iter = connEntities.GetEnumerator();
            iter.Reset();

            int i = 0;
            while (iter.MoveNext())
            {
                i++;
                SSOEntity connEntity = (SSOEntity)iter.Current;
                entityId = connEntity.entityId;

                string url = "";
                // Listing SP partners yields links that start SSO on the IdP side, and listing IdP
                // partners yields SP-side links, so each option's value is a ready-to-follow start
                // URL.
                if (entity.Equals("getSPList"))
                {
                    url = getIdpSSOLink(entityId);
                }
                else
                {
                    url = getSpSSOLink(entityId);
                }

                output = output + "<option" + " value =\"" + HttpUtility.HtmlAttributeEncode(url) + "\">" + HttpUtility.HtmlEncode(entityId) + "</option>";
            }

            output += "</select>";
            // With no partners returned, the browser is sent to the config page, though the empty
            // select markup is still returned.
            if (i == 0)
            {
                response.Redirect(request.ApplicationPath + "/config/config.aspx");
            }
            return output;
        }

        public string WriteHtmlUserList(HttpContext context, string controlId, string usersPath)
        {
            String output = "";
            // Read selector list from XML file
            XmlUtility xmlUtil = new XmlUtility();
            // Each element is cast to a Hashtable, and its "subject" entry becomes both the option
            // value and the visible text.
            ArrayList users = xmlUtil.GetPropsFromXmlFile(usersPath);
            if (users == null || users.Count == 0)
            {
                String error = "Error in " + users;
                // The error page path is rooted at "/", not at the application path.
                context.Response.Redirect("/error.aspx?message=" + error);
            }
            else
            {
                for (int i = 0; i < users.Count; i++)
                {
                    Hashtable row = (Hashtable)users[i];
                    string subject = (string)row["subject"];
                    output = output + "<option value=\"" + HttpUtility.HtmlAttributeEncode(subject) + "\">" + HttpUtility.HtmlEncode(subject) + "</option>";
                }
            }
            return output;
        }

        public string WriteHtmlUserAttributes(HttpRequest request, Hashtable userInfo) // for main form
        {
            string output = "";
            if (userInfo != null && userInfo.Count > 0)
            {
                // Rows alternate CSS classes starting with d1, so the first row is d1, the second
                // d0, and so on. Row order follows the Hashtable's key order.
                int bgcolor = 1;
                foreach (String name in userInfo.Keys)
                {
                    string value = (string)userInfo[name];
                    if (name.Equals(AUTHN_CTX_ATTRIBUTE_NAME))
                    {
                        // The display mapping runs before truncation, so it is the mapped text
                        // that gets cut to MAX_LENGTH.
                        value = Constants.DisplayAuthnContext(value);
                    }
                    // A 45-character value becomes its first 40 characters plus "...", which is 43
                    // characters in total.
                    if (value.Length > Links.MAX_LENGTH)
                    {
                        value = value.Substring(0, Links.MAX_LENGTH);
                        value = value + "...";
                    }
                    output += "<TR>";
                    output += "<TD class=\"d" + ((bgcolor % 2) == 0 ? "0" : "1") + "\">" + HttpUtility.HtmlEncode(name) + "</TD>";
                    output += "<TD class=\"d" + ((bgcolor % 2) == 0 ? "0" : "1") + "\">" + HttpUtility.HtmlEncode(value) + "</TD></TR>";
                    bgcolor++;
                }
            }
            return output;
        }

        public string WriteHtmlUserAttributes(HttpRequest request, MultiStringDictionary userInfo) // for main form
        {
            string output = "";
            if (userInfo != null && userInfo.Count > 0)
            {
                int bgcolor = 1;
                foreach (KeyValuePair<String, System.Collections.Generic.List<String>> pair in userInfo)
                {
                    string name = pair.Key;
                    string value = null;
                    // For authnContext, only the first value in the list is shown, mapped for
                    // display and not truncated.
                    if (name.Equals(AUTHN_CTX_ATTRIBUTE_NAME))
                    {
                        output += "<TR>";
                        output += "<TD class=\"d" + ((bgcolor % 2) == 0 ? "0" : "1") + "\">" + HttpUtility.HtmlEncode(name) + "</TD>";
                        output += "<TD class=\"d" + ((bgcolor % 2) == 0 ? "0" : "1") + "\">" + HttpUtility.HtmlEncode(Constants.DisplayAuthnContext(pair.Value[0])) + "</TD></TR>";
                        bgcolor++;
                    }
                    else
                    {
                        // Every other attribute produces one row per value, each truncated
                        // separately. A name with two values therefore takes two rows, classes d1
                        // and d0, and shifts the shading of all later rows.
                        foreach (string val in pair.Value)
                        {
                            value = "";
                            if (val.Length > Links.MAX_LENGTH)
                            {
                                value = val.Substring(0, Links.MAX_LENGTH);
                                value = value + "...";
                            }
                            else
                            {
                                value = val;
                            }
                            output += "<TR>";
                            output += "<TD class=\"d" + ((bgcolor % 2) == 0 ? "0" : "1") + "\">" + HttpUtility.HtmlEncode(name) + "</TD>";
                            output += "<TD class=\"d" + ((bgcolor % 2) == 0 ? "0" : "1") + "\">" + HttpUtility.HtmlEncode(value) + "</TD></TR>";
                            bgcolor++;
                        }
                    }
                }
            }
            return output;
        }

        public string WriteHtmlAdapterInstanceList(HttpRequest request, string controlId)
        {
            string output = "<select id=\"" + controlId + "\" name=\"" + controlId + "\">";
            NameId[] adapterInstances = null;

            try
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = ServerCertCallback;
                // Query PF for adapter instance list
                SSODirectoryServiceService service = new SSODirectoryServiceService();

                string wsUsername = (string)configTable["wsUname"];
                string wsPswd = (string)configTable["wsPwd"];
                if (wsUsername != null && wsUsername.Length > 0 && wsPswd != null && wsPswd.Length > 0)
                {
                    NetworkCredential credentials = new NetworkCredential(wsUsername, wsPswd);
                    ICredentials credential = credentials.GetCredential(new Uri(service.Url), "Basic");
                    service.Credentials = credential;
                    //Adds the WWW-Authorization header directly to the http web request. 
                    //This avoids an initial unauthorized error and also avoids the service point
                    //connection setting of close (which generates the unauthorized error)
                    service.PreAuthenticate = true;
                }

                adapterInstances = service.getAdapterInstanceList();
            }
            catch (Exception e)
            {
                // Unlike the connection list, a failure here returns null without redirecting, so
                // callers must handle a null result.
                HttpContext.Current.Trace.Warn(e.ToString());
                return null;
            }

            IEnumerator iter = adapterInstances.GetEnumerator();
            iter.Reset();

            while (iter.MoveNext())
            {
                NameId nameId = (NameId)iter.Current;
                string id = nameId.id;
                string name = nameId.name;

                // The adapter id becomes the submitted value and its name the visible text.
                output = output + "<option" + " value =\"" + HttpUtility.HtmlAttributeEncode(id) + "\">" + HttpUtility.HtmlEncode(name) + "</option>";
            }

            output += "</select>";
            return output;
        }

        /// <summary>
        /// Static, so it can write the property file without a Links instance, and therefore
        /// without the current file having loaded.
        /// </summary>
        public static void SaveConfig(IDictionary properties, string propFilePath)
        {
            PropertyWriter pw = new PropertyWriter();
            pw.Save(properties, propFilePath);
        }

        /// <summary>
        /// Returns true only when SslPolicyErrors is None, so any name mismatch, chain error or
        /// missing certificate rejects the connection.
        /// </summary>
        private static bool ServerCertCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
