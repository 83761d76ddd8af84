/*
 * Builds a fixed-width text file of garnishment records for one report request and stores it
 * against that request. Inicializar must run first, because it supplies the parameter XML, the
 * request code and the flags that Ejecutar reads. Ejecutar opens a connection and writes one
 * header line per row of Empresa_TPP. It then runs an aggregated query over garnishments, payroll
 * liquidation and periodic novelties, and writes one detail line per group, in the layout chosen
 * by parameter 6. Finally it passes the detail count to SobreEscribir, closes and stores the file,
 * and marks the request finished, or marks it as failed if any exception occurs.
 */
using System;
using System.Xml;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class EmbargosBancoAgrarioArchivoV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file: Ejecutar initialises it, writes each line through it, finalises it
        /// and then stores it.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection opened in Ejecutar; the using block also holds it as cn, and the finally
        /// block reads this field to close it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Records request status; it is created in the constructor and created again in
        /// Inicializar.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request code whose status is updated and under which the file is stored; set only by
        /// Inicializar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Parameter XML read by ResultadoParametro; Inicializar must set it before any parameter
        /// is read.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// When true, every header and detail line goes through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both to file initialisation and to InsertarArchivoPlano when the file is stored.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// Builds the helpers on the supplied engine; request state is not touched until
        /// Inicializar.
        /// </summary>
        public EmbargosBancoAgrarioArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(this.Motor);
        }

        /// <summary>
        /// Signature matching ParameterizedThreadStart; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o) { this.Ejecutar(); }
        public void Ejecutar() 
        {
            string sInicial = "EmbargosBancoAgrarioArchivo";
            string sInicialData = "EmbargosBancoAgrario";
            string sWL;
            StringBuilder s;
            long lTotalRegistros = 0;
            int iTipoArchivo = 0;
            // Configuration entry 102, defaulting to "N"; only the value "S" changes how the
            // detail sequence is formatted.
            sWL = Motor.LeerConfiguracion(102, "N");

            try
            {
                // cn and cnBD refer to the same connection, so the command helpers below can use
                // the field.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before any EscribirLinea call; it uses bArchivoBase, which only
                    // Inicializar sets.
                    prcHerramientas.inicializarGeneracionArchivo(sInicial, sInicialData, bArchivoBase);
                    // Parameter 6 selects the layout, 1 to 8; a non-numeric value throws here and
                    // ends in the Error state.
                    iTipoArchivo = int.Parse(ResultadoParametro(6).ToString());
                    // Parameter 4 is the pay period; a TipoDato "F" value comes back as a DateTime
                    // and is parsed again from its string form.
                    DateTime dtPeriodoPago = DateTime.Parse(ResultadoParametro(4).ToString());

                    using (IDbCommand cmdER = Motor.CrearCommand(cnBD))
                    {
                        // One header line is written for each row returned: column 0 is the tax
                        // id, column 1 its check digit and column 2 the name.
                        cmdER.CommandText = " Select nitempresa, digitoverificacion, empresa From	Empresa_TPP";

                        using (IDataReader drER = cmdER.ExecuteReader())
                        {
                            while (drER.Read())
                            {
                                s = new StringBuilder();
                                // All header layouts start with the same three padded blocks, then
                                // the digit 3, the tax id joined with its check digit, and the
                                // name padded to 40. Types 1, 5, 6, 7 and 8 differ only in the
                                // width of the trailing filler (51, 41, 35, 64, 63).
                                if (iTipoArchivo == 1) //DEMANDADO - EMBARGOS
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3 ");
                                    s.Append(Funcion.LPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 10, ' '));
                                    s.Append(Funcion.LPad(" ", 12, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 51, ' '));
                                }
                                // Unlike type 1, the joined id is right-padded to 11 after a bare
                                // "3", and the trailing filler is 40.
                                if (iTipoArchivo == 2) //DEMANDADO - CESION
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3");
                                    s.Append(Funcion.RPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 11, ' '));
                                    s.Append(Funcion.LPad(" ", 12, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                }
                                // Like type 2, but with an extra space after the "3" and an
                                // 11-wide gap before the name instead of 12.
                                if (iTipoArchivo == 3) //DEMANDADO - TERMINACION PROCESO
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3");
                                    s.Append(" ");
                                    s.Append(Funcion.RPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 11, ' '));
                                    s.Append(Funcion.LPad(" ", 11, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                }
                                // This layout has no 12-wide gap between the joined id and the
                                // name.
                                if (iTipoArchivo == 4) //BLOQUEO (DESEMBARGO)
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3 ");
                                    s.Append(Funcion.LPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 10, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 51, ' '));
                                }
                                if (iTipoArchivo == 5) //CAPTURA
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3 ");
                                    s.Append(Funcion.LPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 10, ' '));
                                    s.Append(Funcion.LPad(" ", 12, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 41, ' '));
                                }
                                if (iTipoArchivo == 6) //DESBLOQUEO
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3 ");
                                    s.Append(Funcion.LPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 10, ' '));
                                    s.Append(Funcion.LPad(" ", 12, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 35, ' '));
                                }
                                if (iTipoArchivo == 7) //OFICIO REMISORIO
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3 ");
                                    s.Append(Funcion.LPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 10, ' '));
                                    s.Append(Funcion.LPad(" ", 12, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 64, ' '));
                                }
                                if (iTipoArchivo == 8) //OFICIO REMISORIO SALARIO MIN
                                {
                                    s.Append(Funcion.LPad(" ", 23, ' '));
                                    s.Append(Funcion.LPad("|", 10, '|'));
                                    s.Append(Funcion.LPad(" ", 40, ' '));
                                    s.Append("3 ");
                                    s.Append(Funcion.LPad(drER.GetValue(0).ToString() + drER.GetValue(1).ToString(), 10, ' '));
                                    s.Append(Funcion.LPad(" ", 12, ' '));
                                    s.Append(Funcion.RPad(drER.GetValue(2).ToString(), 40, ' '));
                                    s.Append(Funcion.LPad(" ", 63, ' '));
                                }

                                // The replacement returns a new builder, which is reassigned to s
                                // before writing.
                                if (this.bCterEspeciales) s = prcHerramientas.ReemplazarCaracteresEspeciales(s);
                                // Passes the current reader row to the guide-node generation
                                // before the line is written.
                                prcHerramientas.GenerarNodoGuia(drER);
                                // EscribirLinea returns the updated running total, which is passed
                                // back on every call, so header and detail lines share one
                                // counter.
                                lTotalRegistros = prcHerramientas.EscribirLinea(s, true, true, lTotalRegistros);
                            }
                        }
                    }

                    // Counts detail rows only, not header lines; this count, not lTotalRegistros,
                    // is what goes to SobreEscribir.
                    int tiene = 0;
                    using (IDbCommand cmdED = Motor.CrearCommand(cnBD))
                    {
                        // Groups the liquidation amounts linked to each garnishment. Each novelty
                        // with Origen 2 has DetOrigen equal to the garnishment number, which ties
                        // the liquidated concept to it. Ter joins the garnishment's third party
                        // and TerJ its court. Columns by index: 1 court alternate code, 2 type, 3
                        // case reference, 4 court code, 5 and 6 account flag and number, 7 summed
                        // value, 8 the sum times 100, 9 to 12 document types and numbers, 13 to 18
                        // names, 19 the sum with 'RI' rows negated, 20 reference, 21 process
                        // number.
                        cmdED.CommandText =
                            " Select 0," +
                            "        TerJ.CodAlterno OfiDestino," +
                            "        Emb.CodEmbargoTipo CodEmbargoTipo," +
                            "        Emb.Referencia NumExpediente," +
                            "        Emb.CodTerceroJuzgado CodJuzgado," +
                            "        Emb.EsCuentaDemandante ," +
                            "        Emb.NumeroCuenta NumeroCuentaDemandante," +
                            "        Sum(Liq.Valor) SumValor," +
                            "        Sum(Liq.Valor)*100 Valor," +
                            "        " + Motor.Sql.Owner() + "AliasNumero_FRTH('EMBARTIPODOC',Emb.TipoDoc) as TipoDocDemandante," +
                            "        Emb.NumDocDemandante NumDocDemandante," +
                            "        " + Motor.Sql.Owner() + "AliasNumero_FRTH('EMBARTIPODOC',Emp.CodTipoDocumento) as TipoDocDemandado," +
                            "        Emp.NumDocumento NumDocDemandado," +
                            "        Emb.ApellidosDemandante ApellidosDemandante," +
                            "        Emb.NombresDemandante NombresDemandante," +
                            "        Emp.Apellido1 PApellidoDemandado," +
                            "        Emp.Apellido2 SApellidoDemandado," +
                            "        Emp.Nombre1 PNombreDemandado," +
                            "        Emp.Nombre2 SNombreDemandado," +
                            "        SUM(CASE Liq.ClaseConcepto WHEN 'RI' THEN Liq.Valor * ( -1 ) ELSE Liq.Valor END ) as VALOR2," +
                            "        Emb.Referencia, emb.Proceso as NumeroProceso " +
                            "From" +
                            "  Embargo_TCL Emb left join CuentaTipo_TPP CTi on CTi.CodCuentaTipo = Emb.TipoCuenta," +
                            "  Empleado_TPP Emp," +
                            "  Liquidacion_TCL Liq," +
                            "  EsquemaGrupoDet_TCL EGd," +
                            "  EsquemaGrupo_TCL EGr," +
                            "  GrupoProcedenciaDet_TCL GPd," +
                            "  GrupoProcedencia_TCL GPr," +
                            "  Terceros_TCL Ter," +
                            "  Terceros_TCL TerJ," +
                            "  NovPeriodica_TCL NPe " +
                            "Where Emp.CodEmpleado = Liq.CodEmpleado" +
                            "  And Emb.NumVinculacion = Liq.NumVinculacion  " +
                            "  And EGd.CodEsquema = Liq.CodEsquema  And EGr.CodEsquemaGrupo = EGd.CodEsquemaGrupo" +
                            "  And GPd.CodProcedencia = Liq.CodProcedencia And GPr.CodGrupoProcedencia = GPd.CodGrupoProcedencia" +
                            "  And Ter.CodTercero = Emb.CodTercero" +
                            "  And TerJ.CodTercero = Emb.CodTerceroJuzgado" +
                            "  And NPe.NumVinculacion = Liq.NumVinculacion And Liq.CodConcepto = NPe.CodConcepto" +
                            "  And NPe.Origen = 2 And Emb.NumEmbargo = NPe.DetOrigen  ";
                        // A liquidation row counts only if its date falls within the novelty's
                        // validity; a null FechaFin leaves the range open. CentroCosto matches as
                        // a prefix through CONCAT with '%', and Liquidacion goes through LIKE, so
                        // its value may carry wildcards. Rows come out ordered by the employee's
                        // document number.
                        cmdED.CommandText +=
                            "  And NPe.FechaIni <= Liq.Fecha And ((NPe.FechaFin >= Liq.FechaIni) Or (NPe.FechaFin is null))" +
                            "  And Liq.CodNomina LIKE " + Motor.CrearParam(cmdED, "Liquidacion") +
                            "  And EGr.CodEsquemaGrupo = " + Motor.CrearParam(cmdED, "Esquemas") +
                            "  And GPr.CodGrupoProcedencia = " + Motor.CrearParam(cmdED, "Procedencias") +
                            "  And Liq.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(cmdED, "CentroCosto") + ",'%')" +
                            "  And Emb.CodTercero = " + Motor.CrearParam(cmdED, "Tercero") +
                            " Group by" +
                            "  TerJ.CodAlterno, Emb.CodEmbargoTipo,  Emb.Referencia, emb.Proceso, Emb.CodTerceroJuzgado, Emb.EsCuentaDemandante, Emb.NumeroCuenta," +
                            "  Emb.TipoDoc, Emb.NumDocDemandante, Emp.CodTipoDocumento, Emp.NumDocumento, Emb.ApellidosDemandante," +
                            "  Emb.NombresDemandante, Emp.Apellido1, Emp.Apellido2, Emp.Nombre1, Emp.Nombre2" +
                            " Order by emp.numdocumento ";

                        // Maps request parameters to query parameters: 0 payroll, 1 third party, 2
                        // scheme group, 3 origin group, 7 cost centre. Parameters 4, 5 and 6 are
                        // used elsewhere.
                        Motor.ValorParam(cmdED, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(cmdED, "Tercero", this.ResultadoParametro(1));
                        Motor.ValorParam(cmdED, "Esquemas", this.ResultadoParametro(2));
                        Motor.ValorParam(cmdED, "Procedencias", this.ResultadoParametro(3));
                        Motor.ValorParam(cmdED, "CentroCosto", ResultadoParametro(7));

                        // Running detail row number; it is 1 on the first row and drives both the
                        // sequence field and the progress updates.
                        decimal iSecuencia = 0;
                        using (IDataReader drED = cmdED.ExecuteReader())
                        {
                            while (drED.Read())
                            {
                                iSecuencia = iSecuencia + 1;
                                // Status is updated on row 1 and then on rows 500, 1000, 1500 and
                                // so on, so long runs show progress without a write per row.
                                if (iSecuencia == 1 || (iSecuencia % 500) == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iSecuencia.ToString());

                                string Secuencia = "";
                                // For row 7, the sequence is "5" followed by "00007" when the
                                // setting is "S", and "000007" otherwise; both are six characters.
                                if (sWL == "S")
                                    Secuencia = "5" + Funcion.LPad(iSecuencia.ToString(), 5, '0');
                                else
                                    Secuencia = Funcion.LPad(iSecuencia.ToString(), 6, '0');
                                // Column 1 is TerJ.CodAlterno, the column aliased OfiDestino in
                                // the query; "0000" is used when it is null.
                                String CodEmbargoTipo = Funcion.Nvl(drED, 1, "0000").ToString();
                                String OfiDestino = "0";
                                // Column 5 is the account flag: "N" gives "0"; anything else takes
                                // column 6, the account number, or "0" when that is null.
                                if (drED.GetValue(5).ToString() == "N")
                                    OfiDestino = "0";
                                else
                                    OfiDestino = Funcion.Nvl(drED, 6, "0").ToString();
                                // Truncates toward zero, so a summed value of 1234.56 becomes
                                // 1234; a null sum would fail Decimal.Parse and end in the Error
                                // state.
                                Decimal ValorEntero = Decimal.Truncate(Decimal.Parse(drED.GetValue(7).ToString()));
                                // Whole part of the netted sum, in which rows with ClaseConcepto
                                // 'RI' were subtracted rather than added.
                                Decimal VALOR2Entero = Decimal.Truncate(Decimal.Parse(drED.GetValue(19).ToString()));
                                tiene = tiene + 1;

                                s = new StringBuilder();
                                // Shared detail layout: sequence, period as yyyyMMdd, parameter 5,
                                // then the court code, type, reference, court, account, value,
                                // parties and names.
                                if (iTipoArchivo == 1 || iTipoArchivo == 5 || iTipoArchivo == 6 || iTipoArchivo == 7 || iTipoArchivo == 8) //DEMANDADO - EMBARGOS, CAPTURA O DESBLOQUEO
                                {
                                    s.Append(Secuencia);
                                    s.Append(dtPeriodoPago.ToString("yyyyMMdd"));
                                    s.Append(Funcion.LPad(this.ResultadoParametro(5).ToString(), 4, '0'));
                                    s.Append(Funcion.LPad(CodEmbargoTipo, 4, '0'));

                                    // Column 2 is appended as it comes, without padding, so its
                                    // own length sets the width of this field.
                                    s.Append(Funcion.Nvl(drED, 2, "0"));

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 3, "0").ToString(), 10, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(4).ToString(), 12, '0'));

                                    s.Append(Funcion.LPad(OfiDestino, 12, '0'));//Numero de Cuenta

                                    if (iTipoArchivo == 1 || iTipoArchivo == 5)
                                    {
                                        // The whole part of the truncated sum is zero-padded to
                                        // 13, followed by a dot and the last two characters of
                                        // column 8 (the sum times 100 as text). The decimals
                                        // therefore depend on how the database renders that
                                        // product.
                                        s.Append(Funcion.LPad(ValorEntero.ToString(), 13, '0') + "." + Funcion.Substr(drED.GetValue(8).ToString(), -2)); //Valor del Pago
                                    }
                                    if (iTipoArchivo == 6)
                                    {
                                        s.Append(Funcion.LPad(ValorEntero.ToString(), 13, '0') + "." + Funcion.Substr(drED.GetValue(8).ToString(), -2)); //Valor del Pago
                                    }
                                    // Type 7 pads the whole part with spaces instead of zeros.
                                    if (iTipoArchivo == 7)
                                        s.Append(Funcion.LPad(ValorEntero.ToString(), 13, ' ') + "." + Funcion.Substr(drED.GetValue(8).ToString(), -2)); //Valor del Pago
                                    if (iTipoArchivo == 8)
                                        s.Append(Funcion.LPad(ValorEntero.ToString(), 13, '0') + "." + Funcion.Substr(drED.GetValue(8).ToString(), -2)); //Valor del Pago

                                    // Columns 9 and 10 are the claimant's document type, mapped
                                    // through AliasNumero_FRTH, and the document number.
                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 9, "0").ToString(), 1, '0'));//Tipo de documento de acreedor principal

                                    s.Append(Funcion.LPad(drED.GetValue(10).ToString(), 11, '0')); //Número de doc de identidad de acreedor principal

                                    // Columns 11 and 12 are the employee's document type, mapped
                                    // the same way, and the document number.
                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 11, "0").ToString(), 1, '0'));

                                    s.Append(Funcion.LPad(drED.GetValue(12).ToString(), 11, '0'));

                                    // Columns 13 and 14 are the claimant's surnames and given
                                    // names. The employee's two surnames and two given names are
                                    // each joined with a space into 20-wide fields.
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 13, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 14, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(15).ToString() + " " + drED.GetValue(16).ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(17).ToString() + " " + drED.GetValue(18).ToString(), 20, ' '));
                                    // Only types 7 and 8 add the process number (column 21),
                                    // zero-padded to 23.
                                    if (iTipoArchivo == 7 || iTipoArchivo == 8)
                                        s.Append(Funcion.LPad(Funcion.Nvl(drED, 21, "0").ToString(), 23, '0'));//NumeroProceso
                                }
                                // Cession layout: column 20 replaces the case reference,
                                // right-padded with spaces, and the value is the netted whole
                                // part, zero-padded to 16, with no decimals.
                                if (iTipoArchivo == 2) //DEMANDADO - CESION
                                {
                                    s.Append(Secuencia);
                                    s.Append(dtPeriodoPago.ToString("yyyyMMdd"));
                                    s.Append(Funcion.LPad(this.ResultadoParametro(5).ToString(), 4, '0'));
                                    s.Append(Funcion.LPad(CodEmbargoTipo, 4, '0'));
                                    s.Append(Funcion.Nvl(drED, 2, "0"));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 20, " ").ToString(), 10, ' '));
                                    s.Append(Funcion.LPad(drED.GetValue(4).ToString(), 12, '0'));
                                    s.Append(Funcion.LPad(OfiDestino, 12, '0'));

                                    s.Append(Funcion.LPad(VALOR2Entero.ToString(), 16, '0')); //Valor del Pago

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 9, "0").ToString(), 1, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(10).ToString(), 11, '0'));

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 11, "0").ToString(), 1, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(12).ToString(), 11, '0'));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 13, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 14, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(15).ToString() + " " + drED.GetValue(16).ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(17).ToString() + " " + drED.GetValue(18).ToString(), 20, ' '));
                                }
                                // Termination layout: column 20 is zero-padded to 10. The value is
                                // the netted whole part padded with spaces, but its decimals still
                                // come from column 8, the gross sum times 100.
                                if (iTipoArchivo == 3) //DEMANDADO - TERMINACION PROCESO
                                {
                                    s.Append(Secuencia);
                                    s.Append(dtPeriodoPago.ToString("yyyyMMdd"));
                                    s.Append(Funcion.LPad(this.ResultadoParametro(5).ToString(), 4, '0'));
                                    s.Append(Funcion.LPad(CodEmbargoTipo, 4, '0'));
                                    s.Append(Funcion.Nvl(drED, 2, "0"));

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 20, "0").ToString(), 10, '0'));

                                    s.Append(Funcion.LPad(drED.GetValue(4).ToString(), 12, '0'));
                                    s.Append(Funcion.LPad(OfiDestino, 12, '0'));

                                    s.Append(Funcion.LPad(VALOR2Entero.ToString(), 13, ' ') + "." + Funcion.Substr(drED.GetValue(8).ToString(), -2)); //Valor del Pago

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 9, "0").ToString(), 1, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(10).ToString(), 11, '0'));

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 11, "0").ToString(), 1, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(12).ToString(), 11, '0'));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 13, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 14, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(15).ToString() + " " + drED.GetValue(16).ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(17).ToString() + " " + drED.GetValue(18).ToString(), 20, ' '));
                                }
                                // Blocking layout: the literal "0030" takes the place of parameter
                                // 5; otherwise it matches the shared layout's value format.
                                if (iTipoArchivo == 4) //DEMANDADO - BLOQUEO (DESEMBARGO)
                                {
                                    s.Append(Secuencia);
                                    s.Append(dtPeriodoPago.ToString("yyyyMMdd"));
                                    s.Append("0030");
                                    s.Append(Funcion.LPad(CodEmbargoTipo, 4, '0'));
                                    s.Append(Funcion.Nvl(drED, 2, "0"));
                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 3, "0").ToString(), 10, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(4).ToString(), 12, '0'));
                                    s.Append(Funcion.LPad(OfiDestino, 12, '0'));

                                    s.Append(Funcion.LPad(ValorEntero.ToString(), 13, '0') + "." + Funcion.Substr(drED.GetValue(8).ToString(), -2)); //Valor del Pago

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 9, "0").ToString(), 1, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(10).ToString(), 11, '0'));

                                    s.Append(Funcion.LPad(Funcion.Nvl(drED, 11, "0").ToString(), 1, '0'));
                                    s.Append(Funcion.LPad(drED.GetValue(12).ToString(), 11, '0'));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 13, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(Funcion.Nvl(drED, 14, " ").ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(15).ToString() + " " + drED.GetValue(16).ToString(), 20, ' '));
                                    s.Append(Funcion.RPad(drED.GetValue(17).ToString() + " " + drED.GetValue(18).ToString(), 20, ' '));
                                }

                                // Each detail line takes the same replacement, guide-node and
                                // writing steps as the header lines.
                                if (this.bCterEspeciales) s = prcHerramientas.ReemplazarCaracteresEspeciales(s);
                                prcHerramientas.GenerarNodoGuia(drED);
                                lTotalRegistros = prcHerramientas.EscribirLinea(s, true, true, lTotalRegistros);
                            }
                        }
                    }

                    // With more than 10 digits, the Substring keeps the first ten; the
                    // zero-padding gives "0000000042" for 42 rows.
                    if (iTipoArchivo == 1 || iTipoArchivo == 5 || iTipoArchivo == 6 || iTipoArchivo == 7)
                    {
                        prcHerramientas.SobreEscribir(1, tiene.ToString().PadLeft(10, '0').Substring(0, 10));
                    }

                    // The same ten-digit count, padded through LPad, for the remaining layouts.
                    if (iTipoArchivo == 2 || iTipoArchivo == 3 || iTipoArchivo == 4 || iTipoArchivo == 8)
                    {
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(tiene.ToString(), 10, '0'));
                    }

                    // The file must be finalised before InsertarArchivoPlano stores it as "TXT";
                    // only after both succeed is the request marked Terminado.
                    prcHerramientas.TerminarGeneracionArchivo();

                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any failure, including a bad parameter or a null value column, is logged and
                // stores the full exception text in the Error state; the file is not stored.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The using block has already disposed the connection on normal exit; this check
                // closes it only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: it stores the parameters and flags, and it moves the
        /// request to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the whole XML again on every call and returns the zero-based iIndex-th Param
        /// under the first PeticionReporte/Params. If that index has no node, the indexer yields
        /// null and the next access throws. The Cod text must parse as a decimal, or the call
        /// throws.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            XmlDocument oXml = new XmlDocument();
            oXml.LoadXml(this.sParamXML);

            XmlNode mensaje = oXml.GetElementsByTagName("PeticionReporte")[0];
            XmlNode node = mensaje.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            Decimal iCod = Decimal.Parse(node.SelectSingleNode("Cod").InnerText);
            String tipodato = node.SelectSingleNode("TipoDato").InnerText.ToString();
            Object s;
            // Type "F" values must match yyyy/MM/dd exactly and are returned as DateTime; every
            // other type is returned as the raw string.
            if (tipodato == "F")
                s = DateTime.ParseExact(node.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                s = node.SelectSingleNode("Valor").InnerText.ToString();

            return s;
        }
    }
}
