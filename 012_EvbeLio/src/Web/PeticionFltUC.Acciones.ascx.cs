/*
 * Serves the action buttons of a request grid and builds and queues integration work from request
 * data. The refresh handler asks the integration service for a Dataico batch's status and result,
 * stores both JSON replies in the request's payroll record and moves the request to a new state.
 * The publish handler hands a request to PeticionPrc and marks its row. Two helpers queue
 * process-state records, one for an accounting interface and one for contributions.
 * ProcesarEgresoGiro turns semicolon-separated text into a TNS egress/payment model and posts it,
 * and CrearStreamReader builds input in the shape it reads. All paths share Motor for
 * configuration, audit trail and database access.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun.Entidades;
using EVROLIN.HG.Proceso;
using EvbeLio.AH.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.LP.Prc;
using EvbeLio.Rpt.Proceso;
using EvbeLio.SO.Proceso;
using EvbeLio.TR.BD;
using EvbeLio.TR.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace EvbeLio.Web
{
    public partial class PeticionFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        private string sReporteIntegracion = string.Empty;
		
		private string sReportesIntegracionFinancianet = string.Empty;
		
		private string sReportesIntegracionDynamics = string.Empty;
		
		  private bool bHabilitaBotonEnviar = false;
		
		  private bool bHabilitaBotonActualizar = false;
		
		  private bool bHabilitaBotonPublicar = false;
		
		  private string sVinculacion = "";

        // ============================================================
        // PROCESO: EGRESO Y GIRO (DEFINITIVA)
        // ============================================================

        private async Task<string> ProcesarEgresoGiro(StreamReader Contenido, string sPeticion, PeticionBD bdPeticion, string numeroDefinitiva, bool Egreso)
        {
            // Every failure returns an empty string to the caller, the same value returned when
            // the text has too few lines, so callers cannot tell the two cases apart by the
            // result.
            try
            {
                // ------------------------------------------------------------
                // INFORMACÓN BOTÓN ENVIAR (EGRESO/GIRO DEFINITIVA)
                // ------------------------------------------------------------

                Motor.Auditoria.Pista("HG", "IntegracionTNS-EgresoGiro", "I", "Peticion=" + sPeticion + ", Inicia procesamiento con Definitiva=" + numeroDefinitiva);

                // ------------------------------------------------------------
                // 1. ARMAR EL OBJETO PARA TNS (EGRESO/GIRO)
                // ------------------------------------------------------------

                EgresoGiroTNS_MHG modelEgreso = new EgresoGiroTNS_MHG();
                List<string> lineas = new List<string>();

                // Blank and whitespace-only lines are dropped here, so list indexes count only
                // non-empty lines and a blank line in the input does not shift the header
                // position.
                while (!Contenido.EndOfStream)
                {
                    string linea = Contenido.ReadLine();
                    if (!string.IsNullOrWhiteSpace(linea))
                        lineas.Add(linea);
                }

                // Validar que realmente existan datos
                if (lineas.Count < 2)
                {
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-EgresoGiro", "E", "Peticion=" + sPeticion + ", Archivo sin información suficiente");
                    // At least two non-blank lines are required because index 1 is read as the
                    // header; a single line stops here after an error audit entry.
                    return string.Empty;
                }

                // Línea 2 corresponde a la cabecera del Egreso y Giro
                string segundaLinea = lineas[1];
                // Fields keep their position even when empty, since Split keeps empty entries;
                // "a;;c" gives three fields with an empty middle one.
                string[] camposCabecera = segundaLinea.Split(';');

                // The header block runs only when the line has at least seven fields; otherwise
                // the model keeps its defaults and only the discounts are filled.
                if (camposCabecera.Length > 6)
                {
                    // Prefijo
                    modelEgreso.codPrefijo = Motor.LeerConfiguracion(9427, "ED");

                    // Número provisional
                    modelEgreso.numero = "000001";

                    // Fecha y Periodo a partir del campo 0 = AÑO/MES/QUINCENA
                    string codNomina = camposCabecera[0];
                    // Field 0 must start with a yyyyMM value; for "202403xx" the period becomes
                    // "03" and the date is built as 20240328, giving "28/03/2024". Day 28 exists
                    // in every month, so ParseExact does not fail on the day for a valid year and
                    // month.
                    if (!string.IsNullOrWhiteSpace(codNomina) && codNomina.Length >= 6)
                    {
                        string periodoCompleto = codNomina.Substring(0, 6);
                        modelEgreso.periodo = periodoCompleto.Substring(4, 2);
                        string fechaFormateada = DateTime.ParseExact(periodoCompleto + "28", "yyyyMMdd", null).ToString("dd/MM/yyyy");
                        modelEgreso.fecha = fechaFormateada;    
                    }
                    // Tercero (beneficiario principal)
                    modelEgreso.codTercero = camposCabecera[6];

                    // Datos adicionales para la definitiva
                    modelEgreso.definitiva = numeroDefinitiva;
                    // The voucher code is read from configuration only for an egress; a payment
                    // (giro) sends an empty voucher code.
                    modelEgreso.numComprobante = Egreso
                        ? Motor.LeerConfiguracion(9443, "CCEDNOMINA")
                        : "";

                    modelEgreso.tipoPago = "2";
                    // Header field 3 goes to the bank code and field 7 to the observation,
                    // alongside field 6 taken above as the main third party.
                    modelEgreso.codBanco = camposCabecera[3];
                    modelEgreso.observacion = camposCabecera[7];
                }

                // Líneas de descuentos (desde la línea 1 en adelante)
                for (int i = 1; i < lineas.Count; i++)
                {
                    // The loop starts at index 1, so the line at index 0 is skipped and the line
                    // read as the header above is also turned into a discount. Missing fields give
                    // an empty code or a zero value, while a non-numeric field 5 makes
                    // decimal.Parse throw, which ends the method through the catch.
                    string[] campos = lineas[i].Split(';');
                    //              numero    cod tercero    numero      añomes cod conc.  valor     nrocta                    denter      rsoc       numcte     dv     barr      esprn  esreg  pais tip  codf.especiales
                    //              0         1              2           3      4          5         6,                        7           8          9          10     11        12     13     14   15   16  
                    EvbeLio.HG.Modelo.DescuentoEgreso descuento = new EvbeLio.HG.Modelo.DescuentoEgreso
                    {
                        codConcepto = campos.Length > 4 ? campos[4] : "",
                        codTercero = campos.Length > 1 ? campos[1] : "",
                        valor = campos.Length > 5 ? decimal.Parse(campos[5]) : 0,
                        baseRet = 0,
                        porcRet = 0,
                        porcIva = 0
                    };
                    modelEgreso.descuentos.Add(descuento);
                }

                // The audit entry records how many discount lines were added, which equals the
                // non-blank line count minus one.
                Motor.Auditoria.Pista("HG", "IntegracionTNS-EgresoGiro", "P", string.Format("Peticion={0}, Descuentos procesados: {1}", sPeticion, modelEgreso.descuentos.Count));

                // ------------------------------------------------------------
                // 2. ENVIAR A TNS (EGRESO/GIRO)
                // ------------------------------------------------------------
                using (EVROLIN.HG.Proceso.IntegracionServiciosPrc prcIntegracionTNS = new EVROLIN.HG.Proceso.IntegracionServiciosPrc(Motor))
                {
                    // The TNS reply is returned unchanged as the created egress number, with no
                    // parsing or check of its content.
                    string respuesta = await prcIntegracionTNS.PostTNS<EgresoGiroTNS_MHG>(modelEgreso, HG.Modelo.EnumTNS.Parametro, "v2/Recibo/CrearEgresoGiro");

                    string numeroEgreso = respuesta;
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-EgresoGiro", "P", "Peticion=" + sPeticion + ", Egreso/Giro creado: " + numeroEgreso);

                    return numeroEgreso;
                }
            }
            catch (Exception ex)
            {
                Motor.Auditoria.Pista("HG", "IntegracionTNS-EgresoGiro", "E", "Peticion=" + sPeticion + ", Error: " + ex.Message);
                // Besides the audit entry, the message is shown in the page's message label, so
                // this method touches the UI even though it only returns a string.
                lblMensajes.Text = "Error en Egreso/Giro: " + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// crea un StreamReader a partir de una cantidad de lineas
        /// </summary>
        /// <param name="lineas"></param>
        /// <returns></returns>
        internal static StreamReader CrearStreamReader(IEnumerable<string> lineas, string encabezado)
        {
            // The header becomes the first line and the data lines follow, which puts the first
            // data line at index 1, the position ProcesarEgresoGiro reads as its header. A
            // whitespace-only header would be dropped by that method's blank-line filter, which
            // shifts every data line up one index.
            var all_text = encabezado + Environment.NewLine + string.Join(Environment.NewLine, lineas);
            var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(all_text));
            // The returned reader wraps the in-memory stream, so disposing the reader releases the
            // stream as well.
            return new StreamReader(memoryStream);
         }    





        #region IUserControlFiltro Members

        /// <summary>
        /// Configuración automática de la navegación.
        /// </summary>
        public override void Configuracion()
        {
            // <<Crear_ConfigurarNavegacion>>
            base.NoImplementaNavegacion();
            // <<Crear_ConfigurarNavegacion>>
        }

        /// <summary>
        /// These overrides have empty bodies, so delete, export and download requests from the base
        /// filter do nothing for this control.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        public override void Exportar()
        {
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
        
        protected async void btnActualizar_Click(object sender, EventArgs e)
        {

            // The button sits two parents below its grid row, and cell 2 of that row holds the
            // request code that keys every lookup below.
            string sPeticion = ((DataGridItem)((Button)sender).Parent.Parent).Cells[2].Text;

            using (NominaElectronicaBD tablaNE = new NominaElectronicaBD(Motor))
            {
                decimal codPeticion = Convert.ToDecimal(sPeticion);
                tablaNE.Seleccionar(codPeticion);

                // Only the first row of the payroll selection is used, so the request must already
                // have a payroll record.
                var drNE = tablaNE.dsNominaElectronica.Tables[0].Rows[0];

                decimal codNominaElectronica = (decimal)drNE["codNominaElectronica"];
                string jsonPeticion = drNE["jsonPeticion"].ToString();
                string proveedor = drNE["proveedor"].ToString();
                string idjob = drNE["idjob"].ToString();
                string urlServicio = drNE["urlServicio"].ToString();
                string estadoPeticion = drNE["estadoPeticion"].ToString();

                // The stored request JSON must be a flat object of string values, since it is read
                // into and written back from a string dictionary.
                var diccionario = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonPeticion);

                using (EVROLIN.HG.Proceso.IntegracionServiciosPrc prcIntegracionServiciosPrc = new EVROLIN.HG.Proceso.IntegracionServiciosPrc(Motor))
                using (PeticionBD bdPeticion = new PeticionBD(Motor))
                {
                    // The state starts as Error and only becomes Terminado once the result is
                    // fetched, so a batch still in progress is recorded with the Error state and
                    // its progress shown in the message.
                    string estado = "Error";
                    enumPeticionEstado estadoPeticionActual = enumPeticionEstado.Error;
                    try
                    {
                        string UrlProgreso = "/api/NominaElectronica/Dataico_BatchStatus";
                        string UrlResult = "/api/NominaElectronica/Dataico_BatchResult";


                        // The status call sends the stored job id, and the reply must carry
                        // "status" and "progress" fields; a missing field or a non-integer
                        // progress throws and goes to the catch.
                        JObject respuestaDataico = (JObject)await prcIntegracionServiciosPrc.DataicoPost(UrlProgreso, idjob);

                        estado = respuestaDataico.GetValue("status").ToString();
                        int progreso = (int)respuestaDataico.GetValue("progress");

                        var jsonRecibido = JsonConvert.SerializeObject(respuestaDataico);

                        // Each refresh replaces the previous status JSON under the same key, so
                        // the record keeps only the latest reply.
                        if (diccionario.Any(x => x.Key == "JsonStatus"))
                        {
                            diccionario["JsonStatus"] = jsonRecibido;
                        }
                        else
                        {
                            diccionario.Add("JsonStatus", jsonRecibido);
                        }

                        // The status compare ignores case, so "DONE" and "Done" also trigger the
                        // result fetch.
                        if (estado.ToLower() == "done")
                        {
                            JObject respuestaDataicoResult = (JObject)await prcIntegracionServiciosPrc.DataicoPost(UrlResult, idjob);

                            var jsonRecibidoResult = JsonConvert.SerializeObject(respuestaDataicoResult);
                            if (diccionario.Any(x => x.Key == "JsonResultado"))
                            {
                                diccionario["JsonResultado"] = jsonRecibidoResult;
                            }
                            else
                            {
                                diccionario.Add("JsonResultado", jsonRecibidoResult);
                            }
                            estadoPeticionActual = enumPeticionEstado.Terminado;

                        }

                        // For a reply with progress 40 and status "processing", the state message
                        // reads "Progreso: 40% (processing)".
                        bdPeticion.CambiarEstado(Convert.ToInt64(sPeticion), estadoPeticionActual, $"Progreso: {progreso}% ({estado})");

                        RedireccionDesdeCRUD(null, "Se actualizó el estado correctamente.", "S", null);
                    }
                    catch (Exception ex)
                    {

                        var msgError = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "HG", "PeticionFltUC");
                        // The error text goes to the result key only when the status already read
                        // "done", which means the failure came at or after the result step;
                        // otherwise it replaces the status JSON.
                        if (estado.ToLower() == "done")
                        {
                            if (diccionario.Any(x => x.Key == "JsonResultado"))
                            {
                                diccionario["JsonResultado"] = msgError;
                            }
                            else
                            {
                                diccionario.Add("JsonResultado", msgError);
                            }
                        }
                        else
                        {
                            if (diccionario.Any(x => x.Key == "JsonStatus"))
                            {
                                diccionario["JsonStatus"] = msgError;
                            }
                            else
                            {
                                diccionario.Add("JsonStatus", msgError);
                            }
                        }

                        // The state set here is Error unless the failure happened after Terminado
                        // was assigned, as when the state change or redirect itself throws.
                        bdPeticion.CambiarEstado(Convert.ToInt64(sPeticion), estadoPeticionActual, $"Se produjo un error al actualizar el progreso.");
                        RedireccionDesdeCRUD(null, "Se produjo un error al actualizar el estado.", "S", null);
                    }
                    finally
                    {
                        // The dictionary is written back on success and on error alike, while
                        // provider, job id, URL and request state go back with the values read at
                        // the start.
                        jsonPeticion = JsonConvert.SerializeObject(diccionario);
                        tablaNE.Actualizar(
                        codNominaElectronica,
                        codPeticion,
                        jsonPeticion,
                        proveedor,
                        idjob,
                        urlServicio,
                        estadoPeticion);
                    }
                }
            }

        }

        public string InsertarProcesoInterfazContable(string codPeticion, string codReporte, string parametros)
        {
            // The parameters are expected in the form "NAME(v1,v2,v3,v4,v5,v6,v7)". Splitting on
            // '(' and trimming ')' leaves "v1,...,v7", and at least seven comma-separated values
            // are needed or the indexing below throws.
            string[] LineasParametros = parametros.Split(new char[] { '(' });
            string LineaParametros = LineasParametros[1];
            LineaParametros = LineaParametros.Trim(new char[] { ')' });
            LineasParametros = LineaParametros.Split(new char[] { ',' });

            // Parameter codes 1, 6 and 7 are typed C and codes 2 to 5 are typed N. Values are
            // copied as text, including any spaces left around the commas.
            string valoresXML = "<Param><Cod>1</Cod><Valor>" + LineasParametros[0] + "</Valor><TipoDato>C</TipoDato></Param>";
            valoresXML += "<Param><Cod>2</Cod><Valor>" + LineasParametros[1] + "</Valor><TipoDato>N</TipoDato></Param>";
            valoresXML += "<Param><Cod>3</Cod><Valor>" + LineasParametros[2] + "</Valor><TipoDato>N</TipoDato></Param>";
            valoresXML += "<Param><Cod>4</Cod><Valor>" + LineasParametros[3] + "</Valor><TipoDato>N</TipoDato></Param>";
            valoresXML += "<Param><Cod>5</Cod><Valor>" + LineasParametros[4] + "</Valor><TipoDato>N</TipoDato></Param>";
            valoresXML += "<Param><Cod>6</Cod><Valor>" + LineasParametros[5] + "</Valor><TipoDato>C</TipoDato></Param>";
            valoresXML += "<Param><Cod>7</Cod><Valor>" + LineasParametros[6] + "</Valor><TipoDato>C</TipoDato></Param>";

            // The report request is nested as CDATA inside the outer request XML, so the inner
            // document travels as text inside the ParamXML element.
            string RetorneXML = @"<?xml version=""1.0"" encoding=""utf-16""?>
                            <ParamPeticion xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""><CodPeticion>" + codPeticion + @"</CodPeticion><CterEspeciales>false</CterEspeciales>
                            <ArchivoBase>false</ArchivoBase>
                            <ParamXML><![CDATA[<?xml version='1.0' encoding='ISO-8859-1' ?>
                            <PeticionReporte><CodReporte>" + codReporte + @"</CodReporte><Formato></Formato>
                            <Params>" + valoresXML + @"</Params>
                            </PeticionReporte>]]>
                            </ParamXML>
                            <Modulo> CL </Modulo>
                            <Tipo>InterfazContableCONTAR</Tipo>
                            </ParamPeticion>";

            using (EVROLIN.HG.BD.ProcesoEstadoBD ProcesoEstadoBD = new EVROLIN.HG.BD.ProcesoEstadoBD(Motor))
            {
                // The process description shows the fourth and fifth values, and the new
                // process-state code is returned as a string.
                string codProcesoEstado = ProcesoEstadoBD.Insertar("Mensaje Proceso Transaccional de Integración = I, Interfaz Contable (" + LineasParametros[3] + " - " + LineasParametros[4] + ")", "INTCT",
                    RetorneXML).ToString();
                return codProcesoEstado;

            }
        }

        private string InsertarIntegradoAportes(string codPeticion, string codReporte, string parametros)
        {
            PeticionBD PeticionBD = new PeticionBD(Motor);

            //Se busca si ya se guardó la solicitud en la tabla Proceso_TH
            string strSql = "SELECT * FROM Proceso_TH WHERE PARAMXML LIKE @patron";
            // The closing tag is part of the LIKE pattern, so request 12 matches
            // "<CodPeticion>12</CodPeticion>" but not request 120.
            var drProceso = PeticionBD._contexto.Proceso_MH.SqlQuery(strSql, new SqlParameter("@patron", "%<CodPeticion>" + codPeticion + "</CodPeticion>%")).FirstOrDefault();

            //Si no se encontró se crea la solicitud para pasar a otro proceso
            if (drProceso == null)
            {
                using (EVROLIN.HG.BD.PeticionBD PeticionBD1 = new EVROLIN.HG.BD.PeticionBD(Motor))
                {
                    // The queued entry reuses the request's own stored parameter XML, unlike the
                    // accounting interface helper, which builds new XML.
                    string paramXML = PeticionBD1.ParamXML(long.Parse(codPeticion));

                    //Se crea una nueva solicitud para procesar los datos en un nuevo proceso
                    using (EVROLIN.HG.BD.ProcesoEstadoBD ProcesoEstadoBD = new EVROLIN.HG.BD.ProcesoEstadoBD(Motor))
                    {
                        string codProcesoEstado = ProcesoEstadoBD.Insertar("Mensaje Proceso Transaccional de Integración = I, Integrado Aportes (" + parametros + ")", "INTCT",
                        paramXML).ToString();
                        return codProcesoEstado;
                    }
                }
            }
            // An empty string means a process for this request was already present and nothing was
            // inserted.
            return "";
        }
        #endregion

        protected void btnPublicar_Click(object sender, EventArgs e)
        {
            PeticionPrc peticionPrc = new PeticionPrc(Motor);

            // Cell 2 must hold the request code and cell 7 the report code as plain numbers, or
            // parsing throws before anything is published.
            long codPeticion = long.Parse(((DataGridItem)((Button)sender).Parent.Parent).Cells[2].Text);
            object codReporte = Convert.ToInt32(((DataGridItem)((Button)sender).Parent.Parent).Cells[7].Text);



            peticionPrc.InsertarPeticionEL(codPeticion, codReporte);

            //Se actualiza la descripción y se inhabilita el boton si se realizó la publicación
            ((DataGridItem)((Button)sender).Parent.Parent).Cells[6].Text = ((DataGridItem)((Button)sender).Parent.Parent).Cells[6].Text + " (Publicado)";
            ((Button)sender).Visible = false;
        }




        public PeticionFltUC()
        {
        }
    }
}
