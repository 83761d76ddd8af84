using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ValoracionRiesgoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ValoracionRiesgoFltDs : DataSet
    {
        public ValoracionRiesgoFltDs()
        {
            DataSetName = "ValoracionRiesgoFltDs";
            Tables.Add("Filtro");
        }
    }
}
