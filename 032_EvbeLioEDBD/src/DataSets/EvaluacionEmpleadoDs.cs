using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoDs de EvaluacionEmpleadoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoDs : DataSet
    {
        public EvaluacionEmpleadoDs()
        {
            this.DataSetName = "EvaluacionEmpleadoDs";
            this.Tables.Add("EvaluacionEmpleado_TED");
        }
    }
}
