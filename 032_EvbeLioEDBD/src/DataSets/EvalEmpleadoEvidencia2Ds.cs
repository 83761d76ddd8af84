using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoEvidencia2Ds de EvalEmpleadoEvidencia, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoEvidencia2Ds : DataSet
    {
        public EvalEmpleadoEvidencia2Ds()
        {
            this.DataSetName = "EvalEmpleadoEvidencia2Ds";
            this.Tables.Add("EvalEmpleadoEvidencia");
        }
    }
}
