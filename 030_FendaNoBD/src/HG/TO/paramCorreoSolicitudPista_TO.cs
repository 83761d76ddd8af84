/*
 * Holds the string values passed together for one mail request: role, template code and detail,
 * plus either an entity or a process code with an extra address.
 */
namespace FendaNo.BD.HG.TO
{
    public class paramCorreoSolicitudPista_TO
    {
        public string Rol, CodCorreoPlantilla, Detalle, Entidad;
        public string CodProceso, CorreoAdicional;

        public paramCorreoSolicitudPista_TO()
        {
        }
        /// <summary>
        /// Leaves CodProceso and CorreoAdicional null.
        /// </summary>
        public paramCorreoSolicitudPista_TO(string Rol, string CodCorreoPlantilla, string Detalle, string Entidad)
        {
            this.Rol = Rol;
            this.CodCorreoPlantilla = CodCorreoPlantilla;
            this.Detalle = Detalle;
            this.Entidad = Entidad;
        }

        /// <summary>
        /// Takes CorreoAdicional before CodProceso and leaves Entidad null.
        /// </summary>
        public paramCorreoSolicitudPista_TO(string Rol, string CodCorreoPlantilla, string Detalle, string CorreoAdicional, string CodProceso)
        {
            this.Rol = Rol;
            this.CodCorreoPlantilla = CodCorreoPlantilla;
            this.Detalle = Detalle;
            this.CodProceso = CodProceso;
            this.CorreoAdicional = CorreoAdicional;
        }
    }
}
