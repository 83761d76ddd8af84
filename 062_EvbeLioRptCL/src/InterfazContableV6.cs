/*
 * Exports one payroll run, chosen by the request's XML parameters, in one of two ways. Ejecutar
 * reads parameter 3 and either writes files (GenerarArchivos) or inserts the rows straight into
 * the mnomina and dnomina tables (LlenarTablas), optionally after BorrarTablas deletes earlier
 * rows for the same run. GenerarArchivos runs a master query (one row per employee link) and a
 * detail query (one row per concept and account side). It streams each row to four
 * HerramientasReportes writers: INSERT scripts for both tables, a semicolon CSV and an XML
 * document. Inicializar must run first, because every method reads sParamXML and CodPeticion and
 * reports progress through bdPeticion.
 */
using System;
using System.Text;
using System.Xml;
using EVROLIN.HG.Comun;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor builds every connection, command
    /// and parameter used here. All state set by Inicializar and the cnBD/cnBD2 connection fields
    /// live on the instance, so one instance serves one request at a time.
    /// </summary>
    public class InterfazContableV6 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writer for the mnomina INSERT script. Its line counter is nLine1, which it shares with
        /// prcHerramientas2.
        /// </summary>
        private HerramientasReportes prcHerramientas1;
        /// <summary>
        /// Writer for the DNOMINA INSERT script. GenerarArchivos stores it as the second TXT file.
        /// </summary>
        private HerramientasReportes prcHerramientas2;
        /// <summary>
        /// Writer for the semicolon CSV. Every CSV line begins with a record type: 1 for the
        /// entity, 5 for a master row, 6 for a detail row and 2 for the totals line.
        /// </summary>
        private HerramientasReportes prcHerramientasArchivo;
        /// <summary>
        /// Writer for the XML file. Text is handed to it in chunks that are each built in
        /// sbArchivo, so the XML only becomes well formed once the last chunk has been written.
        /// </summary>
        private HerramientasReportes prcHerramientasXml;

        /// <summary>
        /// Updates the request's state and progress message. Inicializar replaces this instance
        /// with a new one.
        /// </summary>
        private PeticionBD bdPeticion;

        /// <summary>
        /// Creates one writer per output file, so each writer keeps its own file and counter.
        /// Nothing is opened here; GenerarArchivos opens the writers through
        /// inicializarGeneracionArchivo.
        /// </summary>
        public InterfazContableV6(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas1 = new HerramientasReportes(Motor);
            prcHerramientas2 = new HerramientasReportes(Motor);
            prcHerramientasArchivo = new HerramientasReportes(Motor);
            prcHerramientasXml = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Discards its argument and runs the parameterless Ejecutar. The single object parameter
        /// matches delegates such as WaitCallback or ParameterizedThreadStart.
        /// </summary>
        public void Ejecutar(object  o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Dispatches on the request parameters. Every exception raised inside the three worker
        /// methods is caught there and turned into an Error state, so Ejecutar itself only throws
        /// when the parameters cannot be parsed.
        /// </summary>
        public void Ejecutar()
        {

            // Parameters are read by position in the Params list: 0 esquema group, 1 procedencia
            // group, 2 payroll code, 3 execution type, 4 delete flag. A non-numeric value makes
            // int.Parse throw before any state change.
            int tipoEjecucion = int.Parse(ResultadoParametro(3).ToString());
            int borrarDatos = int.Parse(ResultadoParametro(4).ToString());

            // A type of 1 only produces files and leaves the tables untouched. Any value other
            // than 1 or 2 makes this method do nothing.
            if (tipoEjecucion == 1)
                GenerarArchivos();

            // A type of 2 inserts into the tables. With a delete flag of 1 the earlier rows for
            // this payroll are removed first, so that repeating the run does not duplicate them.
            if (tipoEjecucion == 2)
                if (borrarDatos == 1)
                {
                    // BorrarTablas catches its own exceptions and sets the state itself, so
                    // LlenarTablas still runs after a failed delete and then overwrites that state
                    // with its own.
                    BorrarTablas();
                    LlenarTablas();
                }
                else
                    LlenarTablas();
        }

        /// <summary>
        /// Builds all four files in one pass over the database. The order is: entity row, master
        /// rows, detail rows, totals, then the lookup sections (PresupuestoTipo, Terceros,
        /// conceptosNomina) that are built from codes gathered during the detail pass. The writers
        /// are closed and stored only when that whole sequence succeeds; any exception leaves the
        /// request in the Error state.
        /// </summary>
        public void GenerarArchivos()
        {
            string Documento = "InterfazContableV6";
            string Componente = "InterfazContableV6";
            // sepDato separates values inside the SQL INSERT statements. sepArchiv separates the
            // fields of a CSV line.
            string sepDato = ",";
            string sepArchiv = ";";
        
            // Each counter is handed to its writer's EscribirLinea and replaced by the value that
            // call returns, so the counters must not be reset between calls for the same writer.
            long nLine1 = 0, nLineArchivo = 0, nLineArchivoXml = 0;

            StringBuilder sbInsert1 = new StringBuilder();
            StringBuilder sbInsert2 = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbArchivo = new StringBuilder();

            IDbCommand cmd1;
            IDataReader dr1;
            IDbCommand cmd2;
            IDataReader dr2;
            IDbCommand cmd3;
            IDataReader dr3;

            // Collects the distinct non-blank CODPRESUPUESTO values (detail column 19) for the
            // PresupuestoTipo section. Because it is a stack, the lookups run, and the entries
            // appear, in the reverse order in which the codes were first seen.
            System.Collections.Generic.Stack<string> CodPresupestos = new System.Collections.Generic.Stack<string>();

            // Counts master rows first. It is then reset and reused to count detail rows, so its
            // final value is the detail count.
            long nFilasMaestro = 0;
            // Taken from the first master row's CodNomina. Every master row passes the filter
            // Lb.CodNomina = parameter 2, so in practice this equals the requested payroll code.
            string sTipoNomina = string.Empty;
            // Running sums of the master rows' columns 6 and 7. Those columns arrive as summed
            // CASE expressions that turn a missing SIE row into 0, so GetDecimal never sees a null
            // from them.
            decimal dTotalDevengados = 0;
            decimal dTotalDescuentos = 0;
            DateTime dFechaNomina = DateTime.MinValue;

            // Set from the entity query. They stay null when no row comes back, and the
            // InformacionGeneral section then prints empty attributes.
            string sNitEntidad = null;
            string sNomEntidad = null;

            // Announces the start. Later calls overwrite the message with progress every 500 rows.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Archivos...");

            try
            {
                // The using assigns the shared cnBD field and also disposes it at the end. Every
                // command in this method runs on that single connection, so each reader is closed
                // by its own using before the next command executes.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    //Iniciar CxConnection Principal
                    cnBD.Open();

                    // All four writers are initialised before any line is written. Each gets the
                    // same document and component names; bArchivoBase is passed through unchanged.
                    prcHerramientas1.inicializarGeneracionArchivo(Documento, Componente, bArchivoBase);
                    prcHerramientas2.inicializarGeneracionArchivo(Documento, Componente, bArchivoBase);
                    prcHerramientasArchivo.inicializarGeneracionArchivo(Documento, Componente, bArchivoBase);
                    prcHerramientasXml.inicializarGeneracionArchivo(Documento, Componente, bArchivoBase);

                    // Append rather than AppendLine keeps the declaration and the
                    // <InformacionNomina> root on the same first line. The encoding it declares is
                    // ISO-8859-1.
                    sbArchivo.Append("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
                    sbArchivo.AppendLine("<InformacionNomina>");


                    //Obtener Datos de la Entidad
                    using (cmd1 = Motor.CrearCommand(cnBD))
                    {
                        // Reads the NIT and name of the row whose CODEMPRESA is 1. Each row
                        // returned writes one CSV line of type 1; if there were several rows, the
                        // last one would fill sNitEntidad and sNomEntidad.
                        cmd1.CommandText = " SELECT NITEMPRESA, EMPRESA " +
                        " FROM EMPRESA_TPP " +
                        " WHERE CODEMPRESA = 1";

                        using (dr1 = cmd1.ExecuteReader())
                        {
                            while (dr1.Read())
                            {
                                sNitEntidad = dr1.GetString(0);
                                sNomEntidad = dr1.GetString(1);
                                // A type-1 line has the form 1;NIT;name, with no trailing
                                // separator.
                                sb.Append("1" + sepArchiv);
                                sb.Append(sNitEntidad + sepArchiv);
                                sb.Append(sNomEntidad);

                                // When special-character replacement is enabled, the builder is
                                // swapped for whatever ReemplazarCaracteresEspeciales returns.
                                // That is why sb and sbArchivo are reassigned rather than only
                                // changed in place.
                                if (bCterEspeciales)
                                    sb = prcHerramientasArchivo.ReemplazarCaracteresEspeciales(sb);

                                // The second argument is true for the CSV and TXT writers and
                                // false for the XML writer throughout this method.
                                nLineArchivo = prcHerramientasArchivo.EscribirLinea(sb, true, false, nLineArchivo);
                                // The builder is cleared after every write; otherwise the next row
                                // would be appended to text that has already been written.
                                sb.Clear();
                            }
                        }
                    }

                    sbArchivo.AppendLine("\t<MNOMINA>");
                    if (bCterEspeciales)
                        sbArchivo = prcHerramientasXml.ReemplazarCaracteresEspeciales(sbArchivo);
                    // This first XML write sends out the declaration, the <InformacionNomina> root
                    // and <MNOMINA> together, since sbArchivo was not flushed after the entity
                    // query.
                    nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);
                    sbArchivo.Clear();


                    //Obtener Datos del Maestro
                    using (IDbCommand itmCmd = cmd1 = Motor.CrearCommand())
                    {
                        // Master query: one row per payroll, employee and link. It sums
                        // SumaIngresosEgresos_VICL income (col 6) and deductions (col 7) over the
                        // procedencias in the group. Col 10 is 'S' when Emp.FechaCambio is on or
                        // after the period end, otherwise 'N'. INICIAL is the VALINICARTIP alias
                        // of the cargo type. If that alias is 'CC' and configuration 5110 is set,
                        // it becomes 'NC' when the employee has any cost centre starting with that
                        // value, otherwise 'ND'. The first use of each parameter name goes through
                        // CrearParam and later uses through NombreParam.
                        cmd1.CommandText = " Select " +
                        " LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, " +
                        " Ban.CodSuperBancaria, sum(CASE WHEN SIE.SumaIngresos IS NULL THEN 0 ELSE SIE.SumaIngresos END) sumaingresos, sum(CASE WHEN SIE.SumaEgresos IS NULL THEN 0 ELSE SIE.SumaEgresos END) sumaegresos, VDe.NumVinculacion, " +
                        " Ban.BancoNit, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end, CTI.CODCARGOTIPO, VDe.NumVinculacion, " +
                        " CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) = 'CC' AND\r\n " +
                                       Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) IS NOT NULL\r\n " +
                                   "THEN(CASE WHEN EXISTS(select 'X' from VINCULACIONDET_TPP WHERE CODCENTROCOSTO like" +
                                   " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CODEMPLEADO = Emp.CodEmpleado)\r\n " +
                                               "THEN 'NC' ELSE 'ND' END)\r\n " +
                                   "ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) \r\n " +
                               "END INICIAL " +
                        " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, LiquidacionBase_TCL LBa LEFT JOIN SumaIngresosEgresos_VICL SIE " +
                        " ON SIE.CodNomina=LBa.CodNomina " +
                        " And SIE.NumVinculacion=LBa.NumVinculacion " +
                        " And Exists ( " +
                        "	Select 'X' From GrupoProcedenciaDet_TCL p" +
                        "	Where p.CodProcedencia=SIE.CodProcedencia " +
                        " 	And p.CodGrupoProcedencia= " + Motor.CrearParam(cmd1, "Procedencias") +
                        " ) " +
                        "	LEFT JOIN Banco_TH Ban" +
                        "	ON Ban.CodBanco=LBa.CodBanco" +
                        ", CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI " +
                        " Where " +
                        " VDe.NumVinculacion=LBa.NumVinculacion " +
                        " And VDe.VinculacionDet=LBa.VinculacionDet " +
                        " And Emp.CodEmpleado=VDe.CodEmpleado " +
                        " and ev.codempleado=emp.codempleado " +
                        " And Exists ( " +
                        " Select * From Liquidacion_TCL Liq " +
                        " Where Liq.CodNomina=LBa.CodNomina " +
                        " And Liq.NumVinculacion=LBa.NumVinculacion " +
                        " And Liq.TipoConcepto in ('I','D','A','P','F') " +
                        " And Exists (" +
                        "	Select 'X' From GrupoProcedenciaDet_TCL p" +
                        "	Where p.CodProcedencia=Liq.CodProcedencia " +
                        " 	And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                        "	)" +
                        ") And Exists (" +
                        " Select 'X' From EsquemaGrupoDet_TCL e " +
                        " Where e.CodEsquema= VDe.CodEsquema " +
                        " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd1, "Esquemas") +
                        "	) " +
                        " And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd1, "Liquidacion") + ")" +
                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                        " AND CAR.CODCARGO = CEM.CODCARGO " +
                        " AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO" +
                        " group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, " +
                                 "Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end, CTI.CODCARGOTIPO";
                        // One value per parameter name is assigned after the text is built, so it
                        // covers both the CrearParam and the NombreParam occurrences of that name.
                        Motor.ValorParam(cmd1, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd1, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmd1, "Liquidacion", ResultadoParametro(2));

                        // The command was created without a connection so that parameters could be
                        // added while the text was built. It has to be attached to the open cnBD
                        // before ExecuteReader.
                        cmd1.Connection = cnBD;
                        // Timeout in seconds, as in ADO.NET, so long-running payroll queries are
                        // not cut off after the provider's default timeout.
                        cmd1.CommandTimeout = 1000;
                        // Read per row from the INICIAL column. It is appended to the payroll code
                        // to form tipo_nomina, for example 123 plus NC gives 123NC.
                        string Inicial = string.Empty;
                        //Inicio Datos
                        using (dr1 = cmd1.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");
                            while (dr1.Read())
                            {
                                nFilasMaestro++;

                                // Reports on row 1 and then on rows 500, 1000 and so on, which
                                // keeps the number of state updates small on large runs.
                                if (nFilasMaestro == 1 || nFilasMaestro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Maestra - Fila: " + nFilasMaestro.ToString());

                                Inicial = dr1["INICIAL"].ToString();

                                // Only the first row sets the payroll code; later rows leave it
                                // unchanged.
                                if (string.IsNullOrWhiteSpace(sTipoNomina))
                                    sTipoNomina = dr1.GetValue(0).ToString();

                                dTotalDevengados += dr1.GetDecimal(6);
                                dTotalDescuentos += dr1.GetDecimal(7);

                                // DateTime.MinValue serves as an "unset" marker, so the date of
                                // the first row is the one used for every CSV and XML date in the
                                // file.
                                if (dFechaNomina == DateTime.MinValue)
                                    dFechaNomina = dr1.GetDateTime(2);

                                //TXT
                                sbInsert1.Clear();
                                // Builds a literal INSERT for mnomina; the TXT writer stores it as
                                // text and nothing is executed here. The values follow the column
                                // list in order. Text columns are wrapped in single quotes without
                                // escaping them, while LlenarTablas passes the same values through
                                // ValorSql.
                                sbInsert1.Append("insert into mnomina (tipo_nomina,nit_funcionario,fecha_nomina,nom_funcionario,cta_corriente_f,cod_banco_f,total_devengado,total_descuentos,procesado,descripcion,numvinculacion,nit_banco,cambio) values (");
                                sbInsert1.Append("'" + dr1.GetValue(0)?.ToString() + Inicial + "'" + sepDato);
                                sbInsert1.Append("'" + dr1.GetValue(1)?.ToString() + "'" + sepDato);
                                // The date is parsed from its ToString form, reformatted as
                                // day/month/year and wrapped in TO_DATE, so the script contains a
                                // literal date rather than a bound value.
                                sbInsert1.Append("TO_DATE('" + DateTime.Parse(dr1.GetValue(2).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + sepDato);
                                sbInsert1.Append("'" + dr1.GetValue(3)?.ToString() + "'" + sepDato);
                                sbInsert1.Append("'" + dr1.GetValue(4)?.ToString() + "'" + sepDato);
                                sbInsert1.Append("'" + dr1.GetValue(5)?.ToString() + "'" + sepDato);
                                // total_devengado and total_descuentos are written unquoted as
                                // numeric literals, using decimal.ToString of the current culture.
                                sbInsert1.Append(dr1.GetValue(6)?.ToString() + sepDato);
                                sbInsert1.Append(dr1.GetValue(7)?.ToString() + sepDato);
                                // procesado is always 'N', and descripcion is the text "Nomina "
                                // followed by the raw payroll code, without Inicial.
                                sbInsert1.Append("'N'" + sepDato);
                                sbInsert1.Append("'Nomina " + dr1.GetValue(0)?.ToString() + "'" + sepDato);
                                sbInsert1.Append(dr1.GetValue(8)?.ToString() + sepDato);
                                sbInsert1.Append("'" + dr1.GetValue(9)?.ToString() + "'" + sepDato);
                                // The statement ends with ';' so that the TXT file holds one
                                // complete statement per line. LlenarTablas drops the ';' because
                                // it executes each statement directly.
                                sbInsert1.Append("'" + dr1.GetValue(10) + "');");

                                if (bCterEspeciales)
                                    sbInsert1 = prcHerramientas1.ReemplazarCaracteresEspeciales(sbInsert1);

                                // Passes the current master row to the mnomina writer before that
                                // row's line is written.
                                prcHerramientas1.GenerarNodoGuia(dr1);

                                // The counter returned here is reused in the detail loop by
                                // prcHerramientas2, so the second writer's count carries on from
                                // this one.
                                nLine1 = prcHerramientas1.EscribirLinea(sbInsert1, true, false, nLine1);
                                
                                //CSV
                                sb.Append("5" + sepArchiv);
                                // CSV type 5, with fields in this order: payroll code plus
                                // Inicial, link number (col 8), employee (col 1), date, name (col
                                // 3), account (col 4), bank code (col 5), bank NIT (col 9), change
                                // flag (col 10), income (col 6), deductions (col 7).
                                sb.Append(sTipoNomina + Inicial + sepArchiv);
                                sb.Append(dr1.GetValue(8)?.ToString() + sepArchiv);                                
                                sb.Append(dr1.GetValue(1)?.ToString() + sepArchiv);
                                // The CSV uses a dd-MM-yyyy date, while the XML and the INSERT
                                // scripts use dd/MM/yyyy.
                                sb.Append(dFechaNomina.ToString("dd-MM-yyyy") + sepArchiv);
                                sb.Append(dr1.GetValue(3)?.ToString() + sepArchiv);
                                sb.Append(dr1.GetValue(4)?.ToString() + sepArchiv);
                                sb.Append(dr1.GetValue(5)?.ToString() + sepArchiv);
                                sb.Append(dr1.GetValue(9)?.ToString() + sepArchiv);
                                sb.Append(dr1.GetValue(10)?.ToString() + sepArchiv);
                                sb.Append(dr1.GetValue(6)?.ToString() + sepArchiv);
                                // The last field has no trailing separator. A null or DBNull value
                                // becomes an empty field through the string concatenation.
                                sb.Append(dr1.GetValue(7));

                                if (bCterEspeciales)
                                    sb = prcHerramientasArchivo.ReemplazarCaracteresEspeciales(sb);

                                nLineArchivo = prcHerramientasArchivo.EscribirLinea(sb, true, false, nLineArchivo);

                                sb.Clear();

                                //Xml
                                sbArchivo.AppendLine("\t\t<TransaccionMNOMINA>");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA TIPO_NOMINA=\"" + sTipoNomina + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA NUMVINCULACION=\"" + dr1.GetValue(8)?.ToString() + "\" />");                                
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA NIT_FUNCIONARIO=\"" + dr1.GetValue(1)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA FECHA_NOMINA=\"" + dFechaNomina.ToString("dd/MM/yyyy") + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA NOM_FUNCIONARIO=\"" + dr1.GetValue(3)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA CTA_CORRIENTE_F=\"" + dr1.GetValue(4)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA COD_BANCO_F=\"" + dr1.GetValue(5)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA NIT_BANCO=\"" + dr1.GetValue(9)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA CAMBIO=\"" + dr1.GetValue(10)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA TOTAL_DEVENGADO=\"" + dr1.GetValue(6)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionMNOMINA TOTAL_DESCUENTOS=\"" + dr1.GetValue(7)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t</TransaccionMNOMINA>");

                                if (bCterEspeciales)
                                    sbArchivo = prcHerramientasXml.ReemplazarCaracteresEspeciales(sbArchivo);

                                // Each row's XML block is written and cleared right away, so at
                                // most one row is held in memory.
                                nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);

                                sbArchivo.Clear();
                            }
                        }
                    }

                    // Closes the master section and opens the detail section in a single write.
                    // This chunk does not go through ReemplazarCaracteresEspeciales.
                    sbArchivo.AppendLine("\t</MNOMINA>");
                    sbArchivo.AppendLine("\t<DNOMINA>");

                    nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);

                    sbArchivo.Clear();

                    //Tablas a usar para Terceros y Conceptos
                    string trcs = ",";
                    string ctos = ",";

                    // Keeps the master row count before nFilasMaestro is reset for the detail
                    // pass. It feeds the CSV totals line and CANTIDAD_MNOMINA.
                    decimal TotalesTipoNom = nFilasMaestro;

                    //Obtener Datos del Detalle
                    using (IDbCommand itmCmd = cmd2 = Motor.CrearCommand())
                    {
                        // Detail query, built as a UNION of a debit half (CtaDebito, 'D', concepts
                        // I,D,A,F) and a credit half (CtaCredito, 'C', concepts I,D,F). Type F is
                        // reported as I. CODPRESUPUESTO (col 19) is an alias looked up from
                        // configuration 5110, configuration 6173 and the INTCONV6CSF/INTCONV6SSF
                        // collections. A cost centre matching 5110 together with a cargo type
                        // different from 6173 matches no WHEN branch, so it yields NULL. Col 15 is
                        // usopresupuestotipo_frcl.
                        cmd2.CommandText = " Select LBa.CodNomina, VDe.CodEmpleado, ( CASE WHEN Liq.TipoConcepto='F' THEN 'I' ELSE Liq.TipoConcepto END) TIPOCONCEPTO, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO, CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) = 'CC' AND\r\n " +
                                       Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) IS NOT NULL\r\n " +
                                   "THEN(CASE WHEN EXISTS(select 'X' from VINCULACIONDET_TPP WHERE CODCENTROCOSTO like" +
                                   " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CODEMPLEADO = VDe.CodEmpleado)\r\n " +
                                               "THEN 'NC' ELSE 'ND' END)\r\n " +
                                   "ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) \r\n " +
                               "END INICIAL ," +
                            "( " +
                                "CASE " +
                                "WHEN VDe.CODCENTROCOSTO LIKE " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CTI.CODCARGOTIPO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6173)  THEN (CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('INTCONV6PRESUPUESTO',CTI.CODCARGOTIPO) IS NOT NULL THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('INTCONV6PRESUPUESTO',CTI.CODCARGOTIPO) ELSE ' ' END)--ESPECIAL, YA QUE EL LA ENTRADA 3 DEL ALIAS INTCONV6NA CUANDO NO EXISTE CSF Y SSF YA SE USA, SE UTILIZA EL ALIAS INTCONV6PRESUPUESTO\r\n"+
                                "WHEN VDe.CODCENTROCOSTO NOT LIKE " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CTI.CODCARGOTIPO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6173) THEN ' ' --esta en la configuracion y no es admin\r\n"+
                                "WHEN VDe.CODCENTROCOSTO NOT LIKE " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CTI.CODCARGOTIPO != " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6173) THEN (CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH(CASE WHEN CSF.CODCOLECCION IS NOT NULL OR SSF.CODCOLECCION IS NOT NULL THEN 'INTCONV6PRESUPUESTO'\r\n" +
                                "                                                                                                                                                        ELSE 'INTCONV6NA' END,CASE WHEN CSF.CODCOLECCION IS NOT NULL THEN CSF.CODCOLECCION\r\n" +
                                "                                                                                                                                                                                                                WHEN SSF.CODCOLECCION IS NOT NULL THEN SSF.CODCOLECCION ELSE '' END" + Motor.Sql.Concat() + "CTI.CODCARGOTIPO) IS NOT NULL THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH(CASE WHEN CSF.CODCOLECCION IS NOT NULL OR SSF.CODCOLECCION IS NOT NULL THEN 'INTCONV6PRESUPUESTO'\r\n" +
                                "                                                                                                                                                        ELSE 'INTCONV6NA' END,CASE WHEN CSF.CODCOLECCION IS NOT NULL THEN CSF.CODCOLECCION\r\n" +
                                "                                                                                                                                                                                                                WHEN SSF.CODCOLECCION IS NOT NULL THEN SSF.CODCOLECCION ELSE '' END" + Motor.Sql.Concat() + "CTI.CODCARGOTIPO) ELSE ' ' END)\r\n" +
                                "END\r\n" +
                            ")CODPRESUPUESTO " +
                            " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero\r\n" +
                            "LEFT JOIN COLECCIONCONCEPTO_TCL CSF ON CSF.CODCOLECCION = 'INTCONV6CSF' AND CSF.CODCONCEPTO = Liq.CODCONCEPTO\r\n" +
                            "LEFT JOIN COLECCIONCONCEPTO_TCL SSF ON SSF.CODCOLECCION = 'INTCONV6SSF' AND SSF.CODCONCEPTO = Liq.CODCONCEPTO\r\n" +
                            ", LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI" +
                        " Where " +
                        " LBa.CodNomina=Liq.CodNomina " +
                        " And LBa.NumVinculacion=Liq.NumVinculacion " +
                        " And VDe.NumVinculacion=LBa.NumVinculacion " +
                        " And VDe.VinculacionDet=LBa.VinculacionDet " +
                        " And Liq.TipoConcepto in ('I','D','A','F') " +
                        " And Liq.CtaDebito is not null " +
                        " And Exists ( " +
                        " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                        " Where e.CodEsquema=VDe.CodEsquema " +
                        " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd2, "Esquemas") +
                            " And p.CodProcedencia=Liq.CodProcedencia " +
                            " And p.CodGrupoProcedencia=" + Motor.CrearParam(cmd2, "Procedencias") +
                        ") And Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd2,"Liquidacion")  + ")" +
                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                        " AND CAR.CODCARGO = CEM.CODCARGO " +
                        " AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO" +

                        " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO,CSF.CODCOLECCION,SSF.CODCOLECCION " +
                        " Union " +
                        " Select LBa.CodNomina, VDe.CodEmpleado, ( CASE WHEN Liq.TipoConcepto='F' THEN 'I' ELSE Liq.TipoConcepto END) TIPOCONCEPTO, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO,  CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) = 'CC' AND\r\n " +
                                       Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) IS NOT NULL\r\n " +
                                   "THEN(CASE WHEN EXISTS(select 'X' from VINCULACIONDET_TPP WHERE CODCENTROCOSTO like" +
                                   " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CODEMPLEADO = VDe.CodEmpleado)\r\n " +
                                               "THEN 'NC' ELSE 'ND' END)\r\n " +
                                   "ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) \r\n " +
                               "END INICIAL ," +
                            "( " +
                                "CASE " +
                                "WHEN VDe.CODCENTROCOSTO LIKE " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CTI.CODCARGOTIPO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6173)  THEN (CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('INTCONV6PRESUPUESTO',CTI.CODCARGOTIPO) IS NOT NULL THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('INTCONV6PRESUPUESTO',CTI.CODCARGOTIPO) ELSE ' ' END) --ESPECIAL, YA QUE EL LA ENTRADA 3 DEL ALIAS INTCONV6NA CUANDO NO EXISTE CSF Y SSF YA SE USA, SE UTILIZA EL ALIAS INTCONV6PRESUPUESTO\r\n" +
                                "WHEN VDe.CODCENTROCOSTO NOT LIKE " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CTI.CODCARGOTIPO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6173) THEN ' ' --esta en la configuracion y no es admin\r\n" +
                                "WHEN VDe.CODCENTROCOSTO NOT LIKE " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CTI.CODCARGOTIPO != " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6173) THEN (CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH(CASE WHEN CSF.CODCOLECCION IS NOT NULL OR SSF.CODCOLECCION IS NOT NULL THEN 'INTCONV6PRESUPUESTO'\r\n" +
                                "                                                                                                                                                        ELSE 'INTCONV6NA' END,CASE WHEN CSF.CODCOLECCION IS NOT NULL THEN CSF.CODCOLECCION\r\n" +
                                "                                                                                                                                                                                                                WHEN SSF.CODCOLECCION IS NOT NULL THEN SSF.CODCOLECCION ELSE '' END" + Motor.Sql.Concat() + "CTI.CODCARGOTIPO) IS NOT NULL THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH(CASE WHEN CSF.CODCOLECCION IS NOT NULL OR SSF.CODCOLECCION IS NOT NULL THEN 'INTCONV6PRESUPUESTO'\r\n" +
                                "                                                                                                                                                        ELSE 'INTCONV6NA' END,CASE WHEN CSF.CODCOLECCION IS NOT NULL THEN CSF.CODCOLECCION\r\n" +
                                "                                                                                                                                                                                                                WHEN SSF.CODCOLECCION IS NOT NULL THEN SSF.CODCOLECCION ELSE '' END" + Motor.Sql.Concat() + "CTI.CODCARGOTIPO) ELSE '' END)\r\n" +
                                "END\r\n" +
                            ")CODPRESUPUESTO " +
                            " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero\r\n" +
                            "LEFT JOIN COLECCIONCONCEPTO_TCL CSF ON CSF.CODCOLECCION = 'INTCONV6CSF' AND CSF.CODCONCEPTO = Liq.CODCONCEPTO\r\n" +
                            "LEFT JOIN COLECCIONCONCEPTO_TCL SSF ON SSF.CODCOLECCION = 'INTCONV6SSF' AND SSF.CODCONCEPTO = Liq.CODCONCEPTO\r\n" +
                            ", LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI" +
                        " Where " +
                        " LBa.CodNomina=Liq.CodNomina " +
                        " And LBa.NumVinculacion=Liq.NumVinculacion " +
                        " And VDe.NumVinculacion=LBa.NumVinculacion " +
                        " And VDe.VinculacionDet=LBa.VinculacionDet " +
                        " And Liq.TipoConcepto in ('I','D','F') " +
                        " And Liq.CtaCredito is not null " +
                        " And Exists ( " +
                        " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                        " Where e.CodEsquema=VDe.CodEsquema " +
                        " And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") +
                            " And p.CodProcedencia=Liq.CodProcedencia " +
                            " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                        ") And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") + ")" +
                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                        " AND CAR.CODCARGO = CEM.CODCARGO " +
                        " AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO" +
                        " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO,CSF.CODCOLECCION,SSF.CODCOLECCION ";
                        // The same three parameter values as the master query. Only the debit half
                        // uses CrearParam; the credit half refers back to those names through
                        // NombreParam.
                        Motor.ValorParam(cmd2, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd2, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmd2, "Liquidacion", ResultadoParametro(2));

                        cmd2.Connection = cnBD;
                        cmd2.CommandTimeout = 1000;

                        // From here on nFilasMaestro counts detail rows. Its final value is
                        // CANTIDAD_DNOMINA and the fifth field of the totals line.
                        nFilasMaestro = 0;
                        //Inicio Datos
                        using (dr2 = cmd2.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                            while (dr2.Read())
                            {
                                nFilasMaestro++;
                                if (nFilasMaestro == 1 || nFilasMaestro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nFilasMaestro.ToString());

                                // INICIAL is computed again for each detail row because the query
                                // repeats the same CASE, so the detail rows carry the same payroll
                                // suffix as their master rows.
                                var Inicial = dr2["INICIAL"].ToString();
                                sbInsert2.Clear();
                                // Values map in order: code plus Inicial, employee, type, value,
                                // date, tercero NIT and name, cost centre, account, concept, D/C,
                                // BASE_GRV 0, four nulls, unit, gasto, recurso, link, col 15 as
                                // CODPRESUPUESTO, class.
                                sbInsert2.Append("INSERT INTO DNOMINA (TIPO_NOMINA,NIT_FUNCIONARIO,TIPO,VALOR,FECHA,NIT_TERCERO,NOM_TERCERO,CENTRO_COSTOS,COD_CTA,PAR_CTA,DB_CR,BASE_GRV,VIGENCIA,NUM_CERTIFICADO,NUM_COMPROMISO,NUM_ORDEN,COD_UNIDAD,COD_GASTO,COD_RECURSO,NUMVINCULACION,CODPRESUPUESTO,CLASECONCEPTO) values (");
                                sbInsert2.Append("'" + dr2.GetValue(0)?.ToString() + Inicial + "'" + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(1)?.ToString() + "'" + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(2)?.ToString() + "'" + sepDato);
                                sbInsert2.Append(dr2.GetValue(3)?.ToString() + sepDato);
                                sbInsert2.Append("TO_DATE('" + DateTime.Parse(dr2.GetValue(4).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + sepDato);
                                // A DBNull tercero NIT or name prints as an empty string, so it is
                                // written as SQL null rather than as ''.
                                sbInsert2.Append(dr2.GetValue(5).ToString() != "" ? "'" + dr2.GetValue(5)?.ToString() + "'" + sepDato : "null" + sepDato);
                                sbInsert2.Append(dr2.GetValue(6).ToString() != "" ? "'" + dr2.GetValue(6)?.ToString() + "'" + sepDato : "null" + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(7)?.ToString() + "'" + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(8)?.ToString() + "'" + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(9)?.ToString() + "'" + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(10)?.ToString() + "'" + sepDato);
                                // BASE_GRV is fixed at 0. VIGENCIA, NUM_CERTIFICADO,
                                // NUM_COMPROMISO and NUM_ORDEN are always null.
                                sbInsert2.Append("0" + sepDato);
                                sbInsert2.Append("null" + sepDato);
                                sbInsert2.Append("null" + sepDato);
                                sbInsert2.Append("null" + sepDato);
                                sbInsert2.Append("null" + sepDato);
                                // COD_UNIDAD is quoted, COD_GASTO (col 14) is written unquoted,
                                // and COD_RECURSO takes col 13, but its null test reads col 12.
                                sbInsert2.Append(dr2.GetValue(12).ToString() != "" ? "'" + dr2.GetValue(12)?.ToString() + "'" + sepDato : "null" + sepDato);
                                sbInsert2.Append(dr2.GetValue(14).ToString() != "" ? dr2.GetValue(14)?.ToString() + sepDato : "null" + sepDato);
                                sbInsert2.Append(dr2.GetValue(12).ToString() != "" ? "'" + dr2.GetValue(13)?.ToString() + "'" + sepDato : "null" + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(11)?.ToString() + "'" + sepDato);
                                // Column 15, the result of usopresupuestotipo_frcl, goes into
                                // CODPRESUPUESTO unquoted. Column 19 appears only in the XML and
                                // in the PresupuestoTipo section.
                                sbInsert2.Append(dr2.GetValue(15)?.ToString() + sepDato);
                                sbInsert2.Append("'" + dr2.GetValue(16) + "');");

                                if (bCterEspeciales)
                                    sbInsert2 = prcHerramientas2.ReemplazarCaracteresEspeciales(sbInsert2);

                                // Passes the current detail row to the DNOMINA writer before that
                                // row's line is written.
                                prcHerramientas2.GenerarNodoGuia(dr2);

                                // nLine1 continues from where the master loop left it, so the
                                // count the DNOMINA writer receives starts after the mnomina
                                // lines.
                                nLine1 = prcHerramientas2.EscribirLinea(sbInsert2, true, false, nLine1);

                                //CSV
                                sb.Append("6" + sepArchiv);
                                // CSV type 6, with fields in this order: payroll code plus
                                // Inicial, link (col 11), col 15, employee, concept type, value,
                                // tercero NIT, cost centre, concept, a fixed 0, class (col 16), a
                                // fixed 1.
                                sb.Append(sTipoNomina + Inicial + sepArchiv);
                                sb.Append(dr2.GetValue(11)?.ToString() + sepArchiv);
                                sb.Append(dr2.GetValue(15)?.ToString() + sepArchiv);
                                sb.Append(dr2.GetValue(1)?.ToString() + sepArchiv);                          
                                sb.Append(dr2.GetValue(2)?.ToString() + sepArchiv);
                                sb.Append(dr2.GetValue(3)?.ToString() + sepArchiv);
                                sb.Append(dr2.GetValue(5)?.ToString() + sepArchiv);
                                sb.Append(dr2.GetValue(7)?.ToString() + sepArchiv);
                                sb.Append(dr2.GetValue(9)?.ToString() + sepArchiv);
                                // The fixed 0 mirrors BASE_GRV in the INSERT. The fixed final 1
                                // mirrors NUM_INCAPACIDAD in the XML.
                                sb.Append("0" + sepArchiv);
                                sb.Append(dr2.GetValue(16)?.ToString() + sepArchiv);
                                sb.Append("1");

                                if (bCterEspeciales)
                                    sb = prcHerramientasArchivo.ReemplazarCaracteresEspeciales(sb);

                                nLineArchivo = prcHerramientasArchivo.EscribirLinea(sb, true, false, nLineArchivo);

                                sb.Clear();

                                //Xml
                                sbArchivo.AppendLine("\t\t<TransaccionDNOMINA>");
                                // Same one-attribute-per-element layout as the master rows.
                                // CODPRESUPUESTO here is column 19, and the concept type is
                                // written as COD_TIPO_EXT.
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA TIPO_NOMINA=\"" + sTipoNomina + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA NUMVINCULACION=\"" + dr2.GetValue(11)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA CODPRESUPUESTO=\"" + dr2.GetValue(19)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA NIT_FUNCIONARIO=\"" + dr2.GetValue(1)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA COD_TIPO_EXT=\"" + dr2.GetValue(2)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA VALOR=\"" + dr2.GetValue(3)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA NIT_TERCERO=\"" + dr2.GetValue(5)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA CENTRO_COSTOS=\"" + dr2.GetValue(7)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA COD_CONCEPTO_EXT=\"" + dr2.GetValue(9)?.ToString() + "\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA BASE_GRV=\"0\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA CLASECONCEPTO=\"" + dr2.GetValue(16) + "\" />");
                                // NUM_INCAPACIDAD is always 1 and FEC_INCAPACIDAD is always empty
                                // for every detail row.
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA NUM_INCAPACIDAD=\"1\" />");
                                sbArchivo.AppendLine("\t\t\t<TransaccionDNOMINA FEC_INCAPACIDAD=\"\" />");
                                sbArchivo.AppendLine("\t\t</TransaccionDNOMINA>");

                                if (bCterEspeciales)
                                    sbArchivo = prcHerramientasXml.ReemplazarCaracteresEspeciales(sbArchivo);

                                nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);

                                sbArchivo.Clear();

                                //Llenado de las colecciones para obtener tercers y conceptos sin repetirlos
                                if (dr2.GetValue(5) != null &&
                                    dr2.GetValue(5) != DBNull.Value &&
                                    !string.IsNullOrWhiteSpace(dr2.GetValue(5).ToString()) &&
                                    !trcs.Contains(",'" + ValorSql(dr2.GetValue(5)) + "',")
                                )
                                    trcs += "'" + ValorSql(dr2.GetValue(5)) + "',";

                                // The tercero NIT (col 5) and the concept (col 9) are each added
                                // once. Each is quote-doubled by ValorSql before the ",'x',"
                                // search, so the key being checked and the text stored are the
                                // same. For example, NITs 900 then 800 then 900 leave
                                // ",'900','800',".
                                if (dr2.GetValue(9) != null &&
                                    dr2.GetValue(9) != DBNull.Value &&
                                    !string.IsNullOrWhiteSpace(dr2.GetValue(9).ToString()) &&
                                    !ctos.Contains(",'" + ValorSql(dr2.GetValue(9)) + "',")
                                )
                                    ctos += "'" + ValorSql(dr2.GetValue(9)) + "',";

                                // The Contains check before Push removes duplicates. NULL, blank
                                // and the ' ' fallback produced by the CASE are all rejected by
                                // IsNullOrWhiteSpace, so only real alias values get looked up.
                                if (dr2.GetValue(19) != null &&
                                    dr2.GetValue(19) != DBNull.Value &&
                                    !string.IsNullOrWhiteSpace(dr2.GetValue(19).ToString()) &&
                                    !CodPresupestos.Contains(dr2.GetValue(19).ToString())
                                )
                                    CodPresupestos.Push(dr2.GetValue(19).ToString());

                            }
                        }
                    }

                    //Linea de totales
                    sb.Append("2" + sepArchiv); //Indicador de inserción de totales
                    // Totals line of the form 2;code;master count;income;deductions;detail
                    // count;date. The code here has no Inicial suffix, unlike the type 5 and type
                    // 6 lines.
                    sb.Append(sTipoNomina + sepArchiv);
                    // For example, 120 master rows and 900 detail rows give
                    // 2;code;120;income;deductions;900;date.
                    sb.Append(TotalesTipoNom.ToString() + sepArchiv);
                    sb.Append(dTotalDevengados.ToString() + sepArchiv);
                    sb.Append(dTotalDescuentos.ToString() + sepArchiv);
                    sb.Append(nFilasMaestro.ToString() + sepArchiv);
                    sb.Append(dFechaNomina.ToString("dd-MM-yyyy"));

                    // Only one totals line is written, after all the detail lines, so readers of
                    // the CSV find it at the end.
                    nLineArchivo = prcHerramientasArchivo.EscribirLinea(sb, true, false, nLineArchivo);

                    sb.Clear();

                    //Terminar de cerrar Variable Archivo
                    sbArchivo.AppendLine("\t</DNOMINA>");
                    // Closes DNOMINA and writes the run summary. The same totals as the CSV line
                    // are placed in separate one-attribute elements.
                    sbArchivo.AppendLine("\t<InformacionGeneral>");
                    sbArchivo.AppendLine("\t\t<InformacionGeneralNomina>");
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina NIT=\"" + sNitEntidad + "\" />");
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina NOM_ENTIDAD=\"" + sNomEntidad + "\" />");
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina TIPO_NOMINA=\"" + sTipoNomina + "\" />");
                    // CANTIDAD_MNOMINA is the saved master count. CANTIDAD_DNOMINA, a few lines
                    // below, is the detail count held in nFilasMaestro.
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina CANTIDAD_MNOMINA=\"" + TotalesTipoNom.ToString() + "\" />");
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina TOTAL_DEVENGADO=\"" + dTotalDevengados.ToString() + "\" />");
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina TOTAL_DESCUENTOS=\"" + dTotalDescuentos.ToString() + "\" />");
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina CANTIDAD_DNOMINA=\"" + nFilasMaestro.ToString() + "\" />");
                    sbArchivo.AppendLine("\t\t\t<InformacionGeneralNomina FECHA_NOMINA=\"" + dFechaNomina.ToString("dd/MM/yyyy") + "\" />");
                    sbArchivo.AppendLine("\t\t</InformacionGeneralNomina>");
                    sbArchivo.AppendLine("\t</InformacionGeneral>");


                    if (bCterEspeciales)
                        sbArchivo = prcHerramientasXml.ReemplazarCaracteresEspeciales(sbArchivo);

                    // The summary is written before the optional sections, so it always appears
                    // even when those sections are skipped.
                    nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);

                    sbArchivo.Clear();

                    // The PresupuestoTipo section appears only if at least one non-blank budget
                    // code was collected.
                    if (CodPresupestos.Count > 0)
                    {

                        // The outer <PresupuestoTipo> wraps inner <PresupuestoTipo> entries that
                        // use the same tag name.
                        sbArchivo.AppendLine("\t<PresupuestoTipo>");
                        using (IDbCommand itmCmd = cmd3 = Motor.CrearCommand(cnBD))
                        {
                            // Empties the stack one code at a time, running one single-row query
                            // per code on cnBD.
                            while (CodPresupestos.Count > 0)
                            {
                                // Selects the popped code as CODPRESUPUESTO and returns its
                                // INTCONV6NOMBRE and INTCONV6SITUACION aliases, or ' ' when an
                                // alias is null. FROM DUAL is added only for the OracleClient
                                // provider; otherwise a SELECT without FROM is sent.
                                cmd3.CommandText = "SELECT " + Motor.CrearParam(cmd3, "Presupuesto", CodPresupestos.Pop()) + " CODPRESUPUESTO, " +
                                "CASE WHEN ALIASNUMERO_FRH('INTCONV6NOMBRE'," + Motor.NombreParam("Presupuesto") + ") IS NOT NULL THEN ALIASNUMERO_FRH('INTCONV6NOMBRE'," + Motor.NombreParam("Presupuesto") + ") ELSE ' ' END NOMBRE, " +
                                "CASE WHEN ALIASNUMERO_FRH('INTCONV6SITUACION'," + Motor.NombreParam("Presupuesto") + ") IS NOT NULL THEN ALIASNUMERO_FRH('INTCONV6SITUACION'," + Motor.NombreParam("Presupuesto") + ") ELSE ' ' END SITUACION " +
                                (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " FROM DUAL " : string.Empty);
                                // Each query returns one row for its code, so each code writes
                                // exactly one inner entry.
                                using (dr3 = cmd3.ExecuteReader())
                                {
                                    while (dr3.Read())
                                    {
                                        sbArchivo.AppendLine("\t\t<PresupuestoTipo>");
                                        sbArchivo.AppendLine("\t\t\t<PresupuestoTipo CODPRESUPUESTOTIPO=\"" + dr3.GetValue(0)?.ToString() + "\" />");
                                        sbArchivo.AppendLine("\t\t\t<PresupuestoTipo PRESUPUESTOTIPO=\"" + dr3.GetValue(1)?.ToString() + "\" />");
                                        sbArchivo.AppendLine("\t\t\t<PresupuestoTipo CON_SITUACION=\"" + dr3.GetValue(2)?.ToString() + "\" />");
                                        sbArchivo.AppendLine("\t\t</PresupuestoTipo>");
                                    }
                                }
                            }
                        }
                        sbArchivo.AppendLine("\t</PresupuestoTipo>");
                    }

                    if (bCterEspeciales)
                        sbArchivo = prcHerramientasXml.ReemplazarCaracteresEspeciales(sbArchivo);

                    // This write happens even when the section was skipped, in which case only an
                    // empty or already-cleared builder is handed to the writer.
                    nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);

                    sbArchivo.Clear();


                    // A trcs that is still exactly "," means no tercero was found, and the
                    // Terceros section is left out.
                    if (!string.IsNullOrWhiteSpace(trcs) && !trcs.Equals(","))
                    {
                        sbArchivo.AppendLine("\t<Terceros>");
                        // Removes the leading and trailing comma to form the IN list. For example,
                        // ",'900','800'," with length 13 gives Substring(1, 11) = "'900','800'".
                        trcs = trcs.Substring(1, trcs.Length - 2);

                        using (IDbCommand itmCmd = cmd1 = Motor.CrearCommand(cnBD))
                        {
                            // The NIT list is inlined into the SQL text rather than bound, so its
                            // size depends on how many distinct terceros the detail pass found.
                            cmd1.CommandText = "SELECT NIT, TERCERO FROM TERCEROS_TCL WHERE NIT IN (" + trcs + ")";
                            using (dr1 = cmd1.ExecuteReader())
                            {
                                while (dr1.Read())
                                {
                                    sbArchivo.AppendLine("\t\t<nitTercero>");
                                    sbArchivo.AppendLine("\t\t\t<nitTercero NIT_TERCERO=\"" + dr1.GetValue(0)?.ToString() + "\" />");
                                    sbArchivo.AppendLine("\t\t\t<nitTercero NOM_TERCERO=\"" + dr1.GetValue(1)?.ToString() + "\" />");
                                    sbArchivo.AppendLine("\t\t</nitTercero>");
                                }
                            }
                        }

                        sbArchivo.AppendLine("\t</Terceros>");
                    }


                    if (bCterEspeciales)
                        sbArchivo = prcHerramientasXml.ReemplazarCaracteresEspeciales(sbArchivo);

                    nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);

                    sbArchivo.Clear();

                    // Same pattern as Terceros. A ctos that is still exactly "," means no concept
                    // codes were collected.
                    if (!string.IsNullOrWhiteSpace(ctos) && !ctos.Equals(","))
                    {
                        sbArchivo.AppendLine("\t<conceptosNomina>");
                        ctos = ctos.Substring(1, ctos.Length - 2);

                        using (IDbCommand itmCmd = cmd1 = Motor.CrearCommand(cnBD))
                        {
                            cmd1.CommandText = "SELECT CODCONCEPTO, CONCEPTO, ( CASE WHEN TIPOCONCEPTO='F' THEN 'I' ELSE TIPOCONCEPTO END) TIPOCONCEPTO FROM CONCEPTO_TCL WHERE CODCONCEPTO IN (" + ctos + ")";
                            using (dr1 = cmd1.ExecuteReader())
                            {
                                while (dr1.Read())
                                {
                                    sbArchivo.AppendLine("\t\t<concepto>");
                                    sbArchivo.AppendLine("\t\t\t<concepto COD_CONCEPTO_EXT=\"" + dr1.GetValue(0)?.ToString() + "\" />");
                                    sbArchivo.AppendLine("\t\t\t<concepto NOM_CONCEPTO_EXT=\"" + dr1.GetValue(1)?.ToString() + "\" />");
                                    // GetString is used rather than GetValue because the CASE
                                    // always returns a string. A NULL TIPOCONCEPTO would make this
                                    // call throw.
                                    sbArchivo.AppendLine("\t\t\t<concepto COD_TIPO_EXT=\"" + dr1.GetString(2) + "\" />");
                                    sbArchivo.AppendLine("\t\t</concepto>");
                                }
                            }
                        }

                        sbArchivo.AppendLine("\t</conceptosNomina>");
                    }

                    // The closing root tag goes into the final chunk. Only after this write is the
                    // XML file complete.
                    sbArchivo.AppendLine("</InformacionNomina>");

                    if (bCterEspeciales)
                        sbArchivo = prcHerramientasXml.ReemplazarCaracteresEspeciales(sbArchivo);

                    nLineArchivoXml = prcHerramientasXml.EscribirLinea(sbArchivo, false, false, nLineArchivoXml);
                    sbArchivo.Clear();

                    //Cerrar Instancias
                    prcHerramientas1.TerminarGeneracionArchivo();
                    // All four writers are closed before their files are registered with
                    // InsertarArchivoPlanoTipoArchivo.
                    prcHerramientas2.TerminarGeneracionArchivo();
                    prcHerramientasArchivo.TerminarGeneracionArchivo();
                    prcHerramientasXml.TerminarGeneracionArchivo();

                    //Base de datos
                    prcHerramientas1.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO1", "BASE1");
                    // The two TXT scripts pass bArchivoBase, while the CSV and the XML always pass
                    // false. The tags DATO1/DATO2, INFO and XML distinguish the files stored for
                    // this request.
                    prcHerramientas2.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO2", "BASE2");
                    prcHerramientasArchivo.InsertarArchivoPlanoTipoArchivo(false, CodPeticion, "CSV", "INFO", "BASE1");
                    prcHerramientasXml.InsertarArchivoPlanoTipoArchivo(false, CodPeticion, "XML", "XML", "BASE1");
                    // The Terminado state is set only after every file has been registered.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Generacion de Archivos Terminado");
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and stored as the request's Error message and then
                // swallowed, so callers learn of a failure only through the request state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Deletes the earlier rows of this payroll from mnomina and dnomina, so that LlenarTablas
        /// can insert them again without duplicates.
        /// </summary>
        public void BorrarTablas()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinando Datos...");

            try
            {
                IDbCommand cmd1;

                // cnBD is assigned here and checked again in the finally block below.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    using (IDbCommand cmdMaster = cmd1 = Motor.CrearCommand(cnBD))
                    {
                        // LIKE with parameter 2 followed by '%' matches every tipo_nomina that
                        // begins with the payroll code. That covers all Inicial suffixes, for
                        // example 123NC and 123ND for code 123.
                        cmd1.CommandText = " delete from mnomina where tipo_nomina like " + Motor.CrearParam(cmd1, "Liquidacion");
                        Motor.ValorParam(cmd1, "Liquidacion", ResultadoParametro(2) + "%");
                        Motor.EjecutarNoQuery(cmd1);
                    }
                        
                    using (IDbCommand cmdDetail = cmd1 = Motor.CrearCommand(cnBD))
                    {
                        cmd1.CommandText = " delete from dnomina where tipo_nomina like " + Motor.CrearParam(cmd1, "Liquidacion");
                        Motor.ValorParam(cmd1, "Liquidacion", ResultadoParametro(2) + "%");
                        Motor.EjecutarNoQuery(cmd1);
                    }
                        // This sets Terminado even when the call comes from Ejecutar, where
                        // LlenarTablas immediately replaces it with its own state.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Examinacion Terminada");
                }
            }
            catch(Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes cnBD if it is still open. The using above also disposes it on normal
                // exit.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Inserts the same master and detail data that GenerarArchivos writes to its scripts, but
        /// executes each INSERT directly. Text values are escaped with ValorSql. The detail query
        /// keeps TipoConcepto as stored (F is not mapped) and accepts concepts I,D,A,P,F on both
        /// the debit and credit sides.
        /// </summary>
        public void LlenarTablas()
        {
            IDbCommand cmdMaster;
            string sepDato = ",";
            long nFilasMaestro = 0;
            StringBuilder sbInsert1 = new StringBuilder();
            StringBuilder sbInsert2 = new StringBuilder();
            IDbCommand cmd1;
            IDataReader dr1;
            IDbCommand cmmndDetail;
            IDataReader drr1;
            // Counts master rows for progress and is then reset for the detail rows. Unlike in
            // GenerarArchivos, it is not used for any totals.
            decimal TotalesTipoNom = 0;

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tablas...");

            try
            {
                // Two connections: the SELECT readers run on cnBD while every INSERT runs on
                // cnBD2. Many ADO.NET providers do not allow another command on a connection that
                // has an open reader.
                using(IDbConnection cn = cnBD = Motor.CrearConnection(),
                    cn2 = cnBD2 = Motor.CrearConnection())
                {
                    // Only cnBD is opened here; cnBD2 is left to Motor.EjecutarNoQuery.
                    cnBD.Open();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");
                    // One INSERT command is reused for every master row. Only its CommandText
                    // changes per row.
                    using (IDbCommand cmdInsertDirect = cmdMaster = Motor.CrearCommand(cnBD2))
                    {
                        // The reader command is created without a connection so that parameters
                        // can be added while its text is built. cnBD is attached before
                        // ExecuteReader.
                        using (IDbCommand itmCmd = cmd1 = Motor.CrearCommand())
                        {
                            // Same master query as in GenerarArchivos, with the same column order,
                            // so the column indexes used below match that method.
                            cmd1.CommandText = " Select LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, " +
                        " Ban.CodSuperBancaria, sum(CASE WHEN SIE.SumaIngresos IS NULL THEN 0 ELSE SIE.SumaIngresos END) sumaingresos, sum(CASE WHEN SIE.SumaEgresos IS NULL THEN 0 ELSE SIE.SumaEgresos END) sumaegresos, VDe.NumVinculacion, " +
                        " Ban.BancoNit, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end, CTI.CODCARGOTIPO, VDe.NumVinculacion, " +
                        " CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) = 'CC' AND\r\n " +
                                            Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) IS NOT NULL\r\n " +
                                        "THEN(CASE WHEN EXISTS(select 'X' from VINCULACIONDET_TPP WHERE CODCENTROCOSTO like" +
                                        " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CODEMPLEADO = Emp.CodEmpleado)\r\n " +
                                                    "THEN 'NC' ELSE 'ND' END)\r\n " +
                                        "ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) \r\n " +
                                    "END INICIAL " +
                        " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, LiquidacionBase_TCL LBa LEFT JOIN SumaIngresosEgresos_VICL SIE " +
                        " ON SIE.CodNomina=LBa.CodNomina " +
                        " And SIE.NumVinculacion=LBa.NumVinculacion " +
                        " And Exists ( " +
                        "	Select 'X' From GrupoProcedenciaDet_TCL p" +
                        "	Where p.CodProcedencia=SIE.CodProcedencia " +
                        " 	And p.CodGrupoProcedencia= " + Motor.CrearParam(cmd1, "Procedencias") +
                        " ) " +
                        "	LEFT JOIN Banco_TH Ban" +
                        "	ON Ban.CodBanco=LBa.CodBanco" +
                        ", CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI " +
                        " Where " +
                        " VDe.NumVinculacion=LBa.NumVinculacion " +
                        " And VDe.VinculacionDet=LBa.VinculacionDet " +
                        " And Emp.CodEmpleado=VDe.CodEmpleado " +
                        " and ev.codempleado=emp.codempleado " +
                        " And Exists ( " +
                        " Select * From Liquidacion_TCL Liq " +
                        " Where Liq.CodNomina=LBa.CodNomina " +
                        " And Liq.NumVinculacion=LBa.NumVinculacion " +
                        " And Liq.TipoConcepto in ('I','D','A','P','F') " +
                        " And Exists (" +
                        "	Select 'X' From GrupoProcedenciaDet_TCL p" +
                        "	Where p.CodProcedencia=Liq.CodProcedencia " +
                        " 	And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                        "	)" +
                        ") And Exists (" +
                        " Select 'X' From EsquemaGrupoDet_TCL e " +
                        " Where e.CodEsquema= VDe.CodEsquema " +
                        " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd1,"Esquemas") +
                        "	) " +
                        " And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd1, "Liquidacion") + ")" +
                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                        " AND CAR.CODCARGO = CEM.CODCARGO " +
                        " AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO" +
                        " group by LBa.CodNomina, Emp.CodEmpleado, LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, " +
                                 "Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end, CTI.CODCARGOTIPO";
                            // Parameters 0, 1 and 2 fill the esquema group, the procedencia group
                            // and the payroll code, one value per name.
                            Motor.ValorParam(cmd1, "Esquemas", ResultadoParametro(0));
                            Motor.ValorParam(cmd1, "Procedencias", ResultadoParametro(1));
                            Motor.ValorParam(cmd1, "Liquidacion", ResultadoParametro(2));

                            cmd1.Connection = cnBD;
                            cmd1.CommandTimeout = 1000;
                            using (dr1 = cmd1.ExecuteReader())
                            {
                                while (dr1.Read())
                                {
                                    // Reports progress on the first row and then on every 500th
                                    // row.
                                    TotalesTipoNom++;
                                    if (TotalesTipoNom == 1 || TotalesTipoNom % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Maestra - Fila: " + TotalesTipoNom.ToString());

                                    var Inicial = dr1["INICIAL"].ToString();
                                    sbInsert1.Clear();
                                    sbInsert1.Append("insert into mnomina (tipo_nomina,nit_funcionario,fecha_nomina,nom_funcionario,cta_corriente_f,cod_banco_f,total_devengado,total_descuentos,procesado,descripcion,numvinculacion,nit_banco,cambio) values (");
                                    // ValorSql doubles every single quote, so a value such as a'b
                                    // is sent as 'a''b'. The payroll code and Inicial are both
                                    // escaped before being joined into tipo_nomina.
                                    sbInsert1.Append("'" + ValorSql(dr1.GetValue(0)) + ValorSql(Inicial) + "'" + sepDato);
                                    sbInsert1.Append("'" + ValorSql(dr1.GetValue(1)) + "'" + sepDato);
                                    sbInsert1.Append("TO_DATE('" + DateTime.Parse(dr1.GetValue(2).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + sepDato);
                                    sbInsert1.Append("'" + ValorSql(dr1.GetValue(3)) + "'" + sepDato);
                                    sbInsert1.Append("'" + ValorSql(dr1.GetValue(4)) + "'" + sepDato);
                                    sbInsert1.Append("'" + ValorSql(dr1.GetValue(5)) + "'" + sepDato);
                                    // The numeric totals stay unquoted and go through plain
                                    // ToString, as in the TXT script.
                                    sbInsert1.Append(dr1.GetValue(6)?.ToString() + sepDato);
                                    sbInsert1.Append(dr1.GetValue(7)?.ToString() + sepDato);
                                    sbInsert1.Append("'N'" + sepDato);
                                    sbInsert1.Append("'Nomina " + ValorSql(dr1.GetValue(0)) + "'" + sepDato);
                                    sbInsert1.Append(dr1.GetValue(8)?.ToString() + sepDato);
                                    sbInsert1.Append("'" + ValorSql(dr1.GetValue(9)) + "'" + sepDato);
                                    // No ';' here, because the statement is executed by itself
                                    // rather than stored as a line of a script.
                                    sbInsert1.Append("'" + ValorSql(dr1.GetValue(10)) + "')");

                                    // The text, connection and timeout are all set before each
                                    // execution. The 8000-second timeout applies to each
                                    // single-row INSERT.
                                    cmdMaster.CommandText = sbInsert1.ToString();
                                    cmdMaster.Connection = cnBD2;
                                    cmdMaster.CommandTimeout = 8000;
                                    Motor.EjecutarNoQuery(cmdMaster);
                                }
                            }
                        }
                    }

                    // The detail pass starts only after every master INSERT has run.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Detalle...");
                    // One INSERT command on cnBD2 is reused for every detail row.
                    using (IDbCommand cmdInsertDirect = cmmndDetail = Motor.CrearCommand(cnBD2))
                    {
                        using (IDbCommand itmCmd = cmd1 = Motor.CrearCommand())
                        {
                            // Detail query without the CSF/SSF joins and without CODPRESUPUESTO.
                            // Columns 0 to 18 match the layout used in GenerarArchivos, except
                            // that column 2 is the raw TipoConcepto.
                            cmd1.CommandText = " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, 'D' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO, CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) = 'CC' AND\r\n " +
                                            Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) IS NOT NULL\r\n " +
                                        "THEN(CASE WHEN EXISTS(select 'X' from VINCULACIONDET_TPP WHERE CODCENTROCOSTO like" +
                                        " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CODEMPLEADO = VDE.CodEmpleado)\r\n " +
                                                    "THEN 'NC' ELSE 'ND' END)\r\n " +
                                        "ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) \r\n " +
                                    "END INICIAL " +
                                    " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero" +
                                    ", LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI" +
                                    " Where " +
                                    " LBa.CodNomina=Liq.CodNomina " +
                                    " And LBa.NumVinculacion=Liq.NumVinculacion " +
                                    " And VDe.NumVinculacion=LBa.NumVinculacion " +
                                    " And VDe.VinculacionDet=LBa.VinculacionDet " +
                                    " And Liq.TipoConcepto in ('I','D','A','P','F') " +
                                    " And Liq.CtaDebito is not null " +
                                    " And Exists ( " +
                                    " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                                    " Where e.CodEsquema=VDe.CodEsquema " +
                                    " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd1,"Esquemas") +
                                        " And p.CodProcedencia=Liq.CodProcedencia " +
                                        " And p.CodGrupoProcedencia=" + Motor.CrearParam(cmd1, "Procedencias") +
                                    ") And Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd1, "Liquidacion") + ")" +
                                    " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                                    " AND CAR.CODCARGO = CEM.CODCARGO " +
                                    " AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO" +
                                    " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO" +
                                    " Union " +
                                    " Select LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, 'C' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO, CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) = 'CC' AND\r\n " +
                                            Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) IS NOT NULL\r\n " +
                                        "THEN(CASE WHEN EXISTS(select 'X' from VINCULACIONDET_TPP WHERE CODCENTROCOSTO like" +
                                        " " + Motor.Sql.Owner() + "CONFIGURACION_FRH(5110) " + Motor.Sql.Concat() + " '%' AND CODEMPLEADO = VDE.CodEmpleado)\r\n " +
                                                    "THEN 'NC' ELSE 'ND' END)\r\n " +
                                        "ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('VALINICARTIP', CTI.CODCARGOTIPO) \r\n " +
                                    "END INICIAL " +
                                    " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero" +
                                    ", LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI" +
                                    " Where " +
                                    " LBa.CodNomina=Liq.CodNomina " +
                                    " And LBa.NumVinculacion=Liq.NumVinculacion " +
                                    " And VDe.NumVinculacion=LBa.NumVinculacion " +
                                    " And VDe.VinculacionDet=LBa.VinculacionDet " +
                                    " And Liq.TipoConcepto in ('I','D','A','P','F') " +
                                    " And Liq.CtaCredito is not null " +
                                    " And Exists ( " +
                                    " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                                    " Where e.CodEsquema=VDe.CodEsquema " +
                                    " And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") +
                                        " And p.CodProcedencia=Liq.CodProcedencia " +
                                        " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") +
                                    ") And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") + ")" +
                                    " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                                    " AND CAR.CODCARGO = CEM.CODCARGO " +
                                    " AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO" +
                                    " group by LBa.CodNomina, VDe.CodEmpleado, Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion," + Motor.Sql.Owner() + " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO";
                            Motor.ValorParam(cmd1, "Esquemas", ResultadoParametro(0));
                            Motor.ValorParam(cmd1, "Procedencias", ResultadoParametro(1));
                            Motor.ValorParam(cmd1, "Liquidacion", ResultadoParametro(2));

                            cmd1.Connection = cnBD;
                            cmd1.CommandTimeout = 1000;
                            // Resets the progress counter so that the detail messages count from 1
                            // again.
                            TotalesTipoNom = 0;
                            using (drr1 = cmd1.ExecuteReader())
                            {
                                while (drr1.Read())
                                {
                                    TotalesTipoNom++;
                                    if (TotalesTipoNom == 1 || TotalesTipoNom % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + TotalesTipoNom.ToString());

                                    var Inicial = drr1["INICIAL"].ToString();
                                    sbInsert2.Clear();
                                    sbInsert2.Append("INSERT INTO DNOMINA (TIPO_NOMINA,NIT_FUNCIONARIO,TIPO,VALOR,FECHA,NIT_TERCERO,NOM_TERCERO,CENTRO_COSTOS,COD_CTA,PAR_CTA,DB_CR,BASE_GRV,VIGENCIA,NUM_CERTIFICADO,NUM_COMPROMISO,NUM_ORDEN,COD_UNIDAD,COD_GASTO,COD_RECURSO,NUMVINCULACION,CODPRESUPUESTO,CLASECONCEPTO) values (");
                                    // Same value layout as the DNOMINA script line, but quoted
                                    // text goes through ValorSql and the statement has no ';'.
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(0)) + ValorSql(Inicial) + "'" + sepDato);
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(1)) + "'" + sepDato);
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(2)) + "'" + sepDato);
                                    sbInsert2.Append(drr1.GetValue(3)?.ToString() + sepDato);
                                    sbInsert2.Append("TO_DATE('" + DateTime.Parse(drr1.GetValue(4).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + sepDato);
                                    // A DBNull NIT or tercero name prints as an empty string, so
                                    // it is inserted as SQL null instead of ''.
                                    sbInsert2.Append(drr1.GetValue(5).ToString() != "" ? "'" + ValorSql(drr1.GetValue(5)) + "'" + sepDato : "null" + sepDato);
                                    sbInsert2.Append(drr1.GetValue(6).ToString() != "" ? "'" + ValorSql(drr1.GetValue(6)) + "'" + sepDato : "null" + sepDato);
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(7)) + "'" + sepDato);
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(8)) + "'" + sepDato);
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(9)) + "'" + sepDato);
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(10)) + "'" + sepDato);
                                    sbInsert2.Append("0" + sepDato);
                                    sbInsert2.Append("null" + sepDato);
                                    sbInsert2.Append("null" + sepDato);
                                    sbInsert2.Append("null" + sepDato);
                                    sbInsert2.Append("null" + sepDato);
                                    sbInsert2.Append(drr1.GetValue(12).ToString() != "" ? "'" + ValorSql(drr1.GetValue(12)) + "'" + sepDato : "null" + sepDato);
                                    // COD_GASTO is unquoted and not escaped. COD_RECURSO uses col
                                    // 13, but its null test reads col 12, the same as in the
                                    // script version.
                                    sbInsert2.Append(drr1.GetValue(14).ToString() != "" ? drr1.GetValue(14)?.ToString() + sepDato : "null" + sepDato);
                                    sbInsert2.Append(drr1.GetValue(12).ToString() != "" ? "'" + ValorSql(drr1.GetValue(13)) + "'" + sepDato : "null" + sepDato);
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(11)) + "'" + sepDato);
                                    sbInsert2.Append(drr1.GetValue(15)?.ToString() + sepDato);
                                    // CLASECONCEPTO closes the VALUES list. Column 15 before it
                                    // goes into CODPRESUPUESTO unquoted.
                                    sbInsert2.Append("'" + ValorSql(drr1.GetValue(16)) + "')");

                                    // Each detail INSERT runs on cnBD2 while the detail reader on
                                    // cnBD stays open.
                                    cmmndDetail.Connection = cnBD2;
                                    cmmndDetail.CommandTimeout = 8000;
                                    cmmndDetail.CommandText = sbInsert2.ToString();
                                    Motor.EjecutarNoQuery(cmmndDetail);
                                }
                            }
                        }
                    }
                     
                    // Terminado is set only after both passes finish without an exception.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, stored as the Error message and swallowed, as in the
                // other worker methods.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes cnBD if it is still open; disposing cnBD2 is left to the using.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        #region Implementacion de Interfaz

        /// <summary>
        /// The request's parameter XML. ResultadoParametro parses it again on every call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// The connections used by the worker methods. They are fields because BorrarTablas and
        /// LlenarTablas check cnBD in their finally blocks.
        /// </summary>
        private IDbConnection cnBD;
        private IDbConnection cnBD2;

        private UtilHG Funcion = new UtilHG();
        private UtilRptBD Util;

        #region Atributos
        /// <summary>
        /// The request id used in every state change and file registration.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Turns on ReemplazarCaracteresEspeciales for every line written by GenerarArchivos.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to inicializarGeneracionArchivo and to the registration of the two TXT scripts.
        /// </summary>
        private bool bArchivoBase;
        #endregion

        /// <summary>
        /// Must run before Ejecutar. It stores the XML and the flags and sets the request to
        /// Proceso; without it, ResultadoParametro would call LoadXml on an empty string, which
        /// throws XmlException.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD created in the constructor with a new one on the same Motor.
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        
        /// <summary>
        /// Returns the value of the Param at position iIndex inside PeticionReporte/Params.
        /// Parameters are matched by position, not by their Cod, so the order of the XML decides
        /// which value each caller gets.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal CodParams;
            object Valor;
            string TipoValor;
            XmlDocument doc = new XmlDocument();
            // The whole document is parsed again on each call; GenerarArchivos alone calls this
            // method several times.
            doc.LoadXml(sParamXML);
            XmlNode node = doc.GetElementsByTagName("PeticionReporte")[0];
            // Takes the first PeticionReporte element. An index beyond the number of Param nodes
            // yields null, and the next line then throws.
            XmlNode nodoParams = (XmlNode)node.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or the call throws, even though the value returned is
            // taken from Valor.
            CodParams = decimal.Parse(nodoParams.SelectSingleNode("Cod").InnerText);
            TipoValor = nodoParams.SelectSingleNode("TipoDato").InnerText.ToString();
            // A TipoDato of F returns a DateTime parsed exactly as yyyy/MM/dd. Every other type
            // returns the raw text, which callers convert with ToString or int.Parse.
            if (TipoValor == "F")
                Valor = DateTime.ParseExact(nodoParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Valor = nodoParams.SelectSingleNode("Valor").InnerText.ToString();

            return Valor;
        }

        #endregion

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling each quote, so a'b becomes
        /// a''b. A null or DBNull input gives null or "" respectively, which concatenation then
        /// turns into empty text.
        /// </summary>
        private static string ValorSql(object valor)
        {
            return valor?.ToString()?.Replace("'", "''");
        }
    }
}
