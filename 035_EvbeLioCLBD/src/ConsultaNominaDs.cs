using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado ConsultaNominaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class ConsultaNominaDs : DataSet
    {

        public ConsultaNominaDs()
        {
            this.DataSetName = "ConsultaNominaDs";
        }
    }
}
