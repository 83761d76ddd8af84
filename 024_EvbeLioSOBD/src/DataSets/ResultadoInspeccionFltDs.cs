using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ResultadoInspeccionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ResultadoInspeccionFltDs : DataSet
    {
        public ResultadoInspeccionFltDs()
        {
            DataSetName = "ResultadoInspeccionFltDs";
            Tables.Add("Filtro");
            Tables.Add("InspeccionResponsable_TSO");
        }
    }
}
