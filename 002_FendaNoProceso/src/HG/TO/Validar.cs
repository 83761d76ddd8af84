using System.Text.RegularExpressions;
using FendaNo.Comun.HG.TO;

namespace FendaNo.Proceso.HG.TO
{
    /// <summary>
    /// Validaciones que UsuarioExternoPrc pide como Validar (las de EVROLIN.HG.Comun.Validar del lado EvbeLio):
    /// EsNumero es la de Validar_TO; EsEmail, la misma expresión regular.
    /// </summary>
    public static class Validar
    {
        public static bool EsNumero(string Valor)
        {
            return Validar_TO.EsNumero(Valor);
        }

        public static bool EsEmail(string Valor)
        {
            Regex reg = new Regex(@"^([\w\d\-\.]+)@([\w\d\-]+\.)+([a-zA-Z\d]{2,6})(\.[a-zA-Z\d]{2})?$");
            return reg.Match(Valor).Success;
        }
    }
}
