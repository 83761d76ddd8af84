/*
 * Builds a fixed-width bank payment file for one company's payroll run and stores it against a
 * report request. Inicializar must run first: it keeps the request's parameter XML and request
 * code, which Ejecutar reads through ResultadoParametro. Ejecutar uses the file-type parameter to
 * pick one of several line layouts. It writes one header line per company row, then one detail
 * line per employee account. It then overwrites the header's placeholders with the record count
 * and the net total. The request's state is reported through PeticionBD at each stage, and any
 * exception is recorded as an Error state instead of being rethrown.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using System.Data.Common;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Each instance serves one request. Inicializar stores the XML and request code that Ejecutar
    /// and ResultadoParametro depend on, so running another request on the same instance needs a
    /// new Inicializar call first.
    /// </summary>
    public class BancoBancolombiaArchivoV2 : BaseBD, IArchivosPLanos
    {
        #region Objetos y Variables Privadas
        
        /// <summary>
        /// Holds the file under construction for the whole run. inicializarGeneracionArchivo starts
        /// it, each EscribirLinea appends a line, and SobreEscribir patches the header.
        /// TerminarGeneracionArchivo and then InsertarArchivoPlano close it and store it, in that
        /// order.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field, not a local, so the finally block in Ejecutar can still see the
        /// connection that the using statement assigned.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Records progress and the final state under CodPeticion. Inicializar replaces the
        /// instance built by the constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// String helpers used for the fixed-width fields: LPad, RPad, Decode, Nvl and Substr.
        /// </summary>
        private UtilHG Funcion;
        /// <summary>
        /// Lookup helper that supplies the company account number and type through CuentaEmpresa
        /// and alias values through AliasNumero.
        /// </summary>
        private UtilRptBD Util;
                
        /// <summary>
        /// Set only by Inicializar. ResultadoParametro parses this text again on every call, so
        /// Ejecutar depends on Inicializar having stored the request XML.
        /// </summary>
        private String sParamXML = "";
        /// <summary>
        /// Request code under which every CambiarEstado call in this class records progress,
        /// completion or error.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, every header and detail line passes through ReemplazarCaracteresEspeciales
        /// just before it is written.
        /// </summary>
        private Boolean bCterEspeciales = false;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo when the file starts and to
        /// InsertarArchivoPlano when it is stored, so the two calls receive the same value.
        /// </summary>
        private Boolean bArchivoBase = false;
        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Builds the helpers over the same Motor, so their queries and the ones in Ejecutar run
        /// against one database configuration. It does not open a connection; Ejecutar does that.
        /// </summary>
        public BancoBancolombiaArchivoV2(Motor MotorBD) : base(MotorBD)
        {            
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// The object argument is never read. This overload only forwards to the parameterless
        /// Ejecutar, which lets the method be passed where a single-object callback is expected.
        /// </summary>
        public void Ejecutar(Object o)
        {
            this.Ejecutar(); 			
        }

        /// <summary>
        /// Runs the whole generation on one open connection. It reads the parameters, writes header
        /// lines from the company query, and writes detail lines from the employee query. It then
        /// patches the count and total into the header, closes the file, stores it and marks the
        /// request Terminado.
        /// </summary>
        public void Ejecutar()
        {
            // These names are handed to inicializarGeneracionArchivo together with bArchivoBase
            // before any line is written.
            String sTipoArchivo = "BancoBancolombiaArchivo";
            String sConfiguracion = "BancoBancolombia";

            // Detail rows overwrite these on every read. The "0" values only remain if no detail
            // row is read.
            String stCuentaBancaria = "0";
            String TipCuentaBancaria = "0";
            String sTipoIdentificacion = "";
            
            // Counts detail rows. The count drives the progress messages and is later written into
            // the header's first placeholder as six digits.
            decimal CntRegistros = 0;
            decimal VlrRegistros;
            // Running total of the truncated net amount of every detail row. It is written into
            // the header's second placeholder at the end.
            decimal SumVlrDebito = 0;
            decimal CodigoBanco = 0;
            // Starts at 0. Each header EscribirLinea returns a value that is passed into the next
            // header write, so with several company rows each call receives the previous result.
            Int64 CodigoNota = 0;
            
            // Shared by the header loop, which clears it for each company row, and by the detail
            // loop, which replaces it with a new builder per row.
            StringBuilder stContenido = new StringBuilder();

            
            #region S1.  Crear Archivo y obtener los parametros que necesitaremos

            // Any failure from here on lands in the catch and becomes an Error state with the
            // exception text. This includes unparsable parameters, a missing parameter index and
            // failed queries.
            try
            {
                //S1.1.  Abrir la connecion
                using (cnBD = Motor.CrearConnection())
                {
                    // The connection must be open before the two reader commands run. The scalar
                    // queries go through Motor.LeerEscalar instead.
                    cnBD.Open();

                    //S1.2.  Obtener los Datos que necesitaremos
                    prcHerramientas.inicializarGeneracionArchivo(sTipoArchivo, sConfiguracion, bArchivoBase);

                    //Si 1 ó 5 es Terminado | Si 2 ó 7 es Novedades | Si 3 es Confirmación 
                    Int32 iTipoDeArchivo          = Int32.Parse(ResultadoParametro(12).ToString());
                    // When a parameter has TipoDato F, ResultadoParametro returns a DateTime.
                    // ToString followed by DateTime.Parse then round-trips it through the current
                    // culture, and for other types the stored text must parse directly.
                    DateTime dFechaAplicacion     = DateTime.Parse(ResultadoParametro(7).ToString());         // Fecha de Aplicacion del pago
                    DateTime dFechaFinLiquidacion = DateTime.Parse(ResultadoParametro(6).ToString());         // Fecha final de la liquidacion
                    // This integer centre code is used only in the CuentaEmpresa calls for the
                    // header. The detail query filters centres with the separate pattern in
                    // parameter 3.
                    Int32 iCentroCosto            = Int32.Parse(ResultadoParametro(5).ToString());
                    // Parameter 0 is the payroll code. It also filters the detail query, and the
                    // adjustment query below uses it to find a process.
                    String codNomina              = ResultadoParametro(0).ToString();
                    // Builds the first day of a month from two slices of the payroll code:
                    // Substr(codNomina, 1, 4) for the year and Substr(codNomina, 5, 2) for the
                    // month. This runs for every file type, but only the type 4 header uses the
                    // result. If the code is too short or not numeric, the request ends in the
                    // catch.
                    DateTime dFechaParaMes        = new DateTime( Int32.Parse(Funcion.Substr(codNomina, 1, 4)), Int32.Parse(Funcion.Substr(codNomina, 5, 2)), 1);
                    // Parameters 8, 9 and 11 are written verbatim into the header and detail
                    // layouts, padded to each layout's width.
                    String sFormatoCodigoEmpresa  = ResultadoParametro(8).ToString();
                    String nvTipoRegistro         = ResultadoParametro(9).ToString();
                    String sFormatoCodigoEmpresa2 = ResultadoParametro(11).ToString();

                    //S1.2.3. Ajuste para Novedades de Liquidación
                    //--------------------------------------------
                    String stSqlAjuste = "SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + " CodProceso FROM procesoliquidaciondet_tcl " +
                                         "WHERE CodNomina = " + Motor.Sql.Cadena(codNomina) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty);
                    // Only one CodProceso is needed. SQL Server limits the result with TOP 1 and
                    // Oracle with ROWNUM = 1; other engines run the query without a limit. The
                    // value is parsed for every type but only the type 13 header reads it.
                    Int32 iCodProceso = int.Parse(Motor.LeerEscalar(stSqlAjuste, 0).ToString());
                    //--------------------------------------------

                    using (IDbCommand cmMstr = Motor.CrearCommand(cnBD))
                    {
                        // Reads the company selected by parameter 10. Column 1 is the tax id,
                        // column 2 the name and column 3 the check digit; several header layouts
                        // join columns 1 and 3.
                        cmMstr.CommandText = "Select pj.CodPersonaJuridica, pj.NitPersonaJuridica, pj.PersonaJuridica, pj.DigitoVerificacion From PersonaJuridica_TPP pj " +
                                             "Where pj.CodPersonaJuridica=" + Motor.CrearParam(cmMstr, "PersonaJuridica");
                        // Bound as a parameter, so the company code is not concatenated into the
                        // SQL text.
                        Motor.ValorParam(cmMstr, "PersonaJuridica", ResultadoParametro(10));
                        // One header line is built per company row. With the usual single match
                        // this means one header; no match means a file with no header line.
                        using (IDataReader dtMstr = cmMstr.ExecuteReader())
                        {
                            // The branches below are exclusive by type value. Types 1 to 11 and 13
                            // each fill a header layout, and type 12 fills none.
                            while (dtMstr.Read())
                            {
                                // Nit
                                String stNit = dtMstr.GetValue(1).ToString() + dtMstr.GetValue(3).ToString();

                                // TOTAL 
                                stContenido.Clear();

                                // The headers for types 1, 4, 5 and 6 follow one 10-digit id
                                // layout. It holds the tax id joined to the check digit, a
                                // 16-character name and a literal code. Then come a 10-character
                                // field, the application date and one letter, with type 4 writing
                                // H here. The end date as yyMMdd follows. Last come a run of six
                                // '|', twelve zeros and a run of twelve '|', then the 11-digit
                                // company account and its decoded type. The two '|' runs are the
                                // slots that SobreEscribir fills with the count and the total.
                                if ( (iTipoDeArchivo == 1) || (iTipoDeArchivo == 5) )
                                {
                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(stNit, 10, '0'));
                                    //12
                                    stContenido.Append(Funcion.RPad(dtMstr.GetValue(2).ToString(), 16, ' '));
                                    //1
                                    stContenido.Append("225");
                                    //16
                                    stContenido.Append(Funcion.LPad(" ", 10, ' '));
                                    //17 
                                    stContenido.Append(dFechaAplicacion.ToString("yyMMdd"));
                                    //23
                                    stContenido.Append("A");
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyMMdd"));
                                    //13
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //13
                                    stContenido.Append(Funcion.LPad("0", 12, '0'));
                                    //14
                                    stContenido.Append(Funcion.LPad("|", 12, '|'));
                                    //15
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));
                                    //16
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "S", "C", "D", "1", "S", "2", "D"));
                                }

                                // ENCABEZADO
                                if ( (iTipoDeArchivo == 2) || (iTipoDeArchivo == 7) )
                                {
                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(dtMstr.GetValue(1).ToString(), 15, '0'));
                                    //17
                                    stContenido.Append("I");
                                    //18
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    //19
                                    stContenido.Append("225");
                                    //20
                                    stContenido.Append(Funcion.LPad(" ", 10, ' '));
                                    //21
                                    stContenido.Append(dFechaAplicacion.ToString("yyyyMMdd"));
                                    //29
                                    stContenido.Append("AA");
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyyyMMdd"));
                                    //21
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //21
                                    stContenido.Append(Funcion.LPad("0", 17, '0'));
                                    //22
                                    stContenido.Append(Funcion.LPad("|", 17, '|'));
                                    //23
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));
                                    //24
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "S", "C", "D"));
                                    //25
                                    stContenido.Append(Funcion.LPad(" ", 149, ' '));
                                }

                                // SUMARIO
                                if (iTipoDeArchivo == 3)
                                {
                                    //01
                                    stContenido.Append("0");
                                    //02
                                    stContenido.Append("01");
                                    //03
                                    stContenido.Append("NOE");
                                    //06
                                    stContenido.Append("0001");
                                    //12
                                    stContenido.Append(Funcion.LPad(" ", 13, ' '));
                                    //13
                                    stContenido.Append(Funcion.LPad(dtMstr.GetValue(1).ToString(), 13, '0'));
                                    //14
                                    stContenido.Append("570110");
                                    //15
                                    stContenido.Append("0000");
                                    //16
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 17, '0'));
                                    //17
                                    //Este dato depende del tipo de cuenta de la empresa
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "2", "C", "1"));
                                    //18
                                    stContenido.Append(Funcion.LPad("|", 6, '|') + "0");
                                    //19
                                    stContenido.Append(Funcion.LPad("|", 16, '|'));
                                    //20
                                    stContenido.Append(Funcion.LPad(" ", 100, ' '));
                                }

                                // ENCABEZADO
                                if (iTipoDeArchivo == 4)
                                {
                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(stNit, 10, '0'));
                                    //12
                                    stContenido.Append(Funcion.RPad(dtMstr.GetValue(2).ToString(), 16, ' '));
                                    //1
                                    stContenido.Append("225");
                                    //16
                                    stContenido.Append(Funcion.RPad("NOMINA" + dFechaParaMes.ToString("MMMMM").ToUpper(), 10, ' '));
                                    //17 
                                    stContenido.Append(dFechaAplicacion.ToString("yyMMdd"));
                                    //23
                                    stContenido.Append("H");
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyMMdd"));
                                    //13
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //13
                                    stContenido.Append(Funcion.LPad("0", 12, '0'));
                                    //14
                                    stContenido.Append(Funcion.LPad("|", 12, '|'));
                                    //15
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));
                                    //16
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "S", "C", "D"));
                                }
                                //------------------------------------------------------------------------------
                                //Encabezado Liquidaciones Individuales
                                //------------------------------------------------------------------------------
                                if (iTipoDeArchivo == 6)
                                {
                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(stNit, 10, '0'));
                                    //12
                                    stContenido.Append(Funcion.RPad(dtMstr.GetValue(2).ToString(), 16, ' '));
                                    //1
                                    stContenido.Append("225");
                                    //16
                                    stContenido.Append(Funcion.LPad(sFormatoCodigoEmpresa2, 10, ' '));
                                    //17 
                                    stContenido.Append(dFechaAplicacion.ToString("yyMMdd"));
                                    //23
                                    stContenido.Append("A");
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyMMdd"));
                                    //13
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //13
                                    stContenido.Append(Funcion.LPad("0", 12, '0'));
                                    //14
                                    stContenido.Append(Funcion.LPad("|", 12, '|'));
                                    //15
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));
                                    //16
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "S", "C", "D", "1", "S", "2", "D"));
                                }
                                //------------------------------------------------------------------------------
                                //Encabezado Novedades de Liquidaciones Individuales
                                //------------------------------------------------------------------------------

                                if (iTipoDeArchivo == 8)
                                {
                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(dtMstr.GetValue(1).ToString(), 10, '0'));
                                    //12
                                    stContenido.Append(Funcion.RPad(dtMstr.GetValue(2).ToString(), 16, ' '));
                                    //1
                                    stContenido.Append("225");
                                    //16
                                    stContenido.Append(Funcion.LPad(sFormatoCodigoEmpresa2, 10, ' '));
                                    //17 
                                    stContenido.Append(dFechaAplicacion.ToString("yyMMdd"));
                                    //23
                                    //Codigo T
                                    stContenido.Append(Motor.LeerConfiguracion(6470, "A"));
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyMMdd"));
                                    //13
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //13
                                    stContenido.Append(Funcion.LPad("0", 12, '0'));
                                    //14
                                    stContenido.Append(Funcion.LPad("|", 12, '|'));
                                    //15
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));

                                    // Like types 1 and 6, this decode lists the codes 1 and 2
                                    // beside A and C. The headers for types 2, 4, 7, 9, 10 and 11
                                    // list only A and C.
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "S", "C", "D", "1", "S", "2", "D"));
                                }
                                // ENCABEZADO
                                if ((iTipoDeArchivo == 9) || (iTipoDeArchivo == 10))
                                {
                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(dtMstr.GetValue(1).ToString(), 15, '0'));
                                    //17
                                    stContenido.Append("I");
                                    //18
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    //19
                                    stContenido.Append("225");
                                    //20
                                    stContenido.Append(Funcion.LPad(" ", 10, ' '));
                                    //21
                                    stContenido.Append(dFechaAplicacion.ToString("yyyyMMdd"));
                                    //29
                                    stContenido.Append("AA");
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyyyMMdd"));
                                    //21
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //21
                                    stContenido.Append(Funcion.LPad("0", 17, '0'));
                                    //22
                                    stContenido.Append(Funcion.LPad("|", 15, '|'));
                                    // In types 9 and 10 the total slot is fifteen '|' followed by
                                    // a fixed "00". This matches the 15-digit overwrite for these
                                    // types, whereas types 2 and 7 write seventeen '|' with no
                                    // suffix.
                                    stContenido.Append("00");
                                    //23
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));
                                    //24
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "S", "C", "D"));

                                    //25
                                    stContenido.Append(Funcion.LPad(" ", 149, ' '));
                                }
                                //------------------------------------------------------------------------------
                                //PRUEBA NOVEDADES DE LIQUIDACIONES INDIVIDUALES
                                //------------------------------------------------------------------------------
                                if (iTipoDeArchivo == 11)
                                {
                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(dtMstr.GetValue(1).ToString(), 15, '0'));
                                    //17
                                    stContenido.Append("I");
                                    //18
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    //19
                                    stContenido.Append("225");
                                    //20
                                    stContenido.Append(Funcion.LPad(sFormatoCodigoEmpresa2, 10, ' '));
                                    //21
                                    stContenido.Append(dFechaAplicacion.ToString("yyyyMMdd"));
                                    //29
                                    stContenido.Append("A ");
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyyyMMdd"));
                                    //21
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //21
                                    stContenido.Append(Funcion.LPad("0", 17, '0'));
                                    //22
                                    stContenido.Append(Funcion.LPad("|", 15, '|'));
                                    // Type 11 copies the 15 '|' plus "00" slot of types 9 and 10.
                                    // Its differences are the company format padded to 10 in field
                                    // 20 and the text "A " in place of "AA".
                                    stContenido.Append("00");
                                    //23
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));
                                    //24
                                    stContenido.Append(Funcion.Decode(Util.CuentaEmpresa(1, iCentroCosto, 2, "A"), "A", "S", "C", "D"));

                                    //25
                                    stContenido.Append(Funcion.LPad(" ", 149, ' '));
                                }
                                //------------------------------------------------------------------------------
                                //ENCABEZADO NOVEDADES LIQ. INDIVI ACH
                                //------------------------------------------------------------------------------
                                if (iTipoDeArchivo == 13)
                                {
                                    // AliasNumero resolves the transaction code from the process
                                    // found by the adjustment query. "225", the same literal the
                                    // other headers write here, is passed as its third argument,
                                    // and the result is left-padded with zeros to three
                                    // characters.
                                    String sTipoTransacion = Util.AliasNumero("TIPOTRANSBCOL", iCodProceso.ToString(), "225");

                                    //01
                                    stContenido.Append("1");
                                    //02
                                    stContenido.Append(Funcion.LPad(dtMstr.GetValue(1).ToString(), 15, '0'));
                                    //17
                                    stContenido.Append("I");
                                    //18
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    //19
                                    stContenido.Append(Funcion.LPad(sTipoTransacion, 3, '0'));
                                    //20
                                    stContenido.Append(Funcion.RPad(sFormatoCodigoEmpresa2, 10, ' '));
                                    //21
                                    stContenido.Append(dFechaAplicacion.ToString("yyyyMMdd"));
                                    //29
                                    stContenido.Append("AA");
                                    //4
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyyyMMdd"));
                                    //21
                                    stContenido.Append(Funcion.LPad("|", 6, '|'));
                                    //21
                                    stContenido.Append(Funcion.LPad("0", 17, '0'));
                                    //22
                                    stContenido.Append(Funcion.LPad("|", 15, '|'));
                                    // This fixed "00" follows the fifteen '|' of the total slot,
                                    // as in types 9, 10 and 11.
                                    stContenido.Append("00");
                                    //23
                                    stContenido.Append(Funcion.LPad(Util.CuentaEmpresa(1, iCentroCosto, 1, "0"), 11, '0'));
                                    //24
                                    stContenido.Append(Util.AliasNumero("TIPOCUENTABCOLV2", Util.CuentaEmpresa(1, iCentroCosto, 2, "A")));

                                    //25
                                    stContenido.Append(Funcion.LPad(" ", 149, ' '));
                                }
                                //-----------------------------------------

                                if (bCterEspeciales)
                                    stContenido = prcHerramientas.ReemplazarCaracteresEspeciales(stContenido);

                                // GenerarNodoGuia runs for every company row, including type 12,
                                // which writes no header line. Only the header write feeds its
                                // result back into CodigoNota for the next header.
                                prcHerramientas.GenerarNodoGuia(dtMstr);

                                // ESCRITURA ARCHIVO NOVEDADES
                                if (iTipoDeArchivo != 12)
                                    CodigoNota = prcHerramientas.EscribirLinea(stContenido, true, true, CodigoNota);
                            }
                        }
                    }

                    //S1.2.1. DETALLE
                    using (IDbCommand cmDetalle = Motor.CrearCommand(cnBD))
                    {
                        // Groups by employee and bank account and sums income and deductions per
                        // group, so an employee with two accounts yields two detail lines. The
                        // EXISTS clause keeps only rows whose scheme, origin and bank belong to
                        // the requested groups. Column positions matter to the loop: 1 is the
                        // document number, 4 to 7 the name parts, 9 and 10 the account type and
                        // number, 11 and 12 the sums, and 15 and 16 the bank codes.
                        cmDetalle.CommandText = "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, " +
                                                "lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODBANCOLOMBIA " + //Acumulado Ingresos sin decimales
                                                "From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, Banco_TH b, " +
                                                "PersonaJuridica_TPP pj " +
                                                "Where vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion " +
                                                "And e.CodEmpleado=v.CodEmpleado And ev.CodEmpleado=e.CodEmpleado And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion " +
                                                "And b.CodBanco=lb.CodBanco " +
                                                "And lb.CodNomina=" + Motor.CrearParam(cmDetalle, "Liquidacion") + " " +
                                                "And vd.CodCentroCosto like " + Motor.CrearParam(cmDetalle, "CentroCosto") + " " +
                                                "And pj.CodPersonaJuridica=" + Motor.CrearParam(cmDetalle, "PersonaJuridica") + " " +
                                                "And Exists( " +
                                                " Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                                                " Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco " +
                                                " And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmDetalle, "Esquemas") +
                                                "  And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmDetalle, "Procedencias") +
                                                "  And bg.CodBancoGrupo=" + Motor.CrearParam(cmDetalle, "BancoGrupo") +
                                                " ) " +
                                                "Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, " +
                                                "lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODBANCOLOMBIA";
                        // Parameters 0 to 4 and 10 map onto the named placeholders. The names must
                        // match those given to CrearParam in the SQL text.
                        Motor.ValorParam(cmDetalle, "Liquidacion"     , ResultadoParametro(0));
                        Motor.ValorParam(cmDetalle, "Esquemas"        , ResultadoParametro(1));
                        Motor.ValorParam(cmDetalle, "Procedencias"    , ResultadoParametro(2));
                        // The centre filter uses LIKE, so parameter 3 is matched as a pattern
                        // rather than by equality.
                        Motor.ValorParam(cmDetalle, "CentroCosto"     , ResultadoParametro(3));
                        Motor.ValorParam(cmDetalle, "BancoGrupo"      , ResultadoParametro(4));
                        Motor.ValorParam(cmDetalle, "PersonaJuridica" , ResultadoParametro(10));
                        // IDbCommand.CommandTimeout is in seconds, so this aggregate query may run
                        // for 1000 seconds before the command fails into the catch.
                        cmDetalle.CommandTimeout = 1000;
                        using (IDataReader dtDetalle = cmDetalle.ExecuteReader())
                        {
                            // Every row read here becomes exactly one detail line and one unit of
                            // CntRegistros, whatever the file type.
                            while (dtDetalle.Read())
                            {
                                //Codigo del Banco                                
                                CodigoBanco = decimal.Parse(Funcion.Nvl(dtDetalle, 8, "0").ToString());

                                //Tipo y cuenta del empleado
                                TipCuentaBancaria	= Funcion.Nvl(dtDetalle, 9, "0").ToString();
                                // Nvl is given "0" as the fallback for the account type and the
                                // account number. Type 12 later tests for that "0" to blank its
                                // flag.
                                stCuentaBancaria	= Funcion.Nvl(dtDetalle, 10, "0").ToString();

                                // Reads column 16, the same column that types 5, 6, 10, 11 and 12
                                // write directly. Only type 8 uses this variable.
                                sTipoIdentificacion = Funcion.Nvl(dtDetalle, 16, "0").ToString();

                                //para calcular el numero de registros
                                CntRegistros = CntRegistros + 1;

                                // Limits status writes to the first row and each multiple of 500.
                                // For 1,200 rows the request is updated at rows 1, 500 and 1000.
                                if ( (CntRegistros == 1) || ((CntRegistros % 500) == 0) )
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + CntRegistros.ToString());

                                // The net amount is summed income minus summed deductions. Both
                                // columns are parsed from their string form, so a null sum throws.
                                VlrRegistros = decimal.Parse(dtDetalle.GetValue(11).ToString()) - decimal.Parse(dtDetalle.GetValue(12).ToString());
                                // Drops the fraction, so 1,500,000.75 minus 200,000.50 gives
                                // 1300000.25, which becomes 1300000. The total therefore only ever
                                // holds whole units.
                                VlrRegistros = decimal.Truncate(VlrRegistros);                                

                                // The total uses the same truncated value that goes into the line,
                                // so it equals the sum of the amounts written.
                                SumVlrDebito = SumVlrDebito + VlrRegistros;

                                // A new builder per row, so text from the header or the previous
                                // row never carries into this line.
                                stContenido = new StringBuilder();

                                //DETALLE ARCHIVO TERMINADO
                                if (iTipoDeArchivo == 1)
                                {
                                    stContenido.Append("6"); //FIJO
                                    // Type 1 left-pads the document number with zeros to 15. Types
                                    // 2, 7, 9, 10, 11 and 13 right-pad it with spaces instead.
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 15, '0'));
                                    // The name is the first surname and the first given name from
                                    // columns 4 and 6, joined by one space and right-padded to 18.
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 18, ' '));
                                    stContenido.Append("005600078");
                                    stContenido.Append(Funcion.LPad(stCuentaBancaria, 17, '0'));
                                    stContenido.Append("S");
                                    // The employee account type is mapped with A and 1 paired to
                                    // 37 and C and 2 paired to 27, and "00" closes the list. The
                                    // same mapping recurs in all detail layouts except type 3.
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));

                                    // The amount has no decimal places here. For 1300000 it is
                                    // written as 0001300000 in ten digits.
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString(), 10, '0'));
                                    // Company format parameter 8, left-padded with spaces to nine.
                                    // Type 4 right-pads it instead.
                                    stContenido.Append(Funcion.LPad(sFormatoCodigoEmpresa, 9, ' '));
                                    stContenido.Append(Funcion.LPad(nvTipoRegistro       , 12, ' '));
                                    stContenido.Append(" ");
                                }

                                //Detalle para archivo de Novedades
                                if (iTipoDeArchivo == 2 || iTipoDeArchivo == 9 || iTipoDeArchivo == 10)
                                {
                                    // Types 2, 9 and 10 share one wide layout. It uses a
                                    // 30-character name and ends with long runs of blanks,
                                    // matching the 149-space tail of their headers.
                                    stContenido.Append("6"); //FIJO
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(1).ToString(), 15, ' '));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 30, ' '));
                                    // Type 10 writes the bank code from column 16 in nine digits,
                                    // while types 2 and 9 write the fixed nine-character literal.
                                    if (iTipoDeArchivo == 10)
                                        stContenido.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 9, '0'));
                                    else
                                        stContenido.Append("005600078");

                                    stContenido.Append(Funcion.RPad(stCuentaBancaria, 17, ' '));
                                    stContenido.Append("S");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                    // Appending "00" adds two zero decimals before padding.
                                    // 1300000 becomes 130000000, written as 00000000130000000 in
                                    // 17 digits.
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString() + "00", 17, '0'));
                                    stContenido.Append("00000000");
                                    stContenido.Append(Funcion.LPad(" ", 21, ' '));
                                    stContenido.Append(" ");
                                    stContenido.Append("00000");
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));

                                    stContenido.Append(Funcion.LPad(" ", 80, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 27, ' '));
                                }

                                // Type 3 uses a short layout with no name. It writes the bank's
                                // ACH code from column 15, defaulting to 0, in six digits, then
                                // the account and the amount with two zero decimals.
                                if (iTipoDeArchivo == 3)
                                {
                                    stContenido.Append("1"); //FIJO
                                    stContenido.Append(Funcion.LPad(Funcion.Nvl(dtDetalle, 15, 0).ToString(), 6, '0'));
                                    stContenido.Append("0000");
                                    stContenido.Append("005600078");
                                    stContenido.Append(Funcion.LPad(stCuentaBancaria, 17, '0'));
                                    //Si no es cuenta de ahorros o bancaria cambia a transaccion diferente a abono
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "2", "1", "2", "C", "1", "2", "1", TipCuentaBancaria));
                                    // Same 17-digit amount with two appended zeros as the wide
                                    // layouts, placed right after the transaction code chosen from
                                    // the account type.
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString() + "00", 17, '0'));
                                }

                                // Type 4 copies the type 1 line except that the company format is
                                // right-padded and twelve blanks replace the nvTipoRegistro field.
                                if (iTipoDeArchivo == 4)
                                {
                                    stContenido.Append("6"); //FIJO
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 15, '0'));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 18, ' '));
                                    stContenido.Append("005600078");
                                    stContenido.Append(Funcion.LPad(stCuentaBancaria, 17, '0'));
                                    stContenido.Append("S");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));

                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString(), 10, '0'));
                                    stContenido.Append(Funcion.RPad(sFormatoCodigoEmpresa, 9, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 12, ' '));
                                    stContenido.Append(" ");
                                }

                                // Types 5 and 6 copy type 1 except that the bank code from column
                                // 16 replaces the fixed nine-character literal.
                                if (iTipoDeArchivo == 5 || iTipoDeArchivo == 6)
                                {
                                    stContenido.Append("6");
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 15, '0'));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 18, ' '));
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 9, '0'));
                                    stContenido.Append(Funcion.LPad(stCuentaBancaria, 17, '0'));
                                    stContenido.Append("S");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString(), 10, '0'));
                                    stContenido.Append(Funcion.LPad(sFormatoCodigoEmpresa, 9, ' '));
                                    stContenido.Append(Funcion.LPad(nvTipoRegistro       , 12, ' '));
                                    stContenido.Append(" ");
                                }

                                // Type 7 follows the wide layout of type 2, with two exceptions. A
                                // blank takes the place of the S flag, and the description field
                                // carries the text PAGO NOMINA.
                                if (iTipoDeArchivo == 7)
                                {
                                    stContenido.Append("6");
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(1).ToString(), 15, ' '));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 30, ' '));
                                    stContenido.Append("005600078");
                                    stContenido.Append(Funcion.RPad(stCuentaBancaria, 17, ' '));
                                    stContenido.Append(" ");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString() + "00", 17, '0'));
                                    stContenido.Append("00000000");
                                    // LPad puts the 11-character text at the right end of the
                                    // 21-character field.
                                    stContenido.Append(Funcion.LPad("PAGO NOMINA", 21, ' '));
                                    stContenido.Append(" ");
                                    stContenido.Append(Funcion.LPad(" ", 5, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 80, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 27, ' '));
                                }

                                // Type 8 writes sTipoIdentificacion, read from column 16, in nine
                                // digits. Its company format and nvTipoRegistro are right-padded
                                // instead of left-padded.
                                if (iTipoDeArchivo == 8)
                                {
                                    stContenido.Append("6");
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 15, '0'));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 18, ' '));
                                    stContenido.Append(Funcion.LPad(sTipoIdentificacion, 9, '0'));
                                    stContenido.Append(Funcion.LPad(stCuentaBancaria, 17, '0'));
                                    stContenido.Append("S");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString(), 10, '0'));
                                    stContenido.Append(Funcion.RPad(sFormatoCodigoEmpresa, 9, ' '));
                                    stContenido.Append(Funcion.RPad(nvTipoRegistro       , 12, ' '));
                                    stContenido.Append(" ");
                                }

                                // Type 11 is the only layout that builds the name from all four
                                // parts, columns 4 to 7, before padding it to 30.
                                if (iTipoDeArchivo == 11)
                                {
                                    stContenido.Append("6");
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(1).ToString(), 15, ' '));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(5).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim() + " " + dtDetalle.GetValue(7).ToString().Trim(), 30, ' '));
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 9, '0'));
                                    stContenido.Append(Funcion.RPad(stCuentaBancaria, 17, ' '));
                                    stContenido.Append(" ");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString() + "00", 17, '0'));
                                    // The end date is written in the slot that types 2, 9 and 10
                                    // fill with eight zeros, followed by nvTipoRegistro padded to
                                    // 21.
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyyyMMdd"));
                                    stContenido.Append(Funcion.RPad(nvTipoRegistro, 21, ' '));
                                    stContenido.Append(" ");
                                    stContenido.Append(Funcion.LPad("0", 5, '0'));
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 80, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 27, ' '));

                                }

                                // Type 12 has no header line and no count or total overwrite, so
                                // the file holds only these detail lines.
                                if (iTipoDeArchivo == 12)
                                {
                                    stContenido.Append("6");
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(1).ToString(), 15, '0'));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 18, ' '));
                                    stContenido.Append(Funcion.LPad(dtDetalle.GetValue(16).ToString(), 9, '0'));
                                    stContenido.Append(Funcion.RPad(stCuentaBancaria, 17, ' '));
                                    // A blank replaces the S flag when the account type came back
                                    // as the "0" fallback from Nvl.
                                    if (TipCuentaBancaria == "0")
                                        stContenido.Append(" ");
                                    else
                                        stContenido.Append("S");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString(), 10, '0'));
                                    stContenido.Append(Funcion.RPad(sFormatoCodigoEmpresa, 9, ' '));
                                    stContenido.Append(Funcion.RPad(nvTipoRegistro       , 12, ' '));
                                    stContenido.Append(" ");
                                }

                                // Type 13 builds the document number with a prefix before writing
                                // it into the 15-character field.
                                if (iTipoDeArchivo == 13)
                                {
                                    String sCodigoTipoDocumento = dtDetalle.GetValue(2).ToString();
                                    String sNoDocumento = dtDetalle.GetValue(1).ToString();
                                    String sCodigoEmpleado = dtDetalle.GetValue(0).ToString();
                                    String sPrefijoEmpleado = "";
                                    // se ultiliza tabla InfoAdicional_TPP y campo CodInfoAdicionalTipo  PPTAN y  CodEmpleado .
                                    String stSql = "Select COUNT(1) " +
                                               "From InfoAdicional_TPP " +
                                               " Where CodEmpleado = " + Motor.Sql.Cadena(sCodigoEmpleado) +
                                               " And CodInfoAdicionalTipo = " + Motor.Sql.Cadena("PPTAN");
                                    // Counts the employee's additional-information rows with type
                                    // PPTAN. Any match chooses the fixed prefix "500".
                                    Int32 iTmp = System.Convert.ToInt32(Motor.LeerEscalar(stSql, 0));
                                    // Without a match, the prefix comes from the TIPODOCEXT alias
                                    // of the document type, with "" passed as the fallback
                                    // argument.
                                    if (iTmp > 0)
                                        sPrefijoEmpleado = "500";
                                    else
                                        sPrefijoEmpleado = Util.AliasNumero("TIPODOCEXT", sCodigoTipoDocumento, "");

                                    // An empty prefix leaves the document number unchanged.
                                    if (!String.IsNullOrEmpty (sPrefijoEmpleado))
                                        sNoDocumento = sPrefijoEmpleado + sNoDocumento;
                                    // Keeps the rightmost 15 characters. Prefix "500" plus the
                                    // 13-digit number 1234567890123 gives 5001234567890123, which
                                    // is cut to 001234567890123.
                                    if (sNoDocumento.Length > 15)
                                        sNoDocumento = sNoDocumento.Substring(sNoDocumento.Length - 15, 15);
                                    stContenido.Append("6");
                                    stContenido.Append(Funcion.RPad(sNoDocumento, 15, ' '));
                                    stContenido.Append(Funcion.RPad(dtDetalle.GetValue(4).ToString().Trim() + " " + dtDetalle.GetValue(6).ToString().Trim(), 30, ' '));
                                    
                                    stContenido.Append("005600078");
                                    stContenido.Append(Funcion.RPad(stCuentaBancaria, 17, ' '));
                                    stContenido.Append("S");
                                    stContenido.Append(Funcion.Decode(TipCuentaBancaria, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                    stContenido.Append(Funcion.LPad(VlrRegistros.ToString() + "00", 17, '0'));                                    
                                    stContenido.Append(dFechaFinLiquidacion.ToString("yyyyMMdd"));                                    
                                    stContenido.Append(Funcion.RPad(nvTipoRegistro      , 21, ' ') );
                                    stContenido.Append("0");
                                    stContenido.Append("00000");
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));

                                    stContenido.Append(Funcion.LPad(" ", 80, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 15, ' '));
                                    stContenido.Append(Funcion.LPad(" ", 27, ' '));
                                }
                                //------------------------------------------------------------------------------

                                //Reemplazar Caracteres Especiales
                                if (bCterEspeciales == true)
                                {
                                    // Applied after the layout is complete, so fixed widths are
                                    // measured before replacement.
                                    stContenido = prcHerramientas.ReemplazarCaracteresEspeciales(stContenido);
                                }

                                // Detail lines are written with false and 0 in place of the header
                                // arguments, and their return value is ignored.
                                prcHerramientas.GenerarNodoGuia(dtDetalle);
                                prcHerramientas.EscribirLinea(stContenido, true, false, 0);
                            }
                        }
                    }

                    // Types 1, 4, 5, 6 and 8 overwrite placeholder 1 with the count in six digits
                    // and placeholder 2 with the total in twelve. These widths match their header
                    // runs of six and twelve '|'. PadLeft followed by Substring(0, n) keeps the
                    // leading n characters, so 37 rows becomes 000037.
                    if (iTipoDeArchivo == 1 || iTipoDeArchivo == 4 || iTipoDeArchivo == 5 || iTipoDeArchivo == 6 || iTipoDeArchivo == 8)
                    {
                        //Sobreescribir la Cantidad de Registros
                        prcHerramientas.SobreEscribir(1, CntRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                        //Sobreescribir la Suma de Creditos
                        prcHerramientas.SobreEscribir(2, SumVlrDebito.ToString().PadLeft(12, '0').Substring(0, 12));
                    }

                    // Types 2 and 7 have seventeen '|' in the header for the total, so here it is
                    // padded to 17 digits.
                    if (iTipoDeArchivo == 2 || iTipoDeArchivo == 7 || iTipoDeArchivo == 11)
                    {
                        //Sobreescribir la Cantidad de Registros
                        prcHerramientas.SobreEscribir(1, CntRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                        //Sobreescribir la Suma de Creditos
                        prcHerramientas.SobreEscribir(2, SumVlrDebito.ToString().PadLeft(17, '0').Substring(0, 17));
                    }
                    // Types 9, 10 and 13 reserve fifteen '|' before the fixed "00", so the total
                    // takes 15 digits.
                    if (iTipoDeArchivo == 9 || iTipoDeArchivo == 10 || iTipoDeArchivo == 13 )
                    {
                        //Sobreescribir la Cantidad de Registros
                        prcHerramientas.SobreEscribir(1, CntRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                        //Sobreescribir la Suma de Creditos
                        prcHerramientas.SobreEscribir(2, SumVlrDebito.ToString().PadLeft(15, '0').Substring(0, 15));
                    }

                    // Type 3 places six '|' and a "0" before sixteen '|', hence the 16-digit
                    // total.
                    if (iTipoDeArchivo == 3)
                    {
                        //Sobreescribir la Cantidad de Registros
                        prcHerramientas.SobreEscribir(1, CntRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
                        //Sobreescribir la Suma de Creditos
                        prcHerramientas.SobreEscribir(2, SumVlrDebito.ToString().PadLeft(16, '0').Substring(0, 16));
                    }
                    // This runs after the 17-digit overwrite above, which also matched type 11.
                    // For type 11, slot 2 therefore receives this 15-digit value last.
                    if (iTipoDeArchivo == 11)
                    {
                        //Sobreescribir la Suma de Creditos
                        prcHerramientas.SobreEscribir(2, SumVlrDebito.ToString().PadLeft(15, '0').Substring(0, 15));
                    }

                    // The file is finished before it is stored. InsertarArchivoPlano is given
                    // bArchivoBase, the request code and the TXT extension.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    // Terminado is set only after the insert returns, so a failed insert leaves
                    // the request in Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (System.Exception e)
            {
                // The exception is logged and recorded as the request's Error state with its full
                // text. Ejecutar returns normally, so callers learn of failures only through the
                // request state.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection only if it still reports Open. The null check covers a
                // failure in CrearConnection before cnBD was assigned.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
            #endregion
        }

        /// <summary>
        /// Writes the message as one line, with the same arguments as a detail line, into the file
        /// that prcHerramientas currently holds. It should therefore be called while a generation
        /// is in progress.
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            StringBuilder stLinea       = new StringBuilder();

            stLinea.Append(Mensaje);
            prcHerramientas.EscribirLinea(stLinea, true, false, 0);
            return;
        }
        
        /// <summary>
        /// Must run before Ejecutar. It stores the parameter XML, the request code and both flags,
        /// then records the request as in progress.
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // These field assignments are what Ejecutar reads when deciding on character
            // replacement and the base-file flag.
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase	= ArchivoBase;            

            // Replaces the PeticionBD built in the constructor, so status calls from here on use
            // this instance.
            bdPeticion = new PeticionBD(Motor); 

            // The first status write for the request happens here, before any parameter is read.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");            
        }

        /// <summary>
        /// Returns parameter iIndex, counted from zero, of the request XML. The value is a DateTime
        /// when TipoDato is F and the raw text otherwise.
        /// </summary>
        private Object ResultadoParametro(Int32 iIndex)
        {
            Decimal lCodigo;
            Object oValor;
            String stTipoDato;

            XmlDocument xmlDoc = new XmlDocument();
            // The XML is parsed again on each call. Ejecutar calls this method more than a dozen
            // times, so each call pays a full parse.
            xmlDoc.LoadXml(sParamXML);

            // The first PeticionReporte element must exist and contain a Params element, or the
            // lookup throws.
            XmlNode nodePeticion = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // XmlNodeList returns null for an index past the last Param. The next line then
            // throws, which Ejecutar turns into an Error state.
            XmlNode nodePetRepParam = nodePeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, otherwise this call throws even when only Valor is
            // needed.
            lCodigo = Decimal.Parse(nodePetRepParam.SelectSingleNode("Cod").InnerText);
            stTipoDato = nodePetRepParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // The pattern "yyyy/MM/dd" is applied with a null provider. The current culture
            // therefore supplies the separator that '/' stands for, and a value in any other shape
            // throws.
            if (stTipoDato == "F")
                oValor = DateTime.ParseExact(nodePetRepParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = nodePetRepParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
        #endregion
    }
}
