using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoElementoFltDs de EvaluacionEmpleadoElementoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoElementoFltDs : DataSet
    {
        public EvaluacionEmpleadoElementoFltDs()
        {
            this.DataSetName = "EvaluacionEmpleadoElementoFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
