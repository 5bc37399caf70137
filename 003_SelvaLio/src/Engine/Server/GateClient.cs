/*
 * Static client for a remote HTTP service. Each public method builds a GET query, or for policy
 * sync a POST XML body, under a path below WebServerAddress. It then reads the XML reply, finds
 * the element named after the operation's result, and maps that element's integer code to a result
 * enum. The static constructor sets ServicePointManager settings once; these apply to all
 * HttpWebRequest-based traffic in the application domain, not only to requests made here. Most
 * methods return NetworkError for a WebException and Error for anything else, including a
 * FormatException when the result element is missing. GetSetupKey lets every exception reach the
 * caller, and SynchronizePolicies rethrows network failures. Apart from those global settings the
 * methods share no state, so they can be called in any order.
 */
using SelvaLio.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;
using SelvaLio.Engine.Entities;

namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// Клиент веб-сервиса GateKeeper
    /// </summary>
    public static class GateClient
    {
        /// <summary>
        /// Адрес сервера для обращения к сервису
        /// </summary>
        public static string WebServerAddress { get; } = Environment.GetEnvironmentVariable("DRAROVIA_GATEKEEPER_URL") ?? "https://gate.example/";

        /// <summary>
        /// Runs once, before the first use of any member. The protocol and certificate settings are
        /// therefore in place before any method below opens a connection.
        /// </summary>
        static GateClient()
        {
            // SystemDefault leaves the choice of TLS versions to the operating system instead of
            // fixing them in code.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            // Assigning the callback replaces any callback set elsewhere in the application
            // domain, so this check decides certificate acceptance for every HTTPS request, not
            // just this class's.
            ServicePointManager.ServerCertificateValidationCallback = CertificateValidation;
        }

        /// <summary>
        /// Returns true only when errors is exactly None. A name mismatch, a missing certificate or
        /// a chain error rejects the connection, and the request then fails with a WebException.
        /// </summary>
        private static bool CertificateValidation(object obj, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Получение инсталлятора для электронной почты.
        /// </summary>
        /// <param name="email">Электронная почта зарегистрированной учетной записи.</param>
        /// <param name="password">Пароль учетной записи</param>
        /// <param name="instance">Имя службы</param>
        /// <param name="type">Тип запрашиваемого инсталлятора</param>
        /// <param name="version">Версия устанавливаемого компонента</param>
        /// <param name="license">Файл инсталлятора</param>
        /// <returns>GetLicenseResult</returns>
        public static GetLicenseResult GetSetupKey(string email, string password, string instance, int type, ClientVersion version, out string license)
        {
            // Takes the OS description of the current machine from OsInfoHelper.GetOsInfo and
            // passes it to the overload below, which does the actual request.
            return GetSetupKey(email, password, instance, type, version, OsInfoHelper.GetOsInfo(), out license);
        }

        /// <summary>
        /// Получение инсталлятора для электронной почты.
        /// </summary>
        /// <param name="email">Электронная почта зарегистрированной учетной записи.</param>
        /// <param name="password">Пароль учетной записи</param>
        /// <param name="instance">Имя службы</param>
        /// <param name="type">Тип запрашиваемого инсталлятора</param>
        /// <param name="version">Версия устанавливаемого компонента</param>
        /// <param name="os">Версия операционной системы</param>
        /// <param name="license">Файл инсталлятора</param>
        /// <returns>GetLicenseResult</returns>
        public static GetLicenseResult GetSetupKey(string email, string password, string instance, int type, ClientVersion version, string os, out string license)
        {
            // Set to null first, so the caller sees null whenever the result is WrongAccount or
            // Error and the key is written only on the Done path.
            license = null;
            string xmlResult;
            using (var client = new WebClient())
            {
                // The OS text is normalized before escaping, so the server receives the normalized
                // form rather than the raw string passed in.
                string osNormalized = OsInfoHelper.NormalizeOsInfo(os);
                // Query mapping: login=email, pwd=password, ct=type, sn=instance,
                // v=version.RawValue, os=normalized OS. Text fields go through
                // HttpUtility.UrlEncode, which turns a space into '+'. The OS goes through
                // Uri.EscapeDataString, which turns a space into %20. The numeric type and
                // RawValue are formatted as they are.
                string request = string.Format("{0}Services/SecuredGateKeeper.svc/GetSetupKey?login={1}&pwd={2}&ct={3}&sn={4}&v={5}&os={6}",
                    WebServerAddress,
                    HttpUtility.UrlEncode(email),
                    HttpUtility.UrlEncode(password),
                    type,
                    HttpUtility.UrlEncode(instance),
                    version.RawValue,
                    Uri.EscapeDataString(osNormalized));

                // A GET request. Connection failures and HTTP error statuses throw WebException,
                // and this method has no catch, so the exception reaches the caller.
                xmlResult = client.DownloadString(request);
            }

            using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
            {
                // ReadToFollowing skips forward through the whole reply to the first element with
                // this name, whatever its nesting depth.
                if (reader.ReadToFollowing("GetSetupKeyResult"))
                {
                    // Reads the element's text as an integer and leaves the reader on the node
                    // right after the end tag. Non-numeric content throws here. Because the reader
                    // has already moved, the signedKey check below looks at the current node
                    // instead of searching.
                    int result = reader.ReadElementContentAsInt();
                    switch (result)
                    {
                        case 0:
                            // signedKey must be the node the reader landed on after the result
                            // element. For example,
                            // <GetSetupKeyResult>0</GetSetupKeyResult><signedKey>K</signedKey>
                            // gives Done with license set to "K".
                            if (reader.Name == "signedKey" && reader.NodeType == XmlNodeType.Element)
                            {
                                license = reader.ReadElementContentAsString();
                            }
                            else
                            {
                                // Thrown out of the method, because GetSetupKey catches nothing. A
                                // success code without a key is therefore an exception, not an
                                // Error result.
                                throw new FormatException("Отсутствует элемент signedKey");
                            }
                            return GetLicenseResult.Done;
                        case 1:
                            // Code 1 means the account was rejected. Any other code, for example
                            // 7, falls to Error, and in both cases license stays null.
                            return GetLicenseResult.WrongAccount;
                        default:
                            return GetLicenseResult.Error;
                    }
                }
                else
                {
                    // The caller receives this FormatException directly when the reply has no
                    // result element at all.
                    throw new FormatException("Отсутствует элемент GetSetupKeyResult");
                }
            }
        }

        /// <summary>
        /// Регистрация пользователя
        /// </summary>
        /// <param name="nick">Имя пользователя</param>
        /// <param name="name">Имя пользователя</param>
        /// <param name="lastName">Фамилия пользователя</param>
        /// <param name="email">Адрес электронной почты</param>
        /// <param name="password">Пароль</param>
        public static RegistrationResult RegisterUser(string nick, string name, string lastName, string email, string password)
        {
            // All failures are turned into result values. WebException becomes NetworkError. Any
            // other exception, including the FormatException below or an XmlException from a
            // malformed reply, becomes Error.
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    // Calls RegisterUserWoSetup with nick, fname, lname, email and pwd, each
                    // URL-encoded. Both name and lastName are passed, while nick goes separately.
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/RegisterUserWoSetup?nick={1}&fname={2}&lname={3}&email={4}&pwd={5}",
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
                        // Code mapping: 0 registered, 1 an account with this email exists, 2 the
                        // nick is taken. Any other value is Error.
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
                    {
                        // This exception does not escape; the general catch below turns it into
                        // RegistrationResult.Error.
                        throw new FormatException("Отсутствует элемент RegisterUserWoSetupResult");
                    }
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
        /// Восстановление пароля
        /// </summary>
        /// <param name="email">Адрес электронной почты</param>
        public static RestorePasswordResult RestorePassword(string email)
        {
            string xmlResult;
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Sends only the email, under the query key login, to the RestorePassword
                    // endpoint.
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/RestorePassword?login={1}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(email)));
                }
                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("RestorePasswordResult"))
                    {
                        // Code mapping: 0 done, 1 the email is unknown to the server. Any other
                        // value, or a parse failure caught below, gives Error.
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
                    {
                        throw new FormatException("Отсутствует элемент RestorePasswordResult");
                    }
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
        /// Обновление пароля
        /// </summary>
        /// <param name="email">Электронная почта зарегистрированной учетной записи.</param>
        /// <param name="newPassword">Новый пароль учетной записи</param>
        /// <param name="oldPassword">Текущий пароль учетной записи</param>
        public static ChangePasswordResult ChangePassword(string email, string newPassword, string oldPassword)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    // The query order differs from the method's parameter order. pwd receives
                    // oldPassword and npwd receives newPassword, although the method signature
                    // lists newPassword first. Swapping arguments at a call site would swap them
                    // on the wire.
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/ChangePassword?login={1}&pwd={2}&npwd={3}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(email),
                        HttpUtility.UrlEncode(oldPassword),
                        HttpUtility.UrlEncode(newPassword)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("ChangePasswordResult"))
                    {
                        // Code mapping: 0 changed, 1 the current password was rejected. Other
                        // codes are Error.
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
                    {
                        throw new FormatException("Отсутствует элемент ChangePasswordResult");
                    }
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
        /// Авторизация с серверной службой
        /// </summary>
        /// <param name="email">Электронная почта зарегистрированной учетной записи.</param>
        /// <param name="password">Пароль учетной записи</param>
        public static AuthorizationResult Authorize(string email, string password)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    // The endpoint here is Authenticate, and its result element is
                    // AuthenticateResult, not a name derived from the method name Authorize.
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/Authenticate?login={1}&pwd={2}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(email),
                        HttpUtility.UrlEncode(password)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("AuthenticateResult"))
                    {
                        // Code mapping: 0 accepted, 1 wrong account. Any other code, and any
                        // non-network exception, gives Error.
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
                    {
                        throw new FormatException("Отсутствует элемент AuthenticateResult");
                    }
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
        /// Отсылка ошибок, произошедших во время работы компонентов
        /// </summary>
        /// <param name="guid">Уникальный GUID компонента</param>
        /// <param name="error">Строка с ошибками</param>
        /// <param name="message">Описание ошибок</param>
        /// <param name="userComments">Комментарии пользователя</param>
        /// <param name="type">Тип компонента</param>
        /// <param name="version">Версия компонента</param>
        public static EnumRequestResult SendErrorReport(string guid, string error, string message, string userComments, int type, ClientVersion version)
        {
            try
            {
                string xmlResult;
                using (WebClient client = new WebClient())
                {
                    // Sends the report as query parameters: cid=guid, ct=type, v=version.RawValue,
                    // error, message and comment. Long error texts therefore travel inside the
                    // URL.
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/SaveClientError?cid={1}&ct={2}&v={3}&error={4}&message={5}&comment={6}",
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
                        // Only code 0 counts as success. Every other code maps to Error, because
                        // this endpoint has no distinct failure codes.
                        switch (result)
                        {
                            case 0:
                                return EnumRequestResult.Done;
                            default:
                                return EnumRequestResult.Error;
                        }
                    }
                    else
                    {
                        throw new FormatException("Отсутствует элемент SaveClientErrorResult");
                    }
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
        /// Синхронизация данных с сервером
        /// </summary>
        /// <param name="guid">Уникальный идентификатор агента лицензии (лицензионный ключ)</param>
        /// <param name="clientPolicies">Список политик на агенте</param>
        /// <param name="serverPolicies">Список политик на сервере</param>
        /// <param name="isPasswordChanged">флаг, отражающий тот факт, что на сервере пароль изменился</param>
        /// <param name="currentPolicyId">id политики, устанавливемый на агенте, если на сервере устанавливаемая политика была связанна с политикой на агенте</param>
        public static EnumRequestResult SynchronizePolicies(string guid, byte[] passwordHash, IEnumerable<SynchPolicy> clientPolicies, out List<SynchPolicy> serverPolicies, out bool isPasswordChanged, out string currentPolicyId)
        {
            // The out values are set before the try. On an Error result the caller gets null,
            // false and an empty list, or a partly filled list if parsing failed after some
            // profiles were added.
            currentPolicyId = null;
            isPasswordChanged = false;
            serverPolicies = new List<SynchPolicy>();
            try
            {
                string policyXml = string.Empty;
                using (var ms = new MemoryStream())
                {
                    // The writer is never disposed; the Flush call below is what pushes its
                    // buffered output into the memory stream before the stream is read.
                    var xWrtr = XmlWriter.Create(ms);
                    xWrtr.WriteStartElement("request");
                    xWrtr.WriteStartElement("profiles");
                    // Each policy writes itself as a child of profiles. An empty sequence gives
                    // <request><profiles /></request>, or an equivalent empty element.
                    foreach (SynchPolicy policy in clientPolicies)
                    {
                        policy.WriteXml(xWrtr);
                    }
                    xWrtr.WriteEndElement();
                    xWrtr.WriteEndElement();
                    xWrtr.Flush();

                    // Rewinds the stream, because writing left the position at the end and
                    // ReadToEnd would otherwise return nothing.
                    ms.Position = 0;
                    // Disposing the StreamReader also closes the memory stream. The outer using
                    // then disposes it again, which MemoryStream tolerates.
                    using (var sr = new StreamReader(ms))
                    {
                        policyXml = sr.ReadToEnd();
                    }
                }

                string xmlResult;
                using (var client = new WebClient())
                {
                    // UTF-8 is used both to encode the uploaded body, which contains the policy
                    // XML, and to decode the reply.
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/xml";

                    var request = String.Format("{0}Services/SecuredGateKeeper.svc/SynchronizePost", WebServerAddress);

                    // The body is a SynchronizePost element in its own namespace. The hash is
                    // Base64-encoded, so the bytes {1,2,3} become "AQID", and a null hash gives an
                    // empty element. The guid is inserted as given. The policy XML sits inside
                    // CDATA, so it travels as text rather than as nested markup.
                    string content = string.Format(
                        @"<SynchronizePost xmlns=""urn:Ixsavan:GateKeeper:v1""><passwordHash>{0}</passwordHash>" +
                        @"<setupId>{1}</setupId><messageBody><![CDATA[{2}]]></messageBody></SynchronizePost>",
                        passwordHash != null ? Convert.ToBase64String(passwordHash) : string.Empty
                        , guid
                        , policyXml);

                    // UploadString with no method argument sends a POST and returns the reply as a
                    // string.
                    xmlResult = client.UploadString(request, content);
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("SynchronizePostResult"))
                    {
                        // Code 0 means the server accepted the sync, and the rest of the reply
                        // carries its data. Any other code returns Error with the out values still
                        // at their defaults.
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                // A do-while, so the node the reader already sits on after the
                                // result element is examined before the first Read. The loop runs
                                // to the end of the document.
                                do
                                {
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        if (reader.Name == "profileActions")
                                        {
                                            // ReadSubtree confines the inner search to the
                                            // profileActions element, so
                                            // ReadToFollowing("profile") cannot pick up elements
                                            // after it. Disposing the subtree reader leaves the
                                            // outer reader on profileActions' end tag.
                                            using (var reader2 = reader.ReadSubtree())
                                            {
                                                while (reader2.ReadToFollowing("profile"))
                                                {
                                                    // Called with reader2 on a profile start tag. Each
                                                    // profile is built by SynchPolicy itself and
                                                    // appended in reply order.
                                                    SynchPolicy tmpProfile = SynchPolicy.CreateFromReadXml(reader2);
                                                    serverPolicies.Add(tmpProfile);
                                                }
                                            }
                                        }
                                        // The three checks run one after another on the same pass.
                                        // Reading an element's content moves the reader to the
                                        // following node, and the next check then tests that node.
                                        if (reader.Name == "isPasswordChanged")
                                        {
                                            // Accepts XML boolean text such as true, false, 1 or
                                            // 0. Other text throws, and the general catch turns
                                            // that into Error.
                                            isPasswordChanged = reader.ReadElementContentAsBoolean();
                                        }
                                        if (reader.Name == "currentProfileId")
                                        {
                                            // Stays null when the reply has no currentProfileId
                                            // element.
                                            currentPolicyId = reader.ReadElementContentAsString();
                                        }
                                    }
                                }
                                while (reader.Read());
                                // Reached only after the whole reply has been read, so all three
                                // out values reflect every matching element found.
                                return EnumRequestResult.Done;
                            default:
                                return EnumRequestResult.Error;
                        }
                    }
                    else
                    {
                        throw new FormatException("Отсутствует элемент SynchronizePostResult");
                    }
                }
            }

            catch (WebException)
            {
                // Unlike the other methods, network failures are not turned into NetworkError.
                // They reach the caller, and `throw;` keeps the original stack trace.
                throw;
            }
            catch (Exception)
            {
                // Any parsing or format failure becomes Error. serverPolicies may already hold
                // profiles read before the failure.
                return EnumRequestResult.Error;
            }
           
        }

        /// <summary>
        /// Получить лицензии
        /// </summary>
        /// <param name="guid">Уникальный идентификатор агента лицензии (лицензионный ключ)</param>
        /// <param name="licenses">Список ('платежных ведомостей')</param>
        public static EnumRequestResult GetLicenses(string guid, out List<Entities.License> licenses)
        {
            // Created before the try, so the caller always gets a list. It is empty on a nonzero
            // code or network error, and possibly partial if parsing fails partway.
            licenses = new List<Entities.License>();
            try
            {
                string xmlResult;
                using (var client = new WebClient())
                {
                    // Makes DownloadString decode the reply as UTF-8, whatever the response
                    // headers say.
                    client.Encoding = Encoding.UTF8;

                    var request = String.Format("{0}Services/SecuredGateKeeper.svc/GetLicenses?cid={1}"
                        , WebServerAddress
                        , HttpUtility.UrlEncode(guid));

                    xmlResult = client.DownloadString(request);
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("GetLicensesResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        switch (result)
                        {
                            case 0:
                                // ReadToFollowing scans forward from the reader's current
                                // position, so license elements at any depth after the result
                                // element are collected. Each search resumes wherever the previous
                                // ReadXml left the reader.
                                while (reader.ReadToFollowing("license"))
                                {
                                    // A fresh License is filled by its own ReadXml from the
                                    // current license element before being added.
                                    Entities.License tmpLicense = new Entities.License();
                                    tmpLicense.ReadXml(reader);
                                    licenses.Add(tmpLicense);
                                }
                                return EnumRequestResult.Done;
                            default:
                                return EnumRequestResult.Error;
                        }
                    }
                    else
                    {
                        throw new FormatException("Отсутствует элемент GetLicensesResult");
                    }
                }
            }

            catch (WebException)
            {
                // The empty catch below lets every other exception fall through to the shared
                // return Error after the try.
                return EnumRequestResult.NetworkError;
            }
            catch (Exception)
            {
            }
            return EnumRequestResult.Error;
        }

        /// <summary>
        /// Установка лицензии 
        /// агенту Б2.
        /// </summary>
        /// <param name="guid">Уникальный идентификатор агента лицензии (лицензионный ключ)</param>
        /// <param name="licenseId">идентификатор лицензии</param>
        /// <returns>SetLicenseResult</returns>
        public static SetLicenseResult SetLicense(string guid, int licenseId)
        {
            try
            {
                string xmlResult;
                using (var client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;

                    // Links the license: cid is the URL-encoded guid and lid is the numeric
                    // license id.
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/LinkLicense?cid={1}&lid={2}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(guid),
                        licenseId));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("LinkLicenseResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        // Code mapping: 0 done, 2 no such license, 3 unknown guid, 4 license
                        // expired, 5 no free slots. Code 1 has no case and, like any other
                        // unlisted value, returns Error.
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
                    {
                        throw new FormatException("Отсутствует элемент LinkLicenseResult");
                    }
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
        /// Проверить аккаунт на подтверждение регистрации
        /// </summary>
        /// <param name="email">email which was used as a login</param>
        /// <returns>CheckAccountValidationResult</returns>
        public static CheckAccountValidationResult CheckAccountValidation(string email)
        {
            try
            {
                string xmlResult;
                using (var client = new WebClient())
                {
                    // This endpoint takes the address under the query key email, whereas the other
                    // account calls use login.
                    xmlResult = client.DownloadString(string.Format("{0}Services/SecuredGateKeeper.svc/CheckAccountValidation?email={1}",
                        WebServerAddress,
                        HttpUtility.UrlEncode(email)));
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(xmlResult)))
                {
                    if (reader.ReadToFollowing("CheckAccountValidationResult"))
                    {
                        int result = reader.ReadElementContentAsInt();
                        // Code mapping: 0 confirmed, 1 registered but not confirmed, 2 no such
                        // account. Anything else is Error.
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
                    {
                        throw new FormatException("Отсутствует элемент CheckAccountValidationResult");
                    }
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
