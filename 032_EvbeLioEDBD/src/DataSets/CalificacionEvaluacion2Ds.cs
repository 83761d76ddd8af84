using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacion2Ds de CalificacionEvaluacion2BD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacion2Ds : DataSet
    {
        public CalificacionEvaluacion2Ds()
        {
            this.DataSetName = "CalificacionEvaluacion2Ds";
            this.Tables.Add("CalificacionEvaluacion2_TED");
        }
    }
}
