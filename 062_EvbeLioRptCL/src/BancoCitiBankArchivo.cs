/*
 * Builds a fixed-width CitiBank payment file for one payroll settlement. A SQL query sums each
 * employee's income and deductions per bank account. Each result row becomes a PAY detail line,
 * and a closing TRL line carries the row count and the total. Inicializar must run first, since it
 * stores the request XML that ResultadoParametro reads by position and the request code that every
 * status update uses. Ejecutar opens the connection, has HerramientasReportes start, write, finish
 * and store the file, and reports progress through PeticionBD; any exception ends the run with an
 * Error status.
 */
#region

using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Text;

#endregion

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Follows the IArchivosPLanos sequence of Inicializar then Ejecutar, and takes its database
    /// engine through BaseBD in the constructor.
    /// </summary>
    public class BancoCitiBankArchivo : BaseBD, IArchivosPLanos
    {
        #region Campos
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        /// <summary>
        /// Status writer for the request; Inicializar replaces it with a new instance.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// Request identifier passed to every status change and to the final file insert; it is set
        /// only in Inicializar.
        /// </summary>
        private long CodPeticion;
        private UtilRptBD Util;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Request XML holding the positional Param list; it stays empty until Inicializar stores
        /// it.
        /// </summary>
        private string sParamXML = "";
        #endregion


        #region Constructor

        public BancoCitiBankArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);
            this.bdPeticion = new PeticionBD(Motor);
            this.Funcion = new UtilHG();
            this.Util = new UtilRptBD(Motor);
        }

#endregion

        /// <summary>
        /// Matches the single-object-argument shape of thread-start and thread-pool callbacks; the
        /// argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            const string globalArchivo = "BancoCitiBank";
            const string globalCarpeta = "BancoCitiBank";

            // These fields depend on whether the beneficiary bank code is 9, and they are
            // overwritten on each row before use.
            string D2 = "0";
            string SC = "";
            string p7 = "";
            DateTime sPaymentDate  ;
            const string p10 = "COP";
            const string p12 = "yyMMdd";

            string D15 = "0";
            string D16 = "0";
            string p14 = "0";
            string p157 = "0";
            // Row counter that drives the progress updates and both counts in the trailer.
            decimal iLinea = 0;

            StringBuilder sbLinea;
            decimal iEfectMonto;
            decimal iEfectTotal = 0;
            // Sequence number written in each detail line; it starts at parameter 7 and grows by
            // one per row, so a start of 100 gives 00000100, then 00000101.
            decimal iCuentaSuper =0;
            string sCodPaisElectro = "0";
            string sCodBancoElectro;

          
            try
            {
                // cnBD is a field so the finally block can reach it; the using also disposes it
                // when the block ends.
                using (cnBD = Motor.CrearConnection())
                {
                    IDbCommand dbCommand;
                    IDataReader rdEmpleado;

                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(globalArchivo, globalCarpeta, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                    // Parameter 7 must be numeric text; a parse failure goes to the catch and
                    // marks the request as Error.
                    iCuentaSuper = decimal.Parse(ResultadoParametro(7).ToString());

                    dbCommand = Motor.CrearCommand(cnBD);

                    // Each CrearParam call declares a named parameter on dbCommand while the text
                    // is built, and ValorParam fills them afterwards; the second use of
                    // Liquidacion goes through NombreParam. Columns are read by position below (0
                    // code, 1 document, 2 name, 3 address, 4 residence city, 5 phone, 7 payroll
                    // bank, 8 and 9 account type and number, 10 and 11 income and deductions, 12
                    // country, 13 superbank code, 15 originator account, 17 originator type, 18
                    // bank city), so reordering columns shifts every index.
                    dbCommand.CommandText = "SELECT " +
                            " e.codempleado, " +
                            "e.numdocumento, " +
                            "ev.empleado, " +
                            "e.direccion, " +
                            "cd.ciudad ciudadbeneficiario, " +
                            "e.telefono, " +
                            "e.email, " +
                            "lb.codbanco codBancobeneficiario, " +
                            "lb.tipocuenta, " +
                            "lb.numcuenta, " +
                            "SUM(IE.sumaingresos), " +
                            "sum(IE.sumaegresos), " +
                            "ep.codpais, " +
                            "b.codsuperbancaria codbancobeneficiario, " +
                            "be.codbanco codbancoOriginador, " +
                            "be.cuenta cuentaOriginador, " +
                            "bem.codach codachOriginador, " +
                            "be.tipocuenta tipocuentaoriginador, " +
                            "c.Ciudad " +
                            "FROM " +
                            "empleado_tpp e, " +
                            "empleado_vipp ev, " +
                            "vinculacion_tpp v, " +
                            "vinculaciondet_tpp vd, " +
                            "liquidacionbase_tcl lb, " +
                            "banco_th b, " +
                            "empresa_tpp ep, " +
                            "ciudad_th cd,  " +
                            "Informacionbancaria_tpp ib inner join ciudad_th c on ib.codciudad = c.codciudad, " +
                            "bancosempresa_tcl be inner join banco_th bem on be.codbanco=bem.codbanco, " +
                            "(SELECT * " +
                            "        FROM sumingresosegresos_vicl SIE " +
                            "        WHERE sie.codnomina = " + Motor.CrearParam(dbCommand, "Liquidacion") + " " +
                            "       AND EXISTS (SELECT 'X' " +
                            "                       FROM grupoprocedenciadet_tcl gp1 " +
                            "                       WHERE gp1.codprocedencia = sie.codprocedencia " +
                            "                        AND gp1.codgrupoprocedencia = " + Motor.CrearParam(dbCommand, "Procedencias") + " ) " +
                            "      ) IE " +
                            "WHERE " +
                            "vd.numvinculacion = lb.numvinculacion " +
                            "AND vd.vinculaciondet = lb.vinculaciondet " +
                            "AND v.numvinculacion = lb.numvinculacion " +
                            "AND e.codempleado = v.codempleado " +
                            "AND ev.codempleado = e.codempleado " +
                            "AND IE.codnomina = lb.codnomina " +
                            "AND IE.numvinculacion = lb.numvinculacion " +
                            "AND b.codbanco = lb.codbanco " +
                            "AND ep.codempresa = 1 " +
                            "and lb.codnomina = " + Motor.NombreParam("Liquidacion") + " " +
                            "and be.codempresa = ep.codempresa " +
                            "and be.codbanco = " + Motor.CrearParam(dbCommand, "CodBancoEmpresa") + " " +
                            "and ib.codempleado =e.codempleado " +
                            "and ib.codbanco = b.codbanco " +
                            "and ib.numcuenta = lb.numcuenta  " +
                            "and cd.codciudad = e.codciudadresidencia " +
                            "AND EXISTS (SELECT 'X' " +
                            "       FROM esquemagrupodet_tcl eg, bancogrupodet_tcl bg " +
                            "        WHERE eg.codesquema = vd.codesquema " +
                            "         AND bg.codbanco = lb.codbanco " +
                            "         AND eg.codesquemagrupo = " + Motor.CrearParam(dbCommand, "Esquemas") + " " +
                            "         AND bg.codbancogrupo = " + Motor.CrearParam(dbCommand, "BancoGrupo") + " ) " +
                            "GROUP BY " +
                            "e.codempleado, e.numdocumento, ev.empleado, " +
                            "lb.codbanco, lb.tipocuenta, lb.numcuenta, " +
                            "e.telefono, b.codsuperbancaria, e.email," +
                            "ep.codpais," +
                            "be.codbanco," +
                            "bem.codach, " +
                            "e.codciudadresidencia," +
                            "be.cuenta," +
                            "ep.nitempresa, " +
                            "ep.digitoverificacion," +
                            "be.tipocuenta,c.Ciudad,cd.ciudad, e.direccion";

                    // Positional request parameters: 0 settlement, 1 bank group, 2 company bank, 3
                    // scheme group, 4 procedence group. Parameter 5 is the payment date, 6 the
                    // description and 7 the starting sequence.
                    Motor.ValorParam(dbCommand, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dbCommand, "BancoGrupo", ResultadoParametro(1));
                    Motor.ValorParam(dbCommand, "CodBancoEmpresa", ResultadoParametro(2));
                    Motor.ValorParam(dbCommand, "Esquemas", ResultadoParametro(3));
                    Motor.ValorParam(dbCommand, "Procedencias", ResultadoParametro(4));
                    
                    
                    using (rdEmpleado = dbCommand.ExecuteReader())
                    {
                        // Parameters 5 and 6 are read once for all rows; a type F parameter
                        // already yields a DateTime, which is turned to text here and parsed back.
                        sPaymentDate = DateTime.Parse(ResultadoParametro(5).ToString());
                        p7 = Funcion.RPad(ResultadoParametro(6).ToString(), 35, ' ');  //Descripcion Proposito

                        while (rdEmpleado.Read())
                        {
                            iLinea++;
                            // Maps the company country code through the CODPAISCITIB alias,
                            // passing 170 as the fallback argument; the result is left-padded to 3
                            // digits below.
                            sCodPaisElectro = Util.AliasNumero("CODPAISCITIB", rdEmpleado.GetValue(12).ToString(), "170");

                            // Net amount is income minus deductions, e.g. 1500000.75 − 200000 =
                            // 1300000.75; the same value is added to the trailer total.
                            iEfectMonto = rdEmpleado.GetDecimal(10) - rdEmpleado.GetDecimal(11);
                            iEfectTotal += iEfectMonto;
                            // Bank code 9 in column 7 switches the layout. The account goes into
                            // the 10-character p157, D2 holds its type, D16 is zero-filled, and
                            // the bank code is 072. Any other bank puts the account in D16, its
                            // type in D15 and the superbank code in p14, and uses 071.
                            if (decimal.Parse(Funcion.Nvl(rdEmpleado, 7, "0").ToString()) == 9)
                            {
                                sCodBancoElectro = "072";
                                D16 = Funcion.RPad("0", 35, '0');
                                p157 = Funcion.RPad(rdEmpleado.GetValue(9).ToString(), 10, ' ');
                                D15 = "00";
                                // Decode pairs each account type with a code: C and 2 give 01, 1
                                // and A give 02, and anything else gives two spaces.
                                D2 = Funcion.Decode(rdEmpleado.GetValue(8).ToString(),
                                    "C", "01",
                                    "1", "02",
                                    "A", "02",
                                    "2", "01",
                                    "  ").ToString();
                                p14 = "000";
                            }
                            else
                            {
                                sCodBancoElectro = "071";
                                D16 = Funcion.RPad(rdEmpleado.GetValue(9).ToString(), 35, ' ');
                                p157 = Funcion.RPad("0", 10, '0');
                                D15 = Funcion.Decode(rdEmpleado.GetValue(8).ToString(),
                                    "C", "01",
                                    "1", "02",
                                    "A", "02",
                                    "2", "01",
                                    "  ").ToString();
                                D2 = "00";
                                p14 = rdEmpleado.GetValue(13).ToString();
                            }
                            // Keeps the last three characters of a longer code, e.g. 1051 becomes
                            // 051; shorter codes are zero-padded when written.
                            if (p14.Length > 3)
                                p14 = p14.Substring(p14.Length - 3, 3);

                            SC = rdEmpleado.GetValue(3).ToString();

                            // An address stored as ND, in any letter case, is written as No
                            // Definida.
                            if (SC.ToUpper() == "ND")
                                SC = "No Definida";
                            // Progress status is recorded on the first row and on every 500th row
                            // (500, 1000, ...).
                            if (iLinea == 1 || (iLinea%500)==0) 
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle: Fila-" + iLinea.ToString() );
                            // Fields are appended in fixed order with fixed widths; changing any
                            // width shifts every later field in the line.
                            sbLinea = new StringBuilder();

                            sbLinea.Append("PAY");
                            sbLinea.Append(Funcion.LPad(sCodPaisElectro, 3, '0'));
                            sbLinea.Append(Funcion.RPad(rdEmpleado.GetValue(15).ToString(), 10, ' '));             // Pago Por
                            sbLinea.Append(sPaymentDate.ToString(p12)); // Fecha Pago
                            sbLinea.Append(sCodBancoElectro);                                               // CodBanco
                            sbLinea.Append(Funcion.RPad(rdEmpleado.GetValue(1).ToString(), 15, ' '));        // Num Documento
                            sbLinea.Append(Funcion.LPad(iCuentaSuper.ToString(), 8, '0'));         //Cuenta Superbancaria
                            sbLinea.Append(Funcion.RPad(rdEmpleado.GetValue(1).ToString(), 20, ' '));        // Num Documento
                            sbLinea.Append(p10);          // Moneda
                            sbLinea.Append(Funcion.RPad(rdEmpleado.GetValue(0).ToString(), 20, ' '));        // Cod Empleado
                            // The decimal part is dropped and the cents are always 00, e.g.
                            // 1300000.75 → 1300000 → 0000001300000 followed by 00, giving 15
                            // characters.
                            sbLinea.Append(Funcion.LPad(Decimal.Truncate(iEfectMonto).ToString(), 13, '0') + "00");        // ValorP
                            sbLinea.Append("      ");      // Espacio
                            sbLinea.Append(p7);                         // Descripcion Pago
                            sbLinea.Append(Funcion.LPad(" ", 105, ' '));        //InvoiceRefNr + espaceos
                            sbLinea.Append("02");
                            sbLinea.Append(Funcion.Decode(rdEmpleado.GetValue(17).ToString(),
                            "C", "01",
                            "1", "02",
                            "A", "02",
                            "2", "01",
                            "  "));                         // Tipo Cuenta

                            sbLinea.Append(Funcion.RPad(rdEmpleado.GetValue(2).ToString(), 80, ' '));        //ToName
                            sbLinea.Append(Funcion.RPad(SC, 35, ' '));
                            sbLinea.Append(Funcion.LPad(" ", 35, ' '));

                            sbLinea.Append(Funcion.LPad(rdEmpleado.GetValue(4).ToString(), 15, ' '));
                            sbLinea.Append("  ");
                            sbLinea.Append(Funcion.LPad("0", 12, '0'));        //IndicadorCuentaInt
                            sbLinea.Append(Funcion.LPad(rdEmpleado.GetValue(5).ToString(), 16, '0'));        // Telefono

                            // p14 is written twice, padded to 3 digits and to 8 digits; for bank 9
                            // both are zeros.
                            sbLinea.Append(Funcion.LPad(p14, 3, '0'));      // Cod Banco Internacional
                            sbLinea.Append(Funcion.LPad(p14, 8, '0'));    // Cod Pais Identificacion
                            sbLinea.Append(D16);
                            sbLinea.Append(D15);
                            sbLinea.Append(Funcion.RPad(rdEmpleado.GetValue(18).ToString(), 30, ' '));
                            sbLinea.Append(Funcion.LPad(" ", 41, ' '));      //Sucursal BANCO
                            sbLinea.Append(Funcion.RPad("0", 16, '0'));      //Plaza

                            sbLinea.Append(Funcion.LPad(" ", 35, ' '));      //MessageToCorr
                            sbLinea.Append(p157);
                            sbLinea.Append(D2);
                            sbLinea.Append("112");      //CierreCanal

                            sbLinea.Append(Funcion.LPad(" ", 50, ' '));
                            sbLinea.Append("00000");
                            sbLinea.Append(Funcion.LPad(" ", 50, ' '));      //SPTypeCode
                            sbLinea.Append(Funcion.LPad("9999999900", 15, '0'));      //SPLocationID
                            sbLinea.Append(Funcion.LPad(" ", 268, ' '));       //Uso Especifico

                            // The special-character replacement runs on the finished, padded line
                            // and returns a builder that takes the place of sbLinea.
                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            // GenerarNodoGuia gets the reader positioned on the current row, so it
                            // has to run before the next Read.
                            prcHerramientas.GenerarNodoGuia(rdEmpleado);
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                            // Advances the sequence so the next detail line carries the next
                            // number.
                            iCuentaSuper++;
                        }

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                            "En Proceso Registro Final");

                        // Trailer fields are TRL, the row count in 15 digits, the truncated total
                        // followed by 00, 15 zeros for negatives, the row count again and 37
                        // spaces. For example, 2 rows totalling 2600000.50 give 000000000000002
                        // and 000000260000000.
                        sbLinea = new StringBuilder();
                        sbLinea.Append("TRL");                                                          //Constante
                        sbLinea.Append(iLinea.ToString().PadLeft(15, '0'));                        // Conteo Registro
                        sbLinea.Append(Decimal.Truncate(iEfectTotal).ToString().PadLeft(13, '0') + "00");   //TotalAmount 
                        sbLinea.Append(Funcion.LPad("0", 15, '0'));                        // TotalNegativeAmount
                        sbLinea.Append(iLinea.ToString().PadLeft(15, '0'));                        // PaymentCount
                        sbLinea.Append(Funcion.RPad(" ", 37, ' '));                        // Espacios

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                        "Termina Generacion de Archivo");
                        // The file is finished before InsertarArchivoPlano stores it as TXT under
                        // the request; Terminado is set only after that insert.
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and stores its full text as the Error status; nothing is
                // rethrown, so callers see a failure only through the request status.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString()); 
            }
            finally
            {
                // Closes the connection only if it is still open; on the normal path the using has
                // already disposed it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the request XML, the request code and both flags,
        /// creates a new status writer and records Iniciando.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reparses the whole XML on every call and takes the zero-based Param under the first
        /// PeticionReporte's Params. When TipoDato is F it returns a DateTime parsed from
        /// yyyy/MM/dd; otherwise it returns the Valor text. An index past the list gives a null
        /// node and a NullReferenceException, and a non-numeric Cod or a malformed date throws
        /// FormatException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object sValor;
            string sTipoDato;
            var docParametrosXML = new System.Xml.XmlDocument();
            docParametrosXML.LoadXml(sParamXML);
            System.Xml.XmlNode nodoParametrosDefRpt = docParametrosXML.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode nodoParametroDef = nodoParametrosDefRpt.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(nodoParametroDef.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoParametroDef.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                sValor = DateTime.ParseExact(nodoParametroDef.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else sValor = nodoParametroDef.SelectSingleNode("Valor").InnerText.ToString();
            return sValor;
        }

  
    }
}
