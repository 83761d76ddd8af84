using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InscripcionDs : DataSet
    {
        public InscripcionDs()
        {
            DataSetName = "InscripcionDs";
            Tables.Add("Inscripcion_TBS");
        }
    }
}
