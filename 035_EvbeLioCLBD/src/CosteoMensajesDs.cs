using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado CosteoMensajesDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class CosteoMensajesDs : DataSet
    {

        public CosteoMensajesDs()
        {
            this.DataSetName = "CosteoMensajesDs";
        }
    }
}
