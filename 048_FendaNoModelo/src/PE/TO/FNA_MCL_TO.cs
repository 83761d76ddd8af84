/*
 * Holds amounts, observations and dates for a CODFNA, optionally tied to an entity and a
 * CODPRESTACIONECONOMICA. Every field except CODFNA is nullable, so unknown values stay null
 * rather than reading as 0 or DateTime.MinValue.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class FNA_MCL_TO
    {
        public decimal CODFNA { get; set; }
        public decimal? CODTIPODOCUMENTO { get; set; }
        /// <summary>
        /// NUMERODOCUMENTO is a nullable decimal here, not a string as in the employee records, so
        /// leading zeros in a document number are not kept.
        /// </summary>
        public decimal? NUMERODOCUMENTO { get; set; }
        public decimal? VALORTRANSFERIDO { get; set; }
        public decimal? REPORTESMEDIO { get; set; }
        public decimal? INTMEDIO { get; set; }
        public decimal? ANTICIPOSFNA { get; set; }
        public decimal? FALTANTES { get; set; }
        public decimal? VRNETO { get; set; }
        public decimal? SALDO { get; set; }
        public string OBSERVACIONESFNA { get; set; }
        public string OBSERVACIONESFOMAG { get; set; }
        public decimal? PERIODO { get; set; }
        public decimal? CODESTADOFNA { get; set; }
        public decimal? VALORINTERESES { get; set; }
        public System.DateTime? FECHANUEVOSALDO { get; set; }
        public System.DateTime? FECHAPAGOINTERESES { get; set; }
        public string ORIGEN { get; set; }
        public decimal? CODENTIDAD { get; set; }
        public decimal? CODPRESTACIONECONOMICA { get; set; }

        public FNA_MCL_TO()
        {
        }
    }
}
