/*
 * Receives the user profile that AldenoWebApiService deserializes with Newtonsoft from the
 * ValidaUsuario and LogearseSinPassword responses; properties missing from the JSON keep their
 * initial values, so strings stay empty and Guid fields stay Guid.Empty.
 */
namespace DalveDor.Models
{
    /// <summary>
    /// Clase que almacena toda la información inicial del usuario desde Aldeno
    /// </summary>
    public class UsuarioWebApiModel
    {
        /// <summary>
        /// This has no initializer, so it stays null when the JSON omits it; check it before
        /// iterating.
        /// </summary>
        public List<RolModel> roles { get; set; }
        public string urlAutoLogin { get; set; } = string.Empty;
        public string codOperario { get; set; } = string.Empty;
        public string codCentroTrabajo { get; set; } = string.Empty;
        public Guid idCentroTrabajo { get; set; } = Guid.Empty;
        public string codCalendarioLaboral { get; set; } = string.Empty;
        public string codJefeObra { get; set; } = string.Empty;
        public string codTrabajador { get; set; } = string.Empty;
        public string codTipoUsuario { get; set; } = string.Empty;
        public string codTipoPersonalCurso { get; set; } = string.Empty;
        /// <summary>
        /// Also null unless the JSON supplies it, unlike the string fields.
        /// </summary>
        public List<string> listaCentrosTrabajo { get; set; }

        public string idOperario { get; set; } = string.Empty;

        public string codCliente { get; set; } = string.Empty;
        public Guid idCliente { get; set; } = Guid.Empty;

        public string codClienteContacto { get; set; } = string.Empty;
        public string emailClienteContacto { get; set; } = string.Empty;

        public string codClienteSede { get; set; } = string.Empty;
        public Guid idClienteSede { get; set; } = Guid.Empty;
        public Guid idClienteContacto { get; set; } = Guid.Empty;

        /// <summary>
        /// These have the same names as RegistrationAzure's properties, so a registration result
        /// can be copied across field by field.
        /// </summary>
        public string RegistrationId { get; set; } = string.Empty;
        public string FcmRegistrationId { get; set; } = string.Empty;
    }
}
