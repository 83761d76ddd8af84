using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de RedEmergenciaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class RedEmergenciaDs : DataSet
    {
        public RedEmergenciaDs()
        {
            DataSetName = "RedEmergenciaDs";
            Tables.Add("REDEMERGENCIA_TSS");
            Tables.Add("REDEMERGENCIAENTIDAD_TSS");
        }
    }
}
