/*
 * Holds site address and login data; GetSecureString copies a plain string into a SecureString one
 * character at a time.
 */
using System;
using System.Security;

namespace FendaNo.Comun
{
    public class DatosSharePoint
    {
        public Uri UrlSitio { get; set; }
        public string Usuario { get; set; }
        public string Clave { get; set; }

        public SecureString Password { get; set; }

        public static SecureString GetSecureString(string clave)
        {
            SecureString resultado = new SecureString();
            // A null clave throws here.
            foreach (char c in clave.ToCharArray())
            {
                resultado.AppendChar(c);
            }
            return resultado;
        }

    }
}
