using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NominaArchivoDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NominaArchivoDs : DataSet
    {

        public NominaArchivoDs()
        {
            this.DataSetName = "NominaArchivoDs";
        }
    }
}
