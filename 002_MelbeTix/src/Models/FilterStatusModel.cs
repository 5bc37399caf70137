using System;

namespace MelbeTix.Models
{
    /// <summary>
    /// Модель для відображення статусу фільтрації
    /// </summary>
    public class FilterStatusModel
    {
        /// <summary>
        /// Статус фільтрації
        /// </summary>
        public StatusFilter Status { get; set; }

        /// <summary>
        /// Період призупинення в хвилинах
        /// </summary>
        public double Period { get; set; }

        /// <summary>
        /// Чи активна фільтрація
        /// </summary>
        public bool IsActive => Status == StatusFilter.Active;

        /// <summary>
        /// Чи призупинена фільтрація
        /// </summary>
        public bool IsPaused => Status == StatusFilter.Pause;

        /// <summary>
        /// Чи вимкнена фільтрація
        /// </summary>
        public bool IsStopped => Status == StatusFilter.Stop || Status == StatusFilter.Disable;

        /// <summary>
        /// Текст статусу для відображення
        /// </summary>
        public string DisplayText
        {
            // Branches are checked in order active, then paused; any status that is neither falls
            // through to the disabled text.
            get
            {
                if (IsActive)
                    return "Включен";
                
                if (IsPaused)
                {
                    // A positive period is rounded up to whole minutes, so 2.1 shows as 3 min. A
                    // period of -1 means paused until reboot, matched with a tolerance because it
                    // is a double. Zero and other negatives show the plain paused text.
                    if (Period > 0)
                        return $"Приостановлен ({(int)Math.Ceiling(Period)} мин)";
                    else if (Math.Abs(Period - (-1)) < 0.0001)
                        return "Приостановлен (до перезагрузки)";
                    else
                        return "Приостановлен";
                }
                
                return "Отключен";
            }
        }

        /// <summary>
        /// Текст кнопки дії
        /// </summary>
        public string ActionButtonText => IsActive ? "Выключить" : "Включить";

        /// <summary>
        /// CSS клас для бейджа статусу
        /// </summary>
        public string BadgeClass
        {
            get
            {
                if (IsActive)
                    return "badge-success";
                // Only an active status gets the success badge; every status other than active or
                // paused shares the secondary badge.
                if (IsPaused)
                    return "badge-warning";
                return "badge-secondary";
            }
        }
    }
}
