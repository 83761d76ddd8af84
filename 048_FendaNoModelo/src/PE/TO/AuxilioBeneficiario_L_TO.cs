/*
 * Holds one listing row for a beneficiary, including a representative's (Rpte) name, document and
 * account. Unlike AuxilioBeneficiario_M_TO, it stores TipoDocumento, Parentesco, Banco and
 * CuentaTipo as strings rather than codes.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioBeneficiario_L_TO
    {
        public decimal CodAuxilioBeneficiario { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public string Parentesco { get; set; }
        public string Banco { get; set; }
        public string CuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        /// <summary>
        /// This is nullable, so it is null when no payment percentage is set.
        /// </summary>
        public decimal? PorcentajePago { get; set; }
        public string RpteNombreCompleto { get; set; }
        public string RpteNumDocumento { get; set; }
        public string RpteBanco { get; set; }
        public string RpteCuentaTipo { get; set; }
        public string RpteNumeroCuenta { get; set; }

        /// <summary>
        /// NoTieneDerecho is a string, unlike the bool TieneInconsistencia below.
        /// </summary>
        public string NoTieneDerecho { get; set; }
        /// <summary>
        /// This defaults to false, and Inconsistencia holds the matching text.
        /// </summary>
        public bool TieneInconsistencia { get; set; }
        public string Inconsistencia { get; set; }
    }
}
