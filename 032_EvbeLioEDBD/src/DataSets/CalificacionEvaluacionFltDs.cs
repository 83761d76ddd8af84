using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacionFltDs de CalificacionEvaluacionBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacionFltDs : DataSet
    {
        public CalificacionEvaluacionFltDs()
        {
            this.DataSetName = "CalificacionEvaluacionFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
