/*
 * Builds a fixed-width bank payment text file for one payroll run and stores it against a report
 * request. The layout comes from a numeric file-type parameter from 1 to 11. Inicializar must run
 * first, because it stores the parameter XML and request id. Ejecutar then reads parameters by
 * position through ResultadoParametro and runs two queries. The first writes header records and
 * the second writes one record per employee with positive net pay. Types 1 and 3 then get two
 * closing records and types 4, 5, 6, 8 and 11 get their totals passed to SobreEscribir; the file
 * is finished and inserted, with request status updated at each stage. The row count and amount
 * total from the detail loop are the state shared across these stages, and any exception ends the
 * request as Cancelado.
 */
using System;
using System.Xml;
using EVROLIN.HG.BD;
using System.Text;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD. The Motor given to the base constructor is the
    /// engine that every helper field, connection and command below is created from.
    /// </summary>
    public class BancoBancafeArchivoV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Output writer that holds the file under construction between
        /// inicializarGeneracionArchivo and TerminarGeneracionArchivo. Every record built in
        /// Ejecutar, and the message in ErrorControlado, is written through its EscribirLinea.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach it
        /// after the using block that opened it.
        /// </summary>
        private IDbConnection cnBD = null;
        /// <summary>
        /// Updates the status of the request identified by CodPeticion. It is created here and
        /// created again in Inicializar on the same Motor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Formatting helper behind every LPad, RPad, Decode, Nvl and Substr call used to build the
        /// fixed-width fields.
        /// </summary>
        private UtilHG Funcion = new UtilHG();
        /// <summary>
        /// Lookup helper used for the company account and its type (CuentaEmpresa) and for
        /// document-type aliases (AliasNumero).
        /// </summary>
        private UtilRptBD Util;
        /// <summary>
        /// Request id passed to every status change and to InsertarArchivoPlano. It is only set by
        /// Inicializar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each built line goes through ReemplazarCaracteresEspeciales before it is
        /// written. This applies to headers, details and both closing records, but not to
        /// ErrorControlado.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged both to inicializarGeneracionArchivo at the start and to
        /// InsertarArchivoPlano at the end.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Parameter XML that ResultadoParametro parses again on each call. It must be filled by
        /// Inicializar before Ejecutar runs.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Builds the writer, status and lookup helpers from the base-class Motor, so they all work
        /// against the same database engine.
        /// </summary>
        public BancoBancafeArchivoV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }

        #region "Wrapper"
        /// <summary>
        /// Takes and ignores one object argument, so the same run can be handed to APIs that call
        /// back with a single state object.
        /// </summary>
        public void Ejecutar(Object o) {
            this.Ejecutar();
        }
        #endregion
        /// <summary>
        /// Runs the whole generation in a fixed order: open connection, start file, headers,
        /// details, closing records or totals, finish, insert, mark Terminado. Later steps depend
        /// on the counters filled by earlier ones. Any exception skips the remaining steps and sets
        /// the request to Cancelado.
        /// </summary>
        public void Ejecutar()
        {
            //Encabezado
            string sCodContrato = "BancoBancafeArchivo";
            // Contract and master codes passed to inicializarGeneracionArchivo. They are the only
            // values here that select the file definition on the writer side.
            string sCodMaestro = "BancoBancafe";

            //Detalle
            String sBancoEmpleado = "0";
            // Account number of the current employee, taken from query column 10 with "0" when the
            // column is null.
            String sCuentaEmpleado = "0";
            // Number of detail rows seen so far. It also sets the detail sequence numbers, and for
            // types 1 and 3 it is shifted by +2, -2 and +3 while the closing records are built.
            decimal lTotalRegistros = 0;
            // Net amount of the current employee, always truncated to a whole number before use.
            decimal dValor = 0;
            // Holds query column 8 of the current row as a decimal. It is only written out by type
            // 6 details.
            decimal dSalarioBasico = 0;
            // Receives the value returned by the header EscribirLinea call and is fed back into
            // the next header call. Detail and closing calls pass 0 instead.
            long lConsecutivo = 0;
            string sFecha, sNitEmpresa, sFormatoGenerado;
            // Running total of the truncated net amounts. It is written in the type 1 and 3
            // closing records, or passed to SobreEscribir for types 4, 5, 6, 8 and 11.
            decimal lSumAportes = 0;
            int lTipoArchivo = 0;

            // Everything from the first parameter read to the final status change runs inside this
            // try. A bad parameter, a parse failure or a database error all end in the catch
            // below.
            try
            {
                // The connection serves both queries, and the using disposes it even when an
                // exception propagates out.
                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();

                // Inicializar generación de archivo
                prcHerramientas.inicializarGeneracionArchivo(sCodContrato, sCodMaestro, bArchivoBase);

                // Parameter 5 is read as an int for the company-account lookups. The same
                // parameter is also bound below as the bank filter of the header query.
                int TipoCuentaEmpresa = int.Parse(ResultadoParametro(5).ToString());
                // Parameter 11 selects the layout. A value outside 1 to 11 still runs both queries
                // but appends nothing to any detail line.
                lTipoArchivo = int.Parse(ResultadoParametro(11).ToString());
                // Parameter 6 is the generation date used in every dated field. A type "F" value
                // comes back from ResultadoParametro as a DateTime, and its text is parsed back
                // here under the current culture.
                DateTime dFechaGeneracion = DateTime.Parse(ResultadoParametro(6).ToString());
                // Parameter 10 is used only in the description field of type 7 and type 9 details.
                string sDescripcionPago = ResultadoParametro(10).ToString();

                using (IDbCommand dbCommand1 = Motor.CrearCommand(cnBD))
                {
                    // Header query. Column 0 is the legal entity's tax id, 1 its check digit, 2
                    // its name and 3 the bank's ACH code. Each row returned produces one header
                    // record, so an empty result writes no header at all.
                    dbCommand1.CommandText = "Select pj.NitPersonaJuridica, pj.DigitoVerificacion, pj.PersonaJuridica, b.CodACH " +
                        "From PersonaJuridica_TPP pj,Banco_TH b " +
                        "Where b.CodBanco=" + Motor.CrearParam(dbCommand1, "BancoDebitar") + " And " +
                        "pj.CodPersonaJuridica=" + Motor.CrearParam(dbCommand1, "PersonaJuridica");

                    // Parameter 5 filters the bank and parameter 9 filters the legal entity. Both
                    // are bound as command parameters, not concatenated into the SQL text.
                    Motor.ValorParam(dbCommand1, "BancoDebitar", ResultadoParametro(5));
                    Motor.ValorParam(dbCommand1, "PersonaJuridica", ResultadoParametro(9));

                    using (IDataReader dtEncabezado = dbCommand1.ExecuteReader())
                    {
                        // The status is set only after the reader opens, so a failing query goes
                        // straight to Cancelado without reaching this stage.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                        // Reads parameter 6 again, giving the same value already held in
                        // dFechaGeneracion.
                        dFechaGeneracion = DateTime.Parse(ResultadoParametro(6).ToString());
                        sNitEmpresa = ResultadoParametro(7).ToString();
                        sFormatoGenerado = ResultadoParametro(8).ToString();
                        // Headers exist only for types 1, 3, 4, 5, 6, 8 and 11. For the other
                        // types the loop still guides and writes an empty line for each row.
                        while (dtEncabezado.Read())
                        {
                            // A new builder per row, because each EscribirLinea call takes the
                            // finished line.
                            StringBuilder StrLinea = new System.Text.StringBuilder();

                            // 1. Encabezado
                            if (lTipoArchivo == 1) // NOMI
                            {
                                //id (2)            Iniciales generación
                                StrLinea.Append("01");

                                // Type 1 header. Here the identification field combines query
                                // columns 0 and 1 (tax id followed by check digit) before padding
                                // to 13.
                                StrLinea.Append("RC");

                                //FlincDate (8)     Fecha de Proceso (AAAAMMDD)
                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));

                                //USI (13)          Identificación de la empresa, Izquierda con 0
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(0).ToString() + dtEncabezado.GetValue(1).ToString(), 13, '0'));

                                //format (12)       Convenio Empresa 12 dígitos, Izquierda con espacios
                                StrLinea.Append(Funcion.LPad(sNitEmpresa, 12, ' '));

                                // Parameter 8 fills a 15-character field through RPad with spaces.
                                StrLinea.Append(Funcion.RPad(sFormatoGenerado, 15, ' '));

                                //NSC (15)           Referencia 1 "N" default, permite varios registros
                                StrLinea.Append("N");

                                //CTA Siempre con ceros
                                StrLinea.Append("000");

                                //TpProd Siempre con 3 en archivos de pago
                                StrLinea.Append("3");

                                // Filler of width 132 followed by the fixed header sequence
                                // 000001. The first detail sequence then starts at 000002.
                                StrLinea.Append(Funcion.LPad(" ", 132, ' '));
                                StrLinea.Append("000001");
                                StrLinea.Append("00000");

                            }

                            // 3. Encabezado (BANCAFE)
                            if (lTipoArchivo == 3) // NOMI
                            {
                                //id (2)            Iniciales generación
                                StrLinea.Append("01");

                                // Type 3 header. It has the same leading fields as type 1, but the
                                // identification is a fixed literal instead of the query columns,
                                // and the type digit that type 1 adds is left out.
                                StrLinea.Append("RC");

                                //FlincDate (8)     Fecha de Proceso (AAAAMMDD)
                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));

                                //USI (13)          Identificación de la empresa
                                StrLinea.Append("0008001431573");

                                //format (12)       Convenio Empresa 12 dígitos, Izquierda con espacios
                                StrLinea.Append(Funcion.LPad(sNitEmpresa, 12, ' '));

                                StrLinea.Append(Funcion.RPad(sFormatoGenerado, 15, ' '));

                                //NSC (15)           Referencia 1 "N" default, permite varios registros
                                StrLinea.Append("N");

                                //CTA Siempre con ceros
                                StrLinea.Append("000");
                                // PadLeft on a one-space string yields exactly 83 spaces, which
                                // keeps this record narrower than the type 1 header.
                                StrLinea.Append(" ".PadLeft(83, ' '));

                                StrLinea.Append("000001");
                                StrLinea.Append("00000");

                            }

                            // 4. Encabezado (Prestamo)
                            if (lTipoArchivo == 4)
                            {
                                // Type 4 header. It starts with the tax id and check digit padded
                                // to 16, then a fixed 8-character code.
                                StrLinea.Append("RC");
                                // Concatenation before padding: for example, columns 0 and 1
                                // giving "900123" and "4" become "9001234" inside a 16-wide
                                // zero-filled field.
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(0).ToString() + dtEncabezado.GetValue(1).ToString(), 16, '0'));

                                StrLinea.Append("NOMINOAD");
                                // Company account number from CuentaEmpresa with selector 1 and
                                // fallback "0". The next line uses selector 2 for its type.
                                StrLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 16, '0'));
                                // Type "A" maps to "CA", "C" maps to "CC", and any other value,
                                // including the empty fallback, maps to "CA".
                                StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, ""), "A", "CA", "C", "CC", "CA"));
                                // Bank ACH code from query column 3 in a 6-wide zero-filled field.
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(3).ToString(), 6, '0'));
                                // The same filler groups appear in headers 4, 5, 6, 8 and 11, so
                                // these layouts share their first fields.
                                StrLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                StrLinea.Append(Funcion.LPad("|", 6, '|'));

                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));
                                StrLinea.Append("120000");

                                StrLinea.Append("000099990000000000000000");
                                StrLinea.Append("01");
                                StrLinea.Append("00000000000 0000");
                                StrLinea.Append(Funcion.LPad("0", 40, '0'));
                            }

                            // 5. Encabezado (Debito)
                            if (lTipoArchivo == 5)
                            {
                                // Type 5 header. It matches type 4 up to the date, then ends with
                                // a different time value and closing fields.
                                StrLinea.Append("RC");
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(0).ToString() + dtEncabezado.GetValue(1).ToString(), 16, '0'));
                                StrLinea.Append("NOMIDEBI");
                                StrLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 16, '0'));
                                StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, ""), "A", "CA", "C", "CC", "CA"));
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(3).ToString(), 6, '0'));
                                StrLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                StrLinea.Append(Funcion.LPad("|", 6, '|'));


                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));
                                StrLinea.Append("000000");

                                StrLinea.Append("000099990000000000000000");
                                StrLinea.Append("01");
                                StrLinea.Append("000000000000");
                                // Substr from position 1 for 4 characters of the company account,
                                // padded to 4. Type 5 details take the same slice of each
                                // employee's account.
                                StrLinea.Append(Funcion.LPad(Funcion.Substr(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 1, 4), 4, '0'));
                                StrLinea.Append(Funcion.LPad("0", 40, '0'));
                            }

                            // 6. Encabezado (Nomina)
                            if (lTipoArchivo == 6)
                            {
                                // Type 6 header. It has the same structure as type 4, but a
                                // different fixed code and one 56-zero closing field.
                                StrLinea.Append("RC");
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(0).ToString() + dtEncabezado.GetValue(1).ToString(), 16, '0'));

                                StrLinea.Append("NOMINOMI");
                                StrLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 16, '0'));
                                StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, ""), "A", "CA", "C", "CC", "CA"));
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(3).ToString(), 6, '0'));
                                StrLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                StrLinea.Append(Funcion.LPad("|", 6, '|'));

                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));
                                StrLinea.Append("120000");

                                StrLinea.Append("000099990000000000000000");
                                StrLinea.Append("01");
                                // One 56-character zero run replaces the separate closing fields
                                // of types 4 and 5.
                                StrLinea.Append(Funcion.LPad("0", 56, '0'));
                            }

                            // 8. Encabezado Bancolombia CCA a Cuentas de Ahorro
                            if (lTipoArchivo == 8)
                            {
                                // Type 8 header. The 8-character code is built from two appends of
                                // "NOMI".
                                StrLinea.Append("RC");
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(0).ToString() + dtEncabezado.GetValue(1).ToString(), 16, '0'));

                                // Appending twice keeps the combined code the same width as the
                                // 8-character codes of types 4 to 6.
                                StrLinea.Append("NOMI");
                                StrLinea.Append("NOMI");
                                StrLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 16, '0'));
                                StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, ""), "A", "CA", "C", "CC", "CA"));
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(3).ToString(), 6, '0'));
                                StrLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                StrLinea.Append(Funcion.LPad("|", 6, '|'));

                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));
                                StrLinea.Append("00000000");
                                StrLinea.Append("00");
                                StrLinea.Append("9999");
                                StrLinea.Append(Funcion.LPad("0", 17, '0'));

                                StrLinea.Append("1");
                                StrLinea.Append("000000000993");

                                StrLinea.Append("9999");
                                StrLinea.Append("0000000000000000000000000000000000000000");
                            }

                            // 11. Encabezado BBVA Bancolombia de Ahorro a CCA
                            if (lTipoArchivo == 11)
                            {
                                // Type 11 header. Unlike types 4 to 8, the 6-wide bank field is
                                // the literal "000051" and not query column 3.
                                StrLinea.Append("RC");
                                StrLinea.Append(Funcion.LPad(dtEncabezado.GetValue(0).ToString() + dtEncabezado.GetValue(1).ToString(), 16, '0'));

                                StrLinea.Append("NOMI");
                                StrLinea.Append("NOMI");
                                StrLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 16, '0'));
                                StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, ""), "A", "CA", "C", "CC", "CA"));
                                // Fixed bank field, so this header is the same for any bank
                                // returned by the header query.
                                StrLinea.Append("000051");
                                StrLinea.Append(Funcion.LPad("|", 16, '|') + "00");
                                StrLinea.Append(Funcion.LPad("|", 6, '|'));

                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));
                                StrLinea.Append("120000");
                                StrLinea.Append("0000");

                                StrLinea.Append("9999");
                                StrLinea.Append("00000000");
                                StrLinea.Append("000000");
                                StrLinea.Append("00");
                                StrLinea.Append("01");

                                StrLinea.Append("000000000000");
                                StrLinea.Append("0000");
                                StrLinea.Append(Funcion.LPad("0", 40, '0'));
                            }

                            // Replacement runs on the finished line, so it covers fixed literals
                            // as well as database text.
                            if (bCterEspeciales)
                                StrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(StrLinea);

                            // Called with the reader positioned on the current row, before the
                            // line is written.
                            prcHerramientas.GenerarNodoGuia(dtEncabezado);
                            
                            // Header calls pass true as the third argument and the running
                            // lConsecutivo, and they keep the returned value. This is the only
                            // call in the file that does so.
                            lConsecutivo = prcHerramientas.EscribirLinea(StrLinea, true, true, lConsecutivo);
                        }
                    }
                }

                // Detalle ###########################################################################
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    // Detail query. It groups one row per employee, bank and account, and HAVING
                    // keeps only rows where summed income exceeds summed deductions. Column
                    // indexes used below are: 1 document number, 2 document type, 3 full name, 8
                    // CodBanco, 9 TipoCuenta, 10 NumCuenta, 11 and 12 the sums, 15 phone, 16 ACH
                    // code, 17 email.
                    dbCommand.CommandText = "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, ev.Apellido1, ev.Apellido2, ev.Nombre1, ev.Nombre2, lb.CodBanco, lb.TipoCuenta, " +
                        "lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), ep.NitEmpresa, ep.DigitoVerificacion, e.Telefono, b.CodACH, e.email "+
                        "From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, "+
                        "Banco_TH b, Empresa_TPP ep Where vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion "+
                        "And e.CodEmpleado=v.CodEmpleado And ev.CodEmpleado=e.CodEmpleado And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion And b.CodBanco=lb.CodBanco " +
                        "And ep.CodEmpresa=1 And lb.CodNomina=" + Motor.CrearParam(dbCommand, "Liquidacion") + "" +
                        " And vd.CodCentroCosto like " + Motor.CrearParam(dbCommand, "CentroCosto") +
                        " And Exists( " +
                        " Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                        " Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco " +
                        " And eg.CodEsquemaGrupo=" + Motor.CrearParam(dbCommand, "Esquemas") +
                        " And gp.CodGrupoProcedencia=" + Motor.CrearParam(dbCommand, "Procedencias") +
                        " And bg.CodBancoGrupo=" + Motor.CrearParam(dbCommand, "BancoGrupo") +
                        " ) " +
                        "Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, ev.Apellido1, ev.Apellido2, ev.Nombre1, ev.Nombre2, lb.CodBanco, lb.TipoCuenta, " +
                        "lb.NumCuenta, ep.NitEmpresa, ep.DigitoVerificacion, e.Telefono, b.CodACH, e.email "+
                        "having   (SUM(s.SumaIngresos)-SUM(s.SumaEgresos)) > 0 ";

                    // Parameters 0 to 4 filter by payroll, scheme group, origin group, cost centre
                    // and bank group. The cost centre is compared with LIKE, so it can carry
                    // wildcard characters.
                    Motor.ValorParam(dbCommand, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dbCommand, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dbCommand, "Procedencias", ResultadoParametro(2));
                    Motor.ValorParam(dbCommand, "CentroCosto", ResultadoParametro(3));
                    Motor.ValorParam(dbCommand, "BancoGrupo", ResultadoParametro(4));

                    // The reader is disposed before the closing records are built, and only
                    // lTotalRegistros and lSumAportes carry over from this loop.
                    using (IDataReader dtDetalle = dbCommand.ExecuteReader())
                    {
                        // Marks the detail stage once the query has opened; the progress messages
                        // below add row counts.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                        while (dtDetalle.Read())
                        {
                            // Despite its name, this parses column 8 (CodBanco), with Nvl giving
                            // "0" for null. A non-numeric value would throw here.
                            dSalarioBasico = decimal.Parse(Funcion.Nvl(dtDetalle, 8, "0").ToString());

                            // Holds column 9 (TipoCuenta), not a bank code. It is matched against
                            // "A", "1", "C" and "2" in every Decode below.
                            sBancoEmpleado = Funcion.Nvl(dtDetalle, 9, "0").ToString();
                            sCuentaEmpleado = Funcion.Nvl(dtDetalle, 10, "0").ToString();

                            // The count is updated before the line is built, so the first row
                            // already sees 1. This is why the type 1 detail sequence is
                            // lTotalRegistros + 1.
                            lTotalRegistros = lTotalRegistros + 1m;
                            // Progress is reported on row 1 and then on rows 500, 1000, 1500 and
                            // so on, which limits status writes on large runs.
                            if (lTotalRegistros == 1 || ((lTotalRegistros % 500) == 0))
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + lTotalRegistros.ToString());

                            // Net amount is column 11 minus column 12. For example, 1500.75 -
                            // 200.50 = 1300.25, which truncates to 1300. A net of 0.40 passes the
                            // HAVING filter but truncates to 0.
                            dValor = decimal.Parse(dtDetalle.GetValue(11).ToString()) - decimal.Parse(dtDetalle.GetValue(12).ToString());
                            dValor = decimal.Truncate(dValor);
                            // Each addend is already whole, so the total stays whole. For example,
                            // amounts of 1300 and 850 give 2150.
                            lSumAportes = lSumAportes + dValor;
                            lSumAportes = decimal.Parse(lSumAportes.ToString());
                            lSumAportes = decimal.Truncate(lSumAportes);

                            // A fresh line per employee; only the branch matching lTipoArchivo
                            // appends to it.
                            StringBuilder StrLinea = new System.Text.StringBuilder();

                            // 1. Detalle
                            if (lTipoArchivo == 1) // NOMI
                            {
                                //id (2)            Iniciales generación
                                StrLinea.Append("02");

                                //TpCta (2)         Tipo de cuenta del Empleado
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "AH", "1", "AH", "C", "CC", "2", "CC", "AH"));

                                //SDE (5)           Código del banco donde se consigna
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "00020", "1", "00020", "C", "00013", "2", "00013", "00020"));

                                //MON (3)           Moneda de la cuenta
                                StrLinea.Append("005");

                                //AGT (19)          "100" + cuenta del empleado
                                StrLinea.Append("100" + Funcion.LPad(sCuentaEmpleado, 16, '0'));

                                //FOC (17)          Valor a pagarle al empleado
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 15, '0') + "00");

                                //FNB (3)           Concepto Statico 999 (de cada ACH)
                                StrLinea.Append("999");

                                // Fixed 14-character field from "1" padded with zeros. Type 3 uses
                                // "0" in the same position.
                                StrLinea.Append(Funcion.LPad("1",14,'0'));


                                //NPS (30)         Nombre del empleado al que se le pagará
                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(3).ToString(), 30, ' '));
                                // The name from column 3 is written twice in 30-character fields,
                                // with literal fields between them.
                                StrLinea.Append("000");
                                StrLinea.Append("N");
                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(3).ToString(), 30, ' '));
                                StrLinea.Append("1");

                                //appNo (13)        Número de identificación del empleado, Izquierda con ceros a 13
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 13, '0'));
                                // The amount text gets "00" before padding. For example, 1300
                                // becomes "130000" in a 17-wide zero-filled field, while the
                                // earlier amount field adds the "00" after padding to 15.
                                StrLinea.Append(Funcion.LPad(dValor.ToString()+"00", 17, '0'));
                                // Phone from column 15, with "0" for null, in a 7-wide zero-filled
                                // field.
                                StrLinea.Append(Funcion.LPad(Funcion.Nvl(dtDetalle, 15, "0").ToString(), 7, '0'));

                                // 25 spaces of filler before the sequence number.
                                StrLinea.Append(Funcion.LPad(" ", 25, ' '));

                                // The detail sequence here is the row count plus the header: the
                                // first detail gets 000002.
                                StrLinea.Append(Funcion.LPad((lTotalRegistros + 1).ToString(), 6, '0'));
                                // Fixed 5-zero ending, the same as on the header and both closing
                                // records of type 1.
                                StrLinea.Append("00000");
                            }

                            // 2. Detalle (Encabezado)
                            if (lTipoArchivo == 2)
                            {
                                // Consecutivo 
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 3, '0'));

                                // Numero Documento 
                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(1).ToString(), 15, ' '));

                                // Tipo Documento
                                StrLinea.Append(Util.AliasNumero("BANCAFETIPODOC", dtDetalle.GetValue(2).ToString(), "0"));

                                // Cuenta Empleado
                                StrLinea.Append(Funcion.RPad(sCuentaEmpleado, 17, ' '));

                                // Tipo Cuenta
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "1", "1", "1", "C", "0", "2", "0", "1"));

                                // Nombres y Apellidos
                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(3).ToString(), 30, ' '));

                                // Valor Total
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 13, '0') + ".00");

                                // Banco Destino
                                StrLinea.Append("999");
                            }

                            // 3. Detalle
                            if (lTipoArchivo == 3)
                            {
                                //id (2)            Iniciales generación
                                StrLinea.Append("02");

                                //TpCta (2)         Tipo de cuenta del Empleado
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "AH", "1", "AH", "C", "CC", "2", "CC", "AH"));

                                //SDE (5)           Código del banco donde se consigna
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "00020", "1", "00020", "C", "00013", "2", "00013", "00020"));

                                //MON (3)           Moneda de la cuenta
                                StrLinea.Append("005");

                                //AGT (19)          "100" + cuenta del empleado
                                StrLinea.Append("100" + Funcion.LPad(sCuentaEmpleado, 16, '0'));

                                //FOC (17)          Valor a pagarle al empleado
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 15, '0') + "00");

                                //FNB (3)           Concepto Statico 999 (de cada ACH)
                                StrLinea.Append("999");

                                // Type 3 details leave out the name, identification, second amount
                                // and phone that type 1 writes. They use blank or zero fields of
                                // other widths instead.
                                StrLinea.Append(Funcion.LPad("0",14,'0'));

                                // 30 spaces where type 1 writes the name.
                                StrLinea.Append(Funcion.LPad(" ", 30, ' '));
                                StrLinea.Append("000");

                                // 44 spaces of filler before the sequence value.
                                StrLinea.Append(Funcion.LPad(" ", 44, ' '));

                                // Unlike type 1, the sequence here is appended as plain decimal
                                // text with no fixed width. Row 1 gives "2" and row 10 gives "11".
                                StrLinea.Append((lTotalRegistros + 1));
                                StrLinea.Append("00000");
                            }

                            // 4. Detalle (Prestamo)
                            if (lTipoArchivo == 4)
                            {
                                // Id
                                StrLinea.Append("TR");

                                //appId
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 16, '0'));

                                //appNo
                                StrLinea.Append("0000000000000000");

                                //appNo
                                StrLinea.Append(Funcion.LPad(sCuentaEmpleado, 16, '0'));

                                //TienenCuenta
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "CA", "1", "CA", "C", "CC", "2", "CC", "OP"));

                                //SDE<
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 6, '0'));

                                //FOC
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 16, '0') + "00");

                                // BSI
                                StrLinea.Append("000000");

                                // Tipo ID Desticno
                                StrLinea.Append(Funcion.LPad(Util.AliasNumero("BANCAFETIPODOC2", dtDetalle.GetValue(2).ToString(), "0"), 2, '0'));

                                // Non Usados
                                StrLinea.Append("09999" + Funcion.LPad("0", 81, '0'));
                            }

                            // 5. Detalle (Debito)
                            if (lTipoArchivo == 5)
                            {
                                // Id
                                StrLinea.Append("TR");

                                //appId
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 16, '0'));

                                //appNo
                                StrLinea.Append("0000000000000000");

                                //appNo
                                StrLinea.Append(Funcion.LPad(sCuentaEmpleado, 16, '0'));

                                //TienenCuenta
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "CA", "1", "CA", "C", "CC", "2", "CC", "OP"));

                                //SDE<
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 6, '0'));

                                //FOC
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 16, '0') + "00");

                                // BSI
                                StrLinea.Append("000000");

                                // Tipo ID Desticno
                                StrLinea.Append(Funcion.LPad(Util.AliasNumero("BANCAFETIPODOC2", dtDetalle.GetValue(2).ToString(), "0"), 2, '0'));

                                // Non Usados
                                StrLinea.Append("09999" + Funcion.LPad("0", 66, '0'));

                                // Banco Debitar
                                StrLinea.Append(Funcion.LPad(Funcion.Substr(sCuentaEmpleado, 1, 4), 4, '0'));
                                // Type 5 details end with the first four characters of the
                                // employee account and an 11-zero field. Types 4 and 6 end with a
                                // single 81-zero run instead.
                                StrLinea.Append(Funcion.LPad("0", 11, '0'));
                            }

                            // 6. Detalle (Nomina)
                            if (lTipoArchivo == 6)
                            {
                                // Id
                                StrLinea.Append("TR");

                                //appId
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 16, '0'));

                                //appNo
                                StrLinea.Append("0000000000000000");

                                //appNo
                                StrLinea.Append(Funcion.LPad(sCuentaEmpleado, 16, '0'));

                                //TienenCuenta
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "CA", "1", "CA", "C", "CC", "2", "CC", "OP"));

                                //SDE
                                StrLinea.Append(Funcion.LPad(dSalarioBasico.ToString(), 6, '0'));

                                //FOC
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 16, '0') + "00");

                                // BSI
                                StrLinea.Append("000000");

                                // Tipo ID Desticno
                                StrLinea.Append(Funcion.LPad(Util.AliasNumero("BANCAFETIPODOC2", dtDetalle.GetValue(2).ToString(), "0"), 2, '0'));

                                // Type 6 ends with "19999", where types 4 and 5 use "09999".
                                StrLinea.Append("19999" + Funcion.LPad("0", 81, '0'));
                            }

                            // 7. Detalle
                            if (lTipoArchivo == 7)
                            {
                                // Type 7 starts with column 16 (bank ACH code) as-is, with no
                                // width applied.
                                StrLinea.Append(dtDetalle.GetValue(16).ToString());

                                // Document number from column 1, right-filled with spaces to 15.
                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(1).ToString(), 15, ' '));

                                // AliasNumero translates column 2 through the "BANCAFETIPODOC"
                                // table, with "0" as the fallback.
                                StrLinea.Append(Util.AliasNumero("BANCAFETIPODOC", dtDetalle.GetValue(2).ToString(), "0"));

                                // Account is right-filled with spaces to 17, whereas the TR-style
                                // types zero-fill it on the left to 16.
                                StrLinea.Append(Funcion.RPad(sCuentaEmpleado, 17, ' '));

                                // Account type becomes a single digit: "A" or "1" give "1", "C" or
                                // "2" give "0", and anything else gives "1".
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "1", "1", "1", "C", "0", "2", "0", "1"));

                                // Full name from column 3 in a 30-character field.
                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(3).ToString(), 30, ' '));

                                // The whole amount is padded to 12 and followed by ".00". For
                                // example, 1300 becomes "000000001300.00".
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 12, '0') + ".00");

                                // Fixed field "999", the same as in types 2, 9 and 10.
                                StrLinea.Append("999");

                                // Fecha aaaammdd
                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));

                                // Descripcion de la transacción
                                StrLinea.Append(Funcion.LPad(sDescripcionPago, 50, ' '));
                                // Email from column 17 goes into a 40-wide field filled with
                                // spaces. A null value yields an empty string before padding.
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(17).ToString(), 40, ' '));
                            }

                            // 8 Detalle Provenientes de CCA a Cuentas de Ahorro
                            if (lTipoArchivo == 8)
                            {
                                // Id
                                StrLinea.Append("TR");

                                //appId
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 16, '0'));

                                //appNo
                                StrLinea.Append("0000000000000000");

                                //appNo
                                StrLinea.Append(Funcion.LPad(sCuentaEmpleado, 16, '0'));

                                //TienenCuenta
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "CA", "1", "CA", "C", "CC", "2", "CC"));

                                //SDE<
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 6, '0'));

                                //FOC
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 16, '0') + "00");

                                // BSI
                                StrLinea.Append("000000");

                                // Tipo ID Destino
                                StrLinea.Append(Util.AliasNumero("BANCAFETIPODOC", dtDetalle.GetValue(2).ToString()));

                                // Numero de Identificacion
                                StrLinea.Append("0");

                                // Agencia
                                StrLinea.Append("9999");

                                // Fixed zero runs totalling 81 characters close the type 8 detail.
                                StrLinea.Append("0000000000000000000000000000000000000000");
                                StrLinea.Append("000000000000000000");
                                StrLinea.Append("00000000");
                                StrLinea.Append("0000");
                                StrLinea.Append("0000");
                                StrLinea.Append("0000000");

                            }

                            // 9 Detalle Provenientes de BBVA a Cuentas de Ahorro
                            if (lTipoArchivo == 9)
                            {
                                // Type 9 follows the type 7 layout, but uses the second alias
                                // table and a 14-wide amount field.
                                StrLinea.Append(dtDetalle.GetValue(16).ToString());

                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(1).ToString(), 15, ' '));

                                // Uses the "BANCAFETIPODOC2" alias table, the same one as the
                                // TR-style types.
                                StrLinea.Append(Util.AliasNumero("BANCAFETIPODOC2", dtDetalle.GetValue(2).ToString(), "0"));

                                StrLinea.Append(Funcion.RPad(sCuentaEmpleado, 17, ' '));

                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "1", "1", "1", "C", "0", "2", "0", "1"));

                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(3).ToString(), 30, ' '));

                                // For example, 1300 becomes "00000000001300.00", two characters
                                // longer than in type 7.
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 14, '0') + ".00");

                                StrLinea.Append("999");

                                // Fecha aaaammdd
                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));

                                // Descripcion de la transacción
                                StrLinea.Append(Funcion.RPad(sDescripcionPago, 50, ' '));
                                // Email from column 17 in a 40-character space-filled field, as in
                                // type 7.
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(17).ToString(), 40, ' '));
                            }

                            // 10. Detalle
                            if (lTipoArchivo == 10)
                            {
                                // Type 10 starts with the fixed value "050" instead of the bank
                                // ACH code used by types 7 and 9.
                                StrLinea.Append(Funcion.LPad("50", 3, '0'));

                                // From here the fields match type 7, and the record ends at the
                                // date, with no description or email.
                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(1).ToString(), 15, ' '));

                                // Same document-type alias table and "0" fallback as type 7.
                                StrLinea.Append(Util.AliasNumero("BANCAFETIPODOC", dtDetalle.GetValue(2).ToString(), "0"));

                                StrLinea.Append(Funcion.RPad(sCuentaEmpleado, 17, ' '));

                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "1", "1", "1", "C", "0", "2", "0", "1"));

                                StrLinea.Append(Funcion.RPad(dtDetalle.GetValue(3).ToString(), 30, ' '));

                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 12, '0') + ".00");

                                StrLinea.Append("999");

                                // Fecha aaaammdd
                                StrLinea.Append(dFechaGeneracion.ToString("yyyyMMdd"));
                            }

                            // 11. Detalle (Nomina)
                            if (lTipoArchivo == 11)
                            {
                                // Id
                                StrLinea.Append("TR");

                                //appId
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 16, '0'));

                                //appNo
                                StrLinea.Append("0000000000000000");

                                //appNo
                                StrLinea.Append(Funcion.LPad(sCuentaEmpleado, 16, '0'));

                                //TienenCuenta
                                StrLinea.Append(Funcion.Decode(sBancoEmpleado, "A", "CA", "1", "CA", "C", "CC", "2", "CC", "OP"));

                                //SDE
                                StrLinea.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 6, '0'));

                                //FOC
                                StrLinea.Append(Funcion.LPad(dValor.ToString(), 16, '0') + "00");

                                // BSI
                                StrLinea.Append("000000");

                                // Tipo ID Desticno
                                StrLinea.Append(Funcion.LPad(Util.AliasNumero("BANCAFETIPODOC2", dtDetalle.GetValue(2).ToString(), "0"), 2, '0'));

                                // Origen Desstino BBVA a otros Bcc
                                StrLinea.Append("1");

                                // Numero Origen
                                StrLinea.Append("9999");

                                // Numero Corriente
                                StrLinea.Append(Funcion.LPad("0", 40,'0'));

                                //Reservados
                                StrLinea.Append(Funcion.LPad("0", 18, '0'));
                                // Trailing zero fields of widths 18, 8, 4, 4 and 7 close the type
                                // 11 detail.
                                StrLinea.Append(Funcion.LPad("0", 8, '0'));
                                StrLinea.Append(Funcion.LPad("0", 4, '0'));
                                StrLinea.Append(Funcion.LPad("0", 4, '0'));
                                StrLinea.Append(Funcion.LPad("0", 7, '0'));
                          }

                           // Applied after the type-specific fields, so every detail layout is
                           // affected in the same way.
                           if (bCterEspeciales)
                              StrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(StrLinea);

                            // Called with the reader on the current employee row, before the line
                            // is written.
                            prcHerramientas.GenerarNodoGuia(dtDetalle);

                            // Detail lines pass false and 0, and the returned value is not kept,
                            // so lConsecutivo only advances for headers.
                            prcHerramientas.EscribirLinea(StrLinea, true, false, 0);
                        }

                    }

                }

                // Detalle Final ###########################################################################
                // 1. Final
                if (lTipoArchivo == 1 || lTipoArchivo == 3)
                {
                    // Only types 1 and 3 write this control record. The other types get their
                    // totals through SobreEscribir after the closing records.
                    StringBuilder StrLinea = new System.Text.StringBuilder();
                    // Type 1 control record. It holds the company account type and bank code, the
                    // account itself, the detail count and the amount total.
                    if (lTipoArchivo == 1)
                    {
                        //id (2)            Final del archivo
                        StrLinea.Append("03");

                        //TpCta (2)         Tipo de cuenta Default AH
                        StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, "0"), "A", "AH", "C", "CC", "AH"));

                        //SDE (5)           Código del banco donde se consigna
                        StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1,TipoCuentaEmpresa,2,"0"), "A", "00020", "C", "00013", "00020"));

                        //Cuenta de la empresa
                        StrLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 16, '0'));

                        //Numero Detalles  (Count)
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Sum Aportes (Sum)
                        StrLinea.Append(Funcion.LPad(lSumAportes.ToString(), 15, '0') + "00");

                        //Relleno
                        StrLinea.Append("000");

                        // Reservado
                        StrLinea.Append(Funcion.LPad(" ", 138, ' '));

                        // Secuencial Detalle
                        lTotalRegistros = lTotalRegistros + 2;
                        // With 4 details, the count field shows 000004 and the sequence becomes 4
                        // + 2 = 6. The header is 1 and the details are 2 to 5, so the numbering
                        // stays continuous.
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Relleno
                        StrLinea.Append("00000");

                    }

                    // Type 3 control record. It has the same fields as type 1, with 88 characters
                    // of reserved space instead of 138.
                    if (lTipoArchivo == 3)
                    {
                        //id (2)            Final del archivo
                        StrLinea.Append("03");

                        //TpCta (2)         Tipo de cuenta Default AH
                        StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, "0"), "A", "AH", "C", "CC", "AH"));

                        //SDE (5)           Código del banco donde se consigna
                        StrLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 2, "0"), "A", "00020", "C", "00013", "00020"));

                        //Cuenta de la empresa
                        StrLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, TipoCuentaEmpresa, 1, "0"), 16, '0'));

                        //Numero Detalles  (Count)
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Sum Aportes (Sum)
                        StrLinea.Append(Funcion.LPad(lSumAportes.ToString(), 15, '0') + "00");

                        //Relleno
                        StrLinea.Append("000");

                        // Reservado
                        StrLinea.Append(Funcion.LPad(" ", 88, ' '));

                        // Secuencial Detalle
                        lTotalRegistros = lTotalRegistros + 2;
                        // Same arithmetic as type 1: with 4 details the sequence becomes 6.
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Relleno
                        StrLinea.Append("00000");

                    }
                    // Only one of the two branches above ran, so the replacement acts on a single
                    // record.
                    if (bCterEspeciales)
                        StrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(StrLinea);

                    // Written as a plain line, like the details.
                    prcHerramientas.EscribirLinea(StrLinea, true, false, 0);
                }

                // 2. Final del archivo
                if (lTipoArchivo == 1 || lTipoArchivo == 3)
                {
                    // Final record for types 1 and 3. It reuses lTotalRegistros, which still
                    // carries the +2 from the control record.
                    StringBuilder StrLinea = new System.Text.StringBuilder();

                    // Type 1 final record. The amount total appears twice, around the detail
                    // count.
                    if (lTipoArchivo == 1)
                    {
                        //id Final del archivo
                        StrLinea.Append("99");

                        //RF Nomi Final archivo
                        StrLinea.Append("RF");

                        //Relleno
                        StrLinea.Append("000001");

                        //Sum Aportes (Sum)
                        StrLinea.Append(Funcion.LPad(lSumAportes.ToString(), 15, '0') + "00");

                        //Numero Detalles  (Count)
                        lTotalRegistros = lTotalRegistros - 2;
                        // The -2 undoes the control record's +2, so with 4 details the count field
                        // shows 000004 again.
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Sum Aportes (Sum)
                        StrLinea.Append(Funcion.LPad(lSumAportes.ToString(), 15, '0') + "00");

                        //Relleno
                        StrLinea.Append("000");

                        // Reservado
                        StrLinea.Append(Funcion.LPad(" ", 136, ' '));

                        // Secuencial Detalle
                        lTotalRegistros = lTotalRegistros + 3;
                        // The +3 gives 4 + 3 = 7, one past the control record's sequence 6.
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Relleno
                        StrLinea.Append("00000");
                    }

                    // Type 3 final record. It uses the same arithmetic as type 1, with 86
                    // characters of reserved space instead of 136.
                    if (lTipoArchivo == 3)
                    {
                        //id Final del archivo
                        StrLinea.Append("99");

                        //RF Nomi Final archivo
                        StrLinea.Append("RF");

                        //Relleno
                        StrLinea.Append("000001");

                        //Sum Aportes (Sum)
                        StrLinea.Append(Funcion.LPad(lSumAportes.ToString(), 15, '0') + "00");

                        //Numero Detalles  (Count)
                        lTotalRegistros = lTotalRegistros - 2;
                        // The -2 undoes the control record's +2, so the count again equals the
                        // number of details.
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Sum Aportes (Sum)
                        StrLinea.Append(Funcion.LPad(lSumAportes.ToString(), 15, '0') + "00");

                        //Relleno
                        StrLinea.Append("000");

                        // Reservado
                        StrLinea.Append(Funcion.LPad(" ", 86, ' '));

                        // Secuencial Detalle
                        lTotalRegistros = lTotalRegistros + 3;
                        // With 4 details this gives sequence 7, following the control record's 6.
                        StrLinea.Append(Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));

                        //Relleno
                        StrLinea.Append("00000");

                    }
                    // Same optional replacement as every other record.
                    if (bCterEspeciales)
                        StrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(StrLinea);

                    // Last line written for types 1 and 3 before the file is finished.
                    prcHerramientas.EscribirLinea(StrLinea, true, false, 0);

                }

                //3. Control
                switch (lTipoArchivo)
                {
                    // Types 4, 5, 6, 8 and 11 get no closing record. The total and count are known
                    // only after the detail loop, so they are passed here. The order of
                    // SobreEscribir slots 1 and 2 is fixed.
                    case 4:
                    case 5:
                    case 6:
                    case 8:
                    case 11:
                        // The total is zero-filled to 16. For example, 2150 becomes
                        // "0000000000002150".
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(lSumAportes.ToString(), 16, '0'));
                        // For these types the count has not been shifted, so it equals the number
                        // of detail rows.
                        prcHerramientas.SobreEscribir(2, Funcion.LPad(lTotalRegistros.ToString(), 6, '0'));
                        break;
                }

                //************************** Finaliza la creación del archivo ************************************
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                // Finishing must happen before the insert, so that the stored file contains every
                // record written above.
                prcHerramientas.TerminarGeneracionArchivo();

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                // Stores the finished file against CodPeticion with the "TXT" argument.
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                // Terminado is set only after the insert returns. An insert failure leaves the
                // request as Cancelado instead.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception is passed to UtilHG.EventoCatch before the status change. Its full
                // text, including the stack, becomes the cancel message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, ex.ToString());
            }
            finally
            {
                // Runs on success or failure. It only closes a connection that is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Writes a message as one more plain line into the file being generated. It is meant to be
        /// called between the start and the finish of generation.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            // The message becomes the whole line, with no padding or special-character
            // replacement.
            StringBuilder StrLinea = new System.Text.StringBuilder(Mensaje);
            // Uses the same arguments as detail lines: true, false and 0.
            prcHerramientas.EscribirLinea(StrLinea, true, false, 0);
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the parameter XML, request id and both flags, then
        /// marks the request as started.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Every later ResultadoParametro call parses this text.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // Replaces the constructor's instance with a new one on the same Motor before the
            // first status change.
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Param element at the given zero-based position under PeticionReporte/Params.
        /// Callers rely on position, not on the Cod value. A missing element, index or child node
        /// throws, and Ejecutar's catch turns that into Cancelado.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal iCodParametro;
            Object ovalorRetorno;
            String sTipoDatoRetorno;

            // A new document is loaded on every call, so each parameter read parses the whole XML
            // again.
            XmlDocument myXmlDoc = new XmlDocument();

            myXmlDoc.LoadXml(sParamXML);

            XmlNode myRoot;
            // Takes the first PeticionReporte element wherever it sits in the document.
            myRoot = myXmlDoc.GetElementsByTagName("PeticionReporte")[0];

            XmlNode myNode;
            myNode = myRoot.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or the call throws, even though the result is not
            // returned.
            iCodParametro = decimal.Parse(myNode.SelectSingleNode("Cod").InnerText);
            sTipoDatoRetorno = myNode.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato "F" means a date in yyyy/MM/dd, parsed with a null provider, which uses the
            // current culture. For example, "2023/05/31" becomes a DateTime, and a value in
            // another pattern throws FormatException.
            if (sTipoDatoRetorno == "F")
                ovalorRetorno = DateTime.ParseExact(myNode.SelectSingleNode("Valor").InnerText,"yyyy/MM/dd",(IFormatProvider)null);
            else
                ovalorRetorno = myNode.SelectSingleNode("Valor").InnerText.ToString();            

            // Returns either a DateTime or a string, so callers call ToString and then parse or
            // bind the result.
            return ovalorRetorno;
        }


    }
}
