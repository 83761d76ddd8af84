using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SeguimientoCasosCriticosBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SeguimientoCasosCriticosDs : DataSet
    {
        public SeguimientoCasosCriticosDs()
        {
            DataSetName = "SeguimientoCasosCriticosDs";
            Tables.Add("VIGILANCIAEPIDEMIOCASOS_TSS");
        }
    }
}
