/*
 * Log row with a required date and user and three code and text pairs for PROCESOPASOPENSION,
 * ESTADOPASO and ESTADOPRESTACIONPENSION. Two [NotMapped] members, a flag and a list of
 * PensionActoDet_M, are never loaded from the database.
 */
using FendaNo.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.PE
{
    public class LogProcesoPension_MPE
    {
        public decimal CODPROCESOPRESTACIONPENSION { get; set; }
        public decimal CODPRESTACION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public decimal CODPROCESOPASOPENSION { get; set; }
        public string PROCESOPASOPENSION { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public string ESTADOPRESTACIONPENSION { get; set; }


        /// <summary>
        /// Defaults to false after a query until code sets it.
        /// </summary>
        [NotMapped]
        public bool EsEstadoProcesoActo { get; set; }

        /// <summary>
        /// Null until assigned, so code must check it before iterating.
        /// </summary>
        [NotMapped]
        public List<PensionActoDet_M> PensionActoDetLista { get; set; }
    }
}
