/*
 * Builds a fixed-width payroll bank-transfer text file for one report request and records the
 * outcome on that request. A caller first runs Inicializar with the request XML, the request code
 * and two flags, which puts the request in process. Ejecutar then reads its inputs from that XML
 * through ResultadoParametro and picks a layout by the numeric type parameter. Types 1, 2 and 4 to
 * 8 write one header line per matching company account row, then one detail line per employee
 * payment; type 3 writes detail lines and a closing total line. Every line goes through the
 * prcHerramientas helper, which is initialized, fed line by line, terminated and stored within one
 * open connection. On success the request is marked finished, and any exception marks it failed
 * with the exception text.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

using EVROLIN.HG.Comun;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD. The engine passed to the base is shared with
    /// every helper created in the constructor, and the fields below carry the request state from
    /// Inicializar into Ejecutar.
    /// </summary>
    public class BancoDorlenexArchivoV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File writer. Every branch calls inicializarGeneracionArchivo first, then GenerarNodoGuia
        /// and EscribirLinea once per line, then TerminarGeneracionArchivo and
        /// InsertarArchivoPlano, and all branches keep that order.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach it
        /// after a failure. It stays null until a branch creates a connection on this instance.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Request-status writer. Inicializar replaces the instance made in the constructor before
        /// it marks the request in process.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Formatting helper whose LPad, RPad, Nvl and Decode calls build each fixed-width field of
        /// the output lines.
        /// </summary>
        UtilHG Funcion;
        /// <summary>
        /// Request XML set by Inicializar and parsed again on every ResultadoParametro call. While
        /// it is still empty, the first parameter read throws and Ejecutar records an error.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request code used for every status change and for storing the finished file. It is zero
        /// until Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, every written line, including the type 3 footer, is passed through
        /// ReemplazarCaracteresEspeciales before EscribirLinea.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and to InsertarArchivoPlano in every
        /// branch.
        /// </summary>
        private bool bArchivoBase;
        private UtilRptBD Util;

        /// <summary>
        /// Hands the engine to BaseBD and builds the helpers from the base's Motor, so queries,
        /// file writing and status updates all go through the same engine. The request itself is
        /// not known until Inicializar runs.
        /// </summary>
        public BancoDorlenexArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Overload taking an object so callers that pass a state argument can start the run. The
        /// argument is never read, and the call goes straight to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Produces the whole file for the request in one call. Values of the type parameter
        /// outside 1 to 8 match no branch: nothing is written, and the request keeps the status set
        /// by Inicializar.
        /// </summary>
        public void Ejecutar()
        {
            // The process name and flat-file name are handed to inicializarGeneracionArchivo in
            // each branch.
            string cNombreProc = "BancoDorlenexArchivoV2";
            string cNombrePlano = "BancoDorlenex";
            StringBuilder sb = new StringBuilder();
            // Vars proceso
            Int32 iTipo;
            Int32 iDigitosCuenta;
            DateTime dFechaDato, dFechaEnvio;
            string cTipoCuenta, cTercero, cMensaje, cDescripcion;
            // cNumCuenta keeps its starting "0" if the type 3 query returns no rows, so the footer
            // then carries fifteen zeros in its account field.
            String cDigitoEntidad = "0";
            String cNumCuenta = "0";
            decimal nSumaIngresos;
            // Only the type 3 branch adds to this total. It is in cents, because each added amount
            // has already been multiplied by 100 and truncated.
            decimal nTotNomina = 0;
            try
            {
                // Parameter positions are fixed: 0 payroll, 1 bank group, 2 bank, 3 account, 4
                // scheme group, 5 origin group, 6 and 7 the two dates, 8 the layout type, 9
                // message, 10 description, 11 legal person, 12 cost centre. These reads happen
                // before any connection opens, so a malformed value fails early and goes to the
                // catch block. A non-numeric type throws FormatException here.
                iTipo = Int32.Parse(ResultadoParametro(8).ToString());
                // A parameter whose TipoDato is F comes back as a DateTime, so ToString and Parse
                // round-trip it through the current culture. Any other type is parsed from its raw
                // text and must be in a form DateTime.Parse accepts.
                dFechaDato = DateTime.Parse(ResultadoParametro(6).ToString());
                dFechaEnvio = DateTime.Parse(ResultadoParametro(7).ToString());
                cMensaje = ResultadoParametro(9).ToString();
                cDescripcion = ResultadoParametro(10).ToString();
                // Types 1, 4, 5, 6 and 7 share the same two queries. Inside the loops, iTipo picks
                // which field layout is appended to each line.
                if (iTipo == 1 || iTipo == 4 || iTipo == 5 || iTipo == 6 || iTipo == 7)
                {
                    // The using block disposes the connection at the end of this branch. The same
                    // field is checked again in finally.
                    using (cnBD = Motor.CrearConnection())
                    {
                        // The file writer is set up only after the connection opens, so a failure
                        // to connect leaves no file started.
                        cnBD.Open();

                        //Proceso que prepara todo el ambiente para realizar la generación del archivo
                        prcHerramientas.inicializarGeneracionArchivo(cNombreProc, cNombrePlano, bArchivoBase);

                        //TIPO 1 (Crediban)
                        using (IDbCommand myCommand1 = Motor.CrearCommand())
                        {
                            // Header query: joins the company to its bank accounts and keeps rows
                            // for the bank and account given as parameters 2 and 3. Each matching
                            // row becomes one header line, and no row means no header. Column
                            // indexes: 0 record type, 1 account type alias, 2 and 8 both the
                            // account number, 3 company name, 4 tax id, 5 check digit, 6 and 7
                            // fixed codes, 9 a fixed 'N'.
                            myCommand1.CommandText = " SELECT  1 AS TipoRegistro, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPOCUEN',BEm.Tipocuenta) AS TipoCuenta, "
                                                        + " BEm.Cuenta AS NumeroCuenta, "
                                                        + " Emp.Empresa, "
                                                        + " Emp.NitEmpresa, "
                                                        + " Emp.DigitoVerificacion, "
                                                        + " '001' AS Tipo, "
                                                        + " '0001' AS Ciudad, "
                                                        + " BEm.Cuenta AS CodigoOficina, "
                                                        + " 'N' AS DocumentoEmpresa "
                                                    + " FROM "
                                                        + " Empresa_TPP Emp, "
                                                        + " BancosEmpresa_TCL BEm "
                                                    + " WHERE  "
                                                        + " Emp.CodEmpresa = BEm.CodEmpresa "
                                                        + " AND BEm.CodBanco = " + Motor.CrearParam(myCommand1, "Banco")
                                                        + " AND BEm.Cuenta = " + Motor.CrearParam(myCommand1, "Cuenta");

                            // Values are bound by the names registered with CrearParam while the
                            // command text was built, so these names must match those exactly.
                            Motor.ValorParam(myCommand1, "Banco", ResultadoParametro(2));
                            Motor.ValorParam(myCommand1, "Cuenta", ResultadoParametro(3));

                            myCommand1.Connection = cnBD;

                            using (IDataReader myReader = myCommand1.ExecuteReader())
                            {
                                while (myReader.Read())
                                {
                                    // The builder is reused across rows, so it is cleared first.
                                    // After special-character replacement, sb may point to the
                                    // builder returned by that call, and this Clear then empties
                                    // that one.
                                    sb.Clear();

                                    // Takes the first three characters of the account number and
                                    // parses them, which drops leading zeros that the later LPad
                                    // to width 3 with '0' puts back. For account "0451234567",
                                    // "045" becomes 45 and is written as "045". An account shorter
                                    // than three characters, or one with non-digits there, throws
                                    // and aborts the whole file.
                                    iDigitosCuenta = int.Parse(myReader.GetValue(8).ToString().Substring(0, 3));

                                    if (iTipo == 1) // Tipos 1 Cteb Cta ahorro, 2 Crediban Cta corriente
                                    {
                                        // Type 1 header: record type, data date, 24 zeros, account
                                        // type alias, six zeros, account padded to 11 with zeros,
                                        // company name to 40 through LPad (the other header
                                        // layouts use RPad here), tax id plus check digit, the two
                                        // fixed codes, send date, the three account digits, the
                                        // fixed 'N', then 129 spaces.
                                        sb.Append(myReader.GetValue(0).ToString());
                                        sb.Append(dFechaDato.ToString("yyyyMMdd"));
                                        sb.Append("0".PadLeft(24, '0'));
                                        sb.Append(myReader.GetValue(1).ToString());
                                        sb.Append("0".PadLeft(6, '0'));
                                        sb.Append(Funcion.LPad(myReader.GetValue(2).ToString(), 11, '0'));
                                        sb.Append(Funcion.LPad(myReader.GetValue(3).ToString(), 40, ' '));
                                        // The tax id is trimmed before the check digit is
                                        // appended, then the result is padded to 11 with zeros:
                                        // tax id "900123456" with digit "7" gives "9001234567",
                                        // then "09001234567".
                                        sb.Append(Funcion.LPad(myReader.GetValue(4).ToString().Trim() + myReader.GetValue(5).ToString(), 11, '0'));
                                        sb.Append(myReader.GetValue(6).ToString());
                                        sb.Append(myReader.GetValue(7).ToString());
                                        sb.Append(dFechaEnvio.ToString("yyyyMMdd"));
                                        sb.Append(Funcion.LPad(iDigitosCuenta.ToString(), 3, '0'));
                                        sb.Append(myReader.GetValue(9).ToString());
                                        sb.Append(" ".PadLeft(129, ' '));
                                    }

                                    // Types 4, 5 and 7 write eight zeros and the account padded to
                                    // 9, where type 1 writes six zeros and the account padded to
                                    // 11. Both take 17 characters while the account fits in 9
                                    // digits, so later fields keep their positions.
                                    if (iTipo == 4 || iTipo == 5 || iTipo == 7) // Cteb Cta ahorro
                                    {
                                        sb.Append(myReader.GetValue(0).ToString());
                                        sb.Append(dFechaDato.ToString("yyyyMMdd"));
                                        sb.Append("0".PadLeft(24, '0'));
                                        sb.Append(myReader.GetValue(1).ToString());
                                        sb.Append("00000000");
                                        sb.Append(Funcion.LPad(myReader.GetValue(8).ToString(), 9, '0'));
                                        sb.Append(Funcion.RPad(myReader.GetValue(3).ToString(), 40, ' '));
                                        sb.Append(Funcion.LPad(myReader.GetValue(4).ToString().Trim() + myReader.GetValue(5).ToString(), 11, '0'));
                                        sb.Append(myReader.GetValue(6).ToString());
                                        sb.Append(myReader.GetValue(7).ToString());
                                        sb.Append(dFechaEnvio.ToString("yyyyMMdd"));
                                        sb.Append(Funcion.LPad(iDigitosCuenta.ToString(), 3, '0'));
                                        sb.Append(myReader.GetValue(9).ToString());
                                        sb.Append(" ".PadLeft(129, ' '));

                                    }

                                    // Type 6 repeats the type 1 header fields with the name
                                    // through RPad and adds 80 more spaces at the end, so its
                                    // header is 80 characters longer than the other header
                                    // layouts.
                                    if (iTipo == 6)   // Crediban Cta corriente
                                    {
                                        sb.Append(myReader.GetValue(0).ToString());
                                        sb.Append(dFechaDato.ToString("yyyyMMdd"));
                                        sb.Append("0".PadLeft(24, '0'));
                                        sb.Append(myReader.GetValue(1).ToString());
                                        sb.Append("0".PadLeft(6, '0'));
                                        sb.Append(Funcion.LPad(myReader.GetValue(2).ToString(), 11, '0'));
                                        sb.Append(Funcion.RPad(myReader.GetValue(3).ToString(), 40, ' '));
                                        sb.Append(Funcion.LPad(myReader.GetValue(4).ToString().Trim() + myReader.GetValue(5).ToString(), 11, '0'));
                                        sb.Append(myReader.GetValue(6).ToString());
                                        sb.Append(myReader.GetValue(7).ToString());
                                        sb.Append(dFechaEnvio.ToString("yyyyMMdd"));
                                        sb.Append(Funcion.LPad(iDigitosCuenta.ToString(), 3, '0'));
                                        sb.Append(myReader.GetValue(9).ToString());
                                        sb.Append(" ".PadLeft(129, ' '));
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                    }
                                    // Replacement runs after the whole line is built and before it
                                    // is written, so all padding widths are computed on the text
                                    // before replacement.
                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    // The guide node is generated from the reader while it is
                                    // still on the current row, before the line is written.
                                    prcHerramientas.GenerarNodoGuia(myReader);
                                    prcHerramientas.EscribirLinea(sb, true, false);

                                }
                            }
                        }

                        //TIPO 2
                        using (IDbCommand myCommand2 = Motor.CrearCommand())
                        {
                            // Detail query: one row per employee document, name, account, bank
                            // code and city, with income and deductions summed over the payroll's
                            // records. It keeps only the payroll in parameter 0, the bank group,
                            // scheme group and origin group parameters, bank-information rows
                            // flagged CuentaNomina = 1, and cost centres matched by LIKE against
                            // parameter 12, so wildcards in that value widen the match. Columns 10
                            // and 11 are the two sums, and column 19 is the city alias read only
                            // by type 7.
                            myCommand2.CommandText = " SELECT  2 AS TipoRegistro, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPODOC',Emp.CodTipoDocumento) AS TipoDocumento, "
                                                        + " Emp.NUMDOCUMENTO, "
                                                        + " Emp.Apellido1, "
                                                        + " Emp.Apellido2, "
                                                        + " Emp.Nombre1, "
                                                        + " Emp.Nombre2, "
                                                        + " '0' AS Filler1, "
                                                        + " LBa.Tipocuenta, "
                                                        + " LBa.NumCuenta, "
                                                        + " Sum(SIE.SumaIngresos), "
                                                        + " Sum(SIE.SumaEgresos), "
                                                        + " 'A' AS Filler2,  "
                                                        + " '000' AS Filler3,  "
                                                        + " Ban.CODSUPERBANCARIA,  "
                                                        + " '0001' AS Ciudad, "
                                                        + " 'N' AS Fax,  "
                                                        + " 'N' AS ArcAdicional, "
                                                        + " i.CodCiudad AS CiudadDestino, " 
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('CODCIUDADSOLSALUD', i.CodCiudad) AS Ciudad "
                                                    + " FROM  "
                                                        + " Empleado_TPP Emp, "
                                                        + " LiquidacionBase_TCL LBa,  "
                                                        + " vinculaciondet_tpp vd, Banco_TH Ban,  "
                                                        + " SumaIngresosEgresos_VICL SIE,  "
                                                        + " EsquemaGrupoDet_TCL EGD,  "
                                                        + " GrupoProcedenciaDet_TCL GPD,  "
                                                        + " BANCOGRUPODET_TCL BGD,  "
                                                        + " InformacionBancaria_TPP i "
                                                    + " WHERE "
                                                        + " BGD.CodBanco  = Ban.CodBanco "
                                                        + " AND LBa.CodNomina = SIE.CodNomina  "
                                                        + " AND LBa.NumVinculacion = SIE.NumVinculacion "
                                                        + " AND vd.numvinculacion = LBa.numvinculacion "
                                                        + " AND vd.vinculaciondet = LBa.vinculaciondet "
                                                        + " AND Emp.CodEmpleado = SIE.CodEmpleado  "
                                                        + " AND Ban.CodBanco = LBa.CodBanco  "
                                                        + " AND EGD.CodEsquema = SIE.CodEsquema  "
                                                        + " AND GPD.CodProcedencia = SIE.CodProcedencia  "
                                                        + " AND i.CodEmpleado = Emp.CodEmpleado "
                                                        + " AND i.CuentaNomina = 1 "
                                                        + " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(myCommand2, "Esquemas")
                                                        + " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(myCommand2, "Procedencias")
                                                        + " And SIE.CodNomina =" + Motor.CrearParam(myCommand2, "Liquidacion")
                                                        + " AND BGD.CodBancoGrupo =" + Motor.CrearParam(myCommand2, "GrupoBanco")
                                                        + " AND vd.CodCentroCosto like " + Motor.CrearParam(myCommand2, "CentroCosto")
                                                    + " GROUP BY "
                                                        + " Emp.CodTipoDocumento, "
                                                        + " Emp.NUMDOCUMENTO,  "
                                                        + " Emp.Apellido1, "
                                                        + " Emp.Apellido2, "
                                                        + " Emp.Nombre1, "
                                                        + " Emp.Nombre2,  "
                                                        + " LBa.Tipocuenta,  "
                                                        + " LBa.NumCuenta,  "
                                                        + " Ban.CODSUPERBANCARIA,  "
                                                        + " i.CodCiudad ";

                            Motor.ValorParam(myCommand2, "Esquemas", ResultadoParametro(4));
                            Motor.ValorParam(myCommand2, "Procedencias", ResultadoParametro(5));
                            Motor.ValorParam(myCommand2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(myCommand2, "GrupoBanco", ResultadoParametro(1));
                            Motor.ValorParam(myCommand2, "CentroCosto", ResultadoParametro(12));

                            myCommand2.Connection = cnBD;

                            // This reader opens on the same connection only after the header
                            // reader has been disposed, so the two never read at the same time.
                            using (IDataReader myReader2 = myCommand2.ExecuteReader())
                            {
                                while (myReader2.Read())
                                {
                                    sb.Clear();
                                    // Joins the two surnames and two given names with single
                                    // spaces and trims the ends. An empty middle part leaves two
                                    // spaces inside: "GOMEZ", "", "ANA", "" gives "GOMEZ  ANA".
                                    cTercero = (myReader2.GetValue(3).ToString().Trim() + " " + myReader2.GetValue(4).ToString().Trim() + " " + myReader2.GetValue(5).ToString().Trim() + " " + myReader2.GetValue(6).ToString().Trim()).Trim();
                                    // Account type and account number are read through Nvl with a
                                    // single-space default. The type feeds the Decode field, and
                                    // the number is padded to 17 below.
                                    cDigitoEntidad = Funcion.Nvl(myReader2, 8, " ").ToString();
                                    cNumCuenta = Funcion.Nvl(myReader2, 9, " ").ToString();
                                    // Net pay is income minus deductions, converted to whole
                                    // cents: 1000000.399 times 100 is 100000039.9, truncated
                                    // toward zero to 100000039. A null sum becomes an empty
                                    // string, so decimal.Parse throws and the run ends in the
                                    // catch block. Both parses use the current culture.
                                    nSumaIngresos = decimal.Parse(myReader2.GetValue(10).ToString()) - decimal.Parse(myReader2.GetValue(11).ToString());
                                    nSumaIngresos = decimal.Truncate(nSumaIngresos * 100);
                                    // The detail layouts below share the same fields up to the
                                    // bank code and differ only in the tail that follows it.
                                    if (iTipo == 1) // Tipos 1 Cteb Cta ahorro, 2 Crediban Cta corriente
                                    {
                                        sb.Append(myReader2.GetValue(0).ToString());          //Linea(0): "00000000000K00000000000000000000000000000000000000000000000000000000000000000000000000000"
                                        sb.Append(myReader2.GetValue(1).ToString());          //TIPO DOCUMENTO Cit(0): "00000000000 00  "
                                        sb.Append(Funcion.LPad(myReader2.GetValue(2).ToString().Trim(), 11, '0'));    //Cit(3): "00 000000000000  "
                                        sb.Append(Funcion.RPad(cTercero, 40, ' '));          //Linea(Cit): "000000000000NOMBRE DEL TERCERO                                  "
                                        sb.Append(myReader2.GetValue(7).ToString());          //Linea(Cit): "5000000000000035555555555 X 1B 0000000000000000   7127.........    0 0"
                                        sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "1", "2", "A", "2", "2", "1", "0" }));   //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(Funcion.RPad(cNumCuenta, 17, ' '));        //Linea(Cit): "50000000000000355555555NUMERO CUENTA (defecto espacios) 7127.........    0 0"
                                        // The cents value is padded to 18 with zeros: 100000039
                                        // becomes "000000000100000039".
                                        sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 18, '0')); //Linea(Cit): "50000000000000355555555NUMERO CUENTA      0000000000000127.........    0 0"
                                        sb.Append(myReader2.GetValue(12).ToString()); //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(myReader2.GetValue(13).ToString()); //Linea(Cit): "500000000000003555555555555555555555n00000000000071270001.........    0 0"
                                        // The bank code column can be null. Nvl is given "0", and
                                        // the result is padded to three characters with zeros.
                                        sb.Append(Funcion.LPad(Funcion.Nvl(myReader2, 14, "0").ToString(), 3, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                        sb.Append(myReader2.GetValue(15).ToString()); //Linea(Cit): "4000000000000035555555555555555555555n00000000000071270001101800010100000        "
                                        // Tail of the type 1 detail: 80 spaces, a "0", 10 spaces,
                                        // the fax flag from column 16, 48 spaces, the
                                        // additional-file flag from column 17 and 8 spaces.
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                        sb.Append("0");
                                        sb.Append(Funcion.LPad(" ", 10, ' '));
                                        sb.Append(myReader2.GetValue(16).ToString());
                                        sb.Append(Funcion.LPad(" ", 48, ' '));
                                        sb.Append(myReader2.GetValue(17).ToString());
                                        sb.Append(Funcion.LPad(" ", 8, ' '));
                                    }
                                    // Type 4 puts 57 spaces where type 1 has 48 spaces, a flag and
                                    // 8 spaces. Since 48 + 1 + 8 = 57, the line length is the
                                    // same.
                                    if (iTipo == 4)  // Cteb Cta ahorro
                                    {
                                        sb.Append(myReader2.GetValue(0).ToString());          //Linea(0): "00000000000K00000000000000000000000000000000000000000000000000000000000000000000000000000"
                                        sb.Append(myReader2.GetValue(1).ToString());          //TIPO DOCUMENTO Cit(0): "00000000000 00  "
                                        sb.Append(Funcion.LPad(myReader2.GetValue(2).ToString().Trim(), 11, '0'));    //Cit(3): "00 000000000000  "
                                        sb.Append(Funcion.RPad(cTercero, 40, ' '));          //Linea(Cit): "000000000000NOMBRE DEL TERCERO                                  "
                                        sb.Append(myReader2.GetValue(7).ToString());          //Linea(Cit): "5000000000000035555555555 X 1B 0000000000000000   7127.........    0 0"
                                        sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "1", "2", "A", "2", "2", "1", "0" }));   //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(Funcion.RPad(cNumCuenta, 17, ' '));        //Linea(Cit): "50000000000000355555555NUMERO CUENTA (defecto espacios) 7127.........    0 0"
                                        sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 18, '0')); //Linea(Cit): "50000000000000355555555NUMERO CUENTA      0000000000000127.........    0 0"
                                        sb.Append(myReader2.GetValue(12).ToString()); //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(myReader2.GetValue(13).ToString()); //Linea(Cit): "500000000000003555555555555555555555n00000000000071270001.........    0 0"
                                        sb.Append(Funcion.LPad(Funcion.Nvl(myReader2, 14, "0").ToString(), 3, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                        sb.Append(myReader2.GetValue(15).ToString()); //Linea(Cit): "4000000000000035555555555555555555555n00000000000071270001101800010100000        "
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                        sb.Append("0");
                                        sb.Append(Funcion.LPad(" ", 10, ' '));
                                        sb.Append(myReader2.GetValue(16).ToString());
                                        sb.Append(Funcion.LPad(" ", 57, ' '));
                                    }

                                    // Type 5 matches type 1 except that the additional-file field
                                    // is the literal "N" instead of column 17, which the query
                                    // also fills with 'N'.
                                    if (iTipo == 5)  // Crediban Cta corriente
                                    {
                                        sb.Append(myReader2.GetValue(0).ToString());          //Linea(0): "00000000000K00000000000000000000000000000000000000000000000000000000000000000000000000000"
                                        sb.Append(myReader2.GetValue(1).ToString());          //TIPO DOCUMENTO Cit(0): "00000000000 00  "
                                        sb.Append(Funcion.LPad(myReader2.GetValue(2).ToString().Trim(), 11, '0'));    //Cit(3): "00 000000000000  "
                                        sb.Append(Funcion.RPad(cTercero, 40, ' '));          //Linea(Cit): "000000000000NOMBRE DEL TERCERO                                  "
                                        sb.Append(myReader2.GetValue(7).ToString());          //Linea(Cit): "5000000000000035555555555 X 1B 0000000000000000   7127.........    0 0"
                                        sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "1", "2", "A", "2", "2", "1", "0" }));   //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(Funcion.RPad(cNumCuenta, 17, ' '));        //Linea(Cit): "50000000000000355555555NUMERO CUENTA (defecto espacios) 7127.........    0 0"
                                        sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 18, '0')); //Linea(Cit): "50000000000000355555555NUMERO CUENTA      0000000000000127.........    0 0"
                                        sb.Append(myReader2.GetValue(12).ToString()); //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(myReader2.GetValue(13).ToString()); //Linea(Cit): "500000000000003555555555555555555555n00000000000071270001.........    0 0"
                                        sb.Append(Funcion.LPad(Funcion.Nvl(myReader2, 14, "0").ToString(), 3, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                        sb.Append(myReader2.GetValue(15).ToString()); //Linea(Cit): "4000000000000035555555555555555555555n00000000000071270001101800010100000        "
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                        sb.Append("0");
                                        sb.Append(Funcion.LPad(" ", 10, ' '));
                                        sb.Append(myReader2.GetValue(16).ToString());
                                        sb.Append(Funcion.LPad(" ", 48, ' '));
                                        sb.Append("N");
                                        sb.Append(Funcion.LPad(" ", 8, ' '));  //Llenar este campo con el numero de de recibo n
                                    }
                                    // Type 6 splits the 48-space gap into blocks of 8, 16, 11 and
                                    // 13 spaces, which again total 48, before the "N" and the
                                    // final 8 spaces.
                                    if (iTipo == 6)  // Crediban Cta corriente
                                    {
                                        sb.Append(myReader2.GetValue(0).ToString());          //Linea(0): "00000000000K00000000000000000000000000000000000000000000000000000000000000000000000000000"
                                        sb.Append(myReader2.GetValue(1).ToString());          //TIPO DOCUMENTO Cit(0): "00000000000 00  "
                                        sb.Append(Funcion.LPad(myReader2.GetValue(2).ToString().Trim(), 11, '0'));    //Cit(3): "00 000000000000  "
                                        sb.Append(Funcion.RPad(cTercero, 40, ' '));          //Linea(Cit): "000000000000NOMBRE DEL TERCERO                                  "
                                        sb.Append(myReader2.GetValue(7).ToString());          //Linea(Cit): "5000000000000035555555555 X 1B 0000000000000000   7127.........    0 0"
                                        sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "1", "2", "A", "2", "2", "1", "0" }));   //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(Funcion.RPad(cNumCuenta, 17, ' '));        //Linea(Cit): "50000000000000355555555NUMERO CUENTA (defecto espacios) 7127.........    0 0"
                                        sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 18, '0')); //Linea(Cit): "50000000000000355555555NUMERO CUENTA      0000000000000127.........    0 0"
                                        sb.Append(myReader2.GetValue(12).ToString()); //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(myReader2.GetValue(13).ToString()); //Linea(Cit): "500000000000003555555555555555555555n00000000000071270001.........    0 0"
                                        sb.Append(Funcion.LPad(Funcion.Nvl(myReader2, 14, "0").ToString(), 3, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                        sb.Append(myReader2.GetValue(15).ToString()); //Linea(Cit): "4000000000000035555555555555555555555n00000000000071270001101800010100000        "
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                        sb.Append("0");
                                        sb.Append(Funcion.LPad(" ", 10, ' '));
                                        sb.Append(myReader2.GetValue(16).ToString());
                                        sb.Append(Funcion.LPad(" ", 8, ' '));  //Llenar este campo con el numero de de recibo n
                                        sb.Append(Funcion.LPad(" ", 16, ' '));  //Llenar este campo con el numero de de recibo n
                                        sb.Append(Funcion.LPad(" ", 11, ' '));  //Llenar este campo con el numero de de recibo n
                                        sb.Append(Funcion.LPad(" ", 13, ' '));  //Llenar este campo con el numero de de recibo n
                                        sb.Append("N");
                                        sb.Append(Funcion.LPad(" ", 8, ' '));  //Llenar este campo con el numero de de recibo n

                                    }
                                    // Type 7 writes the city alias from column 19 where other
                                    // layouts write the fixed city code from column 15. A null or
                                    // empty alias becomes "0001", and the value is padded to 4
                                    // with zeros, the same width as the fixed code.
                                    if (iTipo == 7)  // Crediban Cta corriente
                                    {
                                        sb.Append(myReader2.GetValue(0).ToString());          //Linea(0): "00000000000K00000000000000000000000000000000000000000000000000000000000000000000000000000"
                                        sb.Append(myReader2.GetValue(1).ToString());          //TIPO DOCUMENTO Cit(0): "00000000000 00  "
                                        sb.Append(Funcion.LPad(myReader2.GetValue(2).ToString().Trim(), 11, '0'));    //Cit(3): "00 000000000000  "
                                        sb.Append(Funcion.RPad(cTercero, 40, ' '));          //Linea(Cit): "000000000000NOMBRE DEL TERCERO                                  "
                                        sb.Append(myReader2.GetValue(7).ToString());          //Linea(Cit): "5000000000000035555555555 X 1B 0000000000000000   7127.........    0 0"
                                        sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "1", "2", "A", "2", "2", "1", "0" }));   //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(Funcion.RPad(cNumCuenta, 17, ' '));        //Linea(Cit): "50000000000000355555555NUMERO CUENTA (defecto espacios) 7127.........    0 0"
                                        sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 18, '0')); //Linea(Cit): "50000000000000355555555NUMERO CUENTA      0000000000000127.........    0 0"
                                        sb.Append(myReader2.GetValue(12).ToString()); //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(myReader2.GetValue(13).ToString()); //Linea(Cit): "500000000000003555555555555555555555n00000000000071270001.........    0 0"
                                        sb.Append(Funcion.LPad(Funcion.Nvl(myReader2, 14, "0").ToString(), 3, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                        sb.Append(Funcion.LPad(myReader2.GetValue(19).ToString() == "" ? "0001" : myReader2.GetValue(19).ToString(), 4, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                        sb.Append("0");
                                        sb.Append(Funcion.LPad(" ", 10, ' '));
                                        sb.Append(myReader2.GetValue(16).ToString());
                                        sb.Append(Funcion.LPad(" ", 48, ' '));
                                        sb.Append("N");
                                        sb.Append(Funcion.LPad(" ", 8, ' '));  //Llenar este campo con el numero de de recibo n
                                    }

                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    // As in the header loop, the guide node comes from the current
                                    // reader row before the line is written.
                                    prcHerramientas.GenerarNodoGuia(myReader2);
                                    prcHerramientas.EscribirLinea(sb, true, false);
                                }
                            }
                        }

                        // Closing and storing the file and marking the request finished happen
                        // only after both readers are done. If anything above throws, these calls
                        // are skipped and the catch path marks the request failed.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                        // The status changes while the connection is still open, inside the using
                        // block.
                        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }

                // Type 2 runs its own copy of the header and detail steps. Its header layout is
                // the same as the type 1 header.
                if (iTipo == 2) //Cuenta 
                {
                    using (cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        //Proceso que prepara todo el ambiente para realizar la generación del archivo
                        prcHerramientas.inicializarGeneracionArchivo(cNombreProc, cNombrePlano, bArchivoBase);
                        //TIPO 1 (Crediban)
                        using (IDbCommand myCommand1 = Motor.CrearCommand())
                        {
                            // Same header query and parameter binding as the shared branch for
                            // types 1 and 4 to 7.
                            myCommand1.CommandText = " SELECT  1 AS TipoRegistro, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPOCUEN',BEm.Tipocuenta) AS TipoCuenta, "
                                                        + " BEm.Cuenta AS NumeroCuenta, "
                                                        + " Emp.Empresa, "
                                                        + " Emp.NitEmpresa, "
                                                        + " Emp.DigitoVerificacion, "
                                                        + " '001' AS Tipo, "
                                                        + " '0001' AS Ciudad, "
                                                        + " BEm.Cuenta AS CodigoOficina, "
                                                        + " 'N' AS DocumentoEmpresa "
                                                    + " FROM "
                                                        + " Empresa_TPP Emp, "
                                                        + " BancosEmpresa_TCL BEm "
                                                    + " WHERE  "
                                                        + " Emp.CodEmpresa = BEm.CodEmpresa "
                                                        + " AND BEm.CodBanco = " + Motor.CrearParam(myCommand1, "Banco")
                                                        + " AND BEm.Cuenta = " + Motor.CrearParam(myCommand1, "Cuenta");

                            Motor.ValorParam(myCommand1, "Banco", ResultadoParametro(2));
                            Motor.ValorParam(myCommand1, "Cuenta", ResultadoParametro(3));

                            myCommand1.Connection = cnBD;

                            using (IDataReader myReader = myCommand1.ExecuteReader())
                            {
                                while (myReader.Read())
                                {
                                    sb.Clear();

                                    // Same three-digit extraction as in the shared branch. A short
                                    // or non-numeric account throws here too.
                                    iDigitosCuenta = int.Parse(myReader.GetValue(8).ToString().Substring(0, 3));

                                    if (iTipo == 2) // Tipos 1 Cteb Cta ahorro, 2 Crediban Cta corriente
                                    {
                                        sb.Append(myReader.GetValue(0).ToString());
                                        sb.Append(dFechaDato.ToString("yyyyMMdd"));
                                        sb.Append("0".PadLeft(24, '0'));
                                        sb.Append(myReader.GetValue(1).ToString());
                                        sb.Append("0".PadLeft(6, '0'));
                                        sb.Append(Funcion.LPad(myReader.GetValue(2).ToString(), 11, '0'));
                                        sb.Append(Funcion.LPad(myReader.GetValue(3).ToString(), 40, ' '));
                                        sb.Append(Funcion.LPad(myReader.GetValue(4).ToString().Trim() + myReader.GetValue(5).ToString(), 11, '0'));
                                        sb.Append(myReader.GetValue(6).ToString());
                                        sb.Append(myReader.GetValue(7).ToString());
                                        sb.Append(dFechaEnvio.ToString("yyyyMMdd"));
                                        sb.Append(Funcion.LPad(iDigitosCuenta.ToString(), 3, '0'));
                                        sb.Append(myReader.GetValue(9).ToString());
                                        sb.Append(" ".PadLeft(129, ' '));
                                    }

                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.GenerarNodoGuia(myReader);
                                    prcHerramientas.EscribirLinea(sb, true, false);

                                }
                            }
                        }
                        //TIPO 2
                        using (IDbCommand myCommand2 = Motor.CrearCommand())
                        {
                            // Unlike the shared detail query, this one returns no city columns and
                            // does not group by city. Column 14 is the bank code, and column 17,
                            // the additional-file flag, is the last column.
                            myCommand2.CommandText = " SELECT  2 AS TipoRegistro, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPODOC',Emp.CodTipoDocumento) AS TipoDocumento, "
                                                        + " Emp.NUMDOCUMENTO, "
                                                        + " Emp.Apellido1, "
                                                        + " Emp.Apellido2, "
                                                        + " Emp.Nombre1, "
                                                        + " Emp.Nombre2, "
                                                        + " '0' AS Filler1, "
                                                        + " LBa.Tipocuenta, "
                                                        + " LBa.NumCuenta, "
                                                        + " Sum(SIE.SumaIngresos), "
                                                        + " Sum(SIE.SumaEgresos), "
                                                        + " 'A' AS Filler2,  "
                                                        + " '000' AS Filler3,  "
                                                        + " Ban.CODSUPERBANCARIA,  "
                                                        + " '0001' AS Ciudad, "
                                                        + " 'N' AS Fax,  "
                                                        + " 'N' AS ArcAdicional "
                                                    + " FROM  "
                                                        + " Empleado_TPP Emp, "
                                                        + " LiquidacionBase_TCL LBa,  "
                                                        + " vinculaciondet_tpp vd, Banco_TH Ban,  "
                                                        + " SumaIngresosEgresos_VICL SIE,  "
                                                        + " EsquemaGrupoDet_TCL EGD,  "
                                                        + " GrupoProcedenciaDet_TCL GPD,  "
                                                        + " BANCOGRUPODET_TCL BGD,  "
                                                        + " InformacionBancaria_TPP i "
                                                    + " WHERE "
                                                        + " BGD.CodBanco  = Ban.CodBanco "
                                                        + " AND LBa.CodNomina = SIE.CodNomina  "
                                                        + " AND LBa.NumVinculacion = SIE.NumVinculacion "
                                                        + " AND vd.numvinculacion = LBa.numvinculacion "
                                                        + " AND vd.vinculaciondet = LBa.vinculaciondet "
                                                        + " AND Emp.CodEmpleado = SIE.CodEmpleado  "
                                                        + " AND Ban.CodBanco = LBa.CodBanco  "
                                                        + " AND EGD.CodEsquema = SIE.CodEsquema  "
                                                        + " AND GPD.CodProcedencia = SIE.CodProcedencia  "
                                                        + " AND i.CodEmpleado = Emp.CodEmpleado "
                                                        + " AND i.CuentaNomina = 1 "
                                                        + " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(myCommand2, "Esquemas")
                                                        + " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(myCommand2, "Procedencias")
                                                        + " And SIE.CodNomina =" + Motor.CrearParam(myCommand2, "Liquidacion")
                                                        + " AND BGD.CodBancoGrupo =" + Motor.CrearParam(myCommand2, "GrupoBanco")
                                                        + " AND vd.CodCentroCosto like " + Motor.CrearParam(myCommand2, "CentroCosto")
                                                    + " GROUP BY "
                                                        + " Emp.CodTipoDocumento, "
                                                        + " Emp.NUMDOCUMENTO,  "
                                                        + " Emp.Apellido1, "
                                                        + " Emp.Apellido2, "
                                                        + " Emp.Nombre1, "
                                                        + " Emp.Nombre2,  "
                                                        + " LBa.Tipocuenta,  "
                                                        + " LBa.NumCuenta,  "
                                                        + " Ban.CODSUPERBANCARIA ";

                            Motor.ValorParam(myCommand2, "Esquemas", ResultadoParametro(4));
                            Motor.ValorParam(myCommand2, "Procedencias", ResultadoParametro(5));
                            Motor.ValorParam(myCommand2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(myCommand2, "GrupoBanco", ResultadoParametro(1));
                            Motor.ValorParam(myCommand2, "CentroCosto", ResultadoParametro(12));

                            myCommand2.Connection = cnBD;

                            using (IDataReader myReader2 = myCommand2.ExecuteReader())
                            {
                                while (myReader2.Read())
                                {
                                    sb.Clear();
                                    cTercero = (myReader2.GetValue(3).ToString().Trim() + " " + myReader2.GetValue(4).ToString().Trim() + " " + myReader2.GetValue(5).ToString().Trim() + " " + myReader2.GetValue(6).ToString().Trim()).Trim();
                                    // The bank code is read once through Nvl with a '0' character
                                    // default, then sent through Decode below.
                                    cTipoCuenta = Funcion.Nvl(myReader2, 14, '0').ToString();
                                    cDigitoEntidad = Funcion.Nvl(myReader2, 8, " ").ToString();
                                    cNumCuenta = Funcion.Nvl(myReader2, 9, " ").ToString();
                                    nSumaIngresos = decimal.Parse(myReader2.GetValue(10).ToString()) - decimal.Parse(myReader2.GetValue(11).ToString());
                                    nSumaIngresos = decimal.Truncate(nSumaIngresos * 100);
                                    if (iTipo == 2) //Cuenta 
                                    {
                                        sb.Append(myReader2.GetValue(0).ToString());          //Linea(0): "00000000000K00000000000000000000000000000000000000000000000000000000000000000000000000000"
                                        sb.Append(myReader2.GetValue(1).ToString());          //TIPO DOCUMENTO Cit(0): "00000000000 00  "
                                        sb.Append(Funcion.LPad(myReader2.GetValue(2).ToString().Trim(), 11, '0'));    //Cit(3): "00 000000000000  "
                                        sb.Append(Funcion.RPad(cTercero, 40, ' '));          //Linea(Cit): "000000000000NOMBRE DEL TERCERO                                  "
                                        sb.Append(myReader2.GetValue(7).ToString());          //Linea(Cit): "5000000000000035555555555 X 1B 0000000000000000   7127.........    0 0"
                                        sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "1", "2", "A", "2", "2", "1", "0" }));   //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(Funcion.RPad(cNumCuenta, 17, ' '));        //Linea(Cit): "50000000000000355555555NUMERO CUENTA (defecto espacios) 7127.........    0 0"
                                        sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 18, '0')); //Linea(Cit): "50000000000000355555555NUMERO CUENTA      0000000000000127.........    0 0"
                                        sb.Append(myReader2.GetValue(12).ToString()); //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                        sb.Append(myReader2.GetValue(13).ToString()); //Linea(Cit): "500000000000003555555555555555555555n00000000000071270001.........    0 0"
                                        // The bank code goes through Decode with a value list
                                        // whose last element is the code itself. The result is
                                        // padded to three characters with zeros.
                                        sb.Append(Funcion.LPad(Funcion.Decode(cTipoCuenta, new object[] { "30", "32", "42", "19", "43", "40", "39", "51", "49", "52", cTipoCuenta }).ToString(), 3, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                        sb.Append(myReader2.GetValue(15).ToString()); //Linea(Cit): "4000000000000035555555555555555555555n00000000000071270001101800010100000        "
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                        sb.Append("0");
                                        sb.Append(Funcion.LPad(" ", 10, ' '));  //Llenar este campo con el numero de de recibo n
                                        sb.Append(myReader2.GetValue(16).ToString());
                                        sb.Append(Funcion.LPad(" ", 48, ' '));
                                        sb.Append(myReader2.GetValue(17).ToString());
                                        sb.Append(Funcion.LPad(" ", 8, ' '));  //Llenar este campo con el numero de de recibo n
                                    }
                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.GenerarNodoGuia(myReader2);
                                    prcHerramientas.EscribirLinea(sb, true, false);
                                }
                            }
                        }

                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
                // Type 3 writes detail lines and then a footer with the running total. There is no
                // header line.
                if (iTipo == 3) //Efectivo
                {
                    // The connection is created before the using statement here, and the using
                    // still disposes it at the end of the block.
                    cnBD = Motor.CrearConnection();

                    using (cnBD)
                    {
                        cnBD.Open();
                        //Proceso que prepara todo el ambiente para realizar la generación del archivo
                        prcHerramientas.inicializarGeneracionArchivo(cNombreProc, cNombrePlano, bArchivoBase);

                        using (IDbCommand myCommand2 = Motor.CrearCommand())
                        {
                            //TIPO 2
                            myCommand2.CommandText = " SELECT  e.nitempresa,  "
                                                        + " emp.numdocumento, "
                                                        + " lba.numcuenta, "
                                                        + " lba.tipocuenta, "
                                                        + " SUM(sie.sumaingresos), "
                                                        + " SUM(sie.sumaegresos) "
                                                    + " FROM "
                                                        + " Empleado_TPP Emp, "
                                                        + " LiquidacionBase_TCL LBa,  "
                                                        + " SumaIngresosEgresos_VICL SIE, "
                                                        + " EsquemaGrupoDet_TCL EGD, "
                                                        + " GrupoProcedenciaDet_TCL GPD, "
                                                        + " BancoGrupoDet_TCL BGD,  "
                                                        + " Banco_TH Ban,  "
                                                        + " Empresa_TPP e "
                                                    + " WHERE "
                                                        + " LBa.CodNomina = SIE.CodNomina  "
                                                        + " AND LBa.NumVinculacion = SIE.NumVinculacion "
                                                        + " AND EGD.CodEsquema = SIE.CodEsquema  "
                                                        + " AND GPD.CodProcedencia = SIE.CodProcedencia  "
                                                        + " AND Emp.CodEmpleado = SIE.CodEmpleado "
                                                        + " AND LBa.CodBanco = BGD.CodBanco  "
                                                        + " AND Ban.CodBanco = LBa.CodBanco  "
                                                        + " And BGD.CodBancoGrupo =" + Motor.CrearParam(myCommand2, "GrupoBanco")
                                                        + " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(myCommand2, "Esquemas")
                                                        + " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(myCommand2, "Procedencias")
                                                        + " And SIE.CodNomina =" + Motor.CrearParam(myCommand2, "Liquidacion")
                                                        + " AND e.codempresa=1 "
                                                    + " GROUP BY "
                                                        + " e.nitempresa, "
                                                        + " emp.numdocumento, "
                                                        + " lba.numcuenta, "
                                                        + " lba.tipocuenta ";

                            Motor.ValorParam(myCommand2, "Esquemas", ResultadoParametro(4));
                            Motor.ValorParam(myCommand2, "Procedencias", ResultadoParametro(5));
                            Motor.ValorParam(myCommand2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(myCommand2, "GrupoBanco", ResultadoParametro(1));

                            myCommand2.Connection = cnBD;

                            using (IDataReader myReader2 = myCommand2.ExecuteReader())
                            {
                                while (myReader2.Read())
                                {
                                    sb.Clear();

                                    // This query has a shorter column list: the account type is
                                    // column 3 and the amount columns are 4 and 5.
                                    cDigitoEntidad = Funcion.Nvl(myReader2, 3, " ").ToString();
                                    nSumaIngresos = decimal.Parse(myReader2.GetValue(4).ToString()) - decimal.Parse(myReader2.GetValue(5).ToString());
                                    nSumaIngresos = decimal.Truncate(nSumaIngresos * 100);
                                    // Overwritten on every row, so after the loop it holds the
                                    // account of the last row read, and the footer uses that
                                    // value.
                                    cNumCuenta = myReader2.GetValue(2).ToString();
                                    // The running total sums the same truncated cents written on
                                    // each detail line.
                                    nTotNomina = nTotNomina + nSumaIngresos;

                                    // Line layout: a fixed prefix, company tax id padded to 13
                                    // with zeros, employee document padded to 12 with zeros, a
                                    // fixed three-digit code, account padded to 17 with spaces,
                                    // the decoded account type, cents, a fixed description padded
                                    // to 45 and a fixed address padded to 42.
                                    sb.Append("L00645");
                                    sb.Append(Funcion.LPad(myReader2.GetValue(0).ToString(), 13, '0'));
                                    sb.Append(Funcion.LPad(myReader2.GetValue(1).ToString(), 12, '0'));
                                    sb.Append("036");
                                    sb.Append(Funcion.RPad(Funcion.Nvl(myReader2, 2, ' ').ToString(), 17, ' '));
                                    // This Decode list differs from the one the other detail
                                    // layouts use for their account-type field.
                                    sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "A", "2", "2", "1", "1", "2", "2" }));
                                    // The amount is padded to 16 here, two fewer than the 18 used
                                    // by the other detail layouts: 100000039 becomes
                                    // "0000000100000039".
                                    sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 16, '0'));
                                    // "PAGO NOMINA" has 11 characters, so PadRight adds 34 spaces
                                    // to reach 45.
                                    sb.Append("PAGO NOMINA".PadRight(45,' '));

                                    sb.Append("usuario@correo.example".PadRight(42, ' '));

                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.GenerarNodoGuia(myReader2);
                                    prcHerramientas.EscribirLinea(sb, true, false);

                                }
                            }
                        }

                        // The footer starts from a fresh builder instead of clearing the one from
                        // the loop.
                        sb = new StringBuilder();
                        sb.Append("FOOTER");
                        // PadLeft only adds characters, so an account longer than 15 is written
                        // whole and widens the footer.
                        sb.Append(cNumCuenta.ToString().PadLeft(15, '0'));
                        // A total of 250000000 cents is written as "000000250000000". The
                        // footer is 6 + 15 + 15 + 119 = 155 characters.
                        sb.Append(nTotNomina.ToString().PadLeft(15, '0')); //Total Nomina
                        sb.Append(" ".PadLeft(119, ' '));

                        if (bCterEspeciales)
                            sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                        // The footer is written without GenerarNodoGuia, because no reader is open
                        // at this point.
                        prcHerramientas.EscribirLinea(sb, true, false);

                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }

                }
                // Type 8 takes its header from a legal-person record instead of the company table,
                // swaps the two dates relative to the other headers, and writes the message and
                // description parameters into each detail line.
                if (iTipo == 8)   // Crediban Cta corriente
                {
                    using (cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        //Proceso que prepara todo el ambiente para realizar la generación del archivo
                        prcHerramientas.inicializarGeneracionArchivo(cNombreProc, cNombrePlano, bArchivoBase);


                        //TIPO 1 (Crediban)
                        using (IDbCommand myCommand1 = Motor.CrearCommand())
                        {
                            // Header query: the legal person chosen by parameter 11 and the bank
                            // account chosen by parameters 2 and 3, with no join condition between
                            // the two tables. The column order differs from the other header
                            // query: 6 is the city alias, 7 the account, 8 the fixed 'N', 9 the
                            // fixed '001' and 10 the bank code.
                            myCommand1.CommandText = " SELECT  1 AS TipoRegistro, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPOCUEN',BEm.Tipocuenta) AS TipoCuenta, "
                                                        + " BEm.Cuenta AS NumeroCuenta, "
                                                         + " P.PersonaJuridica, "
                                                         + " P.NitPersonaJuridica, "
                                                         + " P.DigitoVerificacion, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGCIUDAD',BEm.Codciudad) AS Ciudad, "
                                                        + " BEm.Cuenta AS CodigoOficina, "
                                                        + " 'N' AS DocumentoEmpresa, "
                                                        + " '001' AS Tipo,  "
                                                        + " BEm.CodBanco "
                                                    + " FROM "

                                                         + " PersonaJuridica_TPP P, "
                                                        + " BancosEmpresa_TCL BEm "
                                                    + " WHERE  "
                                                    + " P.CodPersonaJuridica = " + Motor.CrearParam(myCommand1, "PersonaJuridica")
                                                        + " AND BEm.CodBanco = " + Motor.CrearParam(myCommand1, "Banco")
                                                        + " AND BEm.Cuenta = " + Motor.CrearParam(myCommand1, "Cuenta");

                            Motor.ValorParam(myCommand1, "Banco", ResultadoParametro(2));
                            Motor.ValorParam(myCommand1, "Cuenta", ResultadoParametro(3));
                            // Parameter 11 is read only in this branch.
                            Motor.ValorParam(myCommand1, "PersonaJuridica", ResultadoParametro(11));

                            myCommand1.Connection = cnBD;

                            using (IDataReader myReader = myCommand1.ExecuteReader())
                            {
                                while (myReader.Read())
                                {
                                    sb.Clear();

                                    // Here the three account digits come from column 7. A short or
                                    // non-numeric account still throws.
                                    iDigitosCuenta = int.Parse(myReader.GetValue(7).ToString().Substring(0, 3));


                                    sb.Append(myReader.GetValue(0).ToString());
                                    // Send date first and data date later, the reverse of the
                                    // order in the other header layouts.
                                    sb.Append(dFechaEnvio.ToString("yyyyMMdd"));
                                    sb.Append("0".PadLeft(24, '0'));
                                    sb.Append(myReader.GetValue(1).ToString());
                                    sb.Append("0".PadLeft(6, '0'));
                                    sb.Append(Funcion.LPad(myReader.GetValue(2).ToString(), 11, '0'));
                                    sb.Append(Funcion.RPad(myReader.GetValue(3).ToString(), 40, ' '));
                                    sb.Append(Funcion.LPad(myReader.GetValue(4).ToString().Trim() + myReader.GetValue(5).ToString(), 11, '0'));
                                    // The fixed '001' from column 9 comes first, then the city
                                    // alias padded to 4 with spaces.
                                    sb.Append(myReader.GetValue(9).ToString());
                                    sb.Append(Funcion.RPad(myReader.GetValue(6).ToString(), 4, ' '));
                                    sb.Append(dFechaDato.ToString("yyyyMMdd"));
                                    sb.Append(Funcion.LPad(iDigitosCuenta.ToString(), 3, '0'));
                                    sb.Append(myReader.GetValue(8).ToString());
                                    // The tail is 48 spaces, one blank digit and 80 spaces, 129 in
                                    // all, the same as the 129-space tail of the type 1 header.
                                    sb.Append(" ".PadLeft(48, ' '));
                                    sb.Append(" ".PadLeft(1, ' ')); // 121:0:  Digito en blanco
                                    sb.Append(" ".PadLeft(80, ' ')); // 121:11: 011 0001 4  Asientos contables
                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.GenerarNodoGuia(myReader);
                                    prcHerramientas.EscribirLinea(sb, true, false);

                                }
                            }
                        }

                        //TIPO 2
                        using (IDbCommand myCommand2 = Motor.CrearCommand())
                        {
                            // Detail query: the bank code and the employee's city both come back
                            // through AliasNumero_FRTH. There is no cost-centre filter and no join
                            // to vinculaciondet_tpp, and only parameters 0, 1, 4 and 5 are bound.
                            myCommand2.CommandText = " SELECT  2 AS TipoRegistro, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGTIPODOC',Emp.CodTipoDocumento) AS TipoDocumento, "
                                                        + " Emp.NUMDOCUMENTO, "
                                                        + " Emp.Apellido1, "
                                                        + " Emp.Apellido2, "
                                                        + " Emp.Nombre1, "
                                                        + " Emp.Nombre2, "
                                                        + " '0' AS Filler1, "
                                                        + " LBa.Tipocuenta, "
                                                        + " LBa.NumCuenta, "
                                                        + " Sum(SIE.SumaIngresos), "
                                                        + " Sum(SIE.SumaEgresos), "
                                                        + " 'A' AS Filler2,  "
                                                        + " '000' AS Filler3,  "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGBANCO',Ban.CODSUPERBANCARIA) AS CODSUPERBANCARIA,"
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('BANBOGCIUDAD',i.Codciudad) AS Ciudad, "
                                                        + " 'N' AS Fax,  "
                                                        + " 'N' AS ArcAdicional "
                                                    + " FROM  "
                                                        + " Empleado_TPP Emp, "
                                                        + " LiquidacionBase_TCL LBa,  "
                                                        + " Banco_TH Ban,  "
                                                        + " SumaIngresosEgresos_VICL SIE,  "
                                                        + " EsquemaGrupoDet_TCL EGD,  "
                                                        + " GrupoProcedenciaDet_TCL GPD,  "
                                                        + " BANCOGRUPODET_TCL BGD,  "
                                                        + " InformacionBancaria_TPP i "
                                                    + " WHERE "
                                                        + " BGD.CodBanco  = Ban.CodBanco "
                                                        + " AND LBa.CodNomina = SIE.CodNomina  "
                                                        + " AND LBa.NumVinculacion = SIE.NumVinculacion "
                                                        + " AND Emp.CodEmpleado = SIE.CodEmpleado  "
                                                        + " AND Ban.CodBanco = LBa.CodBanco  "
                                                        + " AND EGD.CodEsquema = SIE.CodEsquema  "
                                                        + " AND GPD.CodProcedencia = SIE.CodProcedencia  "
                                                        + " AND i.CodEmpleado = Emp.CodEmpleado "
                                                        + " AND i.CuentaNomina = 1 "
                                                        + " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(myCommand2, "Esquemas")
                                                        + " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(myCommand2, "Procedencias")
                                                        + " And SIE.CodNomina =" + Motor.CrearParam(myCommand2, "Liquidacion")
                                                        + " AND BGD.CodBancoGrupo =" + Motor.CrearParam(myCommand2, "GrupoBanco")
                                                    + " GROUP BY "
                                                        + " Emp.CodTipoDocumento, "
                                                        + " Emp.NUMDOCUMENTO,  "
                                                        + " Emp.Apellido1, "
                                                        + " Emp.Apellido2, "
                                                        + " Emp.Nombre1, "
                                                        + " Emp.Nombre2,  "
                                                        + " LBa.Tipocuenta,  "
                                                        + " LBa.NumCuenta,  "
                                                        + " Ban.CODSUPERBANCARIA, "
                                                        + " i.Codciudad ";



                            Motor.ValorParam(myCommand2, "Esquemas", ResultadoParametro(4));
                            Motor.ValorParam(myCommand2, "Procedencias", ResultadoParametro(5));
                            Motor.ValorParam(myCommand2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(myCommand2, "GrupoBanco", ResultadoParametro(1));

                            myCommand2.Connection = cnBD;

                            using (IDataReader myReader2 = myCommand2.ExecuteReader())
                            {
                                while (myReader2.Read())
                                {
                                    sb.Clear();
                                    // Name, account fields and cents are built exactly as in the
                                    // other detail loops.
                                    cTercero = (myReader2.GetValue(3).ToString().Trim() + " " + myReader2.GetValue(4).ToString().Trim() + " " + myReader2.GetValue(5).ToString().Trim() + " " + myReader2.GetValue(6).ToString().Trim()).Trim();
                                    cDigitoEntidad = Funcion.Nvl(myReader2, 8, " ").ToString();
                                    cNumCuenta = Funcion.Nvl(myReader2, 9, " ").ToString();
                                    nSumaIngresos = decimal.Parse(myReader2.GetValue(10).ToString()) - decimal.Parse(myReader2.GetValue(11).ToString());
                                    nSumaIngresos = decimal.Truncate(nSumaIngresos * 100);

                                    sb.Append(myReader2.GetValue(0).ToString());          //Linea(0): "00000000000K00000000000000000000000000000000000000000000000000000000000000000000000000000"
                                    sb.Append(myReader2.GetValue(1).ToString());          //TIPO DOCUMENTO Cit(0): "00000000000 00  "
                                    sb.Append(Funcion.LPad(myReader2.GetValue(2).ToString().Trim(), 11, '0'));    //Cit(3): "00 000000000000  "
                                    sb.Append(Funcion.RPad(cTercero, 40, ' '));          //Linea(Cit): "000000000000NOMBRE DEL TERCERO                                  "
                                    sb.Append(myReader2.GetValue(7).ToString());          //Linea(Cit): "5000000000000035555555555 X 1B 0000000000000000   7127.........    0 0"
                                    sb.Append(Funcion.Decode(cDigitoEntidad, new object[] { "C", "1", "1", "2", "A", "2", "2", "1", "0" }));   //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                    sb.Append(Funcion.RPad(cNumCuenta, 17, ' '));        //Linea(Cit): "50000000000000355555555NUMERO CUENTA (defecto espacios) 7127.........    0 0"
                                    sb.Append(Funcion.LPad(nSumaIngresos.ToString(), 18, '0')); //Linea(Cit): "50000000000000355555555NUMERO CUENTA      0000000000000127.........    0 0"
                                    sb.Append(myReader2.GetValue(12).ToString()); //Linea(Cit): "500000000000003555555555555555555555n0000000000007127.........    0 0"
                                    sb.Append(myReader2.GetValue(13).ToString()); //Linea(Cit): "500000000000003555555555555555555555n00000000000071270001.........    0 0"
                                    sb.Append(Funcion.LPad(Funcion.Nvl(myReader2, 14, "0").ToString(), 3, '0')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                    // The city alias is padded to 4 with spaces here, not zeros.
                                    sb.Append(Funcion.LPad(myReader2.GetValue(15).ToString(), 4, ' ')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                    // Message padded to 9, one space, then description padded to
                                    // 70: 9 + 1 + 70 = 80 characters, the width the other detail
                                    // layouts fill with spaces at this point.
                                    sb.Append(Funcion.RPad(cMensaje.ToString(), 9, ' '));  //Fila(): "5................9n0000000000007127.........    0 0"
                                    sb.Append(Funcion.LPad(" ", 1, ' ')); //Linea(Cit): "50000000000000355555555555555555555550000000000007127000101.........    0 0"
                                    sb.Append(Funcion.RPad(cDescripcion.ToString(), 70, ' '));  //Fila(): "5................9n0000000000007127.........    0 0"
                                    // After the "0", this layout writes ten zeros where the other
                                    // detail layouts write ten spaces.
                                    sb.Append("0");
                                    sb.Append(Funcion.LPad("0", 10, '0'));  //Llenar este campo con el numero de de recibo n
                                    sb.Append(myReader2.GetValue(16).ToString());
                                    sb.Append(Funcion.LPad(" ", 8, ' '));
                                    // The blocks of 8, 18, 11 and 11 spaces add up to 48, the gap
                                    // before the additional-file flag from column 17.
                                    sb.Append(Funcion.LPad(" ", 18, ' '));
                                    sb.Append(Funcion.LPad(" ", 11, ' '));  //Llenar este campo con el numero de de recibo n
                                    sb.Append(Funcion.LPad(" ", 11, ' '));  //Llenar este campo con el numero de de recibo n
                                    sb.Append(myReader2.GetValue(17).ToString());
                                    sb.Append(Funcion.LPad(" ", 8, ' '));  //Llenar este campo con el numero de de recibo n

                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.GenerarNodoGuia(myReader2);
                                    prcHerramientas.EscribirLinea(sb, true, false);

                                }
                            }
                        }

                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception x)
            {
                // Any failure, from parameter parsing to line writing, is logged through
                // EventoCatch and stored as the request's error text. A file already started is
                // neither terminated nor stored on this path.
                UtilHG.EventoCatch(x);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, x.ToString());
            }
            finally
            {
                // Closes the connection kept in the field if it still reports Open. cNBD is null
                // when no branch on this instance has ever created a connection, for example when
                // a parameter read failed on the first run or the type matched no branch.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar, which reads only the values stored here: the request XML, the
        /// request code and the two flags. It also replaces the status writer and marks the request
        /// in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // The flags go into the fields that Ejecutar reads for special-character replacement
            // and for the archivo-base argument.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the Param at the given zero-based position under
        /// PeticionReporte/Params. The whole XML is loaded again on every call.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal nCodigo;
            object oValor;
            string cTipo;

            XmlDocument DomDoc = new XmlDocument();
            // External resources referenced by the XML are not resolved while it loads.
            DomDoc.XmlResolver = null;

            DomDoc.LoadXml(sParamXML);

            // Only the first PeticionReporte element is used. If there is none, the indexer gives
            // null and the next line throws.
            XmlNode Nodo = DomDoc.GetElementsByTagName("PeticionReporte")[0];

            // An index past the last Param gives null, and reading Cod from it throws; in Ejecutar
            // that leads to the catch block.
            XmlNode Nodito = Nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, or the read throws.
            nCodigo = decimal.Parse(Nodito.SelectSingleNode("Cod").InnerText);
            cTipo = Nodito.SelectSingleNode("TipoDato").InnerText.ToString();

            // Values of type F must match the exact pattern yyyy/MM/dd. With a null provider,
            // ParseExact uses the current culture, and any other shape throws. Values of other
            // types come back as raw text.
            if (cTipo == "F")
                oValor = DateTime.ParseExact(Nodito.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = Nodito.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
