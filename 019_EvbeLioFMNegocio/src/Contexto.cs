/*
 * Builds a Certificado from the connection settings and the user, then a Motor over it; a failure
 * does not throw but is recorded in Error.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.FM.Negocio
{
    public class Contexto
    {
        public Motor Motor { get; set; }
        public Certificado Certificado { get; set; }

        public string Error { get; set; }
        public Contexto(string sUsuarioBD, string sClaveBD, string sCadenaConexion, int iProveedorBD, int iTipoBD, string sEnt, string sHost, string sSeguridadIntegrada,
            string sIpAddress, string sIpClient, string usuario)
        {
            try
            {
                Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEnt, sHost, sSeguridadIntegrada, sIpAddress, sIpClient, 1);
                Certificado.Usuario = usuario;
                Motor = new Motor(Certificado);

                // An empty Error means both objects were built, so callers should check it before
                // using Motor.
                Error = "";
            }
            catch (Exception e)
            {
                // After a failure, Motor stays null, and Certificado does too if its own
                // constructor threw.
                Error = "Error en la conexion: " + e.Message;
            }
        }
    }
}
