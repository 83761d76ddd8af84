/*
 * Reads and writes rows of the VIGILANCIAEPIDEMIOASESORIA_TSS table, keyed by CODVIGILANCIA,
 * through commands that the Motor engine builds on one shared connection. The constructor prepares
 * parameterized insert, update, delete and single-key select statements once. Insertar,
 * Actualizar, Borrar and Seleccionar each follow the same order: build an audit text from the
 * arguments, call Motor.Seguridad.Permiso with the table name and an operation code, bind values
 * by name, run the command, then pass the text to Motor.Auditoria.Pista. Seleccionar loads into a
 * typed dataset that DataSource exposes, while CargarFiltro returns a separate, caller-owned
 * command that holds only AND conditions.
 */
using EVROLIN.HG.BD;
using System.Data;
using EvbeLio.SO.MODELO;


namespace EvbeLio.SO.BD
{
    public class VigilanciaEpidemioAsesoriaBD : BaseBD
    {
        /// <summary>
        /// Typed dataset held for the whole lifetime of the instance. Seleccionar fills its
        /// VIGILANCIAEPIDEMIOASESORIA_TSS table, and DataSource reads that same table object.
        /// </summary>
        private VigilanciaEpidemioAsesoria dsVigilanciaEpidemioAsesoria;

    private IDbCommand dcIns;
        private IDbCommand dcInsDatos;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFechas;
        private IDbCommand dcSelCC;
        /// <summary>
        /// One connection, created once, backs every command built in the constructor and each
        /// command CargarFiltro creates. Dispose releases it along with the commands.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosFecha;
        private IDbDataAdapter daDatosCC;
        private IDbDataAdapter daFiltro;
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daSelGeneral;
        /// <summary>
        /// Public and never assigned inside this class, so a caller must set it before reading
        /// DataSourceFiltro.
        /// </summary>
        public DataSet dsFiltro;       
        
        /// <summary>
        /// Creates the connection and every command on it, then wraps four select commands in data
        /// adapters so that Motor.CargarDatos can fill datasets from them. Only the insert, update,
        /// delete and main select get SQL text here. The names passed to CrearParam are the names
        /// the public methods later pass to ValorParam.
        /// </summary>
        public VigilanciaEpidemioAsesoriaBD(Motor MotorBD)
            : base(MotorBD)
        {            
            dsVigilanciaEpidemioAsesoria = new VigilanciaEpidemioAsesoria();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd= Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // The column list and the value list are in the same order, twenty names each. A new
            // column has to go into both at the same position and into Insertar's ValorParam
            // calls, because values are bound by parameter name.
            dcIns.CommandText = "Insert into VIGILANCIAEPIDEMIOASESORIA_TSS(CODVIGILANCIA, TIPO, IDENTIFICACIONSERVIDOR, CODSECCIONAL, CODCIUDAD, CARGO, FECHANACIMIENTO, CODEDIFICIO, DEPENDENCIA, MEDIOREMISION, FECHASOLICITUD, MOTIVOCONSULTA, FECHASESION, CASOREMITIDO, METODOLOGIAINTERVENCION, FACTORRIESGO, DESCRIPCIONORIENTACION, ESTADOCASO, FECHACIERRE, MOTIVOCIERRE) values(" + Motor.CrearParam(dcIns, "CODVIGILANCIA") + "," + Motor.CrearParam(dcIns, "TIPO") + "," + Motor.CrearParam(dcIns, "IDENTIFICACIONSERVIDOR") + "," + Motor.CrearParam(dcIns, "CODSECCIONAL") + "," + Motor.CrearParam(dcIns, "CODCIUDAD") + "," + Motor.CrearParam(dcIns, "CARGO") + "," + Motor.CrearParam(dcIns, "FECHANACIMIENTO") + "," + Motor.CrearParam(dcIns, "CODEDIFICIO") + "," + Motor.CrearParam(dcIns, "DEPENDENCIA") + "," + Motor.CrearParam(dcIns, "MEDIOREMISION") + "," + Motor.CrearParam(dcIns, "FECHASOLICITUD") + "," + Motor.CrearParam(dcIns, "MOTIVOCONSULTA") + "," + Motor.CrearParam(dcIns, "FECHASESION") + "," + Motor.CrearParam(dcIns, "CASOREMITIDO") + "," + Motor.CrearParam(dcIns, "METODOLOGIAINTERVENCION") + "," + Motor.CrearParam(dcIns, "FACTORRIESGO") + "," + Motor.CrearParam(dcIns, "DESCRIPCIONORIENTACION") + "," + Motor.CrearParam(dcIns, "ESTADOCASO") + "," + Motor.CrearParam(dcIns, "FECHACIERRE") + "," + Motor.CrearParam(dcIns, "MOTIVOCIERRE")  + ")";
            // Sets the nineteen non-key columns and uses CODVIGILANCIA only in the WHERE clause,
            // so Actualizar can never change a row's key. A key with no matching row updates zero
            // rows.
            dcUpd.CommandText = "Update VIGILANCIAEPIDEMIOASESORIA_TSS set TIPO=" + Motor.CrearParam(dcUpd, "TIPO") + ", IDENTIFICACIONSERVIDOR=" + Motor.CrearParam(dcUpd, "IDENTIFICACIONSERVIDOR") + ", CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") + ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", CARGO=" + Motor.CrearParam(dcUpd, "CARGO") + ", FECHANACIMIENTO=" + Motor.CrearParam(dcUpd, "FECHANACIMIENTO") + ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") + ", DEPENDENCIA=" + Motor.CrearParam(dcUpd, "DEPENDENCIA") + ", MEDIOREMISION=" + Motor.CrearParam(dcUpd, "MEDIOREMISION") + ", FECHASOLICITUD=" + Motor.CrearParam(dcUpd, "FECHASOLICITUD") + ", MOTIVOCONSULTA=" + Motor.CrearParam(dcUpd, "MOTIVOCONSULTA") + ", FECHASESION=" + Motor.CrearParam(dcUpd, "FECHASESION") + ", CASOREMITIDO=" + Motor.CrearParam(dcUpd, "CASOREMITIDO") + ", METODOLOGIAINTERVENCION=" + Motor.CrearParam(dcUpd, "METODOLOGIAINTERVENCION") + ", FACTORRIESGO=" + Motor.CrearParam(dcUpd, "FACTORRIESGO") + ", DESCRIPCIONORIENTACION=" + Motor.CrearParam(dcUpd, "DESCRIPCIONORIENTACION") + ", ESTADOCASO=" + Motor.CrearParam(dcUpd, "ESTADOCASO") + ", FECHACIERRE=" + Motor.CrearParam(dcUpd, "FECHACIERRE") + ", MOTIVOCIERRE=" + Motor.CrearParam(dcUpd, "MOTIVOCIERRE")  + " where CODVIGILANCIA=" + Motor.CrearParam(dcUpd, "CODVIGILANCIA");
            // Removes every row whose CODVIGILANCIA equals the bound value, or none if no row
            // matches.
            dcDel.CommandText = "Delete from VIGILANCIAEPIDEMIOASESORIA_TSS  where CODVIGILANCIA=" + Motor.CrearParam(dcDel, "CODVIGILANCIA");
            // Returns the same twenty columns as the insert, filtered to one key. daDatos runs
            // this command when Seleccionar loads data.
            dcSel.CommandText = "Select CODVIGILANCIA, TIPO, IDENTIFICACIONSERVIDOR, CODSECCIONAL, CODCIUDAD, CARGO, FECHANACIMIENTO, CODEDIFICIO, DEPENDENCIA, MEDIOREMISION, FECHASOLICITUD, MOTIVOCONSULTA, FECHASESION, CASOREMITIDO, METODOLOGIAINTERVENCION, FACTORRIESGO, DESCRIPCIONORIENTACION, ESTADOCASO, FECHACIERRE, MOTIVOCIERRE  from VIGILANCIAEPIDEMIOASESORIA_TSS  where CODVIGILANCIA=" + Motor.CrearParam(dcSel, "CODVIGILANCIA");            
        }

        /// <summary>
        /// When disposing is true, releases the connection, the dataset and seven commands. The
        /// fields are set to null in either case before base.Dispose runs, so any later call on
        /// this instance fails with a NullReferenceException on a null field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {                
                cnBD.Dispose();
                dsVigilanciaEpidemioAsesoria.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            cnBD = null;
            dsVigilanciaEpidemioAsesoria = null;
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
        /// Each column arrives as object, so DBNull.Value can be passed for an empty column. Its
        /// ToString gives an empty string, so it shows as NAME= in the audit text. A null argument
        /// throws NullReferenceException while the audit text is built, before Permiso is called or
        /// anything reaches the database.
        /// </summary>
        public void Insertar(object CODVIGILANCIA, object TIPO, object IDENTIFICACIONSERVIDOR, object CODSECCIONAL, object CODCIUDAD, object CARGO, object FECHANACIMIENTO, object CODEDIFICIO, object DEPENDENCIA, object MEDIOREMISION, object FECHASOLICITUD, object MOTIVOCONSULTA, object FECHASESION, object CASOREMITIDO, object METODOLOGIAINTERVENCION, object FACTORRIESGO, object DESCRIPCIONORIENTACION, object ESTADOCASO, object FECHACIERRE, object MOTIVOCIERRE)
        {
            // Example: CODVIGILANCIA 5 and TIPO A start the text as " CODVIGILANCIA=5 TIPO=A",
            // with each pair preceded by a space and each value in its ToString form.
            string Pista = " CODVIGILANCIA="+CODVIGILANCIA.ToString()+ " TIPO="+TIPO.ToString()+ " IDENTIFICACIONSERVIDOR="+IDENTIFICACIONSERVIDOR.ToString()+ " CODSECCIONAL="+CODSECCIONAL.ToString()+ " CODCIUDAD="+CODCIUDAD.ToString()+ " CARGO="+CARGO.ToString()+ " FECHANACIMIENTO="+FECHANACIMIENTO.ToString()+ " CODEDIFICIO="+CODEDIFICIO.ToString()+ " DEPENDENCIA="+DEPENDENCIA.ToString()+ " MEDIOREMISION="+MEDIOREMISION.ToString()+ " FECHASOLICITUD="+FECHASOLICITUD.ToString()+ " MOTIVOCONSULTA="+MOTIVOCONSULTA.ToString()+ " FECHASESION="+FECHASESION.ToString()+ " CASOREMITIDO="+CASOREMITIDO.ToString()+ " METODOLOGIAINTERVENCION="+METODOLOGIAINTERVENCION.ToString()+ " FACTORRIESGO="+FACTORRIESGO.ToString()+ " DESCRIPCIONORIENTACION="+DESCRIPCIONORIENTACION.ToString()+ " ESTADOCASO="+ESTADOCASO.ToString()+ " FECHACIERRE="+FECHACIERRE.ToString()+ " MOTIVOCIERRE="+MOTIVOCIERRE.ToString();
            // The permission call comes before any binding, so if Permiso throws, nothing is bound
            // or executed.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOASESORIA_TSS", "I");
               Motor.ValorParam(dcIns, "CODVIGILANCIA", CODVIGILANCIA);
                Motor.ValorParam(dcIns, "TIPO", TIPO);
                Motor.ValorParam(dcIns, "IDENTIFICACIONSERVIDOR", IDENTIFICACIONSERVIDOR);
                Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
                Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
                Motor.ValorParam(dcIns, "CARGO", CARGO);
                Motor.ValorParam(dcIns, "FECHANACIMIENTO", FECHANACIMIENTO);
                Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO);
                Motor.ValorParam(dcIns, "DEPENDENCIA", DEPENDENCIA);
                Motor.ValorParam(dcIns, "MEDIOREMISION", MEDIOREMISION);
                Motor.ValorParam(dcIns, "FECHASOLICITUD", FECHASOLICITUD);
                Motor.ValorParam(dcIns, "MOTIVOCONSULTA", MOTIVOCONSULTA);
                Motor.ValorParam(dcIns, "FECHASESION", FECHASESION);
                Motor.ValorParam(dcIns, "CASOREMITIDO", CASOREMITIDO);
                Motor.ValorParam(dcIns, "METODOLOGIAINTERVENCION", METODOLOGIAINTERVENCION);
                Motor.ValorParam(dcIns, "FACTORRIESGO", FACTORRIESGO);
                Motor.ValorParam(dcIns, "DESCRIPCIONORIENTACION", DESCRIPCIONORIENTACION);
                Motor.ValorParam(dcIns, "ESTADOCASO", ESTADOCASO);
                Motor.ValorParam(dcIns, "FECHACIERRE", FECHACIERRE);
                Motor.ValorParam(dcIns, "MOTIVOCIERRE", MOTIVOCIERRE);
            Motor.EjecutarNoQuery(dcIns);
            // Reached only after EjecutarNoQuery returns normally, so an exception from the
            // statement leaves no audit entry for the attempt.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOASESORIA_TSS", "I", Pista);
        }
        
        /// <summary>
        /// Same flow and argument rules as Insertar, but it uses code U and the update statement.
        /// CODVIGILANCIA selects the row to change and is never rewritten itself.
        /// </summary>
        public void Actualizar(object CODVIGILANCIA, object TIPO, object IDENTIFICACIONSERVIDOR, object CODSECCIONAL, object CODCIUDAD, object CARGO, object FECHANACIMIENTO, object CODEDIFICIO, object DEPENDENCIA, object MEDIOREMISION, object FECHASOLICITUD, object MOTIVOCONSULTA, object FECHASESION, object CASOREMITIDO, object METODOLOGIAINTERVENCION, object FACTORRIESGO, object DESCRIPCIONORIENTACION, object ESTADOCASO, object FECHACIERRE, object MOTIVOCIERRE)
        {
            string Pista = " CODVIGILANCIA="+CODVIGILANCIA.ToString()+ " TIPO="+TIPO.ToString()+ " IDENTIFICACIONSERVIDOR="+IDENTIFICACIONSERVIDOR.ToString()+ " CODSECCIONAL="+CODSECCIONAL.ToString()+ " CODCIUDAD="+CODCIUDAD.ToString()+ " CARGO="+CARGO.ToString()+ " FECHANACIMIENTO="+FECHANACIMIENTO.ToString()+ " CODEDIFICIO="+CODEDIFICIO.ToString()+ " DEPENDENCIA="+DEPENDENCIA.ToString()+ " MEDIOREMISION="+MEDIOREMISION.ToString()+ " FECHASOLICITUD="+FECHASOLICITUD.ToString()+ " MOTIVOCONSULTA="+MOTIVOCONSULTA.ToString()+ " FECHASESION="+FECHASESION.ToString()+ " CASOREMITIDO="+CASOREMITIDO.ToString()+ " METODOLOGIAINTERVENCION="+METODOLOGIAINTERVENCION.ToString()+ " FACTORRIESGO="+FACTORRIESGO.ToString()+ " DESCRIPCIONORIENTACION="+DESCRIPCIONORIENTACION.ToString()+ " ESTADOCASO="+ESTADOCASO.ToString()+ " FECHACIERRE="+FECHACIERRE.ToString()+ " MOTIVOCIERRE="+MOTIVOCIERRE.ToString();
            // The check comes before binding, so a throwing Permiso leaves the update command's
            // parameters as the previous call left them.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOASESORIA_TSS", "U");
                Motor.ValorParam(dcUpd, "CODVIGILANCIA", CODVIGILANCIA);
                Motor.ValorParam(dcUpd, "TIPO", TIPO);
                Motor.ValorParam(dcUpd, "IDENTIFICACIONSERVIDOR", IDENTIFICACIONSERVIDOR);
                Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
                Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
                Motor.ValorParam(dcUpd, "CARGO", CARGO);
                Motor.ValorParam(dcUpd, "FECHANACIMIENTO", FECHANACIMIENTO);
                Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
                Motor.ValorParam(dcUpd, "DEPENDENCIA", DEPENDENCIA);
                Motor.ValorParam(dcUpd, "MEDIOREMISION", MEDIOREMISION);
                Motor.ValorParam(dcUpd, "FECHASOLICITUD", FECHASOLICITUD);
                Motor.ValorParam(dcUpd, "MOTIVOCONSULTA", MOTIVOCONSULTA);
                Motor.ValorParam(dcUpd, "FECHASESION", FECHASESION);
                Motor.ValorParam(dcUpd, "CASOREMITIDO", CASOREMITIDO);
                Motor.ValorParam(dcUpd, "METODOLOGIAINTERVENCION", METODOLOGIAINTERVENCION);
                Motor.ValorParam(dcUpd, "FACTORRIESGO", FACTORRIESGO);
                Motor.ValorParam(dcUpd, "DESCRIPCIONORIENTACION", DESCRIPCIONORIENTACION);
                Motor.ValorParam(dcUpd, "ESTADOCASO", ESTADOCASO);
                Motor.ValorParam(dcUpd, "FECHACIERRE", FECHACIERRE);
                Motor.ValorParam(dcUpd, "MOTIVOCIERRE", MOTIVOCIERRE);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOASESORIA_TSS", "U", Pista);
        }

        /// <summary>
        /// Loads the rows for one key into the instance dataset through daDatos under code S.
        /// Callers read the result through DataSource afterwards. The key is a decimal, so the
        /// audit text uses its decimal ToString form; for example, 12 gives " CodVigilancia=12".
        /// </summary>
        public void Seleccionar(decimal CodVigilancia)
        {
            string Pista = " CodVigilancia="+CodVigilancia.ToString();
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOASESORIA_TSS", "S");
                Motor.ValorParam(dcSel, "CodVigilancia", CodVigilancia);
            // Fills through daDatos, whose select command is dcSel, into the table name that
            // DataSource later reads.
            Motor.CargarDatos(dsVigilanciaEpidemioAsesoria, daDatos, "VIGILANCIAEPIDEMIOASESORIA_TSS");
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOASESORIA_TSS", "S", Pista);
        } 

        /// <summary>
        /// Deletes by key under code D. The method returns nothing, so callers cannot tell whether
        /// any row was removed.
        /// </summary>
        public void Borrar(decimal CodVigilancia)
        {
            string Pista = " CodVigilancia="+CodVigilancia.ToString();
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOASESORIA_TSS", "D");
            Motor.ValorParam(dcDel, "CodVigilancia", CodVigilancia);
            Motor.EjecutarNoQuery(dcDel);
            // Written only after the delete has run without throwing.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOASESORIA_TSS", "D", Pista);
        }

        /// <summary>
        /// Filtro
        /// </summary>
        public IDbCommand CargarFiltro(object Tipo, object Seccional, object Ciudad)
        {
            IDbCommand dcFiltro;

            // The caller owns the returned command and must dispose it after use. Each non-empty
            // argument appends one condition, in the order
            // type, branch, city. Each condition starts with " AND ", so the text is meant to
            // follow an existing condition. If all three arguments are empty, the text stays
            // unchanged.
            dcFiltro = Motor.CrearCommand(cnBD);
            {
                // DBNull.Value gives an empty string from ToString, so it adds no condition, while
                // a null argument throws NullReferenceException. The Seccional argument filters
                // the CODEMPRESA column, not a column named after it. Example: Tipo X with the
                // other two empty gives the text " AND " followed by the DividirParaLike result
                // for X on Tipo.
                if (Tipo.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Tipo.ToString(), "Tipo", dcFiltro);                
                // Appended after the Tipo condition when both are present, so the text reads " AND
                // <tipo> AND <seccional>".
                if (Seccional.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Seccional.ToString(), "CODEMPRESA", dcFiltro);                
                // Ciudad filters the CodCiudad column and always comes last in the text.
                if (Ciudad.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Ciudad.ToString(), "CodCiudad", dcFiltro);

                return dcFiltro;
            }
        }

        /// <summary>
        /// Reads the table named Filtro from dsFiltro. The DataTableCollection indexer returns null
        /// if no table has that name, and a dsFiltro still null throws on access.
        /// </summary>
        public DataTable DataSourceFiltro
        {
          get { return dsFiltro.Tables["Filtro"]; } 
        }

        /// <summary>
        /// Returns the dataset's live table object, not a copy, so any change a caller makes to its
        /// rows shows in later reads through this property.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsVigilanciaEpidemioAsesoria.Tables["VIGILANCIAEPIDEMIOASESORIA_TSS"]; }
        }
        }
}
