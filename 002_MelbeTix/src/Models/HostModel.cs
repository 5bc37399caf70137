using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelbeTix.Models
{
    /// <summary>
    /// HostList is a field, not a property, so model binding never fills it; code has to set it
    /// before the view reads it.
    /// </summary>
    public class HostModel
    {
        /// <summary>
        /// Нове значення хоста
        /// </summary>
        [DataType(DataType.Url)]
        public string HostNew { get; set; }

        /// <summary>
        /// Дозволити
        /// </summary>
        public int Access { get; set; }

        /// <summary>
        /// Список хостів
        /// </summary>
        public IEnumerable<HostData> HostList;
    }

    /// <summary>
    /// GetAccessText and GetActionName take a flag from the caller and ignore the Access property
    /// of this item.
    /// </summary>
    public class HostData
    {
        /// <summary>
        /// Хост
        /// </summary>
        [DataType(DataType.Url)]
        public string Host { get; set; }

        /// <summary>
        /// Доступ
        /// </summary>
        public bool Access { get; set; }

        /// <summary>
        /// Текст для відображення в візуальному компоненті як активна дія
        /// </summary>
        /// <param name="access">активна дія</param>
        /// <returns>текст активної дії</returns>
        public string GetAccessText(bool access) => access ? "Запретить" : "Разрешить";

        /// <summary>
        /// Текст для відображення в візуальному компоненті поточного статусу
        /// </summary>
        public string AccessText => Access ? "Разрешён" : "Запрещён";

        /// <summary>
        /// Текст дії в контролері, для виконання активної дії
        /// </summary>
        public string GetActionName(bool access) => access ? "Allow" : "Disallow";

        /// <summary>
        /// Хост для посилання
        /// </summary>
        public string HostUrl => string.Format("{0}", Host);
    }
}
