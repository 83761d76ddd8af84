using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleado2FltDs de EvaluacionEmpleado2BD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleado2FltDs : DataSet
    {
        public EvaluacionEmpleado2FltDs()
        {
            this.DataSetName = "EvaluacionEmpleado2FltDs";
            this.Tables.Add("Filtro");
        }
    }
}
