using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de InventarioeEquiposEmergenciaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InventarioEquiposEmergenciaDs : DataSet
    {
        public InventarioEquiposEmergenciaDs()
        {
            DataSetName = "InventarioEquiposEmergenciaDs";
            Tables.Add("INVENTARIOEQEMERGENCIA_TSS");
            Tables.Add("INVENTARIOEQEMERGENCIADET_TSS");
        }
    }
}
