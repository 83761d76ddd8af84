using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvidenciasFltDs de CalificacionEvaluacion2BD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvidenciasFltDs : DataSet
    {
        public CalificacionEvidenciasFltDs()
        {
            this.DataSetName = "CalificacionEvidenciasFltDs";
            this.Tables.Add("FiltroEvidencias");
        }
    }
}
