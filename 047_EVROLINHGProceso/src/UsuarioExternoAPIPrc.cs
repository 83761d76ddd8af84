/*
 * Validates external API users by encrypting the supplied password and comparing it with the
 * stored CLAVE value. It owns a UsuarioExternoBD object and releases it on Dispose.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Proceso
{
    public class UsuarioExternoApiPrc : BasePrc
    {
        private UsuarioExternoBD _usuarioExternoBD;

        public UsuarioExternoApiPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _usuarioExternoBD = new UsuarioExternoBD(Motor);
        }

        /// <summary>
        /// The BD object is disposed only on an explicit dispose, but the field is cleared in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _usuarioExternoBD.Dispose();
            }
            _usuarioExternoBD = null;
            base.Dispose(disposing);
        }

        public bool ValidarUsuarioApi(string usuario, string password)
        {
            UsuarioExternoApi_MH usuarioApi = _usuarioExternoBD.DatosUsuarioExternoApi(usuario, Motor);

            string encriptada = Motor.Seguridad.Encriptar(password);

            if (Motor.Seguridad.Encriptar(password) != usuarioApi.CLAVE)
                return false;
            return true;
        }

    }
}
