using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ComiteParitarioBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ComiteParitarioDs : DataSet
    {
        public ComiteParitarioDs()
        {
            DataSetName = "ComiteParitarioDs";
            Tables.Add("ComiteParitario_TSS");
        }
    }
}
