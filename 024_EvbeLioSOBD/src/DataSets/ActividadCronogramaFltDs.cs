using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ActividadCronogramaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ActividadCronogramaFltDs : DataSet
    {
        public ActividadCronogramaFltDs()
        {
            DataSetName = "ActividadCronogramaFltDs";
            Tables.Add("Filtro");
        }
    }
}
