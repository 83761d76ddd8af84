/*
 * Reads and writes alert definitions (Alerta_TH), connection subscriptions to those alerts
 * (AlertaSuscripcion_TH), alert occurrences (AlertaOcurrencia_TH) and periodicity rows
 * (Periodicidad_TH) through the Motor helper inherited from BaseBD. The constructor creates one
 * shared connection and builds the SQL of a set of reusable commands once. Most public methods
 * bind values by name with Motor.ValorParam, run the command through Motor, and then write an
 * audit trail entry. Most of them check a permission first, while other methods build a throwaway
 * command inside a using block on each call. Select methods fill tables of one shared AlertaDs
 * dataset, and callers read them back through the DataSource properties, so a load method must run
 * before its matching property is read.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Data access object built on BaseBD, which supplies this.Motor and the base Dispose that this
    /// class chains to.
    /// </summary>
    public class AlertaBD : BaseBD
    {
        /// <summary>
        /// Single connection shared by every prepared command and by most per-call commands;
        /// InfoConexion and ExisteAlertaOcurrencia create their own connection instead, and
        /// ObtenerDatosPeriodicidad opens and closes this one explicitly.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Typed dataset that the select methods load into; the DataSource properties look its
        /// tables up by name, so the table names passed to CargarDatos and those properties must
        /// refer to the same tables.
        /// </summary>
        private AlertaDs dsAlerta;

        #region Comandos

        /// <summary>
        /// Prepared insert into AlertaSuscripcion_TH; its SQL is set once in the constructor and
        /// only parameter values change per call.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcInsOcurrencia;
        private IDbCommand dcUpd;
        /// <summary>
        /// Prepared update of FechaEjecucionAutomatica only, keyed by the CodConexion and CodAlerta
        /// pair.
        /// </summary>
        private IDbCommand dcUpdFechaEjecucion;
        /// <summary>
        /// Created in the constructor, but its SQL text is assigned again on every call of
        /// ActualizarFechaEjecucionPeriodicidad.
        /// </summary>
        private IDbCommand dcUpdFechaEjecucionPeriodicidad;
        private IDbCommand dcDel;
        private IDbCommand dcDelOcurrencia;
        /// <summary>
        /// Prepared subscription select; daDatos wraps it, so values bound here decide which rows
        /// Seleccionar loads.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        private IDbCommand dcSelAlertaOcurrencia;
        /// <summary>
        /// Prepared "due subscriptions" query used by CargarDatosAlerta; CargarAlertaManual
        /// declares a local of the same name and leaves this field untouched.
        /// </summary>
        private IDbCommand dcSelAlertaSuscripcionxfecha;
        private IDbCommand dcInsAlerta;
        private IDbCommand dcUpdAlerta;
        private IDbCommand dcSelAlerta;
        /// <summary>
        /// Adapter over dcSelAlerta, so the CodAlerta bound on that command before loading decides
        /// the rows Seleccionaralerta brings in.
        /// </summary>
        private IDbDataAdapter daDatosAlerta;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds every prepared command on the shared connection without opening it; each
        /// placeholder text returned by CrearParam is spliced into the SQL, and later ValorParam
        /// calls fill the parameter of the same name.
        /// </summary>
        public AlertaBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = this.Motor.CrearConnection();
            dsAlerta = new AlertaDs();
            dcIns = this.Motor.CrearCommand(cnBD);
            dcInsOcurrencia = this.Motor.CrearCommand(cnBD);
            dcUpd = this.Motor.CrearCommand(cnBD);
            dcUpdFechaEjecucion = this.Motor.CrearCommand(cnBD);
            dcUpdFechaEjecucionPeriodicidad = this.Motor.CrearCommand(cnBD);
            dcDel = this.Motor.CrearCommand(cnBD);
            dcDelOcurrencia = this.Motor.CrearCommand(cnBD);
            dcSel = this.Motor.CrearCommand(cnBD);
            dcSelAlertaOcurrencia = this.Motor.CrearCommand(cnBD);
            dcSelAlertaSuscripcionxfecha = this.Motor.CrearCommand(cnBD);
            // The adapter is created from dcSel before dcSel's SQL is assigned further down, so it
            // depends on keeping the command itself rather than a copy of its text.
            daDatos = this.Motor.CrearDataAdapter(dcSel);
            dcInsAlerta = this.Motor.CrearCommand(cnBD);
            dcUpdAlerta = this.Motor.CrearCommand(cnBD);
            dcSelAlerta = this.Motor.CrearCommand(cnBD);
            daDatosAlerta = this.Motor.CrearDataAdapter(dcSelAlerta);

            // Eight columns and eight parameters; the names used here must match the ones
            // Insertaralerta binds, or that binding will not reach this command.
            dcInsAlerta.CommandText = "Insert into Alerta_TH (CodAlerta, Alerta, CodModulo, Mensaje, ColumnaSeleccion,CuerpoSql,Activo,CodAlertaNivel)"
                                + " values("
                                + this.Motor.CrearParam(dcInsAlerta, "CodAlerta") + ","
                                + this.Motor.CrearParam(dcInsAlerta, "Alerta") + ","
                                + this.Motor.CrearParam(dcInsAlerta, "CodModulo") + ","
                                + this.Motor.CrearParam(dcInsAlerta, "Mensaje") + ","
                                + this.Motor.CrearParam(dcInsAlerta, "ColumnaSeleccion") + ","
                                + this.Motor.CrearParam(dcInsAlerta, "CuerpoSql") + ","
                                + this.Motor.CrearParam(dcInsAlerta, "Activo") + ","
                                + this.Motor.CrearParam(dcInsAlerta, "CodAlertaNivel") + ")";
            // CodAlerta is only used in the WHERE clause, so this statement can change every
            // column of an alert except its key.
            dcUpdAlerta.CommandText = "Update Alerta_TH set"
                                + " Alerta=" + this.Motor.CrearParam(dcUpdAlerta, "Alerta")
                                + ",CodModulo=" + this.Motor.CrearParam(dcUpdAlerta, "CodModulo")
                                + ",Mensaje=" + this.Motor.CrearParam(dcUpdAlerta, "Mensaje")
                                + ",ColumnaSeleccion=" + this.Motor.CrearParam(dcUpdAlerta, "ColumnaSeleccion")
                                + ",CuerpoSql=" + this.Motor.CrearParam(dcUpdAlerta, "CuerpoSql")
                                + ",Activo=" + this.Motor.CrearParam(dcUpdAlerta, "Activo")
                                + ",CodAlertaNivel=" + this.Motor.CrearParam(dcUpdAlerta, "CodAlertaNivel")
                                + " where CodAlerta=" + this.Motor.CrearParam(dcUpdAlerta, "CodAlerta");

            // Loads four columns of a single alert definition; Seleccionaralerta feeds it into the
            // Alerta_TH table of dsAlerta.
            dcSelAlerta.CommandText = "Select CodAlertaNivel, CodAlerta, Alerta, CodModulo From Alerta_TH "
                                 + " where CodAlerta=" + this.Motor.CrearParam(dcSelAlerta, "CodAlerta");

            // Twelve columns in the same order as the twelve parameters; Insertar binds each one
            // by name.
            dcIns.CommandText = "Insert into AlertaSuscripcion_TH (CodConexion, CodAlerta, Prioridad, Frecuencia, UnidadTiempo, FechaEjecucionAutomatica,UsuarioResponsable,UsuarioSupervisor,EnviarCorreo,Esmanual,Esnotificacion,Rol)"
                                + " values("
                                + this.Motor.CrearParam(dcIns, "CodConexion") + ","
                                + this.Motor.CrearParam(dcIns, "CodAlerta") + ","
                                + this.Motor.CrearParam(dcIns, "Prioridad") + ","
                                + this.Motor.CrearParam(dcIns, "Frecuencia") + ","
                                + this.Motor.CrearParam(dcIns, "UnidadTiempo") + ","
                                + this.Motor.CrearParam(dcIns, "FechaEjecucionAutomatica") + ","
                                + this.Motor.CrearParam(dcIns, "UsuarioResponsable") + ","
                                + this.Motor.CrearParam(dcIns, "UsuarioSupervisor") + ","
                                + this.Motor.CrearParam(dcIns, "EnviarCorreo") + ","
                                + this.Motor.CrearParam(dcIns, "Esmanual") + ","
                                + this.Motor.CrearParam(dcIns, "Esnotificacion") + ","
                                + this.Motor.CrearParam(dcIns, "Rol") + ")";
            // The row is identified by the CodConexion plus CodAlerta pair, and every other
            // subscription column is overwritten.
            dcUpd.CommandText = "Update AlertaSuscripcion_TH set"
                                + " Prioridad=" + this.Motor.CrearParam(dcUpd, "Prioridad")
                                + ",Frecuencia=" + this.Motor.CrearParam(dcUpd, "Frecuencia")
                                + ",UnidadTiempo=" + this.Motor.CrearParam(dcUpd, "UnidadTiempo")
                                + ",FechaEjecucionAutomatica=" + this.Motor.CrearParam(dcUpd, "FechaEjecucionAutomatica")
                                + ",UsuarioResponsable=" + this.Motor.CrearParam(dcUpd, "UsuarioResponsable")
                                + ",UsuarioSupervisor=" + this.Motor.CrearParam(dcUpd, "UsuarioSupervisor")
                                + ",EnviarCorreo=" + this.Motor.CrearParam(dcUpd, "EnviarCorreo")
                                + ",Esmanual=" + this.Motor.CrearParam(dcUpd, "Esmanual")
                                + ",Esnotificacion=" + this.Motor.CrearParam(dcUpd, "Esnotificacion")
                                + ",Rol=" + this.Motor.CrearParam(dcUpd, "Rol")
                                + " where CodConexion=" + this.Motor.CrearParam(dcUpd, "CodConexion")
                                + " and CodAlerta=" + this.Motor.CrearParam(dcUpd, "CodAlerta");

            // Only this date parameter is created with an explicit DbType.Date; the other date
            // parameters in this class get their type from the value bound.
            dcUpdFechaEjecucion.CommandText = "Update AlertaSuscripcion_TH set"
                + " FechaEjecucionAutomatica = " + this.Motor.CrearParam(dcUpdFechaEjecucion, "FechaEjecucionAutomatica", DbType.Date)
                + " WHERE CodConexion=" + this.Motor.CrearParam(dcUpdFechaEjecucion, "CodConexion")
                + " and CodAlerta=" + this.Motor.CrearParam(dcUpdFechaEjecucion, "CodAlerta");

            // Ten columns are returned, one of them the literal '' rather than a table column, for
            // the single subscription identified by both keys.
            dcSel.CommandText = "Select CodConexion, CodAlerta, Prioridad, Frecuencia, UnidadTiempo, FechaEjecucionAutomatica, '',UsuarioResponsable,UsuarioSupervisor,EnviarCorreo From AlertaSuscripcion_TH "
                                 + " where CodConexion=" + this.Motor.CrearParam(dcSel, "CodConexion") + " and CodAlerta=" + this.Motor.CrearParam(dcSel, "CodAlerta");
            dcDel.CommandText = "Delete from AlertaSuscripcion_TH "
                                + " where CodConexion=" + this.Motor.CrearParam(dcDel, "CodConexion") + " and CodAlerta=" + this.Motor.CrearParam(dcDel, "CodAlerta");

            // Joins each subscription to its alert definition and keeps the ones whose
            // FechaEjecucionAutomatica is on or before FechaActual. For example, with FechaActual
            // at noon today, a row dated yesterday is returned and one dated tomorrow is not.
            // Ordering by CodConexion keeps rows of the same connection adjacent.
            dcSelAlertaSuscripcionxfecha.CommandText = "Select  ASU.CodConexion, ASU.CodAlerta," +
                                                       "ASU.Frecuencia, ASU.UnidadTiempo," +
                                                       "ASU.FechaEjecucionAutomatica, " +
                                                       "AL.ColumnaSeleccion, " +
                                                       "AL.CuerpoSQL from ALERTASUSCRIPCION_TH ASU, ALERTA_TH AL" +
                                                       " Where ASU.CODALERTA = AL.CODALERTA and" +
                                                       " ASU.FechaEjecucionAutomatica <= " + this.Motor.CrearParam(dcSelAlertaSuscripcionxfecha, "FechaActual") +
                                                       " Order by ASU.CodConexion";

            // Removes every occurrence of the alert at once, whatever its FechaCreacion.
            dcDelOcurrencia.CommandText = "Delete from AlertaOcurrencia_TH "
                                + " where  CodAlerta=" + this.Motor.CrearParam(dcDelOcurrencia, "CodAlerta");

            dcSelAlertaOcurrencia.CommandText = "Select CodAlerta, FechaCreacion, EsManual From AlertaOcurrencia_TH "
                    + " where  CodAlerta=" + this.Motor.CrearParam(dcSelAlertaOcurrencia, "CodAlerta");

            // The FechaActual parameter supplies the FechaCreacion column;
            // InsertarAlertaOcurrencia binds it to the current time.
            dcInsOcurrencia.CommandText = "Insert into AlertaOcurrencia_TH (CodAlerta,FechaCreacion,EsManual)"
                                + " values("
                                + this.Motor.CrearParam(dcInsOcurrencia, "CodAlerta") + ","
                                + this.Motor.CrearParam(dcInsOcurrencia, "FechaActual") + ","
                                + this.Motor.CrearParam(dcInsOcurrencia, "EsManual") + ")";

        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// When disposing is true, disposes the shared connection and the listed commands.
        /// Afterwards the connection and four commands are set to null, so any later call that uses
        /// them fails with a NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Liberar conexión y comandos
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcInsAlerta.Dispose();
                dcUpdAlerta.Dispose();
                dcSelAlerta.Dispose();
            }

            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        #endregion



        #region Alerta


        /// <summary>
        /// Inserts one alert definition with the prepared dcInsAlerta command.
        /// </summary>
        public void Insertaralerta(string CodAlerta, string Alerta, string CodModulo, string Mensaje, string ColumnaSeleccion, string CuerpoSql, string Activo, decimal CodAlertaNivel)
        {
            // The audit string is built before anything else, so a null string argument throws
            // NullReferenceException here, before the permission check and before any database
            // work.
            string StrAuditoria = " CodAlerta=" + CodAlerta.ToString()
                                + " Alerta=" + Alerta.ToString()
                                + " CodModulo=" + CodModulo.ToString()
                                + " Mensaje=" + Mensaje.ToString()
                                + " ColumnaSeleccion=" + ColumnaSeleccion.ToString()
                                + " ColumnaSeleccion=" + ColumnaSeleccion.ToString()
                                + " CuerpoSql=" + CuerpoSql.ToString()
                                + " Activo=" + Activo.ToString()
                                + " CodAlertaNivel=" + CodAlertaNivel.ToString();

            // The permission check runs before any parameter is bound or the statement is
            // executed.
            this.Motor.Seguridad.Permiso("Alerta", "I");
            this.Motor.ValorParam(dcInsAlerta, "CodAlerta", CodAlerta);
            this.Motor.ValorParam(dcInsAlerta, "Alerta", Alerta);
            this.Motor.ValorParam(dcInsAlerta, "CodModulo", CodModulo);
            this.Motor.ValorParam(dcInsAlerta, "Mensaje", Mensaje);
            this.Motor.ValorParam(dcInsAlerta, "ColumnaSeleccion", ColumnaSeleccion);
            this.Motor.ValorParam(dcInsAlerta, "CuerpoSql", CuerpoSql);
            this.Motor.ValorParam(dcInsAlerta, "Activo", Activo);
            this.Motor.ValorParam(dcInsAlerta, "CodAlertaNivel", CodAlertaNivel);
            this.Motor.EjecutarNoQuery(dcInsAlerta);
            // Reached only if EjecutarNoQuery returns normally, so a failed insert leaves no audit
            // entry.
            this.Motor.Auditoria.Pista("HG", "Alerta_TH", "I", StrAuditoria);
        }

        /// <summary>
        /// Rewrites an existing alert definition matched by CodAlerta; the affected row count from
        /// EjecutarNoQuery is not read, so an unknown code passes silently.
        /// </summary>
        public void Modificaralerta(string CodAlerta, string Alerta, string CodModulo, string Mensaje, string ColumnaSeleccion, string CuerpoSql, string Activo, decimal CodAlertaNivel)
        {
            // As in Insertaralerta, any null string argument throws while this audit text is
            // built, before the update runs.
            string StrAuditoria = " CodAlerta=" + CodAlerta.ToString()
                                + " Alerta=" + Alerta.ToString()
                                + " CodModulo=" + CodModulo.ToString()
                                + " Mensaje=" + Mensaje.ToString()
                                + " ColumnaSeleccion=" + ColumnaSeleccion.ToString()
                                + " ColumnaSeleccion=" + ColumnaSeleccion.ToString()
                                + " CuerpoSql=" + CuerpoSql.ToString()
                                + " Activo=" + Activo.ToString()
                                + " CodAlertaNivel=" + CodAlertaNivel.ToString();

            this.Motor.Seguridad.Permiso("Alerta", "U");
            this.Motor.ValorParam(dcUpdAlerta, "CodAlerta", CodAlerta);
            this.Motor.ValorParam(dcUpdAlerta, "Alerta", Alerta);
            this.Motor.ValorParam(dcUpdAlerta, "CodModulo", CodModulo);
            this.Motor.ValorParam(dcUpdAlerta, "Mensaje", Mensaje);
            this.Motor.ValorParam(dcUpdAlerta, "ColumnaSeleccion", ColumnaSeleccion);
            this.Motor.ValorParam(dcUpdAlerta, "CuerpoSql", CuerpoSql);
            this.Motor.ValorParam(dcUpdAlerta, "Activo", Activo);
            this.Motor.ValorParam(dcUpdAlerta, "CodAlertaNivel", CodAlertaNivel);
            this.Motor.EjecutarNoQuery(dcUpdAlerta);
            this.Motor.Auditoria.Pista("HG", "Alerta_TH", "U", StrAuditoria);

        }

        /// <summary>
        /// Loads one alert definition into the Alerta_TH table of dsAlerta through daDatosAlerta,
        /// using the CodAlerta bound on its select command just before.
        /// </summary>
        public void Seleccionaralerta(string CodAlerta)
        {
            string StrAuditoria = " CodAlerta=" + CodAlerta.ToString();
            this.Motor.Seguridad.Permiso("Alerta", "S");
            this.Motor.ValorParam(dcSelAlerta, "CodAlerta", CodAlerta);
            this.Motor.CargarDatos(dsAlerta, daDatosAlerta, "Alerta_TH");
            this.Motor.Auditoria.Pista("HG", "Alerta_TH", "S", StrAuditoria);
        }

        #endregion

        #region AlertaSuscripcion



        /// <summary>
        /// Adds a subscription of a connection to an alert. UsuarioSupervisor is typed object so a
        /// caller can pass DBNull.Value for an empty supervisor. The audit text covers only the
        /// first seven arguments.
        /// </summary>
        public void Insertar(string CodConexion, string CodAlerta, decimal Prioridad, decimal Frecuencia, string UnidadTiempo, DateTime FechaEjecucionAutomatica, string UsuarioResponsable, object UsuarioSupervisor, string EnviarCorreo, string Esmanual, string Esnotificacion, string Rol)
        {
            // Calling ToString on each argument means a null CodConexion, CodAlerta, UnidadTiempo
            // or UsuarioResponsable throws here, before the insert.
            string StrAuditoria = " CodConexion=" + CodConexion.ToString()
                                + " CodAlerta=" + CodAlerta.ToString()
                                + " Prioridad=" + Prioridad.ToString()
                                + " Frecuencia=" + Frecuencia.ToString()
                                + " UnidadTiempo=" + UnidadTiempo.ToString()
                                + " FechaEjecucionAutomatica=" + FechaEjecucionAutomatica.ToString()
                                + " UsuarioResponsable=" + UsuarioResponsable.ToString();
            // Permission is checked on the AlertaSuscripcion resource with the "I" action before
            // binding.
            this.Motor.Seguridad.Permiso("AlertaSuscripcion", "I");
            this.Motor.ValorParam(dcIns, "CodConexion", CodConexion);
            this.Motor.ValorParam(dcIns, "CodAlerta", CodAlerta);
            this.Motor.ValorParam(dcIns, "Prioridad", Prioridad);
            this.Motor.ValorParam(dcIns, "Frecuencia", Frecuencia);
            this.Motor.ValorParam(dcIns, "UnidadTiempo", UnidadTiempo);
            this.Motor.ValorParam(dcIns, "FechaEjecucionAutomatica", FechaEjecucionAutomatica);
            this.Motor.ValorParam(dcIns, "UsuarioResponsable", UsuarioResponsable);
            this.Motor.ValorParam(dcIns, "UsuarioSupervisor", UsuarioSupervisor);
            this.Motor.ValorParam(dcIns, "EnviarCorreo", EnviarCorreo);
            this.Motor.ValorParam(dcIns, "Esmanual", Esmanual);
            this.Motor.ValorParam(dcIns, "Esnotificacion", Esnotificacion);
            this.Motor.ValorParam(dcIns, "Rol", Rol);
            this.Motor.EjecutarNoQuery(dcIns);
            this.Motor.Auditoria.Pista("HG", "AlertaSuscripcion_TH", "I", StrAuditoria);
        }

        /// <summary>
        /// Updates every non-key column of the subscription matched by CodConexion and CodAlerta.
        /// Here UsuarioSupervisor is a string, unlike in Insertar.
        /// </summary>
        public void Modificar(string CodConexion, string CodAlerta, decimal Prioridad, decimal Frecuencia, string UnidadTiempo, DateTime FechaEjecucionAutomatica, string UsuarioResponsable, string UsuarioSupervisor, string EnviarCorreo, string Esmanual, string Esnotificacion, string Rol)
        {
            string StrAuditoria = " CodConexion=" + CodConexion.ToString()
                                + " CodAlerta=" + CodAlerta.ToString()
                                + " Prioridad=" + Prioridad.ToString()
                                + " Frecuencia=" + Frecuencia.ToString()
                                + " UnidadTiempo=" + UnidadTiempo.ToString()
                                + " FechaEjecucionAutomatica=" + FechaEjecucionAutomatica.ToString();
            // The audit text is built above, before this permission check, and the trail entry is
            // written only after the update succeeds.
            this.Motor.Seguridad.Permiso("AlertaSuscripcion", "U");
            this.Motor.ValorParam(dcUpd, "CodConexion", CodConexion);
            this.Motor.ValorParam(dcUpd, "CodAlerta", CodAlerta);
            this.Motor.ValorParam(dcUpd, "Prioridad", Prioridad);
            this.Motor.ValorParam(dcUpd, "Frecuencia", Frecuencia);
            this.Motor.ValorParam(dcUpd, "UnidadTiempo", UnidadTiempo);
            this.Motor.ValorParam(dcUpd, "FechaEjecucionAutomatica", FechaEjecucionAutomatica);
            this.Motor.ValorParam(dcUpd, "UsuarioResponsable", UsuarioResponsable);
            this.Motor.ValorParam(dcUpd, "UsuarioSupervisor", UsuarioSupervisor);
            this.Motor.ValorParam(dcUpd, "EnviarCorreo", EnviarCorreo);
            this.Motor.ValorParam(dcUpd, "Esmanual", Esmanual);
            this.Motor.ValorParam(dcUpd, "Esnotificacion", Esnotificacion);
            this.Motor.ValorParam(dcUpd, "Rol", Rol);
            this.Motor.EjecutarNoQuery(dcUpd);
            this.Motor.Auditoria.Pista("HG", "AlertaSuscripcion_TH", "U", StrAuditoria);

        }

        /// <summary>
        /// Loads one subscription into dsAlerta under the name AlertaSuscripcion_TH. DataSource
        /// reads it as ALERTASUSCRIPCION_TH, and DataTableCollection falls back to a
        /// case-insensitive name match.
        /// </summary>
        public void Seleccionar(string CodConexion, string CodAlerta)
        {
            string StrAuditoria = " CodConexion=" + CodConexion.ToString()
                                 + " CodAlerta=" + CodAlerta.ToString();
            this.Motor.Seguridad.Permiso("AlertaSuscripcion", "S");
            this.Motor.ValorParam(dcSel, "CodConexion", CodConexion);
            this.Motor.ValorParam(dcSel, "CodAlerta", CodAlerta);
            this.Motor.CargarDatos(dsAlerta, daDatos, "AlertaSuscripcion_TH");
            this.Motor.Auditoria.Pista("HG", "AlertaSuscripcion_TH", "S", StrAuditoria);
        }

        /// <summary>
        /// Builds and disposes a throwaway command on each call; the three-argument CrearParam both
        /// places the placeholder and supplies Llave as its value.
        /// </summary>
        public void ConsultarPeriodicidadth(string Llave)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "select * from periodicidad_th where llave = " + Motor.CrearParam(dcSel, "Llave", Llave);
                this.Motor.CargarDatos(dcSel);
            }

        }

        public IDbCommand CargarFiltroAlertaSuscripcion(string CodConexion, object CodAlerta, object CodModulo, object Prioridad)
        {
            IDbCommand dcSel;

            using (dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText +=       " AND CODCONEXION = " + Motor.CrearParam(dcSel, "CODCONEXION", CodConexion);
                if (CodAlerta != System.DBNull.Value)
                    dcSel.CommandText +=   " AND  CODALERTA = " + Motor.CrearParam(dcSel, "CODALERTA", CodAlerta.ToString());
                if (CodModulo != System.DBNull.Value)
                    dcSel.CommandText +=   " AND CODMODULO = " + Motor.CrearParam(dcSel, "CODMODULO", CodModulo.ToString());
                if (Prioridad != System.DBNull.Value && Prioridad.ToString() != "(todo)")
                    dcSel.CommandText +=   " AND PRIORIDAD = " + Motor.CrearParam(dcSel, "PRIORIDAD", Prioridad.ToString());
            }

            return dcSel;
        }

        public IDbCommand CargarFiltro(object CodConexion, object CodAlerta, object Prioridad)
        {
            IDbCommand dcSel;

            using (dcSel = this.Motor.CrearCommand(cnBD))
            {
                // CodConexion is always added; a null CodConexion throws on ToString.
                dcSel.CommandText += " AND CODCONEXION = " + Motor.CrearParam(dcSel, "CODCONEXION", Motor.Sql.Cadena(CodConexion.ToString()));
                if (CodAlerta != System.DBNull.Value)
                    dcSel.CommandText += " AND CODALERTA = " + Motor.CrearParam(dcSel, "CODALERTA", Motor.Sql.Cadena(CodAlerta.ToString()));
                if (Prioridad != System.DBNull.Value && Prioridad.ToString() != "todo")
                    dcSel.CommandText += " AND PRIORIDAD = " + Motor.CrearParam(dcSel, "PRIORIDAD", Motor.Sql.ConvNumber(Prioridad.ToString()));
            }

            return dcSel;
        }

        /// <summary>
        /// Queries the subscription for the connection and alert joined to ALERTAREGISTRO_TH on
        /// CodAlerta, reading a single scalar with "N" as the fallback argument.
        /// </summary>
        public bool ExisteAlerta(string CodConexion, string CodAlerta)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select 'S' "
                                   + " from ALERTASUSCRIPCION_TH AS, ALERTAREGISTRO_TH AR "
                                   + "Where AS.CODCONEXION = " + Motor.CrearParam(dcSel, "CodConexion", CodConexion) + " and AS.CODALERTA = AR.CODALERTA and "
                                   + " AS.CODALERTA = " + Motor.CrearParam(dcSel, "CodAlerta", CodAlerta);

                string ExisteAlerta = this.Motor.LeerEscalar(dcSel, "N").ToString();

                if (ExisteAlerta == "S")
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// True when Periodicidad_TH has a row for Llave whose FechaEjecucion is on or before now.
        /// For example, a row dated yesterday yields 'S' and true; any result other than "N", the
        /// fallback passed to LeerEscalar, counts as true.
        /// </summary>
        public bool OcurrioPeriodicidad(string Llave)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                // Llave is written into the SQL text through Motor.Sql.Cadena, while the current
                // time is passed as a parameter.
                dcSel.CommandText = "Select 'S' "
                                   + " from Periodicidad_TH "
                                   + "Where Llave = " + Motor.Sql.Cadena(Llave) + " and FechaEjecucion <= " + this.Motor.CrearParam(dcSel, "FechaActual", DateTime.Now);

                string OcurrioPeriodicidad = this.Motor.LeerEscalar(dcSel, "N").ToString();

                if (OcurrioPeriodicidad == "N")
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Returns FechaCreacion from ALERTAREGISTRO_TH for the subscription's alert, with
        /// DateTime.MinValue passed to LeerEscalar as the fallback.
        /// </summary>
        public DateTime FechaAlerta(string CodConexion, string CodAlerta)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select FechaCreacion "
                                   + " from ALERTASUSCRIPCION_TH ASU, ALERTAREGISTRO_TH AR"
                                   + " Where  ASU.CODALERTA = " + Motor.CrearParam(dcSel, "CodAlerta", CodAlerta) + " and ASU.CODCONEXION  = " + Motor.CrearParam(dcSel, "CodConexion", CodConexion) + " and ASU.CODALERTA = AR.CODALERTA";

                // The scalar goes through ToString and then DateTime.Parse, so the text must
                // round-trip in the current culture's date format.
                DateTime FechaAlerta = DateTime.Parse(this.Motor.LeerEscalar(dcSel, DateTime.MinValue).ToString());

                return FechaAlerta;
            }
        }

        /// <summary>
        /// Reads one column of an alert definition as text. campo is inserted into the SQL as is,
        /// so it must name a column of ALERTA_TH; an empty result or the "" fallback both give "".
        /// </summary>
        public string ObtenerDatoAlerta(string CodAlerta, string campo)
        {

            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " Select " + campo + " from ALERTA_TH where CODALERTA= " + Motor.CrearParam(dcSel, "CodAlerta", CodAlerta);

                string Post;
                object Str = this.Motor.LeerEscalar(dcSel, "");

                if (Str.ToString() != "")
                    Post = Str.ToString();
                else
                    Post = "";

                return Post;
            }
        }
        

        /// <summary>
        /// Binds the current time into the prepared due-subscriptions query on each call and fills
        /// ALERTASUSCRIPCIONXFECHA, which callers then read through
        /// DataSourceAlertaSuscripcionxFecha.
        /// </summary>
        public void CargarDatosAlerta()
        {
            this.Motor.Seguridad.Permiso("AlertaSuscripcion_TH", "S");
            this.Motor.ValorParam(dcSelAlertaSuscripcionxfecha, "FechaActual", DateTime.Now);
            this.Motor.CargarDatos(dsAlerta.ALERTASUSCRIPCIONXFECHA, dcSelAlertaSuscripcionxfecha, false);
        }
        
        /// <summary>
        /// Same columns and target table as CargarDatosAlerta, but limited to one alert. It is
        /// built as a per-call command, so the prepared field command and its bound date are left
        /// untouched.
        /// </summary>
        public void CargarAlertaManual(string CodAlerta)
        {
            this.Motor.Seguridad.Permiso("AlertaSuscripcion_TH", "S");

            IDbCommand dcSelAlertaSuscripcionxfecha;

            using (dcSelAlertaSuscripcionxfecha = this.Motor.CrearCommand(cnBD))
            {

                // Both the alert code and the current time are parameters; a subscription whose
                // FechaEjecucionAutomatica is still in the future is not loaded even for this
                // single alert.
                dcSelAlertaSuscripcionxfecha.CommandText = "Select  ASU.CodConexion, ASU.CodAlerta," +
                                                           "ASU.Frecuencia, ASU.UnidadTiempo," +
                                                           "ASU.FechaEjecucionAutomatica, " +
                                                           "AL.ColumnaSeleccion, " +
                                                           "AL.CuerpoSQL from ALERTASUSCRIPCION_TH ASU, ALERTA_TH AL" +
                                                           " Where ASU.CODALERTA = AL.CODALERTA and" +
                                                            " ASU.CODALERTA =" + Motor.CrearParam(dcSelAlertaSuscripcionxfecha, "CodAlerta", CodAlerta) +
                                                           " and ASU.FechaEjecucionAutomatica <= " + this.Motor.CrearParam(dcSelAlertaSuscripcionxfecha, "FechaActual", DateTime.Now);
                this.Motor.CargarDatos(dsAlerta.ALERTASUSCRIPCIONXFECHA, dcSelAlertaSuscripcionxfecha, false);
            }
        }

        /// <summary>
        /// Moves one subscription's FechaEjecucionAutomatica. CargarDatosAlerta selects rows dated
        /// on or before now, so a date set past now keeps the subscription out of that result until
        /// it comes due.
        /// </summary>
        public void ActualizarFechaEjecucion(string CodConexion, string CodAlerta, DateTime FechaEjecucionAutomatica)
        {
            string StrAuditoria = " CodConexion=" + CodConexion.ToString()
                                + " CodAlerta=" + CodAlerta.ToString()
                                + " FechaEjecucionAutomatica=" + FechaEjecucionAutomatica.ToString();
            this.Motor.Seguridad.Permiso("AlertaSuscripcion", "U");
            this.Motor.ValorParam(dcUpdFechaEjecucion, "CodConexion", CodConexion);
            this.Motor.ValorParam(dcUpdFechaEjecucion, "CodAlerta", CodAlerta);
            this.Motor.ValorParam(dcUpdFechaEjecucion, "FechaEjecucionAutomatica", FechaEjecucionAutomatica);
            this.Motor.EjecutarNoQuery(dcUpdFechaEjecucion);
            this.Motor.Auditoria.Pista("HG", "AlertaSuscripcion_TH", "U", StrAuditoria);
        }


        /// <summary>
        /// Sets FechaEjecucion of the Periodicidad_TH row for Llave. The SQL is rebuilt on the
        /// reused command each time, with Llave embedded through Motor.Sql.Cadena and the date as a
        /// DbType.Date parameter.
        /// </summary>
        public void ActualizarFechaEjecucionPeriodicidad(string Llave, DateTime FechaEjecucion)
        {
            string StrAuditoria = " LLave=" + Llave
                                + " FechaEjecucionAutomatica=" + FechaEjecucion.ToString();
            this.Motor.Seguridad.Permiso("AlertaSuscripcion", "U");
            this.dcUpdFechaEjecucionPeriodicidad.CommandText = "Update Periodicidad_TH set FechaEjecucion = " + this.Motor.CrearParam(this.dcUpdFechaEjecucionPeriodicidad, "FechaEjecucion", DbType.Date) + "  where Llave = " + Motor.Sql.Cadena(Llave);
            this.Motor.ValorParam(dcUpdFechaEjecucionPeriodicidad, "FechaEjecucion", FechaEjecucion);
            this.Motor.EjecutarNoQuery(dcUpdFechaEjecucionPeriodicidad);
            this.Motor.Auditoria.Pista("HG", "Periodicidad_TH", "U", StrAuditoria);
        }

        /// <summary>
        /// Copies Frecuencia, UnidadTiempo and FechaEjecucion of the Periodicidad_TH row for Llave
        /// into the ref arguments. If no row exists all three keep their incoming values, and a
        /// NULL FechaEjecucion leaves only that argument unchanged.
        /// </summary>
        public void ObtenerDatosPeriodicidad(ref decimal Frecuencia, ref string UnidadTiempo, string Llave, ref DateTime FechaEjecucion)
        {

            using (IDbCommand dcSelFrec = this.Motor.CrearCommand(cnBD))
            {
                dcSelFrec.CommandText = "Select UnidadTiempo, Frecuencia, FechaEjecucion from Periodicidad_TH "
                                          + " where Llave = " + Motor.CrearParam(dcSelFrec, "Llave", Llave);
                try
                {
                    // The shared connection must be closed on entry, since opening an already open
                    // connection throws; the finally block closes it again even when reading
                    // fails.
                    cnBD.Open();
                    IDataReader drFrecuencia;
                    using (drFrecuencia = this.Motor.CrearDataReader(dcSelFrec))
                    {
                        if (drFrecuencia.Read())
                        {
                            // The direct cast needs the Frecuencia column to come back as a
                            // decimal; any other runtime type throws InvalidCastException.
                            Frecuencia = (decimal)drFrecuencia["Frecuencia"];
                            UnidadTiempo = drFrecuencia["UnidadTiempo"].ToString();
                            if (drFrecuencia["FechaEjecucion"] != DBNull.Value)
                                FechaEjecucion = (DateTime)drFrecuencia["FechaEjecucion"];
                        }
                    }
                    drFrecuencia.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Fills OcurrenciaAlerta with one row per alert, message, responsible user and e-mail, for
        /// alerts that have at least one occurrence, have e-mail sending set to 'S', and have a
        /// responsible user with a non-null e-mail. GROUP BY collapses repeated occurrences, so an
        /// alert with three occurrences and one responsible user gives a single row. Rows are
        /// ordered by user, so each recipient's alerts are adjacent.
        /// </summary>
        public void CargarAlertaOcurrenciaResponsable(string Llave)
        {
            IDbCommand dcSeUsuario;
            
            using (dcSeUsuario = this.Motor.CrearCommand(cnBD))
            {
                dcSeUsuario.CommandText = "Select ao.codalerta, " +
                                           "al.mensaje, asu.usuarioresponsable usuario, usu.email " + 
                                           "from alerta_th al, alertasuscripcion_th asu, alertaocurrencia_th ao, usuario_th usu " +
                                           "where al.codalerta = asu.codalerta " +
                                           "and ao.codalerta = asu.codalerta " +
                                           "and usu.usuario = asu.usuarioresponsable " +
                                           "and asu.enviarcorreo = 'S' " +
                                           "and usu.email is not null " +
                                           "group by ao.codalerta, al.mensaje," + 
                                           "asu.usuarioresponsable, usu.email " +
                                           "order by asu.usuarioresponsable";
                this.Motor.CargarDatos(dsAlerta.OcurrenciaAlerta, dcSeUsuario, false);
            }
        }

        public void CargarAlertaOcurrenciaSupervisor(string Llave)
        {
            IDbCommand dcSeUsuario;

            using (dcSeUsuario = this.Motor.CrearCommand(cnBD))
            {
                // Mirrors the responsible-user query, but joins on usuariosupervisor and aliases
                // it as usuario, so both methods fill the same columns of OcurrenciaAlerta.
                dcSeUsuario.CommandText = "Select ao.codalerta, " +
                                          "al.mensaje, asu.usuariosupervisor usuario, "  +
                                          "usu.email " +
                                          "from alerta_th al, alertasuscripcion_th asu, alertaocurrencia_th ao, usuario_th usu " +
                                          "where al.codalerta = asu.codalerta " +
                                          "and ao.codalerta = asu.codalerta " +
                                          "and usu.usuario = asu.usuariosupervisor " +
                                          "and asu.enviarcorreo = 'S' " +
                                          "and usu.email is not null " +
                                          "group by ao.codalerta, al.mensaje," + 
                                          "asu.usuarioSupervisor, usu.email " +
                                          "order by asu.UsuarioSupervisor";
                this.Motor.CargarDatos(dsAlerta.OcurrenciaAlerta, dcSeUsuario, false);
            }
        }


        /// <summary>
        /// Counts the rows described by CuerpoSql, which must begin with a FROM clause. For
        /// example, "from X where Y" becomes "Select Count(*) Registros from X where Y".
        /// </summary>
        public decimal EjecutarSQL(string CuerpoSql)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Count(*) Registros " + CuerpoSql;

                // The count is converted to text and parsed with decimal.Parse, so a null scalar
                // or non-numeric text throws.
                decimal Registros = decimal.Parse(this.Motor.LeerEscalar(dcSel).ToString());

                return Registros;
            }
        }

        /// <summary>
        /// Records a new occurrence stamped with the time of the call; unlike most writes in this
        /// class, it performs no permission check.
        /// </summary>
        public void InsertarAlertaOcurrencia(string CodAlerta, string EsManual)
        {
            string StrAuditoria = " CodAlerta=" + CodAlerta.ToString()
                                + " EsManual=" + EsManual.ToString();
            this.Motor.ValorParam(dcInsOcurrencia, "CodAlerta", CodAlerta);
            this.Motor.ValorParam(dcInsOcurrencia, "EsManual", EsManual);
            this.Motor.ValorParam(dcInsOcurrencia, "FechaActual", DateTime.Now);
            this.Motor.EjecutarNoQuery(dcInsOcurrencia);
            this.Motor.Auditoria.Pista("HG", "AlertaOcurrencia", "I", StrAuditoria);
        }

        /// <summary>
        /// Deletes all occurrences of the alert in one statement, with no permission check, and
        /// then writes the audit entry.
        /// </summary>
        public void BorrarAlertaOcurrencia(string CodAlerta)
        {
            string StrAuditoria = " CodAlerta=" + CodAlerta.ToString();
            this.Motor.ValorParam(dcDelOcurrencia, "CodAlerta", CodAlerta);
            this.Motor.EjecutarNoQuery(dcDelOcurrencia);
            this.Motor.Auditoria.Pista("HG", "AlertaOcurrencia", "D", StrAuditoria);

        }

        /// <summary>
        /// Deletes the subscription identified by both keys after a "D" permission check; bind
        /// order does not matter because parameters are set by name.
        /// </summary>
        public void BorrarAlertaSuscripcion(string CodConexion, string CodAlerta)
        {
            string StrAuditoria = " CodConexion=" + CodConexion.ToString()
                                 + " CodAlerta=" + CodAlerta.ToString();
            this.Motor.Seguridad.Permiso("AlertaSuscripcion", "D");
            this.Motor.ValorParam(dcDel, "CodAlerta", CodAlerta);
            this.Motor.ValorParam(dcDel, "CodConexion", CodConexion);
            this.Motor.EjecutarNoQuery(dcDel);
            this.Motor.Auditoria.Pista("HG", "AlertaSucripcion", "D", StrAuditoria);
        }

        /// <summary>
        /// Runs "Select " + ColumnaSeleccion + " " + CuerpoSQL, the same FROM-clause shape that
        /// EjecutarSQL counts, and returns the rows in a new DataTable on every call.
        /// </summary>
        public DataTable CargarDetalles(string ColumnaSeleccion, string CuerpoSQL)
        {
            this.Motor.Seguridad.Permiso("AlertaSuscripcion_TH", "S");
            DataTable dtDetallealerta = new DataTable();

            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select " + ColumnaSeleccion + " " + CuerpoSQL;
                this.Motor.CargarDatos(dtDetallealerta, dcSel, true);
            }

            return dtDetallealerta;
        }

        /// <summary>
        /// Uses its own connection, opened here and disposed by the using block, so it does not
        /// depend on the state of cnBD.
        /// </summary>
        public void InfoConexion(string CodConexion)
        {
            using (IDbConnection cn = this.Motor.CrearConnection())
            {
                cn.Open();

                using (IDbCommand dcSel = this.Motor.CrearCommand(cn))
                {
                    dcSel.CommandText = "Select CadenaConexion,UsuarioBD,ClaveBD " +
                                        "from Conexion_TH " +
                                        "where CodConexion=" + this.Motor.CrearParam(dcSel, "CodConexion");
                    this.Motor.ValorParam(dcSel, "CodConexion", CodConexion);
                    using (IDataReader drDato = this.Motor.CrearDataReader(dcSel))
                    {
                        if (drDato.Read())
                        {
                            // GetString throws if any of the three columns is NULL, so every
                            // column must hold a value for the row to be copied.
                            this.ConexionBD = drDato.GetString(0);
                            this.UsuarioBD = drDato.GetString(1);
                            this.ClaveBD = drDato.GetString(2);
                        }
                        else
                        {
                            // When CodConexion matches no row, the three public fields are reset
                            // to empty strings instead of keeping values from an earlier call.
                            this.ConexionBD = "";
                            this.UsuarioBD = "";
                            this.ClaveBD = "";
                        }
                    }

                }
            }
        }

        /// <summary>
        /// True when AlertaOcurrencia_TH holds at least one row for CodAlerta. DBNull.Value is
        /// passed as the fallback and compared against to recognise the case with no row.
        /// </summary>
        public bool ExisteAlertaOcurrencia(string CodAlerta)
        {
            using (IDbConnection cn = this.Motor.CrearConnection())
            {
                using (IDbCommand dcSelOc = this.Motor.CrearCommand(cn))
                {
                    dcSelOc.CommandText = "SELECT 'X' FROM AlertaOcurrencia_TH where CodAlerta=" + this.Motor.CrearParam(dcSelOc, "CodAlerta");
                    this.Motor.ValorParam(dcSelOc, "CodAlerta", CodAlerta);
                    object resultado = this.Motor.LeerEscalar(dcSelOc, DBNull.Value);

                    if (resultado != DBNull.Value)
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the user's description, or "" from the fallback when the user is not found.
        /// </summary>
        public string DescripcionUsuario(string Usuario)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT DescripcionUsuario FROM Usuario_TH WHERE Usuario = " + Motor.CrearParam(dcSel, "Usuario", Usuario);

                return this.Motor.LeerEscalar(dcSel, "").ToString();
            }
        }

        /// <summary>
        /// Reads the ClaseEstilo of the alert's level by joining Alerta_th to alertanivel_th on
        /// codalertanivel; CodAlerta is embedded through Motor.Sql.Cadena, and an unknown alert
        /// gives "".
        /// </summary>
        public string ClaseEstiloAlerta(string CodAlerta)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select An.ClaseEstilo  "
                                    + "From Alerta_th Al, alertanivel_th AN   "
                                    + "Where an.codalertanivel = al.codalertanivel   "
                                    + "And al.codalerta = " + Motor.Sql.Cadena(CodAlerta);

                return this.Motor.LeerEscalar(dcSel, "").ToString();
            }
        }

        /// <summary>
        /// Returns the e-mail of the responsible user when Llave is exactly "ALRESPONSABLE", and of
        /// the supervisor for any other Llave. Only subscriptions with enviarcorreo = 'S' count,
        /// and "" is returned when nothing matches.
        /// </summary>
        public string ObtenerCorreoElectronico(string Llave, string CodConexion, string CodAlerta)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " Select us.email "                                   
                                   + " from  AlertaSuscripcion_TH ASU, periodicidad_th PR, Usuario_th us "
                                   + " where codconexion = " + Motor.Sql.Cadena(CodConexion)
                                   + "  and asu.enviarcorreo = 'S' "
                                   + " and asu.CodAlerta = " + Motor.Sql.Cadena(CodAlerta);

                
                // Each branch also limits periodicidad_th to its own fixed llave value, so a
                // matching Periodicidad_TH row must exist for any address to be returned.
                if (Llave == "ALRESPONSABLE")
                {
                    dcSel.CommandText += " and asu.usuarioresponsable is not null "
                                          + " and us.usuario = asu.usuarioresponsable "
                                          + " and pr.llave ='ALRESPONSABLE'";
                }
                else
                {
                    dcSel.CommandText += " and asu.usuariosupervisor is not null "
                                          + " and us.usuario = asu.usuariosupervisor "
                                          + " and pr.llave ='ALSUPERVISOR'";
                }


                string CorreoElectronico;
                object Str = this.Motor.LeerEscalar(dcSel, "");

                if (Str.ToString() != "")
                    CorreoElectronico = Str.ToString();
                else
                    CorreoElectronico = "";

                return CorreoElectronico;

            }

        }

        /// <summary>
        /// Reads the alert's Mensaje, takes the next value of the global "Correo" sequence as the
        /// mail identifier, and queues the mail through CorreoBD, which is disposed as soon as the
        /// insert returns.
        /// </summary>
        public void EnviarCorreoAlerta(string CorreoFuncionario, string CodAlerta)
        {
            string Mensaje = this.Motor.LeerEscalar("Select Mensaje From Alerta_TH Where CodAlerta = " + Motor.Sql.Cadena(CodAlerta)).ToString();

            using (CorreoBD oCorreoBD = new CorreoBD(this.Motor))
            {

                // The cast to decimal requires ValorSecuenciaGlobal to return a boxed decimal; any
                // other runtime type throws InvalidCastException.
                oCorreoBD.InsertarCorreo((decimal)this.Motor.ValorSecuenciaGlobal("Correo"), CorreoFuncionario, "Alerta:  ", Mensaje, "H");
            }
        }

        #endregion

        #region LsSel

        /// <summary>
        /// List source over Modulo_TH with CodModulo as key and Modulo as text; AgregarItemTodo is
        /// set after the base constructor has run.
        /// </summary>
        public class ModuloLsSel : LsSel
        {
            public ModuloLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Modulo_TH", "CodModulo", "Modulo", false)
            {
                this.AgregarItemTodo = AgregarItemTodo;
            }

        }

        #endregion

        #region Propiedades de negocio

        #region DataSource

        /// <summary>
        /// Returns null if dsAlerta has no table named AlertaRegistro, because
        /// DataTableCollection's name lookup returns null for a missing name.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return this.dsAlerta.Tables["AlertaRegistro"]; }
        }


        public DataTable DataSource
        {
            get { return this.dsAlerta.Tables["ALERTASUSCRIPCION_TH"]; }
        }

        public DataTable DataSourceFiltroAlertaSuscripcion
        {
            get { return this.dsAlerta.Tables["ALERTASUSCRIPCIONFILTRO"]; }
        }

        /// <summary>
        /// Typed access to the table that CargarDatosAlerta and CargarAlertaManual fill.
        /// </summary>
        public AlertaDs.ALERTASUSCRIPCIONXFECHADataTable DataSourceAlertaSuscripcionxFecha
        {
            get { return (AlertaDs.ALERTASUSCRIPCIONXFECHADataTable)this.dsAlerta.Tables["ALERTASUSCRIPCIONXFECHA"]; }
        }

        /// <summary>
        /// The table that both CargarAlertaOcurrencia methods fill.
        /// </summary>
        public DataTable DataSourceOcurrencia
        {
            get { return this.dsAlerta.Tables["OCURRENCIAALERTA"]; }
        }

        #endregion



        #endregion

        public DataSet dsFiltro;

        /// <summary>
        /// ConexionBD, UsuarioBD and ClaveBD are filled by InfoConexion. They are set to "" when
        /// the connection code is not found, and stay null until it is first called.
        /// </summary>
        public string ConexionBD;
        public string UsuarioBD;
        public string ClaveBD;

    }
}
