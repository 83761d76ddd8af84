/*
 * Declares the PresupuestoSe contract; each of its four operations is asynchronous and reports its
 * outcome through an IResponseService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio PresupuestoSe: los métodos que llama su controlador.
    /// </summary>
    public interface IPresupuestoSe
    {
        /// <summary>
        /// Unlike Insertar, the update also takes a list of PresupuestoElementoE along with the
        /// PresupuestoDotacion_MPP.
        /// </summary>
        Task<IResponseService> Actualizar(PresupuestoDotacion_MPP param, List<PresupuestoElementoE> list);
        Task<IResponseService> Insertar(PresupuestoDotacion_MPP param);
        Task<IResponseService> Obtener(decimal id);
        /// <summary>
        /// This overload of Obtener looks up by a text code and a date range instead of a numeric
        /// id.
        /// </summary>
        Task<IResponseService> Obtener(string pPresupuesto, DateTime pFechaIni, DateTime pFechaFin);
    }
}
