/*
 * Holds the editable form of one beneficiary of a prestación. It covers the split names and
 * surnames, age, kinship code and bank account, plus a full second set of Rpte fields for a
 * representative. Account numbers and the representative email each come paired with a
 * ...Confirmar copy, and this type never compares the two.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioBeneficiario_M_TO
    {
        /// <summary>
        /// Key marks CodAuxilioBeneficiario as the identity for data-annotation consumers, while
        /// CodPrestacion holds the owning prestación's code.
        /// </summary>
        [Key]
        public decimal CodAuxilioBeneficiario { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        /// <summary>
        /// FechaNacimiento is non-nullable, so an unset value reads as DateTime.MinValue. Edad is a
        /// separate nullable decimal and is not computed from it here.
        /// </summary>
        public DateTime FechaNacimiento { get; set; }
        public decimal? Edad { get; set; }
        public decimal CodParentesco { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodTipoPago { get; set; }
        /// <summary>
        /// CodCuentaTipo is a string code, unlike the decimal CodBanco and CodTipoPago.
        /// </summary>
        public string CodCuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        public string NumeroCuentaConfirmar { get; set; }
        /// <summary>
        /// Every Rpte code is nullable and every Rpte string may be null, so a beneficiary without
        /// a representative leaves them all empty.
        /// </summary>
        public decimal? RpteCodTipoDocumento { get; set; }
        public string RpteNumDocumento { get; set; }
        public string RpteNombreCompleto { get; set; }
        public string RpteApellido1 { get; set; }
        public string RpteApellido2 { get; set; }
        public string RpteNombre1 { get; set; }
        public string RpteNombre2 { get; set; }
        public decimal? RpteCodCiudad { get; set; }
        public string RpteDireccion { get; set; }
        public string RpteTelefono { get; set; }
        public string RpteEmail { get; set; }
        /// <summary>
        /// This is only a second copy, and nothing in this type checks it against RpteEmail.
        /// </summary>
        public string RpteEmailConfirmar { get; set; }
        public string RpteNumTarjetaProfesional { get; set; }
        public string RpteRelacion { get; set; }
        public decimal? RpteCodBanco { get; set; }
        public decimal? RpteCodTipoPago { get; set; }
        public string RpteCodCuentaTipo { get; set; }
        public string RpteNumeroCuenta { get; set; }
        public string RpteNumeroCuentaConfirmar { get; set; }
    }
}
