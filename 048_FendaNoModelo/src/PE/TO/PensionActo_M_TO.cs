/*
 * Holds prestación and pension-type codes, type text, employee and a PensionActoItem_M_TO list
 * that stays null until assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionActo_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public string Empleado { get; set; }

        public List<PensionActoItem_M_TO> PensionActoLista { get; set; }
    }
}
