using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de CursoCapacitacionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class CursoCapacitacionFltDs : DataSet
    {
        public CursoCapacitacionFltDs()
        {
            DataSetName = "CursoCapacitacionFltDs";
            Tables.Add("Filtro");
        }
    }
}
