/*
 * Carries the email and password sent by a login form. Validation fails when either is missing.
 */
using System.ComponentModel.DataAnnotations;

namespace MelbeTix.Models
{
    public class LoginModel
    {
        [Required(ErrorMessage ="Не указан Email")]
        public string Email { get; set; }
        [Required(ErrorMessage = "Не указан пароль")]
        [DataType(DataType.Password)]
        public string Password { get; set; }
    }
}
