/*
 * Posts a journal entry as JSON to a Service Layer endpoint and records the outcome in the request
 * state. Inicializar stores the parameter XML and reads the draft flag from it. Ejecutar turns the
 * report's output stream into the text held in json, and SendJournalEntry posts it. These three
 * must run in that order, because each later step reads fields set by the earlier ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using SLayerClient;
using EvbeLio.CL.Modelo;

namespace EVROLIN.HG.Proceso
{
    public class IntegracionSAPB1 : BaseBD
    {

        #region Miembros
        private PeticionBD bdPeticion;
        private Int64 CodPeticion;
        private string sParamXML = string.Empty;
        /// <summary>
        /// When true, SendJournalEntry posts to JournalVouchersService_Add instead of
        /// JournalEntries.
        /// </summary>
        private bool SEND_DRAFT = false;
        private string json = string.Empty;
        #endregion

        #region Constructor
        public IntegracionSAPB1(Motor MotorBD)
            : base(MotorBD)
        {
            bdPeticion = new PeticionBD(Motor);
        }
        #endregion

        #region Public Metodos
        /// <summary>
        /// Inicializa la variables 
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        public void Inicializar(string ParamXML, Int64 pCodPeticion)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;

            // The flag is the second parameter (index 1) with every non-digit removed, compared
            // with "1": "S1" gives true, while "10" or "N" give false.
            SEND_DRAFT = Regex.Replace(this.ResultadoParametro(1).ToString(), "[^0-9]", "").Equals("1");
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }


        /// <summary>
        /// Proceso de SAP
        /// </summary>
        /// <param name="archivo"></param>
        /// <param name="codReporte"></param>
        /// <param name="path"></param>
        public void Ejecutar(MemoryStream archivo, Decimal codReporte, String path)
        {            
            string FilePath =  "";
            
            try
            {
                // Copies the stream from its current position into a file named
                // <codReporte>_yyyyMMddHHmmss under path, then reads it back as text into json.
                // finally deletes the file either way. A stream left at its end yields an empty
                // body.
                FilePath = Path.Combine(path, String.Format("{0}_{1:yyyyMMddHHmmss}", codReporte, DateTime.Now));
                using (System.IO.FileStream file = new System.IO.FileStream(FilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    archivo.CopyTo(file);
                }

                using (System.IO.StreamReader fs = new System.IO.StreamReader(FilePath))
                {
                    json = fs.ReadToEnd();
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (File.Exists(FilePath)) File.Delete(FilePath);
            }
        }

        /// <summary>
        /// Proceso asentamiento contable al servidor de SAP
        /// </summary>
        public void SendJournalEntry()
        {
            string entity = "JournalEntries";
            string companySAP = Motor.LeerConfiguracion((Int32)enumConfiguracion.ServiceLayer_CompanyDB, "");
            string userSAP = Motor.LeerConfiguracion((Int32)enumConfiguracion.ServiceLayer_UserName, "");
            string passSAP = Motor.LeerConfiguracion((Int32)enumConfiguracion.ServiceLayer_Password, "");
            string hostSAP = Motor.LeerConfiguracion((Int32)enumConfiguracion.ServiceLayer_Servidor, "");
            

            if (SEND_DRAFT) entity = "JournalVouchersService_Add";

            // An audit record with the request code and entity is written before the call.
            Motor.Auditoria.Pista("HG", "", "I", "Peticion= " + CodPeticion.ToString() + ", Inicia consumo Service Layer, entity [" + entity + "]");
            var connection = new SLConnection(companySAP, userSAP, passSAP, hostSAP);
            string sResultadoJournalEntry = connection.Request(entity, json, System.Net.Http.HttpMethod.Post);

            // Any response text containing "error" counts as a failure; it is parsed as a
            // Response, and its message becomes the Error state text.
            if (sResultadoJournalEntry.Contains("error"))
            {
                Response rs = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(sResultadoJournalEntry);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, rs.error.message.value);
            }
            else bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Reporte enviado correctamente a SAP");
        }
        #endregion


        #region Privado Metodos

        /// <summary>
        /// Same lookup as the static HerramientasReportes.ResultadoParametro, but when a ParamXML
        /// element exists, its text is first reparsed as the document, unwrapping a nested request.
        /// </summary>
        private object ResultadoParametro(int iIndex) 
        {
            // iIndex: Orden de aparición del parámetro en el PamarXML

            decimal Cod;
            object oValor;
            string TipoDato;


            XmlDocument xmldoc = new XmlDocument();            
            xmldoc.LoadXml(sParamXML);

            #region Gestor

            if (xmldoc.GetElementsByTagName("ParamXML")[0] != null)
            {
                xmldoc.LoadXml(xmldoc.GetElementsByTagName("ParamXML")[0].InnerText);
            }

            #endregion

            XmlNode PeticionR = xmldoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Param = PeticionR.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            Cod = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            TipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString(); ;
            if (TipoDato == "F")
                oValor = System.DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = Param.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;

        }

        #endregion
    }
}
