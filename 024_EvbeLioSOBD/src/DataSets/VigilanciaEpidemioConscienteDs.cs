using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de VIgilanciaEpidemioConscienteBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class VigilanciaEpidemioConscienteDs : DataSet
    {
        public VigilanciaEpidemioConscienteDs()
        {
            DataSetName = "VigilanciaEpidemioConscienteDs";
            Tables.Add("VIGILANCIAEPIDEMIOFECHA_TSS");
            Tables.Add("VIGILANCIAEPIDEMIO_TSS");
        }
    }
}
