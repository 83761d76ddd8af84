using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InscripcionFltDs : DataSet
    {
        public InscripcionFltDs()
        {
            DataSetName = "InscripcionFltDs";
            Tables.Add("Filtro");
        }
    }
}
