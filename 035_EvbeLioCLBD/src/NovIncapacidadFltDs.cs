using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NovIncapacidadFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NovIncapacidadFltDs : DataSet
    {

        public NovIncapacidadFltDs()
        {
            this.DataSetName = "NovIncapacidadFltDs";
        }
    }
}
