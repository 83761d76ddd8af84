using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado EmbargoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class EmbargoDs : DataSet
    {

        public EmbargoDs()
        {
            this.DataSetName = "EmbargoDs";
        }
    }
}
