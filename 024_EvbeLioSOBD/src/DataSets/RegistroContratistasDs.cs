using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de RegistroContratistasBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class RegistroContratistasDs : DataSet
    {
        public RegistroContratistasDs()
        {
            DataSetName = "RegistroContratistasDs";
            Tables.Add("CONTRATISTASINFO_TSS");
            Tables.Add("FONDOXEMPLEADO_VUPP");
            Tables.Add("CONTRATISTASINFOOBS_TSS");
        }
    }
}
