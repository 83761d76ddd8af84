/*
 * One flat row of a fixed reporting layout covering record type, affiliate identity, birth and
 * residence places, affiliation date and administrator code, contributor identity, contract and
 * link dates, work location, status, last payment, withdrawal, death date, and the reporting
 * period, record total and file name.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public partial class GlosarioAnexo2_MFM
    {
            /// <summary>
            /// An int here, while GlosarioAnexo4_MFM keeps its record type as a nullable decimal.
            /// </summary>
            public int TipoDeRegistro { get; set; }
            public string TipoDeIdentificacionDelAfiliado { get; set; }
            public string NumeroDeIdentificacionDelAfiliado { get; set; }
            public string CodigoGenero { get; set; }
            public Nullable<DateTime> FechaDeNacimiento { get; set; }
            /// <summary>
            /// Department codes are non-nullable decimals that read 0 when unset, while the
            /// matching municipality codes are nullable.
            /// </summary>
            public decimal DepartamentoNacimiento { get; set; }
            public Nullable<decimal> MunicipioNacimiento { get; set; }
            public string PrimerApellido { get; set; }
            public string SegundoApellido { get; set; }
            public string PrimerNombre { get; set; }
            public string SegundoNombre { get; set; }
            public decimal DepartamentoResidencia { get; set; }
            public Nullable<decimal> MunicipioResidencia { get; set; }
            /// <summary>
            /// Dates are nullable DateTime here, unlike the string dates of GlosarioAnexo4_MFM.
            /// </summary>
            public Nullable<DateTime> FechaEfectivaDeAfiliacionALaAdministradora { get; set; }
            public string CodigoAdministradora { get; set; }
            public decimal CodigoTipoDeAfiliado { get; set; }
            public string TipoDeIdentificacionDelAportante { get; set; }
            public string NumeroDeIdentlficacionDelAportante { get; set; }
            public string DigitoDeVerificacionDelAportante { get; set; }
            public string RazonSocialDelAportante { get; set; }
            public Nullable<DateTime> FechaDeVinculacionConElAportante { get; set; }
            public Nullable<DateTime> FechaInicialDelContratoConElAOrtante { get; set; }
            public Nullable<DateTime> FechaFinalDelContratoConElAportante { get; set; }
            public string ClaseDeAportante { get; set; }
            public decimal DepartamentoDeLaUbicacionLaboral { get; set; }
            public Nullable<decimal> MunicipioDeLaUbicacionLaboral { get; set; }
            public string EstadoDeLaAfiliacion { get; set; }
            public Nullable<DateTime> FechaDeUltimoPagoDelAportanteALaAdminsitadora { get; set; }
            public string UltimoPeriodoDePagoDelAportanteaLaAdministradora { get; set; }
            /// <summary>
            /// Non-nullable, so a row with no withdrawal data still reads 0.
            /// </summary>
            public decimal TipoDeRetiroDeLaAdministradora { get; set; }
            public Nullable<DateTime> FechaDeRetiroDeLaAdministradora { get; set; }
            public Nullable<System.DateTime> FechaDeFallecimiento { get; set; }
            /// <summary>
            /// The period bounds, total count and file name describe the whole file, yet sit on
            /// each row instance.
            /// </summary>
            public Nullable<DateTime> FechaInicialDelPeriodoDeLaInformacion { get; set; }
            public Nullable<DateTime> FechaFinalDelPeriodoDeLaInformacion { get; set; }
            public decimal TotalDeRegistrosRelacionadosEnElArchivo { get; set; }
            public string NombreDelArchivo { get; set; }
    }
}
