/*
 * Holds a benefit's process view: benefit and employee codes, whether it may be withdrawn, its
 * step list and its general information, with both the list and the information object created
 * non-null.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPrestacionAuxilio_TO
    {
        public decimal CodPrestacion { get; set; }

        public bool PuedeDesistir { get; set; }        
        public decimal CodEmpleado { get; set; }
        public List<ProcesoPasoAuxilio_TO> ProcesoPasos { get; set; } = new List<ProcesoPasoAuxilio_TO>();        
        public InformacionGeneralAuxilio_TO InformacionGeneral { get; set; } = new InformacionGeneralAuxilio_TO();
    }
}
