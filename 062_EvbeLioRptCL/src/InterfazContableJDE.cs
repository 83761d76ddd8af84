/*
 * Turns the amounts of one liquidation into a fixed-width accounting text file, with one line per
 * grouped account total, and records progress and outcome against a request. The caller first
 * calls Inicializar, which stores the request code, the parameter XML and two flags in fields.
 * Ejecutar then opens one connection and runs five queries in a fixed order: incomes, deductions
 * in two passes, contributions and provisions. Each query uses the same liquidation, cost-center
 * pattern, scheme group and origin group, all read by position from that XML. Every row is
 * formatted with the same column layout and handed to HerramientasReportes, which builds the file;
 * a single counter runs across all sections and numbers the lines. After the second deductions
 * pass, a balancing line is written when the truncated net of the first three passes is not zero,
 * and the finished file is then stored with the request.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Informes Liquidacion.
    /// </summary>
    public class InterfazContableJDE : EVROLIN.HG.BD.BaseBD, IArchivosPLanos
    {
        #region Variables y Constructor
        
        /// <summary>
        /// Parameter XML saved by Inicializar. ResultadoParametro parses it again on every call, so
        /// Inicializar must run before Ejecutar for any query parameter or text column to be read.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Builds the output file. inicializarGeneracionArchivo starts it, each row is added
        /// through EscribirLinea, TerminarGeneracionArchivo ends it and InsertarArchivoPlano stores
        /// it, in that order.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach it
        /// and close it if it is open.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Writes state and progress messages for the request. Inicializar replaces the instance
        /// created in the constructor.
        /// </summary>
        PeticionBD bdPeticion;

        /// <summary>
        /// Provides RPad, LPad, Substr and Nvl, which build the fixed-width columns of every line.
        /// </summary>
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request whose state every CambiarEstado call updates. It is set only in Inicializar, so
        /// it stays 0 until that method runs.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every detail line passes through ReemplazarCaracteresEspeciales before it is
        /// written. The balancing line is written without that step.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// The same value is passed to inicializarGeneracionArchivo at the start and to
        /// InsertarArchivoPlano at the end, so it governs both creating and storing the file.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// SQL fragments that test bits of CuentasContables_TCL.Opciones. Each section reassigns
        /// the ones it uses before building its query, and only the Oracle and SqlServer engine
        /// types assign them.
        /// </summary>
        string sBitAnd1;
        string sBitAnd2;
        string sBitAnd3;

        /// <summary>
        /// Creates the helpers from the engine passed to the base class. No connection is opened
        /// here; that happens in Ejecutar.
        /// </summary>
        public InterfazContableJDE(Motor MotorBD): base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion


        #region Eventos y Propiedades de la clase

        /// <summary>
        /// Ejecutar.
        /// </summary>
        /// <param name="o">Objeto.</param>
        public void Ejecutar(object o)
        {
            // The argument is ignored; this overload only forwards to the parameterless Ejecutar.
            Ejecutar();
        }

        #endregion

        #region Metodos Publicos de la Clase
        
        
        /// <summary>
        /// Ejecutar.
        /// </summary>
        public void Ejecutar()
        {
            // Name of the section being processed. It is appended to the error message so a
            // failure shows which query or loop was running.
            string sModCalculando = "";

            try
            {
                #region Variables

                string sArchivo = "InterfazContableJDE";
                string sTipo = "InterfazContableJDE";
                string sCentroCosto;
                string sCta_BalCia;

                // Row counter shared by all five sections and never reset, so lines are numbered
                // continuously across the whole file. It drives the progress messages and fills
                // the 4-character document number column. For example, 3 income rows followed by 2
                // deduction rows get numbers 1 to 5.
                decimal d = 0;
                // Running sum of the exact income values, used only for the balancing line.
                decimal da = 0;
                // Running sum of first-pass deduction values, which the query has already negated.
                decimal dp = 0;
                // Running sum of second-pass deduction values. After that loop the same variable
                // is reused to hold the balancing amount.
                decimal dpn = 0;

                // One builder is reused for every line; each row clears it before appending its
                // columns.
                StringBuilder lineaSalida = new StringBuilder();

                string sAux = "";

                #endregion
                
                // One connection serves all five commands. Each command and its reader are
                // disposed before the next command is created, so only one reader is open at a
                // time.
                using (cnBD = Motor.CrearConnection())
                {
                    // The file is started right after opening the connection, before the first
                    // EscribirLinea call in the incomes loop. The archive flag set by Inicializar
                    // goes along with it.
                    cnBD.Open();

                    
                    //Inicializacion de Herramientas.
                    prcHerramientas.inicializarGeneracionArchivo(sArchivo, sTipo, bArchivoBase);

                    // Incomes section: concept type 'I', with amounts booked on the debit account
                    // and the account required to exist in CUENTASCONTABLES_TCL.
                    using (IDbCommand cmdIngresos = Motor.CrearCommand(cnBD))
                    {
                        sModCalculando = ". Seccion Ingresos";


                        #region Busca Ingresos

                        //Se modifico la ultima parte de la consulta, para que mostrara las cuentas de
                        //acuerdo al tercero 
                        if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle)
                        {
                            // Oracle form built through Motor.Sql.BitAnd. The first fragment keeps
                            // accounts with neither bit 4 nor bit 16 set, or with no options at
                            // all. Bit 4 selects the branch that drops the cost center, and bit 16
                            // the branch that adds a third party. For example, Opciones 20 has
                            // both bits set, so it fails the first test and its amounts appear in
                            // both the second and the third branch.
                            sBitAnd1 = " AND (((" + Motor.Sql.BitAnd("cc.Opciones", 4) + " <> 4) ";
                            sBitAnd1 += " AND (" + Motor.Sql.BitAnd("cc.Opciones", 16) +
                                " <> 16)) OR cc.Opciones IS null)";
                            sBitAnd2 = " AND " + Motor.Sql.BitAnd("cc.Opciones", 4) + " = 4";
                            sBitAnd3 = " AND " + Motor.Sql.BitAnd("cc.Opciones", 16) + " = 16";
                        }
                        // The same three tests written with the SQL Server & operator, converting
                        // Opciones to int so the bitwise operator can be applied. Because AND
                        // binds tighter than OR, the first fragment means: both bits clear, or no
                        // options.
                        if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
                        {
                            sBitAnd1 = " AND (((convert(int, cc.Opciones) & 4) <> 4)";
                            sBitAnd1 += " AND ((convert(int, cc.Opciones) & 16) <> 16) OR cc.Opciones IS null)";
                            sBitAnd2 = " AND (convert(int, cc.Opciones) & 4) = 4";
                            sBitAnd3 = " AND (convert(int, cc.Opciones) & 16) = 16";
                        }

                        // Three UNION branches share one column shape: center, account, value,
                        // third party. 'RI' concepts are negated inside SUM. The branch without
                        // center returns '' (null on Oracle), and the row loop tests for both.
                        // UNION also merges identical rows coming from different branches.
                        cmdIngresos.CommandText =
                        "SELECT vd.CodCentroCosto, l.CtaDebito Cuenta, SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) Valor, '' CodTercero " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd, CUENTASCONTABLES_TCL cc " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND l.TipoConcepto IN ('I') AND l.CtaDebito IS NOT null AND l.CtaDebito = cc.CodCuenta" +
                        " AND l.CodNomina = " + Motor.CrearParam(cmdIngresos, "Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(cmdIngresos, "CentroCosto") + 
                        sBitAnd1  +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdIngresos, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(cmdIngresos, "Procedencias") + 
                        " )" +
                        " GROUP BY vd.CodCentroCosto, l.CtaDebito" +
                        " UNION " +
                    "SELECT '' CodCentroCosto, l.CtaDebito Cuenta, SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) Valor, '' CodTercero " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd, CUENTASCONTABLES_TCL cc " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND l.TipoConcepto IN ('I') AND l.CtaDebito IS NOT null AND l.CtaDebito = cc.CodCuenta" +
                        " AND l.CodNomina = " + Motor.NombreParam("Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.NombreParam("CentroCosto") + 
                        sBitAnd2 +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + 
                        " )" +
                        " GROUP BY l.CtaDebito" +
                        " UNION " +
                    "SELECT vd.CodCentroCosto, l.CtaDebito Cuenta, SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) Valor, " +
                        Motor.Sql.Owner() + "AliasNumero_FRH('INTCJING_TERCERO',l.CodConcepto) CodTercero " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd, CUENTASCONTABLES_TCL cc " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND l.TipoConcepto IN ('I') AND l.CtaDebito IS NOT null AND l.CtaDebito = cc.CodCuenta" +
                        " AND l.CodNomina = " + Motor.NombreParam("Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.NombreParam("CentroCosto") +
                        sBitAnd3 +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") +
                        " )" +
                        " GROUP BY vd.CodCentroCosto, l.CtaDebito," +
                        Motor.Sql.Owner() + "AliasNumero_FRH('INTCJING_TERCERO', l.CodConcepto)";
                        
                        // The parameters are created once, in the first UNION branch through
                        // CrearParam, and the later branches refer to them by name, so each value
                        // is set only once here. Index 0 is the liquidation code, index 1 the
                        // scheme group and index 2 the origin group.
                        Motor.ValorParam(cmdIngresos, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdIngresos, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdIngresos, "Procedencias", ResultadoParametro(2));

                        // Index 3 is compared with LIKE, so a pattern with wildcard characters can
                        // cover several cost centers at once.
                        Motor.ValorParam(cmdIngresos, "CentroCosto", ResultadoParametro(3));
                        #endregion

                        // Each row is a grouped total: by center and account, by account alone, or
                        // by center, account and third party. The value is negative when 'RI'
                        // concepts outweigh the rest.
                        using (IDataReader rdrIngresos = cmdIngresos.ExecuteReader())
                        {

                            while (rdrIngresos.Read())
                            {
                                // The counter is advanced before the line is formatted, so the
                                // first line of the file gets document number 1.
                                d++;

                                // Progress is reported on row 1 and on every 500th row (500, 1000,
                                // and so on). Since the counter is shared, the cadence continues
                                // across sections.
                                if (d == 1 || d % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                        "En Proceso Detalle - Fila: " + d.ToString());

                                // Adds the exact value read back as text. The amount column below
                                // writes only the integer part, so this sum can drift from the sum
                                // of the written amounts by up to one unit per row.
                                da += decimal.Parse(rdrIngresos.GetValue(2).ToString());

                                // Parameters 4, 5 and 6 from the XML fill the company type,
                                // company number and reference columns of every line in every
                                // section.
                                lineaSalida.Clear();

                                // Comp Type
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(4).ToString(), 10, ' '));
                                // Comp Number
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(5).ToString(), 22, ' '));
                                //Business Unit (Descripcion de la Compañia)
                                lineaSalida.Append("  ");
                                // Document Number
                                lineaSalida.Append(Funcion.LPad(d.ToString(),4,' '));
                                //Document Type
                                lineaSalida.Append(" ");
                                //Document Type
                                lineaSalida.Append("J");
                                //Document Type
                                lineaSalida.Append("JP");
                                //G/L Date
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Month.ToString(), 2, '0'));
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Day.ToString(), 2, '0'));
                                // Month and day are zero-padded to two digits, and the year column
                                // is taken from the four-digit year through Funcion.Substr. The
                                // date is read from the clock each time a line is built.
                                lineaSalida.Append(" " + Funcion.Substr(DateTime.Now.Year.ToString(), 3));
                                //Batch type
                                lineaSalida.Append(" 20");
                                //Batch number
                                lineaSalida.Append(" 00000000");
                                //Document Type
                                lineaSalida.Append("G ");
                                //Account
                                lineaSalida.Append(Funcion.RPad(!rdrIngresos.IsDBNull(0) && rdrIngresos.GetString(0) != "" ? rdrIngresos.GetString(0) + "."    + rdrIngresos.GetString(1) : rdrIngresos.GetString(1), 29, ' '));
                                //SubAccount
                                lineaSalida.Append(Funcion.RPad(Funcion.Nvl(rdrIngresos, 3, " ").ToString(), 8, ' '));
                                //Amount
                                if (!rdrIngresos.IsDBNull(3) && rdrIngresos.GetString(3) != "")
                                    lineaSalida.Append("A");
                                else
                                    lineaSalida.Append(" ");
                                // The third party in column 3, when present, becomes the
                                // sub-account and sets the flag "A". The amount is then truncated
                                // toward zero, right-aligned in 14 characters and followed by a
                                // literal "00". For example, 1234.56 is written as "1234" then
                                // "00", and -87.9 as "-87" then "00".
                                lineaSalida.Append(Funcion.LPad(decimal.Truncate(rdrIngresos.GetDecimal(2)).ToString(), 14, ' ') + "00");
                                //Reference
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(6).ToString(), 30, ' '));
                                lineaSalida.Append(' ');

                                // The replacement runs after the whole line is built and may
                                // return a different builder, which is why the result is assigned
                                // back to lineaSalida.
                                if (bCterEspeciales)
                                    lineaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(lineaSalida);


                                // Receives the reader while it is still positioned on the current
                                // row, before the line for that row is written.
                                prcHerramientas.GenerarNodoGuia(rdrIngresos);

                                // Every detail line of every section is written with the same two
                                // flags; only the balancing line uses a different overload.
                                prcHerramientas.EscribirLinea(lineaSalida, true, false);
                            }
                        }
                    }


                    //DEDUCCIONES 1
                    using (IDbCommand cmdDeducciones = Motor.CrearCommand(cnBD))
                    {
                        sModCalculando = ". Seccion Deducciones 1";

                        #region Busca Deducciones

                        // First deductions pass: concept type 'D', with amounts on the credit
                        // account.
                        if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle)
                        {
                            // Bit 1, or no options, selects the branch whose third party comes
                            // from AliasNumero_FRH. Bit 2 selects the branch that uses the
                            // employee code as the third party. An account with both bits set
                            // appears in both branches.
                            sBitAnd1 = " AND ((" + Motor.Sql.BitAnd("cc.Opciones", 1) + " = 1) OR cc.Opciones IS null)";
                            sBitAnd2 = " AND " + Motor.Sql.BitAnd("cc.Opciones", 2) + " = 2";
                        }
                        if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
                        {
                            sBitAnd1 = " AND (((convert(int, cc.Opciones) & 1) = 1) OR cc.Opciones IS null)";
                            sBitAnd2 = " AND (convert(int, cc.Opciones) & 2) = 2";
                        }

                        // Both branches negate the summed value, so deductions normally reach the
                        // file and dp as negative amounts that offset the positive incomes. For
                        // example, deductions of 300 and an 'RI' of 50 give a SUM of 250, which is
                        // written as -250.
                        cmdDeducciones.CommandText =
                        "SELECT l.CtaCredito, " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCJDE_TERCERO', l.CodTercero) CodTercero, SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) * -1 Valor " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd, CuentasContables_TCL cc " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND cc.CodCuenta = l.CtaCredito " +
                        "AND l.TipoConcepto IN ('D') AND l.CtaCredito IS NOT null" + sBitAnd1 + 
                        " AND l.CodNomina = " + Motor.CrearParam(cmdDeducciones, "Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(cmdDeducciones, "CentroCosto") +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdDeducciones, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(cmdDeducciones, "Procedencias") +
                        " )" +
                        " GROUP BY l.CtaCredito, " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCJDE_TERCERO', l.CodTercero)" +
                        " UNION " +
                    "SELECT l.CtaCredito, " + Motor.Sql.ConvChar("v.CodEmpleado") + ", SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) * -1 Valor " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd, Vinculacion_TPP v, CuentasContables_TCL cc " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND v.NumVinculacion = vd.NumVinculacion " +
                        "AND cc.CodCuenta = l.CtaCredito " +
                        "AND l.TipoConcepto IN ('D') AND l.CtaCredito IS NOT null" + sBitAnd2 +
                        " AND l.CodNomina = " + Motor.NombreParam("Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.NombreParam("CentroCosto") +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + 
                        " )" +
                        " GROUP BY l.CtaCredito, v.CodEmpleado";

                        // Same positional parameters as the incomes query, each set once for both
                        // branches.
                        Motor.ValorParam(cmdDeducciones, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdDeducciones, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdDeducciones, "Procedencias", ResultadoParametro(2));

                        Motor.ValorParam(cmdDeducciones, "CentroCosto", ResultadoParametro(3));
                        #endregion

                        // Rows here carry no cost center, so the account column holds the credit
                        // account alone.
                        using (IDataReader rdrDeducciones = cmdDeducciones.ExecuteReader())
                        {
                            while (rdrDeducciones.Read())
                            {
                                // Continues the shared counter, so these lines are numbered after
                                // the last income line.
                                d++;
                                
                                if (d == 1 || d % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                        "En Proceso Detalle - Fila: " + d.ToString());
                                                                                                
                                
                                // Accumulates the already negated value; the balancing step later
                                // adds it to da.
                                dp += decimal.Parse(rdrDeducciones.GetValue(2).ToString());

                                lineaSalida.Clear();

                                // Comp Type
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(4).ToString(), 10, ' '));
                                // Comp Number
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(5).ToString(), 22, ' '));
                                //Business Unit (Descripcion de la Compañia)
                                lineaSalida.Append("  ");
                                // Document Number
                                lineaSalida.Append(Funcion.LPad(d.ToString(), 4, ' '));
                                //Document Type
                                lineaSalida.Append(" ");
                                //Document Type
                                lineaSalida.Append("J");
                                //Document Type
                                lineaSalida.Append("JP");
                                //G/L Date
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Month.ToString(), 2, '0'));
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Day.ToString(), 2, '0'));
                                lineaSalida.Append(" " + Funcion.Substr(DateTime.Now.Year.ToString(), 3));
                                //Batch type
                                lineaSalida.Append(" 20");
                                //Batch number
                                lineaSalida.Append(" 00000000");
                                //Document Type
                                lineaSalida.Append("G ");
                                //Account
                                lineaSalida.Append(Funcion.RPad(rdrDeducciones.GetString(0), 29, ' '));
                                //SubAccount
                                lineaSalida.Append(Funcion.RPad(Funcion.Nvl(rdrDeducciones, 1, " ").ToString(), 8, ' '));
                                //Amount
                                if (!rdrDeducciones.IsDBNull(1) && rdrDeducciones.GetString(1) != "")
                                    lineaSalida.Append("A");
                                else
                                    lineaSalida.Append(" ");
                                // Column 1 is the third party. It becomes the sub-account, and
                                // when present and not empty it sets the flag "A" ahead of the
                                // amount. The amount gets the same truncation and "00" suffix as
                                // the incomes.
                                lineaSalida.Append(Funcion.LPad(decimal.Truncate(rdrDeducciones.GetDecimal(2)).ToString(), 14, ' ') + "00");
                                //Reference
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(6).ToString(), 30, ' '));
                                lineaSalida.Append(' ');

                                if (bCterEspeciales)
                                    lineaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(lineaSalida);


                                prcHerramientas.GenerarNodoGuia(rdrDeducciones);

                                prcHerramientas.EscribirLinea(lineaSalida, true, false);
                            }//Fin Del While.

                        }//Fin Del Using.
                    }

                    //DEDUCCIONES 2
                    using (IDbCommand cmdDeducciones = Motor.CrearCommand(cnBD))
                    {
                        // Second deductions: credit lines grouped by cost center and account, for
                        // accounts with bit 8 set.
                        sModCalculando = ". Seccion Deducciones 2";

                        #region Busca Deducciones

                        // Bit 8 only. There is no alternative for accounts with no options here,
                        // so those accounts are left out of this pass.
                        if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle)
                        {
                            sBitAnd1 = " AND ((" + Motor.Sql.BitAnd("cc.Opciones", 8) + " = 8))";
                        }
                        if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
                        {
                            sBitAnd1 = " AND (((convert(int, cc.Opciones) & 8) = 8))";
                        }

                        // Totals are grouped by center and credit account with no third party; the
                        // sum is negated as in the first pass.
                        cmdDeducciones.CommandText =
                        "SELECT vd.codcentrocosto,	l.CtaCredito, "  +
                        " 	SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) * -1 Valor " +
                        " 	FROM " +
                        " 	Liquidacion_TCL l, " +
                        " 	LiquidacionBase_TCL lb, " +
                        " 	VinculacionDet_TPP vd, " +
                        " 	Vinculacion_TPP v, " +
                        " 	CuentasContables_TCL cc " +
                        " 	WHERE " +
                        " 	lb.NumVinculacion = l.NumVinculacion " +
                        " 	AND lb.CodNomina = l.CodNomina " +
                        " 	AND vd.NumVinculacion = lb.NumVinculacion " +
                        " 	AND vd.VinculacionDet = lb.VinculacionDet " +
                        " 	AND v.NumVinculacion = vd.NumVinculacion " +
                        " 	AND cc.CodCuenta = l.CtaCredito " +
                        " 	AND l.TipoConcepto IN ('D') " +
                        " 	AND l.CtaCredito IS NOT null " + sBitAnd1 +
                        "	AND l.CodNomina = " + Motor.CrearParam(cmdDeducciones, "Liquidacion") +
                        "	AND vd.CodCentroCosto LIKE   " + Motor.CrearParam(cmdDeducciones, "CentroCosto") +
                        "	AND EXISTS (" +
                        "		SELECT 'X'" +
                        "		FROM " +
                        "		EsquemaGrupoDet_TCL eg," +
                        "		GrupoProcedenciaDet_TCL gp" +
                        "		WHERE " +
                        "		eg.CodEsquema = vd.CodEsquema" +
                        "		AND gp.CodProcedencia = l.CodProcedencia" +
                        "		AND eg.CodEsquemaGrupo =   " + Motor.CrearParam(cmdDeducciones, "Esquemas") +
                        "		AND gp.CodGrupoProcedencia =   " + Motor.CrearParam(cmdDeducciones, "Procedencias") +
                        "	)" +
                        "	GROUP BY " +
                        "	vd.codcentrocosto, " +
                        "	l.CtaCredito ";

                        Motor.ValorParam(cmdDeducciones, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdDeducciones, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdDeducciones, "Procedencias", ResultadoParametro(2));

                        Motor.ValorParam(cmdDeducciones, "CentroCosto", ResultadoParametro(3));
                       #endregion

                        using (IDataReader rdrDeducciones = cmdDeducciones.ExecuteReader())
                        {
                            
                            // Account used by the balancing line below. It is read once through
                            // LeerConfiguracion, with entry 1071 and the given text, before the
                            // loop starts.
                            sCta_BalCia = Motor.LeerConfiguracion(1071, "595254030.2183.21");

                            while (rdrDeducciones.Read())
                            {
                                // Here the value is summed before the progress check, unlike the
                                // earlier sections; the order does not change the result.
                                d++;
                                dpn += decimal.Parse(rdrDeducciones.GetValue(2).ToString());

                                if (d == 1 || d % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                        "En Proceso Detalle - Fila: " + d.ToString());


                            //El de Contador, para que balancee en cero... con el centro de costos
                            sAux = rdrDeducciones.GetString(0) != "" ? rdrDeducciones.GetString(0) + "."+ rdrDeducciones.GetString(1) : rdrDeducciones.GetString(1);

                            // sAux, built just above, joins center and account with a dot when the
                            // center text is not empty, and otherwise holds the account alone.
                            lineaSalida.Clear();

                            // Comp Type
                            lineaSalida.Append(Funcion.RPad(ResultadoParametro(4).ToString(), 10, ' '));
                            // Comp Number
                            lineaSalida.Append(Funcion.RPad(ResultadoParametro(5).ToString(), 22, ' '));
                            //Business Unit (Descripcion de la Compañia)
                            lineaSalida.Append("  ");
                            // Document Number
                            lineaSalida.Append(Funcion.LPad(d.ToString(), 4, ' '));
                            //Document Type
                            lineaSalida.Append(" ");
                            //Document Type
                            lineaSalida.Append("J");
                            //Document Type
                            lineaSalida.Append("JP");
                            //G/L Date
                            lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Month.ToString(), 2, '0'));
                            lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Day.ToString(), 2, '0'));
                            lineaSalida.Append(" " + Funcion.Substr(DateTime.Now.Year.ToString(), 3));
                            //Batch type
                            lineaSalida.Append(" 20");
                            //Batch number
                            lineaSalida.Append(" 00000000");
                            //Document Type
                            lineaSalida.Append("G ");
                            //Account
                            lineaSalida.Append(Funcion.RPad(sAux, 29, ' '));
                            //SubAccount
                            lineaSalida.Append("        ");
                            //Amount
                                lineaSalida.Append("A");
                            // The flag "A" is written for every row of this pass even though the
                            // sub-account is left blank. The amount uses the same truncation and
                            // "00" suffix as the other sections.
                            lineaSalida.Append(Funcion.LPad(decimal.Truncate(rdrDeducciones.GetDecimal(2)).ToString(), 14, ' ') + "00");
                            //Reference
                            lineaSalida.Append(Funcion.RPad(ResultadoParametro(6).ToString(), 30, ' '));
                            lineaSalida.Append(' ');

                            if (bCterEspeciales)
                                lineaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(lineaSalida);


                            prcHerramientas.GenerarNodoGuia(rdrDeducciones);

                            prcHerramientas.EscribirLinea(lineaSalida, true, false);
                        }//Fin Del While.


                            //Cuando existe mas de la cuenta sin centro costo
                            dpn = decimal.Truncate((da + dp + dpn));

                            // dpn now holds the integer part of da + dp + dpn, the net of incomes
                            // and both deduction passes. Contributions and provisions come later
                            // and are not included. Only a nonzero net produces a line. For
                            // example, da 1000.60, dp -400 and dpn -500.20 give 100.40, which
                            // truncates to 100.
                            if (dpn != 0)
                            {
                            // The sign is flipped so the extra line cancels the net. In the
                            // example it is written as -100, bringing the written total of the
                            // three passes to zero at integer level.
                            dpn *= -1;

                            lineaSalida.Clear();

                            // Comp Type
                            lineaSalida.Append(Funcion.RPad(ResultadoParametro(4).ToString(), 10, ' '));
                            // Comp Number
                            lineaSalida.Append(Funcion.RPad(ResultadoParametro(5).ToString(), 22, ' '));
                            //Business Unit (Descripcion de la Compañia)
                            lineaSalida.Append("  ");
                            // Document Number
                            lineaSalida.Append(Funcion.LPad(d.ToString(), 4, ' '));
                            //Document Type
                            lineaSalida.Append(" ");
                            //Document Type
                            lineaSalida.Append("J");
                            //Document Type
                            lineaSalida.Append("JP");
                            //G/L Date
                            lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Month.ToString(), 2, '0'));
                            lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Day.ToString(), 2, '0'));
                            lineaSalida.Append(" " + Funcion.Substr(DateTime.Now.Year.ToString(), 3));
                            //Batch type
                            lineaSalida.Append(" 20");
                            //Batch number
                            lineaSalida.Append(" 00000000");
                            //Document Type
                            lineaSalida.Append("G ");
                            //Account
                            lineaSalida.Append(Funcion.RPad(sCta_BalCia, 29, ' '));
                            //SubAccount
                            lineaSalida.Append("        ");
                            //Amount
                            lineaSalida.Append(" ");
                            // The value is already an integer, so it is not truncated again. The
                            // line has a blank sub-account and no flag, and it reuses the document
                            // number of the last detail row because d is not advanced.
                            lineaSalida.Append(Funcion.LPad(dpn.ToString(), 14, ' ') + "00");
                            //Reference
                            lineaSalida.Append(Funcion.RPad(ResultadoParametro(6).ToString(), 30, ' '));
                            lineaSalida.Append(' ');

                            // Written through the overload with an extra 0 argument, without
                            // GenerarNodoGuia and without special-character replacement, since no
                            // reader row lies behind this line.
                            prcHerramientas.EscribirLinea(lineaSalida, true, false, 0);
                            }//Fin Del If.
                        }
                    }

                    //APORTES
                    using (IDbCommand cmdAportes = Motor.CrearCommand(cnBD))
                    {
                        sModCalculando = ". Seccion Aportes";

                        #region Busca Aportes

                        // Contributions: concept type 'A', with no account-options filter. The
                        // debit branch groups by center, has no third party and is marked 'N'. The
                        // credit branch negates the sum, has a null center and a third party from
                        // AliasNumero_FRH, and is marked 'S'. None of these totals enter the
                        // balancing line, which is already written.
                        cmdAportes.CommandText =
                        "SELECT vd.CodCentroCosto, l.CtaDebito Cuenta, null CodTercero, SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) Valor, 'N' AplicaTercero " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND l.TipoConcepto IN ('A') AND l.CtaDebito IS NOT null AND l.CodNomina = " + Motor.CrearParam(cmdAportes, "Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(cmdAportes, "CentroCosto") +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdAportes, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(cmdAportes, "Procedencias") + 
                        " )" +
                        " GROUP BY vd.CodCentroCosto, l.CtaDebito" +
                        " UNION " +
                    "SELECT null, l.CtaCredito Cuenta, " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCJDE_TERCERO', l.CodTercero), SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) * -1 Valor, 'S' " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND l.TipoConcepto IN ('A') AND l.CtaCredito IS NOT null" +
                        " AND l.CodNomina = " + Motor.NombreParam("Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.NombreParam("CentroCosto") +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + 
                        " )" +
                        " GROUP BY l.CtaCredito, " + Motor.Sql.Owner() + "AliasNumero_FRH('INTCJDE_TERCERO', l.CodTercero)";

                        // Same four positional parameters as the earlier sections, set once for
                        // both branches.
                        Motor.ValorParam(cmdAportes, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdAportes, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdAportes, "Procedencias", ResultadoParametro(2));

                        Motor.ValorParam(cmdAportes, "CentroCosto", ResultadoParametro(3));
                        #endregion

                        using (IDataReader rdrAportes = cmdAportes.ExecuteReader())
                        {
                            while (rdrAportes.Read())
                            {
                                d++;
                                
                                if (d == 1 || d % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + d.ToString());

                                // A null center, as every row of the credit branch has, leaves the
                                // account column as the account alone; otherwise "center." is
                                // placed in front.
                                if (!rdrAportes.IsDBNull(0))
                                    sCentroCosto = rdrAportes.GetString(0) + ".";
                                else
                                    sCentroCosto = "";

                                lineaSalida.Clear();

                                // Comp Type
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(4).ToString(), 10, ' '));
                                // Comp Number
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(5).ToString(), 22, ' '));
                                //Business Unit (Descripcion de la Compañia)
                                lineaSalida.Append("  ");
                                // Document Number
                                lineaSalida.Append(Funcion.LPad(d.ToString(), 4, ' '));
                                //Document Type
                                lineaSalida.Append(" ");
                                //Document Type
                                lineaSalida.Append("J");
                                //Document Type
                                lineaSalida.Append("JP");
                                //G/L Date
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Month.ToString(), 2, '0'));
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Day.ToString(), 2, '0'));
                                lineaSalida.Append(" " + Funcion.Substr(DateTime.Now.Year.ToString(), 3));
                                //Batch type
                                lineaSalida.Append(" 20");
                                //Batch number
                                lineaSalida.Append(" 00000000");
                                //Document Type
                                lineaSalida.Append("G ");
                                //Account
                                lineaSalida.Append(Funcion.RPad(sCentroCosto + rdrAportes.GetString(1), 29, ' '));
                                //SubAccount
                                lineaSalida.Append(Funcion.RPad(Funcion.Nvl(rdrAportes, 2, " ").ToString(), 8, ' '));
                                //Amount
                                if (rdrAportes.GetString(4) == "S")
                                    lineaSalida.Append("A");
                                else
                                    lineaSalida.Append(" ");
                                // Here the marker in column 4 ('S' or 'N') decides the flag
                                // instead of a test on the third party, and the value sits in
                                // column 3 because the third party occupies column 2.
                                lineaSalida.Append(Funcion.LPad(decimal.Truncate(rdrAportes.GetDecimal(3)).ToString(), 14, ' ') + "00");
                                //Reference
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(6).ToString(), 30, ' '));
                                lineaSalida.Append(' ');
                                if (bCterEspeciales)
                                    lineaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(lineaSalida);


                                prcHerramientas.GenerarNodoGuia(rdrAportes);

                                prcHerramientas.EscribirLinea(lineaSalida, true, false);
                            }
                        }
                    }

                    //PROVISIONES
                    using (IDbCommand cmdProvisiones = Motor.CrearCommand(cnBD))
                    {
                        sModCalculando = ". Seccion Provisiones";

                        #region Busca Provisiones

                        // Provisions: concept type 'P'. The debit side is grouped by center and
                        // account; the credit side is negated and grouped by account with a null
                        // center. Rows never carry a third party, so the sub-account and flag
                        // columns stay blank.
                        cmdProvisiones.CommandText =
                        "SELECT vd.CodCentroCosto, l.CtaDebito Cuenta, SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) Valor " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND l.TipoConcepto IN ('P') AND l.CtaDebito IS NOT null AND l.CodNomina = " + Motor.CrearParam(cmdProvisiones, "Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(cmdProvisiones, "CentroCosto") +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdProvisiones, "Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(cmdProvisiones, "Procedencias") +
                        " )" +
                        " GROUP BY vd.CodCentroCosto, l.CtaDebito" +
                        " UNION " +
                    "SELECT null, l.CtaCredito Cuenta, SUM(l.Valor * (CASE l.ClaseConcepto WHEN 'RI' THEN -1 ELSE 1 END)) * -1 Valor " +
                        "FROM Liquidacion_TCL l, LiquidacionBase_TCL lb, VinculacionDet_TPP vd " +
                        "WHERE lb.NumVinculacion = l.NumVinculacion AND lb.CodNomina = l.CodNomina AND vd.NumVinculacion = lb.NumVinculacion AND vd.VinculacionDet = lb.VinculacionDet " +
                        "AND l.TipoConcepto IN ('P') AND l.CtaCredito IS NOT null" +
                        " AND l.CodNomina = " + Motor.NombreParam("Liquidacion") +
                        " AND vd.CodCentroCosto LIKE " + Motor.NombreParam("CentroCosto") +
                        " AND EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " EsquemaGrupoDet_TCL eg," +
                            " GrupoProcedenciaDet_TCL gp" +
                            " WHERE" +
                            " eg.CodEsquema = vd.CodEsquema" +
                            " AND gp.CodProcedencia = l.CodProcedencia" +
                            " AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") +
                            " AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") +
                        " )" +
                        " GROUP BY l.CtaCredito";

                        Motor.ValorParam(cmdProvisiones, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdProvisiones, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdProvisiones, "Procedencias", ResultadoParametro(2));

                        Motor.ValorParam(cmdProvisiones, "CentroCosto", ResultadoParametro(3));
                        #endregion

                        using (IDataReader rdrProvisiones = cmdProvisiones.ExecuteReader())
                        {
                            while (rdrProvisiones.Read())
                            {
                                d++;

                                if (d == 1 || d % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                                "En Proceso Detalle - Fila: " + d.ToString());

                                // Same center-prefix rule as the contributions: a null center
                                // leaves the account alone.
                                if (!rdrProvisiones.IsDBNull(0))
                                    sCentroCosto = rdrProvisiones.GetString(0) + ".";
                                else
                                    sCentroCosto = "";

                                lineaSalida.Clear();

                                // Comp Type
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(4).ToString(), 10, ' '));
                                // Comp Number
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(5).ToString(), 22, ' '));
                                //Business Unit (Descripcion de la Compañia)
                                lineaSalida.Append("  ");
                                // Document Number
                                lineaSalida.Append(Funcion.LPad(d.ToString(), 4, ' '));
                                //Document Type
                                lineaSalida.Append(" ");
                                //Document Type
                                lineaSalida.Append("J");
                                //Document Type
                                lineaSalida.Append("JP");
                                //G/L Date
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Month.ToString(), 2, '0'));
                                lineaSalida.Append(" " + Funcion.LPad(DateTime.Now.Day.ToString(), 2, '0'));
                                lineaSalida.Append(" " + Funcion.Substr(DateTime.Now.Year.ToString(), 3));
                                //Batch type
                                lineaSalida.Append(" 20");
                                //Batch number
                                lineaSalida.Append(" 00000000");
                                //Document Type
                                lineaSalida.Append("G ");
                                //Account
                                lineaSalida.Append(Funcion.RPad(sCentroCosto + rdrProvisiones.GetString(1), 29, ' '));
                                //SubAccount
                                lineaSalida.Append("        ");
                                //Amount
                                    lineaSalida.Append(" ");
                                // Same truncation toward zero and literal "00" suffix as the other
                                // sections.
                                lineaSalida.Append(Funcion.LPad(decimal.Truncate(rdrProvisiones.GetDecimal(2)).ToString(), 14, ' ') + "00");
                                //Reference
                                lineaSalida.Append(Funcion.RPad(ResultadoParametro(6).ToString(), 30, ' '));
                                lineaSalida.Append(' ');

                                if (bCterEspeciales)
                                    lineaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(lineaSalida);

                                prcHerramientas.GenerarNodoGuia(rdrProvisiones);

                                prcHerramientas.EscribirLinea(lineaSalida, true, false);
                            }
                        }
                    }

                    // Reached only when all five sections finish without an exception. The file is
                    // ended before it is stored, and the finished state is set last, so a failure
                    // while storing leaves the request in error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the finished file against the request code, with "TXT" as the last
                    // argument.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    // Final successful state; nothing after this point changes the request.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (ApplicationException Ex)
            {
                // Both handlers do the same thing: the state becomes Error, with the text from
                // EventoCatch followed by the section name. The exception is not rethrown, so the
                // caller learns of the failure only through the request state. For example, a
                // failure in the contributions loop ends the message with ". Seccion Aportes".
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, 
                    UtilHGPrc.EventoCatch(Motor, Ex, "CL", "InterfazContableJDE") + sModCalculando);
            }
            catch (Exception Ex)
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error,
                    UtilHGPrc.EventoCatch(Motor, Ex, "CL", "InterfazContableJDE") + sModCalculando);
            }
            finally
            {
                // Runs after success or failure and closes the shared connection only if it exists
                // and is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }


        /// <summary>
        /// Inicializar.
        /// </summary>
        /// <param name="ParamXML">XML Parametros Proceso.</param>
        /// <param name="pCodPeticion">CodPeticion</param>
        /// <param name="ArchivoBase">ArchivoBase</param>
        /// <param name="CterEspeciales">CterEspeciales</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            //Algoritmos de Inicializacion de la Clase.
            sParamXML = ParamXML;

            // Request code used by every later state change, both here and in Ejecutar.
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // These are the flag values that Ejecutar reads from the fields.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A fresh PeticionBD replaces the one from the constructor, and the request is marked
            // as in process before any file work starts.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        #region MetodosPrivados

        /// <summary>
        /// Returns the zero-based Param at iIndex from the Params node under the first
        /// PeticionReporte element, parsing sParamXML again on every call. When TipoDato is "F",
        /// Valor is parsed as a DateTime with the format yyyy/MM/dd; any other type returns the
        /// Valor text. Ejecutar calls this for indices 0 to 6, and for indices 4 to 6 once per
        /// written line.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            string sTipoDato;
            object dValor;


            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);
            XmlNode xmlNode = xmlParam.GetElementsByTagName("PeticionReporte").Item(0);
            // Item returns null when iIndex is past the last Param, and the next line then throws,
            // which Ejecutar reports as an error state.
            XmlNode xmlNodeParam = xmlNode.SelectSingleNode("Params").SelectNodes("Param").Item(iIndex);


            // Cod must be numeric text or Decimal.Parse throws. Its value is read but never
            // returned.
            iCod = Decimal.Parse(xmlNodeParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlNodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            //Si es una Fecha.
            if (sTipoDato == "F")
                dValor = System.DateTime.ParseExact(xmlNodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                dValor = xmlNodeParam.SelectSingleNode("Valor").InnerText.ToString();


            // Returned as an object. Ejecutar either passes it to ValorParam as is or calls
            // ToString for the text columns, so a date parameter in a text column would be printed
            // in the current culture's format.
            return dValor;
        }

        #endregion
    }

}
