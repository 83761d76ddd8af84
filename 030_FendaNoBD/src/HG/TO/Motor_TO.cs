/*
 * Carries the session's Certificado_TO in a public field that callers can read or replace at any
 * time.
 */
namespace FendaNo.BD.HG.TO
{
    public class Motor_TO
    {
        #region Public Fields

        public Certificado_TO Certificado;

        #endregion Public Fields

        #region Public Constructors

        public Motor_TO(Certificado_TO CertificadoSesion)
        {
            this.Certificado = CertificadoSesion;
        }
        #endregion Public Constructors
    }
}
