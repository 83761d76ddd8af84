using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado MovimientoPresupuestoDetDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class MovimientoPresupuestoDetDs : DataSet
    {

        public MovimientoPresupuestoDetDs()
        {
            this.DataSetName = "MovimientoPresupuestoDetDs";
        }
    }
}
