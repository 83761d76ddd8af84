using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de NecesidadesDocentesBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class NecesidadesDocentes : DataSet
    {
        public NecesidadesDocentes()
        {
            DataSetName = "NecesidadesDocentes";
            Tables.Add("ArchivoNecesidades");
        }
    }
}
