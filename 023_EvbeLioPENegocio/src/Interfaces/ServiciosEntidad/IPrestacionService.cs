/*
 * Declares the asynchronous prestación queries, each taking one request and returning an
 * IResponseService. Several pairs share a request type. Labor and salary history both take
 * CargarHistoriaLaboralRequest, and their certification variants both take
 * CargarHistoriaLaboralCertRequest. Annualized cesantías and anticipos both take
 * LiquidacionFactorRequest.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PE.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de PrestacionService que el controlador recibe por inyección.
    /// </summary>
    public interface IPrestacionService
    {
        Task<IResponseService> CargarHistoraLaboral(CargarHistoriaLaboralRequest request);
        Task<IResponseService> CargarHistoraSalarial(CargarHistoriaLaboralRequest request);
        Task<IResponseService> CargarTiempoVinculacion(CargarTiempoVinculacionRequest request);
        Task<IResponseService> CesantiasAnualizadas(LiquidacionFactorRequest request);
        Task<IResponseService> Anticipos(LiquidacionFactorRequest request);
        Task<IResponseService> CargarDescuentoEntidad(CargarDescuentoEntidadRequest request);
        Task<IResponseService> CargarAnticiposPagosCesantias(CargarAnticiposPagosCesantiasRequest request);
        /// <summary>
        /// Identifies the person by document type and number rather than by employee code.
        /// </summary>
        Task<IResponseService> NovedadGalbedex(PrestacionEmbargoRequest_M request);
        Task<IResponseService> TieneVinculacionInactiva(TieneVinculacionInactivaRequest request);
        Task<IResponseService> CargarHistoraLaboralCert(CargarHistoriaLaboralCertRequest request);
        Task<IResponseService> CargarHistoraSalarialCert(CargarHistoriaLaboralCertRequest request);
        Task<IResponseService> CargarConsolidadoCertificacionIngRet(CertificadoIngRetFiltroViewModel request);
        Task<IResponseService> CargarReporteRUAF(ReporteRuafRequest request);
        /// <summary>
        /// Identifies the person only by document type and number, with no employee code.
        /// </summary>
        Task<IResponseService> CargarDescuentoTiempoServicio(TiempoServicioRequest request);
    }
}
