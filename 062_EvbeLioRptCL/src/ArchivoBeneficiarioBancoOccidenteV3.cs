/*
 * Builds fixed-width payroll beneficiary files for a bank, with one class per layout. Each class
 * reads company account data, then one row per employee payroll account, and writes a header or
 * company line, one detail line per employee, and a "99" trailer with counts through
 * HerramientasReportes. The caller must call Inicializar before Ejecutar: Inicializar stores the
 * request's parameter XML, request code and flags, and Ejecutar reads its parameters by position
 * through ResultadoParametro. Ejecutar reports progress on the request through PeticionBD and
 * stores the finished file against the request. Any exception marks the request as Error.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// PROPIETARIO: BANCO OCCIDENTE
    /// INFORMACIÓN BÁSICA DEL ARCHIVO:
    /// - Nombre del archivo: TRANSFERENCIA NMINA A016.DAT
    /// - Formato o gobierno: Banco Occidente
    /// - Extensión: DAT
    /// - Descripción del archivo: Archivo establecido para Beneficiarios
    /// </summary>
    public class ArchivoBeneficiarioBancoOccidenteV3 : EVROLIN.HG.BD.BaseBD, IArchivosPLanos
    {
        #region Atributos

        /// <summary>
        /// Writes every line of the file. Ejecutar calls inicializarGeneracionArchivo before the
        /// first EscribirLinea, and calls TerminarGeneracionArchivo before InsertarArchivoPlano
        /// stores the result.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still close the connection after an
        /// exception.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Records progress and the final state of request CodPeticion. Inicializar replaces the
        /// instance the constructor creates.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Set only by Inicializar. Every status change and the stored file are tied to this
        /// request code.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each finished line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase = false;
        /// <summary>
        /// Request parameters by position: 0 is the cost-center prefix, 1 and 2 are the FECHAINI
        /// date range, and 3 fills the last field of each employee line.
        /// </summary>
        string sParamXML = "";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor a usar</param>
        public ArchivoBeneficiarioBancoOccidenteV3(Motor MotorBD) : base(MotorBD)
		{
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Para hacerlo un proceso
        /// </summary>
        /// <param name="o">objeto para procesos</param>
        public void Ejecutar(object o)
        {
            // The argument is ignored. This overload only gives Ejecutar a form that takes one
            // object.
            Ejecutar();
        }

        /// <summary>
        /// Metodo para Ejecutar
        /// </summary>
        public void Ejecutar()
        {
            #region Inicialización
            //---------------------------------------------------------
            // PARAMETRIZAR EL CÓDIGO DE LA TABLA.
            string sNombreTabla = "ArchivoBeneficiarioBancoOccidente";
            // Both names go to inicializarGeneracionArchivo. sNombreTabla is also the label passed
            // to ActualizarPeticion at the end.
            string sTipoArchivo = "ArchivoBeneficiarioBancoOccidente";

            // iRegistros counts employee lines and iEncabezados counts company lines. Their sum
            // plus one is the total written in the trailer.
            decimal iRegistros = 0;
            decimal iEncabezados = 0;

            #endregion
            // Any failure in here, from SQL, parsing or a cast, goes to the catch and marks the
            // request Error. InsertarArchivoPlano comes last, so a failed run stores no file.
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    //---------------------------------------------------------
                    // PARAMETRIZAR EL CÓDIGO DE LA TABLA.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreTabla, sTipoArchivo, bArchivoBase, Encoding.Default);        // Encondig Latin
                    // One builder is reused for every line. Each line clears it first, so no text
                    // carries over between lines.
                    StringBuilder sbRegistro = new StringBuilder();
                    // Holds the value EscribirLinea returns for the company lines and the trailer.
                    // Employee lines are written without it.
                    long iCantidadFilas = 0;
                    using (IDbCommand cmdSelect = Motor.CrearCommand(cnBD))
                    {
                        #region SQL BENEFICIARIO EMPRESA
                        // Joins legal person 1 to its third party and, through a comma cross join,
                        // to each BancosEmpresa_TCL row whose CodBanco equals configuration 6109.
                        // This gives one company line per matching row, and none if there is no
                        // match. The CASE columns repeat the same EXISTS test. REGISTROS is
                        // selected but never appended.
                        cmdSelect.CommandText = "SELECT " + "\r\n" +
                                                        "1 AS TipoRegistro," + "\r\n" +
                                                        "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)) THEN 1 ELSE 0 END) ORIGINADOR," + "\r\n" +
                                                        "CONCAT(P.NitPersonaJuridica, P.DigitoVerificacion) IDORIGINADOR," + "\r\n" +
                                                        "AliasNumero_FRTH('ARCBENOCCTIPODOC', TO_CHAR(T.TIPO)) TIPOIDENTIFICACION," + "\r\n" +
                                                        "P.PersonaJuridica NOMBREORIGINADOR," + "\r\n" +
                                                        "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)) THEN TO_CHAR(AliasNumero_FRTH('ARCBENOCCTIPOCUEN',BEm.Tipocuenta)) ELSE '0' END) AS TipoCuenta," + "\r\n" +
                                                         "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)) THEN TO_CHAR(BEm.Cuenta) ELSE '0' END) AS NumeroCuenta," + "\r\n" +
                                                          "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)) THEN 23 ELSE 0 END) CODIGOBANCO," + "\r\n" +
                                                        "'A185.DAT' IDARCHIVO,--NO VA CON FORMATO EN EL CODIGO" + "\r\n" +
                                                        "'1.00' VERSION," + "\r\n" +
                                                        "TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHA," + "\r\n" +
                                                        "CONCAT(TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'hh24miss'), 'hh24miss'), 'hh24miss'), '00') HORA," + "\r\n" +
                                                        "'999' REGISTROS" + "\r\n" +
                                                        "FROM" + "\r\n" +
                                                        "PersonaJuridica_TPP P INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO , " + "\r\n" +
                                                        "BancosEmpresa_TCL BEm" + "\r\n" +
                                                        "WHERE" + "\r\n" +
                                                        "P.CodPersonaJuridica = 1" + "\r\n" +
                                                       "AND BEm.CodBanco = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)";
                        #endregion

                        using (IDataReader dr = cmdSelect.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Every company row adds to the trailer's total line count.
                                iEncabezados++;
                                sbRegistro.Clear();
                                // Company line layout: type 2, originator flag 1, company NIT with
                                // check digit 14 zero-filled, ID type 1, name 40, account type 2,
                                // account 16 zero-filled, bank code 4, file ID 20, version 4, date
                                // 8, time 8.
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(0).ToString(), 2, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(1).ToString(), 1, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(2).ToString(), 14, '0'));
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(3).ToString(), 1, ' '));
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(4).ToString(), 40, ' '));
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(5).ToString(), 2, ' '));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(6).ToString(), 16, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(7).ToString(), 4, '0'));
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(8).ToString(), 20, ' '));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(9).ToString(), 4, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(10).ToString(), 8, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(11).ToString(), 8, '0'));
                                // Fifteen '|' characters, the same width as the 15-digit total
                                // that is passed to SobreEscribir after the trailer.
                                sbRegistro.Append(Funcion.LPad("|", 15, '|'));
                                // Closes with 33 spaces, so with each value padded to its width
                                // the company line is 168 characters.
                                sbRegistro.Append(Funcion.RPad("", 33, ' '));

                                if (bCterEspeciales)
                                    sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);

                                // GenerarNodoGuia is given the current reader row before that
                                // row's line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                // Company lines pass true as the third argument, and the returned
                                // value is kept in iCantidadFilas for the trailer call.
                                iCantidadFilas = prcHerramientas.EscribirLinea(sbRegistro, true, true, iCantidadFilas);
                            }
                        }
                    }
                    #region SQL BENEFICIARIO EMPLEADOS
                    // Selects employees with an active link (state 1) at their latest entry date,
                    // a link detail of TIPOREG 2, a payroll account (CUENTANOMINA = 1) and that
                    // account's bank. An employee with several matching rows yields several lines.
                    using (IDbCommand cmdSelect = Motor.CrearCommand(cnBD))
                    {
                        cmdSelect.CommandText = "Select" + "\r\n" +
                                                     "3 TIPOREGISTRO," + "\r\n" +
                                                     "EV.EMPLEADO NOMBRE," + "\r\n" +
                                                     "EV.NumDocumento," + "\r\n" +
                                                     "AliasNumero_FRTH('ARCBENOCCTIPODOC', TO_CHAR(e.CodTipoDocumento)) TIPOIDENTIFICACION," + "\r\n" +
                                    //campo #9
                                                     "(CASE WHEN(IB.NUMCUENTA != '' OR IB.NUMCUENTA IS NOT NULL) THEN(CASE WHEN IB.CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL) THEN '1' ELSE '2' END)  ELSE '0' END) AS JUSTIFICACION," + "\r\n" +

                                    //campo #10                 campo K
                                                     "IB.NUMCUENTA," + "\r\n" +
                                    //campo #11
                                                     "AliasNumero_FRTH('ARCBENOCCTIPOCUEN', IB.CODCUENTATIPO) TIPOCUENTA," + "\r\n" +
                                    //campo #12                campo J+3
                                                     "BAT.CODSUPERBANCARIA, " + "\r\n" +
                                    //campo #13
                                                     "(CASE WHEN (CONFIGURACION_FRH(1163) IS NOT NULL) THEN CONFIGURACION_FRH(1163) ELSE  '1000000000' END) VALORMAXIMO," + "\r\n" +
                                    //campo #14
                                                     "1 TIPOAVISO," + "\r\n" +
                                    //campo #15
                                                     "TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHACREACION," + "\r\n" +
                                    //campo #16
                                                     "TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHAMODIFICACION," + "\r\n" +
                                                     "--NO VA FAX, CIUDAD E INDICATIVO" + "\r\n" +
                                    //campo #17
                                                     "E.EMAIL EMAIL1," + "\r\n" +
                                    //campo #18
                                                     "E.MOVIL CELULAR1," + "\r\n" +
                                    //campo #19
                                                     "E.TELEFONO TELEFONO1," + "\r\n" +
                                    //campo #20
                                                     "BAT.CODSUPERBANCARIA" + "\r\n" +
                                                  "From" + "\r\n" +
                                                     "Empleado_VIPP ev" + "\r\n" +
													 "INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = EV.CODEMPLEADO" + "\r\n" +
                                                    "INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EV.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1 AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO = 1)" + "\r\n" +
                                                    "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.TIPOREG = 2" + "\r\n" +
													"INNER JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = EV.CODEMPLEADO AND IB.CUENTANOMINA = 1" + "\r\n" +
                                                    "INNER JOIN BANCO_TH BAT ON BAT.CODBANCO=IB.CODBANCO" + "\r\n" +
                                                  "Where" + "\r\n" +
                                                  "vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(cmdSelect, "CentroCosto") + ", '%')";
                        // Parameter 0 is matched as a prefix. For example, "11" selects cost
                        // centers "11", "110" and "1105".
                        Motor.ValorParam(cmdSelect, "CentroCosto", ResultadoParametro(0));

                        // These casts need parameters 1 and 2 to have TipoDato "F". A text
                        // parameter raises InvalidCastException, which the catch turns into an
                        // Error state.
                        DateTime dFechaIni = (DateTime)ResultadoParametro(1);
                        DateTime dFechaFin = (DateTime)ResultadoParametro(2);
                        // The date filter is skipped only when at least one date is in January and
                        // at least one year is below the threshold. For example, a
                        // January-to-March range in an earlier year adds no filter, so every
                        // matching employee is listed.
                        if ((dFechaIni.Month != 1 && dFechaFin.Month != 1) || (dFechaIni.Year >= 2019 && dFechaFin.Year >= 2019))
                        {
                            // TruncDate drops the time of day from IB.FECHAINI, and BETWEEN
                            // includes both ends of the range.
                            cmdSelect.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmdSelect, "FechaIni") + " AND " + Motor.CrearParam(cmdSelect, "FechaFin");
                            Motor.ValorParam(cmdSelect, "FechaIni", ResultadoParametro(1));
                            Motor.ValorParam(cmdSelect, "FechaFin", ResultadoParametro(2));
                        }
                        #endregion
                        using (IDataReader dr = cmdSelect.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sbRegistro.Clear();
                                iRegistros += 1;
                                // Updates the request state on every row, with the running row
                                // number.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegistros.ToString());
                                #region escribir toda la linea
                                // Employee line starts: type "03" (from 3), name 240 space-padded,
                                // document 14 zero-filled, ID type 1.
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(0).ToString(), 2, '0'));
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(1).ToString(), 240, ' '));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(2).ToString(), 14, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(3).ToString(), 1, ' '));
                                // JUSTIFICACION picks the account field format. decimal.Parse
                                // throws on non-numeric text, which ends the run in the catch.
                                string sb = dr.GetValue(4).ToString();
                                switch (decimal.Parse(sb))
                                {
                                    // 0 means no account and writes twenty zeros. For account
                                    // "12345", case 1 writes "00000000000000012345", and case 2
                                    // writes "12345" followed by 15 spaces.
                                    case 0:
                                        sbRegistro.Append(Funcion.LPad("0", 20, '0')); //si sb = 0
                                        break;
                                    case 2:
                                        sbRegistro.Append(Funcion.RPad(dr.GetValue(5).ToString(), 20, ' '));
                                        break;
                                    case 1:
                                        sbRegistro.Append(Funcion.LPad(dr.GetValue(5).ToString(), 20, '0'));//si sb = 1
                                        break;
                                    default:
                                        break;

                                }
                                
                                    // Account type, zero-filled to 2 digits.
                                    sbRegistro.Append(Funcion.LPad(dr.GetValue(6).ToString(), 2, '0'));
                                    // An empty bank code writes 23 padded to four digits, the same
                                    // value the company query reports as CODIGOBANCO.
                                    if (dr.GetValue(7).ToString().Equals(""))
                                    sbRegistro.Append(Funcion.LPad("23", 4, '0'));
                                else
                                    sbRegistro.Append(Funcion.LPad(dr.GetValue(7).ToString(), 4, '0'));
                                // VALORMAXIMO is zero-filled to 17. The SQL default "1000000000"
                                // becomes "00000001000000000".
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(8).ToString(), 17, '0'));
                                // Notice type 1, then the creation and modification dates, both
                                // today as yyyyMMdd.
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(9).ToString(), 1, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(10).ToString(), 8, '0'));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(11).ToString(), 8, '0'));
                                // Fixed filler: 14 zeros, 40 spaces and 3 zeros.
                                sbRegistro.Append(Funcion.RPad("", 14, '0'));
								sbRegistro.Append(Funcion.RPad("", 40, ' '));
								sbRegistro.Append(Funcion.RPad("", 3, '0'));
								// Email in 50 characters, then 50 spaces.
								sbRegistro.Append(Funcion.RPad(dr.GetValue(12).ToString(), 50, ' '));
								sbRegistro.Append(Funcion.RPad("", 50, ' '));
                                // Mobile and phone are each zero-filled to 15 and each followed by
                                // 15 blanks. Column 15, the repeated CODSUPERBANCARIA, is not
                                // written.
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(13).ToString(), 15, '0'));
                                sbRegistro.Append(Funcion.LPad("", 15, ' '));
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(14).ToString(), 15, '0'));
                                sbRegistro.Append(Funcion.LPad("", 15, ' '));
                                sbRegistro.Append(Funcion.RPad("".ToString(), 30, ' '));
                                // Parameter 3 is reread from the XML on every row. With every
                                // field at its width, an employee line is 580 characters.
                                sbRegistro.Append(Funcion.LPad(ResultadoParametro(3).ToString(), 16, '0'));
                                #endregion
                                if (bCterEspeciales) //Si en la configuración está marcada la opción... Reemplaza todos los caracteres que se encuentren en la lista DicEspeciales.
                                    sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);

                                prcHerramientas.GenerarNodoGuia(dr);
                                // The result is discarded and 0 is passed, so iCantidadFilas
                                // reflects only the company lines and the trailer.
                                prcHerramientas.EscribirLinea(sbRegistro, true, false, 0);
                            }
                        }
                    }
                    #region SQL TRAILER
                    sbRegistro.Clear();
                    // Trailer: "99", the 15-digit total, then 69 spaces, 86 characters in all.
                    sbRegistro.Append("99");
                    // The total line count is employee lines plus the company lines written and
                    // this trailer. With one company line and 40 employees the field reads
                    // "000000000000042".
                    sbRegistro.Append(Funcion.LPad((iRegistros + iEncabezados + 1).ToString(), 15, '0'));
                    sbRegistro.Append(Funcion.LPad("", 69, ' '));
                    #endregion
                    if (bCterEspeciales)
                        sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);
                    // The trailer continues the counter carried from the company lines.
                    iCantidadFilas = prcHerramientas.EscribirLinea(sbRegistro, true, true, iCantidadFilas);
                    // Passes 1 and the same 15-digit total to SobreEscribir once the trailer is
                    // written.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad((iRegistros + iEncabezados + 1).ToString(), 15, '0'));

                    // TerminarGeneracionArchivo must run before InsertarArchivoPlano so the stored
                    // file holds every written line.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the file against CodPeticion with type "TXT".
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    // Runs only after the request is set to Terminado, using sNombreTabla as the
                    // process label.
                    bdPeticion.ActualizarPeticion(CodPeticion, sNombreTabla);   //Pone el nodo del estado del proceso, poniendo el nombre del proceso que la identifica.
                }
            }
            catch (Exception excp)
            {
                // Logs the exception, then saves its full text as the request's Error message.
                UtilHG.EventoCatch(excp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, excp.ToString());
            }
            finally
            {
                //Cierra la conexión.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Inicializar con los datos de la peticion
        /// </summary>
        /// <param name="ParamXML">Todos los datos</param>
        /// <param name="pCodPeticion">Codigo de peticion</param>
        /// <param name="CterEspeciales">Caracteres Especiales</param>
        /// <param name="ArchivoBase">Archivo Base Local o no</param>
        public void Inicializar(string ParamXML, long pCodPeticion,
                                bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar, because ResultadoParametro parses this XML and every
            // status change uses this request code.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A fresh PeticionBD replaces the one made in the constructor, then the request is set
            // to "Iniciando...".
            bdPeticion = new HG.BD.PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                      "Iniciando...");
        }
        #region funciones
        /// <summary>
        /// Metodo para retornar el valor de cada parametro resaltado
        /// </summary>
        /// <param name="iIndex">indice del parametro</param>
        /// <returns>Resultado del parametro ingresado</returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParam;
            object sValorParam;

            // The XML is loaded again on every call, so each parameter read reparses the whole
            // request.
            XmlDocument mObjDocXML = new XmlDocument();
            mObjDocXML.LoadXml(sParamXML);
            // Uses the first PeticionReporte element, its Params child, and the Param at
            // zero-based position iIndex. A position past the last Param gives a null node, so the
            // next read throws.
            XmlNode xmlNode = mObjDocXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode mObjNodo = xmlNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be numeric, or decimal.Parse throws.
            iCodParam = decimal.Parse(mObjNodo.SelectSingleNode("Cod").InnerText);
            string sTipoDato = mObjNodo.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type "F" values are parsed exactly as yyyy/MM/dd and returned as DateTime. Any other
            // type is returned as the raw text.
            if (sTipoDato == "F")
                sValorParam = DateTime.ParseExact(mObjNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValorParam = mObjNodo.SelectSingleNode("Valor").InnerText.ToString();
            return sValorParam;
        }
        #endregion
    }

    /// <summary>
    /// PROPIETARIO: BANCO OCCIDENTE
    /// INFORMACIÓN BÁSICA DEL ARCHIVO:
    /// - Nombre del archivo: A123.DAT
    /// - Formato o gobierno: Banco Occidente
    /// - Extensión: DAT
    /// - Descripción del archivo: Archivo de prenotificaíones para empleados y beneficiarios de terceros,
    /// </summary>
    public class ArchivoBeneficiarioBancoOccidenteV4 : EVROLIN.HG.BD.BaseBD, IArchivosPLanos
    {
        #region Atributos

        /// <summary>
        /// Same role as in the other class: every header, detail and trailer line is written
        /// through it.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        long CodPeticion;
        bool bCterEspeciales = false;
        bool bArchivoBase = false;
        /// <summary>
        /// Parameter positions: 0 is the cost-center prefix, 1 the provider number, 2 the detail
        /// date and 3 the service contract.
        /// </summary>
        string sParamXML = "";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor a usar</param>
        public ArchivoBeneficiarioBancoOccidenteV4(Motor MotorBD) : base(MotorBD)
		{
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Para hacerlo un proceso
        /// </summary>
        /// <param name="o">objeto para procesos</param>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Metodo para Ejecutar
        /// </summary>
        public void Ejecutar()
        {
            #region Inicialización
            //---------------------------------------------------------
            // PARAMETRIZAR EL CÓDIGO DE LA TABLA.
            string sNombreTabla = "ArchivoBeneficiarioBancoOccidente";
            string sTipoArchivo = "ArchivoBeneficiarioBancoOccidente";

            // iRegistros counts detail lines and iEncabezados header lines. Both feed the trailer
            // counts.
            decimal iRegistros = 0;
            decimal iEncabezados = 0;
            // Provider number and date are read once before the queries, so every detail line
            // carries the same values.
            string sNumProveedor = "";
            string sFecha;
            string sPatronFecha = "yyyyMMdd";

            #endregion
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    //---------------------------------------------------------
                    // PARAMETRIZAR EL CÓDIGO DE LA TABLA.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreTabla, sTipoArchivo, bArchivoBase);

                    StringBuilder sbRegistro = new StringBuilder();
                    sNumProveedor = ResultadoParametro(1).ToString();
                    // Parameter 2 is turned to text and parsed back in the current culture, so
                    // both an "F" DateTime and a plain date string end up as yyyyMMdd.
                    sFecha = DateTime.Parse(ResultadoParametro(2).ToString()).ToString(sPatronFecha);

                    string sContratoServicio = ResultadoParametro(3).ToString();

                    #region SQL ENCABEZADO EMPRESA
                    using (IDbCommand cmdSelect = Motor.CrearCommand(cnBD))
                    {
                        // Owner() and ConvChar build the function calls and the text conversion
                        // for the current engine. Only the company account number is selected, one
                        // row per matching BancosEmpresa_TCL row.
                        cmdSelect.CommandText = "SELECT " + "\r\n" +  
                                                        "(CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6109)) THEN " + Motor.Sql.ConvChar("BEm.Cuenta") + " ELSE '0' END) AS NumeroCuenta\r\n" +
                                                    "FROM\r\n" +
                                                        "PersonaJuridica_TPP P INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO , \r\n" +
                                                        "BancosEmpresa_TCL BEm\r\n" +
                                                    "WHERE\r\n" +
                                                        "P.CodPersonaJuridica = 1\r\n" +
                                                        "AND BEm.CodBanco = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6109)";

                        #endregion

                        using (IDataReader dr = cmdSelect.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Each header row counts toward the trailer total.
                                iEncabezados++;
                                sbRegistro.Clear();
                                // Header layout: "01", today as yyyyMMdd, account 16 space-padded,
                                // file sequence 6 zero-filled, then 6, 4 and 4 zeros.
                                sbRegistro.Append("01");
                                sbRegistro.Append(System.DateTime.Now.ToString("yyyyMMdd"));
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(0).ToString(), 16, ' '));
                                // ValidarSecuenciaArchivo runs once per header row and may update
                                // the sequence table.
                                sbRegistro.Append(Funcion.LPad(ValidarSecuenciaArchivo().ToString(), 6, '0'));
                                sbRegistro.Append(Funcion.LPad("0", 6, '0'));
                                sbRegistro.Append(Funcion.LPad("0", 4, '0'));
                                sbRegistro.Append(Funcion.LPad("0", 4, '0'));
                                // Date and time of generation, each read from the clock again.
                                sbRegistro.Append(System.DateTime.Now.ToString("yyyyMMdd"));
                                sbRegistro.Append(System.DateTime.Now.ToString("HHmmss"));
                                // "2" followed by 154 spaces. With each value padded to its width
                                // the header is 215 characters.
                                sbRegistro.Append(Funcion.RPad("2", 155, ' '));
                                if (bCterEspeciales) //Si en la configuración está marcada la opción... Reemplaza todos los caracteres que se encuentren en la lista DicEspeciales.
                                    sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);

                                // Headers are written with false and 0, so no running count is
                                // kept here.
                                prcHerramientas.EscribirLinea(sbRegistro, true, false, 0);
                            }
                        }
                    }
                    #region SQL BENEFICIARIO EMPLEADOS
                    using (IDbCommand cmdSelect = Motor.CrearCommand(cnBD))
                    {
                        // Unlike the other class, this query has no FECHAINI filter and uses the
                        // ARCPREOCCTIPOCUEN alias list for the account type.
                        cmdSelect.CommandText = "Select" + "\r\n" +
                                                     "EV.EMPLEADO NOMBRE," + "\r\n" +
                                                     "EV.NumDocumento," + "\r\n" +
                                                     Motor.Sql.Owner() + "AliasNumero_FRTH('ARCBENOCCTIPODOC', " + Motor.Sql.ConvChar("e.CodTipoDocumento") + ") TIPOIDENTIFICACION," + "\r\n" +
                                    //campo #9
                                                     "(CASE WHEN(IB.NUMCUENTA != '' OR IB.NUMCUENTA IS NOT NULL) THEN(CASE WHEN IB.CODBANCO = " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6109) THEN '1' ELSE '2' END)  ELSE '0' END) AS JUSTIFICACION," + "\r\n" +

                                    //campo #10                 campo K
                                                     "IB.NUMCUENTA," + "\r\n" +
                                    //campo #11
                                                     Motor.Sql.Owner() + "AliasNumero_FRTH('ARCPREOCCTIPOCUEN', IB.CODCUENTATIPO) TIPOCUENTA," + "\r\n" +
                                    //campo #12                campo J+3
                                                     "BAT.CODSUPERBANCARIA, " + "\r\n" +
                                    //campo #13
                                                     "(CASE WHEN (" + Motor.Sql.Owner() + "CONFIGURACION_FRH(1163) IS NOT NULL) THEN " + Motor.Sql.Owner() + "CONFIGURACION_FRH(1163) ELSE  '1000000000' END) VALORMAXIMO," + "\r\n" +
                                    //campo #14
                                                     "1 TIPOAVISO," + "\r\n" +
                                                     "--NO VA FAX, CIUDAD E INDICATIVO" + "\r\n" +
                                    //campo #17
                                                     "E.EMAIL EMAIL1," + "\r\n" +
                                    //campo #18
                                                     "E.MOVIL CELULAR1," + "\r\n" +
                                    //campo #19
                                                     "E.TELEFONO TELEFONO1," + "\r\n" +
                                    //campo #20
                                                     "BAT.CODSUPERBANCARIA" + "\r\n" +
                                                  "From" + "\r\n" +
                                                     "Empleado_VIPP ev" + "\r\n" +
													 "INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = EV.CODEMPLEADO" + "\r\n" +
                                                    "INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EV.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1 AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO = 1)" + "\r\n" +
                                                    "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.TIPOREG = 2" + "\r\n" +
													"INNER JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = EV.CODEMPLEADO AND IB.CUENTANOMINA = 1" + "\r\n" +
                                                    "INNER JOIN BANCO_TH BAT ON BAT.CODBANCO=IB.CODBANCO" + "\r\n" +
                                                  "Where" + "\r\n" +
                                                  "vd.CodCentroCosto like (" + Motor.CrearParam(cmdSelect, "CentroCosto") + " " + Motor.Sql.Concat() + " '%')";
                        // Parameter 0 is matched as a cost-center prefix.
                        Motor.ValorParam(cmdSelect, "CentroCosto", ResultadoParametro(0));


                        #endregion

                        using (IDataReader dr = cmdSelect.ExecuteReader())
						{
							// Configurations 6107 and 6106 are read once per run, with "0" when
							// unset, and reused on every detail line.
							string sCampoValorConfDefecto = Motor.LeerConfiguracion(6107, "0");
							string sCampoValorConfDefecto2 = Motor.LeerConfiguracion(6106, "0");
                            while (dr.Read())
							{
                                #region escribir toda la linea
                                iRegistros++;
                                // Status is written on row 1 and every 500th row (1, 500, 1000,
                                // ...) to limit updates.
                                if (iRegistros == 1 || iRegistros % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegistros.ToString());
                                sbRegistro.Clear();
                                // Detail line starts: "02", provider 16, date 8, ID type 1.
                                sbRegistro.Append(Funcion.LPad("2", 2, '0'));
                                sbRegistro.Append(Funcion.RPad(sNumProveedor, 16, ' '));
                                sbRegistro.Append(sFecha);
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(2).ToString(), 1, ' '));
                                // The document is space-padded here, not zero-filled as in the
                                // other class.
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(1).ToString(), 14, ' '));//campo #1	
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(0).ToString(), 30, ' '));//campo #2
                                // Bank code 4 zero-filled, account type 1, account 20
                                // space-padded.
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(6).ToString(), 4, '0'));//campo #7
                                sbRegistro.Append(Funcion.LPad(dr.GetValue(5).ToString(), 1, '0'));//campo #6
                                sbRegistro.Append(Funcion.RPad(dr.GetValue(4).ToString(), 20, ' '));//campo #5
                                sbRegistro.Append("TR");
                                //INICIO: AJUSTES 2020-AGOSTO-10 SE SACA LA APROXIMACION DE LOS CODIGOS QUEMADOS Y SE CONSULTAN DE CONFIGURACION PARA PODER CAMBIARLOS SI FUISE NECESARIO Y QUITAR EL SAP..
                                sbRegistro.Append(Funcion.LPad(sCampoValorConfDefecto,3,'0')); //campo #8
                                sbRegistro.Append("DM");
								// An unset configuration "0" becomes "0" followed by 16 spaces.
								sbRegistro.Append(Funcion.RPad(sCampoValorConfDefecto2, 17, ' '));//campo #9
								//FIN: AJUSTES 2020_AGOSTO-10 Se sacan los codigos quemados y asume los configuracion, para que se puedan cambiar..
								
                                sbRegistro.Append(Funcion.RPad(sContratoServicio, 56, ' '));//campo #10
								// INICIO:AJUSTE 2020-AGOSTO-10 SE SACA EL CODIGO DANE DEL BANCO OCCIDENTE
									sbRegistro.Append(Funcion.RPad("", 39, ' '));
								// FIN: AJUSTE 2020-AGOSTO-10
                                #endregion
                                if (bCterEspeciales) //Si en la configuración está marcada la opción... Reemplaza todos los caracteres que se encuentren en la lista DicEspeciales.
                                    sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);
                                prcHerramientas.EscribirLinea(sbRegistro, true, false, 0);
                            }
                        }
                    }
                    #region SQL TRAILER
                    sbRegistro.Clear();
                    // The trailer starts with "99".
                    sbRegistro.Append("99");
                    // The first count is all lines, details plus the header lines written and the
                    // trailer. The second is details only. With one header and 1234 details they
                    // read "01236" and "01234".
                    sbRegistro.Append(Funcion.LPad((iRegistros + iEncabezados + 1).ToString(), 5, '0'));
                    sbRegistro.Append(Funcion.LPad(iRegistros.ToString(), 5, '0'));
                    // Then fields of 5 zeros, 20 zeros, 5 zeros, 5 zeros and 20 zeros.
                    sbRegistro.Append(Funcion.LPad("", 5, '0'));
					// INICIO: AJUSTE 2020-AGOSTO-10 SE SACAN LOS SALDOS DEL ARCHIVO YA QUE NO ES NECESARIO SACARLOS DESDE NOMINA
                    sbRegistro.Append(Funcion.LPad("", 18, '0')+"00");//saldo de la operación
                    sbRegistro.Append(Funcion.LPad("", 5, '0'));
                    sbRegistro.Append(Funcion.LPad("", 5, '0'));
					sbRegistro.Append(Funcion.LPad("", 18, '0') + "00");//suma de saldos
									   // FIN: AJUSTE 2020-AGOSTO-10
                    sbRegistro.Append(Funcion.RPad("", 148, ' '));
                    if (bCterEspeciales) //Si en la configuración está marcada la opción... Reemplaza todos los caracteres que se encuentren en la lista DicEspeciales.
                        sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);
                    // Written with true and 0. Unlike the other class, nothing is overwritten
                    // afterwards.
                    prcHerramientas.EscribirLinea(sbRegistro, true, true, 0);
                    #endregion
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    // The request is labeled with this literal name instead of sNombreTabla.
                    bdPeticion.ActualizarPeticion(CodPeticion, "Archivo Prenotificacion Banco Occidente");   //Pone el nodo del estado del proceso, poniendo el nombre del proceso que la identifica.
                }
            }
            catch (Exception excp)
            {
                UtilHG.EventoCatch(excp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, excp.ToString());
            }
            finally
            {
                //Cierra la conexión.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

		/// <summary>
		/// Valida y cambia el sequence del numero de archivo (el numero de archivo debe de tener el dia del mes).
		/// </summary>
		
		public decimal ValidarSecuenciaArchivo()
		{
			// Keeps sequence ARCBENBANOCC1 equal to today's day of the month, and resets
			// ARCBENBANOCC2 when the day changes.
			DateTime dFecha = System.DateTime.Now;
			// The stored day must parse as int, or the call throws.
			if (dFecha.Day != int.Parse(Motor.ValorSecuencia("ARCBENBANOCC1").ToString()))
			{
				// For example, run on the 7th with 6 stored: ARCBENBANOCC1 becomes 7 and
				// ARCBENBANOCC2 is set to 0 before it is read.
				Motor.LeerEscalar("UPDATE SECUENCIA_TH SET SECUENCIA=" + dFecha.Day.ToString() + " WHERE CODSECUENCIA='ARCBENBANOCC1'");
				Motor.LeerEscalar("UPDATE SECUENCIA_TH SET SECUENCIA=0 WHERE CODSECUENCIA='ARCBENBANOCC2'");
				return decimal.Parse(Motor.ValorSecuencia("ARCBENBANOCC2").ToString());
			}
			else
			{		
				// Both branches return the value Motor.ValorSecuencia gives for ARCBENBANOCC2 as
				// the file sequence.
				return decimal.Parse(Motor.ValorSecuencia("ARCBENBANOCC2").ToString());
			}
		}
		
        /// <summary>
        /// Inicializar con los datos de la peticion
        /// </summary>
        /// <param name="ParamXML">Todos los datos</param>
        /// <param name="pCodPeticion">Codigo de peticion</param>
        /// <param name="CterEspeciales">Caracteres Especiales</param>
        /// <param name="ArchivoBase">Archivo Base Local o no</param>
        public void Inicializar(string ParamXML, long pCodPeticion,
                                bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar, which reads every parameter from this XML and reports
            // status under this request code.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the constructor's PeticionBD and marks the request "Iniciando...".
            bdPeticion = new HG.BD.PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                      "Iniciando...");
        }
        #region funciones
        /// <summary>
        /// Metodo para retornar el valor de cada parametro resaltado
        /// </summary>
        /// <param name="iIndex">indice del parametro</param>
        /// <returns>Resultado del parametro ingresado</returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParam;
            object sValorParam;

            // The XML is reparsed on every call. Ejecutar reads parameters 1 to 3 once, but
            // parameter 0 is read when each query is built.
            XmlDocument mObjDocXML = new XmlDocument();
            mObjDocXML.LoadXml(sParamXML);
            XmlNode xmlNode = mObjDocXML.GetElementsByTagName("PeticionReporte")[0];
            // Takes the Param at zero-based position iIndex under the first PeticionReporte's
            // Params. A missing position gives a null node and throws.
            XmlNode mObjNodo = xmlNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCodParam = decimal.Parse(mObjNodo.SelectSingleNode("Cod").InnerText);
            string sTipoDato = mObjNodo.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type "F" is parsed exactly as yyyy/MM/dd. Other types come back as text, which
            // Ejecutar converts with ToString.
            if (sTipoDato == "F")
                sValorParam = DateTime.ParseExact(mObjNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValorParam = mObjNodo.SelectSingleNode("Valor").InnerText.ToString();
            return sValorParam;
        }
        #endregion
    }
}
