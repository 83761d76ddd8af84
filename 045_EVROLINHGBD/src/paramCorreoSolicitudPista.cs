/*
 * Carries the values for a notification email: role, template code and detail, plus either an
 * entity or an extra address and process code. The two filled constructors set different fields
 * and leave the others null.
 */
namespace EVROLIN.HG.BD
{
    public class paramCorreoSolicitudPista
    {
        public string Rol;
        public string CodCorreoPlantilla;
        public string Detalle;
        public string Entidad;
        public string CodProceso;
        public string CorreoAdicional;

        public paramCorreoSolicitudPista() { }

        public paramCorreoSolicitudPista(string Rol, string CodCorreoPlantilla, string Detalle, string Entidad)
        {
            this.Rol = Rol;
            this.CodCorreoPlantilla = CodCorreoPlantilla;
            this.Detalle = Detalle;
            this.Entidad = Entidad;
        }

        /// <summary>
        /// Parameter order differs from field order: CorreoAdicional comes before CodProceso.
        /// </summary>
        public paramCorreoSolicitudPista(string Rol, string CodCorreoPlantilla, string Detalle, string CorreoAdicional, string CodProceso)
        {
            this.Rol = Rol;
            this.CodCorreoPlantilla = CodCorreoPlantilla;
            this.Detalle = Detalle;
            this.CodProceso = CodProceso;
            this.CorreoAdicional = CorreoAdicional;
        }
    }
}
