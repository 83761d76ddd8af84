using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NovOcasionalFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NovOcasionalFltDs : DataSet
    {

        public NovOcasionalFltDs()
        {
            this.DataSetName = "NovOcasionalFltDs";
        }
    }
}
