/*
 * Lookup pair for a representative status: a numeric code and its display text.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class EstadoRepresentante_MPP
    {
        public decimal CODESTADOREPRESENTANTE { get; set; }
        public string ESTADOREPRESENTANTE { get; set; }
    }
}
