/*
 * Groups a PrestacionPension_MPE, a PrestacionInfo_MPE and a TipoPension_MPE in one object, each
 * null until set.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionDatosGenerales_M_TO
    {
        public PrestacionPension_MPE PrestacionPension { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
        public TipoPension_MPE TipoPension { get; set; }
    }
}
