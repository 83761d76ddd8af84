using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ComiteParitarioBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ComiteParitarioFltDs : DataSet
    {
        public ComiteParitarioFltDs()
        {
            DataSetName = "ComiteParitarioFltDs";
            Tables.Add("Filtro");
        }
    }
}
