/*
 * Holds license counters and activation state, read from the attributes of one XML element.
 * Deserialization goes only one way: ReadXml fills every field, while WriteXml throws
 * NotSupportedException. Instances can therefore be read through XmlSerializer but not written.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SelvaLio.Engine.Entities
{
    public class License : IXmlSerializable
    {
        private int _id;
        private int _workDays;
        private int _trialDays;
        private int _slotsCount;
        private int _slotsLeft;
        private DateTime _createDate;
        private bool _isActivated;
        private LicenseType _licenseType;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int WorkDays
        {
            get { return _workDays; }
            set { _workDays = value; }
        }

        public int TrialDays
        {
            get { return _trialDays; }
            set { _trialDays = value; }
        }

        public int SlotsCount
        {
            get { return _slotsCount; }
            set { _slotsCount = value; }
        }

        public int SlotsLeft
        {
            get { return _slotsLeft; }
            set { _slotsLeft = value; }
        }

        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        public bool IsActivated
        {
            get { return _isActivated; }
            set { _isActivated = value; }
        }

        public LicenseType LicenseType
        {
            get { return _licenseType; }
            set { _licenseType = value; }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Returns null, as IXmlSerializable implementations are expected to.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Each attribute is read from the reader's current element. Convert turns a missing
        /// attribute into 0 or false instead of throwing, while non-numeric text throws
        /// FormatException. createDate holds a DateTime.ToBinary value, so a missing one becomes
        /// FromBinary(0), which is DateTime.MinValue. licenseType is cast from int without checking
        /// that the enum defines that value.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // ID
            _id = Convert.ToInt32(reader.GetAttribute("id"));

            // количество рабочих дней
            _workDays = Convert.ToInt32(reader.GetAttribute("workDays"));

            // количество тестовых дней
            _trialDays = Convert.ToInt32(reader.GetAttribute("trialDays"));

            // общее количество слотов
            _slotsCount = Convert.ToInt32(reader.GetAttribute("slotsCount"));

            // количество доступных слотов
            _slotsLeft = Convert.ToInt32(reader.GetAttribute("slotsLeft"));

            // дата запуска службы
            _createDate = DateTime.FromBinary(Convert.ToInt64(reader.GetAttribute("createDate")));

            // активирован ли пакет
            _isActivated = Convert.ToBoolean(reader.GetAttribute("isActivated"));

            // тип пакета
            _licenseType = (LicenseType)Convert.ToInt32(reader.GetAttribute("licenseType"));
        }

        /// <summary>
        /// Writing is not supported, so serializing a License throws.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
