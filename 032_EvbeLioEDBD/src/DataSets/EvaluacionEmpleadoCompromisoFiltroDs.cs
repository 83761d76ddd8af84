using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEmpleadoCompromisoFiltroDs de EvalEmpleadoCompromisoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEmpleadoCompromisoFiltroDs : DataSet
    {
        public EvaluacionEmpleadoCompromisoFiltroDs()
        {
            this.DataSetName = "EvaluacionEmpleadoCompromisoFiltroDs";
            this.Tables.Add("filtro");
        }
    }
}
