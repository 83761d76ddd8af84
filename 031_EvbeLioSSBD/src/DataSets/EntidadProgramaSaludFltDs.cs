using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EntidadProgramaSaludFltDs de EntidadProgramaSaludBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EntidadProgramaSaludFltDs : DataSet
    {
        public EntidadProgramaSaludFltDs()
        {
            this.DataSetName = "EntidadProgramaSaludFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
