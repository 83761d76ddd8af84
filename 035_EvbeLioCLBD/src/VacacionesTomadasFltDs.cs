using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesTomadasFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesTomadasFltDs : DataSet
    {

        public VacacionesTomadasFltDs()
        {
            this.DataSetName = "VacacionesTomadasFltDs";
        }
    }
}
