using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoSeguimientoFltDs de EvalEmpleadoSeguimientoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoSeguimientoFltDs : DataSet
    {
        public EvalEmpleadoSeguimientoFltDs()
        {
            this.DataSetName = "EvalEmpleadoSeguimientoFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
