using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ContratoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ContratoFltDs : DataSet
    {
        public ContratoFltDs()
        {
            DataSetName = "ContratoFltDs";
            Tables.Add("CONTRATOARCG_TBS");
            Tables.Add("Filtro");
        }
    }
}
