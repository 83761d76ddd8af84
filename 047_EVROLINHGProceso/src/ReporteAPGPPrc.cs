/*
 * Sends a report to an FTP server as a PGP file, once per pair of report and request. Enviar
 * refuses a pair already recorded as sent and writes the stream to a timestamped file under path.
 * It encrypts that file into the configured output name, signing it when FIRMAR is S, with key
 * files from the same folder. It then uploads the bytes through EnviarAFTP and records the pair.
 * The finally block deletes both working files whether the send succeeds or fails.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using System.IO;
using System.IO.Compression;
using System.Timers;
using EVROLIN.HG.Comun;
using System.Net;
using System.Net.Http;

namespace EVROLIN.HG.Proceso
{
    public class ReporteAPGPPrc : BasePrc
    {
        public ReporteAPGPPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // Fuerza el protocolo TLS 1.2
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Returns an empty string on success. It returns an error text only when the upload worked
        /// but recording the pair failed; every earlier failure is thrown.
        /// </summary>
        public string Enviar(MemoryStream archivo, decimal codReporte, decimal codPeticion, string path)
        {
            string rutaArchivo = "";
            string rutaArchivoEncriptado = "";
            try
            {
                using (var bd = new ConfiguracionFTPBD(Motor))
                {
                    bool existe = bd.ExisteReporteEnviado(codReporte, codPeticion);
                    if (existe) throw new ApplicationException("Ya se envio una petición similar al servidor FTP");

                    ConfiguracionFTP_M configuracionFTP = bd.ObtenerConfiguracionFTP(codReporte);
                    ConfiguracionEncriptacion_MH configuracionEncript = bd.ObtenerConfiguracionEncriptacion(codReporte);

                    // Crea el archivo que se va a enviar
                    rutaArchivo = Path.Combine(path, string.Format("{0}_{1:yyyyMMddHHmmss}", codReporte, DateTime.Now));

                    using (var fileToTransmit = new FileStream(rutaArchivo, FileMode.Create, FileAccess.Write))
                    {
                        // Copying starts at the stream's current position, so a MemoryStream
                        // already read to its end produces an empty file.
                        archivo.CopyTo(fileToTransmit);
                    }

                    // These checks run after the plain file exists; if they throw, the finally
                    // block still removes it.
                    if (string.IsNullOrWhiteSpace(configuracionFTP.ArchivoSalida)) throw new ApplicationException("No se ha configurado el archivo de salida");
                    if (string.IsNullOrWhiteSpace(configuracionEncript.ARCHIVOLLAVEPUBLICA)) throw new ApplicationException("No se ha configurado el archivo de llave pública");

                    rutaArchivoEncriptado = Path.Combine(path, configuracionFTP.ArchivoSalida);

                    string pPath = Path.Combine(path, configuracionEncript.ARCHIVOLLAVEPUBLICA);

                    if (configuracionEncript.FIRMAR == "S")
                    {
                        if (string.IsNullOrWhiteSpace(configuracionEncript.ARCHIVOLLAVEPRIVADA)) throw new ApplicationException("No se ha configurado el archivo de llave privada");
                        if (string.IsNullOrWhiteSpace(configuracionEncript.CLAVE)) throw new ApplicationException("No se ha configurado la clave para firmar");

                        string sPath = Path.Combine(path, configuracionEncript.ARCHIVOLLAVEPRIVADA);
                        string passphrase = configuracionEncript.CLAVE;

                        // Signing also needs the private key file and its passphrase; all key file
                        // names are relative to path.
                        PGPEncrypt.EncryptAndSign(rutaArchivo, rutaArchivoEncriptado, pPath, sPath, passphrase, true);
                    }
                    else
                    {
                        PGPEncrypt.EncryptFile(rutaArchivo, rutaArchivoEncriptado, pPath, true, true);
                    }

                    byte[] encriptado = File.ReadAllBytes(rutaArchivoEncriptado);

                    // Se envia el resultado al ftp
                    EnviarAFTP(configuracionFTP, encriptado);

                    // Guarda en la tabla HUMANO.REPORTEENVIADO los reportes enviados al FTP
                    try { bd.InsertarReporteEnviado(codReporte, codPeticion); }
                    catch (Exception e) { return "Error insertando reporte enviado: " + e.Message; }
                }
                return "";
            }
            catch
            {
                throw;
            }
            finally
            {
                // rutaArchivoEncriptado is still empty when a failure comes before it is set, and
                // File.Exists returns false for an empty string.
                if (File.Exists(rutaArchivo)) File.Delete(rutaArchivo);
                if (File.Exists(rutaArchivoEncriptado)) File.Delete(rutaArchivoEncriptado);
            }
        }

        private void EnviarAFTP(ConfiguracionFTP_M configuracionFTP, byte[] content)
        {
            string ip = configuracionFTP.ConfiguracionFTP.FTPSERVIDORIP;
            string user = configuracionFTP.ConfiguracionFTP.FTPUSUARIO;
            string password = configuracionFTP.ConfiguracionFTP.FTPCLAVEUSUARIO;
            string archivo = configuracionFTP.ArchivoSalida;
            string dir = configuracionFTP.ConfiguracionFTP.FTPRUTA;
            try
            {

                // The upload is passive and binary on a fresh connection, since KeepAlive is
                // false. Any failure becomes a plain Exception prefixed with "Error enviando a
                // FTP" that keeps only the original message.
                var request = (FtpWebRequest)WebRequest.Create("ftp://" + ip + "/" + Path.Combine(dir, archivo));

                request.Credentials = new NetworkCredential(user, password);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.UsePassive = true;
                request.UseBinary = true;
                request.KeepAlive = false;
                request.ContentLength = content.Length;

                Stream reqStream = request.GetRequestStream();
                reqStream.Write(content, 0, content.Length);
                reqStream.Close();

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                var message = response.StatusDescription;
                response.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error enviando a FTP: " + ex.Message);
            }
        }

    }
}
