using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado EmbargoFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class EmbargoFltDs : DataSet
    {

        public EmbargoFltDs()
        {
            this.DataSetName = "EmbargoFltDs";
        }
    }
}
