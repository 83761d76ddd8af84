/*
 * Lookup pair for a salary history status: a numeric code and its display text.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class EstadoHistoriaSal_MPP
    {
        public decimal CODESTADOHISTORIASAL { get; set; }
        public string ESTADOHISTORIASAL { get; set; }
    }
}
