using EVROLIN.HG.BD;
using System;

namespace EvbeLio.PE.Negocio
{
    /// <summary>
    /// Holds the database connection shared by the business services. The constructor never throws:
    /// on failure Motor stays null and Error holds the reason, so callers must check Error before
    /// using Motor.
    /// </summary>
    public class Contexto
    {
        /// <summary>
        /// Apoderado Conexión a la BD.
        /// </summary>
        public Motor Motor { get; set; }

        /// <summary>
        /// Apoderado con la Certificado del Motor.
        /// </summary>
        public Certificado Certificado { get; set; }

        /// <summary>
        /// Mensaje de error de la conexión.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Instancia del contexto para conectarse a la BD.
        /// </summary>
        /// <param name="sUsuarioBD"></param>
        /// <param name="sClaveBD"></param>
        /// <param name="sCadenaConexion"></param>
        /// <param name="iProveedorBD"></param>
        /// <param name="iTipoBD"></param>
        /// <param name="sEnt"></param>
        /// <param name="sHost"></param>
        /// <param name="sSeguridadIntegrada"></param>
        /// <param name="sIpAddress"></param>
        /// <param name="sIpClient"></param>
        /// <param name="usuario"></param>
        public Contexto(string sUsuarioBD, string sClaveBD, string sCadenaConexion, int iProveedorBD, int iTipoBD, string sEnt,
            string sHost, string sSeguridadIntegrada, string sIpAddress, string sIpClient, string usuario)
        {
            // Catches failures from both Certificado and Motor. If Motor fails, Certificado may be
            // set while Motor is still null.
            try
            {
                // The integer casts to the enums do not validate. An out-of-range number yields an
                // undefined enum value instead of an exception.
                Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEnt, sHost, sSeguridadIntegrada, sIpAddress, sIpClient, 1)
                {
                    Usuario = usuario
                };
                Motor = new Motor(Certificado);
                // Reached only after Motor is built, so Error is reset here only on success.
                Error = "";
            }
            catch (Exception ex)
            {
                // Only the message is kept. The exception type and stack trace are lost.
                Error = "Error en la conexion: " + ex.Message;
            }
        }
    }
}
