using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de GestionRecursosBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class GestionRecursosDs : DataSet
    {
        public GestionRecursosDs()
        {
            DataSetName = "GestionRecursosDs";
            Tables.Add("GESTIONRECURSOS_TSS");
            Tables.Add("GESTIONRECURSOSDETA_TSS");
        }
    }
}
