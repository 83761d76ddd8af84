/*
 * Repeats the members of PensionActo_M_TO and adds a MostrarAceptaTerminos string.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionActoEL_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public string Empleado { get; set; }
        public List<PensionActoItem_M_TO> PensionActoLista { get; set; }
        public string MostrarAceptaTerminos { get; set; }
    }
}
