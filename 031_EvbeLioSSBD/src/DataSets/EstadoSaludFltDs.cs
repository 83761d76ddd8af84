using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EstadoSaludFltDs de EstadoSaludBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EstadoSaludFltDs : DataSet
    {
        public EstadoSaludFltDs()
        {
            this.DataSetName = "EstadoSaludFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
