using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ReunionComiteBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ReunionComiteDs : DataSet
    {
        public ReunionComiteDs()
        {
            DataSetName = "ReunionComiteDs";
            Tables.Add("COMITEPARITARIOREUNION_TSS");
            Tables.Add("NORMOGRAMA_TSS");
        }
    }
}
