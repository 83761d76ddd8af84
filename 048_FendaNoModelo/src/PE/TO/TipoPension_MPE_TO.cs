/*
 * Holds a pension type key and text, a category key, a SIGLA and an ESCATEGORIA string flag.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoPension_MPE_TO
    {
        public decimal CODTIPOPENSION { get; set; }
        public string TIPOPENSION { get; set; }
        public decimal CODCATEGORIAPENSION { get; set; }
        public string SIGLA { get; set; }
        public string ESCATEGORIA { get; set; }
    }
}
