using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoCompromisoDs de EvalEmpleadoCompromisoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoCompromisoDs : DataSet
    {
        public EvalEmpleadoCompromisoDs()
        {
            this.DataSetName = "EvalEmpleadoCompromisoDs";
            this.Tables.Add("EvalEmpleadoCompromiso");
            this.Tables.Add("ConsultaCompromisosEvidencia");
        }
    }
}
