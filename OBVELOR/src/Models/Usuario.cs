/*
 * Login form data: user name, password and a CheckRecordar flag, defaulting to empty strings and
 * false.
 */
namespace OBVELOR.Models
{
    public class Usuario
    {
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
        public bool CheckRecordar { get; set; } = false;
    }
}
