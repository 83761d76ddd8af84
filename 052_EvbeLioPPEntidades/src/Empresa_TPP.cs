/*
 * Holds a company keyed by decimal CODEMPRESA, with its tax number, a separate check digit,
 * country and city codes, address, phone, fax and an employer number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Empresa_TPP
    {
        [Key]
        public decimal CODEMPRESA { get; set; }
        public string EMPRESA { get; set; }
        public string NitEmpresa { get; set; }
        public string DigitoVerificacion { get; set; }
        public decimal CodPais { get; set; }
        public string Direccion { get; set; }
        public string Telefono { get; set; }
        public string Fax { get; set; }
        public decimal CodCiudad { get; set; }
        public string NumeroPatronalISS { get; set; }

    }
}
