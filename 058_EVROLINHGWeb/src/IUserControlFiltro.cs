/*
 * Base class for filter (search) user controls, shaped like IUserControl but with Eliminar,
 * Exportar and Nuevo buttons that start disabled until ConfigurarBotones enables them. Modo and
 * Caso come from the request. The virtual Configuracion, Eliminar, Exportar and Descargar members
 * do nothing by default. MostrarMensajes and RedireccionDesdeCRUD use the same
 * MENSAJE_RESULTADO_TIPO/TEXTO session keys as the editing base class. Each PreRender calls
 * Configuracion on the hosting page when it is an IMasterPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EVROLIN.HG.Comun;
using System.Web.UI;

namespace EVROLIN.HG.Web
{
    public abstract class IUserControlFiltro : System.Web.UI.UserControl
    {
        /// <summary>
        /// The three button flags start false, unlike in the editing base class, so a filter that
        /// never calls ConfigurarBotones shows none of them; only navigation starts true.
        /// </summary>
        private bool _bImplementaExportar;
        private bool _bImplementaEliminar;
        private bool _bImplementaNuevo;
        private bool _bImplementaNavegacion = true;

        private string _sModo;

        /// <summary>
        /// Indica la acción para el UserControl.
        ///     Nuevo = I
        ///     Editar = U
        ///     Borrar = D
        /// </summary>
        public string Modo
        {
            get
            {
                // A missing Modo parameter reads as I.
                return this.Page.Request.Params["Modo"] ?? "I";
            }
        }

        public string Caso
        {
            get 
            {
                string s = this.Page.Request.Params["Caso"];
                return s != null ? s : null;
            }
        }

        // virtual: the filters and the toolbar (PanelSuperiorUC, itself a filter) implement only what they use; the toolbar
        // calls Eliminar/Exportar only when ConfigurarBotones enables them, and Descargar is called by no toolbar
        public virtual void Configuracion() { }

        public virtual void Eliminar(Dictionary<string, string> ParametrosReservados) { }

        public virtual void Exportar() { }

        public virtual void Descargar(Dictionary<string, string> ParametrosReservados) { }

        public bool bImplementaExportar
        {
            get { return _bImplementaExportar; }
        }

        public bool bImplementaEliminar
        {
            get { return _bImplementaEliminar; }
        }

        public bool bImplementaNavegacion
        {
            get { return _bImplementaNavegacion;  }
        }

        public bool bImplementaNuevo
        {
            get { return _bImplementaNuevo;  }
        }

        /// <summary>
        /// Permite configurar los botones Eliminar y Exportar. Si no se implementan estos botones, entonces no serán visibles.
        /// </summary>
        /// <param name="bImplementaEliminar">Indica si el botón Eliminar es visible o no.</param>
        /// <param name="bImplementaExportar">Indica si el botón Exportar es visible o no.</param>
        protected void ConfigurarBotones(bool bImplementaEliminar = true, bool bImplementaExportar = true, bool bImplementaNuevo = true)
        {
            // Each call sets all three flags; with no arguments every button is enabled.
            _bImplementaEliminar = bImplementaEliminar;
            _bImplementaExportar = bImplementaExportar;
            _bImplementaNuevo = bImplementaNuevo;
        }

        protected void ConfigurarBotonNuevoEstilo(string Estilo = "N")
        {
            
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Attaching here makes the hosting page's Configuracion run once per filter control at
            // that control's PreRender.
            this.PreRender += new EventHandler(Humano_PreRender);
        }

        void Humano_PreRender(object sender, EventArgs e)
        {
            IMasterPage pgMaster = this.Page as IMasterPage;

            if (pgMaster != null)
                pgMaster.Configuracion();
        }

        public string ObtenerFormulario(string IdControl)
        {
            // This uses the same suffix parsing as the editing base class: longest suffix first,
            // three leading characters dropped, e.g. abcClienteFLUC (length 14) gives Substring(3,
            // 7) = Cliente.
            if (IdControl.ToUpper().EndsWith("FLTUC"))
                return IdControl.Substring(3, IdControl.Length - 8);
            else if (IdControl.ToUpper().EndsWith("FLUC"))
                return IdControl.Substring(3, IdControl.Length - 7);
            else if (IdControl.ToUpper().EndsWith("UC"))
                return IdControl.Substring(3, IdControl.Length - 5);

            return string.Empty;
        }

        public void MostrarMensajes(Exception ex)
        {
            ExcepcionGeneral excepcionGeneral = null;

            // versión para integrar a la forma, en lugar de la ventana emergente
            if (ex != null)
            {
                // Only the exact ExcepcionGeneral type is handled. Unlike the editing base class,
                // every message is written whatever its Tipo or Codigo, so the last message in the
                // list is the one left in session.
                if (ex.GetType() == typeof(ExcepcionGeneral))
                {
                    excepcionGeneral = (ExcepcionGeneral)ex;
                    foreach (var m in excepcionGeneral.ObtenerMensajes())
                    {
                        string sTipoMsg = string.Empty;
                        // Interrogacion maps to info, and any Tipo not listed maps to success.
                        switch (m.Tipo)
                        {
                            case ExcepcionTipo.Informacion:
                                sTipoMsg = "success";
                                break;
                            case ExcepcionTipo.Advertencia:
                                sTipoMsg = "warning";
                                break;
                            case ExcepcionTipo.Error:
                                sTipoMsg = "danger";
                                break;
                            case ExcepcionTipo.Interrogacion:
                                sTipoMsg = "info";
                                break;
                            default:
                                sTipoMsg = "success";
                                break;
                        }

                        HttpContext.Current.Session["MENSAJE_RESULTADO_TIPO"] = sTipoMsg;
                        HttpContext.Current.Session["MENSAJE_RESULTADO_TEXTO"] = m.Mensaje;
                    }
                }
            }
        }

        public void MostrarMensajes(string Mensaje, ExcepcionTipo TipoMensaje = ExcepcionTipo.Informacion)
        {
            ExcepcionGeneral excepcionGeneral = new ExcepcionGeneral();
            // A null code is enough here because this overload of MostrarMensajes does not filter
            // on Codigo.
            excepcionGeneral.Agregar(Mensaje, null, TipoMensaje, null);
            MostrarMensajes(excepcionGeneral);
        }

        protected void NoImplementaNavegacion()
        {
            _bImplementaNavegacion = false;
        }

        // ruta, mensaje, tipo mensaje (S - Success, W - Warning, D - Danger, I - Info) y modo
        protected void RedireccionDesdeCRUD(string Url = null, string Mensaje = null, string MensajeTipo = "S", string Modo = null)
        {
            // Without a Url, the current address is reused with every Modo=U replaced by Modo=I;
            // this version has no ModoRedireccion option.
            if (String.IsNullOrEmpty(Url))
            {
                Url = this.Page.Request.Url.PathAndQuery;
                Url = System.Text.RegularExpressions.Regex.Replace(Url, @"Modo=U", @"Modo=I");
            }

            // MensajeTipo must not be null; anything that, upper-cased, is not a substring of SWDI
            // becomes S.
            if (!"SWDI".Contains(MensajeTipo.ToUpper()))
                MensajeTipo = "S";

            if (string.IsNullOrWhiteSpace(Mensaje))
            {
                // The default text comes from Modo: first the argument, then the request's Modo,
                // then I. Values other than I, U, D or E leave Mensaje as passed.
                if (String.IsNullOrWhiteSpace(Modo))
                    Modo = Request.Params["Modo"];

                if (String.IsNullOrWhiteSpace(Modo))
                    Modo = "I";

                if (String.Compare(Modo, "I", true) == 0)
                    Mensaje = "El registro se creó correctamente.";
                else if (String.Compare(Modo, "U", true) == 0)
                    Mensaje = "La información se guardó correctamente.";
                else if (String.Compare(Modo, "D", true) == 0)
                    Mensaje = "El registro se eliminó correctamente.";
                else if (String.Compare(Modo, "E", true) == 0)
                    Mensaje = "El proceso se inició correctamente.";
            }

            if (String.Compare(MensajeTipo, "S", true) == 0)
                MensajeTipo = "success";
            else if (String.Compare(MensajeTipo, "W", true) == 0)
                MensajeTipo = "warning";
            else if (String.Compare(MensajeTipo, "D", true) == 0)
                MensajeTipo = "danger";
            else if (String.Compare(MensajeTipo, "I", true) == 0)
                MensajeTipo = "info";

            // Session is written only when an HTTP context exists; the redirect below runs either
            // way.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Session["MENSAJE_RESULTADO_TIPO"] = MensajeTipo;
                HttpContext.Current.Session["MENSAJE_RESULTADO_TEXTO"] = Mensaje;
            }

            try
            {
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.BufferOutput = true;
                // Response.Redirect(string) ends the request, so the caller does not continue past
                // this method.
                Response.Redirect(Url);
            }
            catch (Exception)
            {
            }
        }

    }
}
