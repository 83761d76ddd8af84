/*
 * Company record holding name, tax identifier and verification digit, country and city codes,
 * address and phone, and optional fax, logo, territorial order, URL and activity code. Decimal
 * codes read 0 when they are unset.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class Empresa_MPE
    {
        /// <summary>
        /// The explicit 0 initializers match the default a decimal already has. CODTERCERO has none
        /// and still reads 0.
        /// </summary>
        public decimal CODEMPRESA { get; set; } = 0;
        public string EMPRESA { get; set; } = null!;
        public string NITEMPRESA { get; set; } = null!;
        public string DIGITOVERIFICACION { get; set; } = null!;
        public decimal CODPAIS { get; set; } = 0;
        public string DIRECCION { get; set; } = null!;
        public string TELEFONO { get; set; } = null!;
        public string? FAX { get; set; }
        public decimal CODCIUDAD { get; set; } = 0;
        /// <summary>
        /// NUMEROPATRONALISS is required like the address and phone, and starts as null through
        /// null! until assigned.
        /// </summary>
        public string NUMEROPATRONALISS { get; set; } = null!;
        public string? LOGO { get; set; }
        public string? ORDENTERRITORIAL { get; set; }
        public decimal CODTERCERO { get; set; }
        public string? URL { get; set; }
        public string? CODACTIVIDAD { get; set; }
    }
}
