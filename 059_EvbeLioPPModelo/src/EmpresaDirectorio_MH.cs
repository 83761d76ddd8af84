/*
 * Directory entry for a company: name, tax identifier with its check digit held as a separate
 * string, city code, address, phone and fax, linked to a company code and an entity code.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class EmpresaDirectorio_MH
    {
        public string EMPRESA { get; set; }

        public string NITEMPRESA { get; set; }

        public string DIGITOVERIFICACION { get; set; }

        public decimal CODCIUDAD { get; set; }

        public string DIRECCION { get; set; }

        public string TELEFONO { get; set; }

        public string FAX { get; set; }

        public decimal CODEMPRESA { get; set; }
        public decimal CODENTIDAD { get; set; }
    }
}
