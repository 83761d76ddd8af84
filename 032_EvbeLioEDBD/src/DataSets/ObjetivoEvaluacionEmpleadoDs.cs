using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado ObjetivoEvaluacionEmpleadoDs de ObjetivoEvaluacionEmpleadoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ObjetivoEvaluacionEmpleadoDs : DataSet
    {
        public ObjetivoEvaluacionEmpleadoDs()
        {
            this.DataSetName = "ObjetivoEvaluacionEmpleadoDs";
            this.Tables.Add("ObjetivoEvaluacionEmpleado_TED");
        }
    }
}
