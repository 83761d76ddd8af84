using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionCalendarioDs de EvaluacionBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionCalendarioDs : DataSet
    {
        public EvaluacionCalendarioDs()
        {
            this.DataSetName = "EvaluacionCalendarioDs";
            this.Tables.Add("EvaluacionCalendario_TED");
        }
    }
}
