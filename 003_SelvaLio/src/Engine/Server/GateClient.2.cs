/*
 * Calls the gate web service over HTTP. Each method builds a request URL, or for policy sync an
 * XML POST body, sends it with WebClient, finds the first element named after the call plus
 * Result, reads its integer and maps it to a method-specific enum. In most methods, a missing
 * result element or non-integer code ends as Error and a WebException as NetworkError. GetSetupKey
 * instead lets every exception reach its caller, and SynchronizePolicies rethrows WebException.
 * The static constructor installs TLS settings before any request.
 */
using SelvaLio.Engine.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;

namespace SelvaLio.Engine.Server
{
    public enum AuthorizationResult
    {
        Done,
        Error,
        WrongAccount,
        NetworkError
    }

    public enum RegistrationResult
    {
        Done,
        Error,
        UserExists,
        NickNameExists,
        NetworkError
    }

    public enum RestorePasswordResult
    {
        Done,
        Error,
        WrongMail,
        NetworkError
    }

    public enum ChangePasswordResult
    {
        Done,
        Error,
        OldPasswordWrong,
        NetworkError
    }

    public enum SetLicenseResult
    {
        Done,
        Error,
        NoLicense,
        WrongGuid,
        LicenseExpired,
        NoSlots,
        NetworkError
    }

    public enum GetLicenseResult
    {
        Done,
        Error,
        WrongAccount,
        NetworkError
    }

    public enum CheckAccountValidationResult
    {
        Done,
        Error,
        NotExists,
        NotConfirmed,
        NetworkError
    }

    public static class GateClient
    {
        /// <summary>
        /// Every request URL starts with this base followed by the service path.
        /// </summary>
        public static string WebServerAddress => "https://gate.example/";

        /// <summary>
        /// Runs once, before GateClient is first used. Both settings are static ServicePointManager
        /// state, so they also apply to other WebClient and HttpWebRequest traffic in the process.
        /// </summary>
        static GateClient()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CertificateValidation);
        }

        /// <summary>
        /// Accepts a certificate only when no SslPolicyErrors flag is set. A name mismatch, chain
        /// error or missing certificate makes the request throw a WebException.
        /// </summary>
        private static bool CertificateValidation(object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Has no try block, so WebException, FormatException and XML parse errors reach the
        /// caller. Text values are URL-encoded, while type and version.RawValue are inserted as
        /// they are.
        /// </summary>
        public static GetLicenseResult GetSetupKey(string email, string password, string instance, int type, ClientVersion version, out string license)
        {
            license = null;
            string xmlResult;
            using (WebClient client = new WebClient())
            {
                string downloadString = string.Format("{0}Services/SecuredGateKeeper.svc/GetSetupKey?login={1}&pwd={2}&ct={3}&sn={4}&v={5}",
                    WebServerAddress,
                    HttpUtility.UrlEncode(email),
                    HttpUtility.UrlEncode(password),
                    type,
                    HttpUtility.UrlEncode(instance),
                    version.RawValue);
                // DownloadString issues a GET and throws WebException on transport failure or an
                // error HTTP status.
                xmlResult = client.DownloadString(downloadString);
            }

            using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
            {
                if (reader.ReadToFollowing("GetSetupKeyResult"))
                {
                    // ReadElementContentAsInt leaves the reader on the node right after the result
                    // element, and for code 0 that node must be the signedKey element. Example:
                    // code 1 gives WrongAccount and code 7 gives Error, both with license still
                    // null.
                    int result = reader.ReadElementContentAsInt();
                    switch (result)
                    {
                        case 0:
                            if (reader.Name == "signedKey" && reader.NodeType == XmlNodeType.Element)
                            {
                                license = reader.ReadElementContentAsString();
                            }
                            else
                            {
                                throw new FormatException("Отсутствует элемент signedKey");
                            }
                            return GetLicenseResult.Done;
                        case 1:
                            return GetLicenseResult.WrongAccount;
                        default:
                            return GetLicenseResult.Error;
                    }
                }
                else
                {
                    throw new FormatException("Отсутствует элемент GetSetupKeyResult");
                }
            }

        }

        /// <summary>
        /// Maps 0 to Done, 1 to UserExists and 2 to NickNameExists. Any other code, a missing
        /// result element or a non-integer code becomes Error, while a WebException becomes
        /// NetworkError.
        /// </summary>
        public static RegistrationResult RegisterUser(string nick, string name, string lastName, string email, string password)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    xmlResult = client.DownloadString(string.Format(
                        "{0}Services/SecuredGateKeeper.svc/RegisterUserWoSetup?nick={1}&fname={2}&lname={3}&email={4}&pwd={5}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(nick),
                        HttpUtility.UrlEncode(name),
                        HttpUtility.UrlEncode(lastName),
                        HttpUtility.UrlEncode(email),
                        HttpUtility.UrlEncode(password)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("RegisterUserWoSetupResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                return RegistrationResult.Done;
                            case 1:
                                return RegistrationResult.UserExists;
                            case 2:
                                return RegistrationResult.NickNameExists;
                            default:
                                return RegistrationResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент RegisterUserWoSetupResult");
                }
            }
            catch (WebException)
            {
                return RegistrationResult.NetworkError;
            }
            catch (Exception)
            {
                return RegistrationResult.Error;
            }
        }

        /// <summary>
        /// Follows the same pattern with only the e-mail sent; code 1 becomes WrongMail.
        /// </summary>
        public static RestorePasswordResult RestorePassword(string email)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    xmlResult = client.DownloadString(string.Format(
                        "{0}Services/SecuredGateKeeper.svc/RestorePassword?login={1}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(email)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("RestorePasswordResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                return RestorePasswordResult.Done;
                            case 1:
                                return RestorePasswordResult.WrongMail;
                            default:
                                return RestorePasswordResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент RestorePasswordResult");
                }
            }
            catch (WebException)
            {
                return RestorePasswordResult.NetworkError;
            }
            catch (Exception)
            {
                return RestorePasswordResult.Error;
            }
        }

        /// <summary>
        /// The parameters take the new password before the old one, but the URL sends the old one
        /// as pwd and the new one as npwd. Code 1 becomes OldPasswordWrong.
        /// </summary>
        public static ChangePasswordResult ChangePassword(string email, string newPassword, string oldPassword)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    xmlResult = client.DownloadString(string.Format(
                        "{0}Services/SecuredGateKeeper.svc/ChangePassword?login={1}&pwd={2}&npwd={3}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(email),
                        HttpUtility.UrlEncode(oldPassword),
                        HttpUtility.UrlEncode(newPassword)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("ChangePasswordResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                return ChangePasswordResult.Done;
                            case 1:
                                return ChangePasswordResult.OldPasswordWrong;
                            default:
                                return ChangePasswordResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент ChangePasswordResult");
                }
            }
            catch (WebException)
            {
                return ChangePasswordResult.NetworkError;
            }
            catch (Exception)
            {
                return ChangePasswordResult.Error;
            }
        }

        /// <summary>
        /// Only checks the credentials: code 0 is Done, 1 is WrongAccount, and nothing is kept
        /// locally.
        /// </summary>
        public static AuthorizationResult Authorize(string email, string password)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    xmlResult = client.DownloadString(string.Format(
                        "{0}Services/SecuredGateKeeper.svc/Authenticate?login={1}&pwd={2}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(email),
                        HttpUtility.UrlEncode(password)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("AuthenticateResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                return AuthorizationResult.Done;
                            case 1:
                                return AuthorizationResult.WrongAccount;
                            default:
                                return AuthorizationResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент AuthenticateResult");
                }
            }
            catch (WebException)
            {
                return AuthorizationResult.NetworkError;
            }
            catch (Exception)
            {
                return AuthorizationResult.Error;
            }
        }

        /// <summary>
        /// Only code 0 counts as Done; every other code is Error.
        /// </summary>
        public static EnumRequestResult SendErrorReport(string guid, string error, string message, string userComments, int type, ClientVersion version)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    xmlResult = client.DownloadString(
                        string.Format("{0}Services/SecuredGateKeeper.svc/SaveClientError?cid={1}&ct={2}&v={3}&error={4}&message={5}&comment={6}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(guid),
                        type,
                        version.RawValue,
                        HttpUtility.UrlEncode(error),
                        HttpUtility.UrlEncode(message),
                        HttpUtility.UrlEncode(userComments)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("SaveClientErrorResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                return EnumRequestResult.Done;
                            default:
                                return EnumRequestResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент SaveClientErrorResult");
                }

            }
            catch (WebException)
            {
                return EnumRequestResult.NetworkError;
            }
            catch (Exception)
            {
                return EnumRequestResult.Error;
            }
        }

        /// <summary>
        /// Sends the client diff in one POST and returns the server's actions through the out
        /// parameters. These start as an empty list, false and null, and keep those values unless
        /// code 0 is parsed.
        /// </summary>
        public static EnumRequestResult SynchronizePolicies(string guid, byte[] passwordHash, IEnumerable<Entities.SynchPolicy> clientPolicies, out List<Entities.SynchPolicy> serverPolicies, out bool isPasswordChanged, out string currentPolicyId)
        {
            currentPolicyId = null;
            isPasswordChanged = false;
            serverPolicies = new List<Entities.SynchPolicy>();

            try
            {
                string xmlPlainRequestBody = string.Empty;
                // The inner request is built in memory and read back as text so it can be embedded
                // as CDATA in the outer body.
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlWriter writer = XmlWriter.Create(stream);
                    writer.WriteStartElement("request");
                    writer.WriteStartElement("profiles");
                    // Each policy writes its own element; an empty diff still produces an empty
                    // profiles wrapper inside request.
                    foreach (Entities.SynchPolicy policy in clientPolicies)
                        policy.WriteXml(writer);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    // Flush pushes the writer's buffered output into the stream, and resetting
                    // Position lets the StreamReader read from the start. Without both, the text
                    // read back would be empty or cut short.
                    writer.Flush();
                    stream.Position = 0;
                    using (var strReader = new StreamReader(stream))
                        xmlPlainRequestBody = strReader.ReadToEnd();
                }

                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    client.Encoding = System.Text.Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/xml";
                    string downloadString = string.Format("{0}Services/SecuredGateKeeper.svc/SynchronizePost", WebServerAddress);
                    // A null hash, as left by Synchronize after a password change, is sent as an
                    // empty passwordHash element.
                    string xmlRequestBody = string.Format("<SynchronizePost xmlns=\"urn:Ixsavan:GateKeeper:v1\"><passwordHash>{0}</passwordHash>" +
                                                          "<setupId>{1}</setupId><messageBody><![CDATA[{2}]]></messageBody></SynchronizePost>",
                        passwordHash != null ? Convert.ToBase64String(passwordHash) : string.Empty,
                        guid,
                        xmlPlainRequestBody);

                    // UploadString sends the body as a POST, encoded with the UTF-8 setting above.
                    xmlResult = client.UploadString(downloadString, xmlRequestBody);
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("SynchronizePostResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                // Walks every node after the result code. Inside a do-while,
                                // continue jumps to the Read() condition, so non-element nodes are
                                // skipped.
                                do
                                {
                                    if (reader.NodeType != XmlNodeType.Element)
                                        continue;
                                    if (reader.Name == "profileActions")
                                    {
                                        // ReadSubtree limits the profile search to profileActions.
                                        // Disposing it leaves the outer reader on that element's
                                        // end tag, so the Name checks below do not match it.
                                        using (XmlReader xmlProfiles = reader.ReadSubtree())
                                            while (xmlProfiles.ReadToFollowing("profile"))
                                            {
                                                var policy = Entities.SynchPolicy.CreateFromReadXml(xmlProfiles);
                                                serverPolicies.Add(policy);
                                            }
                                    }
                                    // Each ReadElementContent call leaves the reader on the
                                    // following node. Because these checks are separate ifs rather
                                    // than else-ifs, an element that comes right after can still
                                    // match in the same pass.
                                    if (reader.Name == "isPasswordChanged")
                                        isPasswordChanged = reader.ReadElementContentAsBoolean();

                                    if (reader.Name == "currentProfileId")
                                        currentPolicyId = reader.ReadElementContentAsString();
                                }
                                while (reader.Read());
                                return EnumRequestResult.Done;
                            default:
                                return EnumRequestResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент SynchronizePostResult");
                }
            }
            catch (WebException)
            {
                // WebException is rethrown rather than mapped to NetworkError. Other exceptions
                // give Error, and serverPolicies may then hold profiles parsed before the failure.
                throw;
            }
            catch (Exception)
            {
                return EnumRequestResult.Error;
            }
        }

        /// <summary>
        /// Returns Done with one License for each license element after the result code. A
        /// WebException gives NetworkError and anything else Error, with any licenses already read
        /// left in the list.
        /// </summary>
        public static EnumRequestResult GetLicenses(string guid, out List<License> licenses)
        {
            licenses = new List<License>();

            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    // Used to decode the response when the server names no charset.
                    client.Encoding = System.Text.Encoding.UTF8;
                    string downloadString = string.Format("{0}Services/SecuredGateKeeper.svc/GetLicenses?cid={1}", WebServerAddress, HttpUtility.UrlEncode(guid));
                    xmlResult = client.DownloadString(downloadString);
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("GetLicensesResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                // ReadToFollowing searches forward from wherever License.ReadXml
                                // left the reader.
                                while (reader.ReadToFollowing("license"))
                                {
                                    License l = new License();
                                    l.ReadXml(reader);
                                    licenses.Add(l);
                                }
                                return EnumRequestResult.Done;
                            default:
                                return EnumRequestResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент GetLicensesResult");
                }
            }
            catch (WebException)
            {
                return EnumRequestResult.NetworkError;
            }
            catch (Exception)
            {}

            return EnumRequestResult.Error;
        }

        /// <summary>
        /// Codes map explicitly: 0 Done, 2 NoLicense, 3 WrongGuid, 4 LicenseExpired and 5 NoSlots.
        /// Code 1 and any other value fall to Error. licenseId goes into the URL as a plain
        /// integer.
        /// </summary>
        public static SetLicenseResult SetLicense(string guid, int licenseId)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    client.Encoding = System.Text.Encoding.UTF8;
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/LinkLicense?cid={1}&lid={2}", WebServerAddress, HttpUtility.UrlEncode(guid), licenseId));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("LinkLicenseResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                return SetLicenseResult.Done;
                            case 2:
                                return SetLicenseResult.NoLicense;
                            case 3:
                                return SetLicenseResult.WrongGuid;
                            case 4:
                                return SetLicenseResult.LicenseExpired;
                            case 5:
                                return SetLicenseResult.NoSlots;
                            default:
                                return SetLicenseResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент LinkLicenseResult");
                }
            }
            catch (WebException)
            {
                return SetLicenseResult.NetworkError;
            }
            catch (Exception)
            {
                return SetLicenseResult.Error;
            }
        }

        /// <summary>
        /// The mapping uses explicit cases, not the enum order: 1 becomes NotConfirmed and 2
        /// becomes NotExists, although the enum declares NotExists first.
        /// </summary>
        public static CheckAccountValidationResult CheckAccountValidation(string email)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    xmlResult = client.DownloadString(
                        string.Format("{0}Services/SecuredGateKeeper.svc/CheckAccountValidation?email={1}",
                       WebServerAddress,
                       HttpUtility.UrlEncode(email)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("CheckAccountValidationResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                return CheckAccountValidationResult.Done;
                            case 1:
                                return CheckAccountValidationResult.NotConfirmed;
                            case 2:
                                return CheckAccountValidationResult.NotExists;
                            default:
                                return CheckAccountValidationResult.Error;
                        }
                    }
                    else
                        throw new FormatException("Отсутствует элемент CheckAccountValidationResult");
                }
            }
            catch (WebException)
            {
                return CheckAccountValidationResult.NetworkError;
            }
            catch (Exception)
            {
                return CheckAccountValidationResult.Error;
            }
        }
    }
}
