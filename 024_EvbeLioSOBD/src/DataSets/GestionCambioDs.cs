using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de GestionCambioBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class GestionCambioDs : DataSet
    {
        public GestionCambioDs()
        {
            DataSetName = "GestionCambioDs";
            Tables.Add("GESTIONCAMBIOIMPACTO_TSS");
            Tables.Add("GESTIONCAMBIOACTIVIDAD_TSS");
            Tables.Add("GESTIONCAMBIOINFO_TSS");
        }
    }
}
