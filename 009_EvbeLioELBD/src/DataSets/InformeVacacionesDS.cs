using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de InformeVacacionesBD, en su forma más simple: la tabla InformeVacaciones
    /// que expone su DataSource (CargarDatos devuelve tablas nuevas y no la llena).
    /// </summary>
    public class InformeVacacionesDS : DataSet
    {
        public InformeVacacionesDS()
        {
            DataSetName = "InformeVacacionesDS";
            Tables.Add(new DataTable("InformeVacaciones"));
        }

        public DataTable InformeVacaciones
        {
            get { return Tables["InformeVacaciones"]; }
        }
    }
}
