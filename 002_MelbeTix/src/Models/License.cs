using System.Collections.Generic;

namespace MelbeTix.Models
{
    public class License
    {
        public int Number { get; set; }
        public string Date { get; set; }
        public int WorkDays { get; set; }
        public int SlotsCount { get; set; }
        public int SlotsLeft { get; set; }
        public bool Select { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// HasActiveLicense and CurrentLicense are set independently, so nothing keeps them in step,
    /// and CurrentLicense may be null.
    /// </summary>
    public class LicenseModel
    {
        /// <summary>
        /// Отримання списку ліцензій
        /// </summary>
        public Dictionary<int, License> Licenses { get { return m_license; } }

        /// <summary>
        /// Перевірка чи ліцензія для поточного часу активна
        /// </summary>
        public bool HasActiveLicense { get; set; }

        /// <summary>
        /// Список ліцензій
        /// </summary>
        private Dictionary<int, License> m_license = new Dictionary<int, License>();
       
        /// <summary>
        /// Діюча ліцензія
        /// </summary>
        public License CurrentLicense { get; set; }        
    }
}
