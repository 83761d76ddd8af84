using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EVROLIN.HG.Comun;
using System.Web.UI;

namespace EVROLIN.HG.Web
{
    public abstract class IUserControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Eliminar starts false while Editar, Nuevo, Guardar and navigation start true, so a
        /// control that never calls ConfigurarBotones shows every button except Eliminar.
        /// </summary>
        private bool _bImplementaEliminar;
        private bool _bImplementaNavegacion = true;
        private bool _bFormularioHabilitado = false;
        private bool _bImplementaEditar = true;
        private bool _bImplementaNuevo = true;
        private bool _bImplementaGuardar = true;
        private bool _bFormularioNuevoDisponible = true;
        private string _sFiltroRedireccionPersonalizado = string.Empty;
        private bool _bFormularioNuevoActivo = true;
        private string _sTextoBtnNuevo = string.Empty;

        private string _sModo;

        public string Modo
        {
            get
            {
                // A request without a Modo parameter is treated as I (Nuevo).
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

        /// <summary>
        /// This is empty until ConfigurarNavegacion runs, and it becomes null after a call that
        /// omits sTextoBtnNuevo.
        /// </summary>
        public string BotonNuevoTextoPersonalizado
        {
            get
            {
                return _sTextoBtnNuevo;
            }
        }

        public abstract void Configuracion();

        // virtual: many screens have no Eliminar (the toolbar calls it only when ConfigurarBotones enables it)
        public virtual void Eliminar(Dictionary<string, string> ParametrosReservados) { }

        /// <summary>
        /// Permite configurar los botones Eliminar, Editar, Nuevo y Guardar. Si no se implementan estos botones, entonces no serán visibles.
        /// </summary>
        /// <param name="bImplementaEliminar">Indica si el botón Eliminar es visible o no.</param>
        /// <param name="bImplementaEditar">Indica si el botón Editar es visible o no.</param>
        /// <param name="bImplementaNuevo">Indica si el botón Nuevo es visible o no.</param>
        /// <param name="bImplementaGuardar">Indica si el botón Guardar es visible o no.</param>
        protected void ConfigurarBotones(bool bImplementaEliminar = true, bool bImplementaEditar = true, bool bImplementaNuevo = true, bool bImplementaGuardar = true)
        {
            _bImplementaEliminar = bImplementaEliminar;
            _bImplementaEditar = bImplementaEditar;
            _bImplementaNuevo = bImplementaNuevo;
            _bImplementaGuardar = bImplementaGuardar;
        }

        /// <summary>
        /// Permite configurar diferentes comportamientos respecto de la forma de navegar en el formulario.
        /// </summary>
        protected void ConfigurarNavegacion(bool bFormularioHabilitado = false, bool bFormularioNuevoDisponible = true, string FiltroRedireccionPersonalizado = null, bool bFormularioNuevoActivo = true, string sTextoBtnNuevo = null)
        {
            // Each call overwrites all five settings, so any argument left out goes back to its
            // default; FiltroRedireccionPersonalizado and sTextoBtnNuevo become null rather than
            // the initial empty string.
            _bFormularioHabilitado = bFormularioHabilitado;
            _bFormularioNuevoDisponible = bFormularioNuevoDisponible;
            _sFiltroRedireccionPersonalizado = FiltroRedireccionPersonalizado;
            _bFormularioNuevoActivo = bFormularioNuevoActivo;
            _sTextoBtnNuevo = sTextoBtnNuevo;

        }

        protected void NoImplementaNavegacion()
        {
            _bImplementaNavegacion = false;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Hooking PreRender makes the master page's Configuracion run late in the page cycle,
            // after postback event handlers have run.
            this.PreRender += new EventHandler(Humano_PreRender);
        }

        void Humano_PreRender(object sender, EventArgs e)
        {
            // Page is the hosting page; with several such controls on one page, Configuracion is
            // called once per control.
            IMasterPage pgMaster = this.Page as IMasterPage;

            if (pgMaster != null)
                pgMaster.Configuracion();
        }

        public string ObtenerFormulario(string IdControl)
        {
            // Suffix tests ignore case and go from longest to shortest, because an id ending in
            // FLTUC also ends in UC. Each branch drops three leading characters and the suffix:
            // abcPeriodicidadFltUC (length 20) gives Substring(3, 12) = Periodicidad. An id
            // shorter than three characters plus its suffix makes Substring throw, and a null id
            // throws at ToUpper.
            if (IdControl.ToUpper().EndsWith("FLTUC"))
                return IdControl.Substring(3, IdControl.Length - 8);
            else if (IdControl.ToUpper().EndsWith("FLUC"))
                return IdControl.Substring(3, IdControl.Length - 7);
            else if (IdControl.ToUpper().EndsWith("UC"))
                return IdControl.Substring(3, IdControl.Length - 5);

            // Ids with none of the three suffixes yield an empty string.
            return string.Empty;
        }

        public bool bImplementaEliminar
        {
            get { return _bImplementaEliminar; }
        }

        public bool bImplementaNavegacion
        {
            get { return _bImplementaNavegacion; }
        }

        public bool bImplementaEditar
        {
            get { return _bImplementaEditar; }
        }

        public bool bFormularioHabilitado
        {
            get { return _bFormularioHabilitado; }
        }

        public bool bFormularioNuevoDisponible
        {
            get { return _bFormularioNuevoDisponible; }
        }

        public string FiltroRedireccionPersonalizado
        {
            get { return _sFiltroRedireccionPersonalizado; }
        }

        public bool bFormularioNuevoActivo
        {
            get { return _bFormularioNuevoActivo; }
        }

        public bool bImplementaNuevo
        {
            get { return _bImplementaNuevo; }
        }

        public bool bImplementaGuardar
        {
            get { return _bImplementaGuardar; }
        }

        // ruta, mensaje, tipo mensaje (S - Success, W - Warning, D - Danger, I - Info) y modo
        protected void RedireccionDesdeCRUD(string Url = null, string Mensaje = null, string MensajeTipo = "S", string Modo = null, string ModoRedireccion = null)
        {
            if (String.IsNullOrEmpty(Url))
            {
                Url = this.Page.Request.Url.PathAndQuery;

                if (string.IsNullOrWhiteSpace(ModoRedireccion))
                    Url = System.Text.RegularExpressions.Regex.Replace(Url, @"Modo=U", @"Modo=I");
                else
                    Url = System.Text.RegularExpressions.Regex.Replace(Url, @"Modo=U", @"Modo=" + ModoRedireccion);
                
            }
            // MensajeTipo must not be null; a value that, upper-cased, is not a substring of SWDI
            // falls back to S.
            if (!"SWDI".Contains(MensajeTipo.ToUpper()))
                MensajeTipo = "S";

            if (string.IsNullOrWhiteSpace(Mensaje))
            {
                // With no message given, the default text comes from Modo: first the argument,
                // then the request's Modo, then I. A Modo other than I, U, D or E leaves Mensaje
                // as passed.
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

            // Letters become the lowercase words stored for display, e.g. w gives warning;
            // comparisons ignore case.
            if (String.Compare(MensajeTipo, "S", true) == 0)
                MensajeTipo = "success";
            else if (String.Compare(MensajeTipo, "W", true) == 0)
                MensajeTipo = "warning";
            else if (String.Compare(MensajeTipo, "D", true) == 0)
                MensajeTipo = "danger";
            else if (String.Compare(MensajeTipo, "I", true) == 0)
                MensajeTipo = "info";

            // These session keys outlive the redirect, and MostrarMensajes writes the same pair.
            HttpContext.Current.Session["MENSAJE_RESULTADO_TIPO"] = MensajeTipo;
            HttpContext.Current.Session["MENSAJE_RESULTADO_TEXTO"] = Mensaje;

            try
            {
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.BufferOutput = true;
                // Response.Redirect(string) ends the current request, so statements after a call
                // to this method in the caller do not run.
                Response.Redirect(Url);
            }
            catch (Exception)
            {
            }
        }

        public void MostrarMensajes(Exception ex)
        {
            ExcepcionGeneral excepcionGeneral = null;

            // versión para integrar a la forma, en lugar de la ventana emergente
            if (ex != null)
            {
                // Only an exception whose exact type is ExcepcionGeneral is shown; null,
                // subclasses and other exceptions are ignored.
                if (ex.GetType() == typeof(ExcepcionGeneral))
                {
                    excepcionGeneral = (ExcepcionGeneral)ex;
                    foreach (var m in excepcionGeneral.ObtenerMensajes())
                    {
                        // A message needs a non-blank Codigo and a Tipo of Error, Informacion or
                        // Advertencia. Each match overwrites the session pair, so the last
                        // qualifying message is the one left.
                        if ((m.Tipo == ExcepcionTipo.Error || m.Tipo == ExcepcionTipo.Informacion || m.Tipo == ExcepcionTipo.Advertencia) && !string.IsNullOrWhiteSpace(m.Codigo))
                        {
                            string sTipoMsg = string.Empty;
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
        }

        public void MostrarMensajes(string Mensaje, ExcepcionTipo TipoMensaje = ExcepcionTipo.Informacion)
        {
            ExcepcionGeneral excepcionGeneral = new ExcepcionGeneral();
            // Code 0 gives the message a non-blank Codigo so it passes the filter in the overload
            // above; a TipoMensaje of Interrogacion is still dropped by that filter.
            excepcionGeneral.Agregar(Mensaje, "0", TipoMensaje, null);
            MostrarMensajes(excepcionGeneral);
        }
    }
}
