/*
 * Gives data access to the case table VIGILANCIAEPIDEMIO_TSS and its child date table
 * VIGILANCIAEPIDEMIOFECHA_TSS through the Motor engine inherited from BaseBD. The constructor
 * prepares fixed, parameterised insert, update, delete and select commands for the case table on
 * one shared connection. Insertar, Actualizar, Borrar and Seleccionar only assign parameter values
 * to those commands and run them, while the date methods rewrite their command text on each call.
 * Every method that runs SQL checks a permission first, and all but CargarFecha write an audit
 * entry once the statement has run. Loaded rows land in one typed DataSet that the DataSource
 * properties expose.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary> Esta clase maneja los accesos a los datos de la
    /// tabla VigilanciaEpidemioConsciente de la base de datos.</summary>
    public class VIgilanciaEpidemioConscienteBD : BaseBD
    {

        /// <summary> Miembro que mantiene la informacion consultada. </summary>
        private VigilanciaEpidemioConscienteDs dsVigilanciaEpidemioConsciente;
        /// <summary> Objeto para insertar en la base de datos. </summary>
        IDbCommand dcIns;
        /// <summary> Objeto para insertar en la base de datos. </summary>
        IDbCommand dcInsDatos;
        /// <summary> Objeto para actualizar en la base de datos. </summary>
        IDbCommand dcUpd;
        /// <summary> Objeto para borrar en la base de datos. </summary>
        IDbCommand dcDel;
        /// <summary> Objeto para seleccionar en la base de datos. </summary>
        IDbCommand dcSel;
        /// <summary> Objeto para seleccionar en la base de datos. </summary>
        IDbCommand dcSelFechas;
        /// <summary> Objeto para seleccionar en la base de datos. </summary>
        IDbCommand dcSelCC;
        /// <summary> Objeto para seleccionar en la base de datos. </summary>
        IDbCommand dcSelGeneral;
        /// <summary> Objeto para seleccionar en la base de datos. </summary>
        IDbCommand dcSelFiltro;

        /// <summary> Objeto de conexion a la base de datos. </summary>
        IDbConnection cnBD = null;
        /// <summary> Objeto DataAdapter que ejecuta la accion
        ///	en la base de datos. </summary>
        IDbDataAdapter daDatos;
        /// <summary> Objeto DataAdapter que ejecuta la accion
        ///	en la base de datos. </summary>
        IDbDataAdapter daDatosFecha;
        /// <summary> Objeto DataAdapter que ejecuta la accion
        ///	en la base de datos. </summary>
        IDbDataAdapter daDatosCC;
        /// <summary> Objeto DataAdapter que ejecuta la accion
        ///	en la base de datos. </summary>
        IDbDataAdapter daFiltro;
        /// <summary> Objeto DataAdapter que ejecuta la accion
        ///	en la base de datos. </summary>
        IDbDataAdapter daSelGeneral;
        /// <summary>Conjunto de datos.</summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Builds every command on the single connection cnBD obtained from the engine, so all
        /// statements issued by this instance share it. The case-table statements are written once
        /// here with named placeholders from CrearParam, and later calls set only their values. A
        /// column added to the table must therefore be added both here and in the matching
        /// ValorParam list.
        /// </summary>
        public VIgilanciaEpidemioConscienteBD(Motor MotorBD)
            : base(MotorBD)
        {
            // Holds both the case rows and the date rows. Seleccionar and CargarFecha fill it
            // under the table names that DataSource and DataSourceFechas read back.
            dsVigilanciaEpidemioConsciente = new VigilanciaEpidemioConscienteDs();
            cnBD = Motor.CrearConnection();

            //Se crean los comandos
            dcIns = Motor.CrearCommand(cnBD);
            // Shared by InsertarFecha and BorrarFecha, which each overwrite its CommandText before
            // running it, so neither depends on text left by the other.
            dcInsDatos = Motor.CrearCommand(cnBD);
            // dcUpd receives an UPDATE that sets the eighteen non-key columns and uses
            // CODVIGILANCIA only in its WHERE clause, so Actualizar can never change a case's key.
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // dcSel receives a select of all nineteen columns filtered on one CODVIGILANCIA, so
            // Seleccionar loads only rows with that key.
            dcSel = Motor.CrearCommand(cnBD);
            // dcSelFechas gets no text here; CargarFecha sets it on every call before filling
            // through daDatosFecha.
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);

            //inicializar comandos de seleccion
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Each adapter wraps one select command, so changing that command's text later, as
            // CargarFecha does, changes what the adapter loads.
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);		        
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            //Defino el InsertCommand.
            dcIns.CommandText = "Insert into VIGILANCIAEPIDEMIO_TSS("
            + "CODVIGILANCIA, IDENTIFICACIONSERVIDOR, CODSECCIONAL, CODCIUDAD, CARGO, FECHANACIMIENTO, ORIGENCASO, "
            + "FECHAINVITACION, GRUPOVINCULACION, FECHASESION, FECHAREMISION, ASISTIOEPS, FECHAASISTIOEPS, "
            + "ORIENTACIONASESOR, ESTRATEGIAABORDADA, GRUPOACTUAL, ESTADOCASO, FECHACIERRE, MOTIVOCIERRE"
            + ") values("
            + Motor.CrearParam(dcIns, "CODVIGILANCIA") + ","
            + Motor.CrearParam(dcIns, "IDENTIFICACIONSERVIDOR") + ","
            + Motor.CrearParam(dcIns, "CODSECCIONAL") + ","
            + Motor.CrearParam(dcIns, "CODCIUDAD") + ","
            + Motor.CrearParam(dcIns, "CARGO") + ","
            + Motor.CrearParam(dcIns, "FECHANACIMIENTO") + ","
            + Motor.CrearParam(dcIns, "ORIGENCASO") + ","
            + Motor.CrearParam(dcIns, "FECHAINVITACION") + ","
            + Motor.CrearParam(dcIns, "GRUPOVINCULACION") + ","
            + Motor.CrearParam(dcIns, "FECHASESION") + ","
            + Motor.CrearParam(dcIns, "FECHAREMISION") + ","
            + Motor.CrearParam(dcIns, "ASISTIOEPS") + ","
            + Motor.CrearParam(dcIns, "FECHAASISTIOEPS") + "," 
            + Motor.CrearParam(dcIns, "ORIENTACIONASESOR") + ","
            + Motor.CrearParam(dcIns, "ESTRATEGIAABORDADA") + ","
            + Motor.CrearParam(dcIns, "GRUPOACTUAL") + ","
            + Motor.CrearParam(dcIns, "ESTADOCASO") + ","
            + Motor.CrearParam(dcIns, "FECHACIERRE") + ","
            + Motor.CrearParam(dcIns, "MOTIVOCIERRE")
            + ")";

            //Defino el UpdateCommand
            dcUpd.CommandText = "Update VIGILANCIAEPIDEMIO_TSS set "
            + "IDENTIFICACIONSERVIDOR=" + Motor.CrearParam(dcUpd, "IDENTIFICACIONSERVIDOR") + ", "
            + "CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") + ", "
            + "CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", "
            + "CARGO=" + Motor.CrearParam(dcUpd, "CARGO") + ", "
            + "FECHANACIMIENTO=" + Motor.CrearParam(dcUpd, "FECHANACIMIENTO") + ", "
            + "ORIGENCASO=" + Motor.CrearParam(dcUpd, "ORIGENCASO") + ", "
            + "FECHAINVITACION=" + Motor.CrearParam(dcUpd, "FECHAINVITACION") + ", "
            + "GRUPOVINCULACION=" + Motor.CrearParam(dcUpd, "GRUPOVINCULACION") + ", "
            + "FECHASESION=" + Motor.CrearParam(dcUpd, "FECHASESION") + ", "
            + "FECHAREMISION=" + Motor.CrearParam(dcUpd, "FECHAREMISION") + ", "
            + "ASISTIOEPS=" + Motor.CrearParam(dcUpd, "ASISTIOEPS") + ", "
            + "FECHAASISTIOEPS=" + Motor.CrearParam(dcUpd, "FECHAASISTIOEPS") + ", "
            + "ORIENTACIONASESOR=" + Motor.CrearParam(dcUpd, "ORIENTACIONASESOR") + ", "
            + "ESTRATEGIAABORDADA=" + Motor.CrearParam(dcUpd, "ESTRATEGIAABORDADA") + ", "
            + "GRUPOACTUAL=" + Motor.CrearParam(dcUpd, "GRUPOACTUAL") + ", "
            + "ESTADOCASO=" + Motor.CrearParam(dcUpd, "ESTADOCASO") + ", "
            + "FECHACIERRE=" + Motor.CrearParam(dcUpd, "FECHACIERRE") + ", "
            + "MOTIVOCIERRE=" + Motor.CrearParam(dcUpd, "MOTIVOCIERRE") + " "
            + "where CODVIGILANCIA=" + Motor.CrearParam(dcUpd, "CODVIGILANCIA");

            //Defino el DeleteCommand
            dcDel.CommandText = "Delete from VIGILANCIAEPIDEMIO_TSS "
            + " where CODVIGILANCIA=" + Motor.CrearParam(dcDel, "CODVIGILANCIA");

            //Defino el SelectCommand
            dcSel.CommandText = "Select CODVIGILANCIA, IDENTIFICACIONSERVIDOR, CODSECCIONAL, CODCIUDAD, CARGO, FECHANACIMIENTO, ORIGENCASO, "
            + "FECHAINVITACION, GRUPOVINCULACION, FECHASESION, FECHAREMISION, ASISTIOEPS, FECHAASISTIOEPS, "
            + "ORIENTACIONASESOR, ESTRATEGIAABORDADA, GRUPOACTUAL, ESTADOCASO, FECHACIERRE, MOTIVOCIERRE "
            + " from VIGILANCIAEPIDEMIO_TSS "
            + " where CODVIGILANCIA=" + Motor.CrearParam(dcSel, "CODVIGILANCIA");
            
        }

        /// <summary>
        /// Follows the dispose pattern: the connection, the DataSet and the listed commands are
        /// disposed only when called with disposing true, while the fields are cleared on both
        /// paths and the base class runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsVigilanciaEpidemioConsciente.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            // Once these fields are null, methods that use them can no longer be called on this
            // instance.
            cnBD = null;
            dsVigilanciaEpidemioConsciente = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds one row to the date table, storing FECHA in the FECHASESION column. The INSERT text
        /// is rebuilt on every call, and CrearParam receives each value directly, unlike the
        /// case-table methods, which reuse placeholders created in the constructor.
        /// </summary>
        public void InsertarFecha(object CODFECHA, object CODVIGILANCIA, object TIPO, object FECHA)
        {
            // The permission check runs before any SQL is built or executed.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOFECHA_TSS ", "I");
            dcInsDatos.CommandText = "INSERT INTO VIGILANCIAEPIDEMIOFECHA_TSS " +
            "(CODFECHA, CODVIGILANCIA, FECHASESION, " +
            "TIPO) " +
            " VALUES (" + Motor.CrearParam(dcInsDatos, "CODFECHA", CODFECHA) + ", " +
            Motor.CrearParam(dcInsDatos, "CODVIGILANCIA", CODVIGILANCIA) + ", " +
            Motor.CrearParam(dcInsDatos, "FECHASESION", FECHA) + ", " +
            Motor.CrearParam(dcInsDatos, "TIPO", TIPO) +
            ")";
            Motor.EjecutarNoQuery(dcInsDatos);

            // Built only after the insert has run, so if a null argument gets this far, ToString
            // throws here and no audit entry is written for a row already stored. Example:
            // CODFECHA 3, CODVIGILANCIA 12 and TIPO "A" give
            // "CODFECHA=3,CODVIGILANCIA=12,TIPO=A,FECHA=" followed by FECHA's text.
            string strAuditoria = string.Format(
            "CODFECHA={0},CODVIGILANCIA={1},TIPO={2}," +
            "FECHA={3}",
            CODFECHA.ToString(), CODVIGILANCIA.ToString(), TIPO.ToString(), FECHA.ToString()
            );
            // Logged under module "SO" with action "I", the same action letter used in the
            // permission check above.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOFECHA_TSS ", "I", strAuditoria);
        }

        /// <summary>
        /// Deletes one date row by CODFECHA. It reuses dcInsDatos, but with fresh text, so any
        /// earlier insert statement is replaced.
        /// </summary>
        public void BorrarFecha(object CODFECHA)
        {
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOFECHA_TSS ", "D");
            dcInsDatos.CommandText = "DELETE FROM VIGILANCIAEPIDEMIOFECHA_TSS WHERE CODFECHA = " +
                Motor.CrearParam(dcInsDatos, "CODFECHA", CODFECHA);
            // Nothing here checks whether a row matched, so an unknown CODFECHA still leads to an
            // audit entry below.
            Motor.EjecutarNoQuery(dcInsDatos);

            string strAuditoria = string.Format(
            "CODFECHA={0}",
            CODFECHA.ToString()
            );
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOFECHA_TSS ", "D", strAuditoria);
        }

        /// <summary>
        /// Loads the dates of one case, filtered by TIPO, into the shared DataSet, where
        /// DataSourceFechas exposes them. Both strings are bound as parameters rather than pasted
        /// into the SQL. No audit entry is written for this read, unlike Seleccionar.
        /// </summary>
        public void CargarFecha(string CODVIGILANCIA, string TIPO)
        {
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOFECHA_TSS", "S");

            //Defino el SelectCommand
            dcSelFechas.CommandText = "SELECT codfecha, codvigilancia, fechasesion, tipo FROM VIGILANCIAEPIDEMIOFECHA_TSS \r\n" +
                "                where  CODVIGILANCIA = " + Motor.CrearParam(dcSelFechas, "CODVIGILANCIA", CODVIGILANCIA) + " AND TIPO = " +
                Motor.CrearParam(dcSelFechas, "TIPO", TIPO);

            //Ejecuto el SelectCommand
            Motor.CargarDatos(dsVigilanciaEpidemioConsciente, daDatosFecha, "VIGILANCIAEPIDEMIOFECHA_TSS");
        }
        /// <title>Metodo Insertar</title>
        public void Insertar(
            object CODVIGILANCIA,object IDENTIFICACIONSERVIDOR,object CODSECCIONAL,object CODCIUDAD,object CARGO,object FECHANACIMIENTO,object ORIGENCASO,
            object FECHAINVITACION,object GRUPOVINCULACION,object FECHASESION,object FECHAREMISION,object ASISTIOEPS,object FECHAASISTIOEPS,
            object ORIENTACIONASESOR,object ESTRATEGIAABORDADA,object GRUPOACTUAL,object ESTADOCASO,object FECHACIERRE,object MOTIVOCIERRE)
        {
            //Crear una cadena de strAuditoria con  los valores de los parametros.
            string strAuditoria = " CODVIGILANCIA=" + CODVIGILANCIA.ToString() + " IDENTIFICACIONSERVIDOR=" + IDENTIFICACIONSERVIDOR.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() +
            " CARGO=" + CARGO.ToString() + " FECHANACIMIENTO=" + FECHANACIMIENTO.ToString() + " ORIGENCASO=" + ORIGENCASO.ToString() + " FECHAINVITACION=" + FECHAINVITACION.ToString() +
            " GRUPOVINCULACION=" + GRUPOVINCULACION.ToString() + " FECHASESION=" + FECHASESION.ToString() + " FECHAREMISION=" + FECHAREMISION.ToString() + " ASISTIOEPS=" + ASISTIOEPS.ToString() +
            " FECHAASISTIOEPS=" + FECHAASISTIOEPS.ToString() + " ORIENTACIONASESOR=" + ORIENTACIONASESOR.ToString() + " ESTRATEGIAABORDADA=" + ESTRATEGIAABORDADA.ToString() + " GRUPOACTUAL=" + GRUPOACTUAL.ToString() +
            " ESTADOCASO=" + ESTADOCASO.ToString() + " FECHACIERRE=" + FECHACIERRE.ToString() + " MOTIVOCIERRE=" + MOTIVOCIERRE.ToString();

            //Chequear los permisos.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIO_TSS", "I");

            //Añadir cada parámetro del comando
            Motor.ValorParam(dcIns, "CODVIGILANCIA", CODVIGILANCIA);
            // The audit text above was built first, so a null argument has already thrown before
            // the permission check or any value is set. DBNull.Value gets through, because its
            // ToString is empty. Each value is assigned under the same name its placeholder
            // received in the constructor's INSERT, and each of the nineteen columns there needs
            // one call here.
            Motor.ValorParam(dcIns, "IDENTIFICACIONSERVIDOR", IDENTIFICACIONSERVIDOR);
            Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcIns, "CARGO", CARGO);
            Motor.ValorParam(dcIns, "FECHANACIMIENTO", FECHANACIMIENTO);
            Motor.ValorParam(dcIns, "ORIGENCASO", ORIGENCASO);
            Motor.ValorParam(dcIns, "FECHAINVITACION", FECHAINVITACION);
            Motor.ValorParam(dcIns, "GRUPOVINCULACION", GRUPOVINCULACION);
            Motor.ValorParam(dcIns, "FECHASESION", FECHASESION);
            Motor.ValorParam(dcIns, "FECHAREMISION", FECHAREMISION);
            Motor.ValorParam(dcIns, "ASISTIOEPS", ASISTIOEPS);
            Motor.ValorParam(dcIns, "FECHAASISTIOEPS", FECHAASISTIOEPS);
            Motor.ValorParam(dcIns, "ORIENTACIONASESOR", ORIENTACIONASESOR);
            Motor.ValorParam(dcIns, "ESTRATEGIAABORDADA", ESTRATEGIAABORDADA);
            Motor.ValorParam(dcIns, "GRUPOACTUAL", GRUPOACTUAL);
            Motor.ValorParam(dcIns, "ESTADOCASO", ESTADOCASO);
            Motor.ValorParam(dcIns, "FECHACIERRE", FECHACIERRE);
            Motor.ValorParam(dcIns, "MOTIVOCIERRE", MOTIVOCIERRE);

            //Ejecutar el comando InsertCommand.
            Motor.EjecutarNoQuery(dcIns);

            //	Insertar el registro de Auditoria.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIO_TSS", "I", strAuditoria);
        }

        /// <title>Metodo Actualizar</title>
        public void Actualizar(
            object CODVIGILANCIA,object IDENTIFICACIONSERVIDOR,object CODSECCIONAL,object CODCIUDAD,object CARGO,object FECHANACIMIENTO,object ORIGENCASO,
            object FECHAINVITACION,object GRUPOVINCULACION,object FECHASESION,object FECHAREMISION,object ASISTIOEPS,object FECHAASISTIOEPS,
            object ORIENTACIONASESOR,object ESTRATEGIAABORDADA,object GRUPOACTUAL,object ESTADOCASO,object FECHACIERRE,object MOTIVOCIERRE)
        {
            //Crear una cadena de strAuditoria con  los valores de los parametros.
            string strAuditoria = " CODVIGILANCIA=" + CODVIGILANCIA.ToString() + " IDENTIFICACIONSERVIDOR=" + IDENTIFICACIONSERVIDOR.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() +
            " CARGO=" + CARGO.ToString() + " FECHANACIMIENTO=" + FECHANACIMIENTO.ToString() + " ORIGENCASO=" + ORIGENCASO.ToString() + " FECHAINVITACION=" + FECHAINVITACION.ToString() +
            " GRUPOVINCULACION=" + GRUPOVINCULACION.ToString() + " FECHASESION=" + FECHASESION.ToString() + " FECHAREMISION=" + FECHAREMISION.ToString() + " ASISTIOEPS=" + ASISTIOEPS.ToString() +
            " FECHAASISTIOEPS=" + FECHAASISTIOEPS.ToString() + " ORIENTACIONASESOR=" + ORIENTACIONASESOR.ToString() + " ESTRATEGIAABORDADA=" + ESTRATEGIAABORDADA.ToString() + " GRUPOACTUAL=" + GRUPOACTUAL.ToString() +
            " ESTADOCASO=" + ESTADOCASO.ToString() + " FECHACIERRE=" + FECHACIERRE.ToString() + " MOTIVOCIERRE=" + MOTIVOCIERRE.ToString();

            //Chequear los permisos.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIO_TSS", "U");

            //Añadir cada parámetro del comando
            Motor.ValorParam(dcUpd, "CODVIGILANCIA", CODVIGILANCIA);
            // CODVIGILANCIA is assigned first here, although in the UPDATE text it is the last
            // placeholder, the one in the WHERE clause that picks the row.
            Motor.ValorParam(dcUpd, "IDENTIFICACIONSERVIDOR", IDENTIFICACIONSERVIDOR);
            Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcUpd, "CARGO", CARGO);
            Motor.ValorParam(dcUpd, "FECHANACIMIENTO", FECHANACIMIENTO);
            Motor.ValorParam(dcUpd, "ORIGENCASO", ORIGENCASO);
            Motor.ValorParam(dcUpd, "FECHAINVITACION", FECHAINVITACION);
            Motor.ValorParam(dcUpd, "GRUPOVINCULACION", GRUPOVINCULACION);
            Motor.ValorParam(dcUpd, "FECHASESION", FECHASESION);
            Motor.ValorParam(dcUpd, "FECHAREMISION", FECHAREMISION);
            Motor.ValorParam(dcUpd, "ASISTIOEPS", ASISTIOEPS);
            Motor.ValorParam(dcUpd, "FECHAASISTIOEPS", FECHAASISTIOEPS);
            Motor.ValorParam(dcUpd, "ORIENTACIONASESOR", ORIENTACIONASESOR);
            Motor.ValorParam(dcUpd, "ESTRATEGIAABORDADA", ESTRATEGIAABORDADA);
            Motor.ValorParam(dcUpd, "GRUPOACTUAL", GRUPOACTUAL);
            Motor.ValorParam(dcUpd, "ESTADOCASO", ESTADOCASO);
            Motor.ValorParam(dcUpd, "FECHACIERRE", FECHACIERRE);
            // Nothing checks how many rows the update touched, so an unknown CODVIGILANCIA still
            // runs and is audited as "U".
            Motor.ValorParam(dcUpd, "MOTIVOCIERRE", MOTIVOCIERRE);


            //Ejecutar el comando UpdateCommand.
            Motor.EjecutarNoQuery(dcUpd);

            //	Insertar el registro de Auditoria.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIO_TSS", "U", strAuditoria);
        }

        /// <title>Metodo Seleccionar</title>
        public void Seleccionar(decimal CodVigilancia)
        {
            //Crear una cadena de strAuditoria con  los valores de los parametros.
            string strAuditoria = " CodVigilancia=" + CodVigilancia.ToString();

            //Chequear los permisos.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIO_TSS", "S");

            // Fills the VIGILANCIAEPIDEMIO_TSS table of the shared DataSet, which DataSource reads
            // back. The read itself is audited with action "S". Example: CodVigilancia 15 gives
            // the audit text " CodVigilancia=15".
            Motor.ValorParam(dcSel, "CodVigilancia", CodVigilancia);
            //Ejecutar el comando SelectCommand.
            Motor.CargarDatos(dsVigilanciaEpidemioConsciente, daDatos, "VIGILANCIAEPIDEMIO_TSS");

            //	Insertar el registro de Auditoria.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIO_TSS", "S", strAuditoria);
        }

        /// <title>Metodo Borrar</title>
        public void Borrar(decimal CodVigilancia)
        {
            //Crear una cadena de strAuditoria con  los valores de los parametros.
            string strAuditoria = " CodVigilancia=" + CodVigilancia.ToString();

            //Chequear los permisos.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIO_TSS", "D");

            // Removes only the case row. Date rows with the same CODVIGILANCIA are not touched by
            // this method, and the audit entry follows whether or not a row matched.
            Motor.ValorParam(dcDel, "CodVigilancia", CodVigilancia);
            //Ejecutar el comando DeleteCommand.
            Motor.EjecutarNoQuery(dcDel);

            //	Insertar el registro de Auditoria.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIO_TSS", "D", strAuditoria);
        }

        /// <summary>
        /// Builds and returns a new command holding only filter conditions. It runs nothing, checks
        /// no permission and writes no audit entry.
        /// </summary>
        public IDbCommand CargarFiltro( object Seccional, object Ciudad) 
        {
            IDbCommand dcFiltro;
            // A fresh command is created on cnBD for each call and handed to the caller, who owns
            // it from then on.
            dcFiltro = Motor.CrearCommand(cnBD);
            {
                // Both DBNull.Value and an empty string give "", so they skip the condition, while
                // a null argument throws. Seccional is matched against column CODEMPRESA through
                // the engine's DividirParaLike, which receives dcFiltro.
                if (Seccional.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Seccional.ToString(), "CODEMPRESA", dcFiltro);
                // With both arguments given, the text becomes the command's initial text followed
                // by " AND " and the CODEMPRESA condition, then " AND " and the CodCiudad
                // condition.
                if (Ciudad.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Ciudad.ToString(), "CodCiudad", dcFiltro);
                // The returned text is only a chain of AND conditions, so it has to be appended
                // after a WHERE clause to form a statement that can run.
                return dcFiltro;
            }            
        }

        /// <summary>Fuente de datos de la tabla Filtro.</summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                // dsFiltro is a public field that nothing in this class assigns, so a caller must
                // set it before reading this property. The indexer returns null when the DataSet
                // has no table named "Filtro".
                return dsFiltro.Tables["Filtro"];
            }
        }
        
        /// <summary>Fuente de datos de la tabla VigilanciaEpidemioConsciente.</summary>
        public DataTable DataSource
        {
            get
            {
                // Returns the table that Seleccionar fills, or null if the DataSet holds no table
                // by that name.
                return dsVigilanciaEpidemioConsciente.Tables["VIGILANCIAEPIDEMIO_TSS"];
            }
        }
        
        public DataTable DataSourceFechas
        {
            get
            {
                // Returns the dates that CargarFecha loads; every CargarFecha call fills this same
                // table name through CargarDatos.
                return dsVigilanciaEpidemioConsciente.Tables["VIGILANCIAEPIDEMIOFECHA_TSS"];
            }
        }
        
    }
}
