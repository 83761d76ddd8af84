using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de AnalisisVulnerabilidadBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class AnalisisVulnerabilidadDs : DataSet
    {
        public AnalisisVulnerabilidadDs()
        {
            DataSetName = "AnalisisVulnerabilidadDs";
            Tables.Add("ANVULNERABILIDAD_TSS");
            Tables.Add("ANVULNERABILIDADAMEN_TSS");
            Tables.Add("ANVULNERABILIDADAMEN2_TSS");
        }
    }
}
