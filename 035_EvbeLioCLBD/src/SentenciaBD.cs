/*
 * Reads and writes rows of SENTENCIA_TCL for a given vinculación number, along with a few related
 * lookups on VINCULACION_TPP, using the Motor engine inherited from BaseBD. The constructor opens
 * one shared connection and a select command whose adapter Seleccionar uses to fill the typed
 * dataset behind DataSource. Insertar, Actualizar and Eliminar each build a fresh parameterized
 * command, check a permission on SENTENCIA first, run the command and write an audit trail entry
 * only after it returns. The small Obtener methods read single scalar values. Two LsSel subclasses
 * at the end set up lookup lists for sentence methods and sentence types.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;


namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Every method goes through the inherited Motor for commands, parameters, security checks and
    /// auditing; cnBD is shared by all of them except ObtenerCodEmpleado.
    /// </summary>
    public class SentenciaBD : BaseBD
    {
        /// <summary>
        /// Typed dataset filled by Seleccionar and exposed through DataSource.
        /// </summary>
        private SentenciaDs dsSentencia;
        private IDbConnection cnBD;
        /// <summary>
        /// Parameterized select keyed by NumVinculacion; Seleccionar sets its value before the
        /// adapter fills.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        /// <summary>
        /// Wraps dcSel, so the parameter value set on dcSel decides which rows the fill loads.
        /// </summary>
        private IDbDataAdapter daDatos;

        public DataSet dsFiltro;
        /// <summary>
        /// Object name passed to Seguridad.Permiso before insert, update, delete and filter
        /// queries.
        /// </summary>
        public const string SENTENCIA = "SENTENCIA";

        public SentenciaBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsSentencia = new SentenciaDs();
            // One connection created here is reused by every command the class builds except the
            // one in ObtenerCodEmpleado.
            cnBD = Motor.CrearConnection();

            dcSel = Motor.CrearCommand(cnBD);
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Sentencia
            dcSel.CommandText = "SELECT NUMVINCULACION, CODSENTENCIA, FECHAINI, FECHAFIN, CODACTOADMINISTRATIVO, FECHAACTOADMINISTRATIVO, NUMEROACTOADMINISTRATIVO, CODSENTENCIATIPO, CODSENTENCIAMETODO, FECHAPROCESO, OBS, ESTADO FROM SENTENCIA_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion");
            dcIns.CommandText = "INSERT INTO SENTENCIA_TCL NUMVINCULACION, CODSENTENCIA, FECHAINI, FECHAFIN, CODACTOADMINISTRATIVO, FECHAACTOADMINISTRATIVO, NUMEROACTOADMINISTRATIVO, CODSENTENCIATIPO, CODSENTENCIAMETODO, FECHAPROCESO, OBS, ESTADO) VALUES ("
                              + Motor.CrearParam(dcIns, "NumVinculacion") + ","
                              + Motor.CrearParam(dcIns, "CodSentencia") + ","
                              + Motor.CrearParam(dcIns, "FechaIni") + ","
                              + Motor.CrearParam(dcIns, "FechaFin") + ","
                              + Motor.CrearParam(dcIns, "CodActoAdministrativo") + ","
                              + Motor.CrearParam(dcIns, "FechaActoAdministrativo") + ","
                              + Motor.CrearParam(dcIns, "NumeroActoAdministrativo") + ","
                              + Motor.CrearParam(dcIns, "CodSentenciaTipo") + ","
                              + Motor.CrearParam(dcIns, "CodSentenciaMetodo") + ","
                              + Motor.CrearParam(dcIns, "FechaProceso") + ","
                              + Motor.CrearParam(dcIns, "Obs") + ","
                              + Motor.CrearParam(dcIns, "Estado") + ")";
            dcUpd.CommandText = "UPDATE SENTENCIA_TCL SET "
                              + " CodSentencia =" + Motor.CrearParam(dcUpd, "CodSentencia") + ","
                              + " FechaIni =" + Motor.CrearParam(dcUpd, "FechaIni") + ","
                              + " FechaFin =" + Motor.CrearParam(dcUpd, "FechaFin") + ","
                              + " CodActoAdministrativo =" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ","
                              + " FechaActoAdministrativo =" + Motor.CrearParam(dcUpd, "FechaActoAdministrativo") + ","
                              + " NumeroActoAdministrativo =" + Motor.CrearParam(dcUpd, "NumeroActoAdministrativo") + ","
                              + " CodSentenciaTipo =" + Motor.CrearParam(dcUpd, "CodSentenciaTipo") + ","
                              + " CodSentenciaMetodo =" + Motor.CrearParam(dcUpd, "CodSentenciaMetodo") + ","
                              + " FechaProceso =" + Motor.CrearParam(dcUpd, "FechaProceso") + ","
                              + " Obs =" + Motor.CrearParam(dcUpd, "Obs") + ","
                              + " Estado =" + Motor.CrearParam(dcUpd, "Estado") + " WHERE NumVinculacion =" + Motor.CrearParam(dcUpd, "NumVinculacion");
        }


        /// <summary>
        /// Returns the named column of the sentence row for a vinculación as text; the column name
        /// passes through ValidarCampo because it is concatenated into the SQL rather than bound.
        /// </summary>
        public string ObtenerCampoSentencia(decimal NumVinculacion, string campo)
        {
            IDbCommand ln_Comando = Motor.CrearCommand(cnBD);
            // NumVinculacion is a decimal, so its ToString produces only digits and a separator
            // and can be placed in the SQL text directly.
            ln_Comando.CommandText = " Select " + ValidarCampo(campo) + " from sentencia_tcl where numvinculacion=" + NumVinculacion.ToString();
            string lvalor;
            object Resultado = Motor.LeerEscalar(ln_Comando, " ");
            // An empty scalar text gives an empty string; any other text is returned unchanged.
            if (Resultado.ToString() != "")
                lvalor = Resultado.ToString();
            else
                lvalor = "";

            return lvalor;

        }


        /// <summary>
        /// Like ObtenerCampoSentencia but keyed by codsentencia, with the scalar converted to
        /// decimal, so the column must hold a numeric value.
        /// </summary>
        public decimal ObtenerCampoSentenciaDecimal(decimal CodSentencia, string campo)
        {
            IDbCommand ln_Comando = Motor.CrearCommand(cnBD);
            ln_Comando.CommandText = " Select " + ValidarCampo(campo) + " from sentencia_tcl where codsentencia=" + CodSentencia.ToString();
            decimal lvalor = Convert.ToDecimal(Motor.LeerEscalar(ln_Comando, 0));

            return lvalor;
        }

        /// <summary>
        /// Allows only identifiers that start with a letter followed by letters, digits, _, $ or #,
        /// after trimming. For example " FechaIni " becomes "FechaIni", while "FECHA INI", "1X",
        /// null and "" all throw ArgumentException.
        /// </summary>
        private static string ValidarCampo(string campo)
        {
            string nombre = campo == null ? "" : campo.Trim();
            if (!Regex.IsMatch(nombre, @"^[A-Za-z][A-Za-z0-9_$#]*$"))
                throw new ArgumentException("Nombre de campo no válido", "campo");
            return nombre;
        }

        /// <summary>
        /// Joins the vinculación to its sentence and returns the employee code; both keys are
        /// decimals formatted into the SQL text.
        /// </summary>
        public decimal ObtenerCodigoEmpleado(decimal CodSentencia, decimal NumVinculacion)
        {
            IDbCommand ln_Comando = Motor.CrearCommand(cnBD);
            ln_Comando.CommandText = " Select codempleado from vinculacion_tpp v, sentencia_tcl s where v.numvinculacion= s.numvinculacion And s.codsentencia=" + CodSentencia.ToString() + " And s.numvinculacion=" + NumVinculacion.ToString();
            decimal lvalor = Convert.ToDecimal(Motor.LeerEscalar(ln_Comando, 0));
            return lvalor;
        }

        /// <summary>
        /// Returns true when the vinculación's retirement cause is one of the causes in the
        /// comma-separated list. It counts matching rows after joining against causaretiro_tpp.
        /// </summary>
        public bool ObtenerCausaRetiro(decimal NumVinculacion, string CausaRetiro)
        {

            decimal vprov;
            vprov = new decimal();
            IDbCommand ln_Comando = Motor.CrearCommand(cnBD);
            // A null CausaRetiro throws NullReferenceException here; an empty string yields one
            // empty cause.
            string[] causas = CausaRetiro.Split(',');
            string lista = "";
            for (int i = 0; i < causas.Length; i++)
            {
                string causa = causas[i].Trim();
                // Strips one pair of surrounding single quotes so quoted lists also work. For
                // example "'A', 'B'" gives the causes A and B, bound as CausaRetiro0 and
                // CausaRetiro1. A lone "'" is kept because its length is 1.
                if (causa.Length > 1 && causa.StartsWith("'") && causa.EndsWith("'"))
                    causa = causa.Substring(1, causa.Length - 2);
                if (i > 0)
                    lista += ",";
                lista += Motor.CrearParam(ln_Comando, "CausaRetiro" + i.ToString(), causa);
            }
            // The IN list holds only parameter markers, so the cause values are never placed in
            // the SQL text.
            ln_Comando.CommandText = " Select Count (*)  From vinculacion_tpp v, causaretiro_tpp cr where v.codcausaretiro = cr.codcausaretiro And v.codcausaretiro in (" + lista + ") And v.numvinculacion=" + NumVinculacion.ToString();
            // The count is parsed from the scalar's text; any count above zero gives true.
            vprov = decimal.Parse(Motor.LeerEscalar(ln_Comando, "0").ToString());

            if (vprov > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gives the Sentencia table of the typed dataset, holding whatever the last Seleccionar
        /// call loaded.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsSentencia.Tables["Sentencia"]; }
        }

        /// <summary>
        /// Inserts one sentence row. Object parameters accept DBNull.Value for empty columns, but
        /// must not be null because their ToString is called for the audit text.
        /// </summary>
        public void Insertar(decimal NumVinculacion, string CodSentencia, DateTime FechaIni, DateTime FechaFin, object CodActoAdministrativo, object Fecha, object NumActoAdministrativo, decimal CodSentenciaTipo, decimal CodSentenciaMetodo, object FechaProceso, object Obs, object Estado)
        {
            // Built before the insert runs and written to the audit trail only once
            // EjecutarNoQuery has returned.
            string Datos = "SENTENCIA NumVinculacion=" + NumVinculacion.ToString()
                    + " CodSentencia=" + CodSentencia.ToString()
                    + " FechaIni=" + FechaIni.ToString()
                    + " FechaFin=" + FechaFin.ToString()
                    + " CodActoAdministrativo=" + CodActoAdministrativo.ToString()
                    + " Fecha=" + Fecha.ToString()
                    + " Obs" + Obs.ToString()
                    + " Estado"+Estado.ToString();

            using (IDbCommand cmdTmp = Motor.CrearCommand(cnBD))
            {
                // The permission check runs before any SQL, so a denied user never reaches the
                // insert.
                Motor.Seguridad.Permiso(SENTENCIA, "I");
                // Parameter names only need to match between CrearParam and ValorParam;
                // NUMACTOADMINISTRATIVO feeds the NUMEROACTOADMINISTRATIVO column.
                cmdTmp.CommandText = "INSERT INTO SENTENCIA_TCL(NUMVINCULACION, CODSENTENCIA, FECHAINI, FECHAFIN, CODACTOADMINISTRATIVO, FECHAACTOADMINISTRATIVO, NUMEROACTOADMINISTRATIVO, CODSENTENCIATIPO, CODSENTENCIAMETODO, FECHAPROCESO, OBS, ESTADO) VALUES ("
                                    + Motor.CrearParam(cmdTmp, "NUMVINCULACION") + ","
                                    + Motor.CrearParam(cmdTmp, "CODSENTENCIA") + ","
                                    + Motor.CrearParam(cmdTmp, "FECHAINI") + ","
                                    + Motor.CrearParam(cmdTmp, "FECHAFIN") + ","
                                    + Motor.CrearParam(cmdTmp, "CODACTOADMINISTRATIVO") + ","
                                    + Motor.CrearParam(cmdTmp, "FECHAACTOADMINISTRATIVO") + ","
                                    + Motor.CrearParam(cmdTmp, "NUMACTOADMINISTRATIVO") + ","
                                    + Motor.CrearParam(cmdTmp, "CODSENTENCIATIPO") + ","
                                    + Motor.CrearParam(cmdTmp, "CODSENTENCIAMETODO") + ","
                                    + Motor.CrearParam(cmdTmp, "FECHAPROCESO") + ","
                                    + Motor.CrearParam(cmdTmp, "OBS") + ","
                                    + Motor.CrearParam(cmdTmp, "ESTADO") + ")";
                
                Motor.ValorParam(cmdTmp, "NUMVINCULACION", NumVinculacion);
                Motor.ValorParam(cmdTmp, "CODSENTENCIA", CodSentencia);
                Motor.ValorParam(cmdTmp, "FECHAINI", FechaIni);
                Motor.ValorParam(cmdTmp, "FECHAFIN", FechaFin);
                Motor.ValorParam(cmdTmp, "CODACTOADMINISTRATIVO", CodActoAdministrativo);
                // Any non-DBNull value is turned back into a DateTime by parsing its text, so a
                // string must be in a format DateTime.Parse accepts under the current culture.
                Motor.ValorParam(cmdTmp, "FECHAACTOADMINISTRATIVO", Fecha != DBNull.Value ? DateTime.Parse(Fecha.ToString()) : Fecha);
                Motor.ValorParam(cmdTmp, "NUMACTOADMINISTRATIVO", NumActoAdministrativo);
                Motor.ValorParam(cmdTmp, "CODSENTENCIATIPO", CodSentenciaTipo);
                Motor.ValorParam(cmdTmp, "CODSENTENCIAMETODO", CodSentenciaMetodo);
                Motor.ValorParam(cmdTmp, "FECHAPROCESO", FechaProceso);
                Motor.ValorParam(cmdTmp, "OBS", Obs);
                Motor.ValorParam(cmdTmp, "ESTADO", Estado);
                Motor.EjecutarNoQuery(cmdTmp);
                Motor.Auditoria.Pista("CL", "Sentencia", "I", Datos);
            }
        }

        /// <summary>
        /// Updates the row found by both CodSentencia and NumVinculacion; those two keys appear
        /// only in the WHERE clause and are never changed.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, string CodSentencia, DateTime FechaIni, DateTime FechaFin, object CodActoAdministrativo, object Fecha, object NumActoAdministrativo, decimal CodSentenciaTipo, decimal CodSentenciaMetodo, object FechaProceso, object Obs, object Estado)
        {
            string Datos = "SENTENCIA NumVinculacion=" + NumVinculacion.ToString()
                    + " CodSentencia=" + CodSentencia.ToString()
                    + " FechaIni=" + FechaIni.ToString()
                    + " FechaFin=" + FechaFin.ToString()
                    + " CodActoAdministrativo=" + CodActoAdministrativo.ToString()
                    + " Fecha=" + Fecha.ToString()
                    + " Obs" + Obs.ToString()
                    + " Estado" + Estado.ToString();


            using (IDbCommand cmdTmp = Motor.CrearCommand(cnBD))
            {
                // Requires the update permission on SENTENCIA before the command text is even
                // built.
                Motor.Seguridad.Permiso(SENTENCIA, "U");
                cmdTmp.CommandText = "UPDATE SENTENCIA_TCL SET "
                                    + "FECHAINI=" + Motor.CrearParam(cmdTmp, "FECHAINI") + ","
                                    + "FECHAFIN=" + Motor.CrearParam(cmdTmp, "FECHAFIN") + ","
                                    + "CODACTOADMINISTRATIVO=" + Motor.CrearParam(cmdTmp, "CODACTOADMINISTRATIVO") + ","
                                    + "FECHAACTOADMINISTRATIVO=" + Motor.CrearParam(cmdTmp, "FECHAACTOADMINISTRATIVO") + ","
                                    + "NUMEROACTOADMINISTRATIVO=" + Motor.CrearParam(cmdTmp, "NUMACTOADMINISTRATIVO") + ","
                                    + "CODSENTENCIATIPO=" + Motor.CrearParam(cmdTmp, "CODSENTENCIATIPO") + ","
                                    + "CODSENTENCIAMETODO=" + Motor.CrearParam(cmdTmp, "CODSENTENCIAMETODO") + ","
                                    + "FECHAPROCESO=" + Motor.CrearParam(cmdTmp, "FECHAPROCESO") + ","
                                    + "OBS=" + Motor.CrearParam(cmdTmp, "OBS") + ","
                                    + "ESTADO=" + Motor.CrearParam(cmdTmp, "ESTADO")
                                    + " WHERE CODSENTENCIA=" + Motor.CrearParam(cmdTmp, "CODSENTENCIA")
                                    + " AND NUMVINCULACION=" + Motor.CrearParam(cmdTmp, "NUMVINCULACION");

                Motor.ValorParam(cmdTmp, "NUMVINCULACION", NumVinculacion);
                Motor.ValorParam(cmdTmp, "CODSENTENCIA", CodSentencia);
                Motor.ValorParam(cmdTmp, "FECHAINI", FechaIni);
                Motor.ValorParam(cmdTmp, "FECHAFIN", FechaFin);
                Motor.ValorParam(cmdTmp, "CODACTOADMINISTRATIVO", CodActoAdministrativo);
                // Same DBNull-or-parse rule for the act date as in Insertar.
                Motor.ValorParam(cmdTmp, "FECHAACTOADMINISTRATIVO", Fecha != DBNull.Value ? DateTime.Parse(Fecha.ToString()) : Fecha);
                Motor.ValorParam(cmdTmp, "NUMACTOADMINISTRATIVO", NumActoAdministrativo);
                Motor.ValorParam(cmdTmp, "CODSENTENCIATIPO", CodSentenciaTipo);
                Motor.ValorParam(cmdTmp, "CODSENTENCIAMETODO", CodSentenciaMetodo);
                Motor.ValorParam(cmdTmp, "FECHAPROCESO", FechaProceso);
                Motor.ValorParam(cmdTmp, "OBS", Obs);
                Motor.ValorParam(cmdTmp, "ESTADO", Estado);
                Motor.EjecutarNoQuery(cmdTmp);
                // Audited only after the update returns; the audit text records the values sent,
                // not the rows affected.
                Motor.Auditoria.Pista("CL", "Sentencia", "U", Datos);
            }
        }

        /// <summary>
        /// Loads the sentences of one vinculación into the typed dataset. It checks access for that
        /// specific vinculación, not the generic SENTENCIA permission.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion)
        {
            string Criterio = " NumVinculacion = " + NumVinculacion.ToString();
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
          
            // Must be set before CargarDatos, because daDatos runs dcSel with whatever value the
            // parameter holds.
            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            
            Motor.CargarDatos(dsSentencia, daDatos, "Sentencia");
            Motor.Auditoria.Pista("CL", "Sentencia", "S", Criterio);
        }

        /// <summary>
        /// Deletes every row with the given CodSentencia, whatever its vinculación, and returns a
        /// message instead of throwing when the delete fails.
        /// </summary>
        public string Eliminar(string codsentencia)
        {
            // Sits outside the try, so a permission failure propagates to the caller instead of
            // becoming the returned message.
            Motor.Seguridad.Permiso(SENTENCIA, "D");
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            string respuesta = "";
            cmd.CommandText = "DELETE From Sentencia_TCL Where CodSentencia=" + Motor.CrearParam(cmd, "CodSentencia");
            // A null code is bound as DBNull.Value.
            Motor.ValorParam(cmd, "CodSentencia", (object)codsentencia ?? DBNull.Value);
            try
            {
                Motor.EjecutarNoQuery(cmd);
                respuesta = "Registro eliminado exitosamente";
                string Datos = " CodSentencia = " + codsentencia;
                Motor.Auditoria.Pista("CL", "Sentencia", "D", Datos);
            }
            catch (Exception exp)
            {
                // The exception message becomes the return value, and no audit entry is written in
                // that case.
                respuesta = exp.Message;
            }
            return respuesta;
        }

        /// <summary>
        /// Returns a new DataSet with one table, Sentencia_TCL, listing the employee's sentences
        /// for the vinculación with the employee name and sentence type description. The result
        /// comes from an inner join of four tables on both filters.
        /// </summary>
        public DataSet CargarFiltro(string CodEmpleado, string NumVinculacion)
        {
            DataSet ls_dsFiltro =new DataSet();
            DataTable dt_tablaSentencia = new DataTable("Sentencia_TCL");
            string ls_SQL;
            using (IDbCommand ln_Comando = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso(SENTENCIA, "S");
                ls_SQL = "SELECT s.numvinculacion, e.empleado, s.codsentencia, ts.sentenciatipo, s.fechaini, s.fechafin";
                ls_SQL += " FROM SENTENCIA_TCL s, SENTENCIATIPO_TCL ts, Empleado_VIPP E, VINCULACION_TPP v";
                ls_SQL += " WHERE e.codempleado = v.codempleado ";
                ls_SQL += " AND v.numvinculacion = s.numvinculacion ";
                ls_SQL += " AND s.codsentenciatipo = ts.codsentenciatipo ";
                // Each parameter's value is set right after its marker is created; both filters
                // are bound, not concatenated.
                ls_SQL += " AND e.codempleado=" + Motor.CrearParam(ln_Comando, "CODEMPLEADO");
                Motor.ValorParam(ln_Comando, "CODEMPLEADO", CodEmpleado);
                ls_SQL += " AND v.numvinculacion=" + Motor.CrearParam(ln_Comando, "NUMVINCULACION");
                Motor.ValorParam(ln_Comando, "NUMVINCULACION", NumVinculacion);

                #region Se agrega para verificar error en la generación de la consulta
                
                try
                {
                    ln_Comando.CommandText = ls_SQL;
                    Motor.CargarDatos(dt_tablaSentencia, ln_Comando, true);
                }
                catch (Exception e)
                {
                    // Rethrows with the failing SQL and employee code added to the message,
                    // keeping the original exception's inner exception as the new inner exception.
                    throw new Exception(e.Message + ls_SQL + "- COdEmpleado:" + CodEmpleado.ToString(), e.InnerException);
                }
                #endregion
            }

            ls_dsFiltro.Tables.Add(dt_tablaSentencia);
            return ls_dsFiltro;
        }

        public IDbCommand CargarFiltroII(string CodEmpleado, string NumVinculacion)
        {
            IDbCommand ln_Comando;
            using (ln_Comando = Motor.CrearCommand(cnBD))
            {

                ln_Comando.CommandText += " AND codempleado=" + Motor.CrearParam(ln_Comando, "codempleado", CodEmpleado);
                ln_Comando.CommandText += " AND NumVinculacion=" + Motor.CrearParam(ln_Comando, "NumVinculacion", NumVinculacion);
            }
            return ln_Comando;
        }

        /// <summary>
        /// Uses its own connection, disposed at the end of the block, instead of the shared cnBD;
        /// returns the employee code as a decimal.
        /// </summary>
        public decimal ObtenerCodEmpleado(decimal NumVinculacion)
        {
            using (IDbConnection ln_Conexion = Motor.CrearConnection())
            using (IDbCommand ln_Comando = Motor.CrearCommand(ln_Conexion))
            {
                // The value goes straight into the three-argument CrearParam overload, the same
                // way ObtenerCausaRetiro binds its causes.
                ln_Comando.CommandText = "SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion =" + Motor.CrearParam(ln_Comando, "NumVinculacion", NumVinculacion);
                return Convert.ToDecimal(Motor.LeerEscalar(ln_Comando, 0));
            }
        }

    }

    /// <summary>
    /// Objeto para acceso a Métodos de Sentencia
    /// </summary>
    public class MetodoLsSel : LsSel
    {
        /// <summary>
        /// Configures the lookup over SentenciaMetodo_TCL with CodSentenciaMetodo as the code
        /// column and SentenciaMetodo as the text, then sets AgregarItemTodo from the argument.
        /// </summary>
        public MetodoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "SentenciaMetodo_TCL", "CodSentenciaMetodo", "SentenciaMetodo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Objeto para acceso a Tipos de Sentencia
    /// </summary>
    public class TipoSentenciaLsSel : LsSel
    {
        /// <summary>
        /// Same setup as MetodoLsSel but over SentenciaTipo_TCL, with CodSentenciaTipo as the code
        /// column and SentenciaTipo as the text.
        /// </summary>
        public TipoSentenciaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "SentenciaTipo_TCL", "CodSentenciaTipo", "SentenciaTipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
