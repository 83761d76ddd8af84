using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado ProgramaSaludFltDs de ProgramaSaludBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ProgramaSaludFltDs : DataSet
    {
        public ProgramaSaludFltDs()
        {
            this.DataSetName = "ProgramaSaludFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
