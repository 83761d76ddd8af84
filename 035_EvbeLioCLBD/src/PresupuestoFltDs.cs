using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado PresupuestoFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class PresupuestoFltDs : DataSet
    {

        public PresupuestoFltDs()
        {
            this.DataSetName = "PresupuestoFltDs";
        }
    }
}
