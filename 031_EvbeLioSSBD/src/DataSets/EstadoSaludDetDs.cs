using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EstadoSaludDetDs de EstadoSaludDetBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EstadoSaludDetDs : DataSet
    {
        public EstadoSaludDetDs()
        {
            this.DataSetName = "EstadoSaludDetDs";
            this.Tables.Add("EstadoSaludDet_TSS");
        }
    }
}
