using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de FuenteRiesgoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class FuenteRiesgoFltDs : DataSet
    {
        public FuenteRiesgoFltDs()
        {
            DataSetName = "FuenteRiesgoFltDs";
            Tables.Add("Filtro");
        }
    }
}
