using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SeguimientoVigEpidemioBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SeguimientoVigEpidemioDs : DataSet
    {
        public SeguimientoVigEpidemioDs()
        {
            DataSetName = "SeguimientoVigEpidemioDs";
            Tables.Add("VIGILANCIAEPIDEMIOSVE_TSS");
            Tables.Add("VIGILANCIAEPIDEMIOSVESEG_TSS");
            Tables.Add("VIGILANCIAEPIDEMIOSVEREC_TSS");
        }
    }
}
