using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de SubProgramaBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SubProgramaDs : DataSet
    {
        public SubProgramaDs()
        {
            DataSetName = "SubProgramaDs";
            Tables.Add("SubPrograma_TBS");
        }
    }
}
