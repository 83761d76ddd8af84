/*
 * Describes one step in a benefit's process: its codes and labels, state, creation date and user
 * as strings, the responsible party code, two flags and a list of act details.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPasoAuxilio_TO
    {
        public decimal? CodProcesoPrestacion { get; set; }
        public decimal? CodPrestacion { get; set; }
        public decimal CodProcesoPaso { get; set; }        
        public string ProcesoPaso { get; set; }     
        public string ProcesoPasoDescripcion { get; set; }
        public decimal? CodEstadoPaso { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }        
        public string EstadoPrestacion { get; set; }        
        /// <summary>
        /// FechaCrea is a string, so any date formatting is done before it is set.
        /// </summary>
        public string FechaCrea { get; set; }
        public string UsuarioCrea { get; set; }
        public decimal CodResponsable { get; set; }
        public bool Existe { get; set; }
        public bool EsEstadoProcesoActo { get; set; }       
        /// <summary>
        /// Has no initialiser, unlike the lists in ProcesoPrestacionAuxilio_TO and
        /// AuxilioFiltroViewModel_TO, so it is null until assigned.
        /// </summary>
        public List<AuxilioActoDetItem_M_TO> AuxilioActoDetLista { get; set; }
    }
}
