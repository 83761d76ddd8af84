using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PrepensionRequisitoBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PrepensionRequisitoDs : DataSet
    {
        public PrepensionRequisitoDs()
        {
            DataSetName = "PrepensionRequisitoDs";
            Tables.Add("PrepensionRequisito_TBS");
        }
    }
}
