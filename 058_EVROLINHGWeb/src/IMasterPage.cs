/*
 * Abstract page base whose Configuracion hook user controls call before rendering.
 */
using System.Web;

namespace EVROLIN.HG.Web
{
    public abstract class IMasterPage : System.Web.UI.Page
    {
        public abstract void Configuracion();
    }
}
