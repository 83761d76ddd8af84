using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado ConsultaMedicaFltDs de ConsultaMedicaBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ConsultaMedicaFltDs : DataSet
    {
        public ConsultaMedicaFltDs()
        {
            this.DataSetName = "ConsultaMedicaFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
