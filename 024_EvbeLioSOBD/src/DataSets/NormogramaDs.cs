using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de NormogramaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class NormogramaDs : DataSet
    {
        public NormogramaDs()
        {
            DataSetName = "NormogramaDs";
            Tables.Add("NORMOGRAMA_TSS");
            Tables.Add("NORMOGRAMAFECHA_TSS");
            Tables.Add("NORMOGRAMACC_TSS");
            Tables.Add("NORMOGRAMAEXT_TSS");
        }
    }
}
