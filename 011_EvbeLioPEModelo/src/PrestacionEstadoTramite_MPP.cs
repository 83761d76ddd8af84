/*
 * Lookup row for a benefit procedure state: code, name, alias and an ESANTICIPO string flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// PrestacionEstadoTramite_MPP
    /// </summary>
    public class PrestacionEstadoTramite_MPP
    {
        public decimal CODPRESTACIONESTADOTRAMITE { get; set; }
        public string PRESTACIONESTADOTRAMITE { get; set; }
        public string ALIAS { get; set; }
        public string ESANTICIPO { get; set; }
    }
}
