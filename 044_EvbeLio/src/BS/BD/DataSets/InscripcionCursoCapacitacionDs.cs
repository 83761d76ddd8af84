using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionCursoCapacitacionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InscripcionCursoCapacitacionDs : DataSet
    {
        public InscripcionCursoCapacitacionDs()
        {
            DataSetName = "InscripcionCursoCapacitacionDs";
            Tables.Add("InscripcionCursoCapacitacion_TBS");
        }
    }
}
