/*
 * Builds a fixed-width bank payment file for one payroll liquidation and stores it against the
 * report request. Ejecutar writes one record starting with "1" for each company bank-account row.
 * It then writes, for each employee account row of the liquidation, a record starting with "6"
 * with the net amount, followed by a fixed message line. Finally it overwrites two header fields
 * with the line count and the summed amounts. Inputs are read by position from the XML given to
 * Inicializar, and progress or failure is reported as request state changes through bdPeticion.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class ArchivoMaestroBancolombiaSAP : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// One writer instance per object; the file is started, written, patched and finished
        /// through it, and ErrorControlado writes through the same instance.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion = null;
        private UtilHG Funcion;
        private UtilRptBD Util = null;
        private long CodPeticion;
        /// <summary>
        /// When true, set by Inicializar, every header, detail and message line passes through
        /// ReemplazarCaracteresEspeciales before being written.
        /// </summary>
        private bool bCterEspeciales = false;
        private bool bArchivoBase = false;
        /// <summary>
        /// Empty until Inicializar runs; ResultadoParametro loads it on every call, and LoadXml
        /// throws on an empty string.
        /// </summary>
        private string sParamXML = "";

        public ArchivoMaestroBancolombiaSAP(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            const String cMetodo = "ArchivoMaestroBancolombiaSAP";
            const String cNomArchivo = "ArchivoMaestroBancolombiaSAP";
            
            StringBuilder sbLinea;

            string sValorBanco = "0";
            string sCuenta = "0";
            decimal decValor = 0;
            decimal decValorTotal = 0;
            decimal nRegistrosEncabezado = 0;

            long lDatosLiquidacion = 0;

            try
            {
                // The connection is stored in cnBD so the finally block can check its state.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(cMetodo, cNomArchivo, bArchivoBase);            
                    //Parametros
                    DateTime dtFechaVigencia = DateTime.Parse(ResultadoParametro(7).ToString());
                    DateTime dtFechaProgramacion = DateTime.Parse(ResultadoParametro(6).ToString());
                    // The bank code must be an integer string, otherwise int.Parse throws and the
                    // request ends in Error.
                    int iCodBanco = int.Parse(ResultadoParametro(5).ToString());
                    string sCodConvenio = ResultadoParametro(9).ToString();

                    //AQUI INICIA EL ENCABEZADO 1
                    using (IDbCommand cmdConsultar = Motor.CrearCommand(cnBD))
                    {
                        // Accounts of the company from parameter 8 at the bank from parameter 5;
                        // each row gives one header record, so the header can be absent or
                        // repeated.
                        cmdConsultar.CommandText = "Select " +
                            "pj.CodPersonaJuridica, " +
                            "pj.NitPersonaJuridica, " +
                            "pj.PersonaJuridica, " +
                            "pj.DigitoVerificacion, " +
                            "AliasNumero_FRTH('ARCBANCOLOTIPOCUEN',BE.TIPOCUENTA) TIPOCUENTA," +
                            "BE.CUENTA " +
                            "From " +
                            "PersonaJuridica_TPP pj " +
                            "INNER JOIN BancosEmpresa_TCL BE ON BE.CODEMPRESA=pj.CODPERSONAJURIDICA " +
                            "Where pj.CodPersonaJuridica=" + Motor.CrearParam(cmdConsultar, "PersonaJuridica") + " " +
                            "AND BE.CODBANCO=" + Motor.CrearParam(cmdConsultar, "Banco", iCodBanco);

                        Motor.ValorParam(cmdConsultar, "PersonaJuridica", ResultadoParametro(8));
                        //ejecutar
                        //Obtener Datos Basicos
                        using (IDataReader drBase = cmdConsultar.ExecuteReader())
                        {
                            //CREANDO CUENTA EMPRESA
                            while (drBase.Read())
                            {
                                sbLinea = new StringBuilder();
                                sbLinea.Append("1");
                                // NIT and verification digit joined and zero-padded to 10, e.g.
                                // 890123 and 4 give 0008901234.
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(1).ToString() + drBase.GetValue(3).ToString(), 10, '0'));
                                sbLinea.Append(Funcion.RPad(drBase.GetValue(2).ToString(), 16, ' '));
                                sbLinea.Append("240");
                                // The agreement code from parameter 9, left-padded with spaces to
                                // 10.
                                sbLinea.Append(Funcion.LPad(sCodConvenio, 10, ' '));
                                sbLinea.Append(dtFechaVigencia.ToString("yyMMdd"));
                                sbLinea.Append("A");
                                sbLinea.Append(dtFechaProgramacion.ToString("yyMMdd"));
                                // Runs of six and twelve '|' characters, the same widths as the
                                // values written later by SobreEscribir(1, ...) and
                                // SobreEscribir(2, ...).
                                sbLinea.Append(Funcion.LPad("|", 6, '|'));
                                sbLinea.Append(Funcion.LPad("0", 12, '0'));
                                sbLinea.Append(Funcion.LPad("|", 12, '|'));
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(5).ToString(), 11, '0'));
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(4).ToString(), 1, '0'));

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(drBase);
                                // Only header lines pass true as the third argument and chain the
                                // returned value through lDatosLiquidacion.
                                lDatosLiquidacion = prcHerramientas.EscribirLinea(sbLinea, true, true, lDatosLiquidacion);
                            }
                        }
                    }
                    //AQUI TERMINA EL ENCABEZADO 1

                    //AQUIB INICIA EL DETALLE 6
                    using (IDbCommand cmdConsultar = Motor.CrearCommand(cnBD))
                    {
                        // Gives one row per employee, account and company with summed income and
                        // deductions for the liquidation in parameter 0. A row is kept only when
                        // the cost center starts with parameter 3 and the EXISTS check finds the
                        // scheme, the income source and the bank in the groups from parameters 1,
                        // 2 and 4.
                        cmdConsultar.CommandText =
                        "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, AliasNumero_FRTH('ARCBANCOLOTIPOCUEN',lb.TipoCuenta) TIPOCUENTA, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODSUPERBANCARIA " +
                        "From " +
                        "Empleado_TPP e, " +
                        "Empleado_VIPP ev, " +
                        "Vinculacion_TPP v, " +
                        "VinculacionDet_TPP vd, " +
                        "LiquidacionBase_TCL lb, " +
                        "SumIngresosEgresos_VICL s, " +
                        "Banco_TH b, " +
                        "PersonaJuridica_TPP pj " +
                        "Where " +
                        "vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet " +
                        "And v.NumVinculacion=lb.NumVinculacion " +
                        "And e.CodEmpleado=v.CodEmpleado " +
                        "And ev.CodEmpleado=e.CodEmpleado " +
                        "And s.CodNomina=lb.CodNomina " +
                        "And s.NumVinculacion=lb.NumVinculacion " +
                        "And b.CodBanco=lb.CodBanco " +
                        "And lb.CodNomina=" + Motor.CrearParam(cmdConsultar, "Liquidacion") + " " +
                        "And vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(cmdConsultar, "CentroCosto") + ",'%')  " +
                        "And pj.CodPersonaJuridica=" + Motor.CrearParam(cmdConsultar, "PersonaJuridica") + " " +
                        "And Exists( " +
                        "Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                        "Where " +
                        "eg.CodEsquema=vd.CodEsquema " +
                        "And gp.CodProcedencia=s.CodProcedencia " +
                        "And bg.CodBanco=lb.CodBanco " +
                        "And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdConsultar, "Esquemas") + " " +
                        "And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdConsultar, "Procedencias") + " " +
                        "And bg.CodBancoGrupo=" + Motor.CrearParam(cmdConsultar, "BancoGrupo") + " " +
                        ") " +
                        "Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, pj.NitPersonaJuridica, pj.DigitoVerificacion, b.CodACH, b.CODSUPERBANCARIA";

                        //ejecutar
                        Motor.ValorParam(cmdConsultar, "Liquidacion", ResultadoParametro(0));
                        // Values are bound by placeholder name after the text is built;
                        // PersonaJuridica reuses parameter 8, as in the header query.
                        Motor.ValorParam(cmdConsultar, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdConsultar, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmdConsultar, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(cmdConsultar, "BancoGrupo", ResultadoParametro(4));
                        Motor.ValorParam(cmdConsultar, "PersonaJuridica", ResultadoParametro(8));
                        cmdConsultar.CommandTimeout = 1000;
                        using (IDataReader drBase = cmdConsultar.ExecuteReader())
                        {
                            // Only configuration 6107 forms the agreement code of detail records
                            // here.
                            string sCodConvenioDetalle = (Motor.LeerConfiguracion(6107, ""));

                            // Built once from configuration 6525: Substr(0, 95), then right-padded
                            // with spaces to 95, and written after every detail record.
                            StringBuilder sMensa = new StringBuilder(Funcion.RPad(Funcion.Substr(Motor.LeerConfiguracion(6525, ""), 0, 95), 95, ' '));

                            while (drBase.Read())
                            {
                                decValor = decimal.Parse(Funcion.Nvl(drBase, 8, "0").ToString());
                                sValorBanco = Funcion.Nvl(drBase, 9, "0").ToString();
                                sCuenta = Funcion.Nvl(drBase, 10, "0").ToString();

                                // Counts two lines per employee row, the detail and the message
                                // line, so 3 rows give 6, later written as 000006.
                                nRegistrosEncabezado = nRegistrosEncabezado + 2;
                                // Net amount is column 11 (summed income) minus column 12 (summed
                                // deductions), truncated toward zero, e.g. 1050000.45 - 200000.30
                                // = 850000.15 becomes 850000. A null sum gives an empty string,
                                // which makes decimal.Parse throw.
                                decValor = decimal.Parse(drBase.GetValue(11).ToString()) - decimal.Parse(drBase.GetValue(12).ToString());
                                decValor = Math.Truncate(decValor);
                                // The total adds the truncated amounts, so it matches the sum of
                                // the amounts written in the detail records.
                                decValorTotal = decValorTotal + decValor;
                                sbLinea = new StringBuilder();
                                sbLinea.Append("6");
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(1).ToString(), 15, '0'));
                                // First surname and first name joined by a space and padded to 18
                                // characters.
                                sbLinea.Append(Funcion.RPad(drBase.GetValue(4).ToString().Trim() + " " + drBase.GetValue(6).ToString().Trim(), 18, ' '));

                                // Column 15 is b.CodACH; column 9 below is the account-type alias.
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(15).ToString(), 9, '0'));
                                sbLinea.Append(Funcion.LPad(sCuenta, 17, '0'));
                                sbLinea.Append("S");
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(9).ToString(), 2, '0'));
                                // Net amount, zero-padded to ten characters.
                                sbLinea.Append(Funcion.LPad(decValor.ToString(), 10, '0'));
                                sbLinea.Append(Funcion.RPad(sCodConvenioDetalle, 21, ' '));
                                sbLinea.Append(" ");
                                
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(drBase);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                //Adicionar mensaje
                                prcHerramientas.EscribirLinea(sMensa, true, false, 0);

                            }
                        }
                    }
                    //AQUI TERMINA EL DETALLE 
                    
                    //ACTUALIZANDO ENCABEZADOS CON CONTEO, ETC
                    prcHerramientas.SobreEscribir(1, nRegistrosEncabezado.ToString().PadLeft(6, '0').Substring(0,6));
                    // Total zero-padded to twelve, e.g. 850000 gives 000000850000; longer totals
                    // keep their first twelve characters.
                    prcHerramientas.SobreEscribir(2, decValorTotal.ToString().PadLeft(12, '0').Substring(0,12));
        
                    //AQUI TERMINAMOS EL ARCHIVO
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file is finished before it is inserted, and Terminado is set only after
                    // the insert.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and marks the request Error with the exception text; the
                // insert is skipped because it comes later in the try block.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs after both success and failure.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        /// <summary>
        /// Writes the message as one line with the arguments used for detail lines.
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            StringBuilder Linea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(Linea, true, false, 0);
        }

        /// <summary>
        /// Stores the XML, request id and flags for Ejecutar, then marks the request as in process
        /// through a new PeticionBD.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the zero-based Param under PeticionReporte/Params as a DateTime when TipoDato is
        /// "F" and as the Valor text otherwise. The XML is reloaded on every call, and an
        /// out-of-range index gives a null node, so the next access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            //CAPTURO LOS PARAMETROS
            XmlDocument xmlPeticion = new XmlDocument();
            xmlPeticion.LoadXml(sParamXML);

            decimal CodParam;
            XmlNode nodPeticion = xmlPeticion.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodParam = nodPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            CodParam = decimal.Parse(nodParam.SelectSingleNode("Cod").InnerText);
            object sValorRetorno;
            string sTipoDato;

            sTipoDato = nodParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                sValorRetorno =  DateTime.ParseExact(nodParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd",null);
            else
                sValorRetorno = nodParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValorRetorno;
        }
    }

}
