using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de RetencionDocumentalBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class RetencionDocumentalDs : DataSet
    {
        public RetencionDocumentalDs()
        {
            DataSetName = "RetencionDocumentalDs";
            Tables.Add("RETENCIONDOCUMENTAL_TSS");
            Tables.Add("RETENCIONDOCUMENTALCC_TSS");
        }
    }
}
