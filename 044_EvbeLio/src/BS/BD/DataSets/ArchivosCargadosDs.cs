using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ArchivosCargadosBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ArchivosCargadosDs : DataSet
    {
        public ArchivosCargadosDs()
        {
            DataSetName = "ArchivosCargadosDs";
            Tables.Add("ArchivosCargados");
        }
    }
}
