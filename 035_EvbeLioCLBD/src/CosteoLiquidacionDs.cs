using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CosteoLiquidacionDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CosteoLiquidacionDs : DataSet
    {

        public CosteoLiquidacionDs()
        {
            this.DataSetName = "CosteoLiquidacionDs";
        }
    }
}
