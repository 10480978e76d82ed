/*
 * Plain data class for a role, with an identifier, display name and integer priority; the
 * parameterless constructor leaves both strings empty, not null.
 */
namespace DalveDor.Models
{
    public class RolModel
    {
        public string idRol { get; set; } = "";
        public string nombreRol { get; set; } = "";
        public int prioridad { get; set; }

        public RolModel()
        {

        }
        public RolModel(string idRol, string nombreRol, int prioridad)
        {
            this.idRol = idRol;
            this.nombreRol = nombreRol;
            this.prioridad = prioridad;
        }

    }
}
