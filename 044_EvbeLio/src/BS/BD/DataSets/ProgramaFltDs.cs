using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ProgramaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ProgramaFltDs : DataSet
    {
        public ProgramaFltDs()
        {
            DataSetName = "ProgramaFltDs";
            Tables.Add("Filtro");
        }
    }
}
