using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de Anexo3AArchivo1BD y Anexo3AArchivo2BD, en su forma más simple: las tablas
    /// Archivo1 y Archivo2, que se llenan desde sus consultas.
    /// </summary>
    public class Anexo3AArchivoDs : DataSet
    {
        public Anexo3AArchivoDs()
        {
            DataSetName = "Anexo3AArchivoDs";
            Tables.Add(new DataTable("Archivo1"));
            Tables.Add(new DataTable("Archivo2"));
        }

        public DataTable Archivo1
        {
            get { return Tables["Archivo1"]; }
        }
    }
}
