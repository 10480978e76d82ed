namespace OBVELOR.Models
{
    /// <summary>
    /// All three fields are nullable; Picture stays null when no URI is set.
    /// </summary>
    public class UsuarioDeGoogleModel
    {
        public string? Name { get; set; }
        public string? Email { get; set; }
        public Uri? Picture { get; set; } //url de la foto de perfil del usuario de google
    }
}
