using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de PanoramaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PanoramaDs : DataSet
    {
        public PanoramaDs()
        {
            DataSetName = "PanoramaDs";
            Tables.Add("Panorama_TSS");
        }
    }
}
