using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoElementoDs de EvaluacionEmpleadoElementoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoElementoDs : DataSet
    {
        public EvaluacionEmpleadoElementoDs()
        {
            this.DataSetName = "EvaluacionEmpleadoElementoDs";
            this.Tables.Add("EvaluacionEmpleadoElemento_TED");
        }
    }
}
