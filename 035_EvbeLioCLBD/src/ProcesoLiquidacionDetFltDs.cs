using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ProcesoLiquidacionDetFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ProcesoLiquidacionDetFltDs : DataSet
    {

        public ProcesoLiquidacionDetFltDs()
        {
            this.DataSetName = "ProcesoLiquidacionDetFltDs";
        }
    }
}
