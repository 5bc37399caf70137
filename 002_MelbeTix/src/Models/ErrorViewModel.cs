namespace MelbeTix.Models
{
    /// <summary>
    /// Модель для відображення помилок
    /// </summary>
    public class ErrorViewModel
    {
        /// <summary>
        /// Код запиту
        /// </summary>
        public string? RequestId { get; set; }

        /// <summary>
        /// Чи показувати код запиту
        /// </summary>
        public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
    }
}
