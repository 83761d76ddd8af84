using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de SubProgramaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SubProgramaFltDs : DataSet
    {
        public SubProgramaFltDs()
        {
            DataSetName = "SubProgramaFltDs";
            Tables.Add("Filtro");
        }
    }
}
