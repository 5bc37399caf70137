/*
 * Describes one policy profile for synchronization: its id, a sync state, and its settings as
 * gzip-compressed UTF-8 XML exported from the native engine. Local entries are built from a Policy
 * object, deleted ones from a guid alone, and incoming ones from an XML element through ReadXml.
 * WriteXml emits a profile element whose attributes depend on the state. New and changed profiles
 * send full settings, deleted ones send only the id, and unchanged ones send the id plus an MD5 of
 * the settings text. The engine's default policy is marked current.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SelvaLio.Engine.Entities
{
    public class SynchPolicy : IXmlSerializable
    {
        /// <summary>
        /// Id uses this only when _policy is null, which is the case for deleted entries and for
        /// those read from XML.
        /// </summary>
        private string _id; // id on server
        /// <summary>
        /// Holds compressed bytes: SetSettings(string) compresses its text, while
        /// SetSettings(byte[]) stores data that is already compressed.
        /// </summary>
        private byte[] _settings;
        private Policy _policy;
        private SynchPolicyState _state = SynchPolicyState.None;

        private SynchPolicy()
        {
        }

        /// <summary>
        /// Copies the given policy, exports that copy's XML from the engine, trims surrounding
        /// whitespace and stores it compressed. _state stays None.
        /// </summary>
        public SynchPolicy(Policy policy)
        {
            _policy = new Policy(policy);
            SetSettings(GetInternalSettings(_policy.guid));
        }

        public static SynchPolicy CreateDeletedPolicy(string guid)
        {
            SynchPolicy policy = new SynchPolicy();
            policy._id = guid;
            policy._state = SynchPolicyState.Deleted;
            return policy;
        }

        /// <summary>
        /// Runs ReadXml on a blank instance from the private constructor, so _policy stays null and
        /// Id comes from the clientId attribute.
        /// </summary>
        public static SynchPolicy CreateFromReadXml(XmlReader reader)
        {
            SynchPolicy policy = new SynchPolicy();
            policy.ReadXml(reader);
            return policy;
        }

        public string Id
        {
            get
            {
                if (_policy != null)
                    return _policy.guid;
                else
                    return _id;
            }
        }

        public SynchPolicyState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Trims spaces, newlines, carriage returns and tabs at both ends before storing.
        /// Whitespace there therefore never reaches the stored settings or the hash from GetHash.
        /// </summary>
        private string GetInternalSettings(string guid)
        {
            char[] symbols = { ' ', '\n', '\r', '\t' };
            string xmlString = ProfileData.ExportPolicyToStringSafe(guid);
            return xmlString.Trim(symbols);
        }

        private void SetSettings(string text)
        {
            _settings = GZip.Compress(System.Text.Encoding.UTF8.GetBytes(text));
        }

        private void SetSettings(byte[] data)
        {
            _settings = data;
        }

        public byte[] GetSettings()
        {
            return _settings;
        }

        /// <summary>
        /// Decompresses and decodes on each call, and returns null when no settings were set, as
        /// for deleted entries.
        /// </summary>
        public string GetSettingsAsString()
        {
            if (_settings != null)
                return System.Text.Encoding.UTF8.GetString(GZip.Decompress(GetSettings()));
            else
                return null;
        }

        /// <summary>
        /// Hashes the decompressed text, not the compressed bytes, so the result depends only on
        /// the XML content. It needs settings to be present.
        /// </summary>
        public byte[] GetHash()
        {
            return HashMaker.MakeMD5(GetSettingsAsString());
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The action attribute holds the SynchPolicyState as an int. For entries that are not
        /// deleted, the settings attribute is Base64 of already-compressed data and is stored
        /// without recompression. A missing settings attribute makes FromBase64String throw.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // действие (добавить, удалить и т.д.)
            _state = (SynchPolicyState)Convert.ToInt32(reader.GetAttribute("action"));

            if (_state == SynchPolicyState.Deleted)
            {
                _id = reader.GetAttribute("clientId");
            }
            else
            {
                // файл конфигурации
                SetSettings(Convert.FromBase64String(reader.GetAttribute("settings")));
                _id = reader.GetAttribute("clientId");
                SelvaLio.Helpers.ServiceDebugLog.Print("sync STATE: {0}; settings: {1}", _state.ToString(), GetSettingsAsString());
            }
        }

        /// <summary>
        /// Writes its own profile element around the attributes, with the action number first. The
        /// current flag appears only for entries built from a Policy whose guid equals the engine's
        /// default, since deleted and XML-read entries have no _policy.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("profile");
            writer.WriteAttributeString("action", ((int)_state).ToString());

            switch (_state)
            {
                // если добавляется новый файл
                case SynchPolicyState.New:
                    writer.WriteAttributeString("settings", Convert.ToBase64String(GetSettings()));
                    break;
                case SynchPolicyState.Changed:
                    writer.WriteAttributeString("settings", Convert.ToBase64String(GetSettings()));
                    break;
                case SynchPolicyState.Deleted:
                    writer.WriteAttributeString("clientId", Id.ToString());
                    break;
                case SynchPolicyState.None:
                    writer.WriteAttributeString("clientId", Id.ToString());
                    writer.WriteAttributeString("hash", Convert.ToBase64String(GetHash()));
                    break;
            }

            // получаем текущий профиль
            string current = ProfileData.GetPolicyDefaultString();

            // если текущим профиль является наш...
            if (_policy != null && _policy.guid == current)
            {
                // ...то так и пишем в запрос
                writer.WriteAttributeString("current", "1");
            }

            writer.WriteEndElement();
        }
        #endregion
    }
}
