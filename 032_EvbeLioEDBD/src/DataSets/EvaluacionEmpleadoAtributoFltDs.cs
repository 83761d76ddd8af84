using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoAtributoFltDs de EvaluacionEmpleadoAtributoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoAtributoFltDs : DataSet
    {
        public EvaluacionEmpleadoAtributoFltDs()
        {
            this.DataSetName = "EvaluacionEmpleadoAtributoFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
