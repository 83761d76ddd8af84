using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvidenciaEvaluacionFltDs de EvidenciaEvaluacionBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvidenciaEvaluacionFltDs : DataSet
    {
        public EvidenciaEvaluacionFltDs()
        {
            this.DataSetName = "EvidenciaEvaluacionFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
