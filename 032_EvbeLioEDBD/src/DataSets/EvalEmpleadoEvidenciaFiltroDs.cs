using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvalEmpleadoEvidenciaFiltroDs de EvalEmpleadoEvidencia, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvalEmpleadoEvidenciaFiltroDs : DataSet
    {
        public EvalEmpleadoEvidenciaFiltroDs()
        {
            this.DataSetName = "EvalEmpleadoEvidenciaFiltroDs";
            this.Tables.Add("filtro");
        }
    }
}
