/*
 * Describes one beneficiary of an auxilio for display, with document, kinship, banking and legal
 * representative data held as text rather than codes, plus status and payment fields.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioBeneficiario_L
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
        /// Nullable, so a beneficiary with no payment share set is told apart from one set to zero.
        /// </summary>
        public decimal? PorcentajePago { get; set; }
        public string RpteNombreCompleto { get; set; }
        public string RpteNumDocumento { get; set; }
        public string RpteBanco { get; set; }
        public string RpteCuentaTipo { get; set; }
        public string RpteNumeroCuenta { get; set; }
        public string NoTieneDerecho { get; set; }
        /// <summary>
        /// Only this flag says whether there is an inconsistency; Inconsistencia carries its text
        /// and is not checked against the flag here.
        /// </summary>
        public bool TieneInconsistencia { get; set; }
        public string Inconsistencia { get; set; }
        public decimal? Estado { get; set; }
        /// <summary>
        /// Held as a string, not a bool, so whatever values the source supplies pass through
        /// unchanged.
        /// </summary>
        public string Suspendido { get; set; }
        public string MensajePago { get; set; }
        public decimal? CodEstadoPago { get; set; }
    }
}
