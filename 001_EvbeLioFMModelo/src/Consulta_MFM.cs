/*
 * Stores one query split into CAMPOSELECT, CAMPOFROM, CAMPOWHERE and CAMPOORDERBY strings, plus
 * separator and format settings. Nothing here joins or checks the parts. CODCONSULTAORIGEN is
 * required while CODCONSULTAORIGENENC is nullable, so only the latter can be absent.
 */
namespace EvbeLio.FM.Modelo
{
    public class Consulta_MFM
    {
        public decimal CODCONSULTA { get; set; }
        public string CONSULTA { get; set; }
        public string CAMPOSELECT { get; set; }
        public string CAMPOFROM { get; set; }
        public string CAMPOWHERE { get; set; }
        public string CAMPOORDERBY { get; set; }
        public string ROL { get; set; }
        public decimal CODCONSULTAORIGEN { get; set; }
        public string SEPARADOR { get; set; }
        public string FORMATO { get; set; }
        public string REMOVERTITULOS { get; set; }
        public string COMODINPARARESERVAR { get; set; }
        public decimal? CODCONSULTAORIGENENC { get; set; }
        public string CONSULTAENCABEZADO { get; set; }
        public string USARAPI { get; set; }
    }
}
