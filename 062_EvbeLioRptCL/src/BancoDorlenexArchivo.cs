/*
 * Builds a fixed-width bank payment text file from payroll data and registers it against a report
 * request. Inicializar stores the request XML, the request code and two flags, and marks the
 * request as in process. Ejecutar reads the format code and two dates from that XML through
 * ResultadoParametro. For formats 1 and 4 to 7 it writes header lines from the company bank
 * account and one detail line per employee account; format 2 uses its own variant of that layout,
 * and format 3 writes detail lines plus a footer. Each branch opens the file through
 * prcHerramientas, writes lines in order, closes and stores the file, then marks the request
 * finished; any exception marks the request as failed instead.
 */
using System;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Text;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos through Inicializar and the two Ejecutar overloads. The state
    /// that Inicializar sets is kept in fields and read by Ejecutar, so calling Inicializar again
    /// replaces the stored request.
    /// </summary>
    public class BancoDorlenexArchivo : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        #region Declaracion De Variables
        /// <summary>
        /// Request parameter XML set by Inicializar. ResultadoParametro parses it again on every
        /// call, so it must hold a PeticionReporte element with a Params list before Ejecutar runs.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Writes the file. Each Ejecutar branch opens it, feeds it lines, closes it and stores it
        /// against CodPeticion.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Held as a field rather than a local so the finally block in Ejecutar can reach whichever
        /// connection the chosen branch opened; each branch reassigns it in its using statement.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and created again in Inicializar. It writes the request state
        /// (in process, finished, error) keyed by CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;

        /// <summary>
        /// Request code from Inicializar, used for every state change and to attach the finished
        /// file; it stays zero until Inicializar sets it.
        /// </summary>
        long CodPeticion ;
        /// <summary>
        /// When true, every line (header, detail and footer alike) is passed through
        /// ReemplazarCaracteresEspeciales just before it is written.
        /// </summary>
        bool bCterEspeciales ;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the
        /// same flag governs both the start and the storage of the file.
        /// </summary>
        bool bArchivoBase;
        UtilRptBD Util ;
        #endregion //Declaracion De Variables

        #region Constructores Publicos
        /// <summary>
        /// Builds the file helper, the request-state writer, the formatting helper and the report
        /// utility over the engine passed to the base class.
        /// </summary>
        public BancoDorlenexArchivo(Motor MotorBD) : base(MotorBD) 
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        #endregion
        #region Metodos Publicos
        /// <summary>
        /// Matches the single-object delegate shape used by thread and thread-pool callbacks. The
        /// argument is ignored and the work runs in the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Reads the format code from parameter 8 and the cut-off and bank dates from parameters 6
        /// and 7, then runs exactly one branch: formats 1, 4, 5, 6 and 7 share a block, while 2 and
        /// 3 each have their own. Any other format code writes no file and changes no request state
        /// here. The other indices, as bound to the query parameters below, are 0 payroll, 1 bank
        /// group, 2 bank, 3 account, 4 scheme group and 5 origin group.
        /// </summary>
        public void Ejecutar()
        {
            // These two names are handed to inicializarGeneracionArchivo in every branch.
            string SNPS = "BancoDorlenexArchivo";
            string Concepto = "BancoDorlenex";
            StringBuilder Linea = new StringBuilder();
            int Formato = 0;
            int iCaracteres = 0;
            DateTime FechaCorte;
            DateTime Fechabanco;
            string strEmpresa,strCodBanco;

            string strTipoDocumento = "0";
            string strTipoCuenta = "0";

            // deSuma holds one line's net amount in truncated cents. deSumaTot and TotRegistros
            // are accumulated only in format 3, where they feed the footer.
            decimal deSuma = 0;
            decimal deSumaTot = 0;
            decimal TotRegistros = 0;



            try
            {
                // Parameters arrive as objects and are turned into text and parsed again. A type F
                // parameter has already been parsed as a date by ResultadoParametro, so parameters
                // 6 and 7 are rendered with ToString and parsed back with DateTime.Parse under the
                // current culture. A non-numeric format code throws and lands in the catch block.
                Formato = int.Parse(ResultadoParametro(8).ToString());
                FechaCorte = DateTime.Parse(ResultadoParametro(6).ToString());
                Fechabanco = DateTime.Parse(ResultadoParametro(7).ToString());

                // This block writes the headers first and the details second on one connection, so
                // all type-1 lines come before any type-2 line.
                if (Formato == 1 || Formato == 4 || Formato == 5 || Formato==6 || Formato==7 )
                {

                    // The using statement disposes the connection on exit, and the finally block
                    // at the end of Ejecutar also closes the field if it is still open.
                    using (cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        // inicializarGeneracionArchivo must come before any EscribirLinea call.
                        // TerminarGeneracionArchivo and InsertarArchivoPlano close the sequence
                        // after both readers finish.
                        prcHerramientas.inicializarGeneracionArchivo(SNPS, Concepto, bArchivoBase);
                        using (IDbCommand cmm = Motor.CrearCommand())
                        {
                            // Selects one row per account of the company whose bank and account
                            // number match parameters 2 and 3. Column 8, CodigoOficina, is the
                            // account number again, and the loop reads its first three characters.
                            // Some company columns are selected more than once, but the loop reads
                            // only columns 0 to 9, by position.
                            cmm.CommandText =
                                " Select 1 as TipoRegistro," + Motor.Sql.Owner() + "  AliasNumero_FRTH('BANBOGTIPOCUEN',BEm.Tipocuenta) AS TipoCuenta,  BEm.Cuenta as NumeroCuenta, Emp.Empresa as Empresa, Emp.NitEmpresa, Emp.DigitoVerificacion as Nit, '001' as Tipo, '0001' as Ciudad, BEm.Cuenta as CodigoOficina, 'N' as DocumentoEmpresa, BEm.Cuenta, Emp.Empresa, Emp.Empresa as Empresa2 " +
                              " From    Empresa_TPP Emp, BancosEmpresa_TCL BEm " +
                            " Where  Emp.CodEmpresa = BEm.CodEmpresa " +
                                      " And BEm.CodBanco =" + Motor.CrearParam(cmm, "Banco") +
                                      " And BEm.Cuenta =" + Motor.CrearParam(cmm, "Cuenta");
                             // Values are bound after CrearParam has placed the named markers in
                             // the text, so the names here must match those used when building
                             // CommandText.
                             Motor.ValorParam(cmm, "Banco", ResultadoParametro(2)); Motor.ValorParam(cmm, "Cuenta", ResultadoParametro(3)); 
                            cmm.Connection = cnBD;
                            using (IDataReader drr = cmm.ExecuteReader())
                            {
                            // Every matching account row yields its own header line. With no match
                            // no header is written, yet the detail section below still runs.
                            while (drr.Read())
                            {
                                Linea.Clear();
                                // Takes the first three characters of the account number as an
                                // integer. For example, an account of '04512345678' gives 45,
                                // which LPad writes back to three places. An account shorter than
                                // three characters, or whose first three characters are not an
                                // integer, throws, and the request ends in error.
                                iCaracteres = int.Parse(drr.GetValue(8).ToString().Substring(0, 3)); 
                                //Encabezado
                                if (Formato == 1)
                                {
                                    // Format 1 header: record type, cut-off date as yyyyMMdd, 24
                                    // zeros, account type alias, 6 zeros, account number to 11,
                                    // company name through LPad to 40 with spaces, NIT joined to
                                    // its check digit to 11, the fixed type and city columns, bank
                                    // date, the three-digit value from above, column 9 and 129
                                    // trailing spaces.
                                    Linea.Append(drr.GetValue(0).ToString());
                                    Linea.Append(FechaCorte.ToString("yyyyMMdd"));
                                    Linea.Append("0".PadLeft(24, '0'));
                                    Linea.Append(drr.GetValue(1).ToString());
                                    Linea.Append("0".PadLeft(6, '0'));
                                    Linea.Append(Funcion.LPad(drr.GetValue(2).ToString(), 11, '0'));
                                    Linea.Append(Funcion.LPad(drr.GetValue(3).ToString(), 40, ' '));
                                    // NitEmpresa is trimmed before the check digit is appended;
                                    // for example, '900123456 ' and '7' become '9001234567' ahead
                                    // of the padding to 11.
                                    Linea.Append(Funcion.LPad(drr.GetValue(4).ToString().Trim() + drr.GetValue(5).ToString(), 11, '0'));
                                    Linea.Append(drr.GetValue(6).ToString());
                                    Linea.Append(drr.GetValue(7).ToString());
                                    Linea.Append(Fechabanco.ToString("yyyyMMdd"));
                                    Linea.Append(Funcion.LPad(iCaracteres.ToString(), 3 ,'0'));
                                    Linea.Append(drr.GetValue(9).ToString());
                                    // PadLeft on a one-character string gives 129 spaces in total,
                                    // just as the "0".PadLeft calls above give exactly 24 and 6
                                    // zeros.
                                    Linea.Append(" ".PadLeft(129, ' '));
                                }
                                // Formats 4, 5 and 7 share one header. It differs from format 1 in
                                // three ways: eight zeros replace the six zeros plus account
                                // number, column 8 goes through LPad to 9, and the company name
                                // goes through RPad instead of LPad.
                                if (Formato == 4 || Formato == 5 || Formato==7)
                                {
                                    Linea.Append(drr.GetValue(0).ToString());
                                    Linea.Append(FechaCorte.ToString("yyyyMMdd"));
                                    Linea.Append("0".PadLeft(24, '0'));
                                    Linea.Append(drr.GetValue(1).ToString());
                                    Linea.Append("00000000");
                                    Linea.Append(Funcion.LPad(drr.GetValue(8).ToString(), 9, '0'));
                                    Linea.Append(Funcion.RPad(drr.GetValue(3).ToString(), 40, ' '));
                                    Linea.Append(Funcion.LPad(drr.GetValue(4).ToString().Trim() + drr.GetValue(5).ToString(), 11, '0'));
                                    Linea.Append(drr.GetValue(6).ToString());
                                    Linea.Append(drr.GetValue(7).ToString());
                                    Linea.Append(Fechabanco.ToString("yyyyMMdd"));
                                    Linea.Append(Funcion.LPad(iCaracteres.ToString(), 3 ,'0'));
                                    Linea.Append(drr.GetValue(9).ToString());
                                    Linea.Append(" ".PadLeft(129, ' '));
                                }
                                // The format 6 header follows format 1, except that the company
                                // name goes through RPad and 80 more spaces follow the 129.
                                if (Formato == 6)
                                {
                                    Linea.Append(drr.GetValue(0).ToString());
                                    Linea.Append(FechaCorte.ToString("yyyyMMdd"));
                                    Linea.Append("0".PadLeft(24, '0'));
                                    Linea.Append(drr.GetValue(1).ToString());
                                    Linea.Append("0".PadLeft(6, '0'));
                                    Linea.Append(Funcion.LPad(drr.GetValue(2).ToString(), 11, '0'));
                                    Linea.Append(Funcion.RPad(drr.GetValue(3).ToString(), 40, ' '));//full empresa
                                    Linea.Append(Funcion.LPad(drr.GetValue(4).ToString().Trim() + drr.GetValue(5).ToString(), 11, '0'));
                                    Linea.Append(drr.GetValue(6).ToString());
                                    Linea.Append(drr.GetValue(7).ToString());
                                    Linea.Append(Fechabanco.ToString("yyyyMMdd"));
                                    Linea.Append(Funcion.LPad(iCaracteres.ToString(), 3 ,'0'));
                                    Linea.Append(drr.GetValue(9).ToString());
                                    Linea.Append(" ".PadLeft(129, ' '));
                                    Linea.Append(Funcion.LPad(" ", 80, ' '));
                                }                        

                                // Linea is reassigned to the builder that
                                // ReemplazarCaracteresEspeciales returns, and Linea.Clear at the
                                // top of the loop then works on that builder.
                                if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                // GenerarNodoGuia receives the reader positioned on the current
                                // row, so it must run inside the loop before Read advances;
                                // EscribirLinea follows it for the same row.
                                prcHerramientas.GenerarNodoGuia(drr);
                                prcHerramientas.EscribirLinea(Linea, true);							
                                }                           
                            }
                        }
                        // Returns grouped rows per employee document and account. Ingresos and
                        // egresos are summed over the rows of payroll parameter 0 whose scheme
                        // lies in scheme group 4, whose origin lies in origin group 5 and whose
                        // bank lies in bank group 1, and only for employees flagged with a payroll
                        // account in InformacionBancaria_TPP. Column 18, the employee's city code,
                        // is also a grouping column, so two such cities give two rows.
                        using (IDbCommand cmd = Motor.CrearCommand())
                        {
                            cmd.CommandText =
                                " SELECT 2 as TipoRegistro," + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPODOC',Emp.CodTipoDocumento) as TipoDocumento, Emp.NUMDOCUMENTO,  Emp.Apellido1,  Emp.Apellido2,  Emp.Nombre1,  Emp.Nombre2,  '0' as Filler1, LBa.Tipocuenta,  LBa.NumCuenta,  Sum(SIE.SumaIngresos),  Sum(SIE.SumaEgresos),  'A' as Filler2, '000' as Filler3, Ban.CODSUPERBANCARIA,   '0001' as Ciudad, 'N' as Fax, 'N' as ArcAdicional, i.CodCiudad as CiudadDestino " +
                                "FROM \t Empleado_TPP Emp, LiquidacionBase_TCL LBa,  Banco_TH Ban, SumaIngresosEgresos_VICL SIE, EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD, BANCOGRUPODET_TCL BGD, InformacionBancaria_TPP i " +
                                "WHERE BGD.CodBanco  = Ban.CodBanco " +
                                "AND LBa.CodNomina = SIE.CodNomina " +
                                "AND LBa.NumVinculacion = SIE.NumVinculacion " +
                                "AND Emp.CodEmpleado = SIE.CodEmpleado " +
                                "AND Ban.CodBanco = LBa.CodBanco " +
                                "AND EGD.CodEsquema = SIE.CodEsquema " +
                                "AND GPD.CodProcedencia = SIE.CodProcedencia " +
                                "AND i.CodEmpleado = Emp.CodEmpleado " +
                                "AND i.CuentaNomina = 1 " +
                                "AND EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmd, "Esquemas") +
                                " AND GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmd, "Procedencias") +
                                " AND SIE.CodNomina =" + Motor.CrearParam(cmd, "Liquidacion") +
                                " AND BGD.CodBancoGrupo =" + Motor.CrearParam(cmd, "GrupoBanco") +
                                " Group by Emp.CodTipoDocumento, Emp.NUMDOCUMENTO,  Emp.Apellido1,  Emp.Apellido2,  Emp.Nombre1,  Emp.Nombre2,  LBa.Tipocuenta, LBa.NumCuenta, Ban.CODSUPERBANCARIA, i.CodCiudad";
                            // The detail section uses parameters 0, 1, 4 and 5; parameters 2 and 3
                            // only select the header account.
                            Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(4)); Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(5));
                            Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0)); Motor.ValorParam(cmd, "GrupoBanco", ResultadoParametro(1));


                            cmd.Connection = cnBD;
                            using (IDataReader dr = cmd.ExecuteReader())
                            {
                                // Each employee row gives one detail line, written through the
                                // same replacement, guide-node and write sequence as the headers.
                                while (dr.Read())
                                {
                                    Linea.Clear();
                                    //Nombre completo
                                    strEmpresa = dr.GetValue(3).ToString().Trim() + " " + dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim() + " " + dr.GetValue(6).ToString().Trim();
                                    // Joins both surnames and both given names with single spaces
                                    // and trims only the ends. For example, 'AP1', '', 'NOM1', ''
                                    // gives 'AP1  NOM1' with the inner double space kept; RPad
                                    // then fits the result to 40.
                                    strEmpresa=strEmpresa.Trim();


                                    // By position, column 8 is LBa.Tipocuenta and column 9 is
                                    // LBa.NumCuenta. So strTipoDocumento carries the account type
                                    // that goes through Decode, and strTipoCuenta carries the
                                    // account number written to 17; a null is replaced through Nvl
                                    // by the given fallback.
                                    strTipoDocumento = Funcion.Nvl(dr, 8, " ").ToString();
                                    strTipoCuenta = Funcion.Nvl(dr, 9, " ").ToString();

                                    // Net pay is ingresos minus egresos, turned into cents and
                                    // truncated toward zero. For example, 1500.555 minus 0.5 is
                                    // 1500.055; times 100 that is 150005.5, giving 150005. A net
                                    // of -12.349 gives -1234. A null sum makes decimal.Parse throw
                                    // and fails the whole request.
                                    deSuma = decimal.Parse(dr.GetValue(10).ToString()) - decimal.Parse(dr.GetValue(11).ToString());
                                    deSuma = decimal.Truncate(deSuma * new decimal(100));

                                    //'Detalle
                                    //30 'Cuenta
                                    //32 'Certificado
                                    //42 'CDT
                                    //19 'Precivica
                                    //43 'Tarjeta Credito
                                    //40 'CDAT
                                    //39 'Cartera
                                    //51 'Banco Extranjero
                                    //49 'Nacional de valores
                                    //52 'Financoomerciales

                                    if (Formato == 1)
                                    {
                                        // Format 1 detail: record type, document type alias,
                                        // document number to 11, full name to 40, the '0' filler,
                                        // the decoded account type, account number to 17, net
                                        // cents to 18, the fixed A and 000 columns, bank code from
                                        // column 14 to 3 (fallback "0"), the fixed city, 80
                                        // spaces, '0', 10 spaces, column 16, 48 spaces, column 17
                                        // and 8 spaces.
                                        Linea.Append(dr.GetValue(0).ToString());
                                        Linea.Append(dr.GetValue(1).ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));
                                        Linea.Append(Funcion.RPad(strEmpresa, 40, ' '));
                                        Linea.Append(dr.GetValue(7).ToString());

                                        //Se aplica Decode(strTipoDocumento,'C','1','1','2','A','2','2','1','0'
                                        Linea.Append(Funcion.Decode(strTipoDocumento, "C", "1", "1", "2", "A", "2", "2", "1", "0"));


                                        Linea.Append(Funcion.RPad(strTipoCuenta, 17, ' '));
                                        Linea.Append(Funcion.LPad(deSuma.ToString(), 18, '0'));
                                        Linea.Append(dr.GetValue(12).ToString());
                                        Linea.Append(dr.GetValue(13).ToString());
                                        Linea.Append(Funcion.LPad(Funcion.Nvl(dr, 14, "0").ToString(), 3, '0'));
                                        Linea.Append(dr.GetValue(15).ToString());
                                        Linea.Append(Funcion.LPad(" ", 80, ' '));
                                        Linea.Append("0");
                                        Linea.Append(Funcion.LPad(" ", 10, ' '));
                                        Linea.Append(dr.GetValue(16).ToString());
                                        Linea.Append(Funcion.LPad(" ", 48, ' '));
                                        Linea.Append(dr.GetValue(17).ToString());
                                        Linea.Append(Funcion.LPad(" ", 8, ' '));

                                    }

                                    // Format 4 matches format 1 up to column 16, then ends with 57
                                    // spaces instead of 48 spaces, column 17 and 8 spaces.
                                    if (Formato == 4)
                                    {
                                        Linea.Append(dr.GetValue(0).ToString());
                                        Linea.Append(dr.GetValue(1).ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));
                                        Linea.Append(Funcion.RPad(strEmpresa, 40, ' '));
                                        Linea.Append(dr.GetValue(7).ToString());

                                        //Se aplica Decode(strTipoDocumento,'C','1','1','2','A','2','2','1','0'
                                        Linea.Append(Funcion.Decode(strTipoDocumento, "C", "1", "1", "2", "A", "2", "2", "1", "0"));


                                        Linea.Append(Funcion.RPad(strTipoCuenta, 17, ' '));
                                        Linea.Append(Funcion.LPad(deSuma.ToString(), 18, '0'));
                                        Linea.Append(dr.GetValue(12).ToString());
                                        Linea.Append(dr.GetValue(13).ToString());
                                        Linea.Append(Funcion.LPad(Funcion.Nvl(dr, 14, "0").ToString(), 3, '0'));
                                        Linea.Append(dr.GetValue(15).ToString());
                                        Linea.Append(Funcion.LPad(" ", 80, ' '));
                                        Linea.Append("0");
                                        Linea.Append(Funcion.LPad(" ", 10, ' '));
                                        Linea.Append(dr.GetValue(16).ToString());
                                        Linea.Append(Funcion.LPad(" ", 48 + 9, ' '));
                                    }

                                    // Format 5 ends with a literal N and eight spaces where format
                                    // 1 writes column 17 and eight spaces.
                                    if (Formato == 5)
                                    {
                                        Linea.Append(dr.GetValue(0).ToString());
                                        Linea.Append(dr.GetValue(1).ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));
                                        Linea.Append(Funcion.RPad(strEmpresa, 40, ' '));
                                        Linea.Append(dr.GetValue(7).ToString());

                                        //Se aplica Decode(strTipoDocumento,'C','1','1','2','A','2','2','1','0'
                                        Linea.Append(Funcion.Decode(strTipoDocumento, "C", "1", "1", "2", "A", "2", "2", "1", "0"));


                                        Linea.Append(Funcion.RPad(strTipoCuenta, 17, ' '));
                                        Linea.Append(Funcion.LPad(deSuma.ToString(), 18, '0'));
                                        Linea.Append(dr.GetValue(12).ToString());
                                        Linea.Append(dr.GetValue(13).ToString());
                                        Linea.Append(Funcion.LPad(Funcion.Nvl(dr, 14, "0").ToString(), 3, '0'));
                                        Linea.Append(dr.GetValue(15).ToString());
                                        Linea.Append(Funcion.LPad(" ", 80, ' '));
                                        Linea.Append("0");
                                        Linea.Append(Funcion.LPad(" ", 10, ' '));
                                        Linea.Append(dr.GetValue(16).ToString());
                                        Linea.Append(Funcion.LPad(" ", 48, ' '));
                                        Linea.Append("N");
                                        Linea.Append("        ");

                                    }
                                    // Format 6 splits format 1's 48-space filler into 8, 16, 11
                                    // and 13 spaces (still 48 in total), then ends with a literal
                                    // N and 8 spaces.
                                    if (Formato == 6)
                                    {
                                        Linea.Append(dr.GetValue(0).ToString());
                                        Linea.Append(dr.GetValue(1).ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));
                                        Linea.Append(Funcion.RPad(strEmpresa, 40, ' '));
                                        Linea.Append(dr.GetValue(7).ToString());

                                        //Se aplica Decode(strTipoDocumento,'C','1','1','2','A','2','2','1','0'
                                        Linea.Append(Funcion.Decode(strTipoDocumento, "C", "1", "1", "2", "A", "2", "2", "1", "0"));


                                        Linea.Append(Funcion.RPad(strTipoCuenta, 17, ' '));
                                        Linea.Append(Funcion.LPad(deSuma.ToString(), 18, '0'));
                                        Linea.Append(dr.GetValue(12).ToString());
                                        Linea.Append(dr.GetValue(13).ToString());
                                        Linea.Append(Funcion.LPad(Funcion.Nvl(dr, 14, "0").ToString(), 3, '0'));
                                        Linea.Append(dr.GetValue(15).ToString());


                                        Linea.Append(Funcion.LPad(" ", 80, ' '));
                                        Linea.Append("0");
                                        Linea.Append(Funcion.LPad(" ", 10, ' '));
                                        Linea.Append(dr.GetValue(16).ToString());
                                        Linea.Append(Funcion.LPad(" ", 48 - 40, ' '));//Filler

                                        Linea.Append(Funcion.LPad(" ", 16, ' '));
                                        Linea.Append(Funcion.LPad(" ", 11, ' '));
                                        Linea.Append(Funcion.LPad(" ", 13, ' '));

                                      
                                        Linea.Append("N");

                                        Linea.Append(Funcion.LPad(" ", 8, ' '));

                                    }
                                    // Format 7 replaces the fixed city column 15 with the
                                    // employee's city from column 18, and it ends like format 5.
                                    if (Formato == 7)
                                    {
                                        Linea.Append(dr.GetValue(0).ToString());
                                        Linea.Append(dr.GetValue(1).ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));
                                        Linea.Append(Funcion.RPad(strEmpresa, 40, ' '));
                                        Linea.Append(dr.GetValue(7).ToString());

                                        //Se aplica Decode(strTipoDocumento,'C','1','1','2','A','2','2','1','0'
                                        Linea.Append(Funcion.Decode(strTipoDocumento, "C", "1", "1", "2", "A", "2", "2", "1", "0"));


                                        Linea.Append(Funcion.RPad(strTipoCuenta, 17, ' '));
                                        Linea.Append(Funcion.LPad(deSuma.ToString(), 18, '0'));
                                        Linea.Append(dr.GetValue(12).ToString());
                                        Linea.Append(dr.GetValue(13).ToString());
                                        Linea.Append(Funcion.LPad(Funcion.Nvl(dr, 14, "0").ToString(), 3, '0'));
                                        // A null city reads as an empty string through
                                        // DBNull.ToString and is written as 0001; any other value
                                        // goes through LPad to 4 with zeros.
                                        Linea.Append(Funcion.LPad(dr.GetValue(18).ToString()==""?"0001":dr.GetValue(18).ToString(), 4, '0'));


                                        Linea.Append(Funcion.LPad(" ", 80, ' '));
                                        Linea.Append("0");
                                        Linea.Append(Funcion.LPad(" ", 10, ' '));
                                        Linea.Append(dr.GetValue(16).ToString());
                                        Linea.Append(Funcion.LPad(" ", 48, ' '));

                                      
                                        Linea.Append("N");

                                        Linea.Append("        ");

                                    }


                                    // Same per-row order as the headers: optional character
                                    // replacement, guide node from the current row, then the
                                    // write.
                                    if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                        prcHerramientas.GenerarNodoGuia(dr);
									prcHerramientas.EscribirLinea(Linea, true);
								    }
							    }
                        }

                        // Only after both readers are done is the file closed, stored as TXT
                        // against the request, and the request marked finished. An exception
                        // before this point skips all three steps.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
						bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
					}
				}
                // Format 2 repeats the format 1 layout with its own queries. Its header matches
                // the format 1 header, and its detail differs only in how the bank code column is
                // built.
                if (Formato == 2)
                {

                    using (cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        prcHerramientas.inicializarGeneracionArchivo(SNPS, Concepto, bArchivoBase);
                        using (IDbCommand cmm = Motor.CrearCommand())
                        {
                            // This header query selects exactly the ten columns that the loop
                            // reads by position; column 8 is again the account number.
                            cmm.CommandText =
                            " Select 1 as TipoRegistro," + Motor.Sql.Owner() + "  AliasNumero_FRTH('BANBOGTIPOCUEN',BEm.Tipocuenta) AS TipoCuenta,  BEm.Cuenta AS NumeroCuenta,  Emp.Empresa,  Emp.NitEmpresa,  Emp.DigitoVerificacion,  '001' as Tipo, '0001' as Ciudad, BEm.Cuenta AS CodigoOficina,  'N' as DocumentoEmpresa " +
                              " From    Empresa_TPP Emp, BancosEmpresa_TCL BEm " +
                            " Where  Emp.CodEmpresa = BEm.CodEmpresa " +
                                      " And BEm.CodBanco =" + Motor.CrearParam(cmm, "Banco") +
                                      " And BEm.Cuenta =" + Motor.CrearParam(cmm, "Cuenta");
                            Motor.ValorParam(cmm, "Banco", ResultadoParametro(2)); Motor.ValorParam(cmm, "Cuenta", ResultadoParametro(3)); 
                            cmm.Connection = cnBD;
                            using (IDataReader drr = cmm.ExecuteReader())
                            {
                            while (drr.Read())
                            {
                                Linea.Clear();
                                // Same three-character rule as the format 1 header; a short or
                                // non-numeric account fails the request.
                                iCaracteres = int.Parse(drr.GetValue(8).ToString().Substring(0, 3)); 
                                //Encabezado
                                    Linea.Append(drr.GetValue(0).ToString());
                                    Linea.Append(FechaCorte.ToString("yyyyMMdd"));
                                    Linea.Append("0".PadLeft(24, '0'));
                                    Linea.Append(drr.GetValue(1).ToString());
                                    Linea.Append("0".PadLeft(6, '0'));
                                    Linea.Append(Funcion.LPad(drr.GetValue(2).ToString(), 11, '0'));
                                    Linea.Append(Funcion.LPad(drr.GetValue(3).ToString(), 40, ' '));
                                    Linea.Append(Funcion.LPad(drr.GetValue(4).ToString().Trim() + drr.GetValue(5).ToString(), 11, '0'));
                                    Linea.Append(drr.GetValue(6).ToString());
                                    Linea.Append(drr.GetValue(7).ToString());
                                    Linea.Append(Fechabanco.ToString("yyyyMMdd"));
                                    Linea.Append(Funcion.LPad(iCaracteres.ToString(), 3 ,'0'));
                                    Linea.Append(drr.GetValue(9).ToString());
                                    Linea.Append(" ".PadLeft(129, ' '));

                                if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                prcHerramientas.GenerarNodoGuia(drr);
                                prcHerramientas.EscribirLinea(Linea, true);							
                                }                           
                            }
                        }
                        using (IDbCommand cmd = Motor.CrearCommand())
                        {
                            // Same filters as the format 1 detail query but without the city
                            // column, so there is no column 18 and rows are grouped without it.
                            cmd.CommandText =
                                " Select 2 as TipoRegistro," + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPODOC',Emp.CodTipoDocumento) AS TipoDocumento,  Emp.NUMDOCUMENTO,  Emp.Apellido1,  Emp.Apellido2,  Emp.Nombre1,  Emp.Nombre2,  '0' as Filler1, LBa.Tipocuenta,  LBa.NumCuenta,  Sum(SIE.SumaIngresos),  Sum(SIE.SumaEgresos),  'A' as Filler2, '000' as Filler3, Ban.CODSUPERBANCARIA,   '0001' as Ciudad, 'N' as Fax, 'N' as ArcAdicional " +
                                "From \t Empleado_TPP Emp, LiquidacionBase_TCL LBa,  Banco_TH Ban, SumaIngresosEgresos_VICL SIE, EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD, BANCOGRUPODET_TCL BGD, InformacionBancaria_TPP i " +
                                "WHERE BGD.CodBanco  = Ban.CodBanco " +
                                "AND LBa.CodNomina = SIE.CodNomina " +
                                "AND LBa.NumVinculacion = SIE.NumVinculacion " +
                                "AND Emp.CodEmpleado = SIE.CodEmpleado " +
                                "AND Ban.CodBanco = LBa.CodBanco " +
                                "AND EGD.CodEsquema = SIE.CodEsquema " +
                                "AND GPD.CodProcedencia = SIE.CodProcedencia " +
                                "AND i.CodEmpleado = Emp.CodEmpleado " +
                                "AND i.CuentaNomina = 1 " +
                                "AND EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmd, "Esquemas") +
                                " AND GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmd, "Procedencias") +
                                " AND SIE.CodNomina =" + Motor.CrearParam(cmd, "Liquidacion") +
                                " AND\tBGD.CodBancoGrupo =" + Motor.CrearParam(cmd, "GrupoBanco") +
                                " Group by Emp.CodTipoDocumento, Emp.NUMDOCUMENTO, Emp.Apellido1,  Emp.Apellido2,  Emp.Nombre1,  Emp.Nombre2,   LBa.Tipocuenta, LBa.NumCuenta, Ban.CODSUPERBANCARIA";
                            Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(4)); Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(5));
                            Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0)); Motor.ValorParam(cmd, "GrupoBanco", ResultadoParametro(1));


                            cmd.Connection = cnBD;
                            using (IDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    Linea.Clear();
                                    //Nombre completo
                                    strEmpresa = dr.GetValue(3).ToString().Trim() + " " + dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim() + " " + dr.GetValue(6).ToString().Trim();
                                    strEmpresa=strEmpresa.Trim();

                                    // The bank code fallback here is a char rather than a string,
                                    // and the resulting text is passed through Decode before the
                                    // padding to 3 below.
                                    strCodBanco = Funcion.Nvl(dr, 14, '0').ToString();

                                    strTipoDocumento = Funcion.Nvl(dr, 8, " ").ToString();
                                    strTipoCuenta = Funcion.Nvl(dr, 9, " ").ToString();


                                    deSuma = decimal.Parse(dr.GetValue(10).ToString()) - decimal.Parse(dr.GetValue(11).ToString());
                                    deSuma = decimal.Truncate(deSuma * new decimal(100));

                                    //'Detalle
                                    //30 'Cuenta
                                    //32 'Certificado
                                    //42 'CDT
                                    //19 'Precivica
                                    //43 'Tarjeta Credito
                                    //40 'CDAT
                                    //39 'Cartera
                                    //51 'Banco Extranjero
                                    //49 'Nacional de valores
                                    //52 'Financoomerciales

 
                                   
                                    {
                                        // The braces around this layout form a plain block with no
                                        // condition, so this detail layout is written for every
                                        // format 2 row.
                                        Linea.Append(dr.GetValue(0).ToString());
                                        Linea.Append(dr.GetValue(1).ToString());
                                        Linea.Append(Funcion.LPad(dr.GetValue(2).ToString().Trim(), 11, '0'));
                                        Linea.Append(Funcion.RPad(strEmpresa, 40, ' '));
                                        Linea.Append(dr.GetValue(7).ToString());

                                        //Se aplica Decode(strTipoDocumento,'C','1','1','2','A','2','2','1','0'
                                        Linea.Append(Funcion.Decode(strTipoDocumento, "C", "1", "1", "2", "A", "2", "2", "1", "0"));


                                        Linea.Append(Funcion.RPad(strTipoCuenta, 17, ' '));
                                        Linea.Append(Funcion.LPad(deSuma.ToString(), 18, '0'));
                                        Linea.Append(dr.GetValue(12).ToString());
                                        Linea.Append(dr.GetValue(13).ToString());


                                        // The bank code passes through Decode, with itself as the
                                        // last argument, before LPad fits it to 3 with zeros.
                                        Linea.Append(Funcion.LPad(Funcion.Decode( strCodBanco, "30", "32", "42", "19", "43", "40","39","51","49","52",strCodBanco ).ToString(), 3, '0'));
                                        Linea.Append(dr.GetValue(15).ToString());

                                        Linea.Append(Funcion.LPad(" ", 80, ' '));
                                        Linea.Append("0");
                                        Linea.Append(Funcion.LPad(" ", 10, ' '));
                                        Linea.Append(dr.GetValue(16).ToString());
                                        Linea.Append(Funcion.LPad(" ", 48, ' '));
                                        Linea.Append(dr.GetValue(17).ToString());
                                        Linea.Append(Funcion.LPad(" ", 8, ' '));

                                    }



                                    if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                        prcHerramientas.GenerarNodoGuia(dr);
									prcHerramientas.EscribirLinea(Linea, true);
								    }
							    }
                        }

                        // Same closing sequence as the format 1 block: close, store as TXT, then
                        // mark the request finished.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
						bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
					}
				}



                // Format 3 writes no header: one detail line per grouped employee account, then a
                // single footer carrying the count and the net total of those lines.
                if (Formato == 3)
                {
                    using (cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        prcHerramientas.inicializarGeneracionArchivo(SNPS, Concepto, bArchivoBase);
                        using (IDbCommand cmm = Motor.CrearCommand())
                        {
                            // Groups by company NIT, employee document, account number and account
                            // type, summing ingresos and egresos for the chosen payroll, bank
                            // group, scheme group and origin group. Empresa_TPP is restricted to
                            // code 1 and joined to no other table, so its NIT repeats on every
                            // row.
                            cmm.CommandText =
                                " SELECT e.nitempresa, " +
                                " emp.numdocumento, " +
                                " lba.numcuenta, " +
                                " lba.tipocuenta, " +
                                " SUM(sie.sumaingresos), " +
                                " SUM(sie.sumaegresos) " +
                                " From Empleado_TPP Emp, LiquidacionBase_TCL LBa, "  +
                                                " SumaIngresosEgresos_VICL SIE, EsquemaGrupoDet_TCL EGD, "  +
                                                " GrupoProcedenciaDet_TCL GPD, BancoGrupoDet_TCL BGD, Banco_TH Ban, Empresa_TPP e " +
                                " WHERE LBa.CodNomina = SIE.CodNomina " +
                                " AND LBa.NumVinculacion = SIE.NumVinculacion " +
                                " AND EGD.CodEsquema = SIE.CodEsquema " +
                                " AND GPD.CodProcedencia = SIE.CodProcedencia " +
                                " AND Emp.CodEmpleado = SIE.CodEmpleado " +
                                " AND LBa.CodBanco = BGD.CodBanco " +
                                " AND Ban.CodBanco = LBa.CodBanco " +
                                " AND BGD.CodBancoGrupo =" + Motor.CrearParam(cmm, "GrupoBanco") +
                                " AND EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmm, "Esquemas") +
                                " AND GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmm, "Procedencias") +
                                " AND SIE.CodNomina =" + Motor.CrearParam(cmm, "Liquidacion") +
                                         " AND e.codempresa=1" +
                                " GROUP BY e.nitempresa, " +
                                " emp.numdocumento, " +
                                " lba.numcuenta, " +
                                " lba.tipocuenta ";
                            Motor.ValorParam(cmm, "Esquemas", ResultadoParametro(4)); Motor.ValorParam(cmm, "Procedencias", ResultadoParametro(5));
                            Motor.ValorParam(cmm, "Liquidacion", ResultadoParametro(0)); Motor.ValorParam(cmm, "GrupoBanco", ResultadoParametro(1));
                            cmm.Connection = cnBD;

                            using (IDataReader drr = cmm.ExecuteReader())
                            {
								while (drr.Read())
								{
                                    Linea.Clear();

									// Column 3 is the account type, passed to Decode for the
									// one-character type field; column 2 is the account number.
									strTipoCuenta = Funcion.Nvl(drr, 3, " ").ToString();
									// Net pay in cents, truncated toward zero; for example,
									// 2500.999 gives 250099.
									deSuma = decimal.Parse(drr.GetValue(4).ToString()) - decimal.Parse(drr.GetValue(5).ToString());
									deSuma = decimal.Truncate(deSuma * new decimal(100));
									strTipoDocumento = drr.GetValue(2).ToString();
									// The running total is kept in the same truncated cents that
									// each detail line writes.
									deSumaTot = deSumaTot + deSuma;
									// Counts the written detail lines for the footer. It is a
									// decimal built up from zero by increments, so ToString gives
									// plain digits such as 3, which the footer pads to
									// 000000000000003.
									TotRegistros++;

									// Detail layout: a fixed prefix, company NIT to 13, document
									// number to 12, a fixed three-digit code, account number to
									// 17, the decoded account type, net cents to 16, a fixed
									// description padded to 45, and a fixed contact text padded to
									// 42.
									Linea.Append("L00645");
									Linea.Append(Funcion.LPad(drr.GetValue(0).ToString(), 13, '0'));
									Linea.Append(Funcion.LPad(drr.GetValue(1).ToString(), 12, '0'));
									Linea.Append("036");
									Linea.Append(Funcion.RPad(Funcion.Nvl(drr, 2, ' ').ToString(), 17, ' '));
									Linea.Append(Funcion.Decode(strTipoCuenta, "C", "1", "A", "2", "2", "1", "1", "2", "2"));
									Linea.Append(Funcion.LPad(deSuma.ToString(), 16, '0'));
									Linea.Append("PAGO NOMINA".PadRight(45, ' '));
									Linea.Append("contacto@pagos.example".PadRight(42, ' '));
									if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                        prcHerramientas.GenerarNodoGuia(drr);
									prcHerramientas.EscribirLinea(Linea, true);
								}
							}

                            // The footer starts from a new builder, so nothing from the last
                            // detail line carries over.
                            Linea = new StringBuilder();
                            Linea.Append("FOOTER");
                            Linea.Append(TotRegistros.ToString().PadLeft(15,'0'));
                            // The footer writes the total in cents padded to 15. For example,
                            // a net total of 1500.00 is 150000 cents and gives 000000000150000.
                            // With zero rows the footer carries 15 zeros for the count and 15
                            // zeros for the total.
                            Linea.Append(deSumaTot.ToString().PadLeft(15,'0'));
                            // The footer is 6 + 15 + 15 + 119 characters when both numbers fit in
                            // 15 digits; PadLeft never shortens, so a longer value widens the
                            // line.
                            Linea.Append(" ".PadLeft(119,' '));

                            // The footer goes through the same replacement step as the details but
                            // gets no guide node, since no reader row backs it.
                            if (bCterEspeciales) Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                            prcHerramientas.EscribirLinea(Linea, true);
                            // Unlike the other branches, closing, storing and the state change
                            // happen inside the command's using block, after the reader has been
                            // disposed.
                            prcHerramientas.TerminarGeneracionArchivo();
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                    }

                }
            }
            catch (Exception Excepcion)
            {
                // Any failure in any branch lands here, including parse errors on parameters or
                // row values. The file is then not closed or stored by this method, and the
                // request gets the full exception text as its error message.
                UtilHG.EventoCatch(Excepcion);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Excepcion.ToString());
            }
            finally { if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close(); }
        }
        /// <summary>
        /// Must run before Ejecutar: it stores the XML and request code that ResultadoParametro and
        /// every state change read, and it marks the request as in process. The PeticionBD built in
        /// the constructor is replaced here.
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
        #endregion //Metodos Publicos
        #region Metodos Privados
        /// <summary>
        /// Returns the value of the Param at position iIndex inside PeticionReporte/Params, parsing
        /// the whole XML anew on each call; Ejecutar calls it for indices 0 to 8. An index past the
        /// last Param gives a null node and a NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodResultado;
            object ResultadoParametro;
			string sTipoDato;


            XmlDocument xmlParamsDocumento = new XmlDocument();
            xmlParamsDocumento.LoadXml(sParamXML);
            XmlNode Raiz = xmlParamsDocumento.GetElementsByTagName("PeticionReporte").Item(0);
            XmlNode oParam = Raiz.SelectSingleNode("Params").SelectNodes("Param").Item(iIndex);

            // Cod must parse as a decimal, or the call throws.
            iCodResultado = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = oParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F values are read as dates in yyyy/MM/dd. With a null provider the '/' stands
            // for the current culture's date separator, and a mismatch throws FormatException. Any
            // other type returns the raw text.
            if (sTipoDato == "F")
				ResultadoParametro = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
				ResultadoParametro = oParam.SelectSingleNode("Valor").InnerText.ToString();

            return ResultadoParametro;
        }
        #endregion
    }
}
