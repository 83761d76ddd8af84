/*
 * Looks up one petition file by its code, handing the query to a data-access object created from
 * the same motor given to the base class.
 */
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.PE.TO;
using FendaNo.Comun;

namespace FendaNo.Proceso.PE.TO
{
    public class ReportePrc : BasePrc
    {
        private readonly ReporteBD_TO _reporteBD;

        public ReportePrc(BD.Motor motor) : base(motor)
        {
            _reporteBD = new ReporteBD_TO(motor);
        }
        public PeticionArchivo_M_TO SeleccionarPeticionArchivo(decimal codPeticion)
        {
            // The second argument is always an empty string, so callers can vary only the petition
            // code.
            return _reporteBD.SeleccionarPeticionArchivo(codPeticion,"");
        }
    }
}
