/*
 * Reads and writes rows of the VariableEsquema_TCL table, each identified by the pair CodVariable
 * plus Secuencia and carrying a date range, a schema code and a value. The constructor builds one
 * shared connection and a set of parameterised commands once; the public methods then only fill
 * parameter values and run them through Motor. Every change is wrapped by a permission check and
 * an audit trail entry, and updates and deletes first load the current row into the shared dataset
 * so its JSON can be logged. The Calcula and Verifica helpers build throwaway SQL commands that
 * look for overlapping date ranges and the next sequence number.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD {
    /// <summary>
    /// Clase de acceso a BD para VariableEsquema.
    /// </summary>
    public class VariableEsquemaBD : BaseBD {

        /// <summary>
        /// Holds the single row last loaded by either Seleccionar overload; DataSource exposes it,
        /// and the update and delete methods read it for their audit snapshots.
        /// </summary>
        private VariableEsquemaDs dsVariableEsquema;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcUpdRegistro;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Every command in the class, including the temporary ones in the helper methods, is
        /// created on this one connection.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Only assigned by CargarFiltro, so it stays null until that method has run.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="MotorBD">El objeto de acceso al motor de BD</param>
        public VariableEsquemaBD(Motor MotorBD) : base(MotorBD) {
            // The typed dataset must exist before daDatos fills its "VariableEsquema_TCL" table.
            dsVariableEsquema = new VariableEsquemaDs();

            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdRegistro = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // Built over dcSel, so every CargarDatos call with daDatos runs whatever CodVariable
            // and Secuencia values were last put on dcSel.
            daDatos = Motor.CrearDataAdapter(dcSel);


            // The text returned by each CrearParam call is spliced into the SQL where the value
            // goes, and the parameter is registered on dcIns under the same name that Insertar
            // later fills.
            dcIns.CommandText= "Insert into VariableEsquema_TCL(FechaIni,CodVariable,FechaFin,CodEsquema,Valor,Secuencia) values(" +
                Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "CodVariable") + "," +
                Motor.CrearParam(dcIns, "FechaFin", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "CodEsquema") + "," +
                Motor.CrearParam(dcIns, "Valor") + "," +
                Motor.CrearParam(dcIns, "Secuencia") + ")";
            
            // CodVariable and Secuencia appear only in the WHERE clause, so this statement can
            // never change a row's key.
            dcUpd.CommandText = "Update VariableEsquema_TCL set " +
                "FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date) + "," +
                "FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date) + "," +
                "CodEsquema=" + Motor.CrearParam(dcUpd, "CodEsquema") + "," +
                "Valor=" + Motor.CrearParam(dcUpd, "Valor") +
                " where CodVariable=" + Motor.CrearParam(dcUpd, "CodVariable") + " And Secuencia=" + Motor.CrearParam(dcUpd, "Secuencia");

            // Changes only the end date of one row, leaving its start date, schema and value
            // untouched.
            dcUpdRegistro.CommandText = "Update VariableEsquema_TCL set " +
                "FechaFin=" + Motor.CrearParam(dcUpdRegistro, "FechaFin", DbType.Date) +
                " Where CodVariable=" + Motor.CrearParam(dcUpdRegistro, "CodVariable") + " And Secuencia=" + Motor.CrearParam(dcUpdRegistro, "Secuencia");
            

            dcDel.CommandText = "Delete from VariableEsquema_TCL " +
                " where CodVariable=" + Motor.CrearParam(dcDel, "CodVariable") + " And Secuencia=" + Motor.CrearParam(dcDel, "Secuencia");

            // Column list matches the insert, so a loaded row serialises with the same fields an
            // insert writes.
            dcSel.CommandText = "Select FechaIni,CodVariable,FechaFin,CodEsquema,Valor,Secuencia from VariableEsquema_TCL " +
                " where CodVariable=" + Motor.CrearParam(dcSel, "CodVariable") + " And Secuencia=" + Motor.CrearParam(dcSel, "Secuencia");

        }

        protected override void Dispose(bool disposing) {
            if (disposing) {

               // Disposes the connection, dataset and five fixed commands; the adapters and the
               // filter objects are not touched here.
               cnBD.Dispose();
                dsVariableEsquema.Dispose();
                dcUpdRegistro.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();

            }

            // Fields are cleared outside the if, so they are nulled even when called from a
            // finaliser path with disposing false.
            cnBD = null;
            dsVariableEsquema = null;
            dcUpdRegistro = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;


            base.Dispose(disposing);
        }
                

        /// <summary>
        /// Inserta un VariableEsquema en la base de datos.
        /// </summary>
        public void Insertar(DateTime FechaIni,string CodVariable,object FechaFin,object CodEsquema,decimal Valor,decimal Secuencia) {

            // The key string is built before the permission check; FechaFin and CodEsquema are
            // objects, so a caller can pass a database null for an open end date or missing
            // schema.
            String strClaves = " FechaIni=" + FechaIni.ToString() + " CodVariable=" + CodVariable.ToString() + " FechaFin=" + FechaFin.ToString() + " CodEsquema=" + CodEsquema.ToString() + " Valor=" + Valor.ToString() + " Secuencia=" + Secuencia.ToString();
            // Permission is checked before any parameter is set, so a refused caller never reaches
            // the database.
            Motor.Seguridad.Permiso("VariableEsquema", "I");
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "CodVariable", CodVariable);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Secuencia", Secuencia);

            Motor.EjecutarNoQuery(dcIns);

            // Reached only after EjecutarNoQuery returns, so an insert that throws leaves no audit
            // trail entry.
            Motor.Auditoria.Pista("CL", "VariableEsquema", "I", strClaves);



        }

        /// <summary>
        /// Actualiza un(a) VariableEsquema en la base de datos..
        /// </summary>
        public void Actualizar(DateTime FechaIni,string CodVariable,object FechaFin,object CodEsquema,decimal Valor,decimal Secuencia) {

            // Parameters are loaded onto dcUpd first; the Seleccionar calls below use dcSel, so
            // they do not disturb these values.
            Motor.Seguridad.Permiso("VariableEsquema", "U");
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "CodVariable", CodVariable);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "Secuencia", Secuencia);

            // Snapshot of the row before the update, taken with the non-auditing overload so the
            // read itself is not logged.
            Seleccionar(CodVariable,Secuencia,true);
            String strValoresAntes=Motor.Auditoria.SerializarJson(dsVariableEsquema.Tables["VariableEsquema_TCL"]);
            Motor.EjecutarNoQuery(dcUpd);
            
            // Reloads the same key after the update so the audit entry receives both the new
            // values and, as the last argument, the old ones.
            Seleccionar(CodVariable,Secuencia,true);
            String strValoresDespues = Motor.Auditoria.SerializarJson(dsVariableEsquema.Tables["VariableEsquema_TCL"]);
            Motor.Auditoria.Pista("CL", "VariableEsquema", "U", strValoresDespues, strValoresAntes);


        }

        /// <summary>
        /// Actualiza un(a) VariableEsquema en la base de datos..
        /// </summary>
        public void ActualizaRegistro(string CodVariable, decimal Secuencia, DateTime FechaFin)
        {

            // Used to close an existing period by setting its end date, with the same before and
            // after audit snapshots as Actualizar.
            Motor.Seguridad.Permiso("VariableEsquema", "U");
            Motor.ValorParam(dcUpdRegistro, "CodVariable", CodVariable);
            Motor.ValorParam(dcUpdRegistro, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpdRegistro, "FechaFin", FechaFin);

            Seleccionar(CodVariable, Secuencia, true);
            String strValoresAntes = Motor.Auditoria.SerializarJson(dsVariableEsquema.Tables["VariableEsquema_TCL"]);
            Motor.EjecutarNoQuery(dcUpdRegistro);

            Seleccionar(CodVariable, Secuencia, true);
            String strValoresDespues = Motor.Auditoria.SerializarJson(dsVariableEsquema.Tables["VariableEsquema_TCL"]);
            Motor.Auditoria.Pista("CL", "VariableEsquema", "U", strValoresDespues, strValoresAntes);

        }



        /// <summary>
        /// Selecciona un(a) VariableEsquema.
        /// </summary>
        /// <param name="CodVariable">Indica el código de la VariableEsquema que se quiere seleccionar.</param>
        public void Seleccionar(string CodVariable,decimal Secuencia) {
            
            // Unlike the three-argument overload, this one checks the "S" permission and writes a
            // read entry to the audit trail.
            String strClaves = " CodVariable=" + CodVariable.ToString() + " Secuencia=" + Secuencia.ToString();

            Motor.Seguridad.Permiso("VariableEsquema", "S");
            Motor.ValorParam(dcSel, "CodVariable", CodVariable);
            Motor.ValorParam(dcSel, "Secuencia", Secuencia);
            // Loads into the shared dsVariableEsquema, replacing what DataSource returns.
            Motor.CargarDatos(dsVariableEsquema, daDatos, "VariableEsquema_TCL");
            
            Motor.Auditoria.Pista("CL", "VariableEsquema", "S", strClaves);
        }

        /// <summary>
        /// Selecciona un(a) VariableEsquema.
        /// </summary>
        /// <param name="CodVariable">Indica el código de la VariableEsquema que se quiere seleccionar.</param>
        public void Seleccionar(string CodVariable,decimal Secuencia,bool auditoriaConsulta) {

            // The condition reduces to "not SQLite, or no transaction active"; on SQLite inside a
            // transaction the load is skipped, so dsVariableEsquema keeps whatever it held before
            // and any audit snapshot taken after this call reflects that earlier content.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SQLite || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SQLite && !Motor.TransaccionActiva)) {
                Motor.ValorParam(dcSel, "CodVariable", CodVariable);
                Motor.ValorParam(dcSel, "Secuencia", Secuencia);
                Motor.CargarDatos(dsVariableEsquema, daDatos, "VariableEsquema_TCL");
            }
        }

        /// <summary>
        /// Borra un(a) VariableEsquema.
        /// </summary>
        /// <param name="CodVariable">Indica el código de la VariableEsquema que se quiere borrar.</param>
        public void Borrar(string CodVariable,decimal Secuencia) {

            // The row is read and serialised before the permission check and the delete, since
            // afterwards there is nothing left to capture.
            Seleccionar(CodVariable,Secuencia,true);
            String strValores = Motor.Auditoria.SerializarJson(dsVariableEsquema.Tables["VariableEsquema_TCL"]);

            Motor.Seguridad.Permiso("VariableEsquema", "D");
            Motor.ValorParam(dcDel, "CodVariable", CodVariable);
            Motor.ValorParam(dcDel, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(dcDel);

            // The new-values argument is empty and the deleted row's JSON goes in the old-values
            // position.
            Motor.Auditoria.Pista("CL", "VariableEsquema", "D", "", strValores);
        }

        /// <summary>
        /// Looks for a row of the same variable whose FechaIni falls after the given start and,
        /// when FechaFin is a valid date, before that end, returning its FechaIni as text or the ""
        /// default when nothing matches.
        /// </summary>
        public String CalculaFechaIni(string CodVariable, string FechaIni, string FechaFin, string Modo, decimal Secuencia)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {

                dcSel.CommandText = "Select FechaIni " +
                              "From VariableEsquema_TCL " +
                              " Where CodVariable = " + Motor.Sql.Cadena(CodVariable) + " and FechaIni > " + Motor.Sql.Fecha(FechaIni);
                // An empty or unparseable FechaFin leaves the range open upward, so any later
                // start date counts.
                if (FechaFin != "" && Validar.EsFecha(FechaFin))
                    dcSel.CommandText = dcSel.CommandText + " and FechaIni < " + Motor.Sql.Fecha(FechaFin);
                
                // In mode "U" the row being edited is excluded, so its own start date never counts
                // against it.
                if (Modo == "U")
                    dcSel.CommandText = dcSel.CommandText + " and Secuencia <> " + Secuencia.ToString();

                string Resultado = Motor.LeerEscalar(dcSel, "").ToString();

                return Resultado;
            }
        }

        /// <summary>
        /// Same search as CalculaFechaIni, limited to rows with the given CodEsquema.
        /// </summary>
        public String CalculaFechaIniConEsquema(string CodVariable, decimal CodEsquema, string FechaIni, string FechaFin, string Modo, decimal Secuencia)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {

                dcSel.CommandText = "Select FechaIni " +
                              "From VariableEsquema_TCL " +
                              " Where CodVariable = " + Motor.Sql.Cadena(CodVariable) + " And CodEsquema=" + CodEsquema.ToString() + " and FechaIni > " + Motor.Sql.Fecha(FechaIni);
                if (FechaFin != "" && Validar.EsFecha(FechaFin))
                    dcSel.CommandText = dcSel.CommandText + " and FechaIni < " + Motor.Sql.Fecha(FechaFin);

                if (Modo == "U")
                    dcSel.CommandText = dcSel.CommandText + " and Secuencia <> " + Secuencia.ToString();

                string Resultado = Motor.LeerEscalar(dcSel, "").ToString();

                return Resultado;
            }
        }

        /// <summary>
        /// Returns the Secuencia of a row whose period strictly contains FechaIni: for a row from
        /// day 1 to day 10, a FechaIni of day 5 matches, while day 1 or day 10 do not, and a row
        /// with a null FechaFin matches any later date.
        /// </summary>
        public String VerificaRegistro(string CodVariable, string FechaIni)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select " +
                                    " Secuencia " +
                                    " From " +
                                    " VariableEsquema_TCL " +
                              " Where CodVariable = " + Motor.Sql.Cadena(CodVariable) + " and FechaIni < " + Motor.Sql.Fecha(FechaIni) + " and (FechaFin > " + Motor.Sql.Fecha(FechaIni) + " or FechaFin is null) ";
                string Secuencia = Motor.LeerEscalar(dcSel, "").ToString();

                return Secuencia;
            }
        }

        /// <summary>
        /// Same containment test as VerificaRegistro, limited to rows with the given CodEsquema.
        /// </summary>
        public String VerificaRegistroConEsquema(string CodVariable, decimal CodEsquema, string FechaIni)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select " +
                                    " Secuencia " +
                                    " From " +
                                    " VariableEsquema_TCL " +
                              " Where CodVariable = " + Motor.Sql.Cadena(CodVariable) + " and CodEsquema = " + CodEsquema.ToString() + " and FechaIni < " + Motor.Sql.Fecha(FechaIni) + " and (FechaFin > " + Motor.Sql.Fecha(FechaIni) + " or FechaFin is null) ";
                string Secuencia = Motor.LeerEscalar(dcSel, "").ToString();

                return Secuencia;
            }
        }

        /// <summary>
        /// Sequence numbers are per variable: the next one is the current maximum plus one.
        /// </summary>
        public decimal CalculaSecuencia(string CodVariable)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select max(Secuencia) " +
                    "from VariableEsquema_TCL " +
                    "where CodVariable=" + Motor.Sql.Cadena(CodVariable);
                
                
                // An empty string gives 1 for a variable with no rows; otherwise, for example, a
                // maximum of 4 parses and returns 5.
                string Resultado = Motor.LeerEscalar(dcSel, 0).ToString();
                if (Resultado == "")
                    return 1;
                else
                    return Decimal.Parse(Resultado) + 1;

            }
        }

        public void CargarFiltro(string CodVariable)
        {
            string TablaComando = "";
            // The first half joins each row to Esquema_TCL to get the schema name; the second half
            // adds rows whose CodEsquema has no matching schema, with an empty Esquema column, so
            // every row of the variable appears once.
            TablaComando = "Select CodVariable, Secuencia, FechaIni, FechaFin, Valor, " +
                           " Esquema " +
                           "\tFrom VariableEsquema_TCL VE, Esquema_TCL E " +
                           " Where CodVariable = " + Motor.Sql.Cadena(CodVariable) + " and E.CodEsquema= VE.CodEsquema " +
                           " union " +
                           " Select CodVariable, Secuencia, " +
                           " FechaIni, " +
                           " FechaFin, " +
                           " Valor, " +
                           "'' Esquema " +
                           " From VariableEsquema_TCL VE " +
                           " Where CodVariable = " + Motor.Sql.Cadena(CodVariable) + " and not exists (select * from " +
                           " Esquema_TCL E " +
                           " where E.CodEsquema= VE.CodEsquema)";


            // A fresh command, dataset and adapter are created on every call, replacing those from
            // any earlier call.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new VariableEsquemaFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = TablaComando;
            // Fills the "Filtro" table that DataSourceFiltro returns.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");



            // The command and dataset are disposed right after loading, while dsFiltro still
            // references the dataset.
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
        
        /// <summary>
        /// Obtiene el DataTable que tiene cargado actualmente la clase.
        /// </summary>
        public System.Data.DataTable DataSource {
            get {
                // Reflects the most recent Seleccionar load, which may be empty if no row matched
                // the key.
                return dsVariableEsquema.Tables["VariableEsquema_TCL"];
            }
        }

        public System.Data.DataTable DataSourceFiltro
        {
            get
            {
                // Throws if CargarFiltro has not run yet, because dsFiltro is still null.
                return dsFiltro.Tables["Filtro"];
            }
        }

    }
}
