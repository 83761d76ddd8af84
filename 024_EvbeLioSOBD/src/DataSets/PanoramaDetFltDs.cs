using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de PanoramaDetBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PanoramaDetFltDs : DataSet
    {
        public PanoramaDetFltDs()
        {
            DataSetName = "PanoramaDetFltDs";
            Tables.Add("Filtro");
        }
    }
}
