/*
 * Declares the asynchronous SicofSe queries the controller calls; every answer is an
 * IResponseService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio SicofSe: los métodos que llama su controlador.
    /// </summary>
    public interface ISicofSe
    {
        /// <summary>
        /// Date bounds arrive as strings, as in IngresosDePersonal and RetirosDePersonal, so the
        /// implementation interprets their format.
        /// </summary>
        Task<IResponseService> AusentismosDePersonal(string FecInic, string FecFina);
        /// <summary>
        /// The code filters for cargos, concepts and despachos are strings, while seccional, level
        /// and centro de costo take an int.
        /// </summary>
        Task<IResponseService> Cargos(string CodCarg);
        Task<IResponseService> ConceptosDeAusentismos(string CodConc);
        Task<IResponseService> Despachos(string CodDesp);
        Task<IResponseService> FuncionariosActivos(int Seccional);
        Task<IResponseService> IngresosDePersonal(string FecInic, string FecFina);
        Task<IResponseService> RetirosDePersonal(string FecInic, string FecFina);
        Task<IResponseService> Seccionales(int CodNive);
        Task<IResponseService> UnidadEjecutora(int CodCcos);
        Task<IResponseService> ObtenerSeccional(int CodNive);
        Task<IResponseService> ObtenerArea(int CodCcos);
    }
}
