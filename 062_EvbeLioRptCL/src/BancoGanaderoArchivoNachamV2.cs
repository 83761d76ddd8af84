/*
 * Builds the bank transfer file for one payroll run. The query sums each employee's income minus
 * deductions for the chosen payroll, bank, cost-centre prefix, scheme group and origin group, and
 * keeps only positive totals. Each row becomes one text line in the layout that parameter 4 picks.
 * Inicializar must run before Ejecutar, because it stores the parameter XML that
 * ResultadoParametro reads back by position and marks the request as in process. Each line may be
 * cleaned of special characters and is then written through HerramientasReportes. At the end the
 * file is stored against the request and the request is marked finished, or it is marked as failed
 * with the exception text.
 */
using System;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Linq;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Archivo Banco Ganadero Nacham
    /// </summary>
    public class BancoGanaderoArchivoNachamV2 : BaseBD, IArchivosPLanos
    {
        #region Constructores e Inicializacion
        /// <summary>
        /// Creates the report, request-state and formatting helpers on the engine given to the base
        /// class; Inicializar replaces bdPeticion again before a run.
        /// </summary>
        public BancoGanaderoArchivoNachamV2(Motor MotorBD)
            : base(MotorBD)
        {            
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        #endregion

        #region Variables
        
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field, and not only as the using variable, so the finally block can still
        /// reach and close it when an exception leaves the using block.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Request whose state Inicializar and Ejecutar change through bdPeticion; it stays zero
        /// until Inicializar sets it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each finished line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase;
        public UtilHG Funcion;
        /// <summary>
        /// Parameter XML that ResultadoParametro parses; it holds real content only after
        /// Inicializar.
        /// </summary>
        String sParamXML = "";
        #endregion

        #region Ejecutar

        /// <summary>
        /// Ejecucion por el Motor de Procesos
        /// </summary>
        public void Ejecutar(object o)
        {
            // The argument is ignored; the process engine's entry point runs the same generation
            // as the parameterless overload.
            Ejecutar();
        }

        /// <summary>
        /// Does the whole generation in one pass over the reader. Any exception is caught, logged
        /// and recorded as an Error state on the request instead of reaching the caller. This
        /// includes a non-numeric parameter, a missing parameter position or an account too short
        /// for Substring.
        /// </summary>
        public void Ejecutar()
        {
            string sTipoInterface = "BancoGanaderoArchivoNachamV2";
            String sNombreArchivo = "BancoGanaderoArchivoNachamV2";
            StringBuilder Linea = new StringBuilder();
            // Layout selector read from parameter 4. Layouts 1 to 9 and 13 each have a block
            // below; any other value appends nothing, so an empty line is still written for every
            // row.
            int iTipoArchivo = 0;
            int iTipoCuenta = 0;
            // Holds the row's account type (column 0), which the Decode calls turn into the bank's
            // two- or four-character type code.
            String clave = "0";
            String Nombre;
            String numcuenta;
            decimal total;

            try
            {
                // Assigned to cnBD as well as to con, so the finally block sees the same
                // connection.
                using (IDbConnection con = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Generation must start before the first EscribirLinea and must be closed with
                    // TerminarGeneracionArchivo after the last one.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoInterface, sNombreArchivo, bArchivoBase);
                    // int.Parse throws on non-numeric text, which ends the run in the catch block
                    // before any row is read.
                    iTipoArchivo = int.Parse(ResultadoParametro(4).ToString());
                    // The account-type switch is read from parameter 1, the same position bound to
                    // Banco below, so the == 13 tests in layouts 3 and 9 compare against that
                    // value.
                    iTipoCuenta = int.Parse(ResultadoParametro(1).ToString());

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        cmd.CommandText = @" Select  LBa.TipoCuenta,  LBa.NumCuenta,  Emp.NumDocumento,  Apellido1,  Apellido2,  Nombre1,  Nombre2,  Ban.CodSuperBancaria, " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANGANTIPODOC',Emp.CodTipoDocumento) as tipodocumento,  ban.CodBanco,  Emp.Direccion,  sum(SIE.SumaIngresos-SIE.SumaEgresos) as valor  From  LiquidacionBase_TCL LBa,  VinculacionDet_TPP vd,  SumaIngresosEgresos_VICL SIE,  Empleado_TPP Emp,  Banco_TH Ban  Where  LBa.NumVinculacion = SIE.NumVinculacion  And LBa.CodNomina = SIE.CodNomina  And vd.NumVinculacion = LBa.NumVinculacion  And vd.VinculacionDet = LBa.VinculacionDet  And Emp.CodEmpleado = SIE.CodEmpleado  And Ban.CodBanco = LBa.CodBanco  And LBa.CodNomina =  " + Motor.CrearParam(cmd, "Liquidacion")+ " And Ban.CodBanco = " + Motor.CrearParam(cmd, "Banco") +
                                          " And vd.CodCentroCosto like " + Motor.CrearParam(cmd,"CentroCosto") + Motor.Sql.Concat() + @"'%' And Exists (  Select * From EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD  Where EGD.CodEsquema = SIE.CodEsquema  And GPD.CodProcedencia = SIE.CodProcedencia  And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmd,"Esquemas") +" And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmd,"Procedencias") +" )  Group by  LBa.TipoCuenta,  LBa.NumCuenta,  Emp.NumDocumento,  Apellido1,  Apellido2,  Nombre1,  Nombre2,  Ban.CodSuperBancaria,  Emp.CodTipoDocumento,  ban.CodBanco,  Emp.Direccion  having sum(SIE.SumaIngresos-SIE.SumaEgresos) > 0 ";
                        // Positions map to the query as 0 payroll, 1 bank, 2 scheme group, 3
                        // origin group and 5 cost-centre prefix; the query is a prefix match
                        // because '%' is concatenated after the parameter. Each call parses the
                        // XML again.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Banco", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(5));
                        cmd.Connection = cnBD;

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // A fresh builder for each row, so nothing from the previous
                                // employee carries over.
                                Linea = new StringBuilder();
                                // The loop reads query columns by position: 0 account type, 1
                                // account number, 2 document, 3 to 6 surnames then names, 7
                                // CodSuperBancaria, 8 mapped document type, 9 bank code, 10
                                // address, 11 summed net.
                                clave = Funcion.Nvl(dr, 0, " ").ToString();
                                // Each part is trimmed and joined with one space, so an empty part
                                // still leaves its separator; the later Nombre.Trim only removes
                                // spaces at the ends.
                                Nombre = dr.GetValue(3).ToString().Trim() + " " + dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim() + " " + dr.GetValue(6).ToString().Trim();
                                // Turns the net into whole cents and drops any smaller fraction:
                                // 1234.567 becomes 123456, printed without a decimal point.
                                total = decimal.Truncate(decimal.Parse(dr.GetValue(11).ToString()) * 100);
                                numcuenta = dr.GetValue(1).ToString();

                                #region Tipo 1
                                if(iTipoArchivo == 1)
                                {
                                    // Layout 1 order: fixed leading fields, then the type code,
                                    // account (20), document (15), name (22), amount (13) and a
                                    // 20-space filler. That is 110 characters when each value fits
                                    // its width.
                                    Linea.Append("00013" + Funcion.RPad(" ",5,' '));
                                    Linea.Append("00001");
                                    Linea.Append("013");
                                    // The account type becomes a code: C gives 01, A gives 02, 2
                                    // gives 01, 1 gives 02, and anything else gives 01.
                                    Linea.Append(Funcion.Decode(clave, "C", "01", "A","02", "2","01", "1", "02", "01"));
                                    Linea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 20, ' '));
                                    Linea.Append(Funcion.RPad(dr.GetValue(2).ToString(), 15, ' '));
                                    Linea.Append(Funcion.RPad(Nombre.Trim(), 22, ' '));

                                    // The amount in cents is zero-padded on the left, so 123456
                                    // becomes 0000000123456.
                                    Linea.Append(Funcion.LPad(total.ToString(), 13, '0'));

                                    Linea.Append(Funcion.RPad(" ", 20, ' '));
                                }
                                #endregion

                                #region Tipo 2
                                if (iTipoArchivo == 2)
                                {
                                    // Layout 2 starts with the amount over 16 digits and ends with
                                    // the 4-digit CodSuperBancaria and the 22-character name.
                                    Linea.Append(Funcion.LPad(total.ToString(), 16, '0'));
                                    Linea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 17, ' '));
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, ' '));
                                    Linea.Append(Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02", "01"));
                                    Linea.Append(Funcion.LPad(dr.GetValue(7).ToString(), 4, '0'));
                                    Linea.Append(Funcion.RPad(Nombre.Trim(), 22, ' '));
                                }
                                #endregion

                                #region Tipo 3
                                if (iTipoArchivo == 3)
                                {
                                    // Layout 3 has two shapes. Under switch 13, the account is
                                    // rebuilt into one 16-character field and the two columns
                                    // after it are zeros. Otherwise that field is blank, and the
                                    // type code and the 17-character account follow it.
                                    if (iTipoCuenta == 13)
                                    {
                                        // Column 8 with "00" as the fallback given to Nvl, then
                                        // the document zero-padded to 15 followed by 01, then the
                                        // bank code over 4 digits.
                                        Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, '0') + "01");
                                        Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                        // Accounts under 6 characters get only the prefix and the
                                        // type code; longer ones also get their last 6 characters.
                                        // Substring(0, 3) needs at least 3 characters, so a
                                        // shorter account throws and fails the whole run.
                                        if (numcuenta.Length < 6)
                                        {
                                            string sNumCta = "0" + numcuenta.Substring(0, 3) + "00";
                                            Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", (sNumCta + Funcion.Decode(clave, "C", "0100", "A", "0200", "2", "0100", "1", "0200")), " ").ToString(), 16, ' '));
                                        }
                                        else
                                        {
                                            string sNumCta = "0" + numcuenta.Substring(0, 3) + "00";
                                            // With bank 13, type A and account 1234567890, this
                                            // gives 0 + 123 + 00 + 0200 + 567890 =
                                            // 0123000200567890, exactly 16 characters. For any
                                            // other bank code the Decode yields " ", padded to 16.
                                            Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", (sNumCta + Funcion.Decode(clave, "C", "0100", "A", "0200", "2", "0100", "1", "0200") + numcuenta.Substring(numcuenta.Length - 6, 6)), " ").ToString(), 16, ' '));
                                        }
                                        // These zeros stand where the other branch puts the type
                                        // code and the 17-character account, keeping later columns
                                        // aligned.
                                        Linea.Append("00");
                                        Linea.Append("00000000000000000");
                                        Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                        Linea.Append("000000000000");
                                        // Name, address and the NOMINA concept use LPad with
                                        // spaces, unlike layouts 7 and 13, which use RPad for the
                                        // same columns.
                                        Linea.Append(Funcion.LPad(Nombre.Trim(), 36, ' '));
                                        Linea.Append(Funcion.LPad(dr.GetValue(10).ToString(), 36, ' '));
                                        Linea.Append(Funcion.RPad(" ", 84, ' '));
                                        Linea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                    }
                                    else
                                    {
                                        Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, '0') + "01");
                                        Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                        // The account field is blank here; the account instead
                                        // goes in the 17-character column after the type code.
                                        Linea.Append(Funcion.RPad(" ", 16, ' '));
                                        Linea.Append(Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02"));
                                        Linea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 17, ' '));
                                        Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                        Linea.Append("000000000000");
                                        Linea.Append(Funcion.LPad(Nombre.Trim(), 36, ' '));
                                        Linea.Append(Funcion.LPad(dr.GetValue(10).ToString(), 36, ' '));
                                        Linea.Append(Funcion.LPad(" ", 84, ' '));
                                        Linea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                    }
                                }
                                #endregion

                                #region Tipo 4
                                // Same column order as layout 3's switch-13 shape, but the 13
                                // choice is made per row from the bank code in column 9. The
                                // account field uses two-character type codes and the last 8
                                // characters of the account.
                                if (iTipoArchivo == 4)
                                {
                                    Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, '0') + "01");
                                    Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                    // Accounts under 8 characters skip the suffix, though at least
                                    // 3 are still needed for Substring(0, 3).
                                    if (numcuenta.Length < 8)
                                    {
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", ("0" + numcuenta.Substring(0, 3) + "00" + Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02")), " ").ToString(), 16, ' '));
                                    }
                                    else
                                    {
                                        // With bank 13, type C and account 1234567890, this gives
                                        // 0 + 123 + 00 + 01 + 34567890 = 0123000134567890, 16
                                        // characters.
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", ("0" + numcuenta.Substring(0, 3) + "00" + Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02") + numcuenta.Substring(numcuenta.Length - 8, 8)), " ").ToString(), 16, ' '));
                                    }
                                    // For bank 13 the type and account columns become zeros; for
                                    // other banks they carry the type code and the account
                                    // left-padded to 17.
                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00", Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02")));
                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00000000000000000", Funcion.LPad(dr.GetValue(1).ToString(), 17, ' ')));
                                    Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                    Linea.Append("000000000000");
                                    Linea.Append(Funcion.LPad(Nombre.Trim(), 36, ' '));
                                    Linea.Append(Funcion.LPad(dr.GetValue(10).ToString(), 36, ' '));
                                    Linea.Append(Funcion.LPad(" ", 84, ' '));
                                    Linea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                }
                                #endregion

                                #region Tipo 5
                                if(iTipoArchivo == 5)
                                {
                                    // Fixed 20-character prefix. This layout has no account type
                                    // code, and account, document and name are all LPad-ed rather
                                    // than RPad-ed as in layout 1.
                                    Linea.Append("00000007280000101302");
                                    Linea.Append(Funcion.LPad(numcuenta.ToString(), 20, ' '));
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, ' '));
                                    Linea.Append(Funcion.LPad(Nombre.Trim(), 22, ' '));
                                    Linea.Append(Funcion.LPad(total.ToString(), 13, '0'));
                                    Linea.Append(Funcion.RPad(" ", 20, ' '));
                                }
                                #endregion

                                #region Tipo 6
                                if(iTipoArchivo == 6)
                                {
                                    // Same fields and widths as layout 1, with a different leading
                                    // fixed field.
                                    Linea.Append("0000004463");
                                    Linea.Append("00001");
                                    Linea.Append("013");
                                    Linea.Append(Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02", "01"));
                                    Linea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 20, ' '));
                                    Linea.Append(Funcion.RPad(dr.GetValue(2).ToString(), 15, ' '));
                                    Linea.Append(Funcion.RPad(Nombre.Trim(), 22, ' '));
                                    Linea.Append(Funcion.LPad(total.ToString(), 13, '0'));
                                    Linea.Append(Funcion.RPad(" ", 20, ' '));
                                }
                                #endregion

                                #region Tipo 7
                                // Same as layout 4, except that name, address and filler use RPad
                                // and the concept is PAGO DE NOMINA.
                                if (iTipoArchivo == 7)
                                {
                                    Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, '0') + "01");
                                    Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                    if (numcuenta.Length < 8)
                                    {
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", ("0" + numcuenta.Substring(0, 3) + "00" + Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02")), " ").ToString(), 16, ' '));
                                    }
                                    else
                                    {
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", ("0" + numcuenta.Substring(0, 3) + "00" + Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02") + numcuenta.Substring(numcuenta.Length - 8, 8)), " ").ToString(), 16, ' '));
                                    }
                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00", Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02")));
                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00000000000000000", Funcion.LPad(dr.GetValue(1).ToString(), 17, ' ')));
                                    Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                    Linea.Append("000000000000");
                                    Linea.Append(Funcion.RPad(Nombre.Trim(), 36, ' '));
                                    Linea.Append(Funcion.RPad(dr.GetValue(10).ToString(), 36, ' '));
                                    Linea.Append(Funcion.RPad(" ", 84, ' '));
                                    Linea.Append(Funcion.RPad("PAGO DE NOMINA", 40, ' '));
                                }
                                #endregion

                                #region Tipo 8
                                // The document is zero-padded to 16 and followed by 1, not to 15
                                // followed by 01, so it keeps the same 17 characters.
                                if(iTipoArchivo == 8)
                                {
                                    Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 16, '0') + "1");
                                    Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                    // Follows layout 3's rule, with four-character type codes and
                                    // the last 6 characters, but the 13 choice is made per row
                                    // from the bank code as in layout 4.
                                    if (numcuenta.Length < 6)
                                    {
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", ("0" + numcuenta.Substring(0, 3) + "00" + Funcion.Decode(clave, "C", "0100", "A", "0200", "2", "0100", "1", "0200")), " ").ToString(), 16, ' '));
                                    }
                                    else
                                    {
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", ("0" + numcuenta.Substring(0, 3) + "00" + Funcion.Decode(clave, "C", "0100", "A", "0200", "2", "0100", "1", "0200") + numcuenta.Substring(numcuenta.Length - 6, 6)), " ").ToString(), 16, ' '));
                                    }

                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00", Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02")));
                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00000000000000000", Funcion.LPad(dr.GetValue(1).ToString(), 17, ' ')));
                                    Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                    Linea.Append("000000000000");
                                    Linea.Append(Funcion.LPad(Nombre.Trim(), 36, ' '));
                                    Linea.Append(Funcion.LPad(dr.GetValue(10).ToString(), 36, ' '));
                                    Linea.Append(Funcion.LPad(" ", 84, ' '));
                                    Linea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                }
                                #endregion

                                #region Tipo 9
                                if(iTipoArchivo == 9)
                                {
                                    // Like layout 3, except that the account is first normalised
                                    // with a leading zero and the prefix is its first four
                                    // characters.
                                    if (iTipoCuenta == 13)
                                    {
                                        Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, '0') + "01");
                                        Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                        // Only a single zero is added, so any length other than 10
                                        // grows by one: 9 becomes 10, but 11 becomes 12.
                                        if (numcuenta.Length != 10)
                                            numcuenta = "0" + numcuenta;
                                        // Account 123456789 becomes 0123456789 and num becomes
                                        // 012300; with type C and bank 13 the field is 012300 +
                                        // 0100 + 456789 = 0123000100456789. An account under 3
                                        // characters still has under 4 after the zero, so
                                        // Substring throws.
                                        String num = numcuenta.Substring(0,4) + "00";
                                        if (numcuenta.Length < 6)
                                        {   
                                            Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", (num + Funcion.Decode(clave, "C", "0100", "A", "0200", "2", "0100", "1", "0200")), " ").ToString(), 16, ' '));
                                        }
                                        else
                                        {
                                            Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", (num + Funcion.Decode(clave, "C", "0100", "A", "0200", "2", "0100", "1", "0200") + numcuenta.Substring(numcuenta.Length - 6, 6)), " ").ToString(), 16, ' '));
                                        }
                                        Linea.Append("00");
                                        Linea.Append("00000000000000000");
                                        Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                        Linea.Append("000000000000");
                                        Linea.Append(Funcion.LPad(Nombre.Trim(), 36, ' '));
                                        Linea.Append(Funcion.LPad(dr.GetValue(10).ToString(), 36, ' '));
                                        Linea.Append(Funcion.RPad(" ", 84, ' '));
                                        Linea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                    }
                                    else
                                    {
                                        Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, '0') + "01");
                                        Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                        Linea.Append(Funcion.RPad(" ", 16, ' '));
                                        Linea.Append(Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02"));
                                        Linea.Append(Funcion.RPad(dr.GetValue(1).ToString(), 17, ' '));
                                        Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                        Linea.Append("000000000000");
                                        Linea.Append(Funcion.LPad(Nombre.Trim(), 36, ' '));
                                        Linea.Append(Funcion.LPad(dr.GetValue(10).ToString(), 36, ' '));
                                        Linea.Append(Funcion.LPad(" ", 84, ' '));
                                        Linea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                    }

                                }
                                #endregion

                                #region Tipo 13
                                // Same as layout 7, except that for accounts of 8 or more
                                // characters the prefix is the first four characters rather than 0
                                // plus the first three.
                                if (iTipoArchivo == 13)
                                {
                                    Linea.Append(Funcion.Nvl(dr, 8, "00").ToString());
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 15, '0') + "01");
                                    Linea.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                    if (numcuenta.Length < 8)
                                    {
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", ("0" + numcuenta.Substring(0, 3) + "00" + Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02")), " ").ToString(), 16, ' '));
                                    }
                                    else
                                    {
                                        // With bank 13, type A and account 1234567890, this gives
                                        // 1234 + 00 + 02 + 34567890 = 1234000234567890.
                                        Linea.Append(Funcion.LPad(Funcion.Decode(dr.GetValue(9).ToString(), "13", (numcuenta.Substring(0, 4) + "00" + Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02") + numcuenta.Substring(numcuenta.Length - 8, 8)), " ").ToString(), 16, ' '));
                                    }
                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00", Funcion.Decode(clave, "C", "01", "A", "02", "2", "01", "1", "02")));
                                    Linea.Append(Funcion.Decode(dr.GetValue(9).ToString(), "13", "00000000000000000", Funcion.LPad(dr.GetValue(1).ToString(), 17, ' ')));
                                    Linea.Append(Funcion.LPad(total.ToString(), 15, '0'));
                                    Linea.Append("000000000000");
                                    Linea.Append(Funcion.RPad(Nombre.Trim(), 36, ' '));
                                    Linea.Append(Funcion.RPad(dr.GetValue(10).ToString(), 36, ' '));
                                    Linea.Append(Funcion.RPad(" ", 84, ' '));
                                    Linea.Append(Funcion.RPad("PAGO DE NOMINA", 40, ' '));
                                }
                                #endregion

                                // Runs on the whole finished line, just before it is written.
                                if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                // Called once per row with the reader still positioned on that
                                // row.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Linea, true, false, 0);
                            }
                        }
                    }

                    // Closes the generated file after the last row, before it is stored against
                    // the request as a TXT file and the request is marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and saved on the request rather than rethrown, so callers
                // learn of failure only through the request state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only if still open, since the using block normally has already disposed
                // it.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }




        #endregion

        #region Metodos

        /// <summary>
        /// Must be called before Ejecutar. It stores the parameter XML, the request code and both
        /// flags, then marks the request as in process through a new PeticionBD.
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
        /// Parses sParamXML again on every call and takes the zero-based iIndex-th Param under
        /// Params of the first PeticionReporte element. TipoDato F gives a DateTime parsed strictly
        /// as yyyy/MM/dd; any other type gives the Valor text. A missing position or element
        /// throws, as does a non-numeric Cod.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object res;
            String tipo;
            XmlDocument pDoc = new XmlDocument();
            pDoc.LoadXml(sParamXML);
            XmlNode root = pDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode param = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            cod = decimal.Parse(param.SelectSingleNode("Cod").InnerText);
              tipo = param.SelectSingleNode("TipoDato").InnerText.ToString();
              if (tipo == "F")
              res = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
           else
            res = param.SelectSingleNode("Valor").InnerText.ToString();
            return res;
        }
    }
    #endregion
}
