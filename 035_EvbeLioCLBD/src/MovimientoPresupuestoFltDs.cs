using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado MovimientoPresupuestoFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class MovimientoPresupuestoFltDs : DataSet
    {

        public MovimientoPresupuestoFltDs()
        {
            this.DataSetName = "MovimientoPresupuestoFltDs";
        }
    }
}
