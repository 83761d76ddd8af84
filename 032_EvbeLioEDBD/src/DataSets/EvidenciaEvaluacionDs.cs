using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvidenciaEvaluacionDs de EvidenciaEvaluacionBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvidenciaEvaluacionDs : DataSet
    {
        public EvidenciaEvaluacionDs()
        {
            this.DataSetName = "EvidenciaEvaluacionDs";
            this.Tables.Add("EvidenciaEvaluacion_TED");
        }
    }
}
