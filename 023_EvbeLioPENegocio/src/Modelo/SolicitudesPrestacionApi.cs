using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Cuerpos de las peticiones al API de prestaciones (EvbeLio.PE.API, PrestacionController y PensionController):
    /// los arma el cliente de otra entidad (PrestacionEconomicaPrc.ClienteHttpPrestaciones) y los lee PrestacionService.
    /// Solo los campos que unos y otros usan.
    /// </summary>
    public class CargarHistoriaLaboralRequest
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>Sin fecha, el servicio toma el fin del año en curso.</summary>
        public DateTime? FechaFin { get; set; }
    }

    public class CargarTiempoVinculacionRequest
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEmpleado { get; set; }
        public bool CargarVinculacionesInactivas { get; set; }
        public DateTime FechaFin { get; set; }
    }

    /// <summary>
    /// Cesantías anualizadas y anticipos: el servicio no lee ningún campo del cuerpo.
    /// </summary>
    public class LiquidacionFactorRequest
    {
    }

    public class CargarDescuentoEntidadRequest
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        /// <summary>"S" cuando la entidad usa la base de datos de FOMAG (el ajuste UsaBDFOMAG de quien pide).</summary>
        public string UsaBDFOMAG { get; set; }
    }

    public class CargarAnticiposPagosCesantiasRequest
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
    }

    public class TieneVinculacionInactivaRequest
    {
        public decimal CodEmpleado { get; set; }
    }

    /// <summary>
    /// Historia laboral (FechaFin) y salarial (AcotarHistoria) del empleado para la certificación.
    /// </summary>
    public class CargarHistoriaLaboralCertRequest
    {
        public decimal CodEmpleado { get; set; }
        public DateTime FechaFin { get; set; }
        public bool AcotarHistoria { get; set; }
    }

    public class TiempoServicioRequest
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
    }

    /// <summary>
    /// Novedades periódicas y embargos de la persona; CodPrestacionAgregar suma los de una prestación más.
    /// </summary>
    public class PrestacionEmbargoRequest_M
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal? CodPrestacionAgregar { get; set; }
    }

    public class AccionEsquemaPensionadosRequest
    {
        public int AccionEsquemaPensionados { get; set; }
        public AccionEsquemaPensionados_M Parametros { get; set; }
    }

    public class AccionEsquemaPensionadosResponse
    {
        public AccionEsquemaPensionadosResult Resultado { get; set; }
    }
}
