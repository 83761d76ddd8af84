/*
 * Reads tree nodes (code, description and, for searches, parent code) from a table whose table and
 * column names the caller passes in, using the shared Motor engine. Each query pastes those names
 * into the SQL text and binds only the filter value as a parameter. The root node goes into the
 * Arbol table of the ArbolDs dataset, while children and search results come back as new
 * DataTables. One connection is created at construction and released in Dispose.
 */
using System;
using System.Data;
using System.Data.Common;

namespace EVROLIN.HG.BD
{
    public class ArbolBD : BaseBD
    {
        /// <summary>
        /// Created once and used by every command of this instance.
        /// </summary>
        private IDbConnection cnBD;
        public DataSet dsArbol;

        public ArbolBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dsArbol = new ArbolDs();
        }

        public void CargarNodoRaiz(String ColumnaCodigo, String ColumnaDescripcion, String Tabla, String ValorColumnaLlave)
        {
            using (IDbCommand c = Motor.CrearCommand(cnBD))
            {
                // Aliasing to Codigo and Descripcion lets rows from any source table fit the same
                // named columns.
                c.CommandText = "Select " + ColumnaCodigo + " Codigo ," + ColumnaDescripcion + " Descripcion " +
                                "From  " + Tabla +
                                " Where  " + ColumnaCodigo + " = " + Motor.CrearParam(c, "ValorColumnaLlave");
                Motor.ValorParam(c, "ValorColumnaLlave", ValorColumnaLlave);
                // Fills the shared Arbol table instead of returning rows, so callers read the root
                // through the Arbol property.
                Motor.CargarDatos(Arbol, c);
            }
        }

        public DataTable CargarNodosHijos(String ColumnaCodigo, String ColumnaDescripcion, String Tabla, String ColumnaCodPadre, String ValorCodPadre)
        {
            using (IDbCommand c = Motor.CrearCommand(cnBD))
            {
                DataTable Nodos = new DataTable();
                Nodos.Columns.Add("Codigo");
                Nodos.Columns.Add("Descripcion");
                c.CommandText = "Select " + ColumnaCodigo + " Codigo ," + ColumnaDescripcion + " Descripcion " +
                                "From " + Tabla +
                                " Where " + ColumnaCodPadre + " = " + Motor.CrearParam(c, "ValorCodPadre") +
                                " Order by 1";
                Motor.ValorParam(c, "ValorCodPadre", ValorCodPadre);
                Motor.CargarDatos(Nodos, c);
                return Nodos;
            }
        }

        public DataTable CargarNodos(String ColumnaCodigo, String ColumnaDescripcion, String ColumnaCodPadre, String CodigoLike, String Tabla)
        {
            using (IDbCommand c = Motor.CrearCommand(cnBD))
            {
                DataTable Nodos = new DataTable();
                Nodos.Columns.Add("Codigo");
                Nodos.Columns.Add("Descripcion");
                Nodos.Columns.Add("CodPadre");
                // Row cap comes from configuration setting 1925 with "100" as the default;
                // int.Parse throws if the stored value is not an integer.
                int LimiteRegistro = int.Parse(Motor.LeerConfiguracion(1925, "100").ToString());
                c.CommandText = "Select " + ColumnaCodigo + " Codigo ," + ColumnaDescripcion + " Descripcion," +
                                Motor.Sql.SiNulo(ColumnaCodPadre, "' '") + " CodPadre " +
                                " From " + Tabla +
                                " Where " + ColumnaCodigo + " Like " + Motor.CrearParam(c, "CodigoLike") + " Order by 3,1";
                // The appended % makes a prefix match: "01" finds "01", "010" and "0123".
                Motor.ValorParam(c, "CodigoLike", CodigoLike + "%");
                Motor.CargarDatos(Nodos, c, LimiteRegistro);
                return Nodos;
            }
        }

        public DataTable Arbol => dsArbol.Tables["Arbol"];

        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // The connection is disposed only on an explicit Dispose, but the field is cleared
                // in both cases.
                cnBD.Dispose();
            }
            cnBD = null;
            base.Dispose(disposing);
        }
    }
}
