using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de MatrizPeligroRiesgosBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class MatrizPeligroRiesgosDs : DataSet
    {
        public MatrizPeligroRiesgosDs()
        {
            DataSetName = "MatrizPeligroRiesgosDs";
            Tables.Add("MATRIZPELIGRORIESGO_TSS");
            Tables.Add("MATRIZPELIGROSPERSONA_TSS");
            Tables.Add("MATRIZPELIGROSDETA_TSS");
        }
    }
}
