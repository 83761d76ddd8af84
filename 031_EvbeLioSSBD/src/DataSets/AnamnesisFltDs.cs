using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado AnamnesisFltDs de AnamnesisBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class AnamnesisFltDs : DataSet
    {
        public AnamnesisFltDs()
        {
            this.DataSetName = "AnamnesisFltDs";
            this.Tables.Add("Busqueda");
        }
    }
}
