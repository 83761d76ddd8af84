/*
 * Builds a second Motor that connects to the GALBEDEX schema. It reads a connection key from the
 * calling Motor's configuration, looks up the stored connection record for that key, decrypts its
 * password and wraps the record's data in a Certificado. The new Motor keeps the caller's user and
 * is flagged as a GALBEDEX schema Motor. The class itself only passes its Motor to BasePrc and
 * adds nothing on disposal.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using System;
using System.Data.Common;

namespace EvbeLio.CL.Proceso
{
    public class PensionadoGALBEDEXPrc : BasePrc
    {
        public PensionadoGALBEDEXPrc(Motor motor) : base(motor)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Obtiene las configuración para la conexión del esquema de GALBEDEX
        /// </summary>
        /// <param name="motor">El objeto motor contiene la conexión al origen de los datos asociados a la clave</param>
        public static Motor ObtenerMotorGALBEDEXExterno(Motor motor)
        {
            // Any failure here, including the two ApplicationExceptions thrown below, is rethrown
            // as a new ApplicationException. Its message is "Error estableciendo la conexión: "
            // followed by the original message, and only that text is carried over.
            try
            {
                string sConexionFMExt = motor.LeerConfiguracion2("CONEXION_FMEXT", "");

                // An empty or whitespace-only CONEXION_FMEXT setting stops the method before any
                // database lookup is made.
                if (string.IsNullOrWhiteSpace(sConexionFMExt))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX");

                using (ConexionBD prcConexion = new ConexionBD(motor))
                {
                    // The same configured key selects the connection record; a null result means
                    // no record exists for that key.
                    Conexion_MH objConexion = prcConexion.SeleccionarConexion(sConexionFMExt);

                    if (objConexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX");

                    string sClaveBD = "CLAVE_BD_PLACEHOLDER";
                    string sUsuario = objConexion.USUARIOBD;
                    string sClave = objConexion.CLAVEBD;
                    // The password is stored encrypted in the connection record and is decrypted
                    // here before it goes into the certificate.
                    sClave = SeguridadBD.Desencriptar(sClave, sClaveBD);
                    string sCadenaConexion = objConexion.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to int and then cast to EnumTipoBD and
                    // EnumProveedorBD. A non-numeric value makes Convert.ToInt32 throw, and the
                    // catch below wraps that error.
                    int iTipoBD = Convert.ToInt32(objConexion.TIPOBD);
                    int iProveedorBD = Convert.ToInt32(objConexion.PROVEEDORBD);

                    // The configured connection key is passed along with the decrypted
                    // credentials; the three empty strings and the trailing 1 are literals.
                    Certificado objCertificado = new Certificado(sUsuario, sClave, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sConexionFMExt, "", "", "", 1);

                    Motor motorExterno = new Motor(objCertificado);
                    // The external Motor takes the user of the calling Motor, not the database
                    // user from the connection record.
                    motorExterno.Certificado.Usuario = motor.Certificado.Usuario;
                    motorExterno.EsEsquemaGALBEDEX = true;

                    return motorExterno;
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + e.Message);
            }

        }

    }
}
