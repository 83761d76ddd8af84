/*
 * Describes one parameter of a report, keyed by CODREPORTE and CODPARAMETRO, with a label,
 * description, default value, internal name, destination and required flag.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class ParametroReporte_MH
    {

        public decimal CODREPORTE { get; set; }

        public decimal CODPARAMETRO { get; set; }

        
        public string PARAMETRO { get; set; }
        
        public string DESCRIPCIONL { get; set; }

        /// <summary>
        /// Has the same name and string type as ParametroTipo_MH.CODPARAMETROTIPO; nothing here
        /// enforces that the two match.
        /// </summary>
        public string CODPARAMETROTIPO { get; set; }
        
        public string VALORXDEFECTO { get; set; }
        
        public string NOMBREINTERNO { get; set; }

        public string ESOBLIGATORIO { get; set; }

        public decimal DESTINO { get; set; }

        public decimal PARAMETROS { get; set; }
    }
}
