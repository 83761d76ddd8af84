using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CosteoProcesoFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CosteoProcesoFltDs : DataSet
    {

        public CosteoProcesoFltDs()
        {
            this.DataSetName = "CosteoProcesoFltDs";
        }
    }
}
