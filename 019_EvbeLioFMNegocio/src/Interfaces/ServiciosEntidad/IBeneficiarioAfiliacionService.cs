/*
 * Each member is asynchronous and yields an IResponseService, so callers await the task and read
 * status, data and messages from that object; no member returns typed data directly.
 */
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvbeLio.FM.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de BeneficiarioAfiliacionService que el controlador recibe por inyección.
    /// </summary>
    public interface IBeneficiarioAfiliacionService
    {
        Task<IResponseService> ConsultarAfiliacion(decimal codNovedad);
        Task<IResponseService> TraerBeneficiarios(decimal codAfiliadoRef);
        Task<IResponseService> AfiliacionBeneficiario(BeneficiarioViewModel beneficiarioViewModel);
        /// <summary>
        /// retiro defaults to true and tpnov to false, so a call that passes only the view model
        /// gets those two values.
        /// </summary>
        Task<IResponseService> NovedadesBeneficiario(NovedadViewModel novedadViewModel, bool retiro = true, bool tpnov = false);
        Task<IResponseService> CargarListaAfiliados(AfiliadosRequest request);
        Task<IResponseService> ConsultarNovedad(decimal codNovedad);
        /// <summary>
        /// This member and both ProteccionLaboral members take the same
        /// ClaseAfiliacionMultiplataforma&lt;Afiliado_MFM&gt; request shape.
        /// </summary>
        Task<IResponseService> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request);
        Task<IResponseService> ProteccionLaboralBeneficiarios(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request);
        Task<IResponseService> ProteccionLaboralMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request);
    }
}
