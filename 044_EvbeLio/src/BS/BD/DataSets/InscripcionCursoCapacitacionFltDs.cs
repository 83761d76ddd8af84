using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionCursoCapacitacionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InscripcionCursoCapacitacionFltDs : DataSet
    {
        public InscripcionCursoCapacitacionFltDs()
        {
            DataSetName = "InscripcionCursoCapacitacionFltDs";
            Tables.Add("Filtro");
        }
    }
}
