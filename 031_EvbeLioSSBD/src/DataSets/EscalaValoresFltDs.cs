using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado EscalaValoresFltDs de EscalaValoresBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EscalaValoresFltDs : DataSet
    {
        public EscalaValoresFltDs()
        {
            this.DataSetName = "EscalaValoresFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
