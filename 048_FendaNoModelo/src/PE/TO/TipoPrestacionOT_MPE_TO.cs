/*
 * Holds a prestacion type key and text, SIGLA and TIPOPRE strings, and optional parent,
 * CODMOTIVOACCESOUE, OPCIONES and CODHOMOLOGO decimals that read null when absent.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoPrestacionOT_MPE_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public string SIGLA { get; set; }
        public decimal? CODMOTIVOACCESOUE { get; set; }
        public decimal? OPCIONES { get; set; }
        public decimal? CODHOMOLOGO { get; set; }
        public string TIPOPRE { get; set; }
    }
}
