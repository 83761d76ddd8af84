using System;
using System.Text;
using System.Web.UI;
using System.IO;
using System.Security.Cryptography;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Realiza envio de Archivos
    /// </summary>
    public class EnvioArchivo
    {
        // Atributos
        private Page uiPage;
        private PeticionBD bdPeticion;
        private enumMetodoEnvio eMetodoEnvio;

        /// <summary>
        /// Constructor por Pagina y Peticion
        /// </summary>
        /// <param name="objPage">Pagina Web</param>
        /// <param name="objPeticion">Objeto Peticion</param>
        public EnvioArchivo(Page objPage, PeticionBD objPeticion)
        {
            uiPage = objPage;
            bdPeticion = objPeticion;
            eMetodoEnvio = enumMetodoEnvio.ResponseTransmitFile;
        }
        /// <summary>
        /// Propiedad Metodo de Envio
        /// </summary>
        public enumMetodoEnvio MetodoEnvio
        {
            set
            {
                eMetodoEnvio = value;
            }
        }
        /// <summary>
        /// Envia Archivo
        /// </summary>
        /// <param name="CodPeticion">Codigo de Peticion</param>
        /// <param name="Peticion">Nombre de Peticion</param>
        /// <param name="Formato">Formato</param>
        public void Envio(long CodPeticion, string Peticion, string Formato, string TipoArchivo)
        {
            byte[] bytesAleatorios = new byte[4];
            using (RandomNumberGenerator rnd = RandomNumberGenerator.Create())
            {
                rnd.GetBytes(bytesAleatorios);
            }
            string PathReportes = UtilHGWeb.LeerConfiguracion("PathReportes");            
            // Clearing the sign bit keeps the name a non-negative number between 0 and 2147483647;
            // for example, -5 becomes 2147483643.
            string sNuevoReporte = (BitConverter.ToInt32(bytesAleatorios, 0) & int.MaxValue).ToString();
            // PathReportes must be a virtual path, because the same string is passed to MapPath,
            // Server.Transfer and Redirect.
            string NombreArchivoTotal = PathReportes + sNuevoReporte + "." + Formato;
            //
            CrearArchivo(bdPeticion, NombreArchivoTotal, CodPeticion, TipoArchivo);
            EnviarArchivo(NombreArchivoTotal, Peticion, Formato);
        }
        /// <summary>
        /// Crear archivo fisico
        /// </summary>
        /// <param name="bdPeticion">Objeto Peticion</param>
        /// <param name="NombreArchivoTotal">Nombre total del archivo</param>
        /// <param name="CodPeticion">Codigo de peticion</param>
        /// <param name="TipoArchivo">Tipo de archivo</param>
        public void CrearArchivo(PeticionBD bdPeticion, string NombreArchivoTotal, long CodPeticion, string TipoArchivo)
        {            
            using (Stream streamArchivo = File.Create(uiPage.Server.MapPath(NombreArchivoTotal)))
            {
                // TipoArchivo must not be null; an empty string reads the stored file as is, and
                // any other value requests that format.
                if (TipoArchivo.Equals(string.Empty))
                    bdPeticion.LeerArchivo(streamArchivo, CodPeticion);
                else
                    bdPeticion.LeerArchivoFormato(streamArchivo, CodPeticion, TipoArchivo);
                streamArchivo.Close();
            }
        }
        /// <summary>
        /// Envia al cliente el archivo
        /// </summary>
        /// <param name="NombreArchivoTotal">Nombre Total del archivo</param>
        /// <param name="Peticion">Nombre de peticion</param>
        /// <param name="Formato">Extensión</param>
        public void EnviarArchivo(string NombreArchivoTotal, string Peticion, string Formato)
        {   
            //Transferir al server
            if (eMetodoEnvio == enumMetodoEnvio.ServerTransfer)
                uiPage.Server.Transfer(NombreArchivoTotal);
            else            
                Respuesta(NombreArchivoTotal, Peticion + "." + Formato);            
        }

        /// <summary>
        /// ArchivoLocal is the path that is served, and NombreArchivo is the name the browser saves
        /// it as.
        /// </summary>
        public void EnviarArchivo(string NombreArchivo, string ArchivoLocal)
        {
            if (eMetodoEnvio == enumMetodoEnvio.ServerTransfer)
                uiPage.Server.Transfer(ArchivoLocal);
            else
                Respuesta(ArchivoLocal, NombreArchivo);
        }
        /// <summary>
        /// Envia archivo al cliente
        /// </summary>
        /// <param name="NombreArchivoTotal">Nombre total del archivo</param>
        /// <param name="NombreArchivoExportado">Nombre de archivo exportado</param>
        private void Respuesta(string NombreArchivoTotal, string NombreArchivoExportado)
        {
            //Limpiar response, 
            uiPage.Response.Clear();
            //Tipo de respuesta
            uiPage.Response.ContentType = "application/octet-stream";
            //Paso nombre de archivo a exportar
            uiPage.Response.AddHeader("Content-Disposition", "attachment;filename=" + NombreArchivoExportado);
            //Archivos le baja el buffer
            uiPage.Response.Buffer = false;  //soporte de archivos grandes
            uiPage.Response.BufferOutput = false;
            //
            switch (eMetodoEnvio)
            {
                case enumMetodoEnvio.ResponseRedirect:
                    // Passing true ends the response here, so the Flush and End below do not run
                    // in this case.
                    uiPage.Response.Redirect(NombreArchivoTotal, true);
                    break;
                case enumMetodoEnvio.ResponseWriteFile:
                    uiPage.Response.WriteFile(NombreArchivoTotal, false);
                    break;
                default:
                    uiPage.Response.WriteFile(NombreArchivoTotal, false);
                    break;
            }
            //"grabar"
            uiPage.Response.Flush();
            //terminar
            uiPage.Response.End();
        }
    }
}
