/*
 * Reads, validates, inserts, updates and deletes tutor bank-account rows in table
 * InformacionBancariaTutor_TPP, keyed by employee code and account number, and records each change
 * in an audit trail. The constructor prepares fixed parameterized commands on one shared
 * connection, and the public methods only bind values and run them through Motor. Each write first
 * checks a permission letter, then reloads the affected row with Seleccionar and serializes it to
 * JSON for Motor.Auditoria.Pista. That reload fills the shared dataset that DataSource exposes.
 * The two Validar methods run date-overlap queries on a connection of their own and report
 * conflicts by throwing ApplicationException.
 */
using System;
using System.Globalization;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Web;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Gets Motor from BaseBD; every command field except dcUpdAnt gets its SQL text once in the
    /// constructor and is reused across calls, so parameter values from one call stay bound until
    /// the next call overwrites them.
    /// </summary>
    public class InformacionBancariaTutorBD : BaseBD
    {

        /// <summary>
        /// Holds whatever the most recent Seleccionar loaded, including the reloads that Borrar,
        /// Actualizar, Insertar and the audit helpers make internally.
        /// </summary>
        public DataTable DataSource { get { return dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]; } }

        InformacionBancariaTutorDs dsInformacionBancariaTutor;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        /// <summary>
        /// Has no SQL text until Insertar builds one on each call.
        /// </summary>
        IDbCommand dcUpdAnt;
        IDbCommand dcUpdCuentaNomina;
        IDbCommand dcDel;
        IDbCommand dcSel;
        /// <summary>
        /// Filters by employee only; daFiltro wraps it so the one-argument Seleccionar loads every
        /// account of an employee.
        /// </summary>
        IDbCommand dcSelFiltro;
        IDbConnection cnBD;
        IDbDataAdapter daDatos;
        IDbDataAdapter daFiltro;
        public DataSet dsFiltro;

        /// <summary>
        /// Before-image JSON of the row captured by the last Actualizar; stays null until then and
        /// is what ActualizarAuditoria later writes as the previous value.
        /// </summary>
        string sValorAnterior = null;

        public InformacionBancariaTutorBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsInformacionBancariaTutor = new InformacionBancariaTutorDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdAnt = Motor.CrearCommand(cnBD);
            dcUpdCuentaNomina = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // The adapter wraps dcSel, so the CodEmpleado and NumCuenta bound on dcSel decide
            // which rows CargarDatos loads through daDatos.
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcSelFiltro = Motor.CrearCommand(cnBD);
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // CrearParam returns the placeholder text spliced into the SQL, and ValorParam later
            // fills it by the same name; only the two period dates are typed as Date, and
            // FechaCreacion is inserted once and never touched by the update.
            dcIns.CommandText = "Insert into InformacionBancariaTutor_TPP(CodEmpleado,NumCuenta,CedulaTutor,CodTipoDocumento,Nombre1,Nombre2,Apellido1,Apellido2,Parentesco,CodBanco,CodCiudad,FechaInicio,FechaFin,CodCuentaTipo,ActoAdministrativoTipo,ActoAdministrativoFecha,ActoAdministrativoNumero, FechaCreacion) values(" + Motor.CrearParam(dcIns,"CodEmpleado")+ "," + Motor.CrearParam(dcIns,"NumCuenta")+ "," + Motor.CrearParam(dcIns,"CedulaTutor")+ "," + Motor.CrearParam(dcIns, "CodTipoDocumento") + "," + Motor.CrearParam(dcIns, "Nombre1") + "," + Motor.CrearParam(dcIns, "Nombre2") + "," + Motor.CrearParam(dcIns, "Apellido1") + "," + Motor.CrearParam(dcIns, "Apellido2") + "," + Motor.CrearParam(dcIns, "Parentesco") + "," + Motor.CrearParam(dcIns, "CodBanco")+ "," + Motor.CrearParam(dcIns, "CodCiudad")+ "," + Motor.CrearParam(dcIns, "FechaInicio", DbType.Date)+ "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date)+ "," + Motor.CrearParam(dcIns, "CodCuentaTipo")+ "," + Motor.CrearParam(dcIns, "ActoAdministrativoTipo")+ "," + Motor.CrearParam(dcIns, "ActoAdministrativoFecha")+ "," + Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + "," + Motor.CrearParam(dcIns, "FechaCreacion") + ")";
            // Rewrites every column except the key pair and FechaCreacion, matching on CodEmpleado
            // and NumCuenta together.
            dcUpd.CommandText = "UPDATE InformacionBancariaTutor_TPP SET CedulaTutor = " + Motor.CrearParam(dcUpd, "CedulaTutor")+ ",CodTipoDocumento = " + Motor.CrearParam(dcUpd, "CodTipoDocumento") + ",Nombre1 = " + Motor.CrearParam(dcUpd, "Nombre1") + ",Nombre2 = " + Motor.CrearParam(dcUpd, "Nombre2") + ",Apellido1 = " + Motor.CrearParam(dcUpd, "Apellido1") + ",Apellido2 = " + Motor.CrearParam(dcUpd, "Apellido2") + ",Parentesco = " + Motor.CrearParam(dcUpd, "Parentesco") + ",CodBanco = " + Motor.CrearParam(dcUpd, "CodBanco")+ ",CodCiudad = " + Motor.CrearParam(dcUpd, "CodCiudad")+ ",FechaInicio = " + Motor.CrearParam(dcUpd, "FechaInicio", DbType.Date)+ ",FechaFin = " + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date)+ ",CodCuentaTipo = " + Motor.CrearParam(dcUpd, "CodCuentaTipo")+ ",ActoAdministrativoTipo = " + Motor.CrearParam(dcUpd, "ActoAdministrativoTipo")+ ",ActoAdministrativoFecha = " + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha")+ ",ActoAdministrativoNumero = " + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") +" WHERE CodEmpleado = " + Motor.CrearParam(dcUpd,"CodEmpleado")+ " AND NumCuenta = " + Motor.CrearParam(dcUpd,"NumCuenta")+ "";
            dcDel.CommandText = "DELETE FROM InformacionBancariaTutor_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcDel,"CodEmpleado") + " AND NumCuenta = " + Motor.CrearParam(dcDel,"NumCuenta") + "";
            // Single-row read by the full key; dcSelFiltro below has the same column list but
            // filters on CodEmpleado alone.
            dcSel.CommandText = "SELECT CodEmpleado, NumCuenta, CedulaTutor, CodTipoDocumento, Nombre1, Nombre2, Apellido1, Apellido2, Parentesco, CodBanco, CodCiudad, FechaInicio, FechaFin, CodCuentaTipo, ActoAdministrativoTipo, ActoAdministrativoFecha, ActoAdministrativoNumero, FechaCreacion FROM InformacionBancariaTutor_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcSel,"CodEmpleado") + " AND NumCuenta = " + Motor.CrearParam(dcSel,"NumCuenta") + "";
            dcSelFiltro.CommandText = "SELECT CodEmpleado, NumCuenta, CedulaTutor, CodTipoDocumento, Nombre1, Nombre2, Apellido1, Apellido2, Parentesco, CodBanco, CodCiudad, FechaInicio, FechaFin, CodCuentaTipo, ActoAdministrativoTipo, ActoAdministrativoFecha, ActoAdministrativoNumero, FechaCreacion FROM InformacionBancariaTutor_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcSelFiltro, "CodEmpleado") + "";
        }

        /// <summary>
        /// Rejects a new tutor period when the employee already has any row starting on or after
        /// fechaIni, or any row ending on or after fechaIni, comparing date parts only; for example
        /// an existing period ending on day 30 and a new start on day 15 of the same month fails
        /// the second check.
        /// </summary>
        public void ValidarInsertar(DateTime fechaIni, object fechaFin, string cedulaTutor, decimal codEmpleado)
        {
            // A separate connection is opened and disposed here, so these checks do not touch cnBD
            // or the prepared commands.
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                {
										// The employee code is written into the SQL text, while
										// the date goes through a DateTime parameter compared
										// against the truncated column.
										dcSel.CommandText = "select fechainicio, cedulatutor from informacionbancariatutor_tpp "
																	 + string.Format("where codempleado = {0} ", codEmpleado)
																	 + "and " + Motor.Sql.TruncDate("fechainicio") + " >= " + Motor.CrearParam(dcSel, "fechainicio", DbType.DateTime)
																	 + " order by fechainicio asc";
                    Motor.ValorParam(dcSel, "fechainicio", fechaIni);


                    // The first row read throws, so the loop amounts to a test for whether any
                    // matching row exists.
                    IDataReader drSel = Motor.EjecutarReader(dcSel);
                    while (drSel.Read())
                    {
                        DateTime fechaInicio = DateTime.Parse(drSel["fechainicio"].ToString());
                        string cedulaTutor1 = drSel["cedulatutor"].ToString();
                        throw new ApplicationException("Ya existe un tutor para la fecha seleccionada");
                    }
                    // The first reader is closed before the second command runs on the same
                    // connection.
                    drSel.Close();
                }

                using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                {
                    // Under SQL comparison rules a row whose fechafin is NULL does not satisfy >=,
                    // so an open-ended period never trips this check; Insertar closes such periods
                    // instead.
                    dcSel.CommandText = "select fechafin, cedulatutor from informacionbancariatutor_tpp "
                                                     + string.Format("where codempleado = {0} ", codEmpleado)
                                                     + "and " + Motor.Sql.TruncDate("fechafin") + " >= " + Motor.CrearParam(dcSel, "fechafin", DbType.DateTime)
                                                     + " order by fechainicio asc";
                    // Binds fechaIni, not fechaFin, so the test is whether any existing period
                    // ends on or after the new start day.
                    Motor.ValorParam(dcSel, "fechafin", fechaIni);


                    IDataReader drSel = Motor.EjecutarReader(dcSel);
                    while (drSel.Read())
                    {
                        DateTime fechaFin1 = DateTime.Parse(drSel["fechafin"].ToString());
                        string cedulaTutor1 = drSel["cedulatutor"].ToString();
                        throw new ApplicationException("Ya existe un tutor programado hasta la fecha " + fechaFin1.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Same two queries as ValidarInsertar, but rows whose cedulatutor equals cedulaTutor are
        /// ignored, so a tutor's own rows never block an edit; an ordinal string comparison is
        /// used, so "123" and "0123" count as different tutors.
        /// </summary>
        public void ValidarActualizar(DateTime fechaIni, object fechaFin, string cedulaTutor, decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                cnBD.Open();
                using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                {
                    dcSel.CommandText = "select fechainicio, cedulatutor from informacionbancariatutor_tpp "
                                                     + string.Format("where codempleado = {0} ", codEmpleado)
                                                     + "and " + Motor.Sql.TruncDate("fechainicio") + " >= " + Motor.CrearParam(dcSel, "fechainicio", DbType.DateTime)
                                                     + " order by fechainicio asc";
                    Motor.ValorParam(dcSel, "fechainicio", fechaIni);


                    IDataReader drSel = Motor.EjecutarReader(dcSel);
                    while (drSel.Read())
                    {
                        DateTime fechaInicio = DateTime.Parse(drSel["fechainicio"].ToString());
                        string cedulaTutor1 = drSel["cedulatutor"].ToString();
                        if (cedulaTutor1.ToString() != cedulaTutor)
                        {
                            throw new ApplicationException("Ya existe un tutor para la fecha seleccionada");
                        }
                    }
                    drSel.Close();
                }

                using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                {
                    dcSel.CommandText = "select fechafin, cedulatutor from informacionbancariatutor_tpp "
                                                     + string.Format("where codempleado = {0} ", codEmpleado)
                                                     + "and " + Motor.Sql.TruncDate("fechafin") + " >= " + Motor.CrearParam(dcSel, "fechafin", DbType.DateTime)
                                                     + " order by fechainicio asc";
                    Motor.ValorParam(dcSel, "fechafin", fechaIni);


                    IDataReader drSel = Motor.EjecutarReader(dcSel);
                    while (drSel.Read())
                    {
                        DateTime fechaFin1 = DateTime.Parse(drSel["fechafin"].ToString());
                        string cedulaTutor1 = drSel["cedulatutor"].ToString();
                        // Only a row belonging to another tutor raises the error; matching rows
                        // are skipped and the loop keeps reading.
                        if (cedulaTutor1.ToString() != cedulaTutor)
                        {
                            throw new ApplicationException("Ya existe un tutor programado hasta la fecha " + fechaFin1.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the row identified by the key after checking permission "D".
        /// </summary>
        public void Borrar(decimal CodEmpleado,string NumCuenta)
        {
            Motor.Seguridad.Permiso("InformacionBancariaTutor","D");
            Motor.ValorParam(dcDel,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcDel,"NumCuenta",NumCuenta);
            
            // Loads the row before the delete runs; after the delete the reload would find
            // nothing, and the audit entry would carry no data.
            Seleccionar(CodEmpleado,NumCuenta);
            string json_compilado = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
            
            Motor.EjecutarNoQuery(dcDel);
            // The new-value slot is empty and the deleted row's JSON goes in the previous-value
            // slot, the same order Actualizar uses.
            Motor.Auditoria.Pista(CodEmpleado,"PP","InformacionBancariaTutor","D","",json_compilado);
        }

		/// <summary>
		/// Updates one row after checking permission "U". Passing esTransaccionAuditoria as true
		/// skips the audit entry so the caller can write it later with ActualizarAuditoria, which
		/// reads the before-image kept in sValorAnterior.
		/// </summary>
		public void Actualizar(decimal CodEmpleado,string NumCuenta,string CedulaTutor,string Nombre1,string Nombre2,string Apellido1,string Apellido2,string Parentesco,decimal CodBanco,decimal CodCiudad,DateTime FechaIni,object FechaFin,decimal CodCuentaTipo,decimal ActoAdministrativoTipo,DateTime ActoAdministrativoFecha,string ActoAdministrativoNumero, decimal CodTipoDocumento, bool esTransaccionAuditoria = false)
        {
            Motor.Seguridad.Permiso("InformacionBancariaTutor","U");
            Motor.ValorParam(dcUpd,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcUpd,"NumCuenta",NumCuenta);
			Motor.ValorParam(dcUpd, "CedulaTutor", CedulaTutor);
			Motor.ValorParam(dcUpd, "CodTipoDocumento", CodTipoDocumento);
			Motor.ValorParam(dcUpd, "Nombre1", Nombre1);
			Motor.ValorParam(dcUpd, "Nombre2", Nombre2);
			Motor.ValorParam(dcUpd, "Apellido1", Apellido1);
			Motor.ValorParam(dcUpd, "Apellido2", Apellido2);
			Motor.ValorParam(dcUpd, "Parentesco", Parentesco);
			Motor.ValorParam(dcUpd, "CodBanco", CodBanco);
			Motor.ValorParam(dcUpd, "CodCiudad", CodCiudad);
			Motor.ValorParam(dcUpd, "FechaInicio", FechaIni);
			Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
			Motor.ValorParam(dcUpd, "CodCuentaTipo", CodCuentaTipo);
			Motor.ValorParam(dcUpd, "ActoAdministrativoTipo", ActoAdministrativoTipo);
			Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
			Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            
            // The before-image has to be taken before dcUpd runs; it overwrites sValorAnterior, so
            // only the latest update's snapshot survives on this instance.
            Seleccionar(CodEmpleado,NumCuenta);
            sValorAnterior = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
            
            Motor.EjecutarNoQuery(dcUpd);

            if (!esTransaccionAuditoria)
            {
                // Reloads after the update so the entry holds both the new JSON and the
                // before-image.
                Seleccionar(CodEmpleado, NumCuenta);
                string json_compilado = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
                Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancariaTutor", "U", json_compilado, sValorAnterior);
            }
        }

        /// <summary>
        /// Writes the deferred update entry using the stored before-image; nothing is written if no
        /// Actualizar has stored one, and sValorAnterior is left in place afterwards.
        /// </summary>
        public void ActualizarAuditoria(decimal CodEmpleado, string NumCuenta) {
          if (!string.IsNullOrWhiteSpace(sValorAnterior)) {
            Seleccionar(CodEmpleado, NumCuenta);
            string json_compilado = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancariaTutor", "U", json_compilado, sValorAnterior);
          }
        }

        /// <summary>
        /// Writes an insert entry from a fresh reload; unlike Insertar it does not skip a blank
        /// JSON result.
        /// </summary>
        public void InsertarAuditoria(decimal CodEmpleado, string NumCuenta) {
          Seleccionar(CodEmpleado, NumCuenta);
          string json_compilado = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
          Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancariaTutor", "I", json_compilado);
        }

        /// <summary>
        /// When disposing, releases the shared connection, the dataset and most prepared commands;
        /// the fields are nulled either way before BaseBD finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsInformacionBancariaTutor.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcUpdCuentaNomina.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();       
            }

            cnBD = null;
            dsInformacionBancariaTutor = null;
            dcIns = null;
            dcUpd = null;
            dcUpdCuentaNomina = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts a new tutor period after checking permission "I", closing the employee's
        /// currently open period first.
        /// </summary>
        public void Insertar(decimal CodEmpleado,string NumCuenta,string CedulaTutor,string Nombre1,string Nombre2,string Apellido1,string Apellido2,string Parentesco,decimal CodBanco,decimal CodCiudad,DateTime FechaIni,object FechaFin,decimal CodCuentaTipo,decimal ActoAdministrativoTipo,DateTime ActoAdministrativoFecha,string ActoAdministrativoNumero, decimal CodTipoDocumento)
        {
            Motor.Seguridad.Permiso("InformacionBancariaTutor","I");
            // Every row of this employee with no end date gets the day before FechaIni as its end,
            // for example a start on day 10 closes the old period on day 9; the date is written
            // into the SQL as a dd/MM/yy text literal.
            dcUpdAnt.CommandText = @"UPDATE informacionbancariatutor_tpp
                                    SET fechafin = '" + FechaIni.AddDays(-1).ToString("dd/MM/yy") + @"'
                                    WHERE codempleado = "+CodEmpleado.ToString()+ @" AND fechafin IS NULL";
            // Runs before the insert, so the new row, whose FechaFin may itself be null, is never
            // closed by this same statement.
            Motor.EjecutarNoQuery(dcUpdAnt);

            Motor.ValorParam(dcIns,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcIns,"NumCuenta",NumCuenta);
			Motor.ValorParam(dcIns, "CedulaTutor", CedulaTutor);
			Motor.ValorParam(dcIns, "CodTipoDocumento", CodTipoDocumento);
			Motor.ValorParam(dcIns, "Nombre1", Nombre1);
			Motor.ValorParam(dcIns, "Nombre2", Nombre2);
			Motor.ValorParam(dcIns, "Apellido1", Apellido1);
			Motor.ValorParam(dcIns, "Apellido2", Apellido2);
			Motor.ValorParam(dcIns, "Parentesco", Parentesco);
			Motor.ValorParam(dcIns, "CodBanco", CodBanco);
			Motor.ValorParam(dcIns, "CodCiudad", CodCiudad);
			Motor.ValorParam(dcIns, "FechaInicio", FechaIni);
			Motor.ValorParam(dcIns, "FechaFin", FechaFin);
			Motor.ValorParam(dcIns, "CodCuentaTipo", CodCuentaTipo);
			Motor.ValorParam(dcIns, "ActoAdministrativoTipo", ActoAdministrativoTipo);
			Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
			Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
			// Creation time comes from the application server's local clock, not from the
			// database.
			Motor.ValorParam(dcIns, "FechaCreacion", DateTime.Now);

			Motor.EjecutarNoQuery(dcIns);

            // The new row is reloaded by key to build the insert entry; the entry is skipped if
            // serialization produced only whitespace or nothing.
            Seleccionar(CodEmpleado,NumCuenta);
            string json_compilado = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
            if (!string.IsNullOrWhiteSpace(json_compilado))
                Motor.Auditoria.Pista(CodEmpleado,"PP","InformacionBancariaTutor","I",json_compilado);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. ab'c
        /// becomes ab''c; a null value would throw, so callers check for null first.
        /// </summary>
        private static string Escapar(object valor)
        {
            return valor.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Formats with the invariant culture so the decimal separator is always a dot, e.g. 12.5
        /// becomes 12.5 whatever the thread culture; a non-numeric string throws FormatException.
        /// </summary>
        private static string Numero(object valor)
        {
            return Convert.ToDecimal(valor).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a new command on cnBD whose text is only a chain of conditions, each starting
        /// with AND, one per argument that is neither null nor empty; with every argument empty the
        /// text stays empty. The text is valid SQL only when added after an existing WHERE clause.
        /// </summary>
        public IDbCommand CargarFiltro(Object CodEmpleado,Object NumCuenta,Object CedulaTutor,Object Nombre1,Object Nombre2,Object Apellido1,Object Apellido2,Object Parentesco,Object CodBanco,Object CodCiudad,Object FechaInicio,Object FechaFin,Object CodCuentaTipo,Object ActoAdministrativoTipo,Object ActoAdministrativoFecha,Object ActoAdministrativoNumero)
        {
            IDbCommand dcCmd;
            dcCmd = Motor.CrearCommand(cnBD);
            {
                if (CodEmpleado != null)
                    if (!String.IsNullOrEmpty(CodEmpleado.ToString()))
                        dcCmd.CommandText += " AND CODEMPLEADO = " + Numero(CodEmpleado);
                if (NumCuenta != null)
                    if (!String.IsNullOrEmpty(NumCuenta.ToString()))
                        dcCmd.CommandText += " AND NUMCUENTA = '" + Escapar(NumCuenta) + "'";
                if (CedulaTutor != null)
                    if (!String.IsNullOrEmpty(CedulaTutor.ToString()))
                        dcCmd.CommandText += " AND CEDULATUTOR = '" + Escapar(CedulaTutor) + "'";
                // Name fields match as substrings through LIKE with wildcards on both sides; the
                // other text fields need an exact match.
                if (Nombre1 != null)
                    if (!String.IsNullOrEmpty(Nombre1.ToString()))
                        dcCmd.CommandText += " AND NOMBRE1 LIKE '%" + Escapar(Nombre1) + "%'";
                if (Nombre2 != null)
                    if (!String.IsNullOrEmpty(Nombre2.ToString()))
                        dcCmd.CommandText += " AND NOMBRE2 LIKE '%" + Escapar(Nombre2) + "%'";
                if (Apellido1 != null)
                    if (!String.IsNullOrEmpty(Apellido1.ToString()))
                        dcCmd.CommandText += " AND APELLIDO1 LIKE '%" + Escapar(Apellido1) + "%'";
                if (Apellido2 != null)
                    if (!String.IsNullOrEmpty(Apellido2.ToString()))
                        dcCmd.CommandText += " AND APELLIDO2 LIKE '%" + Escapar(Apellido2) + "%'";
                if (Parentesco != null)
                    if (!String.IsNullOrEmpty(Parentesco.ToString()))
                        dcCmd.CommandText += " AND PARENTESCO = '" + Escapar(Parentesco) + "'";
                if (CodBanco != null)
                    if (!String.IsNullOrEmpty(CodBanco.ToString()))
                        dcCmd.CommandText += " AND CODBANCO = " + Numero(CodBanco);
                if (CodCiudad != null)
                    if (!String.IsNullOrEmpty(CodCiudad.ToString()))
                        dcCmd.CommandText += " AND CODCIUDAD = " + Numero(CodCiudad);
                // Dates are compared on the date part only, against the value's short-date string
                // in the current culture, so the database has to read that culture's format.
                if (FechaInicio != null)
                    if (!String.IsNullOrEmpty(FechaInicio.ToString()))
                        dcCmd.CommandText += " AND " + Motor.Sql.TruncDate("FECHAINICIO") + " = '" + Convert.ToDateTime(FechaInicio).ToShortDateString () + "'";
                if (FechaFin != null)
                    if (!String.IsNullOrEmpty(FechaFin.ToString()))
                        dcCmd.CommandText += " AND " + Motor.Sql.TruncDate("FECHAFIN") + " = '" + Convert.ToDateTime(FechaFin).ToShortDateString() + "'";
                if (CodCuentaTipo != null)
                    if (!String.IsNullOrEmpty(CodCuentaTipo.ToString()))
                        dcCmd.CommandText += " AND CODCUENTATIPO = " + Numero(CodCuentaTipo);
                if (ActoAdministrativoTipo != null)
                    if (!String.IsNullOrEmpty(ActoAdministrativoTipo.ToString()))
                        dcCmd.CommandText += " AND ACTOADMINISTRATIVOTIPO = " + Numero(ActoAdministrativoTipo);
                if (ActoAdministrativoFecha != null)
                    if (!String.IsNullOrEmpty(ActoAdministrativoFecha.ToString()))
                        dcCmd.CommandText += " AND " + Motor.Sql.TruncDate("ACTOADMINISTRATIVOFECHA") + " = '" + Convert.ToDateTime(ActoAdministrativoFecha).ToShortDateString () + "'";
                if (ActoAdministrativoNumero != null)
                    if (!String.IsNullOrEmpty(ActoAdministrativoNumero.ToString()))
                        dcCmd.CommandText += " AND ACTOADMINISTRATIVONUMERO = '" + Escapar(ActoAdministrativoNumero) + "'";
            }

            return dcCmd;
        }
        /// <summary>
        /// Same scheme as CargarFiltro, limited to the employee code.
        /// </summary>
        public IDbCommand CargarFiltroEmpleado(Object CodEmpleado)
        {
            IDbCommand dcCmd;
            dcCmd = Motor.CrearCommand(cnBD);
            {
                if (CodEmpleado != null)
                    if (!String.IsNullOrEmpty(CodEmpleado.ToString()))
                        dcCmd.CommandText += " AND CODEMPLEADO = " + Numero(CodEmpleado);
            }

            return dcCmd;
        }

        /// <summary>
        /// Loads one row by the full key after checking permission "S", then logs a read entry;
        /// because the write methods call this, each write also produces a read entry under the
        /// name InformacionBancaria.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado,string NumCuenta)
        {
            Motor.Seguridad.Permiso("InformacionBancariaTutor","S");
            Motor.ValorParam(dcSel,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcSel,"NumCuenta",NumCuenta);
            Motor.CargarDatos(dsInformacionBancariaTutor,daDatos,"InformacionBancariaTutor_TPP");
            string json_compilado = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado,"PP","InformacionBancaria","S",json_compilado);
        }
        /// <summary>
        /// Loads every account row of the employee through daFiltro into the same table, so
        /// DataSource then holds all of them.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado)
        {
            Motor.Seguridad.Permiso("InformacionBancariaTutor", "S");
            Motor.ValorParam(dcSelFiltro, "CodEmpleado", CodEmpleado);
            Motor.CargarDatos(dsInformacionBancariaTutor, daFiltro, "InformacionBancariaTutor_TPP");
            string json_compilado = Motor.Auditoria.SerializarJson(dsInformacionBancariaTutor.Tables["InformacionBancariaTutor_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancaria", "S", json_compilado);
        }
    }
}
