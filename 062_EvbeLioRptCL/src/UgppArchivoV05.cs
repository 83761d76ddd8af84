/*
 * Plain data holders for the UGPP report: the paying party's identity, the payroll concept
 * catalogue, one payroll line per contributor and period, and the company's tax id and name. Every
 * value is kept as a string, so numbers and dates arrive here as unparsed text. Each payroll line
 * owns its own list of concept code and value pairs, which starts empty rather than null so
 * callers can add to it directly.
 */
using System.Collections.Generic;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Identifies the paying party by document type and number, name, legal nature and contributor
    /// classifications; every property starts null until set.
    /// </summary>
    public class InfoDatosAportante_M
    {
        public string TipoDocumentoAportante { get; set; }
        public string NumDocumentoAportante { get; set; }
        public string RazonSocial { get; set; }
        public string NaturalezaJuridica { get; set; }
        public string TipoAportante { get; set; }
        public string Sujeto { get; set; }
    }

    /// <summary>
    /// One row of the concept catalogue, tying a concept code and name to an accounting account, a
    /// payment type and a classification, with the row number kept as text in NumFila.
    /// </summary>
    public class InfoDatosConceptos_M
    {
        public string NumFila { get; set; }
        public string CodConcepto { get; set; }
        public string NomConcepto { get; set; }
        public string CuentaContable { get; set; }
        public string TipoPago { get; set; }
        public string Clasificacion { get; set; }
    }

    /// <summary>
    /// One contributor and period payroll line: identity documents, year and month in Ayo and Mes,
    /// novelty flags, day counts, entry and exit data with their dates, and observations, all held
    /// as text.
    /// </summary>
    public class InfoDatosNomina_M
    {
        public string codFila { get; set; }
        public string TipoCotizante { get; set; }
        public string SubTipoCotizante { get; set; }
        public string CondicionEspecial { get; set; }
        public string ExtrajeroObligacion { get; set; }
        public string ColombianoObligacion { get; set; }
        public string ActividadAltoRiesgo { get; set; }
        public string TipoDocumentoActual { get; set; }
        public string NumDocumentoActual { get; set; }
        public string TipoDocumentoAplicaAporte { get; set; }
        public string NumDocumentoAplicaAporte { get; set; }
        public string NomCotizante { get; set; }
        public string CargoTrabajadorAsociado { get; set; }
        public string Ayo { get; set; }
        public string Mes { get; set; }
        public string SalarioIntegral { get; set; }
        public string NovedadIncapacidad { get; set; }
        public string NovedadMaternidad { get; set; }
        public string NovedadLicencia { get; set; }
        public string NovedadSuspension { get; set; }
        public string NovedadVacaciones { get; set; }
        public string DiasTrabajadoMes { get; set; }
        public string DiasIncapadicadMes { get; set; }
        public string DiasLicenciaMes { get; set; }
        public string DiasLicenciaRemuneradaMes { get; set; }
        public string DiasLicenciaNoRemuneradaMes { get; set; }
        public string DiasVacacionesAnual { get; set; }
        public string DiasHuelga { get; set; }
        public string DiasTotalReportadoMes { get; set; }
        /// <summary>
        /// Initialised at construction so a new line has zero concepts instead of a null list; the
        /// public setter can still replace it, including with null.
        /// </summary>
        public List<ListaConceptoAsociados> _ListaConceptoAsociados { get; set; } = new List<ListaConceptoAsociados>();
        public string Ingresos { get; set; }
        public string FechaIngresos { get; set; }
        public string Retiro { get; set; }
        public string FechaRetiro { get; set; }
        public string FechaInicioVacaciones { get; set; }
        public string FechaFinVacaciones { get; set; }
        public string FechaInicioLicenciaRemunerada { get; set; }
        public string FechaInicioNoLicenciaRemunerada { get; set; }
        public string FechaInicioHuelga { get; set; }
        public string FechaLiquidacion { get; set; }
        public string ObservacionesAportes { get; set; }
    }

    /// <summary>
    /// Pairs one concept code with its value for a payroll line, both as text.
    /// </summary>
    public class ListaConceptoAsociados
    {
        public string ColumnaCodConcepto { get; set; }
        public string ColumnaValorConcepto { get; set; }
    }

    public class InfoDatosEmpresa_M
    {
        public string NitEmpresa { get; set; }
        public string Empresa { get; set; }
    }
}
