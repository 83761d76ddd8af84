using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de MatrizRolesBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class MatrizRolesDs : DataSet
    {
        public MatrizRolesDs()
        {
            DataSetName = "MatrizRolesDs";
            Tables.Add("matrizrolesitem_tss");
            Tables.Add("MATRIZROLESREGISTRO_TSS");
            Tables.Add("MATRIZROLES_TSS");
        }
    }
}
