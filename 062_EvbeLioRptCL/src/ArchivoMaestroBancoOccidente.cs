/*
 * Builds a fixed-width bank payment file with three record types: a type 1 header, one type 2
 * payment line per row of a grouped payroll query, and a type 3 trailer holding the line count and
 * amount total. Inicializar stores the request XML, the request code and two flags. Ejecutar then
 * reads each input through ResultadoParametro, which picks XML parameters by position. All output
 * goes through one HerramientasReportes instance: generation is started, lines are written, totals
 * are overwritten, and the file is finished and stored against the request. Request status is
 * updated through PeticionBD as work proceeds and is set to Error if anything throws.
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
    /// One instance serves one request, because Inicializar puts that request's state in fields
    /// that Ejecutar later reads.
    /// </summary>
    public class ArchivoMaestroBancoOccidente : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned inside Ejecutar's using block and kept as a field so the finally block can
        /// still close it after an exception.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Stays empty until Inicializar runs; if Ejecutar runs first, LoadXml in
        /// ResultadoParametro throws and the catch sets the Error status.
        /// </summary>
        private string sParamXML = "";
        private Int64 CodPeticion;
        /// <summary>
        /// When true, every record (header, each line and trailer) goes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so one
        /// flag governs both starting and storing the file.
        /// </summary>
        private Boolean bArchivoBase;
        
        #region Constructor
        /// <summary>
        /// All helpers share the Motor held by the base class; bdPeticion is created again in
        /// Inicializar.
        /// </summary>
        public ArchivoMaestroBancoOccidente(Motor MotorBD) : base(MotorBD) 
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
            // Thread entry point; the state object is ignored and all inputs come from the fields
            // set by Inicializar.
            Ejecutar();
        }

        // Ejecutar Archivo
        public void Ejecutar()
        {
            string sCodReporte = "ArchivoMaestroBancoOccidente";
            string sCodProceso = "ArchivoMaestroBancoOccidente";

            String sFechaArchivo;
            String sFormatoFecha = "yyyyMMdd";
            String sMedioAplicacion, sCuentaEmpresa;
            String sTipoCuenta, sTipoProducto;
            Decimal iBancoOccidente;

            // Counts the query rows and numbers the payment lines; the trailer and the later
            // overwrite use the final value.
            Decimal iRegistros = 0;
            Decimal iRegLino = 0;
            // Holds each row's net amount; iRegLino adds up these truncated amounts, so the
            // trailer total equals the sum of the written MONTO fields.
            Decimal iTotalPago = 0;
            Decimal iConvenio, iTipoCliente, iTipoPago;
            // Returned by the header's EscribirLinea and passed into the trailer's, which carries
            // the sequence from header to trailer; detail lines pass 0 and discard the result.
            Int64 iConsAccion = 0;
            
            try 
            {
                #region Variable
                StringBuilder sCadenaSalida;
                IDbCommand cmdBD;
                IDataReader drBD;
                #endregion

                #region  Ejecucion
                // The new connection is assigned to both the local and the field, so using
                // disposes it while finally can still check its state.
                using ( IDbConnection tcnBd = cnBD = Motor.CrearConnection())
            	{
				    cnBD.Open();
			    	// Called before any record is written; the later EscribirLinea, SobreEscribir
			    	// and TerminarGeneracionArchivo calls all go through this same prcHerramientas
			    	// instance.
			    	prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodProceso, bArchivoBase);

                    #region Encabezado HEADERRECORDTYPE
                    // Request positions 5, 6 and 7 feed the header. A type F date comes back as a
                    // DateTime; its ToString output is parsed again in the same culture and
                    // reformatted as eight yyyyMMdd digits.
                    iConvenio = System.Decimal.Parse(ResultadoParametro(5).ToString()); 
                    sFechaArchivo = System.DateTime.Parse(ResultadoParametro(6).ToString()).ToString(sFormatoFecha);
                    iBancoOccidente = System.Decimal.Parse(ResultadoParametro(7).ToString()); 
                    
                    sCadenaSalida = new StringBuilder();
                    sCadenaSalida.Append("1");
                    sCadenaSalida.Append("0000");
                    sCadenaSalida.Append(sFechaArchivo);
                    sCadenaSalida.Append(Funcion.LPad("|",4,'|'));
                    sCadenaSalida.Append("0" + Funcion.LPad("|",15,'|') + "00");
                    // int.Parse reads the convenio's text, so a value with decimals such as 12.5
                    // throws and ends in the Error status. The account from CuentaEmpresa is
                    // padded with '0' to 16 characters.
                    sCadenaSalida.Append(Funcion.LPad(Util.CuentaEmpresa(1, int.Parse(iConvenio.ToString()), 1, "0"), 16, '0'));
                    sCadenaSalida.Append(Funcion.LPad(iBancoOccidente.ToString(), 6, '0'));//CONSECCUTIVO
                    // Zero filler that closes the header record.
                    sCadenaSalida.Append(Funcion.LPad("0", 142, '0'));
                    if (bCterEspeciales) sCadenaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(sCadenaSalida);
                    iConsAccion = prcHerramientas.EscribirLinea(sCadenaSalida, true, true, iConsAccion);
                    #endregion
                    
                    #region Proceso LineasPago LINEAPAGORECORDTYPE
                    using(cmdBD = Motor.CrearCommand(cnBD))
                    {
                       // Returns one row per employee, document, bank code, account type and
                       // account number, with ingresos and egresos summed from the view. Only rows
                       // of the requested liquidation are kept, and only cost centres starting
                       // with the given prefix (an empty prefix matches every one). Employee codes
                       // must lie between the two limits, both included. A schema group,
                       // procedence group and bank group matching the three group parameters must
                       // also exist.
                       cmdBD.CommandText = "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Apellido1, ev.Apellido2, ev.Nombre1, ev.Nombre2, ev.Empleado, B.CODSUPERBANCARIA, lb.TipoCuenta, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos) " +
                           "From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb inner join BANCO_TH B ON B.CODBANCO=LB.CODBANCO, SumIngresosEgresos_VICL s " +
                           "Where vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion And e.CodEmpleado=v.CodEmpleado " +
                           "AND ev.CodEmpleado = e.CodEmpleado And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion " +
                           "And lb.CodNomina=" + Motor.CrearParam(cmdBD, "Liquidacion") +
                           " And vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(cmdBD, "CentroCosto") + ",'%') " +
                           "AND e.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmdBD, "EmpleadoIni") + " AND " + Motor.CrearParam(cmdBD, "EmpleadoFin") + 
                           " And Exists(  Select 'X' " +  
                           "From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg "+
                           " Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco "+ 
                           " And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdBD, "Esquemas") + 
                           "  And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdBD, "Procedencias") +
                           "  And bg.CodBancoGrupo=" + Motor.CrearParam(cmdBD, "BancoGrupo") + " ) " +
                           "Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Apellido1, ev.Apellido2, ev.Nombre1, ev.Nombre2, ev.Empleado, B.CODSUPERBANCARIA, lb.TipoCuenta, lb.NumCuenta";

                       // Parametros
                       Motor.ValorParam(cmdBD, "Liquidacion", ResultadoParametro(0));
                       Motor.ValorParam(cmdBD, "Esquemas", ResultadoParametro(1));
                       Motor.ValorParam(cmdBD, "Procedencias", ResultadoParametro(2));
                       Motor.ValorParam(cmdBD, "CentroCosto", ResultadoParametro(3));
                       Motor.ValorParam(cmdBD, "BancoGrupo", ResultadoParametro(4));
                       // Values are bound by the names given to CrearParam in the text above.
                       // Request positions 0 to 4 supply the filters and positions 11 and 12
                       // supply the BETWEEN limits.
                       Motor.ValorParam(cmdBD, "EmpleadoIni", ResultadoParametro(11));
                       Motor.ValorParam(cmdBD, "EmpleadoFin", ResultadoParametro(12));
                      
                       using (drBD = cmdBD.ExecuteReader())
                       {
                           while (drBD.Read())
                           {         
                               iRegistros += 1;
                               // The status is rewritten on every row ('Fila: 3' on the third), so
                               // there is one database update per employee.
                               bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegistros.ToString());
                               
                               // Resultado SQL
                               sTipoCuenta  = Funcion.Nvl(drBD, 9, " ").ToString();
                               // Column 10 holds the employee's account number, read as '0' when
                               // null. Column 9, the account type, defaults to a space.
                               sTipoProducto = Funcion.Nvl(drBD, 10, "0").ToString();
                               // iBancoOccidente now holds the row's bank code from column 8, with
                               // null read as 0. The header has already used the parameter value
                               // this variable held before the loop.
                               iBancoOccidente = System.Decimal.Parse(Funcion.Nvl(drBD, 8, 0).ToString());

                               // Transformacion interna
                               sTipoCuenta = Funcion.Decode(sTipoCuenta, "1", "A", "2", "C", "3", " ", "G", " ", sTipoCuenta).ToString();
                               // Decode receives the pairs 0→1 and iConvenio→2, with 3 last. Under
                               // those pairs, a bank code equal to the position 5 value gives
                               // client type 2, a code of 0 gives 1, and any other code gives 3.
                               iTipoCliente = System.Decimal.Parse(Funcion.Decode(iBancoOccidente, 0, 1, iConvenio, 2, 3).ToString());
                               // Positions 8, 9 and 10 do not depend on the row, yet each call
                               // parses the whole XML again.
                               iTipoPago = System.Decimal.Parse(ResultadoParametro(8).ToString());
                               sMedioAplicacion = ResultadoParametro(9).ToString();

                               // Operaciones
                               iTotalPago = System.Decimal.Parse(drBD.GetValue(11).ToString()) - System.Decimal.Parse(drBD.GetValue(12).ToString());
                               iTotalPago = System.Decimal.Truncate(iTotalPago);
                               
                               // Adds the amount after truncation, so the total keeps no cents
                               // that the lines dropped.
                               iRegLino += iTotalPago;
                               
                               sCadenaSalida = new StringBuilder();
                               sCuentaEmpresa = ResultadoParametro(10).ToString();

                               //CADENA
                               sCadenaSalida.Append("2");  //CAMPO1-TIPO DE REGISTRO
                               sCadenaSalida.Append(Funcion.LPad(iRegistros.ToString(), 4, '0')); //CAMPO2-NUM. DE LINEA DE PAGO
                               sCadenaSalida.Append(Funcion.LPad(sCuentaEmpresa, 16, '0')); //CAMPO3-CUENTA EMPRESA          
                               sCadenaSalida.Append(Funcion.RPad(drBD.GetValue(7).ToString(),30,' ')); //CAMPO4- NOMBRE
                               sCadenaSalida.Append(Funcion.LPad(drBD.GetValue(1).ToString(),11,'0')); //CAMPO5- NUM IDENTIFICACION EMPLEADO
                               sCadenaSalida.Append(Funcion.LPad(drBD.GetValue(8).ToString(),4,'0')); //CAMPO6- CODIGO DE BANCO
                               sCadenaSalida.Append(sFechaArchivo);  //CAMPO7- FECHA DE APLICACION
                               // Appended as the decimal itself with no padding; it is one
                               // character for client types 1 to 3.
                               sCadenaSalida.Append(iTipoCliente);  //CAMPO8- TIPO DE CLIENTE
                               // 13 padded digits followed by a literal '00' for cents, since the
                               // amount was truncated to whole units.
                               sCadenaSalida.Append(Funcion.LPad(iTotalPago.ToString(),13,'0') + "00");  //CAMPO9- MONTO
                               sCadenaSalida.Append(Funcion.RPad(sTipoProducto,16,' ')); //CAMPO10- NUM CUENTA DEL EMPLEADO
                               sCadenaSalida.Append(Funcion.LPad(iTipoPago.ToString(),12,' ')); //CAMPO11- PARA QUE FIN
                               sCadenaSalida.Append(sTipoCuenta); //CAMPO12- TIPO DE CUENTA
                               sCadenaSalida.Append("TR"); //CAMPO13- TIPO TRANSACCION
                               // Configuration keys 6107 and 6106 are read again on each row,
                               // default '0', and padded with '0' to 3 and 13 characters.
                               sCadenaSalida.Append(Funcion.LPad(Motor.LeerConfiguracion(6107, "0"), 3, '0')); //CAMPO14- COD TRANSACCION
                               sCadenaSalida.Append("DM"); //CAMPO15- MEDIO TRANSACCION
                               sCadenaSalida.Append(Funcion.LPad(Motor.LeerConfiguracion(6106, "0"), 13, '0')); //CAMPO16- NUM TRANSACCION
                               sCadenaSalida.Append(Funcion.RPad(sMedioAplicacion, 60, ' ')); //CAMPO17- MEDIO APLICANCION
                               
                               if (bCterEspeciales) sCadenaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(sCadenaSalida);
                               
                               // Receives the reader while it is positioned on the current row,
                               // before that row's line is written.
                               prcHerramientas.GenerarNodoGuia(drBD);
                               // Detail lines pass false and 0 and ignore the return value, so
                               // iConsAccion keeps the value the header produced.
                               prcHerramientas.EscribirLinea(sCadenaSalida, true, false, 0);
                           }
                       }
                    }//using
                    #endregion

                    #region Reporte RegistroFinalRecordType
                    sCadenaSalida = new StringBuilder();
                    sCadenaSalida.Append("3");
                    sCadenaSalida.Append("9999");
                    // The line count is padded to 4 (seven lines gives 0007) and the amount total
                    // to 16 plus '00', followed by 172 zeros.
                    sCadenaSalida.Append(Funcion.LPad(iRegistros.ToString(),4,'0')); //Numero de Registros
                    sCadenaSalida.Append(Funcion.LPad(iRegLino.ToString(),16,'0')+"00"); // Total en $$ de Lpagos xx XX centavos
                    sCadenaSalida.Append(Funcion.LPad("0",172,'0'));
                    
                    if (bCterEspeciales) sCadenaSalida = prcHerramientas.ReemplazarCaracteresEspeciales(sCadenaSalida);

                    iConsAccion = prcHerramientas.EscribirLinea(sCadenaSalida, true, true, iConsAccion);
                    #endregion

                    #region Sobre Escritura - Actualizar total de registros
                    // Runs after the trailer because the count and total are known only once the
                    // reader is exhausted. Slots 1 and 2 receive them padded to 4 and 15
                    // characters.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(iRegistros.ToString(),4,'0'));
                    prcHerramientas.SobreEscribir(2, Funcion.LPad(iRegLino.ToString(),15,'0'));
                    #endregion
                    
                    #region Terminar Generacion del Archivo
                    // The steps run in order: finish the file, insert it as TXT for the request,
                    // then mark the request Terminado. Each step is preceded by a status message.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");                    
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");       
                    // Called with the report code after the request is already marked Terminado.
                    bdPeticion.ActualizarPeticion(CodPeticion, sCodReporte);
                    #endregion
                }// using
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception from parsing, the query or file generation lands here. The request
                // gets the full exception text with Error status, and a failure before
                // InsertarArchivoPlano leaves the file uninserted.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only an open connection; cnBD stays null if CrearConnection itself threw.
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
            // Ejecutar reads the flags from bCterEspeciales and bArchivoBase.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A fresh PeticionBD replaces the constructor's instance before the first status
            // change, 'Iniciando...'.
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

            // Each call parses the whole request XML, then takes the Param children of Params
            // under the first PeticionReporte element.
            xmlXML.LoadXml(sParamXML);
            // se obtiene el valor del parametro
            XmlNode nodeReporteP = xmlXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNodeList lsParametros = nodeReporteP.SelectSingleNode("Params").SelectNodes("Param");

            // iIndex is a zero-based position among the Param elements, not a Cod value. An index
            // past the end gives a null node and the call throws, and a non-numeric Cod makes
            // Decimal.Parse throw.
            iCodigoParametro = System.Decimal.Parse(lsParametros[iIndex].SelectSingleNode("Cod").InnerText);
            sTipoDato = lsParametros[iIndex].SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato 'F' marks a date written as yyyy/MM/dd and returns a DateTime parsed with
            // the current culture; any other type returns the Valor text as a string.
            if (sTipoDato == "F")
                sClase = DateTime.ParseExact(lsParametros[iIndex].SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sClase = lsParametros[iIndex].SelectSingleNode("Valor").InnerText.ToString();

            return sClase;

        }

        #endregion
        
    }
}
