using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado ObjetivoEvaluacionEmpleadoFltDs de ObjetivoEvaluacionEmpleadoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ObjetivoEvaluacionEmpleadoFltDs : DataSet
    {
        public ObjetivoEvaluacionEmpleadoFltDs()
        {
            this.DataSetName = "ObjetivoEvaluacionEmpleadoFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
