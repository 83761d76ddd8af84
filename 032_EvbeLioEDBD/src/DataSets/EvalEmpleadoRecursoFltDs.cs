using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoRecursoFltDs de EvalEmpleadoRecursoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoRecursoFltDs : DataSet
    {
        public EvalEmpleadoRecursoFltDs()
        {
            this.DataSetName = "EvalEmpleadoRecursoFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
