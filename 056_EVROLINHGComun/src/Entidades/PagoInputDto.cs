/*
 * Holds how the worker is paid. Forma and Metodo are required; Banco, TipoCuenta and NumeroCuenta
 * are optional and may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PagoInputDto
    { 
        [Required]
        public string Forma { get; set; }
        [Required]
        public string Metodo { get; set; }
        public string Banco { get; set; }
        public string TipoCuenta { get; set; }
        public string NumeroCuenta { get; set; }
    }
}
