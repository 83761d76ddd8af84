using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionFltDs de EvaluacionBD y EvaluacionEmpleadoBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionFltDs : DataSet
    {
        public EvaluacionFltDs()
        {
            this.DataSetName = "EvaluacionFltDs";
            this.Tables.Add("Filtro");
            this.Tables.Add("Codigo");
        }
    }
}
