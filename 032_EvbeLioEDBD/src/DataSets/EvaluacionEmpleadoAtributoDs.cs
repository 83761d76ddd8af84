using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoAtributoDs de EvaluacionEmpleadoAtributoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoAtributoDs : DataSet
    {
        public EvaluacionEmpleadoAtributoDs()
        {
            this.DataSetName = "EvaluacionEmpleadoAtributoDs";
            this.Tables.Add("EvaluacionEmpleadoAtributo_TED");
        }
    }
}
