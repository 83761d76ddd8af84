/*
 * Holds a prestacion type key and text, an optional parent key and ANIOSATRAS count, and string
 * LETRA, APLICADOCENTE, APLICAUSUARIOEXTERNO and TIPOFINALIZACION values.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoPrestacionAuxilio_MPE_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public decimal? ANIOSATRAS { get; set; }
        public string LETRA { get; set; }
        public string APLICADOCENTE { get; set; }
        public string APLICAUSUARIOEXTERNO { get; set; }
        public string TIPOFINALIZACION { get; set; }
    }
}
