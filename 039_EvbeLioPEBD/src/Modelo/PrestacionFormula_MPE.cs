using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de LiquidacionPrestacionProcesoBD, PEPrestacionContexto.
    /// </summary>
    public class PrestacionFormula_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACIONLIQ { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string CODFACTOR { get; set; }
        public string FORMULA { get; set; }
        public decimal PRIORIDAD { get; set; }

        /// <summary>
        /// Valor calculado del factor y tercero de la cuota parte: solo en memoria, como en FendaNo PrestacionFormula_MFM.
        /// </summary>
        [NotMapped]
        public decimal VALOR { get; set; }
        [NotMapped]
        public decimal? CODTERCERO { get; set; }
    }
}
