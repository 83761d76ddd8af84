/*
 * Motor is a per-session data-access layer over ADO.NET. It builds connections, commands, adapters
 * and parameters for the provider chosen by the Certificado (OracleClient, SqlClient or OleDb),
 * runs them, and offers helpers for sequence counters, configuration and alias lookups, messages
 * and row caps. Callers usually create a command with CrearCommand, add parameters with CrearParam
 * (which splices in the name from NombreParam), set values with ValorParam, and then call
 * EjecutarNoQuery, LeerEscalar or CargarDatos. The shared fields dt and bTransaccionActiva hold at
 * most one open transaction; while it is active, the executing methods move each command onto its
 * connection. The static CrearMotor builds an instance from application settings and validates the
 * user before returning it.
 */
using Humano = EvbeLio;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Data;
using System.Configuration;
using EVROLIN.HG.BD;
using System.Text.RegularExpressions;
using System;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using EvbeLio.PP.Modelo;
using System.Threading.Tasks;
namespace EVROLIN.HG.BD
{

    /// <summary>
    /// Each instance owns one Certificado and the helper objects built on it. The transaction
    /// fields are plain instance state with no locking, so every call made through the same
    /// instance sees the same open transaction.
    /// </summary>
    public class Motor
    {
        /// <summary>
        /// Connection settings for the session. Its ProveedorBD selects the branch in almost every
        /// switch below; only TopeFiltro branches on TipoBD instead.
        /// </summary>
        public Certificado Certificado;
        public Sql Sql;
        public AuditoriaBD Auditoria;
        public SeguridadBD Seguridad;
        public bool EsEsquemaGALBEDEX { get; set; }
        /// <summary>
        /// Codigo del modulo (proyecto) que las pantallas pasan a UtilHGPrc.EventoCatch; nada lo asigna aqui.
        /// </summary>
        public string sProyecto;

        /// <summary>
        /// Default row cap for filter queries, kept as a string and parsed with int.Parse by
        /// TopeRegistros and TopeFiltro, so the effective limit is 200 rows.
        /// </summary>
        private const string MaxRegsFiltro = "200";
        /// <summary>
        /// A one-shot switch read by LimpiarTabla. Setting it to false keeps the existing rows for
        /// the next single load only, because LimpiarTabla sets it back to true after every call.
        /// </summary>
        public bool bLimpiarDatos = true;
        /// <summary>
        /// The open transaction. It is non-null only between BeginTransaction and CommitTransaction
        /// or RollbackTransaction, and its Connection is the one the executing methods borrow.
        /// </summary>
        private IDbTransaction dt;
        /// <summary>
        /// Tracks whether dt holds a live transaction. EjecutarNoQuery, EjecutarNoQueryEnLote,
        /// LeerEscalar and SecuenciaTabla test this flag, not dt.
        /// </summary>
        bool bTransaccionActiva = false;
        /// <summary>
        /// Logger that records command text at Info level and unmapped database errors at Error
        /// level, each line prefixed with Certificado.Entidad.
        /// </summary>
        private ILog oLog;

        /// <summary>
        /// Builds the helper objects on the same certificate, so Sql, Auditoria and Seguridad all
        /// reach the same database as this instance.
        /// </summary>
        public Motor(Certificado CertificadoSesion)
        {
            oLog = LogManager.GetLogger("EvbeLio");

            Certificado = CertificadoSesion;
            Sql = new Sql(Certificado);
            // Gives the Sql helper a back reference, so it can call this instance's methods.
            Sql.motor = this;
            Auditoria = new AuditoriaBD(this);
            Seguridad = new SeguridadBD(this);
            EsEsquemaGALBEDEX = false;
        }

        /// <summary>
        /// Calling this while a transaction is active returns without nesting, so the first Commit
        /// or Rollback ends all the work started since the outer BeginTransaction.
        /// </summary>
        public void BeginTransaction()
        {
            if (bTransaccionActiva) return;
            // This connection stays open for the whole transaction; only CommitTransaction or
            // RollbackTransaction closes it.
            IDbConnection cn = CrearConnection();
            cn.Open();
            dt = cn.BeginTransaction();
            bTransaccionActiva = true;
        }

        /// <summary>
        /// Throws ApplicationException when no transaction is active, so a second commit after the
        /// first one fails instead of passing silently.
        /// </summary>
        public void CommitTransaction()
        {
            if (!bTransaccionActiva)
                throw new ApplicationException("Error Motor.CommitTransaccion. No hay una transaccion activa");
            // The connection is captured before Commit, because a completed transaction is not
            // relied on to still report it, and it still has to be closed afterwards.
            IDbConnection cn = dt.Connection;
            dt.Commit();
            cn.Close();
            dt.Dispose();
            dt = null;
            // Clearing the flag lets the next BeginTransaction open a fresh connection rather than
            // return early.
            bTransaccionActiva = false;
        }

        /// <summary>
        /// Mirrors CommitTransaction: it undoes the work, closes the borrowed connection, disposes
        /// the transaction and clears the state, and it throws when nothing is active.
        /// </summary>
        public void RollbackTransaction()
        {
            if (!bTransaccionActiva)
                throw new ApplicationException("Error Motor.RollbackTransaccion. No hay una transaccion activa");
            IDbConnection cn = dt.Connection;
            dt.Rollback();
            cn.Close();
            dt.Dispose();
            dt = null;
            bTransaccionActiva = false;
        }

        /// <summary>
        /// Returns null whenever no transaction is active.
        /// </summary>
        public IDbTransaction Transaction { get { return dt; } }
        public bool TransaccionActiva
        {
            get
            {
                return bTransaccionActiva;
            }
        }

        /// <summary>
        /// Returns a new, unopened connection of the provider's type carrying CadenaConexion. The
        /// caller owns it and must open, close and dispose it.
        /// </summary>
        public IDbConnection CrearConnection()
        {
            IDbConnection cn = null;
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    cn = new OracleConnection();
                    break;
                case EnumProveedorBD.SqlClient:
                    cn = new SqlConnection();
                    break;
                case EnumProveedorBD.Oledb:
                    cn = new OleDbConnection();
                    break;
            }

            cn.ConnectionString = Certificado.CadenaConexion;
            return cn;
        }

        /// <summary>
        /// Returns an empty adapter of the provider's concrete type. Update, PrepararAdapterUpdate
        /// and CargarDatos later cast it back to that type.
        /// </summary>
        public IDbDataAdapter CrearDataAdapter()
        {
            IDbDataAdapter da = null;
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    da = new OracleDataAdapter();
                    break;
                case EnumProveedorBD.SqlClient:
                    da = new SqlDataAdapter();
                    break;
                case EnumProveedorBD.Oledb:
                    da = new OleDbDataAdapter();
                    break;
            }
            return da;
        }

        /// <summary>
        /// Attaches dcSel as the SelectCommand, which is the form CargarDatos(DataTable, ...) uses
        /// to fill a table from a command.
        /// </summary>
        public IDbDataAdapter CrearDataAdapter(IDbCommand dcSel)
        {
            IDbDataAdapter da = CrearDataAdapter();
            da.SelectCommand = dcSel;
            return da;
        }

        /// <summary>
        /// Only logs and executes. It neither opens the connection nor enlists the command in the
        /// active transaction, so the caller must prepare both.
        /// </summary>
        public IDataReader EjecutarReader(IDbCommand dc)
        {
            LogCommand(dc);
            return dc.ExecuteReader();
        }
        private void LogCommand(IDbCommand dc)
        {
            if (!oLog.IsInfoEnabled) return;
            String s = "";
            for (int i = 0; i < dc.Parameters.Count; i++)
            {
                switch (Certificado.ProveedorBD)
                {
                    case EnumProveedorBD.OracleClient:
                        OracleParameter p = (OracleParameter)dc.Parameters[i];
                        // A null Value is written as an empty string. DBNull.Value also prints as
                        // empty, because its ToString returns "".
                        s = s + ";" + p.ParameterName + ":" + (p.Value == null ? string.Empty : p.Value.ToString());
                        break;
                    case EnumProveedorBD.SqlClient:
                        SqlParameter pa = (SqlParameter)dc.Parameters[i];
                        s = s + ";" + pa.ParameterName + ":" + (pa.Value == null ? string.Empty : pa.Value.ToString());
                        break;
                }
            }
            oLog.Info(Certificado.Entidad + "\t" + dc.CommandText + s);
        }


        /// <summary>
        /// Only SqlCommand gets CommandTimeout 0, which means it waits without limit. Oracle and
        /// OleDb commands keep their provider's default timeout.
        /// </summary>
        public IDbCommand CrearCommand()
        {
            IDbCommand dc = null;
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    dc = new OracleCommand();
                    break;
                case EnumProveedorBD.SqlClient:
                    dc = new SqlCommand();
                    dc.CommandTimeout = 0;
                    break;
                case EnumProveedorBD.Oledb:
                    dc = new OleDbCommand();
                    break;
            }
            return dc;
        }

        /// <summary>
        /// Same as CrearCommand(), then binds the command to cnBD without opening it.
        /// </summary>
        public IDbCommand CrearCommand(IDbConnection cnBD)
        {
            IDbCommand dc = CrearCommand();
            dc.Connection = cnBD;
            return dc;
        }

        public String CrearParam(IDbCommand dcDestino, string Nombre)
        {
            IDbDataParameter p = null;
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    p = new OracleParameter();
                    break;
                case EnumProveedorBD.SqlClient:
                    p = new SqlParameter();
                    break;
                case EnumProveedorBD.Oledb:
                    p = new OleDbParameter();
                    break;
            }
            p.ParameterName = NombreParam(Nombre);
            p.SourceColumn = Nombre;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    ((OracleCommand)dcDestino).Parameters.Add(p);
                    break;
                case EnumProveedorBD.SqlClient:
                    ((SqlCommand)dcDestino).Parameters.Add(p);
                    break;
                case EnumProveedorBD.Oledb:
                    ((OleDbCommand)dcDestino).Parameters.Add(p);
                    break;
            }
            return p.ParameterName;
        }

        /// <summary>
        /// Same as the two-argument overload but sets Value immediately, so no ValorParam call is
        /// needed afterwards.
        /// </summary>
        public String CrearParam(IDbCommand dcDestino, string Nombre, object Valor)
        {
            IDbDataParameter p = null;
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    p = new OracleParameter();
                    break;
                case EnumProveedorBD.SqlClient:
                    p = new SqlParameter();
                    break;
                case EnumProveedorBD.Oledb:
                    p = new OleDbParameter();
                    break;
            }
            p.ParameterName = NombreParam(Nombre);
            p.SourceColumn = Nombre;
            p.Value = Valor;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    ((OracleCommand)dcDestino).Parameters.Add(p);
                    break;
                case EnumProveedorBD.SqlClient:
                    ((SqlCommand)dcDestino).Parameters.Add(p);
                    break;
                case EnumProveedorBD.Oledb:
                    ((OleDbCommand)dcDestino).Parameters.Add(p);
                    break;
            }
            return p.ParameterName;
        }

        public String CrearParamEF(List<object> lista, object valor)
        {
            if (lista == null)
                throw new ApplicationException("No se pueden agregar parametros. Lista sin iniciar");
            string nombreParametro = NombreParam("p" + lista.Count.ToString());
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    lista.Add(new Oracle.ManagedDataAccess.Client.OracleParameter(nombreParametro, valor));
                    break;
                case EnumProveedorBD.SqlClient:
                    lista.Add(new SqlParameter(nombreParametro, valor));
                    break;
                case EnumProveedorBD.Oledb:
                    lista.Add(new OleDbParameter(nombreParametro, valor));
                    break;
                default:
                    throw new ApplicationException("El proveedor " + Certificado.ProveedorBD.ToString() + " no esta soportado");
            }
            return nombreParametro;
        }

        /// <summary>
        /// Executes directly without LogCommand, unlike EjecutarReader. The connection must already
        /// be open.
        /// </summary>
        public IDataReader CrearDataReader(IDbCommand dc)
        {
            IDataReader dr = dc.ExecuteReader();
            return dr;
        }

        public IDataReader CrearDataReader(IDbCommand dc, CommandBehavior cb)
        {
            IDataReader dr = dc.ExecuteReader(cb);
            return dr;
        }

        /// <summary>
        /// Returns a configured parameter that is not attached to any command; the caller adds it.
        /// Precision and Scale are set for decimal-type columns.
        /// </summary>
        public IDbDataParameter CrearParam(String Nombre, DbType Tipo, int Longitud, Byte Precision, Byte Escala)
        {
            IDbDataParameter p = null;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    p = new OracleParameter();
                    break;
                case EnumProveedorBD.SqlClient:
                    p = new SqlParameter();
                    break;
                case EnumProveedorBD.Oledb:
                    p = new OleDbParameter();
                    break;
            }
            p.ParameterName = NombreParam(Nombre);
            p.DbType = Tipo;
            p.Size = Longitud;
            p.SourceColumn = Nombre;
            p.Precision = Precision;
            p.Scale = Escala;
            return p;
        }

        /// <summary>
        /// Detached parameter with type and size only; the caller adds it to a command.
        /// </summary>
        public IDbDataParameter CrearParam(String Nombre, DbType Tipo, int Longitud)
        {
            IDbDataParameter p = null;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    p = new OracleParameter();
                    break;
                case EnumProveedorBD.SqlClient:
                    p = new SqlParameter();
                    break;
                case EnumProveedorBD.Oledb:
                    p = new OleDbParameter();
                    break;
            }
            p.ParameterName = NombreParam(Nombre);
            p.DbType = Tipo;
            p.Size = Longitud;
            p.SourceColumn = Nombre;
            return p;
        }

        /// <summary>
        /// Attaches a parameter with an explicit DbType and Size. This matters where providers
        /// would otherwise infer the type from the value.
        /// </summary>
        public String CrearParam(IDbCommand dcDestino, string Nombre, DbType Tipo, int Longitud)
        {
            IDbDataParameter p = null;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    p = new OracleParameter();
                    break;
                case EnumProveedorBD.SqlClient:
                    p = new SqlParameter();
                    break;
                case EnumProveedorBD.Oledb:
                    p = new OleDbParameter();
                    break;
            }
            p.ParameterName = NombreParam(Nombre);
            p.DbType = Tipo;
            p.Size = Longitud;
            p.SourceColumn = Nombre;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    ((OracleCommand)dcDestino).Parameters.Add(p);
                    break;
                case EnumProveedorBD.SqlClient:
                    ((SqlCommand)dcDestino).Parameters.Add(p);
                    break;
                case EnumProveedorBD.Oledb:
                    ((OleDbCommand)dcDestino).Parameters.Add(p);
                    break;
            }
            return p.ParameterName;
        }

        /// <summary>
        /// The parameter is created through IDataParameter for Direction and cast to
        /// IDbDataParameter to set Size. This is the overload for output and return-value
        /// parameters, whose values are read from the command's Parameters after execution.
        /// </summary>
        public String CrearParam(IDbCommand dcDestino, string Nombre, DbType Tipo, int Longitud, ParameterDirection DireccionParametro)
        {
            IDataParameter p1 = null;
            IDbDataParameter p = null;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    p1 = new OracleParameter();
                    break;
                case EnumProveedorBD.SqlClient:
                    p1 = new SqlParameter();
                    break;
                case EnumProveedorBD.Oledb:
                    p1 = new OleDbParameter();
                    break;
            }

            p = (IDbDataParameter)p1;
            p1.ParameterName = NombreParam(Nombre);
            p1.DbType = Tipo;
            p.Size = Longitud;
            p1.SourceColumn = Nombre;
            p1.Direction = DireccionParametro;

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    ((OracleCommand)dcDestino).Parameters.Add(p1);
                    break;
                case EnumProveedorBD.SqlClient:
                    ((SqlCommand)dcDestino).Parameters.Add(p1);
                    break;
                case EnumProveedorBD.Oledb:
                    ((OleDbCommand)dcDestino).Parameters.Add(p1);
                    break;
            }
            return p1.ParameterName;
        }

        /// <summary>
        /// Finds the parameter by the same prefixed name CrearParam returned, so it must be called
        /// with the bare name used when the parameter was created.
        /// </summary>
        public void ValorParam(IDbCommand dcDestino, string Nombre, object Valor)
        {
            IDbDataParameter p = (IDbDataParameter)dcDestino.Parameters[NombreParam(Nombre)];
            p.Value = Valor;
        }

        /// <summary>
        /// OracleClient gets ":" and SqlClient gets "@" before the bare name. OleDb always gets the
        /// bare "?" placeholder, ignoring the name. Any other provider yields an empty string.
        /// </summary>
        public String NombreParam(string Nombre)
        {
            string sRetorno = "";
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    sRetorno = ":" + Nombre;
                    break;
                case EnumProveedorBD.SqlClient:
                    sRetorno = "@" + Nombre;
                    break;
                case EnumProveedorBD.Oledb:
                    sRetorno = "?";
                    break;

            }
            return sRetorno;
        }

        /// <summary>
        /// Builds "Select Columnas from Tabla" and calls FillSchema with SchemaType.Source, which
        /// adds the table, columns and key definitions to dsInfoTabla without loading any rows. The
        /// connection is left closed, because the adapter opens and closes a closed connection
        /// itself.
        /// </summary>
        public void CargarEsquemaTabla(DataSet dsInfoTabla, string Tabla, string Columnas)
        {
            IDbDataAdapter da;
            IDbCommand dcSel = CrearCommand();
            da = CrearDataAdapter();
            IDbConnection cn = CrearConnection();
            dcSel.CommandText = "Select " + Columnas + " from " + Tabla;
            da.SelectCommand = dcSel;
            dcSel.Connection = cn;
            da.FillSchema(dsInfoTabla, SchemaType.Source);
        }

        /// <summary>
        /// Returns the reader's schema table: one row per column of Tabla, describing its name,
        /// type, nullability and key flags. SchemaOnly together with KeyInfo reads no data rows.
        /// </summary>
        public DataTable CargarEsquemaTabla(String Tabla)
        {
            String s = "select * from " + Tabla;
            IDbConnection cn = CrearConnection();
            IDbCommand dc = CrearCommand();
            dc.CommandText = s;
            dc.Connection = cn;
            cn.Open();
            IDataReader dr = dc.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
            DataTable dt = dr.GetSchemaTable();
            cn.Close();
            dr.Close();
            return dt;
        }

        /// <summary>
        /// Builds Tabla's columns from the reader's schema, then copies every row. Tabla must not
        /// already contain these column names, because Columns.Add rejects duplicates.
        /// </summary>
        public void CargarTablaDesdeReader(DataTable Tabla, IDataReader DataReader)
        {
            DataRow row;
            // Create the table columns from schema */
            DataRowCollection rowCollection = DataReader.GetSchemaTable().Rows;
            foreach (DataRow rowItem in rowCollection)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = rowItem["ColumnName"].ToString();
                col.Unique = Convert.ToBoolean(rowItem["IsUnique"]);
                col.AllowDBNull = Convert.ToBoolean(rowItem["AllowDBNull"]);
                col.ReadOnly = Convert.ToBoolean(rowItem["IsReadOnly"]);
                // The schema row holds the type's full name, for example "System.Int32", which
                // Type.GetType resolves back to a Type.
                col.DataType = System.Type.GetType(rowItem["DataType"].ToString());
                Tabla.Columns.Add(col);
            }
            // Clearing runs after the columns are built, so a false bLimpiarDatos keeps any
            // existing rows and the new rows are appended.
            LimpiarTabla(Tabla);
            while (DataReader.Read())
            {
                row = Tabla.NewRow();
                foreach (DataColumn column in Tabla.Columns)
                {
                    // Values are copied by column name, so they match even if the reader's column
                    // order differs from the table's.
                    row[column] = DataReader[column.ColumnName];
                }
                Tabla.Rows.Add(row);
            }
        }

        /// <summary>
        /// Attaching a command builder lets the adapter generate its Insert, Update and Delete
        /// commands from the SelectCommand when Update runs. The builder is not stored, because it
        /// registers itself with the adapter it is given.
        /// </summary>
        public void PrepararAdapterUpdate(IDbDataAdapter da)
        {

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    OracleDataAdapter oda = (OracleDataAdapter)da;
                    new OracleCommandBuilder(oda);
                    break;
                case EnumProveedorBD.SqlClient:
                    SqlDataAdapter sda = (SqlDataAdapter)da;
                    new SqlCommandBuilder(sda);
                    break;
                case EnumProveedorBD.Oledb:
                    OleDbDataAdapter ldda = (OleDbDataAdapter)da;
                    new OleDbCommandBuilder(ldda);
                    break;
            }
        }

        /// <summary>
        /// Sends the added, changed and deleted rows of NombreTabla through the adapter. The
        /// adapter needs modification commands, for example from PrepararAdapterUpdate.
        /// </summary>
        public void Update(DataSet ds, IDbDataAdapter da, string NombreTabla)
        {

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    OracleDataAdapter oda = (OracleDataAdapter)da;
                    oda.Update(ds, NombreTabla);
                    break;
                case EnumProveedorBD.SqlClient:
                    SqlDataAdapter sda = (SqlDataAdapter)da;
                    sda.Update(ds, NombreTabla);
                    break;
                case EnumProveedorBD.Oledb:
                    OleDbDataAdapter ldda = (OleDbDataAdapter)da;
                    ldda.Update(ds, NombreTabla);
                    break;
            }
        }

        /// <summary>
        /// Clear removes every row and AcceptChanges leaves the table with no pending changes. In
        /// every case the flag is set back to true, so false skips exactly one clearing.
        /// </summary>
        private void LimpiarTabla(DataTable Tabla)
        {
            if (bLimpiarDatos)
            {
                Tabla.Clear();
                Tabla.AcceptChanges();
            }
            bLimpiarDatos = true;
        }

        /// <summary>
        /// The table exists in ds only after its first load; before that there is nothing to clear
        /// and Fill creates it.
        /// </summary>
        private void LimpiarTabla(DataSet ds, string NombreTabla)
        {
            if (ds.Tables.Contains(NombreTabla))
                LimpiarTabla(ds.Tables[NombreTabla]);
        }

        /// <summary>
        /// Turns the command's parameters into a map from the name without its ":" or "@" prefix to
        /// the value, with null stored as an empty string. OleDb commands produce an empty map, and
        /// a repeated name makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, object> GeneraParametros(IDbCommand dcWhere)
        {
            Dictionary<string, Object> param = new Dictionary<string, object>();
            foreach (Object x in dcWhere.Parameters)
            {
                switch (Certificado.ProveedorBD)
                {
                    case EnumProveedorBD.OracleClient:
                        OracleParameter liPar = (OracleParameter)x;
                        param.Add(liPar.ParameterName.Replace(":", ""), liPar.Value == null ? string.Empty : liPar.Value);
                        break;
                    case EnumProveedorBD.SqlClient:
                        SqlParameter sqlPar = (SqlParameter)x;
                        param.Add(sqlPar.ParameterName.Replace("@", ""), sqlPar.Value == null ? string.Empty : sqlPar.Value);
                        break;
                }
            }
            return param;
        }

        private void LogSql(string Sql)
        {
            if (oLog.IsInfoEnabled)
                oLog.Info(Certificado.Entidad + "\t" + Sql);
        }

        public void CargarDatos(DataSet ds, IDbDataAdapter da, string NombreTabla)
        {
            CargarDatos(ds, da, NombreTabla, false);
        }

        /// <summary>
        /// When EsFiltro is true, the SQL is rewritten to return at most 200 rows before it is
        /// logged, so the log shows the capped text.
        /// </summary>
        public void CargarDatos(DataSet ds, IDbDataAdapter da, string NombreTabla, bool EsFiltro)
        {
            if (EsFiltro)
                TopeFiltro(da.SelectCommand);
            LogCommand(da.SelectCommand);
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    OracleDataAdapter oda = (OracleDataAdapter)da;
                    // BeginLoadData suspends notifications, index upkeep and constraints while
                    // Fill adds rows; EndLoadData turns them back on and checks the constraints at
                    // that point.
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].BeginLoadData();
                    LimpiarTabla(ds, NombreTabla);
                    oda.Fill(ds, NombreTabla);
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].EndLoadData();
                    break;
                case EnumProveedorBD.SqlClient:
                    SqlDataAdapter sda = (SqlDataAdapter)da;
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].BeginLoadData();
                    LimpiarTabla(ds, NombreTabla);
                    sda.Fill(ds, NombreTabla);
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].EndLoadData();
                    break;
                case EnumProveedorBD.Oledb:
                    OleDbDataAdapter ldda = (OleDbDataAdapter)da;
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].BeginLoadData();
                    LimpiarTabla(ds, NombreTabla);
                    ldda.Fill(ds, NombreTabla);
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].EndLoadData();
                    break;
            }
        }

        /// <summary>
        /// Fill(ds, 0, Max, NombreTabla) starts at record 0 and keeps at most Max rows. The SQL
        /// itself is not rewritten, so the database still runs the full query. A Max of 0 keeps all
        /// rows.
        /// </summary>
        public void CargarDatos(DataSet ds, IDbDataAdapter da, string NombreTabla, int Max)
        {
            LogCommand(da.SelectCommand);
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    OracleDataAdapter oda = (OracleDataAdapter)da;
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].BeginLoadData();
                    LimpiarTabla(ds, NombreTabla);
                    oda.Fill(ds, 0, Max, NombreTabla);
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].EndLoadData();
                    break;
                case EnumProveedorBD.SqlClient:
                    SqlDataAdapter sda = (SqlDataAdapter)da;
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].BeginLoadData();
                    LimpiarTabla(ds, NombreTabla);
                    sda.Fill(ds, 0, Max, NombreTabla);
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].EndLoadData();
                    break;
                case EnumProveedorBD.Oledb:
                    OleDbDataAdapter ldda = (OleDbDataAdapter)da;
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].BeginLoadData();
                    LimpiarTabla(ds, NombreTabla);
                    ldda.Fill(ds, 0, Max, NombreTabla);
                    if (ds.Tables.Contains(NombreTabla)) ds.Tables[NombreTabla].EndLoadData();
                    break;
            }
        }

        public void CargarDatos(DataTable Tabla, IDbCommand Comando)
        {
            CargarDatos(Tabla, Comando, false);
        }

        /// <summary>
        /// Returns a new table filled by the uncapped path.
        /// </summary>
        public DataTable CargarDatos(IDbCommand Comando)
        {
            DataTable Tabla = new DataTable();
            CargarDatos(Tabla, Comando, false);
            return Tabla;
        }

        /// <summary>
        /// Returns a new table capped at 200 rows through TopeFiltro; TopeRegistros tells
        /// afterwards whether the cap was reached.
        /// </summary>
        public DataTable CargarDatosFiltro(IDbCommand Comando)
        {
            DataTable Tabla = new DataTable();
            CargarDatos(Tabla, Comando, true);
            return Tabla;
        }

        /// <summary>
        /// The adapter wraps Comando itself, and Fill opens and closes Comando's connection if it
        /// is closed. Unlike EjecutarNoQuery, this path never moves the command onto the active
        /// transaction.
        /// </summary>
        public void CargarDatos(DataTable Tabla, IDbCommand Comando, bool EsFiltro)
        {
            IDbDataAdapter da = CrearDataAdapter(Comando);
            // TopeFiltro changes Comando.CommandText in place, so the caller's command keeps the
            // capped SQL after this call returns.
            if (EsFiltro)
                TopeFiltro(da.SelectCommand);
            LogCommand(da.SelectCommand);

            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    OracleDataAdapter oda = (OracleDataAdapter)da;
                    Tabla.BeginLoadData();
                    LimpiarTabla(Tabla);
                    oda.Fill(Tabla);
                    Tabla.EndLoadData();
                    break;
                case EnumProveedorBD.SqlClient:
                    SqlDataAdapter sda = (SqlDataAdapter)da;
                    Tabla.BeginLoadData();
                    LimpiarTabla(Tabla);
                    sda.Fill(Tabla);
                    Tabla.EndLoadData();
                    break;
                case EnumProveedorBD.Oledb:
                    OleDbDataAdapter ldda = (OleDbDataAdapter)da;
                    Tabla.BeginLoadData();
                    LimpiarTabla(Tabla);
                    ldda.Fill(Tabla);
                    Tabla.EndLoadData();
                    break;
            }
        }

        /// <summary>
        /// Any Max above 0 rewrites the SQL with that cap; 0 or a negative value loads every row.
        /// </summary>
        public void CargarDatos(DataTable Tabla, IDbCommand Comando, int Max)
        {
            IDbDataAdapter da = CrearDataAdapter(Comando);
            if (Max > 0)
                TopeFiltro(da.SelectCommand, Max);
            LogCommand(da.SelectCommand);
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    OracleDataAdapter oda = (OracleDataAdapter)da;
                    Tabla.BeginLoadData();
                    LimpiarTabla(Tabla);
                    oda.Fill(Tabla);
                    Tabla.EndLoadData();
                    break;
                case EnumProveedorBD.SqlClient:
                    SqlDataAdapter sda = (SqlDataAdapter)da;
                    Tabla.BeginLoadData();
                    LimpiarTabla(Tabla);
                    sda.Fill(Tabla);
                    Tabla.EndLoadData();
                    break;
                case EnumProveedorBD.Oledb:
                    OleDbDataAdapter ldda = (OleDbDataAdapter)da;
                    Tabla.BeginLoadData();
                    LimpiarTabla(Tabla);
                    ldda.Fill(Tabla);
                    Tabla.EndLoadData();
                    break;
            }
        }

        /// <summary>
        /// Maps SQL Server error text to user messages: a "REFERENCE" match means related rows
        /// exist, and a "PRIMARY KEY" match means a duplicate. The later check wins when both
        /// appear, and anything else returns "". IgnorePatternWhitespace removes the space from the
        /// first pattern, so "REFERENCE" matches wherever it appears.
        /// </summary>
        private String MensajeBDSql(String Mensaje)
        {
            String MensajeBD = "";

            Regex rConst = new Regex("REFERENCE ", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            if (rConst.Match(Mensaje).Success)
            {
                MensajeBD = "No se puede borrar, existen registros relacionados";
            }

            Regex rDup = new Regex("PRIMARY KEY", RegexOptions.IgnoreCase);
            if (rDup.Match(Mensaje).Success)
            {
                MensajeBD = "Registro ya existe en la base de datos";
            }

            return MensajeBD;
        }

        /// <summary>
        /// Compares only the first 9 characters, for example "ORA-00001" from "ORA-00001: unique
        /// constraint ...". Messages shorter than 9 characters, or with other codes, return "".
        /// </summary>
        private String MensajeBDOracle(String Mensaje)
        {
            string strCod;
            string bRetorno = "";

            if (Mensaje.Length >= 9)
            {
                strCod = Mensaje.Substring(0, 9);
                switch (strCod)
                {
                    case "ORA-00001":
                        bRetorno = "Registro ya existe en la base de datos";
                        break;
                    case "ORA-02292":
                        bRetorno = "No se puede borrar, existen registros relacionados";
                        break;
                }
            }
            return bRetorno;
        }

        /// <summary>
        /// OleDb errors are never mapped. The raw message goes to the error log only when no user
        /// message was found, so mapped errors are not logged here.
        /// </summary>
        private String MensajeBD(string Mensaje)
        {
            String bRetorno = "";
            switch (Certificado.ProveedorBD)
            {
                case EnumProveedorBD.OracleClient:
                    bRetorno = MensajeBDOracle(Mensaje);
                    break;
                case EnumProveedorBD.SqlClient:
                    bRetorno = MensajeBDSql(Mensaje);
                    break;
                case EnumProveedorBD.Oledb:
                    break;
            }
            if (oLog.IsErrorEnabled && bRetorno == "")
                oLog.Error(Certificado.Entidad + "\t" + Mensaje);
            return bRetorno;
        }

        /// <summary>
        /// When a transaction is active, the command is moved onto the transaction's connection and
        /// enlisted, replacing whatever connection it had. Otherwise its own connection must be set
        /// and closed: it is opened here and closed in finally. The command is always disposed, so
        /// it cannot be executed again afterwards.
        /// </summary>
        public int EjecutarNoQuery(IDbCommand dc)
        {
            int iFilas = 0;
            bool bAbrirCerrar = false;
            LogCommand(dc);

            try
            {
                if (bTransaccionActiva)
                {
                    dc.Connection = dt.Connection;
                    dc.Transaction = dt;
                }
                else
                {
                    dc.Connection.Open();
                    bAbrirCerrar = true;
                }
                iFilas = dc.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Example: an Oracle "ORA-00001..." failure surfaces as
                // ApplicationException("Registro ya existe en la base de datos"), while an
                // unmapped error is rethrown as it is.
                string strMensaje = MensajeBD(ex.Message);
                if (!string.IsNullOrWhiteSpace(strMensaje))
                {
                    throw new ApplicationException(strMensaje);
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                if (bAbrirCerrar)
                    dc.Connection.Close();
                // The dispose runs on success and on failure, after the connection opened here has
                // been closed.
                dc.Dispose();
            }
            return iFilas;
        }

        /// <summary>
        /// Creates and disposes its own connection and command through using. CargarDatos leaves
        /// the opening and closing to the adapter's Fill.
        /// </summary>
        public DataTable LeerTabla(string ComandoSql)
        {
            LogSql(ComandoSql);
            DataTable Tabla = new DataTable();
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = ComandoSql;
                    CargarDatos(Tabla, dc, false);
                }
            }
            return Tabla;
        }

        /// <summary>
        /// Executes without opening, closing or disposing anything, so the caller keeps the
        /// connection open across a batch of calls. It still enlists in the active transaction and
        /// maps errors like EjecutarNoQuery.
        /// </summary>
        public int EjecutarNoQueryEnLote(IDbCommand dc)
        {
            int iFilas = 0;
            LogCommand(dc);

            try
            {
                if (bTransaccionActiva)
                {
                    dc.Connection = dt.Connection;
                    dc.Transaction = dt;
                }
                iFilas = dc.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                String Mensaje = MensajeBD(ex.Message);
                if (Mensaje == "")
                {
                    throw;
                }
                else
                {
                    throw new ApplicationException(Mensaje);
                }
            }
            return iFilas;
        }

        /// <summary>
        /// Follows the same transaction-or-own-connection rule as EjecutarNoQuery but does not
        /// dispose the command. ExecuteScalar returns null when there are no rows and DBNull.Value
        /// when the first column is NULL; the overloads that take a default treat both as missing.
        /// </summary>
        public object LeerEscalar(IDbCommand dc)
        {
            bool bAbrirCerrar = false;
            LogCommand(dc);
            object Valor = DBNull.Value;
            try
            {
                if (bTransaccionActiva)
                {
                    dc.Connection = dt.Connection;
                    dc.Transaction = dt;
                }
                else
                {
                    dc.Connection.Open();
                    bAbrirCerrar = true;
                }
                Valor = dc.ExecuteScalar();
            }
            catch (Exception ex)
            {
                String Mensaje = MensajeBD(ex.Message);
                if (Mensaje == "")
                {
                    throw;
                }
                else
                {
                    throw new ApplicationException(Mensaje);
                }
            }
            finally
            {
                if (bAbrirCerrar)
                    dc.Connection.Close();
            }
            return Valor;
        }

        /// <summary>
        /// Always uses its own connection, even while a transaction is active, and its errors reach
        /// the caller without being mapped through MensajeBD.
        /// </summary>
        public object LeerEscalar(String ComandoSql)
        {
            LogSql(ComandoSql);
            IDbConnection cn = CrearConnection();
            IDbCommand dc = CrearCommand(cn);
            object Valor = DBNull.Value;
            dc.CommandText = ComandoSql;
            try
            {
                cn.Open();
                Valor = dc.ExecuteScalar();
            }
            finally
            {
                dc.Dispose();
                cn.Close();
                cn.Dispose();
            }
            return Valor;
        }

        /// <summary>
        /// Runs on a fresh connection outside any active transaction, but maps known errors to
        /// ApplicationException like the command overload.
        /// </summary>
        public int EjecutarNoQuery(string ComandoSql)
        {
            int iFilas = 0;
            LogSql(ComandoSql);
            IDbConnection cn = CrearConnection();
            IDbCommand dc = CrearCommand(cn);
            dc.CommandText = ComandoSql;

            try
            {
                cn.Open();
                iFilas = dc.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                String Mensaje = MensajeBD(ex.Message);
                if (Mensaje == "")
                {
                    throw;
                }
                else
                {
                    throw new ApplicationException(Mensaje);
                }
            }
            finally
            {
                dc.Dispose();
                cn.Close();
                cn.Dispose();
            }
            return iFilas;
        }

        /// <summary>
        /// Builds "Select Campo From Tabla", adding " where Condicion" only when the trimmed
        /// condition is not blank. Example: ("max(Item)", "T", "", 0) runs "Select max(Item) From
        /// T" and returns 0 when the result is NULL. Condicion must not be null, because Trim is
        /// called on it.
        /// </summary>
        public object LeerEscalar(String Campo, String Tabla, String Condicion, object ValorDefecto)
        {
            object Valor;
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "Select " + Campo + " From " + Tabla;
                    if (Condicion.Trim() != "") dc.CommandText = dc.CommandText + " where " + Condicion;
                    // The inner LeerEscalar either opens cn or swaps in the transaction's
                    // connection, so the using block only has to dispose it.
                    Valor = LeerEscalar(dc);
                    if (Valor == null || Valor == DBNull.Value) Valor = ValorDefecto;
                    return Valor;
                }
            }
        }

        /// <summary>
        /// Runs a complete SQL string on a connection owned by the using block and substitutes
        /// ValorDefecto for null or DBNull.
        /// </summary>
        public object LeerEscalar(String Sql, object ValorDefecto)
        {
            object Valor;
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = Sql;
                    Valor = LeerEscalar(dc);
                    if (Valor == DBNull.Value || Valor == null) Valor = ValorDefecto;
                    return Valor;
                }
            }
        }

        /// <summary>
        /// Leaves the command's connection handling to LeerEscalar(dc) and only replaces a missing
        /// value with ValorDefecto.
        /// </summary>
        public object LeerEscalar(IDbCommand dc, object ValorDefecto)
        {
            object Valor = LeerEscalar(dc);
            if (Valor == DBNull.Value || Valor == null) Valor = ValorDefecto;
            return Valor;
        }

        /// <summary>
        /// Contains no await, so the query runs synchronously and the returned task is already
        /// complete.
        /// </summary>
        public async Task<object> LeerEscalarAsync(IDbCommand dc, object ValorDefecto)
        {
            object oRetorno = LeerEscalar(dc);
            if (oRetorno == DBNull.Value || oRetorno == null) oRetorno = ValorDefecto;
            return oRetorno;
        }

        /// <summary>
        /// Retorna y actualiza el valor de la secuencia devuelto y la incrementa en uno.
        /// No soporta transaccciones
        /// </summary>
        /// <param name="Secuencia"></param>
        /// <returns></returns>
        public long ValorSecuencia(string Secuencia)
        {
            // Uses the per-database counter table Secuencia_TH; ValorSecuenciaGlobal uses
            // SecuenciaGlobal_TH with the same logic.
            return SecuenciaTabla(Secuencia, "Secuencia_TH");
        }

        public long ValorSecuenciaGlobal(string Secuencia)
        {
            return SecuenciaTabla(Secuencia, "SecuenciaGlobal_TH");
        }
        /// <summary>
        /// Returns the next value of counter Secuencia stored in Tabla. It runs inside the caller's
        /// transaction when one is active, leaving commit or rollback to the caller; otherwise it
        /// opens and ends its own. Example: a stored 41 is updated to 42, and 42 is read back and
        /// returned. A code with no row yet is inserted with 1, and 1 is returned.
        /// </summary>
        public long SecuenciaTabla(string Secuencia, string Tabla)
        {
            object secuencia;
            // True only when no transaction was active on entry; it decides whether this method
            // commits or rolls back.
            bool bTransaccionPropia = !bTransaccionActiva;

            // The update runs first inside a transaction, so its row lock keeps other callers
            // waiting until the new value has been read. LeerEscalar and EjecutarNoQuery move
            // every statement onto the transaction's connection, so the commands get none here.
            if (bTransaccionPropia) BeginTransaction();
            try
            {
                int iFilas;
                using (IDbCommand dcActualizar = CrearCommand())
                {
                    dcActualizar.CommandText = "Update " + Tabla + " set Secuencia =Secuencia + 1 Where CodSecuencia =" + CrearParam(dcActualizar, "CodSecuencia");
                    ValorParam(dcActualizar, "CodSecuencia", Secuencia);
                    iFilas = EjecutarNoQuery(dcActualizar);
                }

                // Zero affected rows means the counter code does not exist yet, so it is created
                // starting at 1.
                if (iFilas == 0)
                {
                    using (IDbCommand dcInsertar = CrearCommand())
                    {
                        dcInsertar.CommandText = "insert into " + Tabla + " (CodSecuencia,Secuencia) values (" + CrearParam(dcInsertar, "CodSecuencia") + "," + CrearParam(dcInsertar, "Secuencia") + ")";
                        ValorParam(dcInsertar, "CodSecuencia", Secuencia);
                        ValorParam(dcInsertar, "Secuencia", 1);
                        EjecutarNoQuery(dcInsertar);
                    }
                    secuencia = 1;
                }
                else
                {
                    using (IDbCommand cmdSecuencia = CrearCommand())
                    {
                        cmdSecuencia.CommandText = "Select Secuencia from " + Tabla +
                        " Where CodSecuencia=" + CrearParam(cmdSecuencia, "CodSecuencia");
                        ValorParam(cmdSecuencia, "CodSecuencia", Secuencia);
                        secuencia = LeerEscalar(cmdSecuencia);
                    }
                }
                // The commit sits inside try, so a commit that throws also reaches the rollback in
                // catch.
                if (bTransaccionPropia) CommitTransaction();
            }
            catch
            {
                // Only a transaction opened here is rolled back; a caller's transaction is left
                // for the caller to end, and the exception is rethrown either way.
                if (bTransaccionPropia) RollbackTransaction();
                throw;
            }
            // The stored value after the update.
            return Convert.ToInt64(secuencia);
        }

        /// <summary>
        /// Entrega la secuencia de una tabla entregada por parametro. Outil para llaves secuenciales. 
        /// Ej: Item en PEDidoServicio_TDS, el cual queda con P_CodPedido + Item 
        /// No soporta transacciones
        /// </summary>
        /// <param name="Tabla"></param>
        /// <param name="ColMaestra"></param>
        /// <param name="ColSecuencia"></param>
        /// <param name="ValorMaestra"></param>
        /// <returns></returns>
        public decimal SecuenciaCodigo(String Tabla, String ColMaestra, String ColSecuencia, decimal ValorMaestra)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    // Example: ("T", "M", "Item", 5) on SqlClient runs "Select max(Item) from T
                    // where M=@Valor" with @Valor = 5.
                    dc.CommandText = "Select max(" + ColSecuencia + ") from " + Tabla + " where " + ColMaestra + "=" + CrearParam(dc, "Valor");
                    ValorParam(dc, "Valor", ValorMaestra);
                    // The unboxing cast succeeds only when the provider returns the MAX as a
                    // decimal; the default 0m keeps the empty case a decimal too.
                    decimal decValor = (decimal)LeerEscalar(dc, 0m) + 1;
                    return decValor;
                }
            }
        }

        /// <summary>
        /// Reads a counter without incrementing it; a missing row or a NULL value returns 0.
        /// </summary>
        public long SecuenciaValor(String Secuencia, String Tabla)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "SELECT Secuencia FROM " + Tabla + " WHERE CodSecuencia = " + CrearParam(dc, "CodSecuencia");
                    ValorParam(dc, "CodSecuencia", Secuencia);
                    object RetornoSecuencia = LeerEscalar(dc);
                    if (RetornoSecuencia == null || RetornoSecuencia == DBNull.Value)
                        return 0;
                    else
                        return Convert.ToInt64(RetornoSecuencia);
                }
            }
        }


        /// <summary>
        /// Inserta un valor en la secuencia de determinada tabla
        /// </summary>
        /// <param name="Secuencia">Nombre De la secuencia</param>
        /// <param name="Tabla">Nombre de la tabla en la cual esta la secuencia</param>
        /// <param name="valor">Valor a guardar en la tabla de secuencia</param>
        /// <param name="tipoInsert">Se debe definir I para hacer el insert o U para actualizar el registro</param>
        public void InsertarSecuenciaValor(String Secuencia, String Tabla, decimal valor, String tipoInsert)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    if (tipoInsert == "I")
                    {
                        dc.CommandText = "insert into " + Tabla + " (CodSecuencia,Secuencia) values (" + CrearParam(dc, "CodSecuencia") + "," + CrearParam(dc, "Secuencia") + ")";
                        ValorParam(dc, "CodSecuencia", Secuencia);
                        ValorParam(dc, "Secuencia", valor);
                        EjecutarNoQuery(dc);
                    }
                    else
                    {
                        dc.CommandText = "Update " + Tabla + " set Secuencia = " + CrearParam(dc, "Valor") + " Where CodSecuencia =" + CrearParam(dc, "CodSecuencia");
                        ValorParam(dc, "CodSecuencia", Secuencia);
                        ValorParam(dc, "Valor", valor);
                        EjecutarNoQuery(dc);
                    }
                }
            }
        }

        /// <summary>
        /// Entrega la secuencia de una tabla entregada por parametro. Outil para llaves secuenciales. 
        /// Ej: Item en PEDidoServicio_TDS, el cual queda con P_CodPedido + Item 
        /// No soporta transacciones
        /// </summary>
        /// <param name="Tabla"></param>
        /// <param name="ColMaestra"></param>
        /// <param name="ColSecuencia"></param>
        /// <param name="ValorMaestra"></param>
        /// <returns></returns>
        public decimal SecuenciaCodigo(String Tabla, String ColMaestra, String ColSecuencia, decimal ValorMaestra, string CondAdicional)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "Select max(" + ColSecuencia + ") from " + Tabla + " where " + ColMaestra + "=" + CrearParam(dc, "Valor");
                    if (CondAdicional != "") dc.CommandText = dc.CommandText + " and " + CondAdicional;
                    ValorParam(dc, "Valor", ValorMaestra);
                    decimal decValor = (decimal)LeerEscalar(dc, 0m) + 1;
                    return decValor;
                }
            }
        }

        /// <summary>
        /// Entrega la secuencia de una tabla entregada por parametro. Outil para llaves secuenciales. 
        /// Ej: Item en PEDidoServicio_TDS, el cual queda con P_CodPedido + Item 
        /// No soporta transacciones
        /// </summary>
        /// <param name="Tabla"></param>
        /// <param name="ColMaestra"></param>
        /// <param name="ColSecuencia"></param>
        /// <param name="ValorMaestra"></param>
        /// <returns></returns>
        public decimal SecuenciaCodigo(String Tabla, String ColMaestra, String ColSecuencia, String ValorMaestra)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "Select max(" + ColSecuencia + ") from " + Tabla + " where " + ColMaestra + "=" + CrearParam(dc, "Valor");
                    ValorParam(dc, "Valor", ValorMaestra);
                    decimal decValor = (decimal)LeerEscalar(dc, 0m) + 1;
                    return decValor;
                }
            }
        }

        /// <summary>
        /// MAX(ColPK) + 1 over the whole table; an empty table gives 1.
        /// </summary>
        public decimal SecuenciaCodigo(String Tabla, String ColPK)
        {
            decimal decValor;
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "Select max(" + ColPK + ") from " + Tabla;
                    decValor = (decimal)LeerEscalar(dc, 0m) + 1;
                }
            }
            return decValor;
        }

        /// <summary>
        /// Reads Configuracion_TH by numeric code. The value is cast to string, so the column must
        /// come back as text, and a missing row or NULL gives ValorDefecto.
        /// </summary>
        public String LeerConfiguracion(int CodConfiguracion, String ValorDefecto)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "Select Configuracion From Configuracion_TH WHERE CodConfiguracion=" + CrearParam(dc, "CodConfiguracion");
                    ValorParam(dc, "CodConfiguracion", CodConfiguracion);
                    string sValor = (string)LeerEscalar(dc, ValorDefecto);
                    return sValor;
                }
            }
        }

        /// <summary>
        /// The context is built from this Motor; EF turns the comparison into SQL. A missing row or
        /// a null CONFIGURACION both fall back to valorDefecto.
        /// </summary>
        public string LeerConfiguracionEF(decimal codConfiguracion, string valorDefecto)
        {
            using (Contexto.HGContexto objContext = new Contexto.HGContexto(this))
            {
                var res = objContext.Configuracion_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion);
                return res?.CONFIGURACION ?? valorDefecto;
            }
        }

        /// <summary>
        /// Same lookup against CONFIGURACION2_TH with a string code, whose value is bound when the
        /// parameter is created.
        /// </summary>
        public String LeerConfiguracion2(String codConfiguracion, string valorDefecto)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "SELECT CONFIGURACION FROM CONFIGURACION2_TH WHERE CODCONFIGURACION = " + CrearParam(dc, "codConfiguracion", codConfiguracion);
                    string valor = (string)LeerEscalar(dc, valorDefecto);
                    return valor;
                }
            }
        }

        /// <summary>
        /// Reads the Configuracion2_MFM entity set with the same fallback rules as
        /// LeerConfiguracion2EF.
        /// </summary>
        public string LeerConfiguracion2Galbedex(String codConfiguracion, string valorDefecto)
        {
            using (Contexto.HGContexto objContext = new Contexto.HGContexto(this))
            {
                var res = objContext.Configuracion2_MFM.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion);
                return res?.CONFIGURACION ?? valorDefecto;
            }
        }

        /// <summary>
        /// Entity Framework counterpart of LeerConfiguracion2, reading the Configuracion2_MH entity
        /// set.
        /// </summary>
        public String LeerConfiguracion2EF(String codConfiguracion, string valorDefecto)
        {
            using (Contexto.HGContexto objContext = new Contexto.HGContexto(this))
            {
                var res = objContext.Configuracion2_MH.FirstOrDefault(x => x.CODCONFIGURACION == codConfiguracion);
                return res?.CONFIGURACION ?? valorDefecto;
            }
        }

        /// <summary>
        /// Contains no await, so it performs the same synchronous lookup as LeerConfiguracion and
        /// returns a completed task.
        /// </summary>
        public async Task<String> LeerConfiguracionAsync(int CodConfiguracion, String ValorDefecto)
        {
            using (IDbConnection cnBD = CrearConnection())
            {
                using (IDbCommand dcSelValor = CrearCommand(cnBD))
                {
                    dcSelValor.CommandText = "Select Configuracion From Configuracion_TH WHERE CodConfiguracion=" + CrearParam(dcSelValor, "CodConfiguracion");
                    ValorParam(dcSelValor, "CodConfiguracion", CodConfiguracion);
                    string sValor = (string)LeerEscalar(dcSelValor, ValorDefecto);
                    return sValor;
                }
            }
        }
        /// <summary>
        /// Reads the VALOR column of CONFIGURACION_TAH by CODIGO, falling back to ValorDefecto when
        /// the row is missing or the value is NULL.
        /// </summary>
        public String LeerConfiguracionPrincipal(int CodConfiguracion, String ValorDefecto)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "Select VALOR From CONFIGURACION_TAH WHERE CODIGO=" + CrearParam(dc, "CodConfiguracion");
                    ValorParam(dc, "CodConfiguracion", CodConfiguracion);
                    string sValor = (string)LeerEscalar(dc, ValorDefecto);
                    return sValor;
                }
            }
        }

        /// <summary>
        /// Translates one input code to its output code within an alias group in ALIASNUMERODET_TH;
        /// with no match, ValorDefecto is returned.
        /// </summary>
        public String LeerAliasNumero(String CodAliasNumero, String CodEntrada, String ValorDefecto)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "SELECT CODSALIDA" +
                        " FROM ALIASNUMERODET_TH" +
                        " WHERE CODALIASNUMERO = " + CrearParam(dc, "CodAliasNumero") +
                        " AND CODENTRADA= " + CrearParam(dc, "CodEntrada");
                    ValorParam(dc, "CodAliasNumero", CodAliasNumero);
                    ValorParam(dc, "CodEntrada", CodEntrada);
                    string sValor = (string)LeerEscalar(dc, ValorDefecto);
                    return sValor;
                }
            }
        }

        /// <summary>
        /// Entity Framework counterpart; a missing row or a null CODSALIDA both give valorDefecto.
        /// </summary>
        public string LeerAliasNumeroEF(string codAliasNumero, string codEntrada, string valorDefecto)
        {
            using (Contexto.HGContexto objContext = new Contexto.HGContexto(this))
            {
                var res = objContext.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
                return res?.CODSALIDA ?? valorDefecto;
            }
        }

        /// <summary>
        /// Loads every CODENTRADA to CODSALIDA pair of the alias group. It opens the connection and
        /// reads directly, so it neither logs nor joins the active transaction. GetString needs
        /// non-null text in both columns, and a repeated CODENTRADA makes Add throw.
        /// </summary>
        public Dictionary<string, string> LeerAliasNumero(String codAliasNumero)
        {
            Dictionary<string, string> diccionario = new Dictionary<string, string>();
            using (IDbConnection cn = CrearConnection())
            {
                cn.Open();
                using (IDbCommand cmdLeerEquivalencias = CrearCommand(cn))
                {
                    cmdLeerEquivalencias.CommandText = "SELECT CODENTRADA, CODSALIDA" +
                        " FROM ALIASNUMERODET_TH" +
                        " WHERE CODALIASNUMERO = " + CrearParam(cmdLeerEquivalencias, "codAliasNumero", codAliasNumero);

                    using (IDataReader lectura = cmdLeerEquivalencias.ExecuteReader())
                    {
                        while (lectura.Read()) diccionario.Add(lectura.GetString(0), lectura.GetString(1));
                    }
                }
            }
            return diccionario;
        }

        /// <summary>
        /// Same map built through Entity Framework from AliasNumeroDet_MH; a repeated CODENTRADA
        /// also makes Add throw.
        /// </summary>
        public Dictionary<string, string> LeerAliasNumeroEF(string codAliasNumero)
        {
            using (Contexto.HGContexto objContext = new Contexto.HGContexto(this))
            {
                var res = objContext.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
                Dictionary<string, string> dicRet = new Dictionary<string, string>();
                foreach (var re in res ?? new List<Humano.PP.Modelo.AliasNumeroDet_MH>())
                    dicRet.Add(re.CODENTRADA, re.CODSALIDA);
                return dicRet;
            }
        }

        /// <summary>
        /// Same map read from the AliasNumeroDet_TFM entity set.
        /// </summary>
        public Dictionary<string, string> LeerAliasNumeroGALBEDEX(string codAliasNumero)
        {
            using (Contexto.HGContexto objContext = new Contexto.HGContexto(this))
            {
                var res = objContext.AliasNumeroDet_TFM.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
                Dictionary<string, string> dicRet = new Dictionary<string, string>();
                foreach (var re in res ?? new List<Humano.HG.Modelo.ALIASNUMERODET_TFM>())
                    dicRet.Add(re.CODENTRADA, re.CODSALIDA);
                return dicRet;
            }
        }

        /// <summary>
        /// Reads ETIQUETA_TH by code, falling back to valorDefecto when the row is missing or the
        /// value is NULL.
        /// </summary>
        public string LeerEtiqueta(string codEtiqueta, string valorDefecto)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "SELECT ETIQUETA FROM ETIQUETA_TH WHERE CODETIQUETA = " + CrearParam(dc, "codEtiqueta", codEtiqueta);
                    string sValor = (string)LeerEscalar(dc, valorDefecto);
                    return sValor;
                }
            }
        }

        /// <summary>
        /// A null entidad is sent as an empty string. A missing row yields "", which is false; only
        /// "S" or "s" returns true.
        /// </summary>
        public bool PermisoEliminar(String entidad)
        {
            using (IDbConnection cn = CrearConnection())
            {
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "SELECT TIENEPERMISO FROM PERMISOELIMINARCONCEPTO_TH WHERE CODCONEXION = " + CrearParam(dc, "codConexion", entidad ?? string.Empty);
                    string sValor = (string)LeerEscalar(dc, string.Empty);
                    return sValor.ToUpper().Equals("S");
                }
            }
        }

        /// <summary>
        /// Loads every row of CONCEPTO_TCL with its text upper-cased; FiltrarConceptos returns the
        /// text as stored.
        /// </summary>
        public List<ConceptoTpeModel> LeerConceptos()
        {
            List<ConceptoTpeModel> conceptos = new List<ConceptoTpeModel>();
            using (IDbConnection cn = CrearConnection())
            {
                cn.Open();
                using (IDbCommand dc = CrearCommand(cn))
                {
                    dc.CommandText = "SELECT CODCONCEPTO, CONCEPTO, TIPOCONCEPTO FROM CONCEPTO_TCL";
                    using (IDataReader reader = dc.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ConceptoTpeModel concepto = new ConceptoTpeModel
                            {
                                CodConcepto = reader["CODCONCEPTO"].ToString(),
                                Concepto = reader["CONCEPTO"].ToString().ToUpper(),
                                TipoConcepto = reader["TIPOCONCEPTO"].ToString()
                            };
                            conceptos.Add(concepto);
                        }
                    }
                }
            }
            return conceptos;
        }
        public List<ConceptoTpeModel> FiltrarConceptos(List<string> conceptos)
        {
            List<ConceptoTpeModel> conceptif = new List<ConceptoTpeModel>();
            using (IDbConnection cn = CrearConnection())
            {
                cn.Open();
                using (IDbCommand dc = CrearCommand(cn))
                {
                    // string.Join enumerates the lazy Select at once, so every parameter is added
                    // to dc before CommandText is assigned.
                    string parametroConceptos = string.Join(",", conceptos.Select((c, i) => CrearParam(dc, "concepto" + i, (c ?? string.Empty).ToUpper())));
                    dc.CommandText = "SELECT CODCONCEPTO, CONCEPTO, TIPOCONCEPTO FROM CONCEPTO_TCL WHERE UPPER(CONCEPTO) IN (" + parametroConceptos + ")";
                    using (IDataReader reader = dc.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ConceptoTpeModel concepto = new ConceptoTpeModel
                            {
                                CodConcepto = reader["CODCONCEPTO"].ToString(),
                                Concepto = reader["CONCEPTO"].ToString(),
                                TipoConcepto = reader["TIPOCONCEPTO"].ToString()
                            };
                            conceptif.Add(concepto);
                        }
                    }
                }
            }
            return conceptif;
        }

        /// <summary>
        /// With a blank valorDefecto, a missing message becomes "Configurar mensaje " plus the
        /// code. Example: code "M1" with no row returns "Configurar mensaje M1".
        /// </summary>
        public string LeerMensaje(string codMensaje, string valorDefecto = "")
        {
            IDbConnection cn = CrearConnection();
            IDbCommand dc = CrearCommand(cn);
            dc.CommandText = "SELECT MENSAJE FROM MENSAJE_TH WHERE CODMENSAJE = " + CrearParam(dc, "codMensaje", codMensaje);
            string valor = (string)LeerEscalar(dc, string.IsNullOrWhiteSpace(valorDefecto) ? "Configurar mensaje " + codMensaje : valorDefecto);
            dc.Dispose();
            cn.Close();
            return valor;
        }

        /// <summary>
        /// Same rule as LeerMensaje, reading the MENSAJE_TPE table.
        /// </summary>
        public string LeerMensajePrestacion(string codMensaje, string valorDefecto = "")
        {
            IDbConnection cn = CrearConnection();
            IDbCommand dc = CrearCommand(cn);
            dc.CommandText = "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + CrearParam(dc, "codMensaje", codMensaje);
            string valor = (string)LeerEscalar(dc, string.IsNullOrWhiteSpace(valorDefecto) ? "Configurar mensaje " + codMensaje : valorDefecto);
            dc.Dispose();
            cn.Close();
            return valor;
        }

        /// <summary>
        /// True when the table holds at least 200 rows, meaning a capped filter load may have cut
        /// off results.
        /// </summary>
        public bool TopeRegistros(DataTable Tabla)
        {
            return (Tabla.Rows.Count >= int.Parse(MaxRegsFiltro));
        }

        /// <summary>
        /// Same test against a caller-chosen cap, for example the one passed to CargarDatos(Tabla,
        /// Comando, Max).
        /// </summary>
        public bool TopeRegistros(DataTable Tabla, int Max)
        {
            return (Tabla.Rows.Count >= Max);
        }

        public bool MaxRegistros(DataTable Tabla, int Max)
        {
            return (Tabla.Rows.Count >= Max);
        }

        /// <summary>
        /// Applies the default cap of 200 rows.
        /// </summary>
        public void TopeFiltro(IDbCommand dc)
        {
            TopeFiltro(dc, int.Parse(MaxRegsFiltro));
        }

        /// <summary>
        /// Oracle-type databases get the query wrapped in a RowNum subquery. Others get " Top N "
        /// inserted after the first SELECT, or after SELECT DISTINCT when that appears. Positions
        /// are found in an upper-cased copy, so the match ignores case. Example: "select a from t"
        /// with 200 becomes "select  Top 200 a from t".
        /// </summary>
        public void TopeFiltro(IDbCommand dc, int Max)
        {
            int Posicion;
            string CommandText = dc.CommandText.ToUpper();

            switch (Certificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    // Example: "select a from t" becomes "Select * from (select a from t) where
                    // RowNum<= 200".
                    dc.CommandText = "Select * from (" + dc.CommandText + ") where RowNum<= " + Max;
                    return;
            }
            if (CommandText.Contains("SELECT DISTINCT"))
            {
                Posicion = CommandText.IndexOf("SELECT DISTINCT");
                // "SELECT DISTINCT" is 15 characters long, so TOP lands right after DISTINCT; in
                // the plain case, 7 skips "SELECT" and the space after it.
                Posicion += 15;
            }
            else
            {
                Posicion = CommandText.IndexOf("SELECT");
                Posicion += 7;
            }
            dc.CommandText = dc.CommandText.Substring(0, Posicion) + " Top " + Max + " " + dc.CommandText.Substring(Posicion);
        }

        /// <summary>
        /// Reads the connection settings from appSettings and decrypts the database key. With
        /// MultiConexion set to "S", it swaps in the entity's own connection data from
        /// Seguridad.Conexion. It then validates the user and key. It returns null on any
        /// validation error, a failed lookup or any exception; exceptions are only written to the
        /// log. On success, the validated Usuario is stored in the certificate and also returned
        /// through the ref parameter.
        /// </summary>
        public static Motor CrearMotor(string Entidad, ref string Usuario, string Clave, string Host)
        {
            #region ParaMigrarAContexto
            string sClave;
            string sUsuario;
            string sCadConexion;
            string sMultiConexion;
            string sSeguridadIntegrada;
            int iTipoBD;
            int iProveedorBD;
            string Error;
            bool bCambioClave = false;
            Motor oMotor = null;

            // The same system key decrypts both the key from appSettings and the key returned for
            // a multi-connection entity.
            string sClaveSistema = "CLAVE_SISTEMA_PLACEHOLDER";
            try
            {
                sClave = SeguridadBD.Desencriptar(ConfigurationManager.AppSettings["ClaveBD"], sClaveSistema);
                sUsuario = ConfigurationManager.AppSettings["UsuarioBD"];
                sCadConexion = ConfigurationManager.AppSettings["CadenaConexion"];
                sMultiConexion = ConfigurationManager.AppSettings["MultiConexion"];
                sSeguridadIntegrada = ConfigurationManager.AppSettings["SeguridadIntegrada"];
                // int.Parse throws when TipoBD or ProveedorBD is missing or not numeric; the catch
                // below turns that into a null result.
                iTipoBD = int.Parse(ConfigurationManager.AppSettings["TipoBD"]);
                iProveedorBD = int.Parse(ConfigurationManager.AppSettings["ProveedorBD"]);
                Certificado oCertificado = new Certificado(sUsuario, sClave, sCadConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, Entidad,
                    Host, sSeguridadIntegrada, string.Empty, string.Empty, 1);
                oMotor = new Motor(oCertificado);
                if (sMultiConexion == "S")
                {
                    // Seguridad.Conexion fills the connection string, user, key, database type and
                    // provider through ref arguments; a non-empty return means the entity could
                    // not be resolved, and the method returns null.
                    Error = oMotor.Seguridad.Conexion(Entidad, ref sCadConexion, ref sUsuario, ref sClave, ref iTipoBD, ref iProveedorBD);

                    if (Error == "")
                    {
                        sClave = SeguridadBD.Desencriptar(sClave, sClaveSistema);
                        oCertificado.Reconfigurar(sUsuario, sClave, sCadConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, 1);
                        // The certificate object is reused after Reconfigurar, and a new Motor is
                        // built so Sql, Auditoria and Seguridad are recreated against the entity's
                        // connection.
                        oMotor = new Motor(oCertificado);
                    }
                    else
                        return null;
                }

                // Both checks run and their error texts are joined, so a failure in either one
                // makes the result null.
                Error = oMotor.Seguridad.ValidaUsuario(ref Usuario, Clave, ref bCambioClave);
                Error += oMotor.Seguridad.ValidaClave(ref Usuario, Clave);
                if (Error != "")
                    oMotor = null;
                else
                    oMotor.Certificado.Usuario = Usuario;
            }
            catch (Exception ex)
            {
                log4net.ILog oLog = log4net.LogManager.GetLogger("EvbeLio");
                if (oLog.IsErrorEnabled)
                    oLog.Error(ex.ToString());
                oMotor = null;
            }
            return oMotor;
            #endregion
        }
    }
}
