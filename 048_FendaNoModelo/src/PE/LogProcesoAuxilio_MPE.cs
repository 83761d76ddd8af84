/*
 * Log row with a creation date and user, followed by three code and text pairs: CODPROCESOPASO,
 * CODESTADOPASO and CODESTADOPRESTACION. Two [NotMapped] members, a flag and a list of
 * AuxilioActoDet_M, live only in memory.
 */
using FendaNo.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.PE
{
    public class LogProcesoAuxilio_MPE
    {
        public decimal CODPROCESOPRESTACION { get; set; }
        public decimal CODPRESTACION { get; set; }
        public DateTime FECHACREA { get; set; }
        public string USUARIOCREA { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public string PROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public string ESTADOPRESTACION { get; set; }


        [NotMapped]
        public bool EsEstadoProcesoActo { get; set; }

        /// <summary>
        /// Null until assigned, so code must check it before iterating.
        /// </summary>
        [NotMapped]
        public List<AuxilioActoDet_M> AuxilioActoDetLista { get; set; }
    }
}
