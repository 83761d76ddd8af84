/*
 * Lookup pair for a labor history status: a numeric code and its display text.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class EstadoHistoriaLab_MPP
    {
        public decimal CODESTADOHISTORIALAB { get; set; }
        public string ESTADOHISTORIALAB { get; set; }
    }
}
