/*
 * Plain holder for an account's token, names, email and picture address.
 */
namespace DalveDor.Models
{
    public class UsuarioGoogle
    {
        public string TokenId { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
        public Uri Picture { get; set; }
    }
}
