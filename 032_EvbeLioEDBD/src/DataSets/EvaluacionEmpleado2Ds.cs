using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleado2Ds de EvaluacionEmpleado2BD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleado2Ds : DataSet
    {
        public EvaluacionEmpleado2Ds()
        {
            this.DataSetName = "EvaluacionEmpleado2Ds";
            this.Tables.Add("EvaluacionEmpleado2_TED");
        }
    }
}
