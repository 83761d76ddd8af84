/*
 * Filters education establishments and their dependencies by dependency code, establishment code,
 * zone, shift and dependency type, and shows the result in a shared grid. It also deletes an
 * entry, but only when that entry's VALORGRUPO lookup comes back empty. InitializeComponent,
 * called from OnInit, attaches the change, click, Load and Init handlers, and the Init handler
 * creates the Motor that every process call uses. On each request Page_Load sets up the lookup
 * buttons and shows or hides the establishment panel according to the dependency type; the code
 * boxes then check their codes against EstablecimientoEducativoPrc and fill in the names. The
 * search button and a successful delete both run CargarFiltro, and errors are shown in
 * lblMensajes.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;

namespace EvbeLio.EO.Web
{
    ///<summary>Presentación de filtro de establecimientoEducativo.</summary>
    public class EstablecimientoEducativoFltUc : IUserControlFiltro
    {
        #region "Controles"
        protected Button btnCodDependencia;
        protected Label lblMensajes;
        protected TextBox txtCodDependencia;
        protected TextBox txtDependencia;
        protected DropDownList ddlZona;
        protected DropDownList ddlJornada;
        protected Button btnAceptar;
        protected LinkButton lkbNuevo;
        protected Button btnCodEstablecimiento;
        protected TextBox txtCodEstablecimiento;
        protected DropDownList ddlTipoDependencia;
        protected Label lblDependencia;
        protected Label lblEstablecimiento;
        protected TextBox txtEstablecimiento;
        protected Panel pnlEstablecimiento;
        protected FiltroEstandarUC FiltroEstandarUC1;
        #endregion

        #region "Variables"
        /// <summary>
        /// Created by the Init handler from the session certificate; it is null until Init has run.
        /// </summary>
        Motor Motor;
        #endregion

        #region "Eventos UserControl"
        void Page_Load(object sender, EventArgs e)
        {
            // Both lookup buttons open the same Dependencia_TEO search, and each writes the code
            // and name into its own pair of text boxes, found by client ID.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodDependencia.Attributes.Add("onclick", BuscarJs.BuscarIl("Dependencia_TEO", "CodDependencia", "Dependencia", "", txtCodDependencia.ClientID, txtDependencia.ClientID));
            btnCodEstablecimiento.Attributes.Add("onclick", BuscarJs.BuscarIl("Dependencia_TEO", "CodDependencia", "Dependencia", "", txtCodEstablecimiento.ClientID, txtEstablecimiento.ClientID));

            // The shift list is bound only on the first request, so a postback does not reset the
            // chosen shift.
            if (!Page.IsPostBack)
            {
                //Jornadas...
                JornadaLsSel oJornadaLsSel = new JornadaLsSel(Motor, true);
                oJornadaLsSel.CargarDatos();
                ddlJornada.DataSource = oJornadaLsSel.DataSource;
                ddlJornada.DataTextField = oJornadaLsSel.DataTextField;
                ddlJornada.DataValueField = oJornadaLsSel.DataValueField;
                ddlJornada.DataBind();
            }
            // Visibility follows the displayed text "Sede" on every load, so the panel matches the
            // selection even when no change event fires; the dropdown needs a selected item, or
            // SelectedItem is null here.
            if (ddlTipoDependencia.SelectedItem.Text == "Sede")
            {
                pnlEstablecimiento.Visible = true;
            }
            else
            {
                pnlEstablecimiento.Visible = false;
            }
        }

        void EstablecimientoEducativoFltUC_Init(object sender, EventArgs e)
        {
            // The session certificate is cast and passed to Motor; a missing entry arrives as
            // null.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        #region "Eventos Izquierda"

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit raises Init, so the Init handler runs
            // inside this same call and Motor exists by Load; attaching them after base.OnInit
            // would leave Motor null.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// The TextChanged handlers fire on a postback only when a box's text differs from what was
        /// last rendered.
        /// </summary>
        private void InitializeComponent()
        {
            txtCodDependencia.TextChanged += new EventHandler(txtCodDependencia_TextChanged);
            ddlTipoDependencia.SelectedIndexChanged += new EventHandler(ddlTipoDependencia_SelectedIndexChanged);
            txtCodEstablecimiento.TextChanged += new EventHandler(txtCodEstablecimiento_TextChanged);
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(EstablecimientoEducativoFltUC_Init);
        }
        ///<summary>Evento cuando cambia el texto del campo del CodDependencia.</summary> 
        private void txtCodDependencia_TextChanged(Object sender, EventArgs e)
        {
            try
            {
                using (EstablecimientoEducativoPrc establecimientoEducativoPrc = new EstablecimientoEducativoPrc(Motor))
                {
                    // ValidaDependencia returns the dependency name, and a blank result is treated
                    // as no match.
                    string nomDependencia = establecimientoEducativoPrc.ValidaDependencia(txtCodDependencia.Text);

                    if (string.IsNullOrWhiteSpace(nomDependencia))
                    {
                        // An unknown dependency clears the establishment code and name before the
                        // message is raised; the dependency name box keeps its old text.
                        txtCodEstablecimiento.Text = "";
                        txtEstablecimiento.Text = "";
                        throw new ApplicationException("La Dependencia no existe");
                    }

                    txtDependencia.Text = nomDependencia;

                    if (pnlEstablecimiento.Visible)
                    {
                        if(string.IsNullOrWhiteSpace(txtCodDependencia.Text))
                        throw new ApplicationException("El Código de Dependencia no es válido");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks show the helper's text, with module "EO" and this control's
                // name.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
        }

        

        ///<summary>Evento cuando cambia el texto del campo de CodEstablecimiento.</summary> 
        private void txtCodEstablecimiento_TextChanged(Object sender, EventArgs e)
        {
            try
            {
                using (EstablecimientoEducativoPrc establecimientoEducativoPrc = new EstablecimientoEducativoPrc(Motor))
                {
                    // The same check as for the dependency, made against ValidaEstablecimiento.
                    string nomEstablecimiento = establecimientoEducativoPrc.ValidaEstablecimiento(txtCodEstablecimiento.Text);

                    if (string.IsNullOrWhiteSpace(nomEstablecimiento))
                    {
                        // An unknown establishment clears its own code and name before the message
                        // is raised.
                        txtCodEstablecimiento.Text = "";
                        txtEstablecimiento.Text = "";
                        throw new ApplicationException("El establecimiento no existe");
                    }

                    txtEstablecimiento.Text = nomEstablecimiento;

                    if (pnlEstablecimiento.Visible)
                    {
                        if (string.IsNullOrWhiteSpace(txtCodEstablecimiento.Text))
                            throw new ApplicationException("El Código de Establecimiento no es válido");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
        }

        ///<summary>Evento cuando cambia el valor de el tipo de dependencia Dependencia/Sede.</summary> 
        private void ddlTipoDependencia_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Runs after Page_Load has already set the panel; the added work here is clearing the
            // establishment fields when the type is not Sede, so a hidden establishment code does
            // not reach CargarFiltro.
            if (ddlTipoDependencia.SelectedItem.Text == "Sede")
            {
                pnlEstablecimiento.Visible = true;
            }
            else
            {
                pnlEstablecimiento.Visible = false;
                txtCodEstablecimiento.Text = string.Empty;
                txtEstablecimiento.Text = string.Empty;
            }
        }

        /// <summary>Carga el grid de busqueda con los establecimientos filtrados.
        /// </summary>
        private void CargarFiltro()
        {
            try
            {
                using (EstablecimientoEducativoPrc dependenciaPrc = new EstablecimientoEducativoPrc(Motor))
                {
                    // The filter uses the two codes plus the selected zone, shift and type; the
                    // name boxes are for display only and are not passed.
                    System.Data.IDbCommand dbCommand = dependenciaPrc.CargarFiltro(txtCodDependencia.Text, txtCodEstablecimiento.Text, ddlZona.SelectedValue, ddlJornada.SelectedValue, ddlTipoDependencia.SelectedValue);

                    // FiltroEstandarUC1 runs the command and fills its grid; then the consult and
                    // delete columns are shown, using the indexes it exposes.
                    FiltroEstandarUC1.CargarDatosCommand(dbCommand);

                    GridView grdFiltro = (GridView)FiltroEstandarUC1.FiltroRegilla;
                    grdFiltro.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = true;
                    grdFiltro.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = true;

                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
        }
        #endregion

        #region "Eventos Derecha"
        

        private void btnAceptar_Click(System.Object sender, System.EventArgs e)
        {
            // A search runs the filter directly, with no form validation; the code boxes are
            // checked only by their change handlers.
            CargarFiltro();
        }
        #endregion

        #region "Eventos IUserControl"

        ///<summary>Establece los botones de consulta, eliminar y limpiar.</summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        ///<Summary>Operación del evento eliminar del establecimiento.</Summary>
        ///<param name = "ParametrosReservados">Parámetros reservados en el sesionparams.</param>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (EstablecimientoEducativoPrc establecimientoEducativoPrc = new EstablecimientoEducativoPrc(Motor))
                {
                    // Deletion goes ahead only when ObtenerCampoValorGrupo for "ELEMENTO" and this
                    // code returns an empty string; any other value blocks it with a message. A
                    // missing CODDEPENDENCIA key throws KeyNotFoundException, which the general
                    // catch reports.
                    if (establecimientoEducativoPrc.ObtenerCampoValorGrupo("ELEMENTO", ParametrosReservados["CODDEPENDENCIA"]).Equals(""))
                    {
                        // The grid is reloaded only after a successful delete.
                        establecimientoEducativoPrc.Eliminar(ParametrosReservados["CODDEPENDENCIA"]);
                        //Recarga el filtro...
                        CargarFiltro();
                    }
                    else
                    {
                        throw new ApplicationException("El establecimiento tiene datos creados en la tabla VALORGRUPO");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoFltUC");
            }
        }

        ///<summary>Operación que realiza el documento.</summary>
        public override void Exportar()
        {
            // Export is delegated to the shared filter control.
            FiltroEstandarUC1.Exportar();
        }

        ///<summary>Operación que realiza el documento.</summary>
        ///<param name="ParametrosReservados">Parámetros reservados en el sesionparams</param>
        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion


    }
}
