/*
 * Turns a semicolon-separated accounting file into a TNS voucher, posts it through
 * IntegracionServiciosPrc and returns the failure messages from the reply. BuildPresuXml wraps a
 * header line and group lines in a reader, so the voucher method can consume them the same way it
 * consumes a file. Integracion_TNS_Comprobantes reads the non-blank lines and takes master data
 * from the second one. It turns every line from the second onward into an item, then sends the
 * voucher and collects the item responses that were rejected. Progress and errors are written to
 * Motor.Auditoria under one trail name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun.Entidades;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Web
{
    public partial class PeticionFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        /// <summary>
        /// Arma el contenido de un documento TNS para los Procesar*: la línea de encabezado del archivo y las líneas del grupo,
        /// en un lector nuevo (ellos saltan la primera línea y toman la cabecera de la segunda).
        /// </summary>
        private System.IO.StreamReader BuildPresuXml(IEnumerable<string> Lineas, string Encabezado)
        {
            // The text is encoded as UTF-8 and the reader wraps the memory stream. An empty Lineas
            // leaves only the header, which Integracion_TNS_Comprobantes rejects as having fewer
            // than two lines.
            return new System.IO.StreamReader(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(
                Encabezado + Environment.NewLine + string.Join(Environment.NewLine, Lineas))));
        }

        /// <summary>
        /// Returns the rejected item responses joined together. It returns an empty string when
        /// nothing was rejected, when there are too few lines or no items, or after any exception.
        /// bdPeticion is not read here.
        /// </summary>
        public async Task<string> Integracion_TNS_Comprobantes(System.IO.StreamReader Contenido, string sPeticion, EVROLIN.HG.BD.PeticionBD bdPeticion)
        {
            //---------------------------------------------------
            // Proceso para armar la integración hacia TNS 
            //---------------------------------------------------
            try
            {
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Comprobante", "I", "Peticion=" + sPeticion + ", Inicia procesamiento");

                // 1. Preparar objeto de comprobante
                ComprobanteTNS_MHG objComprobante = new ComprobanteTNS_MHG();

                // Leer archivo y convertirlo en una lista de cadenas
                List<string> lineas = new List<string>();
                string linea;
                // Blank and whitespace-only lines are dropped, so every position used below counts
                // only non-blank lines.
                while ((linea = Contenido.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(linea))
                        lineas.Add(linea);
                }

                if (lineas.Count < 2)
                {
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Comprobante", "E", "Peticion=" + sPeticion + ", Archivo sin información suficiente");
                    return string.Empty;
                }

                // Index 1 is used because the first non-blank line is a file header that is never
                // parsed.
                string headerLinea = lineas[1];
                string[] headerCols = headerLinea.Split(';');

                // Datos maestros (Fecha, Concepto, etc.)
                if (headerCols.Length > 6)
                {
                    string sFechaComp = headerCols[0];  //yyyymmdd
                    string sConceComp = headerCols.Length > 9 ? headerCols[9] : "";  //Concepto de comprobante

                    if (!string.IsNullOrWhiteSpace(sFechaComp) && sFechaComp.Length >= 6)
                    {
                        // Only the first six characters are used. Characters five and six become
                        // the period, and the date is rebuilt with day 28, so a field shaped
                        // yyyyMMdd gives period MM and date 28/MM/yyyy. An invalid month makes
                        // ParseExact throw into the catch block.
                        string aa_aaaa = sFechaComp.Substring(0, 6);
                        string mm = aa_aaaa.Substring(4, 2);
                        objComprobante.periodo = mm;

                        // 2. Formatear Fecha: Enviar el día siempre 28 y asegurar formato dd/MM/yyyy
                        string fechafinal = DateTime.ParseExact(aa_aaaa + "28", "yyyyMMdd", null).ToString("dd/MM/yyyy");
                        objComprobante.fecha = fechafinal;

                        // The voucher code is assigned only when the date field passes the check
                        // above.
                        objComprobante.codComp = headerCols[1];
                    }
                    // 3. Asignar Variables de Configuración
                    objComprobante.codPrefijo = Motor.LeerConfiguracion(9427, "ED");
                    objComprobante.numero = ""; 
                    objComprobante.codArea = Motor.LeerConfiguracion(9437, "00");
                    
                    // Asignar Observación (concepto del encabezado)
                    objComprobante.observacion = sConceComp;
                }

                // 4. Extraer ítems del comprobante (Desde la línea 2 en adelante)
                for (int i = 1; i < lineas.Count; i++)
                {
                    // The loop starts at index 1, so the master-data line is also sent as an item.
                    // When trailing columns are missing, the item falls back to an empty account
                    // and note, third party 00, value 0 and nature D. Column 7 goes through
                    // decimal.Parse with the current culture, so non-numeric text throws and
                    // aborts the whole voucher.
                    string[] cols = lineas[i].Split(';');

                    ItemComprobante item = new ItemComprobante
                    {
                        codCuenta = cols.Length > 3 ? cols[3] : "",
                        codTercero = cols.Length > 4 ? cols[4] : "00",
                        observacion = cols.Length > 5 ? cols[5] : "",

                        valorTra = cols.Length > 7 ? decimal.Parse(cols[7]) : 0,
                        valorTraniif = 0, 
                        tipocd = cols.Length > 8 ? cols[8] : "D",
                        ivaGasto = 0,   
                        tipoDocum = "",
                        nroDocum = "",
                        codCentro = "00",
                        baseRet = 0,
                        porCret = 0,
                        porcIva = 0,
                        codTipoIca = "",
                        codConcDian = ""
                    };

                    objComprobante.itemsComp.Add(item);
                }

                if (objComprobante.itemsComp.Count == 0)
                {
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Comprobante", "E", "Peticion=" + sPeticion + ", No hay movimientos contables");
                    return string.Empty;
                }

                Motor.Auditoria.Pista("HG", "IntegracionTNS-Comprobante", "P", $"Peticion={sPeticion}, Items procesados: {objComprobante.itemsComp.Count}");

                // 5. Envío a API
                using (IntegracionServiciosPrc j = new IntegracionServiciosPrc(Motor))
                {
                    string jsonRespuesta = await j.PostTNS(objComprobante, EvbeLio.HG.Modelo.EnumTNS.COMP, "v2/Comprobante/Crear");
                    string json = jsonRespuesta;
                    // The reply is a JSON string literal that holds another JSON document, which
                    // is why it is deserialized twice.
                    string strMensajes = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(json);
                    RespuestaTNSDisponibilidad oRespuestaTNS = Newtonsoft.Json.JsonConvert.DeserializeObject<RespuestaTNSDisponibilidad>(strMensajes);
                    // Only items whose success is false contribute. A null reply or a null item
                    // list yields an empty message, and the messages are joined with <br> for HTML
                    // display.
                    List<string> lm = oRespuestaTNS?.registrosItemsDocumento?.Where(x => !x.success).Select(x => x.response)?.ToList();
                    string Mensaje_Retorno = (lm != null && lm.Any()) ? string.Join("<br>", lm) : "";

                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Comprobante", "P", "Peticion=" + sPeticion + ", Mensajes: " + Mensaje_Retorno);

                    return Mensaje_Retorno;
                }
            }
            catch (Exception ex)
            {
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Comprobante", "E", "Peticion=" + sPeticion + ", Error: " + ex.Message);
                // The error is also shown on lblMensajes, but the caller still receives an empty
                // string, the same value returned when nothing was rejected.
                this.lblMensajes.Text = "Error en Comprobante: " + ex.Message;
                return string.Empty;
            }
        }

    }
}
