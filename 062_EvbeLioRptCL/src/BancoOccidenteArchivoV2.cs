/*
 * Builds a fixed-width bank payment file from liquidation concepts of type D, grouped by third
 * party and account: a type 1 header, one type 2 line per kept row and a type 3 trailer with count
 * and total. Inicializar stores the request XML, the request code and flags. Ejecutar reads its
 * inputs by position through ResultadoParametro, runs one query and writes every record through
 * the shared HerramientasReportes instance. Rows whose concept and third party appear in value
 * list OCCIV2 are left out of both the lines and the totals. Status is reported through
 * PeticionBD, and any exception sets it to Error.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// One instance serves one request, because Inicializar puts its state in fields that Ejecutar
    /// reads.
    /// </summary>
    public class BancoOccidenteArchivoV2 : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned in Ejecutar's using block and kept as a field so finally can close it after an
        /// exception.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Remains empty until Inicializar runs; ResultadoParametro then fails on LoadXml and the
        /// catch records Error.
        /// </summary>
        private string sParamXML = "";
        private Int64 CodPeticion;
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano unchanged.
        /// </summary>
        private Boolean bArchivoBase;
        
        #region Constructor
        /// <summary>
        /// Helpers share the base class Motor; Inicializar later replaces bdPeticion.
        /// </summary>
        public BancoOccidenteArchivoV2(Motor MotorBD) : base(MotorBD) 
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        #endregion
		
		#region Métodos Definidos IArchivosPlanos
        // Ejecucion del Thread
        public void Ejecutar(Object o)
        {
            // Thread entry point that ignores its argument and relies on the fields set by
            // Inicializar.
            Ejecutar();
        }

        // Ejecutar Archivo
        public void Ejecutar()
        {
            string sCodReporte = "BancoOccidente";
            string sCodProceso = "BancoOccidente";

            String sFechaArchivo;
            String sFormatoFecha = "yyyyMMdd";
            String sMedioAplicacion, sCodTransaccion;
            String sTipoCuenta, sTipoProducto, sNumeroCuenta;
            Decimal iBancoOccidente, iCodBanco;

            // Counts only the rows kept after the OCCIV2 check, so line numbers have no gaps and
            // match the trailer count.
            Decimal iRegistros = 0;
            Decimal iRegLino = 0;
            Decimal iTotalPago = 0;
            Decimal iConvenio, iTipoCliente, iTipoPago;
            // The header's EscribirLinea returns this value and the trailer's receives it; detail
            // lines pass 0.
            Int64 iConsAccion = 0;
            
            try 
            {
                #region Variable
                StringBuilder sCadenaSalida;
                IDbCommand cmdBD;
                IDataReader drBD;
                #endregion

                #region  Ejecucion
                // The connection goes into both the using local and the field, so it is disposed
                // by using and can still be checked in finally.
                using ( IDbConnection tcnBd = cnBD = Motor.CrearConnection() )
            	{
				    cnBD.Open();
			    	// Called before any record is written; every later write, overwrite and insert
			    	// uses this same helper instance.
			    	prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodProceso, bArchivoBase);

                    #region Encabezado HEADERRECORDTYPE
                    // Position 3 is kept in iBancoOccidente for the whole run. Each row's bank
                    // code is compared with it, and it also builds the company account.
                    iBancoOccidente = System.Decimal.Parse(ResultadoParametro(3).ToString()); 
                    // A type F date comes back as a DateTime, is turned to text, parsed again in
                    // the same culture and written as eight yyyyMMdd digits.
                    sFechaArchivo = System.DateTime.Parse(ResultadoParametro(2).ToString()).ToString(sFormatoFecha);
                    iConvenio = System.Decimal.Parse(ResultadoParametro(4).ToString()); 
                    
                    sCadenaSalida = new StringBuilder();
                    sCadenaSalida.Append("1");
                    sCadenaSalida.Append("0000");
                    sCadenaSalida.Append(sFechaArchivo);
                    sCadenaSalida.Append(Funcion.LPad("|",4,'|'));
                    sCadenaSalida.Append("0" + Funcion.LPad("|",15,'|') + "00");
                    // The company account here comes from configuration key 6385, empty by
                    // default, padded with '0' to 16. Position 4 fills the six-character field.
                    sCadenaSalida.Append(Funcion.LPad(Motor.LeerConfiguracion(6385, ""), 16, '0'));
                    sCadenaSalida.Append(Funcion.LPad(iConvenio.ToString(), 6, '0'));
                    sCadenaSalida.Append(Funcion.LPad("0", 142, '0'));
                    // Special characters are replaced in all three record types when
                    // bCterEspeciales is set.
                    if (bCterEspeciales) sCadenaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(sCadenaSalida);
                    iConsAccion = prcHerramientas.EscribirLinea(sCadenaSalida, true, true, iConsAccion);
                    #endregion
                    
                    #region Proceso LineasPago LINEAPAGORECORDTYPE
                    using(cmdBD = Motor.CrearCommand(cnBD))
                    {
                       // Columns are VALIDAR, two empty placeholders, third-party name, id (NIT
                       // followed by DV), bank code, summed VALOR, account number and account
                       // type. When CODTERCERO is 999 and the concept's TIPOTERCERO is 'J', these
                       // fields come from the matching EMBARGO_TCL row and its bank; otherwise
                       // they come from TERCEROS_TCL. Only concepts of class VN or RJ and type D
                       // are summed. VALIDAR is filled when list OCCIV2 holds that concept and
                       // third party.
                       cmdBD.CommandText = "SELECT \r\nCOALESCE(LV.VALOR1,'') VALIDAR, \r\n'' CODCONCEPTO, \r\nCASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.NOMBRESDEMANDANTE " + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat() + " EM.APELLIDOSDEMANDANTE ELSE TC.TERCERO END ELSE TC.TERCERO END TERCERO, \r\n'' CODTERCERO, \r\nCASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.NUMDOCDEMANDANTE ELSE TC.NIT " + Motor.Sql.Concat() + " TC.DV END ELSE TC.NIT " + Motor.Sql.Concat() + " TC.DV END IDTERCERO, \r\nCASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN BC2.CODSUPERBANCARIA ELSE BC.CODSUPERBANCARIA END ELSE BC.CODSUPERBANCARIA END CODSUPERBANCARIA, \r\nSUM(L.VALOR) VALOR, \r\nCASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.NUMEROCUENTA ELSE TC.NUMCUENTA END ELSE TC.NUMCUENTA END NUMCUENTA, \r\nCASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.TIPOCUENTA ELSE CASE CUENTATIPO WHEN '1' THEN 'A' WHEN '2' THEN 'C' END END ELSE CASE CUENTATIPO WHEN '1' THEN 'A' WHEN '2' THEN 'C' END END TIPOCUENTA \r\n"+
                            "\tFROM\r\n"+
                            "\tLIQUIDACIONBASE_TCL LB \r\n" +
                            "    INNER JOIN LIQUIDACION_TCL L  ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION \r\n" +
                            "    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = LB.VINCULACIONDET  \r\n"+
                            "    INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VC ON VD.NUMVINCULACION = VC.NUMVINCULACION AND VD.VINCULACIONDET = VC.VINCULACIONDET\r\n" +
                            "    INNER JOIN CONCEPTO_TCL CO ON (CO.CODCONCEPTO = L.CODCONCEPTO)\r\n" +
                            "    LEFT JOIN TERCEROS_TCL TC ON TC.CODTERCERO = L.CODTERCERO\r\n" +
                            "    LEFT JOIN BANCO_TH BC ON BC.CODBANCO = TC.CODBANCO\r\n" +
                            "    LEFT JOIN LISTAVALOR_TH LV ON (LV.VALOR1 = L.CODCONCEPTO AND LV.VALOR2 = TC.CODTERCERO AND CODLISTAVALOR = 'OCCIV2')\r\n"+
                            "\tLEFT JOIN EMBARGO_TCL EM ON (EM.CODTERCERO = TC.CODTERCERO AND EM.NUMVINCULACION = L.NUMVINCULACION)\r\n" +
                            "    LEFT JOIN BANCO_TH BC2 ON (EM.CODBANCO = BC2.CODBANCO)\r\n" +
                            "    WHERE \r\n" +
                            "    LB.CODNOMINA=" + Motor.CrearParam(cmdBD, "Liquidacion") + 
                            "\r\n\tAND L.claseconcepto IN('VN', 'RJ') \r\n" +
                            "    AND L.TIPOCONCEPTO = 'D'\r\n" +
                            "    AND (CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END = " + Motor.Sql.ConvChar(Motor.CrearParam(cmdBD, "CargoTipo")) + " OR " + Motor.Sql.ConvChar(Motor.NombreParam("CargoTipo")) + " = '9')\r\n" +
                            "    GROUP BY COALESCE(LV.VALOR1,''), \r\n" +
                            "    CASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.NOMBRESDEMANDANTE " + Motor.Sql.Concat() + " ' ' " + Motor.Sql.Concat() + " EM.APELLIDOSDEMANDANTE ELSE TC.TERCERO END ELSE TC.TERCERO END  ,\r\n"+
                            "\tCASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.NUMDOCDEMANDANTE ELSE TC.NIT " + Motor.Sql.Concat() + " TC.DV END ELSE TC.NIT " + Motor.Sql.Concat() + " TC.DV END , \r\n" +
                            "    CASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN BC2.CODSUPERBANCARIA ELSE BC.CODSUPERBANCARIA END ELSE BC.CODSUPERBANCARIA END , \r\n" +
                            "    CASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.NUMEROCUENTA ELSE TC.NUMCUENTA END ELSE TC.NUMCUENTA END, \r\n" +
                            "    CUENTATIPO, \r\n" +
                            "    CASE TC.CODTERCERO WHEN 999 THEN CASE COALESCE(CO.TIPOTERCERO,'') WHEN 'J' THEN EM.TIPOCUENTA ELSE CASE CUENTATIPO WHEN '1' THEN 'A' WHEN '2' THEN 'C' END END ELSE CASE CUENTATIPO WHEN '1' THEN 'A' WHEN '2' THEN 'C' END END";

                        // Parametros
                        Motor.ValorParam(cmdBD, "Liquidacion", ResultadoParametro(0));
                        // CargoTipo is compared to the active cargo type (the encargo's type when
                        // CODENCARGO is set) and, under the same parameter name, to '9', so a
                        // value of 9 keeps every cargo type.
                        Motor.ValorParam(cmdBD, "CargoTipo", ResultadoParametro(1));
                      
                       using (drBD = cmdBD.ExecuteReader())
                       {
                           while (drBD.Read())
                           {
                               // A non-empty VALIDAR means the pair is listed in OCCIV2. Such rows
                               // are skipped before counting and summing.
                               string txt = drBD.GetValue(0).ToString();
                               if (txt == "")
                               {
                                   iRegistros += 1;
                                   // Status is updated only on the first row and on every 500th
                                   // kept row, such as rows 1, 500 and 1000, to limit database
                                   // writes.
                                   if(iRegistros == 1 || iRegistros % 500 == 0) 
                                       bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegistros.ToString());

                                   // Resultado SQL
                                   sTipoCuenta  = Funcion.Nvl(drBD, 8, " ").ToString();
                                   sTipoProducto = Funcion.Nvl(drBD, 7, "0").ToString();
                                   // Bank code from column 5, null read as 0; a non-numeric value
                                   // makes Decimal.Parse throw and ends the run in Error.
                                   iCodBanco = System.Decimal.Parse(Funcion.Nvl(drBD, 5, 0).ToString());

                                   // Transformacion interna
                                   sTipoCuenta = Funcion.Decode(sTipoCuenta, "1", "A", "2", "C", "3", " ", "G", " ", sTipoCuenta).ToString();
                                   // Decode receives the pairs 0→1 and iBancoOccidente→2, with 3
                                   // last, so a third party's bank equal to the position 3 value
                                   // yields client type 2.
                                   iTipoCliente = System.Decimal.Parse(Funcion.Decode(iCodBanco, 0, 1, iBancoOccidente, 2, 3).ToString());
                                   
                                   // Positions 5 to 8 do not vary by row, yet each call parses the
                                   // XML again. Position 7 is written unpadded in field 14 and
                                   // position 8 is right-padded to 13 in field 16.
                                   iTipoPago = System.Decimal.Parse(ResultadoParametro(5).ToString());
                                   sMedioAplicacion = ResultadoParametro(6).ToString();
                                   sCodTransaccion = ResultadoParametro(7).ToString();
                                   sNumeroCuenta = ResultadoParametro(8).ToString();

                                   // Operaciones
                                   iTotalPago = System.Decimal.Parse(drBD.GetValue(6).ToString());
                                   iTotalPago = System.Decimal.Truncate(iTotalPago);
                                   
                                   // The total adds the truncated values, so it matches the sum of
                                   // the written MONTO fields.
                                   iRegLino += iTotalPago;
                                         
                                   // Reuses the builder created for the header, or the one
                                   // ReemplazarCaracteresEspeciales returned; the header was
                                   // already written, so clearing loses nothing.
                                   sCadenaSalida.Clear();
                                   
                                   sCadenaSalida.Append("2");  //CAMPO1-TIPO DE REGISTRO
                                   sCadenaSalida.Append(Funcion.LPad(iRegistros.ToString(), 4, '0')); //CAMPO2-NUM. DE LINEA DE PAGO
                                   // int.Parse reads the text of the position 3 value, so a value
                                   // with decimals throws. The resulting account is padded with
                                   // '0' to 16.
                                   sCadenaSalida.Append(Funcion.LPad(Util.CuentaEmpresa(1, int.Parse(iBancoOccidente.ToString()), 1, "0"), 16, '0')); //CAMPO3-CUENTA EMPRESA          
                                   sCadenaSalida.Append(Funcion.RPad(drBD.GetValue(2).ToString(),30,' ')); //CAMPO4- NOMBRE
                                   sCadenaSalida.Append(Funcion.LPad(drBD.GetValue(4).ToString(),11,'0')); //CAMPO5- NUM IDENTIFICACION EMPLEADO
                                   sCadenaSalida.Append(Funcion.LPad(iCodBanco.ToString(),4,'0')); //CAMPO6- CODIGO DE BANCO
                                   sCadenaSalida.Append(sFechaArchivo);  //CAMPO7- FECHA DE APLICACION
                                   // The decimal is appended as is, one character for client types
                                   // 1 to 3.
                                   sCadenaSalida.Append(iTipoCliente);  //CAMPO8- TIPO DE CLIENTE
                                   // 13 padded digits followed by a literal '00', since cents were
                                   // removed by the truncation.
                                   sCadenaSalida.Append(Funcion.LPad(iTotalPago.ToString(),13,'0') + "00");  //CAMPO9- MONTO
                                   sCadenaSalida.Append(Funcion.RPad(sTipoProducto,16,' ')); //CAMPO10- NUM CUENTA DEL EMPLEADO
                                   sCadenaSalida.Append(Funcion.LPad(iTipoPago.ToString(),12,' ')); //CAMPO11- PARA QUE FIN
                                   sCadenaSalida.Append(sTipoCuenta); //CAMPO12- TIPO DE CUENTA
                                   sCadenaSalida.Append("TR"); //CAMPO13- TIPO TRANSACCION
                                   sCadenaSalida.Append(sCodTransaccion); //CAMPO14- COD TRANSACCION
                                   sCadenaSalida.Append("DM"); //CAMPO15- MEDIO TRANSACCION
                                   sCadenaSalida.Append(Funcion.RPad(sNumeroCuenta, 13, ' ')); //CAMPO16- NUM TRANSACCION
                                   sCadenaSalida.Append(Funcion.RPad(sMedioAplicacion, 60, ' ')); //CAMPO17- MEDIO APLICANCION
                                   
                                   if (bCterEspeciales) sCadenaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(sCadenaSalida);
                                   
                                   // Receives the reader on the current row before the line is
                                   // written.
                                   prcHerramientas.GenerarNodoGuia(drBD);
                                   prcHerramientas.EscribirLinea(sCadenaSalida, true, false, 0);
                               }
                           }
                       }
                    }//using
                    #endregion

                    #region Reporte RegistroFinalRecordType
                    // Trailer record: type 3, a fixed 9999, the count padded to 4 (12 lines gives
                    // 0012), the total padded to 16 plus '00', then 172 zeros.
                    sCadenaSalida.Clear();
                    sCadenaSalida.Append("3");
                    sCadenaSalida.Append("9999");
                    sCadenaSalida.Append(Funcion.LPad(iRegistros.ToString(),4,'0')); //Numero de Registros
                    sCadenaSalida.Append(Funcion.LPad(iRegLino.ToString(),16,'0')+"00"); // Total en $$ de Lpagos xx XX centavos
                    sCadenaSalida.Append(Funcion.LPad("0",172,'0'));
                    
                    if (bCterEspeciales) sCadenaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(sCadenaSalida);

                    iConsAccion = prcHerramientas.EscribirLinea(sCadenaSalida, true, true, iConsAccion);
                    #endregion

                    #region Sobre Escritura - Actualizar total de registros
                    // Runs after the trailer, since count and total are final only when the reader
                    // is exhausted. Slots 1 and 2 receive them padded to 4 and 15.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(iRegistros.ToString(),4,'0'));
                    prcHerramientas.SobreEscribir(2, Funcion.LPad(iRegLino.ToString(),15,'0'));
                    #endregion
                    
                    #region Terminar Generacion del Archivo
                    // Finishes the file, inserts it as TXT for the request, and only then marks
                    // the request Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");                    
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");       
                    #endregion
                }// using
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception ends here. The request gets Error with the full exception text,
                // and a failure before InsertarArchivoPlano leaves no file inserted.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only an open connection; cnBD stays null when CrearConnection threw.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }                        
        }

        // Inicializar parametros - Consutar Bdatos
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // bCterEspeciales and bArchivoBase are the fields Ejecutar reads.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the constructor's PeticionBD before the first status change.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

		#region Metodos "Privados" - De Uso Interno
        // Genera ccada de registro, corresponde a un archivo
        private object ResultadoParametro(int iIndex)
        {
            #region variables
            Decimal iCodigoParametro;
            object sClase;
            string sTipoDato;
            XmlDocument xmlXML = new XmlDocument();
            #endregion

            // Parses the whole XML on each call, then takes the Param list under Params of the
            // first PeticionReporte element.
            xmlXML.LoadXml(sParamXML);
            // se obtiene el valor del parametro
            XmlNode nodeReporteP = xmlXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNodeList lsParametros = nodeReporteP.SelectSingleNode("Params").SelectNodes("Param");

            // iIndex is a zero-based position, not the Cod value. A position past the end yields a
            // null node and throws, and a non-numeric Cod makes Decimal.Parse throw.
            iCodigoParametro = System.Decimal.Parse(lsParametros[iIndex].SelectSingleNode("Cod").InnerText);
            sTipoDato = lsParametros[iIndex].SelectSingleNode("TipoDato").InnerText.ToString();

            // Type 'F' values are yyyy/MM/dd dates parsed with the current culture and returned as
            // DateTime; other types return the Valor text.
            if (sTipoDato == "F")
                sClase = DateTime.ParseExact(lsParametros[iIndex].SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sClase = lsParametros[iIndex].SelectSingleNode("Valor").InnerText.ToString();

            return sClase;
        }
        #endregion
    }
}
