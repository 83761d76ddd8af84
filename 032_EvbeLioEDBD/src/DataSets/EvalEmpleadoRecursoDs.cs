using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoRecursoDs de EvalEmpleadoRecursoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoRecursoDs : DataSet
    {
        public EvalEmpleadoRecursoDs()
        {
            this.DataSetName = "EvalEmpleadoRecursoDs";
            this.Tables.Add("EvalEmpleadoRecurso_TED");
        }
    }
}
