using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de PESVVehiculoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PESVVehiculoDs : DataSet
    {
        public PESVVehiculoDs()
        {
            DataSetName = "PESVVehiculoDs";
            Tables.Add("PESVVEHICULO_TSS");
            Tables.Add("PESVVEHICULOMANT_TSS");
            Tables.Add("PESVVEHICULOCOMP_TSS");
            Tables.Add("PESVVEHICULOING_TSS");
            Tables.Add("PESVVEHICULOSOAT_TSS");
            Tables.Add("PESVVEHICULOTECNO_TSS");
            Tables.Add("PESVVEHICULOUBI_TSS");
            Tables.Add("PESVVEHICULOARC_TSS");
            Tables.Add("PESVVEHICULOCON_TSS");
            Tables.Add("PESVVEHICULOFUN_TSS");
        }
    }
}
