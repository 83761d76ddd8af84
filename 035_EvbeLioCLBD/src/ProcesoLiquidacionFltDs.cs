using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ProcesoLiquidacionFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ProcesoLiquidacionFltDs : DataSet
    {

        public ProcesoLiquidacionFltDs()
        {
            this.DataSetName = "ProcesoLiquidacionFltDs";
        }
    }
}
