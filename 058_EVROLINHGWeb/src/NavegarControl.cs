using System;
using System.Web.UI;
using System.Web;

namespace EVROLIN.HG.Web
{
    public class NavegarControl
    {
        /// <summary>
        /// Ejecutar con mensaje
        /// </summary>
        /// <param name="UC">UserControl</param>
        /// <param name="Objeto">Objeto</param>
        /// <param name="Accion">Acción</param>
        /// <param name="Obs">Observación</param>
        /// <returns>Página que se navegará en el formulario</returns>
        public static string Ejecutar(UserControl UC, string Objeto, string Accion, string Obs)
        {
            // The message is stored before the return URL is resolved. It stays in session even
            // when Navegar throws, and is not stored when the Mensaje constructor rejects the
            // action.
            UC.Session[VarSesion.Mensaje] = new Mensaje(Objeto, Accion, Obs);
            return Navegar(UC);
        }

        /// <summary>
        /// Ejecutar sin mensaje
        /// </summary>
        /// <param name="UC">UserControl</param>
        /// <param name="Accion">Acción</param>
        /// <returns>Página que se navegará en el formulario</returns>
        public static string Ejecutar(UserControl UC, string Accion)
        {
            //Nombre del objeto
            UC.Session[VarSesion.Mensaje] = new Mensaje(ObtenerNombreObjeto(UC), Accion);
            return Navegar(UC);
        }

        /// <summary>
        /// Ejecutar sin observaciones
        /// </summary>
        /// <param name="UC">UserControl</param>
        /// <param name="Objeto">Objeto</param>
        /// <param name="Accion">Acción</param>
        /// <returns>Página que se navegará en el formulario</returns>
        public static string Ejecutar(UserControl UC, string Objeto, string Accion)
        {
            UC.Session[VarSesion.Mensaje] = new Mensaje(Objeto, Accion);
            return Navegar(UC);
        }

        /// <summary>
        /// Ejecutar sin nombre del objeto
        /// </summary>
        /// <param name="Obs">Obsevación</param>
        /// <param name="UC">UserControl</param>
        /// <param name="Accion">Acción</param>
        /// <returns>Página que se navegará en el formulario</returns>
        public static string Ejecutar(string Obs, UserControl UC, string Accion)
        {
            UC.Session[VarSesion.Mensaje] = new Mensaje(ObtenerNombreObjeto(UC), Accion, Obs);
            return Navegar(UC);
        }

        // Obtener el nombre del objeto (se ajusta dependiendo del modo de navegar que se use en el programa)
        private static string ObtenerNombreObjeto(UserControl UC)
        {
            // Cuts the type name at its last "UC", so "ClienteUC" gives "Cliente".
            int iLen = UC.GetType().Name.LastIndexOf("UC");
            if (iLen == -1) iLen = UC.GetType().Name.Length - 1;
            return UC.GetType().Name.Substring(0, iLen);
        }

        // Evalua el modo de navegar
        private static string Navegar(UserControl UC)
        {
            //Objeto Navegar
            if (UC.Session[VarSesion.Navegar] != null)
            {
                Navegar Navegar = (Navegar)UC.Session[VarSesion.Navegar];
                switch (Navegar.Modo)
                {
                    /************************************EVROLIN.PP.Web.PP_VinculacionDetUC************************************/
                    case enumModoNavegar.Especifico:
                        // Only these two exact query strings are redirected to the filter page.
                        // Any other parameter order or value is returned unchanged.
                        if (Navegar.DireccionUrl == "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=1&Origen=1" || Navegar.DireccionUrl == "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=1")
                            Navegar.DireccionUrl = "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetFltUC";
                        return Navegar.DireccionUrl;
                    case enumModoNavegar.Llamador:
                        // Llamador depends on the browser's Referer header. A request that arrives
                        // without one throws.
                        if (UC.Request.UrlReferrer == null) throw new ApplicationException("UrlReferres es null. Este modo solo puede ser llamado desde un link");
                        return UC.Request.UrlReferrer.PathAndQuery;
                    case enumModoNavegar.AutoLLamarse:
                        // Returns the current path and query, so the same form is requested again.
                        return UC.Request.Url.PathAndQuery;
                }
            }
            // Returns "" when there is no Navegar object in session, or when its mode matches no
            // case.
            return "";
        }

    }
}
