using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NovOcasionalHorasExtrasDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NovOcasionalHorasExtrasDs : DataSet
    {

        public NovOcasionalHorasExtrasDs()
        {
            this.DataSetName = "NovOcasionalHorasExtrasDs";
        }
    }
}
