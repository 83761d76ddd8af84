/*
 * Builds a fixed-width bank text file for one report request and stores it against that request.
 * Ejecutar reads its inputs by position from the parameter XML given to Inicializar. It writes one
 * record starting with "1" for each company bank-account row, then one record starting with "6"
 * for each employee row of the detail query. It then overwrites two header fields through
 * SobreEscribir, finishes the file and inserts it. Each stage updates the request state through
 * bdPeticion, and any exception ends the request in the Error state with the exception text.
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
    public class ArchivoBeneficiarioBancolombiaSAP : BaseBD, IArchivosPLanos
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
        /// <summary>
        /// Request id set by Inicializar; every state change and the final file insert are keyed by
        /// it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Set by Inicializar; when true, each record goes through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        private bool bCterEspeciales = false;
        private bool bArchivoBase = false;
        /// <summary>
        /// Stays empty until Inicializar runs, and LoadXml throws on an empty string, so every
        /// parameter lookup in Ejecutar fails if Inicializar was not called first.
        /// </summary>
        private string sParamXML = "";

        public ArchivoBeneficiarioBancolombiaSAP(Motor MotorBD)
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
            const String cMetodo = "ArchivoBeneficiarioBancolombiaSAP";
            const String cNomArchivo = "ArchivoBeneficiarioBancolombiaSAP";
            
            StringBuilder sbLinea;

            decimal nRegistrosDetalle = 0;
            string sValorBanco = "0";
            decimal nRegistrosEncabezado = 0;

            long lDatosLiquidacion = 0;

            try
            {
                // The connection is kept in the field cnBD, which the finally block checks and
                // closes if it is still open.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Starts the output before any line is written; bArchivoBase comes from
                    // Inicializar and is passed again to InsertarArchivoPlano at the end.
                    prcHerramientas.inicializarGeneracionArchivo(cMetodo, cNomArchivo, bArchivoBase);            
                    //Parametros
                    DateTime dtFechaVigencia = DateTime.Parse(ResultadoParametro(2).ToString());
                    DateTime dtFechaProgramacion = DateTime.Parse(ResultadoParametro(3).ToString());

                    sbLinea = new StringBuilder();
                    //AQUI INICIA EL ENCABEZADO 1
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso Encabezado...");
                    using (IDbCommand cmdConsultar = Motor.CrearCommand(cnBD))
                    {
                        // Company 1 joined to its accounts at the bank given by parameter 0; one
                        // header record is written per matching account, so no account means no
                        // header record and two accounts give two.
                        cmdConsultar.CommandText = "Select " +
                            "pj.CodPersonaJuridica, " +
                            "pj.NitPersonaJuridica, " +
                            "pj.PersonaJuridica, " +
                            "pj.DigitoVerificacion, " +
                            Motor.Sql.Owner() + "AliasNumero_FRTH('ARCBANCOLOTIPOCUEN',BE.TIPOCUENTA) TIPOCUENTA," +
                            "BE.CUENTA " +
                            "From " +
                            "PersonaJuridica_TPP pj " +
                            "INNER JOIN BancosEmpresa_TCL BE ON BE.CODEMPRESA=pj.CODPERSONAJURIDICA " +
                            "Where pj.CodPersonaJuridica=1 " +
                            "AND BE.CODBANCO=" + Motor.CrearParam(cmdConsultar, "Banco", int.Parse(ResultadoParametro(0).ToString()));

                        //Obtener Datos Basicos
                        using (IDataReader drBase = cmdConsultar.ExecuteReader())
                        {
                            while (drBase.Read())
                            {
                                //CREANDO CUENTA EMPRESA
                                sbLinea.Clear();
                                sbLinea.Append("1");
                                // NIT and verification digit are joined and then left-padded with
                                // zeros to 10, e.g. NIT 890123 with digit 4 gives 0008901234.
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(1).ToString() + drBase.GetValue(3).ToString(), 10, '0'));
                                sbLinea.Append(Funcion.RPad(drBase.GetValue(2).ToString(), 16, ' '));
                                sbLinea.Append("240");
                                sbLinea.Append(Funcion.LPad(ResultadoParametro(4).ToString(), 10, ' '));
                                sbLinea.Append(dtFechaVigencia.ToString("yyMMdd"));
                                sbLinea.Append("A");
                                sbLinea.Append(dtFechaProgramacion.ToString("yyMMdd"));
                                // A run of six '|' characters and a run of twelve; their widths
                                // match the six- and twelve-character values later passed to
                                // SobreEscribir(1, ...) and SobreEscribir(2, ...).
                                sbLinea.Append(Funcion.LPad("|", 6, '|'));
                                sbLinea.Append(Funcion.LPad("0", 12, '0'));
                                sbLinea.Append(Funcion.LPad("|", 12, '|'));
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(5).ToString(), 11, '0'));
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(4).ToString(), 1, '0'));

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(drBase);
                                // Header lines pass true as the third argument and carry the
                                // returned value in lDatosLiquidacion to the next header row;
                                // detail lines pass false and 0.
                                lDatosLiquidacion = prcHerramientas.EscribirLinea(sbLinea, true, true, lDatosLiquidacion);
                            }
                        }
                    }
                    //AQUI TERMINA EL ENCABEZADO 1

                    //AQUIB INICIA EL DETALLE 6
                    using (IDbCommand cmdConsultar = Motor.CrearCommand(cnBD))
                    {
                        // Takes payroll accounts (CUENTANOMINA=1) and joins each employee's latest
                        // active linkage (state 1 with the highest entry date) with its detail
                        // rows of type 2. The cost-center filter is a prefix match built by
                        // appending '%' to the parameter.
                        cmdConsultar.CommandText =
                            "SELECT " +
                                "    e.codempleado, " +
                                "    e.numdocumento, " +
                                "    e.codtipodocumento, " +
                                "    ev.empleado, " +
                                "    ib.codbanco, " +
                                Motor.Sql.Owner() + "aliasnumero_frth('ARCBANCOLOTIPOCUEN',ib.CODCUENTATIPO) tipocuenta, " +
                                "    ib.numcuenta, " +
                                "    pj.nitpersonajuridica, " +
                                "    pj.digitoverificacion, " +
                                "    b.codach, " +
                                "    b.CODSUPERBANCARIA " +
                                "FROM " +
                                "    empleado_tpp e " +
                                "    INNER JOIN empleado_vipp ev ON ev.codempleado = e.codempleado " +
                                "    INNER JOIN INFORMACIONBANCARIA_TPP ib ON ib.CUENTANOMINA=1 " +
                                "    INNER JOIN vinculacion_tpp v ON v.CODEMPLEADO=ib.CODEMPLEADO AND v.CODVINCULACIONESTADO=1 AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO=1) " +
                                "    INNER JOIN vinculaciondet_tpp vd ON vd.tiporeg=2 AND vd.NUMVINCULACION=v.NUMVINCULACION " +
                                "    INNER JOIN banco_th b ON ib.CODBANCO=b.CODBANCO  " +
                                "    INNER JOIN personajuridica_tpp pj ON pj.codpersonajuridica =1  " +
                                "WHERE " +
                                "    1=1 " +
                                "    AND   e.codempleado = v.codempleado " +
                                "    AND   vd.codcentrocosto LIKE " + Motor.CrearParam(cmdConsultar, "CentroCosto") + " " + Motor.Sql.Concat() + " '%' ";

                                // Parameters 5 and 6 are cast straight to DateTime, so both must
                                // have TipoDato "F"; otherwise the cast throws and the request
                                // ends in Error.
                                DateTime dtFechaIni_Aux= (DateTime) ResultadoParametro(5);
                                DateTime dtFechaFin_Aux= (DateTime) ResultadoParametro(6);

                                // The IB.FECHAINI range is added when neither date is in January,
                                // or, when one is, only if both years are 2019 or later. E.g.
                                // 2018-01-15 to 2018-03-31 gets no date filter, so accounts with
                                // any start date are listed.
                                if(dtFechaIni_Aux.Month!=1 && dtFechaFin_Aux.Month !=1) {
                                cmdConsultar.CommandText+=
                                "AND " + Motor.Sql.TruncDate ("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmdConsultar, "FechaIni") + " AND " + Motor.CrearParam(cmdConsultar, "FechaFin");

                                Motor.ValorParam(cmdConsultar, "FechaIni", ResultadoParametro(5));
                                Motor.ValorParam(cmdConsultar, "FechaFin", ResultadoParametro(6));
                                }else if(dtFechaIni_Aux.Year >=2019 && dtFechaFin_Aux.Year >= 2019)
                                {
                                cmdConsultar.CommandText+=
                                "AND " + Motor.Sql.TruncDate ("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmdConsultar, "FechaIni") + " AND " + Motor.CrearParam(cmdConsultar, "FechaFin");

                                Motor.ValorParam(cmdConsultar, "FechaIni", ResultadoParametro(5));
                                Motor.ValorParam(cmdConsultar, "FechaFin", ResultadoParametro(6));
                                }

                                // Bound after the optional date clause; FechaIni and FechaFin get
                                // values only when their placeholders were added.
                                Motor.ValorParam(cmdConsultar, "CentroCosto", ResultadoParametro(1));
                                //ejecutar
                        cmdConsultar.CommandTimeout = 1000;
                        using (IDataReader drBase = cmdConsultar.ExecuteReader())
                        {
                            // Configuration entries 6107 and 6106 joined, read once and reused in
                            // every detail record.
                            string sCodConvenioDetalle = (Motor.LeerConfiguracion(6107, "") + Motor.LeerConfiguracion(6106, ""));

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso Detalle...");
                            while (drBase.Read())
                            {
                                nRegistrosDetalle++;
                                // Status is updated on the first row and then on every 500th row
                                // (500, 1000, ...), not on each row.
                                if (nRegistrosDetalle == 1 || nRegistrosDetalle % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nRegistrosDetalle.ToString());

                                sbLinea.Clear();
                                // Column 6 is ib.numcuenta; it fills the 17-character account
                                // field below.
                                sValorBanco = Funcion.Nvl(drBase, 6, "0").ToString();
                                sbLinea.Append("6");
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(1).ToString(), 15, '0'));
                                sbLinea.Append(Funcion.RPad(drBase.GetValue(3).ToString().Trim(), 18, ' '));
                                // Column 9 is b.codach, zero-padded to nine characters.
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(9).ToString(), 9, '0'));
                                sbLinea.Append(Funcion.LPad(sValorBanco, 17, '0'));
                                sbLinea.Append("S");
                                sbLinea.Append(Funcion.LPad(drBase.GetValue(5).ToString(), 2, '0'));
                                // The amount field is written as ten zeros; no payment value is
                                // read from the query.
                                sbLinea.Append(Funcion.LPad("0", 10, '0'));
                                sbLinea.Append(Funcion.RPad(sCodConvenioDetalle, 21, ' '));
                                sbLinea.Append(" ");
                                
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(drBase);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }
                    //AQUI TERMINA EL DETALLE 
                    
                    //ACTUALIZANDO ENCABEZADOS CON CONTEO, ETC
                    prcHerramientas.SobreEscribir(1, nRegistrosDetalle.ToString().PadLeft(6, '0').Substring(0,6));
                    // nRegistrosEncabezado, zero-padded to twelve digits, goes into the second
                    // overwritten field.
                    prcHerramientas.SobreEscribir(2, nRegistrosEncabezado.ToString().PadLeft(12, '0').Substring(0,12));
        
                    //AQUI TERMINAMOS EL ARCHIVO
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file is finished before it is inserted, and the Terminado state is set
                    // only after the insert returns.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing or badly typed parameter, is logged and marks
                // the request Error with the full exception text; the insert is skipped because it
                // comes later in the try block.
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
        /// Writes the message as one plain line with the same arguments that detail lines use.
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            StringBuilder Linea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(Linea, true, false, 0);
        }

        /// <summary>
        /// Stores the XML, the request id and both flags for Ejecutar, creates a new PeticionBD and
        /// marks the request as in process.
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
        /// Returns the Param at a zero-based position under the first PeticionReporte/Params:
        /// TipoDato "F" gives a DateTime, and anything else gives the Valor text. The XML is
        /// reloaded on every call, and an index past the last Param gives a null node, so the next
        /// access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            //CAPTURO LOS PARAMETROS
            XmlDocument xmlPeticion = new XmlDocument();
            xmlPeticion.LoadXml(sParamXML);

            decimal CodParam;
            XmlNode nodPeticion = xmlPeticion.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodParam = nodPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or the lookup throws, whatever the value type.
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
