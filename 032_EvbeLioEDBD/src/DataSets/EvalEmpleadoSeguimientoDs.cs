using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoSeguimientoDs de EvalEmpleadoSeguimientoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoSeguimientoDs : DataSet
    {
        public EvalEmpleadoSeguimientoDs()
        {
            this.DataSetName = "EvalEmpleadoSeguimientoDs";
            this.Tables.Add("EvalEmpleadoSeguimiento_TED");
        }
    }
}
