/*
 * Holds one header record of amounts, balances, observations and dates. CODFNA is its only
 * required numeric field.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class FNA_MCL
    {
        #region atributos
        public decimal CODFNA { get; set; }
        /// <summary>
        /// Apart from CODFNA, every number and date here is nullable. Unset values therefore read
        /// as null rather than 0, and a consumer must handle null before doing arithmetic.
        /// </summary>
        public decimal? CODTIPODOCUMENTO { get; set; }
        public decimal? NUMERODOCUMENTO { get; set; }
        public decimal? VALORTRANSFERIDO { get; set; }
        public decimal? REPORTESMEDIO { get; set; }
        public decimal? INTMEDIO { get; set; }
        public decimal? ANTICIPOSFNA { get; set; }
        public decimal? FALTANTES { get; set; }
        public decimal? VRNETO { get; set; }
        public decimal? SALDO { get; set; }
        /// <summary>
        /// Two separate free-text observation fields, each left null until assigned.
        /// </summary>
        public string OBSERVACIONESFNA { get; set; }
        public string OBSERVACIONESFOMAG { get; set; }
        public decimal? PERIODO { get; set; }
        public decimal? CODESTADOFNA { get; set; }
        public decimal? VALORINTERESES { get; set; }
        public DateTime? FECHANUEVOSALDO { get; set; }
        public DateTime? FECHAPAGOINTERESES { get; set; }
        public string ORIGEN { get; set; }
        public decimal? CODENTIDAD { get; set; }
        public decimal? CODPRESTACIONECONOMICA { get; set; }
        #endregion
    }
}
