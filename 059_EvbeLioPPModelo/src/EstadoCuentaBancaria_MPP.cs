/*
 * Lookup pair for a bank account status: a numeric code and its display text.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class EstadoCuentaBancaria_MPP
    {
        public decimal CODESTADOCUENTABANCARIA { get; set; }
        public string ESTADOCUENTABANCARIA { get; set; }
    }
}
