/*
 * Provides data access for the CargoEmpresaEnfasis_TEO table, whose rows pair a cargo empresa code
 * with an enfasis code. One connection is shared by reusable insert, select and delete commands,
 * and the data adapter is bound to the select command so it fills the dataset table that
 * DataSource exposes. Insertar and Eliminar each check a permission, run their statement, load the
 * affected row through Seleccionar and write an audit trail holding that row as JSON. CargarFiltro
 * builds a new command on the same connection, and ExisteOcurrencia checks a different table.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.BD;

namespace EvbeLio.EO.BD
{
    public class CargoEmpresaEnfasisBD : BaseBD
    {
        private CargoEmpresaEnfasisDs dsCargoEmpresaEnfasis;
        private IDbConnection cnBD;
        private IDbCommand dcIns,
                   dcSel,
                   dcDel;

        private IDbDataAdapter daDatos;

        public CargoEmpresaEnfasisBD(Motor motor)
            : base(motor)
        {
            dsCargoEmpresaEnfasis = new CargoEmpresaEnfasisDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // The adapter is bound to dcSel, so whatever text Seleccionar last set on dcSel is
            // what CargarDatos runs.
            daDatos = Motor.CrearDataAdapter(dcSel);
        }


        public void Seleccionar(string codCargoEmpresa, decimal codEnfasis)
        {
            Motor.Seguridad.Permiso("CargoEmpresaEnfasis", "S");

            // The command object is reused across calls, so old parameters are cleared before
            // CrearParam adds new ones.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codcargoempresa, codenfasis" +
            " FROM CargoEmpresaEnfasis_TEO" +
            " WHERE codcargoempresa = " + Motor.CrearParam(dcSel, "CodCargoEmpresa", codCargoEmpresa) +
            " AND codenfasis = " + Motor.CrearParam(dcSel, "CodEnfasis", codEnfasis);

            Motor.CargarDatos(dsCargoEmpresaEnfasis, daDatos, "CargoEmpresaEnfasis_TEO");

            // Seleccionar writes its own "S" audit entry, so Insertar and Eliminar produce this
            // entry as well as their own.
            var secuencia = Motor.Auditoria.SerializarJson(DataSource);

            Motor.Auditoria.Pista("EO", "CargoEmpresaEnfasis", "S", secuencia);
        }


        /// <summary>
        /// Each argument that is not DBNull appends one " AND ..." clause, so the returned text
        /// starts with " AND", or is empty when all four are DBNull. The caller must supply the
        /// rest of the query. Text filters match anywhere and ignore case: both the column and the
        /// value are uppercased. For example, "jefe" becomes the parameter "JEFE", joined with '%'
        /// on each side.
        /// </summary>
        public IDbCommand CargarFiltro(object codCargoEmpresa, object cargoEmpresa, object codEnfasis, object enfasis)
        {
            IDbCommand comando;

            comando = Motor.CrearCommand(cnBD);
            {

                if (codCargoEmpresa != DBNull.Value)
                    comando.CommandText += " AND CODCARGOEMPRESA = " + Motor.CrearParam(comando, "CODCARGOEMPRESA", codCargoEmpresa);

                if (cargoEmpresa != DBNull.Value)
                    comando.CommandText += " AND " + Motor.Sql.Upper("CARGOEMPRESA") + " LIKE '%' "
                    + Motor.Sql.Concat() + " " + Motor.CrearParam(comando, "CARGOEMPRESA", cargoEmpresa.ToString().ToUpper())
                    + " " + Motor.Sql.Concat() + " '%'";

                if (codEnfasis != DBNull.Value)
                    comando.CommandText += " AND CODENFASIS = " + Motor.CrearParam(comando, "CODENFASIS", codEnfasis);

                if (enfasis != DBNull.Value)
                    comando.CommandText += " AND " + Motor.Sql.Upper("ENFASIS") + " LIKE '%' "
                    + Motor.Sql.Concat() + " " + Motor.CrearParam(comando, "ENFASIS", enfasis.ToString().ToUpper())
                    + " " + Motor.Sql.Concat() + " '%'";
            }

            return comando;
        }

        public void Insertar(string codCargoEmpresa, decimal codEnfasis)

        {
            Motor.Seguridad.Permiso("CargoEmpresaEnfasis", "I");

            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO CargoEmpresaEnfasis_TEO (codcargoempresa, codenfasis)" +
            " VALUES (" + Motor.CrearParam(dcIns, "CodCargoEmpresa", codCargoEmpresa) +
            ", " + Motor.CrearParam(dcIns, "CodEnfasis", codEnfasis) + ")";

            Motor.EjecutarNoQuery(dcIns);
            // Reloading after the insert fills DataSource with the new row, and that row is
            // serialized for the "I" audit entry.
            Seleccionar(codCargoEmpresa, codEnfasis);

            var secuencia = Motor.Auditoria.SerializarJson(DataSource);

            Motor.Auditoria.Pista("EO", "CargoEmpresaEnfasis", "I", secuencia);
        }

        public void Eliminar(string codCargoEmpresa, decimal codEnfasis)
        {
            Motor.Seguridad.Permiso("CargoEmpresaEnfasis", "D");

            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM CargoEmpresaEnfasis_TEO" +
            " WHERE codcargoempresa = " + Motor.CrearParam(dcDel, "CodCargoEmpresa", codCargoEmpresa) +
            " AND codenfasis = " + Motor.CrearParam(dcDel, "CodEnfasis", codEnfasis);

            // The row is loaded and serialized before the delete runs, so the audit entry keeps
            // values that would no longer be found afterwards.
            Seleccionar(codCargoEmpresa, codEnfasis);

            var secuencia = Motor.Auditoria.SerializarJson(DataSource);

            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("EO", "CargoEmpresaEnfasis", "D", secuencia);
        }

        public bool ExisteOcurrencia(string codCargoEmpresa, decimal codEnfasis)
        {
            // Values are written straight into the SQL text, through Motor.Sql.Cadena and decimal
            // ToString, rather than passed as parameters. Rows with codEstadoOcurrencia 7 are
            // excluded.
            var sql = "SELECT 1 " +
                       "FROM CargoDepOcurrencia_TEO " +
                       "WHERE codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " AND codEnfasis = " + codEnfasis.ToString() + " AND codEstadoOcurrencia <> 7";


            decimal existe = Convert.ToDecimal(Motor.LeerEscalar(sql, 0));
            // Returns true only when the scalar converts to exactly 1.
            return existe.Equals(decimal.One);
        }
        #region "Propiedades"
        /// <summary>
        /// Holds whatever the last Seleccionar loaded.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsCargoEmpresaEnfasis.Tables["CargoEmpresaEnfasis_TEO"]; }
        }

        public DataTable DataSourceFiltro
        {
            get { return dsCargoEmpresaEnfasis.Tables["Filtro"]; }
        }
        #endregion
        /// <summary>
        /// Resources are released only when disposing is true, but the fields are set to null on
        /// both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsCargoEmpresaEnfasis.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }

            dsCargoEmpresaEnfasis = null;
            cnBD = null;
            dcIns = null;
            dcSel = null;
            dcDel = null;
            base.Dispose(disposing);
        }
    }
}
