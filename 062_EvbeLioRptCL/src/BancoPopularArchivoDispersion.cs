/*
 * Writes a fixed-width payroll payment text file from request parameters held in an XML string.
 * Inicializar stores that XML, the request code and two flags, and it must run before Ejecutar.
 * Ejecutar opens one connection and, for some layouts, writes header lines from the paying
 * company's bank account. It then writes one detail line per employee account with the net amount.
 * For the header layouts it afterwards writes the detail count and total through SobreEscribir.
 * Both queries read their values by position through ResultadoParametro, and the request state
 * ends as Terminado on success or as Error with the exception text on any failure.
 */
using global::EVROLIN.HG.BD;
using global::EVROLIN.HG.Comun;
using global::EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Data.SqlClient;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Genera el archivo plano de dispersion de nomina para el banco
    /// </summary>
    public class BancoPopularArchivoDispersion : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Output helper: initialised at the start of Ejecutar, receives every line through
        /// EscribirLinea, and is closed by TerminarGeneracionArchivo and InsertarArchivoPlano at
        /// the end.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Parameter XML set by Inicializar; while it is still empty, the first ResultadoParametro
        /// call fails in LoadXml and Ejecutar ends in Error.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Held as a field so the finally block in Ejecutar can still reach it after the using
        /// block ends.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Records request state changes; Inicializar replaces the instance built in the
        /// constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// Request code used for every state change and for storing the file; it stays 0 until
        /// Inicializar runs.
        /// </summary>
        private  long CodPeticion;
        /// <summary>
        /// When true, each line, header or detail, passes through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        public BancoPopularArchivoDispersion(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        /// <summary>
        /// The argument is never read; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            // Name passed to inicializarGeneracionArchivo together with NomCampPeticion below.
            const string NCampAciClaNegCia = "BancoPopularArchivoDispersion";
            // Account number and account type of the current detail row, read with a single space
            // as fallback.
            string  strCuenta="0";
            string strtipocuenta="0";
            const string NomCampPeticion = "BancoPopularDispersion";
            // Running line count returned by EscribirLinea and fed back into the next call, across
            // header and detail lines.
            long lRowsWritten = 0;
            DateTime dtFechaAplicacion;
            // Sum of the truncated net amounts of all detail rows, written as the total after the
            // detail loop.
            decimal TotalValor = 0;
            // Number of detail rows, printed as six digits at the end.
            decimal Cantidad = 0;
            // Layout selector from parameter 7: values 1, 3, 6 and 7 get header lines plus the
            // final count and total, 2, 4 and 5 get detail lines only, and any other value writes
            // one empty line per detail row.
            int TipoBanco = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Called once per run, before the first line is written.
                    prcHerramientas.inicializarGeneracionArchivo(NCampAciClaNegCia, NomCampPeticion, bArchivoBase);
              
                    // Parameters are taken by position in the XML; here 7 is the layout, 8, 9 and
                    // 10 are text values placed in fixed slots of some layouts, and 5 is the
                    // application date. A non-numeric layout makes Int32.Parse throw, and the run
                    // ends in Error.
                    TipoBanco = Int32.Parse(ResultadoParametro(7).ToString());
                    string EncValorCuenta = ResultadoParametro(8).ToString();
                    string EncComBco = ResultadoParametro(9).ToString();
                    string EncValorReferencia = ResultadoParametro(10).ToString();
                    // A parameter of type F comes back as a DateTime; it is turned into text and
                    // parsed again with the current culture.
                    dtFechaAplicacion = DateTime.Parse(ResultadoParametro(5).ToString());
                    // Only these layouts write header lines; the same test gates the count and
                    // total update after the details.
                    if (TipoBanco == 1 || TipoBanco == 3 || TipoBanco == 6 || TipoBanco == 7 )
                    {
                        using (var cmdBD = Motor.CrearCommand())
                        {

                            // Returns the company name, an account string, and the Nit column. The
                            // account string is a prefix chosen by account type ('000' for A,
                            // '110' for C and any other value, including null) joined with the
                            // engine's concatenation to the account number. Rows are limited to
                            // company 1, the legal person in parameter 6 and the debit bank in
                            // parameter 4. Each returned row writes one header line, so no match
                            // means no header.
                            cmdBD.CommandText = " Select  Emp.PersonaJuridica as Empresa, (case bem.tipocuenta when 'C' then '110' when 'A' then '000'  else '110' end " + Motor.Sql.Concat() + " bem.cuenta) as CuentaE3, Emp.NitPersonaJuridica as Nit " +
                                                          "  From  PersonaJuridica_TPP Emp, BancosEmpresa_TCL BEm " +
                                                          " Where BEm.CodEmpresa=1 and emp.codpersonajuridica=" + Motor.CrearParam(cmdBD, "PersonaJuridica") +
                                                          "   And BEm.CodBanco =" + Motor.CrearParam(cmdBD, "BancoDebito");

                            // Values are bound to the names given to CrearParam in the SQL text
                            // above.
                            Motor.ValorParam(cmdBD, "BancoDebito", ResultadoParametro(4));
                            Motor.ValorParam(cmdBD, "PersonaJuridica", ResultadoParametro(6));
                            cmdBD.Connection = cnBD;
                            using (var drBD = cmdBD.ExecuteReader())
                            {
                                while (drBD.Read())
                                {
                                    // The four header layouts are the same except for the
                                    // ten-character alias slot: blank for 1, right-aligned NOMINA
                                    // for 3, and parameter 8 for 6 and 7.
                                    StringBuilder sbLinea = new StringBuilder();
                                    //Debito
                                    if (TipoBanco == 1)
                                    {
                                        // After the record type and the yyyyMMdd application date,
                                        // columns 0, 1 and 2 take fixed widths of 16, 12 and 10.
                                        sbLinea.Append("01");
                                        sbLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 16, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(1)).ToString(), 12, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(2)).ToString(), 10, ' '));
                                        // PadLeft on a one-character string repeats the pad
                                        // character, so this gives six pipes, and the next line
                                        // gives a 0 followed by seventeen pipes, eighteen
                                        // characters in all.
                                        sbLinea.Append("|".PadLeft(6, '|'));       // Correo destino
                                        sbLinea.Append(("0" + "|".PadLeft(17, '|'))); // Monto factura
                                        sbLinea.Append(" ".PadLeft(12,' '));
                                        sbLinea.Append(" ".PadLeft(10, ' ')); // Alias
                                        sbLinea.Append(" ".PadLeft(71, ' '));
                                        sbLinea.Append("V ");                                    
                                        sbLinea.Append(" ".PadLeft(40, ' '));
                                    }
                                    if (TipoBanco == 3)
                                    {
                                        sbLinea.Append("01");
                                        sbLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 16, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(1)).ToString(), 12, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(2)).ToString(), 10, ' '));
                                        sbLinea.Append("|".PadLeft(6, '|'));       // Correo destino
                                        sbLinea.Append(("0" + "|".PadLeft(17, '|'))); // Monto factura
                                        sbLinea.Append(" ".PadLeft(12, ' '));
                                        // PadLeft right-aligns the word, giving four spaces and
                                        // then NOMINA in ten characters; the type 3 detail uses
                                        // PadRight and left-aligns it instead.
                                        sbLinea.Append(("NOMINA").PadLeft(10, ' ')); // Alias
                                        sbLinea.Append(" ".PadLeft(71, ' '));
                                        sbLinea.Append("V ");                              
                                        sbLinea.Append(" ".PadLeft(40, ' '));
                                    }
                                    if (TipoBanco == 6)
                                    {
                                        sbLinea.Append("01");
                                        sbLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 16, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(1)).ToString(), 12, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(2)).ToString(), 10, ' '));
                                        sbLinea.Append("|".PadLeft(6, '|'));       // Correo destino
                                        sbLinea.Append(("0" + "|".PadLeft(17, '|'))); // Monto factura
                                        sbLinea.Append(" ".PadLeft(12, ' '));
                                        // Parameter 8 fills the alias slot for layouts 6 and 7.
                                        sbLinea.Append(Funcion.RPad(EncValorCuenta, 10, ' ')); // Alias
                                        sbLinea.Append(" ".PadLeft(71, ' '));
                                        sbLinea.Append("V ");
                                        sbLinea.Append(" ".PadLeft(40, ' '));
                                    }

                                    if (TipoBanco == 7)
                                    {
                                        //Encabezado Debito
                                        sbLinea.Append("01");
                                        sbLinea.Append(dtFechaAplicacion.ToString("yyyyMMdd"));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 16, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(1)).ToString(), 12, ' '));
                                        sbLinea.Append(Funcion.RPad((drBD.GetValue(2)).ToString(), 10, ' '));
                                        sbLinea.Append("|".PadLeft(6, '|'));       // Correo destino
                                        sbLinea.Append(("0" + "|".PadLeft(17, '|'))); // Monto factura
                                        sbLinea.Append(" ".PadLeft(12, ' '));
                                        sbLinea.Append(Funcion.RPad(EncValorCuenta, 10, ' ')); // Alias
                                        sbLinea.Append(" ".PadLeft(71, ' '));
                                        sbLinea.Append("V ");
                                        sbLinea.Append(" ".PadLeft(40, ' '));
                                    }

                                    // The replacement returns a builder, which takes the place of
                                    // the one just built.
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                    // Each written line is preceded by GenerarNodoGuia with its
                                    // source row, in both loops.
                                    prcHerramientas.GenerarNodoGuia(drBD);
                                    // Header lines pass true as the third EscribirLinea argument;
                                    // detail lines pass false.
                                    lRowsWritten = prcHerramientas.EscribirLinea(sbLinea, true, true, lRowsWritten);
                                }
                            }
                        }
                    }
                
                    using (var cmdBD = Motor.CrearCommand())
                    {
                        // Sums income and deductions for the payroll in parameter 0, limited by
                        // the BancoGrupo, Esquemas and Procedencias parameters (1, 2, 3), by the
                        // legal person (6), and by a cost centre compared with LIKE against
                        // parameter 11, so that value may hold a pattern. The grouping includes
                        // account type and number, so an employee paid into two accounts gets two
                        // detail lines.
                        cmdBD.CommandText =
                        " Select Emp.NumDocumento As Documento, Sum(SIE.SumaIngresos), Sum(SIE.SumaEgresos), Emp.Apellido1, Emp.Apellido2, " +
                        "        Emp.Nombre1, Emp.Nombre2, Ban.CodACH as BancoDestino, LBa.TipoCuenta as TipoCuentaE2, LBa.NumCuenta as NumCuentaE2 , e.nitpersonajuridica , e.personajuridica" +
                        "   From Empleado_TPP Emp, LiquidacionBase_TCL LBa,  SumaIngresosEgresos_VICL SIE, " +
                        "        EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD, " +
                        "        BancoGrupoDet_TCL BGD, Banco_TH Ban, personajuridica_TPP e , VinculacionDet_TPP vd" +
                        "  Where LBa.CodNomina = SIE.CodNomina And LBa.NumVinculacion = SIE.NumVinculacion " +
                        " And EGD.CodEsquema = SIE.CodEsquema And GPD.CodProcedencia = SIE.CodProcedencia " +
                        " And Emp.CodEmpleado = SIE.CodEmpleado " +
                        " And LBa.CodBanco = BGD.CodBanco And Ban.CodBanco = LBa.CodBanco " +
                        " And vd.NumVinculacion = LBa.NumVinculacion And vd.VinculacionDet = LBa.VinculacionDet " +
                        "  And BGD.CodBancoGrupo =" + Motor.CrearParam(cmdBD, "BancoGrupo") +
                        "   And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmdBD, "Esquemas") +
                        "  And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmdBD, "Procedencias") +
                        "   And SIE.CodNomina =" + Motor.CrearParam(cmdBD, "Liquidacion") +
                        " and e.codpersonajuridica=" + Motor.CrearParam(cmdBD, "PersonaJuridica") +
                        "   And vd.CodCentroCosto like " + Motor.CrearParam(cmdBD, "CentroCosto") +
                        " Group by LBa.TipoCuenta, LBa.NumCuenta, Emp.NumDocumento, Emp.Apellido1, Emp.Apellido2, Emp.Nombre1," +
                        " Emp.Nombre2, Ban.CodACH , e.nitpersonajuridica , e.personajuridica";

                        Motor.ValorParam(cmdBD, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdBD, "BancoGrupo", ResultadoParametro(1));
                        Motor.ValorParam(cmdBD, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmdBD, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmdBD, "PersonaJuridica", ResultadoParametro(6));
                        Motor.ValorParam(cmdBD, "CentroCosto", ResultadoParametro(11));

                        cmdBD.Connection = cnBD;
                        using (var drBD = cmdBD.ExecuteReader())
                        {
                            while (drBD.Read())
                            {
                                // Counted per result row, so per employee account rather than per
                                // employee.
                                Cantidad = Cantidad + 1;
                                // Columns 9 and 8 hold the account number and the account type.
                                strCuenta = ((object)Funcion.Nvl(drBD, 9, " ")).ToString();
                                strtipocuenta = ((object)Funcion.Nvl(drBD, 8, " ")).ToString();
                                decimal valor;
                                // The net amount is income minus deductions. A null sum turns into
                                // empty text, so decimal.Parse throws and the run ends in Error.
                                // Truncate then drops the fraction: 1234.56 - 34.00 = 1200.56
                                // becomes 1200, and the total adds the truncated value.
                                valor = decimal.Parse(drBD.GetValue(1).ToString()) - decimal.Parse(drBD.GetValue(2).ToString());
                                valor = decimal.Truncate(valor);
                                TotalValor = TotalValor + valor;

                                string PrNombre;
                                string PrSNombre;
                                // Surnames and given names are each joined with one space and
                                // trimmed, so a missing second part leaves no stray space. The two
                                // groups are then joined with a space into the 22-wide name field.
                                PrNombre = drBD.GetValue(3).ToString().Trim() + " " + drBD.GetValue(4).ToString().Trim();
                                PrNombre = PrNombre.Trim();
                                PrSNombre = drBD.GetValue(5).ToString().Trim() + " " + drBD.GetValue(6).ToString().Trim();
                                PrSNombre = PrSNombre.Trim();
                                //Detalle
                                StringBuilder sbLinea = new StringBuilder();

                                // Every detail layout repeats the same core: document in 15,
                                // amount in 18, name in 22, then 00001 plus the ACH code padded to
                                // 4. After those come the Funcion.Decode result for the account
                                // type and the account in 17. A change to this core must be made
                                // in each branch.
                                if (TipoBanco == 1)
                                {
                                    sbLinea.Append("02");
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 15, ' '));
                                    // Two zeros are appended to the integer amount, so 1200 is
                                    // written as 120000 before padding to 18 with zeros.
                                    sbLinea.Append(Funcion.LPad(valor.ToString()+"00", 18, '0'));
                                    sbLinea.Append(Funcion.RPad(PrNombre + " " + PrSNombre, 22, ' '));
                                    sbLinea.Append("00001" + Funcion.LPad(((object)Funcion.Nvl(drBD, 7, "0")).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Decode(strtipocuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32"));
                                    sbLinea.Append(Funcion.RPad(strCuenta, 17, ' '));
                                    sbLinea.Append(Funcion.LPad(" ", 80, ' '));
                                    sbLinea.Append("V ");                                                              
                                    sbLinea.Append(" ".PadLeft(40, ' '));
                                }
                                // Layout 2 has no 02 record type and ends after the V with no
                                // trailing 40 spaces.
                                if (TipoBanco == 2)
                                {
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(valor.ToString()+"00", 18, '0'));
                                    sbLinea.Append(Funcion.RPad(PrNombre + " " + PrSNombre, 22, ' '));
                                    sbLinea.Append("00001" + Funcion.LPad(((object)Funcion.Nvl(drBD, 7, "0")).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Decode(strtipocuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32"));
                                    sbLinea.Append(Funcion.RPad(strCuenta, 17, ' '));
                                    sbLinea.Append(Funcion.LPad(" ", 80, ' '));
                                    sbLinea.Append("V ");
                                }
                                // After the account, layout 3 adds the Nit (15), the company name
                                // (22), NOMINA left-aligned in 10, and thirty zeros plus three
                                // spaces. That is 15 + 22 + 10 + 33 = 80 characters, the width the
                                // blank tail takes in layouts 1, 2, 4 and 5.
                                if (TipoBanco == 3)
                                {
                                    sbLinea.Append("02");
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(valor.ToString() + "00", 18, '0'));
                                    sbLinea.Append(Funcion.RPad(PrNombre + " " + PrSNombre, 22, ' '));
                                    sbLinea.Append("00001" + Funcion.LPad(((object)Funcion.Nvl(drBD, 7, "0")).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Decode(strtipocuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32"));
                                    sbLinea.Append(Funcion.RPad(strCuenta, 17, ' '));
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(10)).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(11)).ToString(), 22, ' '));
                                    sbLinea.Append(("NOMINA").PadRight(10, ' '));
                                    sbLinea.Append("0".PadLeft(30, '0') + "   ");
                                    sbLinea.Append("V ");
                                    sbLinea.Append(" ".PadLeft(40, ' '));
                                }
                                if (TipoBanco == 4)
                                {
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 15, ' '));
                                    // Layout 4 pads the amount with spaces instead of zeros.
                                    sbLinea.Append(Funcion.LPad((valor.ToString() + "00").ToString(), 18, ' '));
                                    sbLinea.Append(Funcion.RPad(PrNombre + " " + PrSNombre, 22, ' '));
                                    sbLinea.Append("00001" + Funcion.LPad(((object)Funcion.Nvl(drBD, 7, "0")).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Decode(strtipocuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32"));
                                    sbLinea.Append(Funcion.RPad(strCuenta, 17, ' '));
                                    sbLinea.Append(Funcion.LPad(" ", 80, ' '));
                                    sbLinea.Append("V ");
                                }
                                if (TipoBanco == 5)
                                {
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(valor.ToString() + "00", 18, '0'));
                                    sbLinea.Append(Funcion.RPad(PrNombre + " " + PrSNombre, 22, ' '));
                                    sbLinea.Append("00001" + Funcion.LPad(((object)Funcion.Nvl(drBD, 7, "0")).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Decode(strtipocuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32"));
                                    sbLinea.Append(Funcion.RPad(strCuenta, 17, ' '));
                                    sbLinea.Append(Funcion.LPad(" ", 80, ' '));
                                    // Layout 5 ends in V with no trailing space and no 40 spaces.
                                    sbLinea.Append("V");
                                }
                                if (TipoBanco == 6)
                                {
                                    sbLinea.Append("02");
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(valor.ToString() + "00", 18, '0'));
                                    sbLinea.Append(Funcion.RPad(PrNombre + " " + PrSNombre, 22, ' '));
                                    sbLinea.Append("00001" + Funcion.LPad(((object)Funcion.Nvl(drBD, 7, "0")).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Decode(strtipocuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32"));
                                    sbLinea.Append(Funcion.RPad(strCuenta, 17, ' '));
                                    // Layout 6 puts parameter 9 in the 80-character slot.
                                    sbLinea.Append(Funcion.RPad(EncComBco, 80, ' '));
                                    sbLinea.Append("V ");
                                    sbLinea.Append(" ".PadLeft(40, ' '));
                                }
                                if (TipoBanco == 7)
                                {
                                    sbLinea.Append("02");
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(0)).ToString(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(valor.ToString() + "00", 18, '0'));
                                    sbLinea.Append(Funcion.RPad(PrNombre + " " + PrSNombre, 22, ' '));
                                    sbLinea.Append("00001" + Funcion.LPad(((object)Funcion.Nvl(drBD, 7, "0")).ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.Decode(strtipocuenta, "A", "32", "1", "32", "C", "22", "2", "22", "32"));
                                    sbLinea.Append(Funcion.RPad(strCuenta, 17, ' '));
                                    // Layout 7 fills the 80-character slot as Nit in 15, two
                                    // spaces, parameter 10 in 10 and parameter 9 in 53.
                                    sbLinea.Append(Funcion.RPad((drBD.GetValue(10)).ToString(), 15, ' '));
                                    sbLinea.Append("  ");
                                    sbLinea.Append(Funcion.RPad(EncValorReferencia, 10, ' '));
                                    sbLinea.Append(Funcion.RPad(EncComBco, 53, ' '));
                                    sbLinea.Append("V ");
                                    sbLinea.Append(" ".PadLeft(40, ' '));
                                }
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.GenerarNodoGuia(drBD);
                                // lRowsWritten keeps counting on from the header lines.
                                lRowsWritten = prcHerramientas.EscribirLinea(sbLinea, true,false, lRowsWritten);
                            }
                        }
                    }
                    // The count and total are known only once the detail loop ends, so they are
                    // written afterwards through SobreEscribir, and only for the header layouts.
                    if (TipoBanco == 1 || TipoBanco == 3 || TipoBanco == 6 || TipoBanco == 7)
                    {
                        // Count as six digits: 42 becomes 000042, while a seven-digit count keeps
                        // only its first six digits.
                        prcHerramientas.SobreEscribir(1, Cantidad.ToString().PadLeft(6, '0').Substring(0, 6));
                        // The total is padded to 15, then two zeros are added: 1200 gives
                        // 000000000001200 followed by 00.
                        prcHerramientas.SobreEscribir(2, TotalValor.ToString().PadLeft(15, '0').Substring(0, 15)+"00");
                    }

                    // Reached only after both loops; on any exception these three steps are
                    // skipped and the request is set to Error instead.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() stores the full exception text, stack trace included, as the state
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open; on the normal path the using block
                // has already closed it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();

            }
        }
        /// <summary>
        /// Must run before Ejecutar: it stores the parameter XML, request code and flags, recreates
        /// the request helper, and sets the state to Proceso.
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
        /// Lee el XML y retorna el resultado de la consulta a realizar
        /// </summary>
        /// <param name="iIndex">Parametro a Leer</param>
        /// <returns></returns>
        private Object ResultadoParametro(int iIndex)
        {
            decimal sCod;
            Object sValor;
            String sTipoDato;

            // The XML is parsed again on every call, up to thirteen times per run here.
            XmlDocument MiXML = new XmlDocument();
            MiXML.LoadXml(sParamXML);
            // Uses the first PeticionReporte element and picks a Param child by position, so
            // element order in the XML defines each parameter's meaning. An index past the end
            // yields null and a NullReferenceException on the next line.
            XmlNode PeticionReporte = MiXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode NodoParametro = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or the call throws, even though the returned value does
            // not depend on it.
            sCod = decimal.Parse(NodoParametro.SelectSingleNode("Cod").InnerText);
            sTipoDato = NodoParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F values are dates in yyyy/MM/dd and come back as DateTime; every other type
            // comes back as the raw text.
            if (sTipoDato == "F") sValor = DateTime.ParseExact(NodoParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else sValor = NodoParametro.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }

    }
}
