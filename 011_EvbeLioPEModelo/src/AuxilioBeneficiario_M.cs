/*
 * Holds the editable data of an auxilio beneficiary: identity as separate name parts, codes for
 * document type, kinship, bank and account type, and a second block for a legal representative. It
 * is a plain carrier with no logic. Fields ending in Confirmar hold a second entry of the account
 * number and email, and nothing in this class compares them with the first entry.
 */
using System;
namespace EvbeLio.PE.Modelo
{
    public class AuxilioBeneficiario_M
    {
        public decimal CodAuxilioBeneficiario { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public DateTime FechaNacimiento { get; set; }
        /// <summary>
        /// Nullable and set apart from FechaNacimiento; this class does not derive one from the
        /// other.
        /// </summary>
        public decimal? Edad { get; set; }
        public decimal CodParentesco { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodTipoPago { get; set; }
        /// <summary>
        /// A string code, unlike the decimal codes around it, so any comparison must be done as
        /// text.
        /// </summary>
        public string CodCuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        public string NumeroCuentaConfirmar { get; set; }
        #region Representante Legal
        /// <summary>
        /// The representative fields are all nullable or reference types, so a beneficiary without
        /// a representative can leave the whole block empty.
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
        public string RpteEmailConfirmar { get; set; }
        public string RpteNumTarjetaProfesional { get; set; }
        public string RpteRelacion { get; set; }
        public decimal? RpteCodBanco { get; set; }
        public decimal? RpteCodTipoPago { get; set; }
        public string RpteCodCuentaTipo { get; set; }
        public string RpteNumeroCuenta { get; set; }
        public string RpteNumeroCuentaConfirmar { get; set; }
        #endregion
    }
}
