/*
 * Holds a user name and password, both empty by default.
 */
namespace OBVELOR.Platforms.Android.AndroidServices
{
    public class User
    {
        public string userName { get; set; } = "";
        public string password { get; set; } = "";
    }
}
