using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System.Collections.Generic;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Consecutivo is non-nullable and reads 0 until set. The three lists start empty and are never
    /// null unless a caller assigns null.
    /// </summary>
    public class InformacionParaAsignar_M
    {
        /// <summary>
        /// Siguiente consecutivo para identificador de los registros de asignado
        /// </summary>
        public decimal Consecutivo { get; set; }

        /// <summary>
        /// Lista de cesantias de empleados que se pueden seleccionar como candidatos
        /// </summary>
        public List<ValoresCesantiasXEmpleado_M> SaldoLista { get; set; } = new List<ValoresCesantiasXEmpleado_M>();

        /// <summary>
        /// Lista de asignados en el proceso
        /// </summary>
        public List<AsignadoIntCesantias_MFM> AsignadoLista { get; set; } = new List<AsignadoIntCesantias_MFM>();

        /// <summary>
        /// Lista de pagos de cesantias
        /// </summary>
        public List<PagoCesantia_MCL> PagoLista { get; set; } = new List<PagoCesantia_MCL>();

    }
}
