/*
 * Lets a user move a worker's "novedades" from one vinculación to another. Typing an employee code
 * fills the origin and destination vinculación lists. Choosing an origin fills and shows the
 * novedades list. The accept button checks the choices and hands them to
 * TrasladoNovedadesPrc.ObtenerNovedades. Every handler uses the Motor built during Init, and every
 * handler sends its exceptions through UtilHGPrc.EventoCatch into lblMensajes instead of letting
 * them reach the page.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using System;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;

namespace EvbeLio.CL.Web
{
    public class TrasladoNovUC : IUserControl
    {
        #region "Controles"

        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected Label lblObs;
        protected TextBox txtObs;
        protected DropDownList ddlVinculacionOrigen;
        protected DropDownList ddlVinculacionDestino;
        protected DropDownList ddlNovedades;
        protected Label lblNovedades;
        protected Label lblMensajes;
        protected Button btnAceptar;

        #endregion

        #region "Atributos"

        /// <summary>
        /// Built in TrasladoNovUC_Init from the session's "Certificado" entry and passed to every
        /// data, process and error-handling call, so those handlers depend on Init having run first
        /// on the same request.
        /// </summary>
        Motor Motor;

        #endregion

        #region "Metodos"

        private void Page_Load(object sender, EventArgs e)
        {
            // On postbacks the anti-forgery token is checked first; if it fails, the message is
            // set and the exception is rethrown, so the request stops instead of reaching the
            // event handlers.
            if (IsPostBack)
            {
                try
                {
                    AntiForgery.Validate();
                }
                catch (HttpAntiForgeryException)
                {
                    lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                    throw;
                }
            }
            // Load runs before postback change and click events, so clearing here drops the
            // previous request's message while still keeping whatever the handlers write later in
            // this request.
            lblMensajes.Text = "";

            // Registered under the key "Buscar", so a second registration with the same key during
            // a request does not add the script twice.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The employee-search button's client-side click runs script built from the code text
            // box's client ID, which is passed for both ID arguments.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises the Init
        /// event and TrasladoNovUC_Init is only subscribed inside InitializeComponent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {

            InitializeComponent();
            base.OnInit(e);
        }

        #region Web Form Designer generated code

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // ddlVinculacionOrigen
            // 
            this.ddlVinculacionOrigen.SelectedIndexChanged += new System.EventHandler(this.ddlVinculacionOrigen_SelectedIndexChanged);
            // 
            // txtCodEmpleado
            // 
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            // 
            // btnAceptar
            // 
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.TrasladoNovUC_Init);

        }

        #endregion

        #endregion

        /// <summary>
        /// Runs on every request, first-time and postback alike. It creates Motor, highlights the
        /// observation label when configuration key "CLObsNovedadPer" marks it as mandatory, and
        /// hides the novedades list until an origin vinculación is chosen.
        /// </summary>
        private void TrasladoNovUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            
            //obligatoriedad de campos
            UtilHGBD util = new UtilHGBD(Motor);
            if (util.EsObligatorio("CLObsNovedadPer"))
            {
                this.lblObs.CssClass = "FormaEtiqueta";
            }
            util.Dispose();

            ddlNovedades.Visible = false;
            lblNovedades.Visible = false;
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {

                bool todasNov = false;
                string concepto = "";
                decimal detalleNovedad = 0;

                // The whole transfer runs only when main configuration entry 23 (read with "N" as
                // the second argument) returns "S"; any other result ends in the error in the else
                // branch.
                if (Motor.LeerConfiguracionPrincipal(23, "N") == "S") //Verifica que esté habilitado el traslado de novedades
                {
                    if (ddlVinculacionOrigen.SelectedValue == "") //Verifica que se haya cargado la vinculación origen
                    {
                        throw new ApplicationException("No se ha cargado ninguna vinculacion origen.");
                    }

                    if (ddlVinculacionDestino.SelectedValue == "") //Verifica que se haya cargado la vinculación destino
                    {
                        throw new ApplicationException("No se ha cargado ninguna vinculacion destino.");
                    }

                    if (ddlNovedades.SelectedValue == "") //Verifica que se haya cargado el tipo de novedad
                    {
                        throw new ApplicationException("No se ha cargado ninguna novedad.");
                    }


                    decimal vinculacionOrigen = decimal.Parse(ddlVinculacionOrigen.SelectedValue);
                    decimal vinculacionDestino = decimal.Parse(ddlVinculacionDestino.SelectedValue);
                    string value = ddlNovedades.SelectedValue.ToString();


                    // Decodes the novedad choice. "0" is the placeholder and is rejected. "1" is
                    // "all novedades": todasNov stays false, concepto stays "" and detalleNovedad
                    // stays 0. Any other value is split on commas; for example "ABC,12" gives
                    // concepto "ABC", detalleNovedad 12 and todasNov true. A value without a comma
                    // makes valoresNov[1] throw, and the general catch reports it.
                    if (value != "0")
                    {
                        if (value != "1")
                        {
                            todasNov = true;
                            string[] valoresNov = value.Split(',');
                            concepto = valoresNov[0].ToString();
                            detalleNovedad = decimal.Parse(valoresNov[1].ToString());
                        }
                    }
                    else
                        throw new ApplicationException("Debe seleccionar una o todas las novedades.");


                    // "0" is the placeholder item added when the origin list is filled, so a zero
                    // here means no real vinculación was picked.
                    if (vinculacionOrigen == 0) //Verifica que se haya cargado la vinculación origen
                        throw new ApplicationException("Debe seleccionar una vinculacion.");

                    // Checks the observation requirement again at submit time, using the same key
                    // as Init, so an empty observation is refused when it is mandatory.
                    UtilHGBD util = new UtilHGBD(Motor);
                    if (util.EsObligatorio("CLObsNovedadPer"))
                    {
                        if (txtObs.Text == "")
                        {
                            throw new ApplicationException("Falta ingresar la observacion.");
                        }
                    }
                    util.Dispose();

                    // The using block disposes the process object even when ObtenerNovedades
                    // throws; the success message is shown only if the call returns normally.
                    using (TrasladoNovedadesPrc novedades = new TrasladoNovedadesPrc(Motor))
                    {
                        novedades.ObtenerNovedades(vinculacionOrigen, vinculacionDestino, txtObs.Text, todasNov, concepto, detalleNovedad);
                        MostrarMensajes("Novedades trasladadas correctamente a " + vinculacionDestino.ToString() + ".", ExcepcionTipo.Info);
                    }

                    // Clearing happens only after a successful transfer; any exception skips it,
                    // so the user's entries stay on screen for correction.
                    Limpiar();
                }
                else
                    throw new ApplicationException("Debe activar la funcionalidad de traslado de novedades.");

            }
            catch (ApplicationException exc)
            {
                // Both catch blocks do the same thing: the text returned by EventoCatch is what
                // the user sees.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exc, "CL", "TrasladoNovUC");
            }
            catch (Exception exc)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exc, "CL", "TrasladoNovUC");
            }
        }

        /// <summary>
        /// Rebuilds both vinculación lists from scratch whenever the employee code changes. A
        /// non-numeric code, an unknown employee, no origin rows, or anything other than exactly
        /// one destination row ends in an error message, leaving the lists empty or partly filled.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ddlVinculacionOrigen.Items.Clear();
                ddlVinculacionDestino.Items.Clear();

                string codEmpleado = "";
                lblMensajes.Text = "";
                string cVinculacion = "";

                using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    using (TrasladoNovedadesPrc novedades = new TrasladoNovedadesPrc(Motor))
                    {
                        if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                        {
                            // An empty return is treated as "employee not found"; any other value
                            // lets the lists be loaded.
                            codEmpleado = clasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));  //Verifica que exista el empleado
                            if (codEmpleado != "")
                            {
                                ddlVinculacionOrigen.DataSource = novedades.VinculacionesOrigen(decimal.Parse(txtCodEmpleado.Text)).DefaultView;
                                ddlVinculacionOrigen.DataTextField = "Vinculacion";
                                ddlVinculacionOrigen.DataValueField = "NumVinculacion";
                                ddlVinculacionOrigen.DataBind();
                                // Checked before the placeholder is added, so the count reflects
                                // only the bound data rows.
                                if (ddlVinculacionOrigen.Items.Count == 0)
                                {
                                    throw new ApplicationException("No existen vinculaciones para el empleado seleccionado");
                                }

                                // The placeholder is appended after the data items and selected,
                                // so picking any real origin changes the selection and raises
                                // SelectedIndexChanged.
                                ListItem li = new ListItem("Seleccione una vinculacion", "0");
                                ddlVinculacionOrigen.Items.Add(li);
                                ddlVinculacionOrigen.SelectedValue = "0";

                                ddlVinculacionDestino.DataSource = novedades.VinculacionesDestino(decimal.Parse(txtCodEmpleado.Text)).DefaultView;
                                ddlVinculacionDestino.DataTextField = "Vinculacion";
                                ddlVinculacionDestino.DataValueField = "NumVinculacion";
                                ddlVinculacionDestino.DataBind();
                                // Exactly one destination row is accepted; it is selected and the
                                // list is disabled, so the user cannot pick a different
                                // destination.
                                if (ddlVinculacionDestino.Items.Count == 0)
                                {
                                    throw new ApplicationException("No existe vinculacion activa que perciba pago.");
                                }
                                else if (ddlVinculacionDestino.Items.Count > 1)
                                {
                                    throw new ApplicationException("Existe mas de una vinculacion activa que percibe pago.");
                                }
                                ddlVinculacionDestino.SelectedIndex = 0;
                                ddlVinculacionDestino.Enabled = false;
                            }
                            else
                            {
                                ddlVinculacionOrigen.Items.Clear();
                                ddlVinculacionDestino.Items.Clear();
                                throw new ApplicationException("El Empleado no existe");

                            }


                        }
                        else
                        {
                            ddlVinculacionOrigen.Items.Clear();
                            ddlVinculacionDestino.Items.Clear();
                            throw new ApplicationException("El Código del Empleado no es válido");
                        }

                        lblMensajes.Text = cVinculacion;
                    }
                }
            }
            catch (ApplicationException exc)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exc, "CL", "TrasladoNovUC");
            }
            catch (Exception exc)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exc, "CL", "TrasladoNovUC");
            }
        }

        /// <summary>
        /// Fills the novedades list for the chosen origin and makes it visible; choosing the "0"
        /// placeholder gives an error instead.
        /// </summary>
        private void ddlVinculacionOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlVinculacionOrigen.SelectedValue.ToString() != "0")
                {
                    using (TrasladoNovedadesPrc novedades = new TrasladoNovedadesPrc(Motor))
                    {
                        ddlNovedades.Items.Clear();
                        // This first bind, done before the text and value fields are set, only
                        // finds out whether any rows exist; the second bind with Concepto and
                        // DetalleNovedad replaces those items.
                        ddlNovedades.DataSource = novedades.Novedades(decimal.Parse(ddlVinculacionOrigen.SelectedValue)).DefaultView;
                        ddlNovedades.DataBind();

                        if (ddlNovedades.Items.Count > 0)
                        {

                            ddlNovedades.DataTextField = "Concepto";
                            ddlNovedades.DataValueField = "DetalleNovedad";
                            ddlNovedades.DataBind();

                            // The values "1" (all) and "0" (placeholder) are the sentinels that
                            // btnAceptar_Click decodes; any real DetalleNovedad value equal to
                            // either would be read the same way.
                            ListItem li = new ListItem("Todas las novedades", "1");
                            ddlNovedades.Items.Add(li);

                            ListItem li2 = new ListItem("Seleccione una opcion", "0");
                            ddlNovedades.Items.Add(li2);

                            ddlNovedades.SelectedValue = "0";

                            lblNovedades.Visible = true;
                            ddlNovedades.Visible = true;
                        }
                        else
                        {
                            throw new ApplicationException("No existen novedades para la vinculacion seleccionada.");

                        }
                    }
                }
                else
                {
                    throw new ApplicationException("Debe seleccionar una Vinculacion valida.");

                }
            }
            catch (ApplicationException exc)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exc, "CL", "TrasladoNovUC");
            }
            catch (Exception exc)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exc, "CL", "TrasladoNovUC");
            }
        }
        /// <summary>
        /// Empties the code, the observation and all three lists, but does not hide the novedades
        /// list or its label again.
        /// </summary>
        public void Limpiar()
        {
            txtCodEmpleado.Text = string.Empty;
            ddlNovedades.Items.Clear();
            ddlVinculacionOrigen.Items.Clear();
            ddlVinculacionDestino.Items.Clear();
            ddlNovedades.Items.Clear();
            txtObs.Text = string.Empty;
        }

        #region Metodos Generados

        /// <summary>
        /// Called through the base type; this control only calls NoImplementaNavegacion, and
        /// Eliminar below has an empty body, so deletion does nothing here.
        /// </summary>
        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion

    }
}
