/*
 * Groups a labor history list and a salary history list into one object; both start null until
 * assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PP.TO
{
    public class HistoriaCetil_TO
    {
        public List<HistoriaLaboralCetil_TO> HistorialLaboral { get; set; }

        public List<HistoriaSalarialCetil_TO> HistorialSalarial { get; set; }
    }
}
