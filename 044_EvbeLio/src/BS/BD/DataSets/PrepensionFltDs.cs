using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PrepensionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PrepensionFltDs : DataSet
    {
        public PrepensionFltDs()
        {
            DataSetName = "PrepensionFltDs";
            Tables.Add("Filtro");
        }
    }
}
