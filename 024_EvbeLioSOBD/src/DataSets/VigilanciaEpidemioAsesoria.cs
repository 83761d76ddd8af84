using System.Data;

namespace EvbeLio.SO.MODELO
{
    /// <summary>
    /// DataSet tipado de VigilanciaEpidemioAsesoriaBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class VigilanciaEpidemioAsesoria : DataSet
    {
        public VigilanciaEpidemioAsesoria()
        {
            DataSetName = "VigilanciaEpidemioAsesoria";
            Tables.Add("VIGILANCIAEPIDEMIOASESORIA_TSS");
        }
    }
}
