/*
 * Stores one salary history query configuration as separate text pieces: the parameters and the
 * select, from, where, group by and order by parts, plus a string flag for the default
 * configuration.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class HistoriaSalConfiguracion_MPP
    {
        public decimal CODHISTORIASALCONFIGURACION { get; set; }
        public string PARAMETROS { get; set; }
        public string CAMPOSELECT { get; set; }
        public string CAMPOFROM { get; set; }
        public string CAMPOWHERE { get; set; }
        public string CAMPOGROUPBY { get; set; }
        public string CAMPOORDERBY { get; set; }
        public string ESCONSULTAPORDEFECTO { get; set; }
    }
}
