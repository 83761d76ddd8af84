/*
 * Backs a screen for a single certification: its key, the list of steps as ProcesoPasoMD_TO rows,
 * general information, and employee display text.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PP.TO
{
    public class ProcesoCertificacionViewModel_TO
    {
        public decimal CodCertificacion { get; set; }
        /// <summary>
        /// The list and the nested InformacionGeneral_TO object are created with each instance, so
        /// neither is null on a new model.
        /// </summary>
        public List<ProcesoPasoMD_TO> ProcesoPasos { get; set; } = new List<ProcesoPasoMD_TO>();
        public InformacionGeneral_TO InformacionGeneral { get; set; } = new InformacionGeneral_TO();
        public string IdentificacionEmpleado { get; set; }
        public string NombreEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }
    }

    public class ProcesoPasoMD_TO
    {
        public decimal CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public string Descripcion { get; set; }
        public decimal CodResponsable { get; set; }
        public decimal CodTipoPaso { get; set; }
        /// <summary>
        /// Existe is a plain bool that defaults to false. CodProcesoCertificacion and CodEstadoPaso
        /// are nullable and may be empty.
        /// </summary>
        public bool Existe { get; set; }
        public decimal? CodProcesoCertificacion { get; set; }
        public decimal? CodEstadoPaso { get; set; }
    }
}
