using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de AccionesPreventivasBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class AccionesPreventivasDs : DataSet
    {
        public AccionesPreventivasDs()
        {
            DataSetName = "AccionesPreventivasDs";
            Tables.Add("ACCIONESPREVENTIVAS_TSS");
            Tables.Add("ACCIONESPREVENTIVAS_TSSFUNC");
        }
    }
}
