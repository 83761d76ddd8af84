using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoMejoramientoFiltroDs de EvalEmpleadoMejoramientoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoMejoramientoFiltroDs : DataSet
    {
        public EvalEmpleadoMejoramientoFiltroDs()
        {
            this.DataSetName = "EvalEmpleadoMejoramientoFiltroDs";
            this.Tables.Add("PLANMEJORAMIENTO_TED");
        }
    }
}
