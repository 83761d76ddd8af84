using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado VacacionesDisponiblesFltDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class VacacionesDisponiblesFltDs : DataSet
    {

        public VacacionesDisponiblesFltDs()
        {
            this.DataSetName = "VacacionesDisponiblesFltDs";
        }
    }
}
