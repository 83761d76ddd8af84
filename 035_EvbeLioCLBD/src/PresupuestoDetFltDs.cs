using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado PresupuestoDetFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class PresupuestoDetFltDs : DataSet
    {

        public PresupuestoDetFltDs()
        {
            this.DataSetName = "PresupuestoDetFltDs";
        }
    }
}
