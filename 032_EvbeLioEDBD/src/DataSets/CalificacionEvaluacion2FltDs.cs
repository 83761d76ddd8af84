using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacion2FltDs de CalificacionEvaluacion2BD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacion2FltDs : DataSet
    {
        public CalificacionEvaluacion2FltDs()
        {
            this.DataSetName = "CalificacionEvaluacion2FltDs";
            this.Tables.Add("Filtro");
        }
    }
}
