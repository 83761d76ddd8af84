/*
 * Holds, as plain settable properties with no logic, the data shown for one person in a pension
 * consultation: identity, pension and benefit codes, resolution and payroll dates, monthly
 * amounts, death and retirement data, bank account and participation percentages. NumVinculacion,
 * CodEmpleado and Edad are not nullable and read as zero when never set, while the nullable codes,
 * dates and amounts stay null. So only for the nullable fields can a blank value be told apart
 * from a zero.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Datos de la persona consultada (pensionado, beneficiario o causante) en PensionadoConsultaEmpleado.
    /// </summary>
    public class PensionadoConsultaPersona
    {
        public decimal NumVinculacion { get; set; }
        /// <summary>
        /// Nullable, unlike NumVinculacion and CodEmpleado, so a person in the consultation may
        /// carry no pension code.
        /// </summary>
        public decimal? CodPension { get; set; }
        public decimal CodEmpleado { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Empleado { get; set; }
        /// <summary>
        /// Plain int, so an age that was never set reads as 0, not as missing.
        /// </summary>
        public int Edad { get; set; }
        public string PensionadoTipo { get; set; }
        public decimal? CodPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public string SituacionLaboral { get; set; }
        public string EntidadTerritorial { get; set; }
        public string FER { get; set; }
        public string NumeroRadicado { get; set; }
        public string NumeroResolucion { get; set; }
        public DateTime? FechaResolucion { get; set; }
        public DateTime? FechaStatus { get; set; }
        /// <summary>
        /// Current amount; the next two amounts each sit beside their own date (FechaStatus,
        /// FechaEfectividad), and any of the six may be null.
        /// </summary>
        public decimal? ValorMesada { get; set; }
        public decimal? ValorMesadaFechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public decimal? ValorMesadaFechaEfectividad { get; set; }
        public DateTime? FechaIngresoNomina { get; set; }
        public string Beneficiarios { get; set; }
        public DateTime? FechaFallecimiento { get; set; }
        public string NumeroArchivoRegistraduria { get; set; }
        public DateTime? FechaCruceRegistraduria { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public string MotivoRetiro { get; set; }
        public string Interdicto { get; set; }
        public string Banco { get; set; }
        public string Sucursal { get; set; }
        public string NumeroCuenta { get; set; }
        public string TipoCuenta { get; set; }
        public string VinculacionEstado { get; set; }
        /// <summary>
        /// Both percentages are decimal? with no range checked here; null means not set.
        /// </summary>
        public decimal? PorcentajeParticipacion { get; set; }
        public decimal? PorcentajeInvalidez { get; set; }
        public string Residencia { get; set; }
        public string Discapacidad { get; set; }
        public DateTime? FechaIngresoPensionado { get; set; }
        public DateTime? FechaEstructuracion { get; set; }
        public DateTime? FechaDictamen { get; set; }
    }
}
