/*
 * Shows and saves one alert subscription, either as a new record or as an edit of an existing one.
 * The request's Modo parameter picks the mode: "I" inserts, and "U" loads the record named by
 * CodConexion and CodAlerta into the form on the first request. Init builds the Motor from the
 * session certificate before Load and the control events run, and every database and process call
 * here goes through it. Validation happens on submit and reports its failures as
 * ApplicationException, and each handler turns any exception into text in lblMensajes. Eliminar
 * deletes the record whose key was kept in the hidden fields.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Alerta de Suscripcion. Controlador (codebehind) de la Pagina WEB.
    /// </summary>
    public class AlertaSuscripcionUC : IUserControl
    {
        protected System.Web.UI.WebControls.TextBox txtCodAlerta;
        protected System.Web.UI.WebControls.Button btnCodAlerta;
        protected System.Web.UI.WebControls.TextBox txtAlerta;
        protected System.Web.UI.WebControls.DropDownList ddlUnidadTiempo;
        protected System.Web.UI.WebControls.DropDownList ddlPrioridad;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtUsuarioResponsable;
        protected System.Web.UI.WebControls.Button btnUsuarioResponsable;
        protected System.Web.UI.WebControls.Button btnUsuarioSupervisor;
        protected System.Web.UI.WebControls.TextBox txtUsuarioSupervisor;
        protected System.Web.UI.WebControls.TextBox txtDescripcionUsuarioResponsable;
        protected System.Web.UI.WebControls.TextBox txtDescripcionUsuarioSupervisor;
        protected System.Web.UI.WebControls.RadioButtonList rblEnviarCorreo;
        /// <summary>
        /// Together with hdCodAlerta, this hidden field carries the edited record's key across
        /// postbacks, because the query string values are read only on the first request in "U"
        /// mode. Eliminar also reads the key from these two fields.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodConexion;
        protected System.Web.UI.WebControls.HiddenField hdCodAlerta;

        /// <summary>
        /// Modo de la presentacion de la pantalla. 
        /// </summary>
        private string sModo = null;

        /// <summary>
        /// Motor de la aplicacion. Conexion y funciones primordiales para el funcionamiento del Codebehind. 
        /// </summary>
        private Motor Motor;

        protected System.Web.UI.WebControls.TextBox txtFrecuencia;
        protected System.Web.UI.WebControls.TextBox txtFechaHoraEjecucion;



        /// <summary>
        /// Evento requerido para el comienzo de la carga de la pagina en su evento original pero con las caracteristicas particulares requeridas en la aplicacion. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Postbacks are checked for an anti-forgery token before any handler acts on posted
            // data. A first GET request skips this check.
            if (IsPostBack == true)
                AntiForgery.Validate();



            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Each lookup button opens the client-side search, given the client IDs of the code
            // box and the description box it fills. The alert search also triggers a postback,
            // which runs txtCodAlerta_TextChanged.
            btnCodAlerta.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("HGAlertaCodAlerta", "", "", "", txtCodAlerta.ClientID, this.txtAlerta.ClientID));
            btnUsuarioResponsable.Attributes.Add("onclick", BuscarJs.BuscarUsuarioConPostBackIl("", this.txtUsuarioResponsable.ClientID, this.txtDescripcionUsuarioResponsable.ClientID));
            btnUsuarioSupervisor.Attributes.Add("onclick", BuscarJs.BuscarUsuarioConPostBackIl("", this.txtUsuarioSupervisor.ClientID, this.txtDescripcionUsuarioSupervisor.ClientID));


            //Determina la aspecto de acuerdo al modo de la presentacion.
            this.sModo = this.Page.Request.Params["Modo"];
            // sModo is a field, so it is reset on every request and is read again here on
            // postbacks too. btnAceptar_Click runs after Load and depends on this value to choose
            // between insert and update.
            if (sModo == "U")
            {
                // The record is loaded only on the first request. On later postbacks the user's
                // edits stay in the controls and are not overwritten from the database.
                if (!this.Page.IsPostBack)
                {
                    //Critica y carga de campos para la edicion del registro recibido para la modificacion
                    //Campo HDN esconse la clave del registro seleccionado.Uno por cada campo de la Clave
                    this.hdCodConexion.Value = this.Page.Request.Params["CodConexion"];
                    this.hdCodAlerta.Value = this.Page.Request.Params["CodAlerta"];
                    // CargarDatos takes the alert code first and the connection code second. This
                    // is the reverse of the order of the two hidden fields above.
                    this.CargarDatos(this.hdCodAlerta.Value, this.hdCodConexion.Value);
                }
            }


        }

        /// <summary>
        /// Evento requerido para u inicio de la carga de la pagina en su evento original pero con las caracteristicas particulares requeridas en la aplicacion. Crea la objeto Motor (conexion y funcionalidades para el Codebehind de ingreso a la BD).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlertaSuscripcionUC_Init(object sender, System.EventArgs e)
        {
            // Motor is created during Init, so Load, the change handlers and the click handlers
            // can all use it. If the session has no certificate, the cast yields null and the
            // Motor is built with it.
            this.Motor = new Motor((Certificado)(this.Page.Session["Certificado"]));
        }


        /// <summary>
        /// Evento para crear las identificacion de los eventos con el ASCX. Talado del IDE.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit because base.OnInit raises the Init
            // event. Adding the Init handler after that call would mean AlertaSuscripcionUC_Init
            // never runs and Motor stays null.
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo para creacion de eventos con la VISTA (ASCX). Talado del IDE.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodAlerta.TextChanged += new EventHandler(this.txtCodAlerta_TextChanged);
            this.txtFrecuencia.TextChanged += new EventHandler(this.txtFrecuencia_TextChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.AlertaSuscripcionUC_Init);
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure with an
        /// ApplicationException, whose text is shown in lblMensajes. Example: a blank code and a
        /// blank frequency report only the code error. On success it inserts or updates through
        /// AlertaPrc, stores a Mensaje in Session for the next screen, and redirects.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                if (txtCodAlerta.Text == "")
                    throw new ApplicationException("El Codigo de Alerta NO es Valido");
                if (txtAlerta.Text == "")
                    throw new ApplicationException("Alerta NO Valida");
                // The frequency must be non-blank and pass Validar.EsNumero before Decimal.Parse
                // uses it further down.
                if (txtFrecuencia.Text == "" || !Validar.EsNumero(txtFrecuencia.Text))
                    throw new ApplicationException("Frecuencia No Valida");
                if (txtFechaHoraEjecucion.Text == "")
                    throw new ApplicationException("Fecha Ejecucion No Valida");
                if (!Validar.EsFechaHora(txtFechaHoraEjecucion.Text))
                    throw new ApplicationException("Fecha Ejecucion No Valida");
                if (rblEnviarCorreo.SelectedValue == "")
                    throw new ApplicationException("Debe seleccionar una opcion para Enviar Correo");

                // Both users are required. Each validator throws when its box is blank or the user
                // has no description, so a subscription without a responsible user or without a
                // supervisor is never saved.
                this.ValidarUsuarioResponsable();
                this.ValidarUsuarioSupervisor();


                //Actualizar
                using (Proceso.AlertaPrc miAlerta = new AlertaPrc(this.Motor))
                {
                    // In "I" mode, after saving, the user goes back to this same control in insert
                    // mode. In "U" mode the user goes to the subscription filter control instead.
                    // Any other or missing Modo is rejected with an exception before anything is
                    // written.
                    if (this.sModo == "I")
                    {
                        // Priority and frequency are converted with Decimal.Parse, the time unit
                        // and the send-mail flag pass through as the selected values, and the
                        // three trailing arguments are passed as null.
                        miAlerta.Insertar(this.Motor.Certificado.Entidad,
                                            txtCodAlerta.Text,
                                            Decimal.Parse(ddlPrioridad.SelectedItem.Value),
                                            Decimal.Parse(txtFrecuencia.Text),
                                            Convert.ToString(ddlUnidadTiempo.SelectedItem.Value),
                                            Comun.Fecha.ParseFechaHora(txtFechaHoraEjecucion.Text),
                                            this.txtUsuarioResponsable.Text,
                                            this.txtUsuarioSupervisor.Text,
                                            rblEnviarCorreo.SelectedValue,
                                            null, null, null);
                        //Actualiza la Session para pasar el mensaje de Registro Agregado en la pantalla siguiente 
                        this.Session["Mensaje"] = new Mensaje("AlertaSucripcion", "I");
                        //Redireccion
                        this.Response.Redirect("Default.aspx?&IdControl=HG/AlertaSuscripcionUC&Modo=I");
                    }
                    else if (this.sModo == "U")
                    {
                        miAlerta.Modificar(this.Motor.Certificado.Entidad,
                                            txtCodAlerta.Text,
                                            Decimal.Parse(ddlPrioridad.SelectedItem.Value),
                                            Decimal.Parse(txtFrecuencia.Text),
                                            Convert.ToString(ddlUnidadTiempo.SelectedItem.Value),
                                            Comun.Fecha.ParseFechaHora(txtFechaHoraEjecucion.Text),
                                            this.txtUsuarioResponsable.Text,
                                            this.txtUsuarioSupervisor.Text, 
                                            rblEnviarCorreo.SelectedValue,
                                            null, null, null);

                        //Actualiza la Session para pasar el mensaje de Registro Agregado en la pantalla siguiente 
                        this.Session["Mensaje"] = new Mensaje("AlertaSucripcion", "U");

                        //Redireccion
                        this.Response.Redirect("Default.aspx?&IdControl=HG/AlertaSuscripcionFltUC&Modo=U");
                    }
                    else
                        throw new ApplicationException("Falta Parametro Modo, Consulte con su Proveedor del Sistama");
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException carries the validation messages. Both catch blocks hand the
                // exception to UtilHGPrc.EventoCatch, which returns the text to display.
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "AlertaSuscripcionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "AlertaSuscripcionUC");
            }
        }
        /// <summary>
        /// Metodo para la carga de datos requeridos para la edicion del registro pasado al programa.
        /// </summary>
        /// <param name="CodAlerta"></param>
        /// <param name="CodConexion"></param>
        public void CargarDatos(string CodAlerta, string CodConexion)
        {
            try
            {
                lblMensajes.Text = "";
                using (AlertaBD miAlerta = new AlertaBD(this.Motor))
                {
                    miAlerta.Seleccionar(CodConexion, CodAlerta);

                    AlertaDs.ALERTASUSCRIPCION_THDataTable miDt = ((AlertaDs.ALERTASUSCRIPCION_THDataTable)(miAlerta.DataSource));
                    if (miDt.Rows.Count == 1)
                    {
                        //Transpasa de registro a Texboxes.
                        AlertaDs.ALERTASUSCRIPCION_THRow miRow = (AlertaDs.ALERTASUSCRIPCION_THRow)(miDt.Rows[0]);

                        txtCodAlerta.Text = miRow.CodAlerta.ToString();
                        // FindByValue returns null when the stored priority is not among the
                        // items. IndexOf(null) then gives -1, which leaves the dropdown with no
                        // selection instead of throwing.
                        ddlPrioridad.SelectedIndex = ddlPrioridad.Items.IndexOf(ddlPrioridad.Items.FindByValue(miRow.Prioridad.ToString()));
                        txtFrecuencia.Text = miRow.Frecuencia.ToString();
                        ddlUnidadTiempo.SelectedIndex = ddlUnidadTiempo.Items.IndexOf(ddlUnidadTiempo.Items.FindByValue(miRow.UnidadTiempo));
                        // The "g" format gives the short date plus the short time in the current
                        // culture, without seconds. This is the text that btnAceptar_Click later
                        // checks with Validar.EsFechaHora.
                        String fecha = String.Format("{0:g}", miRow.FechaEjecucionAutomatica);
                        txtFechaHoraEjecucion.Text = fecha;
                        // In edit mode the alert code and its description are disabled once
                        // loaded, so the record's key cannot be changed from this screen.
                        if (txtCodAlerta.Text != "")
                        {
                            this.txtAlerta.Text = miAlerta.ObtenerDatoAlerta(txtCodAlerta.Text, "ALERTA");
                            this.txtAlerta.Enabled = false;
                            this.txtCodAlerta.Enabled = false;
                        }
                        if (!miRow.IsUsuarioResponsableNull())
                        {
                            txtUsuarioResponsable.Text = miRow.UsuarioResponsable.ToString(); ;
                            // Running the validator fills the user's description. If the user no
                            // longer exists, it throws, and the catch below shows the message.
                            ValidarUsuarioResponsable();
                        }
                        if (!miRow.IsUsuarioSupervisorNull())
                        {
                            txtUsuarioSupervisor.Text = miRow.UsuarioSupervisor.ToString(); ;
                            ValidarUsuarioSupervisor();
                        }
                        // Any value other than "S" selects the "No" item.
                        if (miRow.EnviarCorreo.ToString() == "S")
                            rblEnviarCorreo.Items.FindByText("Si").Selected = true;
                        else
                            rblEnviarCorreo.Items.FindByText("No").Selected = true;
                    }
                    //Un problema si no tiene un valor 
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + miDt.Rows.Count.ToString();
                }
            }
            catch (ApplicationException ex)
            {

                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "AlertaSuscripcionUC");
            }
            catch (Exception ex)
            {

                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "AlertaSuscripcionUC");
            }
        }


        /// <summary>
        /// Fires on postback when the alert code box changes, for example after the search button
        /// fills it. A non-empty code gets its description from ObtenerDatoAlerta, and a blank code
        /// clears the description.
        /// </summary>
        private void txtCodAlerta_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                using (AlertaBD miAlerta = new AlertaBD(this.Motor))
                {
                    //Busca la descripcion del Codigo
                    if (txtCodAlerta.Text != "")
                        this.txtAlerta.Text = miAlerta.ObtenerDatoAlerta(txtCodAlerta.Text, "ALERTA");
                    else
                        this.txtAlerta.Text = "";
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "AlertaSuscripcionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "AlertaSuscripcionUC");
            }
        }
        /// <summary>
        /// Changing the frequency only clears the message label. The value itself is checked when
        /// the form is submitted.
        /// </summary>
        private void txtFrecuencia_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
        }
        /// <summary>
        /// Clears the description first, so a description left over from an earlier user cannot
        /// make a new entry look valid. Example: if the box is blank or DescripcionUsuario returns
        /// "", the description stays "" and the method throws "El Usuario Responsable NO existe".
        /// </summary>
        private void ValidarUsuarioResponsable()
        {
            this.txtDescripcionUsuarioResponsable.Text = "";
            using (AlertaBD miAlerta = new AlertaBD(this.Motor))
            {
                //Busca la descripcion del Codigo
                if (txtUsuarioResponsable.Text != "")
                    this.txtDescripcionUsuarioResponsable.Text = miAlerta.DescripcionUsuario(txtUsuarioResponsable.Text);
                if (this.txtDescripcionUsuarioResponsable.Text == "")
                    throw new ApplicationException("El Usuario Responsable NO existe");
            }
        }
        /// <summary>
        /// Works the same way as ValidarUsuarioResponsable, but for the supervisor box and its
        /// description.
        /// </summary>
        private void ValidarUsuarioSupervisor()
        {
            this.txtDescripcionUsuarioSupervisor.Text = "";
            using (AlertaBD miAlerta = new AlertaBD(this.Motor))
            {
                //Busca la descripcion del Codigo
                if (txtUsuarioSupervisor.Text != "")
                    this.txtDescripcionUsuarioSupervisor.Text = miAlerta.DescripcionUsuario(txtUsuarioSupervisor.Text);
                if (this.txtDescripcionUsuarioSupervisor.Text == "")
                    throw new ApplicationException("El Usuario Supervisor NO existe");
            }
        }

        /// <summary>
        /// Shows any validation failure in lblMensajes. Unlike the other handlers in this class, it
        /// passes "AH" and "MensajeErrorUC" to EventoCatch.
        /// </summary>
        protected void txtUsuarioSupervisor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                ValidarUsuarioSupervisor();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "AH", "MensajeErrorUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "AH", "MensajeErrorUC");
            }
        }
        /// <summary>
        /// Works the same way as the supervisor handler, but for the responsible user box.
        /// </summary>
        protected void txtUsuarioResponsable_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                ValidarUsuarioResponsable();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "AH", "MensajeErrorUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "AH", "MensajeErrorUC");
            }
        }

        /// <summary>
        /// Configurar Ver ABMC
        /// </summary>
        public override void Configuracion()
        {
            // Passes true for all four flags of the base class's button setup.
            this.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Does nothing when either hidden key field is empty, which is the case in insert mode or
        /// before a record has been loaded. The subscription is deleted by connection and alert
        /// code, and the occurrences are then deleted by alert code alone.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            if (!hdCodAlerta.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodConexion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                using (var miAlerta = new AlertaBD(this.Motor))
                {
                    miAlerta.BorrarAlertaSuscripcion(hdCodConexion.Value, hdCodAlerta.Value);
                    miAlerta.BorrarAlertaOcurrencia(hdCodAlerta.Value);
                }
        }
    }
}
