/*
 * Holds one TERCERO row keyed by CODTERCERO. It gathers identification codes, name parts, contact
 * and location codes, bank account data, the ESFONDO, ESJUZGADO and ESOTRO flags, and user,
 * creation and modification fields. Every decimal member carries the whole-number pattern of up to
 * 22 digits, while no string member carries validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Modelo
{
    public class Tercero_MFM
    {

        [Key]
        [Required(ErrorMessage = "CodTercero es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTercero no es válido")]
        public decimal CODTERCERO
        { get; set; }

        public string TERCERO
        { get; set; }

        /// <summary>
        /// NIT and DV are validated separately and both may be null, so a NIT without a DV passes;
        /// a set NIT such as 900123456 must be digits only.
        /// </summary>
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "Nit no es válido")]
        public Nullable<decimal> NIT
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "Dv no es válido")]
        public Nullable<decimal> DV
        { get; set; }

        public string TIPO
        { get; set; }

        public string PUBLICA
        { get; set; }

        /// <summary>
        /// CODCIUDAD is non-nullable, so when unset it reads 0, which still matches the pattern.
        /// </summary>
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodCiudad no es válido")]
        public decimal CODCIUDAD
        { get; set; }

        public string DIRECCION
        { get; set; }

        public string TELEFONO
        { get; set; }

        public string FAX
        { get; set; }

        public string CODALTERNO
        { get; set; }

        public string TERCEROSIGLA
        { get; set; }

        public string ESFONDO
        { get; set; }

        public string ESJUZGADO
        { get; set; }

        public string ESOTRO
        { get; set; }

        /// <summary>
        /// CODBANCO is a number like Banco_MPE.CODBANCO, while NUMCUENTA and CUENTATIPO are free
        /// text.
        /// </summary>
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodBanco no es válido")]
        public Nullable<decimal> CODBANCO
        { get; set; }

        public string NUMCUENTA
        { get; set; }

        public string CUENTATIPO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "TipoDocumento no es válido")]
        public Nullable<decimal> TIPODOCUMENTO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "TipoPersona no es válido")]
        public Nullable<decimal> TIPOPERSONA
        { get; set; }

        public string PRIMERNOMBRE
        { get; set; }

        public string SEGUNDONOMBRE
        { get; set; }

        public string PRIMERAPELLIDO
        { get; set; }

        public string SEGUNDOAPELLIDO
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodPais no es válido")]
        public Nullable<decimal> CODPAIS
        { get; set; }

        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodCiudadTelefono no es válido")]
        public Nullable<decimal> CODCIUDADTELEFONO
        { get; set; }

        /// <summary>
        /// CELULAR is numeric, unlike TELEFONO and FAX, which are free text.
        /// </summary>
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "Celular no es válido")]
        public Nullable<decimal> CELULAR
        { get; set; }

        public string EMAIL
        { get; set; }

        public string CODACTIVIDAD
        { get; set; }

        public string USUARIO
        { get; set; }

        /// <summary>
        /// FECHACREACION and FECHAMODIFICACION are both nullable, and nothing here checks their
        /// order.
        /// </summary>
        public Nullable<DateTime> FECHACREACION
        { get; set; }

        public Nullable<DateTime> FECHAMODIFICACION
        { get; set; }

        public string CODDIRECCION
        { get; set; }

        public string CODDESIGNACIONJUZGADO
        { get; set; }

        public string CODSALAESPECIALIDAD
        { get; set; }
    }
}
