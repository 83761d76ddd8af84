/*
 * Reads and writes RENDICIONCUENTAS_TSS rows and their child rows in RENDICIONCUENTASSOP_TSS
 * through the Motor engine inherited from BaseBD. The constructor builds fixed parameterized SQL
 * for the main table on one shared connection, while the support-row methods rebuild their SQL on
 * each call. Every operation that runs SQL first calls Motor.Seguridad.Permiso with a table name
 * and an operation letter (I, U, S or D); all of them except CargarSoportes then record a trail
 * through Motor.Auditoria.Pista. Selected rows go into the shared dsPrincipal dataset, so the
 * tables read through DataSource and DataSourceSoporte hold rows only after Seleccionar or
 * CargarSoportes has loaded them.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace EvbeLio.SO.BD
{
    public class RendicionCuentasBD : BaseBD
    {
        /// <summary>
        /// Holds the tables for both selects; Seleccionar fills RENDICIONCUENTAS_TSS and
        /// CargarSoportes fills RENDICIONCUENTASSOP_TSS in this same dataset.
        /// </summary>
        private RendicionCuentasDs dsPrincipal;
        private IDbCommand dcIns;
        /// <summary>
        /// Has no fixed SQL: InsertarSoporte and EliminarSoporte each replace its text and
        /// parameters on every call.
        /// </summary>
        private IDbCommand dcInsDatos;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Despite its name, this is the support-row select that CargarSoportes rewrites on each
        /// call.
        /// </summary>
        private IDbCommand dcSelFechas;
        private IDbCommand dcSelCC;
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosFecha;
        private IDbDataAdapter daDatosCC;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daSelGeneral;
        /// <summary>
        /// Public and not assigned in this class, so a caller must set it before DataSourceFiltro
        /// reads its Filtro table.
        /// </summary>
        public DataSet dsFiltro;

        public RendicionCuentasBD(Motor MotorBD)
            : base(MotorBD)
        {

            dsPrincipal = new RendicionCuentasDs();
            // All commands below are bound to this one connection, and CargarFiltro also creates
            // its command on it.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);
            // Each adapter wraps a command object rather than a copy of its text, so rewriting
            // dcSelFechas later changes what daDatosFecha fills.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            // Parameters are declared here without values; the CRUD methods only assign values via
            // ValorParam, so the commands can be reused across calls. The insert writes CODEMPRESA
            // but the update never sets it, so a row's company code is fixed at insert time;
            // update, delete and select all match on CODRENDICION.
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            #region Ins, Upd, Del y Sel
            // Ins Linea
            dcIns.CommandText = "Insert into RENDICIONCUENTAS_TSS(CODRENDICION, TIPO, FECHA," +
                                "SITIO, ACCION, TIPOAUDITORIA, ENTIDAD, CODEMPRESA) " +
                                "values(" + Motor.CrearParam(dcIns, "CODRENDICION") + "," +
                                                    Motor.CrearParam(dcIns, "TIPO") + "," +
                                                    Motor.CrearParam(dcIns, "FECHA") + "," +
                                                    Motor.CrearParam(dcIns, "SITIO") + "," +
                                                    Motor.CrearParam(dcIns, "ACCION") + "," +
                                                    Motor.CrearParam(dcIns, "TIPOAUDITORIA") + "," +
                                                    Motor.CrearParam(dcIns, "ENTIDAD") + "," +
                                                    Motor.CrearParam(dcIns, "CODEMPRESA") + ")";
            // Upd
            dcUpd.CommandText = "Update RENDICIONCUENTAS_TSS set TIPO=" + Motor.CrearParam(dcUpd, "TIPO") + ", " +
                                                            "FECHA=" + Motor.CrearParam(dcUpd, "FECHA") + ", " +
                                                            "SITIO=" + Motor.CrearParam(dcUpd, "SITIO") + ", " +
                                                            "ACCION=" + Motor.CrearParam(dcUpd, "ACCION") + ", " +
                                                            "TIPOAUDITORIA=" + Motor.CrearParam(dcUpd, "TIPOAUDITORIA") + ", " +
                                                            "ENTIDAD=" + Motor.CrearParam(dcUpd, "ENTIDAD") + " " +
                                                            "where CODRENDICION=" + Motor.CrearParam(dcUpd, "CODRENDICION");
            // Del
            dcDel.CommandText = "Delete from RENDICIONCUENTAS_TSS " +
                                " where CODRENDICION=" + Motor.CrearParam(dcDel, "CODRENDICION");
            // Sel
            dcSel.CommandText = "Select CODRENDICION, TIPO, FECHA," +
                                "SITIO, ACCION, TIPOAUDITORIA, ENTIDAD " +
                                " from RENDICIONCUENTAS_TSS " +
                                " where CODRENDICION=" + Motor.CrearParam(dcSel, "CODRENDICION");
            #endregion

        }


        /// <summary>
        /// Disposes the connection, the dataset and the listed commands only when disposing is
        /// true; the references are cleared in both cases before BaseBD disposes its own state.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsPrincipal.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            cnBD = null;
            dsPrincipal = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;
            base.Dispose(disposing);
        }

        #region Soporte
        /// <summary>
        /// Binds the values directly while building the SQL, instead of relying on parameters
        /// declared in the constructor.
        /// </summary>
        public void InsertarSoporte(object oCodRendicionSoporte, object oCodRendicion, object oSoporte, object oTipoSoporte)
        {
            Motor.Seguridad.Permiso("RENDICIONCUENTASSOP_TSS ", "I");

            // Clearing is required because dcInsDatos is shared with EliminarSoporte, and
            // parameters left over from an earlier call would otherwise stay on the command.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO RENDICIONCUENTASSOP_TSS (CODRENDICIONSOPORTE, CODRENDICION, SOPORTE, TIPOSOPORTE) " +
                                        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODRENDICIONSOPORTE", oCodRendicionSoporte) + ", " +
                                                Motor.CrearParam(dcInsDatos, "CODRENDICION", oCodRendicion) + ", " +
                                                Motor.CrearParam(dcInsDatos, "SOPORTE", oSoporte) + ", " +
                                                Motor.CrearParam(dcInsDatos, "TIPOSOPORTE", oTipoSoporte) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);

            // Built only after the insert has run, so a null argument throws here with the row
            // already written and no trail recorded.
            String vPista = String.Format("CODRENDICIONSOPORTE=={0},CODRENDICION={1},SOPORTE={2},TIPOSOPORTE={3}", oCodRendicionSoporte.ToString(), oCodRendicion.ToString(), oSoporte.ToString(), oTipoSoporte.ToString());
            Motor.Auditoria.Pista("SO", "RENDICIONCUENTASSOP_TSS ", "I", vPista);

        }
        #endregion

        public void Insertar(object CodRendicion, object Tipo, object Fecha,
                            object Sitio, object Accion, object TipoAuditoria,
                            object Entidad, object CodEmpresa)
        {

            // The trail is built before the permission check and the execution, so a null argument
            // throws before anything is written; CodEmpresa is not part of the trail.
            String vPista = " CodRendicion=" + CodRendicion.ToString() +
                            " Tipo=" + Tipo.ToString() +
                            " Fecha=" + Fecha.ToString() +
                            " Sitio=" + Sitio.ToString() +
                            " Accion=" + Accion.ToString() +
                            " TipoAuditoria=" + TipoAuditoria.ToString() +
                            " Entidad=" + Entidad.ToString();

            Motor.Seguridad.Permiso("RENDICIONCUENTAS_TSS", "I");

            // Overwrites values on the parameters created in the constructor, so each call fully
            // replaces the previous call's values.
            Motor.ValorParam(dcIns, "CodRendicion", CodRendicion);
            Motor.ValorParam(dcIns, "Tipo", Tipo);
            Motor.ValorParam(dcIns, "Fecha", Fecha);
            Motor.ValorParam(dcIns, "Sitio", Sitio);
            Motor.ValorParam(dcIns, "Accion", Accion);
            Motor.ValorParam(dcIns, "TipoAuditoria", TipoAuditoria);
            Motor.ValorParam(dcIns, "Entidad", Entidad);
            Motor.ValorParam(dcIns, "CodEmpresa", CodEmpresa);
            Motor.EjecutarNoQuery(dcIns);

            Motor.Auditoria.Pista("SO", "RENDICIONCUENTAS_TSS", "I", vPista);

        }

        /// <summary>
        /// CodRendicion only locates the row through the where clause; the other six values replace
        /// its columns, and CODEMPRESA stays unchanged.
        /// </summary>
        public void Actualizar(object CodRendicion, object Tipo, object Fecha,
                               object Sitio, object Accion, object TipoAuditoria,
                               object Entidad)
        {

            String vPista = " CodRendicion=" + CodRendicion.ToString() +
                            " Tipo=" + Tipo.ToString() +
                            " Fecha=" + Fecha.ToString() +
                            " Sitio=" + Sitio.ToString() +
                            " Accion=" + Accion.ToString() +
                            " TipoAuditoria=" + TipoAuditoria.ToString() +
                            " Entidad=" + Entidad.ToString();

            Motor.Seguridad.Permiso("RENDICIONCUENTAS_TSS", "U");

            Motor.ValorParam(dcUpd, "CodRendicion", CodRendicion);
            Motor.ValorParam(dcUpd, "Tipo", Tipo);
            Motor.ValorParam(dcUpd, "Fecha", Fecha);
            Motor.ValorParam(dcUpd, "Sitio", Sitio);
            Motor.ValorParam(dcUpd, "Accion", Accion);
            Motor.ValorParam(dcUpd, "TipoAuditoria", TipoAuditoria);
            Motor.ValorParam(dcUpd, "Entidad", Entidad);
            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("SO", "RENDICIONCUENTAS_TSS", "U", vPista);

        }

        /// <summary>
        /// Loads the row whose CODRENDICION matches into dsPrincipal's RENDICIONCUENTAS_TSS table
        /// through daDatos, which wraps dcSel.
        /// </summary>
        public void Seleccionar(decimal CodRendicion)
        {
            String vPista = " CodRendicion=" + CodRendicion.ToString();

            Motor.Seguridad.Permiso("RENDICIONCUENTAS_TSS", "S");

            Motor.ValorParam(dcSel, "CodRendicion", CodRendicion);
            Motor.CargarDatos(dsPrincipal, daDatos, "RENDICIONCUENTAS_TSS");

            Motor.Auditoria.Pista("SO", "RENDICIONCUENTAS_TSS", "S", vPista);
        }

        /// <summary>
        /// Deletes only the RENDICIONCUENTAS_TSS row; this method runs no statement against
        /// RENDICIONCUENTASSOP_TSS.
        /// </summary>
        public void Borrar(decimal CodRendicion)
        {

            String vPista = " CodRendicion=" + CodRendicion.ToString();

            Motor.Seguridad.Permiso("RENDICIONCUENTAS_TSS", "D");
            Motor.ValorParam(dcDel, "CodRendicion", CodRendicion);
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("SO", "RENDICIONCUENTAS_TSS", "D", vPista);

        }//Fin de Borrar

        /// <summary>
        /// Returns a new command whose text holds only conditions that each begin with " AND ", so
        /// the caller must put a select and a where clause in front of it. For example, Tipo "3",
        /// Accion "" and CodEmpresa "1" yield " AND TIPOID = p1 AND CodEmpresa = p2", where p1 and
        /// p2 are the created parameters.
        /// </summary>
        public IDbCommand CargarFiltro(object Tipo, object Accion, object CodEmpresa)
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            {
                // An argument whose ToString is empty adds no condition; a null argument throws
                // instead.
                if (Tipo.ToString() != "")
                    dcFiltro.CommandText += " AND TIPOID = " + Motor.CrearParam(dcFiltro, "TIPO", Tipo.ToString());

                // DividirParaLike returns the ACCION condition and may add its own parameters to
                // dcFiltro.
                if (Accion.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(Accion.ToString(), "ACCION", dcFiltro);

                if (CodEmpresa.ToString() != "")
                    dcFiltro.CommandText += " AND CodEmpresa = " + Motor.CrearParam(dcFiltro, "CodEmpresa", CodEmpresa.ToString());

                return dcFiltro;
            }
        }

        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }

        public DataTable DataSource { get { return dsPrincipal.Tables["RENDICIONCUENTAS_TSS"]; } }

        /// <summary>
        /// Rebuilds the select text and parameter on each call; daDatosFecha uses the same command
        /// object, so it runs the new text. No trail is recorded for this read.
        /// </summary>
        public void CargarSoportes(string oCodRendicion)
        {
            Motor.Seguridad.Permiso("RENDICIONCUENTASSOP_TSS", "S");

            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = "SELECT CODRENDICIONSOPORTE, SOPORTE, TIPOSOPORTE  from  RENDICIONCUENTASSOP_TSS  t1  \r\n" +
                "                where CODRENDICION = " + Motor.CrearParam(dcSelFechas, "CODRENDICION", oCodRendicion);

            Motor.CargarDatos(dsPrincipal, daDatosFecha, "RENDICIONCUENTASSOP_TSS");
        }

        public DataTable DataSourceSoporte { get { return dsPrincipal.Tables["RENDICIONCUENTASSOP_TSS"]; } }

        /// <summary>
        /// Deletes one support row by CODRENDICIONSOPORTE, reusing dcInsDatos after clearing its
        /// parameters, and records the trail only after the delete has run.
        /// </summary>
        public void EliminarSoporte(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("RENDICIONCUENTASSOP_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM RENDICIONCUENTASSOP_TSS " +
                                        " WHERE CODRENDICIONSOPORTE = " +
                                        Motor.CrearParam(dcInsDatos, "CODRENDICIONSOPORTE", oCodRegistro);

            Motor.EjecutarNoQuery(dcInsDatos);
            String vPista = String.Format("CODRENDICIONSOPORTE={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "RENDICIONCUENTASSOP_TSS ", "D", vPista);
        }
    }
}
