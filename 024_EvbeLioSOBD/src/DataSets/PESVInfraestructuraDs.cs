using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de PESVInfraestructuraBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PESVInfraestructuraDs : DataSet
    {
        public PESVInfraestructuraDs()
        {
            DataSetName = "PESVInfraestructuraDs";
            Tables.Add("PESVINFRAESTRUCTURA_TSS");
            Tables.Add("PESVINFRAESTRUCTURAARC_TSS");
            Tables.Add("PESVINFRAESTRUCTURAACC_TSS");
        }
    }
}
