/*
 * Holds a prestacion type key, text and ABREVIACION, plus optional parent, OPCIONES,
 * CODMETODOTIEMPOSERVICIO, ANIOSATRAS and EDADMAXIMA decimals. Null means the value is absent, not
 * zero.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoPrestacion_MPE_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string ABREVIACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public decimal? OPCIONES { get; set; }
        public decimal? CODMETODOTIEMPOSERVICIO { get; set; }
        public string LETRA { get; set; }
        public decimal? ANIOSATRAS { get; set; }
        public decimal? EDADMAXIMA { get; set; }
    }
}
