/*
 * Turns the accounting lines stored for one payroll code into a single journal entry and posts it
 * to the SAP Business One Service Layer, either as a journal entry or wrapped as a draft voucher.
 * Inicializar must run first, because it stores the request code and parses the payroll code and
 * the draft flag from the parameter XML. Ejecutar then reads the rows and appends one line per row
 * to the shared journalEntry field. SendJournalEntry then serializes that field and posts it.
 * Progress and failures are recorded against the request through bdPeticion.
 */
using System;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using Newtonsoft.Json;
using System.Net.Http;
using SLayerClient;
using System.Data;
using System.Xml;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Keeps the parameters, the request code and the journal entry being built as instance state,
    /// so one instance serves one request from start to finish.
    /// </summary>
    public class InterfazContableSapB1 : BaseBD
    {

        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        private string sParamXML = string.Empty;
        private IDbConnection cnBD;
        private EVROLIN.HG.BD.PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;
        private EVROLIN.HG.BD.UtilRptBD Util;
        private long CodPeticion;

        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Chooses the endpoint in SendJournalEntry: true posts a draft voucher, false posts a
        /// journal entry directly.
        /// </summary>
        private bool SEND_DRAFT = false;
        /// <summary>
        /// Holds only the digits of the first request parameter and is used as the query filter.
        /// </summary>
        private string COD_NOMINA = string.Empty;

        /// <summary>
        /// The three objects nest for the draft path: journalEntry inside journalVoucher inside
        /// journalEntryDraft.
        /// </summary>
        private JournalEntryDraft journalEntryDraft = new JournalEntryDraft();
        private JournalVoucher journalVoucher = new JournalVoucher();
        private JournalEntry journalEntry = new JournalEntry();


        public InterfazContableSapB1(Motor MotorBD)
            : base(MotorBD)
        {

            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(this.Motor);
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(this.Motor);
            Funcion = new UtilHG();
            Util = new EVROLIN.HG.BD.UtilRptBD(this.Motor);

        }

        /// <summary>
        /// Must be called before Ejecutar and SendJournalEntry, since both rely on the values it
        /// stores.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            //Guaradr parametros iniciales
            sParamXML = ParamXML;
            //Guardar el codigo de la peticion
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);

            // Removes every non-digit character, so a value of "NOM-042" becomes "042".
            COD_NOMINA = System.Text.RegularExpressions.Regex.Replace(ResultadoParametro(0).ToString(), "[^0-9]", "");
            // The draft flag is true only when the digits left are exactly "1": " 1 " gives true,
            // while "10" or "0" give false.
            SEND_DRAFT = System.Text.RegularExpressions.Regex.Replace(ResultadoParametro(1).ToString(), "[^0-9]", "").Equals("1");
            bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Ejecutando, "Iniciando...");
            
        }

        /// <summary>
        /// metodo que se ejecuta cuando se lanza el hilo from HarnessProceso
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Thread entry point. The argument is ignored and the work is delegated to the
            // parameterless overload.
            this.Ejecutar();

        }

        /// <summary>
        /// Metodo Principal
        /// </summary>
        public void Ejecutar()
        {
            try
            {

                //Conexion al motor.Debe ir en el try para que tome la auditoria si ocurre error
                this.cnBD = Motor.CrearConnection();
                try
                {
                    this.cnBD.Open();

                    using (IDbCommand cmdLista = Motor.CrearCommand(cnBD))
                    {


                        // The reads below use column ordinals, so the order of this select list
                        // must not change unless those ordinals change with it.
                        cmdLista.CommandText =  @"SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;
										SELECT
										CODCONCEPTO,
										TIPOCONCEPTO,
										CODEMPLEADO,
										Cuenta,
										NombreCuenta,
										CuentaAsociada,
										Debito,
										Credito,
										Comentario,
										Proyecto,
										CentroCosto,
										SocioNegocio,
										TIPO_MM,
										Cod_Retencion,
										base_retencion,
										tarifa_retencion,
										Asistente_Impuesto,
										Asistente_Terceros,
										Notas_IFRS,
										Asistente_Tipo_MM
										FROM [TAN_Extraccion_SAP]
										WHERE CODNOMINA = @Liquidacion ";


                        IDbDataParameter pLiquidacion = cmdLista.CreateParameter();
                        pLiquidacion.ParameterName = "@Liquidacion";
                        pLiquidacion.Value = COD_NOMINA;
                        cmdLista.Parameters.Add(pLiquidacion);

                        bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Ejecutando, "En Proceso. Se inicia ejecución de la consulta...");

                        // Each row becomes one journal entry line, and no totals are computed
                        // here.
                        using (IDataReader drLista = cmdLista.ExecuteReader())
                        {
                            while (drLista.Read())
                            {

                                JournalEntryLine JournalEntryLine = new JournalEntryLine();
                                // AccountCode comes from CuentaAsociada at ordinal 5 and ShortName
                                // from Cuenta at ordinal 3. Ordinals 0 to 2 and 4 are selected but
                                // not read.
                                JournalEntryLine.AccountCode = !(drLista.IsDBNull(5)) ? ReplaceNull(drLista.GetValue(5).ToString()) : "";
                                JournalEntryLine.ShortName = !(drLista.IsDBNull(3)) ? ReplaceNull(drLista.GetValue(3).ToString()) : "";
                                // A database null amount becomes 0, so a row carrying only a
                                // credit still adds a line with a zero debit.
                                JournalEntryLine.Debit = !(drLista.IsDBNull(6)) ? Convert.ToDouble(drLista.GetValue(6)) : 0;
                                JournalEntryLine.Credit = !(drLista.IsDBNull(7)) ? Convert.ToDouble(drLista.GetValue(7)) : 0;
                                JournalEntryLine.LineMemo = !(drLista.IsDBNull(8)) ? ReplaceNull(drLista.GetValue(8).ToString()) : "";
                                JournalEntryLine.ProjectCode = !(drLista.IsDBNull(9)) ? ReplaceNull(drLista.GetValue(9).ToString()) : "";
                                JournalEntryLine.CostingCode = !(drLista.IsDBNull(10)) ? ReplaceNull(drLista.GetValue(10).ToString()) : "";
                                JournalEntryLine.U_EXX_SocioNegocio = !(drLista.IsDBNull(11)) ? ReplaceNull(drLista.GetValue(11).ToString()) : "";
                                JournalEntryLine.U_EXX_TipoMM = !(drLista.IsDBNull(12)) ? ReplaceNull(drLista.GetValue(12).ToString()) : "";
                                JournalEntryLine.U_EXX_CodRet = !(drLista.IsDBNull(13)) ? ReplaceNull(drLista.GetValue(13).ToString()) : "";
                                JournalEntryLine.U_EXX_BaseRet = !(drLista.IsDBNull(14)) ? Convert.ToDouble(drLista.GetValue(14)) : 0;
                                JournalEntryLine.U_EXX_TarifaRet = !(drLista.IsDBNull(15)) ? Convert.ToDouble(drLista.GetValue(15)) : 0;
                                JournalEntryLine.U_EXX_FlagImp = !(drLista.IsDBNull(16)) ? ReplaceNull(drLista.GetValue(16).ToString()) : "";
                                JournalEntryLine.U_EXX_FlagTer = !(drLista.IsDBNull(17)) ? ReplaceNull(drLista.GetValue(17).ToString()) : "";
                                JournalEntryLine.U_EXX_IFRS_Notas = !(drLista.IsDBNull(18)) ? ReplaceNull(drLista.GetValue(18).ToString()) : "";
                                JournalEntryLine.U_EXX_FlagTMM = !(drLista.IsDBNull(19)) ? ReplaceNull(drLista.GetValue(19).ToString()) : "";

                                // Lines are added to the field, so calling Ejecutar a second time
                                // on the same instance adds every row again.
                                journalEntry.JournalEntryLines.Add(JournalEntryLine);
                            }
                        }
                    
                    }
                    

                    bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Ejecutando, "Consulta Terminada. Carga de líneas de Asientos, completa");

                }
                finally
                {
                    if (cnBD != null)
                        cnBD.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and stored as the request's Error state but are not rethrown,
                // so the caller has to check the request state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        public void SendJournalEntry() 
        {


            // Both dates are set to the local current date in yyyy-MM-dd format at the moment of
            // sending.
            journalEntry.DueDate = DateTime.Now.ToString("yyyy-MM-dd");
            journalEntry.ReferenceDate = DateTime.Now.ToString("yyyy-MM-dd");
            string requestUriAddress = "JournalEntries";
            // Null properties are left out of the JSON, so unset optional fields are not sent at
            // all.
            string json = JsonConvert.SerializeObject(journalEntry,
                           new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });


            // The Service Layer address, user, password and company are read from configuration,
            // with an empty string used when a key is missing.
            string SL_URL = Motor.LeerConfiguracion(6437, "");
            string SL_USER = Motor.LeerConfiguracion(6438, "");
            string SL_PASSWORD = Motor.LeerConfiguracion(6439, "");
            string SL_COMPANY = Motor.LeerConfiguracion(6440, "");

            // On the draft path the same entry object is wrapped and re-serialized, and it is
            // posted to the voucher service instead of JournalEntries.
            if (SEND_DRAFT) 
            {
                requestUriAddress = "JournalVouchersService_Add";
                journalVoucher.JournalEntry = journalEntry;
                journalEntryDraft.JournalVoucher = journalVoucher;
                json = JsonConvert.SerializeObject(journalEntryDraft,
                           new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
               
            }
            //auditoria
            Motor.Auditoria.Pista("HG", "", "I", "Peticion= " + CodPeticion.ToString() + ", Inicia consumo Service Layer, entity [" + requestUriAddress + "]");


            SLConnection cn = new SLConnection(SL_URL, SL_USER, SL_PASSWORD, SL_COMPANY);

            // The entity name is sent as the request path with the JSON as the body of the POST.
            string oRopta = cn.Request(requestUriAddress, json, HttpMethod.Post);
            
            // Any response text that contains the lowercase substring "error" is treated as a
            // failure and parsed into the Response shape.
            if (oRopta.Contains("error"))
            {
                Response JournalEntryResponse = JsonConvert.DeserializeObject<Response>(oRopta);

                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, JournalEntryResponse.error.message.value);
                
                // Unlike Ejecutar, this method rethrows after recording the Error state, so the
                // caller receives the Service Layer message as an exception.
                throw new Exception(JournalEntryResponse.error.message.value);
            }

        }

        #region Metodos auxiliares

        /// <summary>
        /// Reads the zero-based iIndex-th Param under Params inside the first PeticionReporte
        /// element. The XML is reparsed on every call, and an index beyond the count throws because
        /// the node is null.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            //Esperar resultado
            decimal iCodParam;
            object oResultado = null;
            string sTipoDato;


            //Leer los parámetros enviados al cargue
            System.Xml.XmlDocument xmlParams = new System.Xml.XmlDocument();
            xmlParams.LoadXml(sParamXML);

            System.Xml.XmlNode xmlReporte = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode xmlParam = xmlReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            //Leer código del parámetro
            iCodParam = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);

            //Obtener tipo dato
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            //Tipificar el resultado
            if (sTipoDato == "F")
                oResultado = System.DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oResultado = xmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return oResultado;
        }



        /// <summary>
        /// Maps null and the literal text "NULL" in any letter case to an empty string, so "null"
        /// becomes "" while "Nulls" is kept as it is.
        /// </summary>
        private string ReplaceNull(string txt)
        {
            if (txt == null || (txt != null && txt.ToUpper() == ("NULL")) ) 
            {
                txt = "";
            }
            return txt;
        }

        #endregion

        /// <summary>
        /// Writes the given message as one line through the report tools created in the
        /// constructor.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder Pista = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(Pista);
        }
    }
}
