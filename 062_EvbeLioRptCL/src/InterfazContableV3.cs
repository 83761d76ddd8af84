/*
 * Exports the processed payroll liquidation named in a request's XML parameters in two forms:
 * master rows in mnomina, one per payroll, employee, bonding, bank and job type, and detail
 * accounting rows in dnomina, one per concept and debit or credit account. Inicializar must run
 * first, because it stores the XML, request code and flags that every other method reads. Ejecutar
 * then uses parameters 3 and 4 to choose one of two outputs. One writes both sets as text files of
 * INSERT statements; the other inserts them directly, optionally after a prefix delete. Both
 * outputs run the same two queries, add a suffix from buscarInicialesConAlias to each row's
 * payroll code, and report progress and the final or error state on the request through
 * bdPeticion.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.Comun;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor supplies every connection, command,
    /// parameter and scalar read used here.
    /// </summary>
    public class InterfazContableV3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writer for the master output: GenerarArchivos feeds it one mnomina INSERT line per row
        /// and registers its result under DATO1/BASE1.
        /// </summary>
        HerramientasReportes prcHerramientas1;
        /// <summary>
        /// Writer for the detail output, holding the dnomina lines and registered under
        /// DATO2/BASE2, so the two files are initialized, finished and registered separately.
        /// </summary>
        HerramientasReportes prcHerramientas2;
        /// <summary>
        /// Updates the state and message of request CodPeticion; Inicializar replaces the instance
        /// built in the constructor.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Raw request XML stored by Inicializar; ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Reading connection kept as a field; each run method assigns it in a using block, and
        /// BorrarTablas and LlenarTablas also close it in finally.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Second connection, used only by LlenarTablas to run inserts while a reader on cnBD is
        /// still open.
        /// </summary>
        IDbConnection cnBD2;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request identifier set by Inicializar; every state change and file registration is keyed
        /// by it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each generated text line passes through ReemplazarCaracteresEspeciales before
        /// it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed to both writers when they start and when their output is registered; only
        /// GenerarArchivos reads it.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Builds the helpers on the same Motor; no request data exists yet, so Inicializar has to
        /// be called before Ejecutar.
        /// </summary>
        public InterfazContableV3(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas1 = new HerramientasReportes(Motor);
            prcHerramientas2 = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Overload with a callback-style object parameter; the argument is not read and the call
        /// goes straight to Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Dispatches on parameter 3. A value of 1 generates the text files; a value of 2 inserts
        /// into the tables, first deleting this liquidation's rows when parameter 4 is 1. Any other
        /// value of parameter 3 does nothing, and the request keeps the state Inicializar gave it.
        /// </summary>
        public void Ejecutar()
        {
            // int.Parse throws on a non-numeric value, and this exception is not caught here,
            // unlike those raised inside the run methods.
            int iOpcion = int.Parse(ResultadoParametro(3).ToString());
            int iOpcionBD = int.Parse(ResultadoParametro(4).ToString());
            if (iOpcion == 1)
                GenerarArchivos();
            if (iOpcion == 2)
            {
                if (iOpcionBD == 1)
                {
                    // Deleting first keeps a rerun for the same liquidation from adding a second
                    // copy of its rows. BorrarTablas marks the request Terminado, and LlenarTablas
                    // then sets it back to Proceso.
                    BorrarTablas();
                    LlenarTablas();
                }
                else
                    LlenarTablas();
            }

        }
    
        /// <summary>
        /// Returns the suffix appended to CodNomina to form tipo_nomina. The job-type code is
        /// mapped through alias list VALINICARTIP. If the mapping gives CC and configuration 5110
        /// is set, the result becomes NC when the employee has a VINCULACIONDET_TPP row whose cost
        /// center starts with that setting, or ND otherwise. Any other mapped value is returned
        /// unchanged. Example: payroll 45, mapping CC, matching employee gives tipo_nomina 45NC.
        /// </summary>
        public string buscarInicialesConAlias(string CodCargoTipo, string CodCentroCosto, string CodEmpleado)
        {
            string sSQL = "";
            // Single quotes in the job-type code are doubled so the value stays inside the SQL
            // literal.
            sSQL = "Select CODSALIDA From ALIASNUMERODET_TH " +
                " Where CODALIASNUMERO='VALINICARTIP' and CODENTRADA='" + CodCargoTipo?.Replace("'", "''") + "'";
            // Runs once for every exported row in both loops, so each line costs at least one
            // extra scalar query.
            string sAlias = Motor.LeerEscalar(sSQL, "").ToString();
            if (sAlias.Equals("CC"))
            {
                // When this setting is not set, a CC mapping is returned unchanged.
                if (Motor.LeerConfiguracion(5110, "") != "")
                {
                    // The setting is used as a LIKE prefix, so a setting of 11 also matches cost
                    // centers such as 110 or 11A.
                    string csql = "select 'X' from VINCULACIONDET_TPP where CODCENTROCOSTO like '" + Motor.LeerConfiguracion(5110, "") + "%' and CodEmpleado='" + CodEmpleado?.Replace("'", "''") + "'";
                    // A matching row returns X; with no matching row the scalar is something other
                    // than X, which gives ND.
                    bool b = (Motor.LeerEscalar(csql, "").ToString() == "X");
                    if (b)
                    {
                        sAlias = "NC";
                    }
                    else
                    {
                        sAlias = "ND";
                    }
                }
            }
            return sAlias;
        }

        /// <summary>
        /// Writes the liquidation as two text files of INSERT statements, the master file first and
        /// then the detail file, with every value formatted in code as quoted, escaped literals.
        /// Both queries run on cnBD one after the other, and each reader is disposed before the
        /// next query opens. The files are finished and registered only after both loops succeed.
        /// Any exception is logged and stored as the request's error state instead of being
        /// propagated.
        /// </summary>
        public void GenerarArchivos()
        {
            string sNomArchivo = "InterfazContableV3";
            string sCodFormato = "InterfazContableV3";

            // Separator between the values inside each generated VALUES list.
            string sep = ",";

            // Position returned by each EscribirLinea call and passed into the next one.
            Int64 pos = 0;


            StringBuilder sbMaestra = new StringBuilder();
            StringBuilder sbDetalle = new StringBuilder();
            // This first state change runs before the try, so a failure here reaches the caller.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Archivos...");
            try
            {

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    
                    // Both writers start with the same name and format; they are told apart at
                    // registration by DATO1/BASE1 versus DATO2/BASE2.
                    prcHerramientas1.inicializarGeneracionArchivo(sNomArchivo, sCodFormato, bArchivoBase);
                    prcHerramientas2.inicializarGeneracionArchivo(sNomArchivo, sCodFormato, bArchivoBase);

                    #region SQL Maestra
                    // Row counter for progress messages; it is reset before the detail loop.
                    int reg = 0;
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Gives one row per payroll, employee, bonding, bank and job type for the
                        // liquidation in parameter 2, and only while its ProcesoLiquidacion row is
                        // in state P. Income and expense totals come from a left join to
                        // SumaIngresosEgresos_VICL. The CASE turns NULL into 0, so an employee
                        // with no matching rows still appears with totals of 0 and 0. Rows qualify
                        // only if their schema is in the Esquemas group and at least one concept
                        // of type I, D, A, P or F is in the Procedencias group. Job type follows
                        // CODENCARGO when it is set, otherwise CODCARGOEMPRESA.
                        cmd.CommandText = " Select LBa.CodNomina, Emp.CodEmpleado, "
                            + " LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, "
                            + " sum(CASE WHEN SIE.SumaIngresos IS NULL THEN"
                            + " 0"
                            + " ELSE "
                            + " SIE.SumaIngresos "
                            + " END) sumaingresos, "
                            + " sum(CASE WHEN SIE.SumaEgresos IS NULL THEN"
                            + " 0"
                            + " ELSE "
                            + " SIE.SumaEgresos "
                            + " END) sumaegresos, "

                            + " VDe.NumVinculacion, Ban.BancoNit, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end,"
                            + " CTI.CODCARGOTIPO, VDe.NumVinculacion "

                            + " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, "
                            + " LiquidacionBase_TCL LBa "
                            + " LEFT JOIN SumaIngresosEgresos_VICL SIE " +
                                    " ON SIE.CodNomina=LBa.CodNomina " +
                                        "   And SIE.NumVinculacion=LBa.NumVinculacion " +
                                        "   And Exists ( " +
                                        "\t Select 'X' From GrupoProcedenciaDet_TCL p" +
                                        "\t Where p.CodProcedencia=SIE.CodProcedencia " +
                                        "  And p.CodGrupoProcedencia= " + Motor.CrearParam(cmd,"Procedencias") +
                                        "  )" +
                                        "\t LEFT JOIN Banco_TH Ban" +
                                        "\tON Ban.CodBanco=LBa.CodBanco, " +
                            " CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI " +
                            " Where VDe.NumVinculacion=LBa.NumVinculacion " +

                            "And VDe.VinculacionDet=LBa.VinculacionDet " +
                            "And Emp.CodEmpleado=VDe.CodEmpleado " +
                            "and ev.codempleado=emp.codempleado "
                            
                            + "And Exists ( "
                            + " Select * From Liquidacion_TCL Liq "
                            + " Where Liq.CodNomina=LBa.CodNomina "
                            + "And Liq.NumVinculacion=LBa.NumVinculacion "
                            + "And Liq.TipoConcepto in ('I','D','A','P','F') "
                            + "And Exists "
                            + "(\tSelect 'X' From GrupoProcedenciaDet_TCL p"
                            + "\tWhere p.CodProcedencia=Liq.CodProcedencia "
                            + " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias")
                            + "\t)) "
                            + "And Exists ( " +
                                " Select 'X' From EsquemaGrupoDet_TCL e " +
                                " Where e.CodEsquema= VDe.CodEsquema " +
                                " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd,"Esquemas") +
                                "\t) "
                            + "And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd,"Liquidacion") + ")" +
                            " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                            " AND CAR.CODCARGO = CEM.CODCARGO AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO " +
                            " group by LBa.CodNomina, Emp.CodEmpleado, "
                            + " LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end,"
                            + " CTI.CODCARGOTIPO";

                        // Parameter 0 is the schema group, 1 the procedence group and 2 the
                        // liquidation code. Placeholders created once with CrearParam are
                        // referenced again in the text through NombreParam.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                        cmd.Connection = cnBD;
                        // Timeout is in seconds and applies to this read; the row inserts in
                        // LlenarTablas use 8000.
                        cmd.CommandTimeout = 1000;
                        string idaux;
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");
                            while (dr.Read())
                            {
                                reg++;
                                // Progress is reported on the first row and on every 500th row,
                                // for example rows 1, 500 and 1000, so the request record is not
                                // updated on every line.
                                if (reg == 1 || reg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Maestra - Fila: " + reg.ToString());
                                // Arguments come from column 11 (job type), column 12 and column 1
                                // (employee code); the result is the tipo_nomina suffix.
                                idaux = buscarInicialesConAlias(dr.GetValue(11).ToString(), dr.GetValue(12).ToString(), dr.GetValue(1).ToString());
                                // The builder is cleared on each row so every written line holds
                                // exactly one statement.
                                sbMaestra.Clear();
                                sbMaestra.Append("insert into mnomina (tipo_nomina,nit_funcionario,fecha_nomina,nom_funcionario,cta_corriente_f,cod_banco_f,total_devengado,total_descuentos,procesado,descripcion,numvinculacion,nit_banco,cambio) values (");
                                // tipo_nomina is the payroll code followed by the suffix, for
                                // example 45 and NC give '45NC'. BorrarTablas depends on this
                                // prefix form when it deletes.
                                sbMaestra.Append("'" + LiteralSql(dr.GetValue(0)?.ToString() + idaux) + "'" + sep);
                                sbMaestra.Append("'" + LiteralSql(dr.GetValue(1)) + "'" + sep);
                                // The date is parsed back from text with the current culture and
                                // written as day/month/year inside TO_DATE, so the time part is
                                // dropped.
                                sbMaestra.Append("TO_DATE('" + DateTime.Parse(dr.GetValue(2).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + sep);
                                sbMaestra.Append("'" + LiteralSql(dr.GetValue(3)) + "'" + sep);
                                sbMaestra.Append("'" + LiteralSql(dr.GetValue(4)) + "'" + sep);
                                sbMaestra.Append("'" + LiteralSql(dr.GetValue(5)) + "'" + sep);
                                // The sum columns are written unquoted, using the text that
                                // ToString produces in the current culture.
                                sbMaestra.Append(dr.GetValue(6)?.ToString() + sep);
                                sbMaestra.Append(dr.GetValue(7)?.ToString() + sep);
                                // procesado is written as N on every master line.
                                sbMaestra.Append("'N'" + sep);
                                // descripcion is the word Nomina followed by the payroll code
                                // without the suffix.
                                sbMaestra.Append("'Nomina " + LiteralSql(dr.GetValue(0)) + "'" + sep);
                                sbMaestra.Append(dr.GetValue(8)?.ToString() + sep);
                                sbMaestra.Append("'" + LiteralSql(dr.GetValue(9)) + "'" + sep);
                                // The last value is the S/N flag: S when the employee's
                                // FechaCambio is on or after the period end date.
                                sbMaestra.Append("'" + LiteralSql(dr.GetValue(10)) + "');");

                                // The builder returned by the helper replaces sbMaestra, so the
                                // line written is the processed one.
                                if (bCterEspeciales)
                                    sbMaestra = prcHerramientas1.ReemplazarCaracteresEspeciales(sbMaestra);

                                prcHerramientas1.GenerarNodoGuia(dr);
                                pos = prcHerramientas1.EscribirLinea(sbMaestra, true, false, pos);
                            }
                        }
                    }
                    #endregion

                    #region SQL Detalle





                    // Union of two halves with the same columns. The first gives one line per
                    // concept summed on its debit account with DB_CR D; the second gives one on
                    // its credit account with C. Each half skips rows that lack that account, so a
                    // concept with both accounts gives two lines. UNION drops rows that are
                    // identical in every column. Column 15 comes from the database function
                    // usopresupuestotipo_frcl, prefixed with Motor.Sql.Owner(). The filters match
                    // the master query, but the schema and procedence checks share one EXISTS.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    { cmd.CommandText = " Select LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, "
                                    + "Liq.CodConcepto, 'D' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO"

                                    + " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero, " 
                                    + "LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI"
                                    + " Where LBa.CodNomina=Liq.CodNomina"
                                    + " And LBa.NumVinculacion=Liq.NumVinculacion"
                                    + " And VDe.NumVinculacion=LBa.NumVinculacion"
                                    + " And VDe.VinculacionDet=LBa.VinculacionDet"
                                    + " And Liq.TipoConcepto in ('I','D','A','P','F')"
                                    + " And Liq.CtaDebito is not null"
                                    + " And Exists ("
                                    + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                                    + " Where e.CodEsquema=VDe.CodEsquema "
                                    + " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmd,"Esquemas") + ""
                                    + " And p.CodProcedencia=Liq.CodProcedencia "
                                    + " And p.CodGrupoProcedencia=" + Motor.CrearParam(cmd,"Procedencias") + ")"
                                        + " And Exists (Select * from ProcesoLiquidacion_TCL Lb "
                                        + " where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmd,"Liquidacion") + ")" +
                                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                                        " AND CAR.CODCARGO = CEM.CODCARGO AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO " +
                                        " group by LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, "
                                    + "Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO"

                                    + " Union Select LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, "
                                    + "Liq.CodConcepto, 'C' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO"

                                    + " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero, " 
                                    + "LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI"
                                    + " Where LBa.CodNomina=Liq.CodNomina"
                                    + " And LBa.NumVinculacion=Liq.NumVinculacion"
                                    + " And VDe.NumVinculacion=LBa.NumVinculacion"
                                    + " And VDe.VinculacionDet=LBa.VinculacionDet"
                                    + " And Liq.TipoConcepto in ('I','D','A','P','F')"
                                    + " And Liq.CtaCredito is not null"
                                    + " And Exists ("
                                    + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                                    + " Where e.CodEsquema=VDe.CodEsquema "
                                    + " And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") + ""
                                    + " And p.CodProcedencia=Liq.CodProcedencia "
                                    + " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") + ")"
                                        + " And Exists (Select * from ProcesoLiquidacion_TCL Lb "
                                        + " where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") + ")" +
                                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                                        " AND CAR.CODCARGO = CEM.CODCARGO AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO " +
                                        " group by LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, "
                                    + "Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO";

                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2));
                        cmd.Connection = cnBD;
                        cmd.CommandTimeout = 1000;
                        // Counter restarts so detail progress numbering begins again at 1.
                        reg = 0;
                        string idaux;
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                            while (dr.Read())
                            {
                                reg++;
                                if (reg == 1 || reg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + reg.ToString());

                                // The detail column layout differs from the master query: 17 is
                                // the job type, 7 the cost center and 1 the employee.
                                idaux = buscarInicialesConAlias(dr.GetValue(17).ToString(), dr.GetValue(7).ToString(), dr.GetValue(1).ToString());
                                sbDetalle.Clear();
                                sbDetalle.Append("INSERT INTO DNOMINA (TIPO_NOMINA,NIT_FUNCIONARIO,TIPO,VALOR,FECHA,NIT_TERCERO,NOM_TERCERO,CENTRO_COSTOS,COD_CTA,PAR_CTA,DB_CR,BASE_GRV,VIGENCIA,NUM_CERTIFICADO,NUM_COMPROMISO,NUM_ORDEN,COD_UNIDAD,COD_GASTO,COD_RECURSO,NUMVINCULACION,CODPRESUPUESTO,CLASECONCEPTO) values (");
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(0)?.ToString() + idaux) + "'" + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(1)) + "'" + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(2)) + "'" + sep);
                                sbDetalle.Append(dr.GetValue(3)?.ToString() + sep);
                                sbDetalle.Append("TO_DATE('" + DateTime.Parse(dr.GetValue(4).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + sep);
                                // A database NULL is read as DBNull, whose ToString is empty, so
                                // this test writes SQL null for a missing third party; present
                                // values are quoted and escaped.
                                sbDetalle.Append((dr.GetValue(5).ToString() != "" ? "'" + LiteralSql(dr.GetValue(5)) + "'" : "null") + sep);
                                sbDetalle.Append((dr.GetValue(6).ToString() != "" ? "'" + LiteralSql(dr.GetValue(6)) + "'" : "null") + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(7)) + "'" + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(8)) + "'" + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(9)) + "'" + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(10)) + "'" + sep);

                                // BASE_GRV is written as 0, and the four columns VIGENCIA through
                                // NUM_ORDEN as null, on every detail line.
                                sbDetalle.Append("0" + sep);
                                sbDetalle.Append("null" + sep);
                                sbDetalle.Append("null" + sep);

                                sbDetalle.Append("null" + sep);
                                sbDetalle.Append("null" + sep);

                                // Values follow the column order COD_UNIDAD, COD_GASTO,
                                // COD_RECURSO, so column 14 (gasto) comes before column 13
                                // (recurso); gasto is written unquoted.
                                sbDetalle.Append((dr.GetValue(12).ToString() != "" ? "'" + LiteralSql(dr.GetValue(12)) + "'" : "null") + sep);
                                sbDetalle.Append((dr.GetValue(14).ToString() != "" ? "" + dr.GetValue(14)?.ToString() + "" : "null") + sep);
                                sbDetalle.Append((dr.GetValue(12).ToString() != "" ? "'" + LiteralSql(dr.GetValue(13)) + "'" : "null") + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(11)) + "'" + sep);
                                // CODPRESUPUESTO takes the function result unquoted, and
                                // CLASECONCEPTO closes the statement.
                                sbDetalle.Append(dr.GetValue(15)?.ToString() + sep);
                                sbDetalle.Append("'" + LiteralSql(dr.GetValue(16)) + "');");
                                if (bCterEspeciales)
                                    sbDetalle = prcHerramientas2.ReemplazarCaracteresEspeciales(sbDetalle);
                                prcHerramientas2.GenerarNodoGuia(dr);
                                pos = prcHerramientas2.EscribirLinea(sbDetalle, true, false, pos);
                            }
                        }
                        #endregion

                        // Finishing and registering happen only after both loops end; an exception
                        // in either loop skips them and leaves the request in Error.
                        prcHerramientas1.TerminarGeneracionArchivo();
                        prcHerramientas2.TerminarGeneracionArchivo();
                        // The first writer's output is registered as DATO1/BASE1 and the second's
                        // as DATO2/BASE2, both of type TXT.
                        prcHerramientas1.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO1", "BASE1");
                        prcHerramientas2.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "TXT", "DATO2", "BASE2");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Generacion de Archivos Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and its full text stored on the request; nothing is
                // rethrown, so the caller returns normally.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Deletes every mnomina and dnomina row whose tipo_nomina starts with the liquidation
        /// code, a prefix shared by every suffixed code written for that liquidation. It ends by
        /// marking the request Terminado, or Error with the exception text.
        /// </summary>
        public void BorrarTablas()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Examinando Datos...");
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        cmd.CommandText = " delete from mnomina where tipo_nomina like " + Motor.CrearParam(cmd,"Liquidacion") + "";
                        // The pattern is the code followed by %, for example liquidation 45 gives
                        // 45%, which matches 45NC and 45ND.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2)?.ToString()+"%");
                        Motor.EjecutarNoQuery(cmd);
                    }
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // The detail table gets the same prefix delete, run after the master
                        // delete.
                        cmd.CommandText = " delete from dnomina where tipo_nomina like " + Motor.CrearParam(cmd, "Liquidacion") + "";
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(2)?.ToString()+"%");
                        Motor.EjecutarNoQuery(cmd);
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Examinacion Terminada");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes cnBD if it is still open after either outcome; the using block also
                // disposes it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Inserts the same master and detail data that GenerarArchivos writes as text, using
        /// parameterized INSERTs run one row at a time. Each query streams its rows over cnBD while
        /// the inserts go through cnBD2, so the reader stays open during every insert. All master
        /// rows are inserted before the detail query starts. On success the request ends Terminado;
        /// on any exception it ends in Error with the exception text.
        /// </summary>
        public void LlenarTablas()
        {
            IDbCommand cmd;
            IDbCommand cmd2;
            string sep = ",";


            StringBuilder sbMaestra = new StringBuilder();
            StringBuilder sbDetalle = new StringBuilder();

            // Progress row counter, reused for both loops.
            decimal dbReg = 0;

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tablas...");
            try
            {
                using (cnBD = Motor.CrearConnection())
                using (cnBD2 = Motor.CrearConnection())
                {
                    // Only cnBD is opened explicitly; it carries the long-running readers.
                    cnBD.Open();
                    #region insertando Maestras
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");

                    // The master insert command is bound to cnBD2 and its text is built once; only
                    // its parameter values change per row.
                    using (cmd = Motor.CrearCommand(cnBD2))
                    {
                        using (IDbCommand cmdDet = Motor.CrearCommand())
                        {
                            // Same query text and column order as the master query in
                            // GenerarArchivos; the index-based reads below depend on that order.
                            cmdDet.CommandText = " Select LBa.CodNomina, Emp.CodEmpleado, "
                            + " LBa.FechaFin FechaNomina, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, "
                            + " sum(CASE WHEN SIE.SumaIngresos IS NULL THEN"
                            + " 0"
                            + " ELSE "
                            + " SIE.SumaIngresos "
                            + " END) sumaingresos, "
                            + " sum(CASE WHEN SIE.SumaEgresos IS NULL THEN"
                            + " 0"
                            + " ELSE "
                            + " SIE.SumaEgresos "
                            + " END) sumaegresos, "
                            + " VDe.NumVinculacion, Ban.BancoNit, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end,"
                            + " CTI.CODCARGOTIPO, VDe.NumVinculacion "
                            + " From VinculacionDet_TPP VDe, Empleado_TPP Emp, empleado_vipp ev, "
                            + " LiquidacionBase_TCL LBa "
                            + " LEFT JOIN SumaIngresosEgresos_VICL SIE " +
                                    " ON SIE.CodNomina=LBa.CodNomina " +
                                        "   And SIE.NumVinculacion=LBa.NumVinculacion " +
                                        "   And Exists ( " +
                                        "\t Select 'X' From GrupoProcedenciaDet_TCL p" +
                                        "\t Where p.CodProcedencia=SIE.CodProcedencia " +
                                        "  And p.CodGrupoProcedencia= " + Motor.CrearParam(cmdDet, "Procedencias") +
                                        "  )" +
                                        "\t LEFT JOIN Banco_TH Ban" +
                                        "\tON Ban.CodBanco=LBa.CodBanco, " +
                            " CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI " +
                            " Where VDe.NumVinculacion=LBa.NumVinculacion " +
                            "And VDe.VinculacionDet=LBa.VinculacionDet " +
                            "And Emp.CodEmpleado=VDe.CodEmpleado " +
                            "and ev.codempleado=emp.codempleado "

                            + "And Exists ( "
                            + " Select * From Liquidacion_TCL Liq "
                            + " Where Liq.CodNomina=LBa.CodNomina "
                            + "And Liq.NumVinculacion=LBa.NumVinculacion "
                            + "And Liq.TipoConcepto in ('I','D','A','P','F') "
                            + "And Exists "
                            + "(\tSelect 'X' From GrupoProcedenciaDet_TCL p"
                            + "\tWhere p.CodProcedencia=Liq.CodProcedencia "
                            + " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias")
                            + "\t)) "
                            + "And Exists ( " +
                                " Select 'X' From EsquemaGrupoDet_TCL e " +
                                " Where e.CodEsquema= VDe.CodEsquema " +
                                " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmdDet, "Esquemas") +
                                "\t) "
                            + "And Exists (Select * from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=LBa.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmdDet, "Liquidacion") + ")" +
                            " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                            " AND CAR.CODCARGO = CEM.CODCARGO AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO " +
                            " group by LBa.CodNomina, Emp.CodEmpleado, "
                            + " LBa.FechaFin, ev.empleado, LBa.NumCuenta, Ban.CodSuperBancaria, Ban.BancoNit, VDe.NumVinculacion, Case when Emp.FechaCambio >= LBa.FechaFin then 'S' else 'N' end,"
                            + " CTI.CODCARGOTIPO";

                            Motor.ValorParam(cmdDet, "Esquemas", ResultadoParametro(0));
                            Motor.ValorParam(cmdDet, "Procedencias", ResultadoParametro(1));
                            Motor.ValorParam(cmdDet, "Liquidacion", ResultadoParametro(2));
                            cmdDet.Connection = cnBD;
                            cmdDet.CommandTimeout = 1000;
                            string idaux;
                            // Same statement shape as the text file, but with placeholders instead
                            // of literals, so quotes in names need no doubling; procesado is a
                            // fixed N.
                            cmd.CommandText = "insert into mnomina (tipo_nomina,nit_funcionario,fecha_nomina,nom_funcionario,cta_corriente_f,cod_banco_f,total_devengado,total_descuentos,procesado,descripcion,numvinculacion,nit_banco,cambio) values ("
                                + Motor.CrearParam(cmd, "TipoNomina") + sep
                                + Motor.CrearParam(cmd, "NitFuncionario") + sep
                                + "TO_DATE(" + Motor.CrearParam(cmd, "FechaNomina") + ", 'DD/MM/YYYY hh24:mi:ss')" + sep
                                + Motor.CrearParam(cmd, "NomFuncionario") + sep
                                + Motor.CrearParam(cmd, "CtaCorriente") + sep
                                + Motor.CrearParam(cmd, "CodBanco") + sep
                                + Motor.CrearParam(cmd, "TotalDevengado") + sep
                                + Motor.CrearParam(cmd, "TotalDescuentos") + sep
                                + "'N'" + sep
                                + Motor.CrearParam(cmd, "Descripcion") + sep
                                + Motor.CrearParam(cmd, "NumVinculacion") + sep
                                + Motor.CrearParam(cmd, "NitBanco") + sep
                                + Motor.CrearParam(cmd, "Cambio") + ")";
                            using (IDataReader dr = cmdDet.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    dbReg++;
                                    if (dbReg == 1 || dbReg % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Maestra - Fila: " + dbReg.ToString());
                                    idaux = buscarInicialesConAlias(dr.GetValue(11).ToString(), dr.GetValue(12).ToString(), dr.GetValue(1).ToString());

                                    // Same tipo_nomina rule as the file: payroll code followed by
                                    // the alias suffix.
                                    Motor.ValorParam(cmd, "TipoNomina", dr.GetValue(0)?.ToString() + idaux);
                                    Motor.ValorParam(cmd, "NitFuncionario", dr.GetValue(1)?.ToString());
                                    // The date is passed as dd/MM/yyyy text and converted in SQL
                                    // by TO_DATE.
                                    Motor.ValorParam(cmd, "FechaNomina", DateTime.Parse(dr.GetValue(2).ToString()).ToString("dd/MM/yyyy"));
                                    Motor.ValorParam(cmd, "NomFuncionario", dr.GetValue(3)?.ToString());
                                    Motor.ValorParam(cmd, "CtaCorriente", dr.GetValue(4)?.ToString());
                                    Motor.ValorParam(cmd, "CodBanco", dr.GetValue(5)?.ToString());
                                    // Totals and the bonding number are passed with their reader
                                    // types instead of being turned into strings.
                                    Motor.ValorParam(cmd, "TotalDevengado", dr.GetValue(6));
                                    Motor.ValorParam(cmd, "TotalDescuentos", dr.GetValue(7));
                                    Motor.ValorParam(cmd, "Descripcion", "Nomina " + dr.GetValue(0)?.ToString());
                                    Motor.ValorParam(cmd, "NumVinculacion", dr.GetValue(8));
                                    Motor.ValorParam(cmd, "NitBanco", dr.GetValue(9)?.ToString());
                                    Motor.ValorParam(cmd, "Cambio", dr.GetValue(10)?.ToString());

                                    // Connection and timeout are set again on every row; the
                                    // timeout allows 8000 seconds for each insert.
                                    cmd.Connection = cnBD2;
                                    cmd.CommandTimeout = 8000;
                                    Motor.EjecutarNoQuery(cmd);
                                }
                            }
                        }
                    }
                    #endregion
                    #region insertando Detalles

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Detalle...");
                    // Detail inserts use one command on cnBD2, reused for every row.
                    using (cmd2 = Motor.CrearCommand(cnBD2))
                    {
                        using (IDbCommand cmdDet = Motor.CrearCommand())
                        {

                            cmdDet.CommandText = " Select LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, "
                                    + "Liq.CodConcepto, 'D' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO"

                                    + " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero, " 
                                    + "LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI"
                                    + " Where LBa.CodNomina=Liq.CodNomina"
                                    + " And LBa.NumVinculacion=Liq.NumVinculacion"
                                    + " And VDe.NumVinculacion=LBa.NumVinculacion"
                                    + " And VDe.VinculacionDet=LBa.VinculacionDet"
                                    + " And Liq.TipoConcepto in ('I','D','A','P','F')"
                                    + " And Liq.CtaDebito is not null"
                                    + " And Exists ("
                                    + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                                    + " Where e.CodEsquema=VDe.CodEsquema "
                                    + " And e.CodEsquemaGrupo=" + Motor.CrearParam(cmdDet, "Esquemas") + ""
                                    + " And p.CodProcedencia=Liq.CodProcedencia "
                                    + " And p.CodGrupoProcedencia=" + Motor.CrearParam(cmdDet, "Procedencias") + ")"
                                        + " And Exists (Select * from ProcesoLiquidacion_TCL Lb "
                                        + " where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(cmdDet, "Liquidacion") + ")" +
                                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                                        " AND CAR.CODCARGO = CEM.CODCARGO AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO " +
                                        " group by LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaDebito, "
                                    + "Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO"

                                    + " Union Select LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, sum(Liq.Valor), Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, "
                                    + "Liq.CodConcepto, 'C' TipoCuenta, VDe.NumVinculacion, liq.codunidad, liq.codrecurso, liq.codgasto,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO"

                                    + " From Liquidacion_TCL Liq left join Terceros_TCL Ter on Ter.CodTercero = Liq.CodTercero, " 
                                    + "LiquidacionBase_TCL LBa, VinculacionDet_TPP VDe, CARGOEMPRESA_TPP CEM, CARGO_TPP CAR, CARGOTIPO_TPP CTI"
                                    + " Where LBa.CodNomina=Liq.CodNomina"
                                    + " And LBa.NumVinculacion=Liq.NumVinculacion"
                                    + " And VDe.NumVinculacion=LBa.NumVinculacion"
                                    + " And VDe.VinculacionDet=LBa.VinculacionDet"
                                    + " And Liq.TipoConcepto in ('I','D','A','P','F')"
                                    + " And Liq.CtaCredito is not null"
                                    + " And Exists ("
                                    + " Select * From EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p"
                                    + " Where e.CodEsquema=VDe.CodEsquema "
                                    + " And e.CodEsquemaGrupo=" + Motor.NombreParam("Esquemas") + ""
                                    + " And p.CodProcedencia=Liq.CodProcedencia "
                                    + " And p.CodGrupoProcedencia=" + Motor.NombreParam("Procedencias") + ")"
                                        + " And Exists (Select * from ProcesoLiquidacion_TCL Lb "
                                        + " where Lb.CodNomina=Liq.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.NombreParam("Liquidacion") + ")" +
                                        " AND CEM.CODCARGOEMPRESA = CASE WHEN VDe.CODENCARGO IS NULL THEN VDe.CODCARGOEMPRESA ELSE VDe.CODENCARGO END " +
                                        " AND CAR.CODCARGO = CEM.CODCARGO AND CTI.CODCARGOTIPO = CAR.CODCARGOTIPO " +
                                        " group by LBa.CodNomina, VDe.CodEmpleado, "
                                    + "Liq.TipoConcepto, Liq.FechaNomina, Ter.Nit, Ter.Tercero, VDe.CodCentroCosto, Liq.CtaCredito, "
                                    + "Liq.CodConcepto, liq.codunidad, liq.codrecurso, liq.codgasto, VDe.NumVinculacion,"+ Motor.Sql.Owner()+ " usopresupuestotipo_frcl(liq.codnomina,liq.numvinculacion), liq.ClaseConcepto, CTI.CODCARGOTIPO";

                            Motor.ValorParam(cmdDet, "Esquemas", ResultadoParametro(0));
                            Motor.ValorParam(cmdDet, "Procedencias", ResultadoParametro(1));
                            Motor.ValorParam(cmdDet, "Liquidacion", ResultadoParametro(2));
                            cmdDet.Connection = cnBD;
                            cmdDet.CommandTimeout = 1000;
                            // Counter restarts for detail progress.
                            dbReg = 0;
                            string idaux;
                            // Fixed values match the text file: BASE_GRV 0 and four nulls from
                            // VIGENCIA to NUM_ORDEN.
                            cmd2.CommandText = "INSERT INTO DNOMINA (TIPO_NOMINA,NIT_FUNCIONARIO,TIPO,VALOR,FECHA,NIT_TERCERO,NOM_TERCERO,CENTRO_COSTOS,COD_CTA,PAR_CTA,DB_CR,BASE_GRV,VIGENCIA,NUM_CERTIFICADO,NUM_COMPROMISO,NUM_ORDEN,COD_UNIDAD,COD_GASTO,COD_RECURSO,NUMVINCULACION,CODPRESUPUESTO,CLASECONCEPTO) values ("
                                + Motor.CrearParam(cmd2, "TipoNomina") + sep
                                + Motor.CrearParam(cmd2, "NitFuncionario") + sep
                                + Motor.CrearParam(cmd2, "Tipo") + sep
                                + Motor.CrearParam(cmd2, "Valor") + sep
                                + "TO_DATE(" + Motor.CrearParam(cmd2, "Fecha") + ", 'DD/MM/YYYY hh24:mi:ss')" + sep
                                + Motor.CrearParam(cmd2, "NitTercero") + sep
                                + Motor.CrearParam(cmd2, "NomTercero") + sep
                                + Motor.CrearParam(cmd2, "CentroCostos") + sep
                                + Motor.CrearParam(cmd2, "CodCta") + sep
                                + Motor.CrearParam(cmd2, "ParCta") + sep
                                + Motor.CrearParam(cmd2, "DbCr") + sep
                                + "0" + sep
                                + "null" + sep
                                + "null" + sep
                                + "null" + sep
                                + "null" + sep
                                + Motor.CrearParam(cmd2, "CodUnidad") + sep
                                + Motor.CrearParam(cmd2, "CodGasto") + sep
                                + Motor.CrearParam(cmd2, "CodRecurso") + sep
                                + Motor.CrearParam(cmd2, "NumVinculacion") + sep
                                + Motor.CrearParam(cmd2, "CodPresupuesto") + sep
                                + Motor.CrearParam(cmd2, "ClaseConcepto") + ")";
                            using (IDataReader dr = cmdDet.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    dbReg++;
                                    if (dbReg == 1 || dbReg % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dbReg.ToString());

                                    idaux = buscarInicialesConAlias(dr.GetValue(17).ToString(), dr.GetValue(7).ToString(), dr.GetValue(1).ToString());

                                    Motor.ValorParam(cmd2, "TipoNomina", dr.GetValue(0)?.ToString() + idaux);
                                    Motor.ValorParam(cmd2, "NitFuncionario", dr.GetValue(1)?.ToString());
                                    Motor.ValorParam(cmd2, "Tipo", dr.GetValue(2)?.ToString());
                                    Motor.ValorParam(cmd2, "Valor", dr.GetValue(3));
                                    Motor.ValorParam(cmd2, "Fecha", DateTime.Parse(dr.GetValue(4).ToString()).ToString("dd/MM/yyyy"));
                                    // DBNull.Value is passed when the third-party value is empty,
                                    // so the column gets SQL NULL instead of an empty string.
                                    Motor.ValorParam(cmd2, "NitTercero", dr.GetValue(5).ToString() != "" ? (object)dr.GetValue(5).ToString() : DBNull.Value);
                                    Motor.ValorParam(cmd2, "NomTercero", dr.GetValue(6).ToString() != "" ? (object)dr.GetValue(6).ToString() : DBNull.Value);
                                    Motor.ValorParam(cmd2, "CentroCostos", dr.GetValue(7)?.ToString());
                                    Motor.ValorParam(cmd2, "CodCta", dr.GetValue(8)?.ToString());
                                    Motor.ValorParam(cmd2, "ParCta", dr.GetValue(9)?.ToString());
                                    Motor.ValorParam(cmd2, "DbCr", dr.GetValue(10)?.ToString());
                                    // Unidad, gasto and recurso use the same null tests as the
                                    // text file; gasto keeps its reader type while the other two
                                    // are passed as text.
                                    Motor.ValorParam(cmd2, "CodUnidad", dr.GetValue(12).ToString() != "" ? (object)dr.GetValue(12).ToString() : DBNull.Value);
                                    Motor.ValorParam(cmd2, "CodGasto", dr.GetValue(14).ToString() != "" ? dr.GetValue(14) : DBNull.Value);
                                    Motor.ValorParam(cmd2, "CodRecurso", dr.GetValue(12).ToString() != "" ? (object)dr.GetValue(13)?.ToString() : DBNull.Value);
                                    Motor.ValorParam(cmd2, "NumVinculacion", dr.GetValue(11)?.ToString());
                                    Motor.ValorParam(cmd2, "CodPresupuesto", dr.GetValue(15));
                                    Motor.ValorParam(cmd2, "ClaseConcepto", dr.GetValue(16)?.ToString());

                                    cmd2.Connection = cnBD2;
                                    cmd2.CommandTimeout = 8000;
                                    Motor.EjecutarNoQuery(cmd2);
                                }
                            }
                        }
                    }
                    // Reached only after both loops finish; an earlier exception leaves the state
                    // at Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");

                    #endregion
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD2 is only disposed by its using block, while cnBD is also closed here.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        } 


        /// <summary>
        /// Must run before Ejecutar. Stores the request XML, the request code and the two flags
        /// read by the run methods, replaces bdPeticion and marks the request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Doubles single quotes for SQL literals, for example a'b becomes a''b; a null value gives
        /// null, which adds nothing when concatenated.
        /// </summary>
        private static string LiteralSql(object valor)
        {
            return valor?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Reads zero-based parameter iIndex from the Params list of the first PeticionReporte
        /// element, parsing the XML again on every call. Values of type F are parsed exactly as
        /// yyyy/MM/dd dates and returned as DateTime; all other types return the Valor text. A
        /// missing index or element gives a null node, and the next member access throws.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            Decimal cod;
            Object valor;
            string sTipoDato;
            XmlDocument xmParamPeticion = new XmlDocument();
            xmParamPeticion.LoadXml(sParamXML);
            XmlNode xmPet = xmParamPeticion.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmPar = xmPet.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // decimal.Parse throws if Cod is not numeric, so the call fails before Valor is read.
            cod = decimal.Parse(xmPar.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmPar.SelectSingleNode("TipoDato").InnerText.ToString();
            // ParseExact with a null provider uses the current culture's date separator for the
            // slashes; a value in any other layout throws FormatException.
            if (sTipoDato == "F") valor = DateTime.ParseExact(xmPar.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else valor = xmPar.SelectSingleNode("Valor").InnerText.ToString();
            return valor;
        }
    }
}
