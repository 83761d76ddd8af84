/*
 * Pairs a budget header with its list of PresupuestoElementoE entries from EvbeLio.PP.Modelo.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.API
{
    public class PresupuestoDotacionV2Model
    {
        public PresupuestoDotacionModel Presupuesto { get; set; }
        /// <summary>
        /// Never initialized here, so it stays null unless the sender provides it.
        /// </summary>
        public  List<PresupuestoElementoE> Elementos { get; set; }
    }
}
