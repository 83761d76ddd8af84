using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ReporteAccidenteBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ReporteAccidenteDs : DataSet
    {
        public ReporteAccidenteDs()
        {
            DataSetName = "ReporteAccidenteDs";
            Tables.Add("ACCIDENTETRABAJOTES_TSS");
            Tables.Add("ACCIDENTETRABAJOADI_TSS");
            Tables.Add("ACCIDENTETRABAJO_TSS");
        }
    }
}
