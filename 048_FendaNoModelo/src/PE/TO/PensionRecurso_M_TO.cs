/*
 * Holds prestación, acto and pension-type codes, type text, employee, an Observaciones text and a
 * PensionRecurso_MPE list that stays null until assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionRecurso_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodPensionActo { get; set; }
        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public string Empleado { get; set; }
        public string Observaciones { get; set; }
        public List<PensionRecurso_MPE> PensionRecursoLista { get; set; }
    }
}
