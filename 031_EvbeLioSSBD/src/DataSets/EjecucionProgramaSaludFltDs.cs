using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EjecucionProgramaSaludFltDs de EjecucionProgramaSaludBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EjecucionProgramaSaludFltDs : DataSet
    {
        public EjecucionProgramaSaludFltDs()
        {
            this.DataSetName = "EjecucionProgramaSaludFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
