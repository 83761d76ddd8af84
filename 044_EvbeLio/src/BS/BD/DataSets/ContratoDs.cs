using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ContratoBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ContratoDs : DataSet
    {
        public ContratoDs()
        {
            DataSetName = "ContratoDs";
            Tables.Add("ContratoG_TBS");
        }
    }
}
