using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de MatrizRolesItemBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class MatrizRolesItemDs : DataSet
    {
        public MatrizRolesItemDs()
        {
            DataSetName = "MatrizRolesItemDs";
            Tables.Add("MATRIZROLESITEM_TSS");
        }
    }
}
