/*
 * Holds the values needed to create a pension-holder benefit request: employee, parent and child
 * benefit types, linkage number, link code, procedure type, filing-by-office reference, requester
 * name and email.
 */
using EvbeLio.HG.Modelo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
    public class CrearPrestacionPensionadoViewModel
    {
        /// <summary>
        /// Because decimal cannot be null, an unbound CodEmpleado arrives as 0 and still satisfies
        /// Required.
        /// </summary>
        [Column("CODEMPLEADO", TypeName = "NUMBER"), Required]
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoPrestacionPadre { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal NumVinculacion { get; set; }
        public string CodigoEnlace { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string RadicadoPorOficio { get; set; }

        public string Solicitante { get; set; }
        public string Email { get; set; }
    }
}
