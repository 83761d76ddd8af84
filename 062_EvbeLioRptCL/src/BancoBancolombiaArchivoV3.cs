/*
 * Builds a fixed-width bank payment flat file for one payroll liquidation: a company header line,
 * one detail line per employee account with positive net pay, and then the record count and total
 * written back through SobreEscribir. Inicializar must run first, because it stores the XML
 * parameter document, request code and flags; Ejecutar reads the parameters from that document by
 * position through ResultadoParametro. Ejecutar opens a connection and reads the header company
 * from PersonaJuridica_TPP. It then runs a grouped employee and bank query filtered by scheme,
 * provenance, cost centre and bank group, and hands each line to the HerramientasReportes instance
 * that builds the file. Progress and the outcome are recorded on the request through PeticionBD,
 * and an exception is logged and turned into an Error state instead of propagating.
 */
using System.Text;
using System.Xml;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Flat-file generator with two Ejecutar entry points plus Inicializar and ErrorControlado; the
    /// fields below carry per-request state from Inicializar into Ejecutar.
    /// </summary>
    public class BancoBancolombiaArchivoV3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File builder used for every write in Ejecutar and ErrorControlado; Ejecutar calls
        /// inicializarGeneracionArchivo before any line is written and TerminarGeneracionArchivo
        /// before InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Raw parameter XML stored by Inicializar; ResultadoParametro parses it again on every
        /// call.
        /// </summary>
        string sParamXML ="";
        /// <summary>
        /// Connection kept as a field so the finally block in Ejecutar can reach it; it is assigned
        /// inside Ejecutar's using statement.
        /// </summary>
        IDbConnection cnBD ;
        /// <summary>
        /// Request status writer; Inicializar replaces the constructor's instance with a fresh one.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Source of the LPad, RPad, Substr, Decode and Nvl helpers that build every fixed-width
        /// field.
        /// </summary>
        UtilHG Funcion;
        /// <summary>
        /// Supplies the company account values through CuentaEmpresa: item 1 is padded as the
        /// account number and item 2 is decoded as the account type.
        /// </summary>
        UtilRptBD Util;


        /// <summary>
        /// Request id used in every CambiarEstado call and in InsertarArchivoPlano; it stays 0
        /// until Inicializar sets it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each header and detail line goes through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// The same value is passed to inicializarGeneracionArchivo at the start and to
        /// InsertarArchivoPlano at the end.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Builds the helpers from the engine held by BaseBD; no database work happens here.
        /// </summary>
        public BancoBancolombiaArchivoV3(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Order of work: start the file, read the parameters, write the header, stream the detail
        /// rows, write back the count and total, finish and store the file, then mark the request
        /// Terminado. An exception at any step skips the remaining steps and leaves the request in
        /// Error.
        /// </summary>
        public void Ejecutar()
        {
            
            //Valores Defecto
            string sTipoReporte = "BancoBancolombiaArchivo";
            string sCodigoInterface = "BancoBancolombia";
            
            // Both are overwritten on each detail row from columns 9 and 10; the "0" values here
            // only matter before the first row.
            String sCodBancoDocumento = "0";
            String sNumCuenta = "0";

            System.Text.StringBuilder oLinea = new System.Text.StringBuilder();

            // Counts every grouped row that the body query returns, including rows whose net value
            // is not positive and therefore produce no line.
            decimal cTotalRegistros = 0;
            decimal cValor=0;
            decimal  cCodBancoBancolombia ;
            // Passed into each header EscribirLinea call and replaced by its return value; detail
            // writes do not update it.
            long lTotalLineas = 0;
            // Sums the truncated net value of every row, including negative and zero ones, so it
            // can differ from the sum of the written lines. Example: rows of 1300, -50 and 0 give
            // a count of 3 and a total of 1250, while only one detail line is written.
            decimal cValorTotal = 0;

            String sNombre;
            String sDocumento;
            String sNitEmpresa;

            // Format code from parameter 12. It selects one header layout (codes 1 to 11) and one
            // detail layout (codes 1 to 12). Any other value leaves oLinea empty, so blank lines
            // are written and no count or total is written back.
            int iFormato = 0;
            try
            {
                // The connection is assigned to the field cnBD so the finally block can close it.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // The file is started before the format is parsed, so a bad format parameter
                    // fails after initialization and is reported through the catch block.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoReporte, sCodigoInterface, bArchivoBase);
                    // Int32.Parse throws on a non-numeric format value; the catch block then marks
                    // the request as Error.
                    iFormato = Int32.Parse(this.ResultadoParametro(12).ToString());

                    // Parameters of type F come back as DateTime. They are turned to text and
                    // parsed again with Convert.ToDateTime, both in the current culture.
                    DateTime dtFechaEnvio = Convert.ToDateTime(this.ResultadoParametro(7).ToString());
                    DateTime dtFechaAplicacion = Convert.ToDateTime(this.ResultadoParametro(6).ToString());
                    // Company account selector passed to CuentaEmpresa; the parameter text must
                    // parse as an integer.
                    int iCuentaEmpresa = Int32.Parse(this.ResultadoParametro(5).ToString());
                    string sLiquidacion = this.ResultadoParametro(0).ToString();
                    // Period date used only by format 4's header. The two Substr slices of the
                    // liquidation code are parsed as year and month, and the day is fixed to 1. A
                    // non-numeric slice, or a month outside 1 to 12, throws.
                    DateTime dtPeriodo = new DateTime(Int32.Parse(Funcion.Substr(sLiquidacion, 1, 4)), Int32.Parse(Funcion.Substr(sLiquidacion, 5, 2)), 1);
                    // References one, two and three (parameters 8, 9 and 11) fill the free
                    // reference fields in the layouts that use them.
                    String sReferenciaUnoPago = this.ResultadoParametro(8).ToString();
                    String sReferenciaDos = this.ResultadoParametro(9).ToString();
                    String sReferenciaTres = this.ResultadoParametro(11).ToString();


                    //#1 HEADER
                    using (IDbCommand comLocal = Motor.CrearCommand(cnBD))
                    {
                        // Header source is the company row selected by parameter 10. One header
                        // line is written for each returned row, and none if no row matches.
                        comLocal.CommandText = " Select pj.CodPersonaJuridica, pj.NitPersonaJuridica, pj.PersonaJuridica, pj.DigitoVerificacion From PersonaJuridica_TPP pj";
                        comLocal.CommandText += " Where pj.CodPersonaJuridica=" + Motor.CrearParam(comLocal, "PersonaJuridica");
                        Motor.ValorParam(comLocal, "PersonaJuridica", this.ResultadoParametro(10));
                        
                        using (IDataReader drLocal = comLocal.ExecuteReader())
                        {
                            while (drLocal.Read() == true)
                            {
                                // Company id for the 10-digit header fields is the NIT followed
                                // directly by the check digit; for example, 900123456 and 7 give
                                // 9001234567. Formats 2, 7, 8, 9, 10 and 11 use the NIT without
                                // the check digit.
                                sNitEmpresa = drLocal.GetValue(1).ToString() + drLocal.GetValue(3).ToString();
                                // Cleared for each row, so a further company row cannot carry text
                                // over from the previous one.
                                oLinea.Clear();
                                // Formats 1 and 5. The six-pipe and twelve-pipe runs have the same
                                // widths as the count and total passed to SobreEscribir slots 1
                                // and 2 after the detail loop.
                                if (iFormato == 1 || iFormato == 5)
                                {
                                    oLinea.Append("1");
                                    oLinea.Append(Funcion.LPad(sNitEmpresa, 10, '0'));
                                    oLinea.Append(Funcion.RPad(drLocal.GetValue(2).ToString(), 16, ' '));
                                    oLinea.Append("225");
                                    oLinea.Append(Funcion.LPad(" ", 10, ' '));
                                    oLinea.Append(dtFechaEnvio.ToString("yyMMdd"));
                                    oLinea.Append("A");
                                    oLinea.Append(dtFechaAplicacion.ToString("yyMMdd"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));
                                    oLinea.Append(Funcion.LPad("0", 12, '0'));
                                    oLinea.Append(Funcion.LPad("|", 12, '|'));
                                    // Company account number from CuentaEmpresa item 1,
                                    // left-padded with zeros to 11.
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 11, '0'));
                                    // Account type from CuentaEmpresa item 2, mapped in
                                    // search/result pairs: A or 1 becomes S, and C or 2 becomes D.
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "S", "C", "D", "1", "S", "2", "D"));
                                }
                                // Formats 2 and 7 use a 15-digit NIT, eight-digit dates, a 17-pipe
                                // run matching the 17-digit total written later, and 149 blanks of
                                // filler.
                                if (iFormato == 2 || iFormato == 7)
                                {
                                    oLinea.Append("1");
                                    oLinea.Append(Funcion.LPad(drLocal.GetValue(1).ToString(), 15, '0'));
                                    oLinea.Append("I");
                                    oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                    oLinea.Append("225");
                                    oLinea.Append(Funcion.LPad(" ", 10, ' '));
                                    oLinea.Append(dtFechaEnvio.ToString("yyyyMMdd"));
                                    oLinea.Append("AA");
                                    oLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));
                                    oLinea.Append(Funcion.LPad("0", 17, '0'));
                                    oLinea.Append(Funcion.LPad("|", 17, '|'));
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 11, '0'));
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "S", "C", "D"));
                                    oLinea.Append(Funcion.LPad(" ", 149, ' '));
                                }
                                // Format 3 has its own layout starting with 0. The six pipes
                                // before the 0 and the 16-pipe run match the 6-digit count and
                                // 16-digit total written for this format.
                                if (iFormato == 3)
                                {
                                    oLinea.Append("0");
                                    oLinea.Append("01");
                                    oLinea.Append("NOE");
                                    oLinea.Append("0001");
                                    oLinea.Append(Funcion.LPad(" ", 13, ' '));
                                    oLinea.Append(Funcion.LPad(drLocal.GetValue(1).ToString(), 13, '0'));
                                    oLinea.Append("570110");
                                    oLinea.Append("0000");
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 17, '0'));
                                    // This header maps A to 2 and C to 1, unlike the letter codes
                                    // used by the other headers.
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "2", "C", "1"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|') + "0");
                                    oLinea.Append(Funcion.LPad("|", 16, '|'));
                                    oLinea.Append(Funcion.LPad(" ", 100, ' '));
                                }
                                // Differs from format 1 in the ten-character field, which holds
                                // NOMINA plus the upper-cased month name of dtPeriodo, and in the
                                // letter H after the send date.
                                if (iFormato == 4)
                                {
                                    oLinea.Append("1");
                                    oLinea.Append(Funcion.LPad(sNitEmpresa, 10, '0'));
                                    oLinea.Append(Funcion.RPad(drLocal.GetValue(2).ToString(), 16, ' '));
                                    oLinea.Append("225");
                                    oLinea.Append(Funcion.RPad("NOMINA" + dtPeriodo.ToString("MMMMM").ToUpper(), 10, ' '));
                                    oLinea.Append(dtFechaEnvio.ToString("yyMMdd"));
                                    oLinea.Append("H");
                                    oLinea.Append(dtFechaAplicacion.ToString("yyMMdd"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));
                                    oLinea.Append(Funcion.LPad("0", 12, '0'));
                                    oLinea.Append(Funcion.LPad("|", 12, '|'));
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 11, '0'));
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "S", "C", "D"));
                                }
                                // Same as format 1 except that reference three fills the
                                // ten-character field.
                                if (iFormato == 6)
                                {
                                    oLinea.Append("1");
                                    oLinea.Append(Funcion.LPad(sNitEmpresa, 10, '0'));
                                    oLinea.Append(Funcion.RPad(drLocal.GetValue(2).ToString(), 16, ' '));
                                    oLinea.Append("225");
                                    oLinea.Append(Funcion.LPad(sReferenciaTres, 10, ' '));
                                    oLinea.Append(dtFechaEnvio.ToString("yyMMdd"));
                                    oLinea.Append("A");
                                    oLinea.Append(dtFechaAplicacion.ToString("yyMMdd"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));
                                    oLinea.Append(Funcion.LPad("0", 12, '0'));
                                    oLinea.Append(Funcion.LPad("|", 12, '|'));
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 11, '0'));
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "S", "C", "D", "1", "S", "2", "D"));
                                }
                                // Same as format 6 but pads the bare NIT, without the check digit,
                                // to 10.
                                if (iFormato == 8)
                                {
                                    oLinea.Append("1");
                                    oLinea.Append(Funcion.LPad(drLocal.GetValue(1).ToString(), 10, '0'));
                                    oLinea.Append(Funcion.RPad(drLocal.GetValue(2).ToString(), 16, ' '));
                                    oLinea.Append("225");
                                    oLinea.Append(Funcion.LPad(sReferenciaTres, 10, ' '));
                                    oLinea.Append(dtFechaEnvio.ToString("yyMMdd"));
                                    oLinea.Append("A");
                                    oLinea.Append(dtFechaAplicacion.ToString("yyMMdd"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));
                                    oLinea.Append(Funcion.LPad("0", 12, '0'));
                                    oLinea.Append(Funcion.LPad("|", 12, '|'));
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 11, '0'));
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "S", "C", "D", "1", "S", "2", "D"));
                                }
                                // Follows format 2, but a 15-pipe run plus 00 replaces the 17-pipe
                                // run, matching the 15-digit total written for formats 9 and 10.
                                if (iFormato == 9 || iFormato == 10)
                                {
                                    oLinea.Append("1");
                                    oLinea.Append(Funcion.LPad(drLocal.GetValue(1).ToString(), 15, '0'));
                                    oLinea.Append("I");
                                    oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                    oLinea.Append("225");
                                    oLinea.Append(Funcion.LPad(" ", 10, ' '));
                                    oLinea.Append(dtFechaEnvio.ToString("yyyyMMdd"));
                                    oLinea.Append("AA");
                                    oLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));
                                    oLinea.Append(Funcion.LPad("0", 17, '0'));
                                    oLinea.Append(Funcion.LPad("|", 15, '|'));
                                    oLinea.Append("00");
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 11, '0'));
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "S", "C", "D"));
                                    oLinea.Append(Funcion.LPad(" ", 149, ' '));
                                }
                                // Follows format 9, with reference three in the ten-character
                                // field and "A " between the two dates.
                                if (iFormato == 11)
                                {
                                    oLinea.Append("1");
                                    oLinea.Append(Funcion.LPad(drLocal.GetValue(1).ToString(), 15, '0'));
                                    oLinea.Append("I");
                                    oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                    oLinea.Append("225");
                                    oLinea.Append(Funcion.LPad(sReferenciaTres, 10, ' '));
                                    oLinea.Append(dtFechaEnvio.ToString("yyyyMMdd"));
                                    oLinea.Append("A ");
                                    oLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));
                                    oLinea.Append(Funcion.LPad("0", 17, '0'));
                                    oLinea.Append(Funcion.LPad("|", 15, '|') + "00");
                                    oLinea.Append(Funcion.LPad(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 1, "0"), 11, '0'));
                                    oLinea.Append(Funcion.Decode(Util.CuentaEmpresa(1, (Int32)iCuentaEmpresa, 2, "A"), "A", "S", "C", "D"));
                                    oLinea.Append(Funcion.LPad(" ", 149, ' '));
                                }
                                // The builder returned by the replacement is the one that gets
                                // written.
                                if (bCterEspeciales) oLinea = prcHerramientas.ReemplazarCaracteresEspeciales(oLinea);
                                // Called for every company row, including under format 12, where
                                // no header line is written.
                                prcHerramientas.GenerarNodoGuia(drLocal);
                                // Format 12 has no header layout, so its header write is skipped;
                                // the other formats pass lTotalLineas through the call.
                                if (iFormato != 12) lTotalLineas = prcHerramientas.EscribirLinea(oLinea, true, true, lTotalLineas);
                            }
                        }
                    }


                    //#1 BODY
                    using (IDbCommand comLocal = Motor.CrearCommand(cnBD))
                    {
                        // Detail code reads columns by index: 1 is the document number, 4 to 7 are
                        // the names, 8 is the bank, 9 the account type, 10 the account number, 11
                        // and 12 the income and deduction sums, 15 the ACH code and 16
                        // CODBANCOLOMBIA.
                        comLocal.CommandText = " Select 1, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODBANCOLOMBIA ";
                        comLocal.CommandText += " From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, Banco_TH b, PersonaJuridica_TPP pj";
                        comLocal.CommandText += " Where vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion ";
                        comLocal.CommandText += "  And e.CodEmpleado=v.CodEmpleado And ev.CodEmpleado=e.CodEmpleado ";
                        comLocal.CommandText += "  And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion And b.CodBanco=lb.CodBanco";
                        // CentroCosto is compared with LIKE, so the parameter may carry SQL
                        // wildcards to match several cost centres.
                        comLocal.CommandText += "  And lb.CodNomina=" + Motor.CrearParam(comLocal, "Liquidacion") + " And vd.CodCentroCosto like " + Motor.CrearParam(comLocal, "CentroCosto");
                        comLocal.CommandText += "  And pj.CodPersonaJuridica=" + Motor.CrearParam(comLocal, "PersonaJuridica");
                        // Keeps only rows whose scheme, provenance and bank belong to the groups
                        // given by parameters 1, 2 and 4.
                        comLocal.CommandText += "  And Exists( ";
                        comLocal.CommandText += "  Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg ";
                        comLocal.CommandText += "  Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco ";
                        comLocal.CommandText += "  And eg.CodEsquemaGrupo=" + Motor.CrearParam(comLocal, "Esquemas");
                        comLocal.CommandText += "  And gp.CodGrupoProcedencia=" + Motor.CrearParam(comLocal, "Procedencias");
                        comLocal.CommandText += "  And bg.CodBancoGrupo=" + Motor.CrearParam(comLocal, "BancoGrupo");
                        // Grouping by employee, bank account and company sums income and
                        // deductions per employee account, so an employee with two accounts yields
                        // two rows.
                        comLocal.CommandText += " ) Group by e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODBANCOLOMBIA";

                        Motor.ValorParam(comLocal, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(comLocal, "Esquemas", this.ResultadoParametro(1));
                        Motor.ValorParam(comLocal, "Procedencias", this.ResultadoParametro(2));
                        Motor.ValorParam(comLocal, "CentroCosto", this.ResultadoParametro(3));
                        Motor.ValorParam(comLocal, "BancoGrupo", this.ResultadoParametro(4));
                        Motor.ValorParam(comLocal, "PersonaJuridica", this.ResultadoParametro(10));

                        // IDbCommand timeouts are in seconds; this allows a long run of the
                        // grouped query.
                        comLocal.CommandTimeout = 1000;

                        using (IDataReader dr = comLocal.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Short name is first surname plus first given name; the four-part
                                // sBeneficiario is used only by format 11.
                                sNombre = dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(6).ToString().Trim();
                                String sBeneficiario = dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim() + " " + dr.GetValue(6).ToString().Trim() + " " + dr.GetValue(7).ToString().Trim();
                                // Column 8, with "0" as the Nvl fallback, must parse as a decimal
                                // or the run fails.
                                cCodBancoBancolombia = decimal.Parse(((object)Funcion.Nvl(dr, 8, (object)"0")).ToString());
                                // Account type from column 9, with "0" as the Nvl fallback; it
                                // drives the Decode of the account-type field.
                                sCodBancoDocumento = ((object)Funcion.Nvl(dr, 9, (object)"0")).ToString();
                                sNumCuenta = ((object)Funcion.Nvl(dr, 10, (object)"0")).ToString();
                                // Taken from column 16, CODBANCOLOMBIA; only format 8 reads it.
                                sDocumento = ((object)Funcion.Nvl(dr, 16, (object)"0")).ToString();

                                cTotalRegistros += decimal.One;
                                // Progress is reported on the first row and on every 500th row,
                                // for example rows 1, 500 and 1000.
                                if (cTotalRegistros == 1 || cTotalRegistros % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + cTotalRegistros);
                                // Net value is the income sum minus the deduction sum; both
                                // columns must convert to decimal text.
                                cValor = decimal.Parse(dr.GetValue(11).ToString()) - decimal.Parse(dr.GetValue(12).ToString());
                                // Decimals are dropped toward zero: 1300.55 becomes 1300, and
                                // -50.9 becomes -50.
                                cValor = decimal.Truncate(cValor);
                                cValorTotal += cValor;

                                //#2 BODY        
                                oLinea.Clear();
                                // Only positive net values produce a line. ToInt32 throws
                                // OverflowException for values beyond Int32 range, and the catch
                                // turns that into an Error state.
                                if (decimal.ToInt32(cValor) > 0)
                                {
                                    // Format 1 pads the document to 15 with zeros, the short name
                                    // to 18, and uses the fixed nine-digit code 005600078.
                                    if (iFormato == 1)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));
                                        oLinea.Append(Funcion.RPad(sNombre, 18, ' '));
                                        oLinea.Append("005600078");
                                        oLinea.Append(Funcion.LPad(sNumCuenta, 17, '0'));
                                        oLinea.Append("S");
                                        // Account-type pairs: A or 1 give 37, C or 2 give 27, and
                                        // any other value gives 00.
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        // Whole units zero-padded to ten, with no implied
                                        // decimals: 1300 becomes 0000001300.
                                        oLinea.Append(Funcion.LPad(cValor.ToString(), 10, '0'));
                                        oLinea.Append(Funcion.LPad(sReferenciaUnoPago, 9, ' '));
                                        oLinea.Append(Funcion.LPad(sReferenciaDos, 12, ' '));
                                        oLinea.Append(" ");
                                    }
                                    // Formats 2, 9 and 10 share one long layout; here the document
                                    // and account are right-padded with spaces instead of zeros.
                                    if (iFormato == 2 || iFormato == 9 || iFormato == 10)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 15, ' '));
                                        oLinea.Append(Funcion.RPad(sNombre, 30, ' '));
                                        // Format 10 puts the zero-padded column 16 code where the
                                        // others use the fixed 005600078.
                                        if (iFormato == 10) oLinea.Append(Funcion.LPad(dr.GetValue(16).ToString(), 9, '0')); else oLinea.Append("005600078");
                                        oLinea.Append(Funcion.RPad(sNumCuenta, 17, ' '));
                                        oLinea.Append("S");
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        // Appending 00 adds two implied decimal places: 1300
                                        // becomes 130000, then 00000000000130000 after padding to
                                        // 17.
                                        oLinea.Append(Funcion.LPad(cValor.ToString() + "00", 17, '0'));
                                        oLinea.Append("00000000");
                                        oLinea.Append(Funcion.LPad(" ", 21, ' '));
                                        oLinea.Append(" ");
                                        oLinea.Append("00000");
                                        oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 80, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 27, ' '));
                                    }
                                    // Format 3 detail uses the ACH code from column 15 and a
                                    // 17-digit value with two implied decimals.
                                    if (iFormato == 3)
                                    {
                                        oLinea.Append("1");
                                        oLinea.Append(Funcion.LPad(((object)Funcion.Nvl(dr, 15, (object)0)).ToString(), 6, '0'));//ACH
                                        oLinea.Append("0000");
                                        oLinea.Append("005600078");
                                        oLinea.Append(Funcion.LPad(sNumCuenta, 17, '0'));
                                        // Maps A or 1 to 2 and C or 2 to 1; any other account type
                                        // is passed through unchanged.
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "2", "1", "2", "C", "1", "2", "1", sCodBancoDocumento));
                                        oLinea.Append(Funcion.LPad(cValor.ToString() + "00", 17, '0'));
                                    }
                                    // Like format 1, but reference one is right-padded and the
                                    // twelve-character reference field is blank.
                                    if (iFormato == 4)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));
                                        oLinea.Append(Funcion.RPad(sNombre, 18, ' '));
                                        oLinea.Append("005600078");
                                        oLinea.Append(Funcion.LPad(sNumCuenta, 17, '0'));
                                        oLinea.Append("S");
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        oLinea.Append(Funcion.LPad(cValor.ToString(), 10, '0'));
                                        oLinea.Append(Funcion.RPad(sReferenciaUnoPago, 9, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 12, ' '));
                                        oLinea.Append(" ");

                                    }
                                    // Like format 1, but the nine-digit field holds column 16
                                    // instead of 005600078.
                                    if (iFormato == 5 || iFormato == 6)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));
                                        oLinea.Append(Funcion.RPad(sNombre, 18, ' '));
                                        oLinea.Append(Funcion.LPad(dr.GetValue(16).ToString(), 9, '0'));
                                        oLinea.Append(Funcion.LPad(sNumCuenta, 17, '0'));
                                        oLinea.Append("S");
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        oLinea.Append(Funcion.LPad(cValor.ToString(), 10, '0'));
                                        oLinea.Append(Funcion.LPad(sReferenciaUnoPago, 9, ' '));
                                        oLinea.Append(Funcion.LPad(sReferenciaDos, 12, ' '));
                                        oLinea.Append(" ");
                                    }
                                    // Format 7 puts a blank instead of S before the account-type
                                    // code and fixed text in the 21-character description.
                                    if (iFormato == 7)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 15, ' '));
                                        oLinea.Append(Funcion.RPad(sNombre, 30, ' '));
                                        oLinea.Append("005600078");
                                        oLinea.Append(Funcion.RPad(sNumCuenta, 17, ' '));
                                        oLinea.Append(" ");
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        oLinea.Append(Funcion.LPad(cValor.ToString() + "00", 17, '0'));
                                        oLinea.Append("00000000");
                                        oLinea.Append(Funcion.LPad("PAGO NOMINA", 21, ' '));
                                        oLinea.Append(" ");
                                        oLinea.Append(Funcion.LPad(" ", 5, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 80, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 27, ' '));
                                    }
                                    // Like format 6, but column 16 comes through sDocumento, so
                                    // the Nvl fallback "0" pads to 000000000.
                                    if (iFormato == 8)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));
                                        oLinea.Append(Funcion.RPad(sNombre, 18, ' '));
                                        oLinea.Append(Funcion.LPad(sDocumento, 9, '0'));
                                        oLinea.Append(Funcion.LPad(sNumCuenta, 17, '0'));
                                        oLinea.Append("S");
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        oLinea.Append(Funcion.LPad(cValor.ToString(), 10, '0'));
                                        oLinea.Append(Funcion.RPad(sReferenciaUnoPago, 9, ' '));
                                        oLinea.Append(Funcion.RPad(sReferenciaDos, 12, ' '));
                                        oLinea.Append(" ");
                                    }
                                    // Format 11 uses the full four-part name, the application
                                    // date, and reference two in the 21-character description.
                                    if (iFormato == 11)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 15, ' '));
                                        oLinea.Append(Funcion.RPad(sBeneficiario, 30, ' '));
                                        oLinea.Append(Funcion.LPad(dr.GetValue(16).ToString(), 9, '0'));
                                        oLinea.Append(Funcion.RPad(sNumCuenta, 17, ' '));
                                        oLinea.Append(" ");
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        oLinea.Append(Funcion.LPad(cValor.ToString() + "00", 17, '0'));
                                        oLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                        oLinea.Append(Funcion.RPad(sReferenciaDos, 21, ' '));
                                        oLinea.Append(" ");
                                        oLinea.Append(Funcion.LPad("0", 5, '0'));
                                        oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 80, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 15, ' '));
                                        oLinea.Append(Funcion.LPad(" ", 27, ' '));
                                    }
                                    // Format 12 is detail-only: no header is written and no count
                                    // or total is written back.
                                    if (iFormato == 12)
                                    {
                                        oLinea.Append("6");
                                        oLinea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));
                                        oLinea.Append(Funcion.RPad(sNombre, 18, ' '));
                                        oLinea.Append(Funcion.LPad(dr.GetValue(16).ToString(), 9, '0'));
                                        // Unlike formats 1, 4, 5, 6 and 8, the account is
                                        // right-padded with spaces.
                                        oLinea.Append(Funcion.RPad(sNumCuenta, 17, ' '));
                                        // An account type of "0", which is also the Nvl fallback,
                                        // leaves the indicator blank instead of S.
                                        if (sCodBancoDocumento == "0") oLinea.Append(" "); else oLinea.Append("S");
                                        oLinea.Append(Funcion.Decode(sCodBancoDocumento, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        oLinea.Append(Funcion.LPad(cValor.ToString(), 10, '0'));
                                        oLinea.Append(Funcion.RPad(sReferenciaUnoPago, 9, ' '));
                                        oLinea.Append(Funcion.RPad(sReferenciaDos, 12, ' '));
                                        oLinea.Append(" ");
                                    }
                                    if (bCterEspeciales) oLinea = prcHerramientas.ReemplazarCaracteresEspeciales(oLinea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    // Detail writes pass 0 and ignore the return value, so
                                    // lTotalLineas is not advanced by detail lines.
                                    prcHerramientas.EscribirLinea(oLinea, true, false, 0);

                                }
                            }
                        }  //FIN READER
                    }

                      
                    // Sobre líneas
				   if (iFormato == 1 || iFormato == 4 || iFormato == 5 || iFormato == 6 || iFormato == 8)
				   {
				       // Slot 1 receives the row count and slot 2 the total, each zero-padded to
				       // the width of the matching pipe run in this format's header. Substring
				       // keeps only the leading characters if the value is longer. Example: 3 rows
				       // and a total of 1250 give 000003 and 000000001250.
				       prcHerramientas.SobreEscribir(1, cTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
				       prcHerramientas.SobreEscribir(2, cValorTotal.ToString().PadLeft(12, '0').Substring(0, 12));
				   }
				   // 17-digit total for formats 2, 7 and 11.
				   if (iFormato == 2 || iFormato == 7 || iFormato == 11)
				   {
				       prcHerramientas.SobreEscribir(1, cTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
					   prcHerramientas.SobreEscribir(2, cValorTotal.ToString().PadLeft(17, '0').Substring(0, 17));
					}
					// 15-digit total, matching the 15-pipe run in the headers of formats 9 and 10.
					if (iFormato == 9 || iFormato == 10)
					{
					   prcHerramientas.SobreEscribir(1, cTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
					   prcHerramientas.SobreEscribir(2, cValorTotal.ToString().PadLeft(15, '0').Substring(0, 15));
					}
					// 16-digit total, matching the 16-pipe run in format 3's header.
					if (iFormato == 3)
					{
					   prcHerramientas.SobreEscribir(1, cTotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
					   prcHerramientas.SobreEscribir(2, cValorTotal.ToString().PadLeft(16, '0').Substring(0, 16));
				   }

                   // Format 11's header has a 15-pipe run, and slot 2 is written again here with a
                   // 15-digit total after the 17-digit write above.
                   if (iFormato == 11)
                   {
                       prcHerramientas.SobreEscribir(2, cValorTotal.ToString().PadLeft(15, '0').Substring(0, 15));
                   }
                   // Status messages are set before each of the two final steps, so the request
                   // shows which step was reached if one fails.
                   bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                   // The file is finished before InsertarArchivoPlano stores it for the request
                   // with type TXT.
                   prcHerramientas.TerminarGeneracionArchivo();
                   bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                   prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                   // Terminado is set only after the insert returns without an exception.
                   bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and saved as the request's Error status with its full
                // text. It is not rethrown, so the caller returns normally.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open when control leaves the method.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Writes a caller-supplied message as one line of the file, using the same arguments as
        /// detail lines and without special-character replacement.
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            System.Text.StringBuilder oLinea = new System.Text.StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(oLinea, true, false, 0);
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the parameter XML, request code and the two flags
        /// that Ejecutar reads, then marks the request as started.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // These field copies are what Ejecutar reads for special-character replacement and
            // file mode.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A fresh PeticionBD replaces the constructor's instance, and the request is moved to
            // Proceso with the message Iniciando....
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the iIndex-th Param under the first PeticionReporte/Params element:
        /// a DateTime for type F, read as yyyy/MM/dd, and the raw text for any other type.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal _Cod;
            Object _Valor;
            string _TipoDato;

            // The XML is loaded on every call, so each parameter read in Ejecutar parses the whole
            // document again.
            XmlDocument oXML = new XmlDocument();
            oXML.LoadXml(sParamXML);

            XmlNode oResultList = oXML.GetElementsByTagName("PeticionReporte")[0];
            // A missing PeticionReporte or Params element, or an index past the last Param, yields
            // a null node and a NullReferenceException on the next access.
            XmlNode oDocParams = oResultList.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or the call throws.
            _Cod = decimal.Parse(oDocParams.SelectSingleNode("Cod").InnerText);
            _TipoDato = oDocParams.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type F values must match yyyy/MM/dd exactly; a null provider means the current
            // culture is used.
            if (_TipoDato == "F") _Valor = DateTime.ParseExact(oDocParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else _Valor = oDocParams.SelectSingleNode("Valor").InnerText.ToString();

            return _Valor;
        }
    }
}
