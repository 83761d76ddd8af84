using System.Web.UI;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

namespace EvbeLio.SS.Web
{
    /// <summary>
    /// Mensajes al usuario desde el código de las pantallas SS: el texto sale en una alerta del navegador
    /// al cargar la página (Scripts.Mensaje).
    /// </summary>
    public static class HGScript
    {
        public static void ManejoMensajes(string Mensaje, ExcepcionTipo Tipo, Page Pagina)
        {
            Pagina.ClientScript.RegisterStartupScript(typeof(HGScript), "ManejoMensajes" + Tipo, Scripts.Encabezado() + Scripts.Mensaje(Mensaje) + Scripts.Pie());
        }
    }
}
