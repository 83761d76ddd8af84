/*
 * Describes a parameter type: data type, visual control, and the TABLA, CODIGOCAMPO,
 * DESCRIPCIONCAMPO and CONDICION strings, all held without checks.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class ParametroTipo_MH
    {
        
        public string CODPARAMETROTIPO { get; set; }
        
        public string TIPODATO { get; set; }
        
        public string CONTROLVISUAL { get; set; }
        
        public string TABLA { get; set; }
        
        public string CODIGOCAMPO { get; set; }
        
        public string DESCRIPCIONCAMPO { get; set; }

        public string CONDICION { get; set; }
    }
}
