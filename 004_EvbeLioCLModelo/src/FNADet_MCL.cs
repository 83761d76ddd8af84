/*
 * Holds a detail row's amounts, period and document number as decimals.
 */
namespace EvbeLio.CL.Modelo
{
    public class FNADet_MCL
    {
        #region atributos
        public decimal CODFNADET { get; set; }
        public decimal NUMERODOCUMENTO { get; set; }
        public decimal VALOR { get; set; }
        /// <summary>
        /// ANTICIPOS and CODPRESTACIONECONOMICA are the only nullable members.
        /// </summary>
        public decimal? ANTICIPOS { get; set; }
        public decimal PERIODO { get; set; }
        public decimal? CODPRESTACIONECONOMICA { get; set; }
        public decimal VALORINTERES { get; set; }
        #endregion
    }
}
