/*
 * Creates, edits and deletes one concept record, with its type, flags, third party (tercero), fund
 * type, base concept, novelty settings and optional intervention data. Motor is built in the Init
 * handler from the session certificate, and every configuration read, lookup and save goes through
 * it, so it must exist before Page_Load runs. On the first request Page_Load fills the fund-type
 * list, applies TipoConcepto and, in mode "U", loads the record through CargarDatos. On later
 * postbacks the field handlers look up codes and show a description or a message in lblMensajes.
 * btnAceptar_Click validates the form, turns empty fields into DBNull and inserts or updates
 * through ConceptoPrc depending on the Modo request parameter, while Eliminar deletes the code
 * kept in hdCodConcepto.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    /// <summary>
    /// Overrides Configuracion and Eliminar and uses the inherited RedireccionDesdeCRUD and
    /// ConfigurarBotones helpers. ASP.NET builds a new instance on each request, so the private
    /// fields below hold values only for that request. Configuration 6079 switches the intervention
    /// controls on or off on every request, and configuration 1227 lists the concept types that
    /// need a third party.
    /// </summary>
    public class ConceptoUC : IUserControl
    {
        #region Controles
        protected TextBox txtObs;
        protected TextBox txtCodConcepto;
        protected TextBox txtConcepto;
        protected Panel pnlCaracteristica;
        protected TextBox txtCodConceptoBase;
        protected Button btnCodConceptoBase;
        protected DropDownList ddlTipoConcepto;
        protected CheckBox chkActivo;
        protected CheckBox chkEsGravable;
        protected TextBox txtConceptoBase;
        protected Panel pnlTercero;
        protected TextBox txtCodTercero;
        protected Button btnCodTercero;
        /// <summary>
        /// Holds the description found for txtCodTercero, not the code itself;
        /// txtTerceroIntervencion_TextChanged compares against the text in this box.
        /// </summary>
        protected TextBox txtTercero;
        protected DropDownList ddlTipoTercero;
        protected DropDownList ddlCodFondoTipo;
        protected DropDownList ddlDescuentoLibranzaTipo;
        protected Panel pnlNovedad;
        protected TextBox txtCodUnidadNovedad;
        protected Button btnCodUnidadNovedad;
        protected TextBox txtUnidadNovedad;
        protected TextBox txtCodReglaValidacion;
        protected Button btnCodReglaValidacion;
        protected TextBox txtReglaValidacion;
        protected TextBox txtCodDominio;
        protected Button btnCodDominio;
        protected TextBox txtDominio;
        protected TextBox txtObsConcepto;
        protected CheckBox chkEsNovedad;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected Label lblTipo;
        protected Label lblDescuentoLibranza;
        protected Label lblTercero;
        protected Label lblTipoFondo;
        protected TextBox txtFuncionNovedad;
        protected TextBox txtPrioridadDescuento;
        protected CheckBox chkEsDeducibleRetencion;
        protected CheckBox chkProvisionable;
        protected CheckBox chkEsBeneficio;
        protected CheckBox chkAjustable;
        protected CheckBox chkIntervenido;
        protected Panel pnlTerceroIntervencion;
        protected Panel pnlIntervencion;
        protected TextBox txtTerceroIntervencion;
        protected Button btnTerceroIntervencion;
        protected TextBox txtTerceroIntervencion2;
        protected Label lblCodigoProceso;
        protected TextBox txtCodigoProceso;
        /// <summary>
        /// Keeps the code loaded in mode "U" across postbacks. Eliminar deletes whatever code this
        /// field holds and does nothing when it is empty.
        /// </summary>
        protected HiddenField hdCodConcepto;
        protected CheckBox chkEsPrestacionGALBEDEX;
        protected CheckBox chkEsSalarial;
        #endregion

        #region Variables
        /// <summary>
        /// Modo request parameter, read again on every Page_Load. "I" inserts and "U" loads and
        /// then updates; other values reach neither save call.
        /// </summary>
        private String sModo;
        /// <summary>
        /// Data engine created in ConceptoUC_Init. Configuration reads, description lookups and
        /// every BD and Prc object take it as their argument.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Set only by CargarDatos, when a record has an intervention tercero but a null
        /// Intervenido flag. While it is true, chkIntervenido_CheckedChanged changes nothing.
        /// </summary>
        private bool bSoloTercero = false;
        #endregion

        /// <summary>
        /// Runs in this order: the anti-forgery check, the mode read, the search buttons,
        /// first-load binding and loading, then the 6079 visibility switch. The switch runs on
        /// every request, postbacks included.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks are checked against the anti-forgery token; the first GET is not.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The rethrow ends Page_Load, so this request sets no mode, no search scripts and
                // no data.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Page.Request.Params["Modo"];
            
            // Each search button gets an onclick built from the client IDs of the code box and the
            // description box it fills. An empty first argument is passed to every builder.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodTercero.Attributes.Add("onclick", BuscarCLJs.BuscarTercerosIl("", txtCodTercero.ClientID, txtTercero.ClientID));
            btnCodConceptoBase.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoIl("", txtCodConceptoBase.ClientID, txtConceptoBase.ClientID));
            btnCodUnidadNovedad.Attributes.Add("onclick", BuscarCLJs.BuscarUnidadNovedadIl("", txtCodUnidadNovedad.ClientID, txtUnidadNovedad.ClientID));
            btnCodReglaValidacion.Attributes.Add("onclick", BuscarCLJs.BuscarReglaValidacionIl("", txtCodReglaValidacion.ClientID, txtReglaValidacion.ClientID));
            btnCodDominio.Attributes.Add("onclick", BuscarCLJs.BuscarDominioIl("", txtCodDominio.ClientID, txtDominio.ClientID));
            // The intervention search fills txtTerceroIntervencion and txtTerceroIntervencion2,
            // the same pair that txtTerceroIntervencion_TextChanged reads and writes.
            btnTerceroIntervencion.Attributes.Add("onclick", BuscarCLJs.BuscarTercerosIl("", txtTerceroIntervencion.ClientID, txtTerceroIntervencion2.ClientID));

            if (!Page.IsPostBack)
            {
                // The fund-type list must be bound before TipoConcepto and CargarDatos, because
                // both select its items by value. The loader is disposed right after binding.
                using (FondoTipoLsSel Cargar = new FondoTipoLsSel(Motor, true))
                {
                    Cargar.CargarDatos();
                    ddlCodFondoTipo.DataSource = Cargar.DataSource;
                    ddlCodFondoTipo.DataTextField = Cargar.DataTextField;
                    ddlCodFondoTipo.DataValueField = Cargar.DataValueField;
                    ddlCodFondoTipo.DataBind();
                }

                // Applies the rules of the type selected when the page first loads. In mode "U",
                // CargarDatos calls TipoConcepto again after selecting the stored type.
                TipoConcepto();
                if (sModo == "U")
                {
                    // The code is kept in the hidden field so that Eliminar and later postbacks
                    // still know which record is open.
                    hdCodConcepto.Value = Page.Request.Params["CodConcepto"];
                    CargarDatos(hdCodConcepto.Value);
                }
                else
                    chkActivo.Checked = true;
            }
            // Configuration 6079 is read with default "N". When it is off, every intervention
            // control is hidden and the intervention search button is disabled, on each request.
            if (Motor.LeerConfiguracion(6079, "N") == "N")
            {
                pnlTerceroIntervencion.Visible = false;
                pnlIntervencion.Visible = false;
                chkIntervenido.Visible = false;
                txtTerceroIntervencion.Visible = false;
                txtTerceroIntervencion2.Visible = false;
                btnTerceroIntervencion.Visible = false;
                btnTerceroIntervencion.Enabled = false; /*mostrar_esconder*/
                lblCodigoProceso.Visible = false;
                txtCodigoProceso.Visible = false;
            }
        }


        #region Methods

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
        /// ConceptoUC_Init is attached inside InitializeComponent. In the reverse order Motor would
        /// stay null, and Page_Load would fail at its first use of Motor.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Wires the change, click, Load and Init handlers by hand. chkEsGravable_CheckedChanged is
        /// wired here but has an empty body.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.ddlTipoConcepto.SelectedIndexChanged += new System.EventHandler(this.ddlTipoConcepto_SelectedIndexChanged);
            this.chkEsGravable.CheckedChanged += new System.EventHandler(this.chkEsGravable_CheckedChanged);
            this.chkEsNovedad.CheckedChanged += new System.EventHandler(this.chkEsNovedad_CheckedChanged);
            this.chkEsDeducibleRetencion.CheckedChanged += new System.EventHandler(this.chkEsDeducibleRetencion_CheckedChanged);
            this.txtCodConceptoBase.TextChanged += new System.EventHandler(this.txtCodConceptoBase_TextChanged);
            this.ddlTipoTercero.SelectedIndexChanged += new System.EventHandler(this.ddlTipoTercero_SelectedIndexChanged);
            this.txtCodTercero.TextChanged += new System.EventHandler(this.txtCodTercero_TextChanged);
            this.txtCodUnidadNovedad.TextChanged += new System.EventHandler(this.txtCodUnidadNovedad_TextChanged);
            this.txtCodReglaValidacion.TextChanged += new System.EventHandler(this.txtCodReglaValidacion_TextChanged);
            this.txtCodDominio.TextChanged += new System.EventHandler(this.txtCodDominio_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConceptoUC_Init);
            this.chkIntervenido.CheckedChanged += new System.EventHandler(this.chkIntervenido_CheckedChanged);
            this.txtTerceroIntervencion.TextChanged += new System.EventHandler(this.txtTerceroIntervencion_TextChanged);
        }

        /// <summary>
        /// Runs once per request, before Page_Load. It casts the session certificate to the HG
        /// certificate type expected by Motor.
        /// </summary>
        private void ConceptoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Shows the novelty panel, with its unit, validation-rule and domain lookups, only while
        /// the box is checked. CargarDatos sets the same visibility when it loads a record whose
        /// EsNovedad is "S".
        /// </summary>
        private void chkEsNovedad_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkEsNovedad.Checked)
                pnlNovedad.Visible = true;
            else
                pnlNovedad.Visible = false;

        }

        /// <summary>
        /// Resets the tercero and fund selections, then applies the rules of the selected concept
        /// type. Configuration 1227 (default "N") is a comma-separated list of the types that need
        /// a third party. Split keeps each item exactly as written, so "D, A" yields "D" and " A",
        /// and " A" does not match the type "A". With the default value the list holds only "N".
        /// </summary>
        public void TipoConcepto()
        {
            String sTipoTerceroDescuentos = Motor.LeerConfiguracion(1227, "N");
            List<string> sTiposDescuentos = new List<string>(sTipoTerceroDescuentos.Split(','));

            // FindByValue("") picks the blank item. If the list has no blank item, IndexOf(null)
            // gives -1.
            ddlTipoTercero.SelectedIndex = ddlTipoTercero.Items.IndexOf(ddlTipoTercero.Items.FindByValue(""));
            txtCodTercero.Text = "";
            txtTercero.Text = "";
            ddlCodFondoTipo.SelectedIndex = ddlCodFondoTipo.Items.IndexOf(ddlCodFondoTipo.Items.FindByValue(""));

            // Type "I" forces a priority of 0 and locks the box. Type "D" starts at 0, leaves the
            // box editable and shows the libranza list. Any other type gets -1 and a locked box. A
            // locked priority skips the minimum check in btnAceptar_Click, which is the only
            // reason 0 and -1 pass there.
            if (ddlTipoConcepto.SelectedItem.Value == "I")
            {
                txtPrioridadDescuento.Text = "0";
                txtPrioridadDescuento.Enabled = false;

                lblDescuentoLibranza.Visible = false ;
                ddlDescuentoLibranzaTipo.Visible = false;
            }
            else if (ddlTipoConcepto.SelectedItem.Value == "D")
            {
                txtPrioridadDescuento.Text = "0";
                txtPrioridadDescuento.Enabled = true;
                lblDescuentoLibranza.Visible = true;
                ddlDescuentoLibranzaTipo.Visible = true;
            }
            else
            {
                txtPrioridadDescuento.Text = "-1";
                txtPrioridadDescuento.Enabled = false;
                lblDescuentoLibranza.Visible = false;
                ddlDescuentoLibranzaTipo.Visible = false;
            }

            // A listed type makes tercero type and code required and editable. The fund list is
            // not enabled here; only TipoTercero enables it, when "F" is chosen. An unlisted type
            // locks the tercero controls and the fund list.
            if (sTiposDescuentos.Contains(ddlTipoConcepto.SelectedValue))
            {
                lblTipo.CssClass = "FormaEtiqueta";
                lblTercero.CssClass = "FormaEtiqueta";
                ddlTipoTercero.Enabled = true;
                txtCodTercero.Enabled = true;
                btnCodTercero.Enabled = true;
                lblTipoFondo.CssClass = "FormaEtiquetaOpcional";
            }
            else
            {
                lblTipo.CssClass = "FormaEtiquetaOpcional";
                lblTercero.CssClass = "FormaEtiquetaOpcional";
                lblTipoFondo.CssClass = "FormaEtiquetaOpcional";
                ddlTipoTercero.Enabled = false;
                txtCodTercero.Enabled = false;
                btnCodTercero.Enabled = false;
                ddlCodFondoTipo.Enabled = false;
            }
        }

        /// <summary>
        /// Applies the chosen tercero type. "F" needs a fund type and no tercero code, "J" needs
        /// neither, and "O" needs a tercero code that is typed or searched. Every branch clears the
        /// tercero code and description, so CargarDatos must call this before it fills them. Any
        /// other value, including the blank item, changes nothing.
        /// </summary>
        public void TipoTercero()
        {
            if (ddlTipoTercero.SelectedItem.Value == "F")
            {
                ddlCodFondoTipo.Enabled = true;
                lblTipoFondo.CssClass = "FormaEtiqueta";
                lblTercero.CssClass = "FormaEtiquetaOpcional";
                // ReadOnly still posts the box but prevents typing. It stays read-only until "O"
                // is chosen.
                txtCodTercero.ReadOnly = true;
                btnCodTercero.Enabled = false;
                txtCodTercero.Text = "";
                txtTercero.Text = "";
            }

            if (ddlTipoTercero.SelectedItem.Value == "J")
            {
                ddlCodFondoTipo.Enabled = false;
                // The fund list is reset to the blank item, so a fund chosen earlier is not saved
                // for "J" or "O".
                ddlCodFondoTipo.SelectedIndex = ddlCodFondoTipo.Items.IndexOf(ddlCodFondoTipo.Items.FindByValue(""));
                lblTipoFondo.CssClass = "FormaEtiquetaOpcional";
                lblTercero.CssClass = "FormaEtiquetaOpcional";
                txtCodTercero.ReadOnly = true;
                btnCodTercero.Enabled = false;
                txtCodTercero.Text = "";
                txtTercero.Text = "";
            }

            if (ddlTipoTercero.SelectedItem.Value == "O")
            {
                ddlCodFondoTipo.Enabled = false;
                ddlCodFondoTipo.SelectedIndex = ddlCodFondoTipo.Items.IndexOf(ddlCodFondoTipo.Items.FindByValue(""));
                lblTipoFondo.CssClass = "FormaEtiquetaOpcional";
                lblTercero.CssClass = "FormaEtiqueta";
                txtCodTercero.ReadOnly = false;
                btnCodTercero.Enabled = true;
                txtCodTercero.Text = "";
                txtTercero.Text = "";
            }
        }

        /// <summary>
        /// Only the tercero rules are reapplied here. TipoConcepto is not called, so the type-based
        /// enabling stays as it was.
        /// </summary>
        private void ddlTipoTercero_SelectedIndexChanged(object sender, EventArgs e)
        {
            TipoTercero();
        }

        /// <summary>
        /// Fills the form from the single row with this code. The steps are ordered because
        /// TipoConcepto and TipoTercero clear fields. The type is selected and TipoConcepto is run
        /// before the priority and tercero are restored. TipoTercero runs before the tercero code
        /// is set. A row count other than one leaves the form unfilled and shows the count.
        /// Exceptions become a message through EventoCatch.
        /// </summary>
        public void CargarDatos(String CodConcepto)
        {
            try
            {
                ConceptoDs.Concepto_TCLDataTable Tabla;
                ConceptoDs.Concepto_TCLRow Fila;

                // One ClasesGeneralesBD instance serves every description lookup in this load. The
                // using statement without braces scopes it over the ConceptoBD block.
                using (ClasesGeneralesBD Valida = new ClasesGeneralesBD(Motor))

                    using (ConceptoBD Obj = new ConceptoBD(Motor))
                    {
                        Obj.Seleccionar(CodConcepto);
                        Tabla = (ConceptoDs.Concepto_TCLDataTable)Obj.DataSource;

                        if (Tabla.Rows.Count == 1)
                        {
                            Fila = Tabla[0];

                            txtCodConcepto.Text = Fila.CodConcepto;
                            txtCodConcepto.Enabled = false;
                            txtConcepto.Text = Fila.Concepto;
                            // A stored value that is not in the list makes FindByValue return
                            // null, which gives index -1.
                            ddlTipoConcepto.SelectedIndex = ddlTipoConcepto.Items.IndexOf(ddlTipoConcepto.Items.FindByValue(Fila.TipoConcepto));
                            ddlDescuentoLibranzaTipo.SelectedIndex = ddlDescuentoLibranzaTipo.Items.IndexOf(ddlDescuentoLibranzaTipo.Items.FindByValue(Fila.DescuentoLibranzaTipo));

                            // Reapplies the type rules for the stored type. This resets the
                            // priority to 0 or -1, so the stored priority is restored further
                            // down.
                            TipoConcepto();

                            // Checkboxes are only set here, never cleared. A value other than "S"
                            // leaves a box as it was.
                            if (Fila.Activo == "S")
                                chkActivo.Checked = true;

                            if (Fila.EsGravable == "S")
                                chkEsGravable.Checked = true;

                            if (Fila.EsSalarial == "S")
                                chkEsSalarial.Checked = true;

                            if (Fila.EsNovedad == "S")
                            {
                                chkEsNovedad.Checked = true;
                                pnlNovedad.Visible = true;

                                // Each stored code gets its description from the matching Valida
                                // method. A null column leaves both the code box and the
                                // description box empty.
                                if (!Fila.IsCodUnidadNovedadNull())
                                {
                                    txtCodUnidadNovedad.Text = Fila.CodUnidadNovedad;
                                    txtUnidadNovedad.Text = Valida.ValidaUnidadNovedad(txtCodUnidadNovedad.Text);
                                }

                                if (!Fila.IsCodReglaValidacionNull())
                                {
                                    txtCodReglaValidacion.Text = Fila.CodReglaValidacion;
                                    txtReglaValidacion.Text = Valida.ValidaReglaValidacion(txtCodReglaValidacion.Text);
                                }

                                if (!Fila.IsCodDominioNull())
                                {
                                    txtCodDominio.Text = Fila.CodDominio;
                                    txtDominio.Text = Valida.ValidaDominio(txtCodDominio.Text);
                                }
                            }

                            // Only type "D" restores the stored priority. Other types keep the 0
                            // or -1 that TipoConcepto set.
                            if (ddlTipoConcepto.SelectedItem.Value == "D")
                                txtPrioridadDescuento.Text = Fila.PrioridadDescuento.ToString();

                            if (Fila.EsDeducibleRetencion == "S")
                                chkEsDeducibleRetencion.Checked = true;

                            if (Fila.Ajustable == "S")
                                chkAjustable.Checked = true;

                            if (Fila.EsBeneficio == "S")
                                chkEsBeneficio.Checked = true;

                            // A null column reads as unchecked. The null test comes first because
                            // reading a null column of a typed DataSet throws.
                            chkEsPrestacionGALBEDEX.Checked = !Fila.IsEsPrestacionGALBEDEXNull() && Fila.EsPrestacionGALBEDEX == "S";

                            if (!Fila.IsCodConceptoBaseNull())
                            {
                                txtCodConceptoBase.Text = Fila.CodConceptoBase;
                                txtConceptoBase.Text = Valida.ValidaConcepto(txtCodConceptoBase.Text);
                            }

                            // TipoTercero runs here so that it clears the tercero fields before
                            // the stored tercero code is set below.
                            if (!Fila.IsTipoTerceroNull())
                            {
                                ddlTipoTercero.SelectedIndex = ddlTipoTercero.Items.IndexOf(ddlTipoTercero.Items.FindByValue(Fila.TipoTercero));
                                TipoTercero();
                            }

                            // A libranza type other than "N" locks both the concept type and the
                            // libranza list, so an existing record with one cannot change either.
                            if(Fila.DescuentoLibranzaTipo.ToString() != "N")
                            {
                                InhabilitarCampos();
                            }
                            else
                            {
                                HabilitarCampos();
                            }

                            if (!Fila.IsCodTerceroNull())
                            {
                                txtCodTercero.Text = Fila.CodTercero.ToString();
                                // The stored code is turned into text and parsed back to decimal
                                // for the description lookup.
                                txtTercero.Text = Valida.ValidaTercero(decimal.Parse(txtCodTercero.Text));
                            }

                            if (!Fila.IsCodFondoTipoNull())
                                ddlCodFondoTipo.SelectedIndex = ddlCodFondoTipo.Items.IndexOf(ddlCodFondoTipo.Items.FindByValue(Fila.CodFondoTipo.ToString()));

                            if (!Fila.IsObsConceptoNull())
                                txtObsConcepto.Text = Fila.ObsConcepto;

                            if (!Fila.IsFuncionNovedadNull())
                            {
                                txtFuncionNovedad.Text = Fila.FuncionNovedad.ToString();
                            }

                            // Intervention data loads only when configuration 6079 is "S".
                            // Intervenido "S" shows the panel and its fields, and reports a
                            // missing tercero or process code in lblMensajes. Intervenido "N"
                            // shows the tercero fields only if a tercero is stored. A null flag
                            // with a stored tercero shows those fields and sets bSoloTercero.
                            if (Motor.LeerConfiguracion(6079, "N") == "S")
                            {
                                if (!Fila.IsIntervenidoNull()) //Concepto intervenido
                                {
                                    if (Fila.Intervenido == "S")
                                    {//intervenido == si
                                        pnlIntervencion.Visible = true;
                                        chkIntervenido.Checked = true;
                                        if (!Fila.IsCodTerceroIntervencionNull())
                                        {
                                            txtTerceroIntervencion.Text = Fila.CodTerceroIntervencion.ToString(); //tercero intervencion
                                            // The intervention tercero gets its description from
                                            // ValidaTercero, the same lookup used for the main
                                            // tercero.
                                            txtTerceroIntervencion2.Text = Valida.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                                            pnlTerceroIntervencion.Visible = true;
                                            txtTerceroIntervencion.Visible = true;
                                            btnTerceroIntervencion.Visible = true;
                                            txtTerceroIntervencion2.Visible = true;
                                        }else
                                        {
                                            // If the process code is also missing, the message
                                            // below replaces this one.
                                            lblMensajes.Text = "Error al cargar tercero intervencion";
                                        }

                                        if (!Fila.IsCodigoProcesoNull())
                                        {
                                            txtCodigoProceso.Text = Fila.CodigoProceso; //codigo proceso
                                            lblCodigoProceso.Visible = true;
                                            txtCodigoProceso.Visible = true;
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "No existe codigo proceso para concepto intervenido.";
                                            // The process-code box is shown empty so a code can be
                                            // entered.
                                            txtCodigoProceso.Visible = true;
                                        }
                                    }
                                    else
                                    {// intervenido == no
                                        if (!Fila.IsCodTerceroIntervencionNull())
                                        {
                                            txtTerceroIntervencion.Text = Fila.CodTerceroIntervencion.ToString(); //tercero intervencion
                                            txtTerceroIntervencion2.Text = Valida.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                                            pnlTerceroIntervencion.Visible = true;
                                            txtTerceroIntervencion.Visible = true;
                                            btnTerceroIntervencion.Visible = true;
                                            txtTerceroIntervencion2.Visible = true;
                                            txtCodigoProceso.Visible = true;
                                        }
                                    }
                                }
                                else if (!Fila.IsCodTerceroIntervencionNull())
                                {
                                    txtTerceroIntervencion.Text = Fila.CodTerceroIntervencion.ToString(); //tercero intervencion
                                    txtTerceroIntervencion2.Text = Valida.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                                    pnlTerceroIntervencion.Visible = true;
                                    txtTerceroIntervencion.Visible = true;
                                    btnTerceroIntervencion.Visible = true;
                                    txtTerceroIntervencion2.Visible = true;
                                    txtCodigoProceso.Visible = true;
                                    bSoloTercero = true;
                                }
                            }
                        }
                        else
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + Tabla.Rows.Count.ToString();
                    }
            }
            catch (ApplicationException E)
            {
                // Both exception kinds are handled the same way; the message text comes from
                // EventoCatch.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, E, "CL", "VinculacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VinculacionUC");
            }
        }

        /// <summary>
        /// Called by CargarDatos for records whose libranza type is not "N". It disables the
        /// concept type and libranza lists, and HabilitarCampos turns both back on.
        /// </summary>
        public void InhabilitarCampos()
        {
            ddlTipoConcepto.Enabled = false;
            ddlDescuentoLibranzaTipo.Enabled = false;
        }

        public void HabilitarCampos()
        {
            ddlTipoConcepto.Enabled = true;
            ddlDescuentoLibranzaTipo.Enabled = true;
        }

        /// <summary>
        /// Validates in a fixed order and keeps only the first failure. It then builds the nullable
        /// arguments and the intervention values, and saves only if no message is set. The
        /// intervention checks run after the chain and assign sMensaje directly, so their message
        /// replaces any earlier one.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            String sMensaje = "";
            String sDescuento = "N";

            using (ClasesGeneralesBD ps = new ClasesGeneralesBD(Motor))
            {
                using (ConceptoBD ps1 = new ConceptoBD(Motor))
                {
                    // In each condition the numeric check comes before decimal.Parse, so Parse
                    // only runs on a number. For example, with type "D" and an enabled priority of
                    // "0", EsNumero passes and 0 < 1 gives the "mayor de cero" message. For type
                    // "I" the same 0 is disabled and accepted. Tercero type, tercero code and fund
                    // type are required only for types "D" and "A".
                    if (txtCodConcepto.Text == "")
                        sMensaje = "El Nemónico no es válido";
                    else if (txtConcepto.Text == "")
                        sMensaje = "La Descripción no es válida";
                //#5939 Prioridad de descuento porque si le llega vacio para todos los tipos de conceptos
                    else if (txtPrioridadDescuento.Text == "" || !HG.Comun.Validar.EsNumero(txtPrioridadDescuento.Text))
                        sMensaje = "La Prioridad Descuento debe ser numérica";
                    else if(txtPrioridadDescuento.Enabled && decimal.Parse(txtPrioridadDescuento.Text) < 1 )
                        sMensaje = "La Prioridad Descuento debe ser mayor de cero (0)";
               //#5939 End
                    else if ((ddlTipoConcepto.SelectedItem.Value == "D" || ddlTipoConcepto.SelectedItem.Value == "A") && ddlTipoTercero.SelectedItem.Value == "")
                        sMensaje = "El Tipo Terceno no es válido";
                    else if ((ddlTipoConcepto.SelectedItem.Value == "D" || ddlTipoConcepto.SelectedItem.Value == "A") && ((ddlTipoTercero.SelectedItem.Value == "O") && (txtCodTercero.Text == "")))
                        sMensaje = "El Tercero no es válido";
                    else if ((ddlTipoConcepto.SelectedItem.Value == "D" || ddlTipoConcepto.SelectedItem.Value == "A") && ((ddlTipoTercero.SelectedItem.Value == "F") && (ddlCodFondoTipo.SelectedItem.Value == "")))
                        sMensaje = "El Tipo Fondo no es válido";
                    else if (txtCodConceptoBase.Text != "" && ps.ValidaConcepto(txtCodConceptoBase.Text) == "")
                        sMensaje = "El Concepto Base no existe";
                    else if (txtCodTercero.Text != "" && !HG.Comun.Validar.EsNumero(txtCodTercero.Text))
                        sMensaje = "El Código del Tercero no es válido";
                    else if (txtCodTercero.Text != "" && ps.ValidaTercero(decimal.Parse(txtCodTercero.Text)) == "")
                        sMensaje = "El Tercero no existe";
                    else if (txtCodUnidadNovedad.Text != "" && ps.ValidaUnidadNovedad(txtCodUnidadNovedad.Text) == "")
                        sMensaje = "La Unidad Novedad no existe";
                    else if (txtCodReglaValidacion.Text != "" && ps.ValidaReglaValidacion(txtCodReglaValidacion.Text) == "")
                        sMensaje = "La Regla de Validación no existe";
                    else if (txtCodDominio.Text != "" && ps.ValidaDominio(txtCodDominio.Text) == "")
                        sMensaje = "El Dominio no existe";

                    //Posibles Nulos
                    Object oTercero;
                    // Empty selections and boxes become DBNull.Value, so the save stores null
                    // rather than an empty string. oCodTercero repeats the numeric test because
                    // this code also runs when validation has failed.
                    if (ddlTipoTercero.SelectedItem.Value != "")
                        oTercero = ddlTipoTercero.SelectedItem.Value;
                    else
                        oTercero = DBNull.Value;

                    Object oCodTercero;
                    if (txtCodTercero.Text != "" && HG.Comun.Validar.EsNumero(txtCodTercero.Text))
                        oCodTercero = decimal.Parse(txtCodTercero.Text);
                    else
                        oCodTercero = DBNull.Value;

                    Object oCodFondoTipo;
                    // Fund type values are parsed as decimal, and the blank item maps to DBNull.
                    if (ddlCodFondoTipo.SelectedItem.Value != "")
                        oCodFondoTipo = decimal.Parse(ddlCodFondoTipo.SelectedItem.Value);
                    else
                        oCodFondoTipo = DBNull.Value;

                    Object oCodConceptoBase;
                    if (txtCodConceptoBase.Text != "")
                        oCodConceptoBase = txtCodConceptoBase.Text;
                    else
                        oCodConceptoBase = DBNull.Value;

                    Object oObsConcepto;
                    if (txtObsConcepto.Text != "")
                        oObsConcepto = txtObsConcepto.Text;
                    else
                        oObsConcepto = DBNull.Value;

                    Object oCodUnidadNovedad;
                    if (txtCodUnidadNovedad.Text != "")
                        oCodUnidadNovedad = txtCodUnidadNovedad.Text;
                    else
                        oCodUnidadNovedad = DBNull.Value;

                    Object oCodReglaValidacion;
                    if (txtCodReglaValidacion.Text != "")
                        oCodReglaValidacion = txtCodReglaValidacion.Text;
                    else
                        oCodReglaValidacion = DBNull.Value;

                    Object oCodDominio;
                    if (txtCodDominio.Text != "")
                        oCodDominio = txtCodDominio.Text;
                    else
                        oCodDominio = DBNull.Value;

                    Object oFuncionNovedad;
                    if (txtFuncionNovedad.Text != "")
                        oFuncionNovedad = txtFuncionNovedad.Text;
                    else
                        oFuncionNovedad = DBNull.Value;

                    // Makes the libranza list visible for type "D" before its value is read.
                    if (ddlTipoConcepto.SelectedItem.Value == "D")
                    {
                        lblDescuentoLibranza.Visible = true;
                        ddlDescuentoLibranzaTipo.Visible = true;

                    }
                    // The libranza value is read for every concept type, even when the list is
                    // hidden, and is sent to the save unchanged.
                    sDescuento = ddlDescuentoLibranzaTipo.SelectedItem.Value;

                    /*Concepto intervenido parametrizado*/
                    Object oValConceptoIntervenido; //idParam 6079
                    Object oTerceroIntervencion;
                    Object oProceso;
                    // When 6079 is "S" and the box is checked, the tercero must be numeric and not
                    // "0", and the process code must have at least 23 characters. Unchecked sends
                    // "N" with null tercero and process. When 6079 is off, all three values are
                    // DBNull. For example, a 22-character code gives the 23-character message even
                    // if the tercero is valid.
                    if (Motor.LeerConfiguracion(6079, "N") == "S")
                    {
                        if (chkIntervenido.Checked)
                        {
                            oValConceptoIntervenido = "S";

                            if (txtTerceroIntervencion.Text != "" && HG.Comun.Validar.EsNumero(txtTerceroIntervencion.Text) && txtTerceroIntervencion.Text != "0")
                            {
                                oTerceroIntervencion = decimal.Parse(txtTerceroIntervencion.Text);
                            }
                            else
                            {
                                oTerceroIntervencion = DBNull.Value;
                                sMensaje = "El tercero de intervencion no es válido.";
                            }
                            // The length test alone already excludes an empty box. A code of
                            // exactly 23 characters is the shortest one accepted.
                            if (txtCodigoProceso.Text != "" && txtCodigoProceso.Text.Length >= 23)
                            {   
                                oProceso = txtCodigoProceso.Text;
                            }
                            else
                            {
                                sMensaje = "El código de proceso debe tener mínimo 23 caracteres.";
                                oProceso = DBNull.Value;
                            }                            
                        }
                        else
                        {
                            oValConceptoIntervenido = "N";
                            oTerceroIntervencion = DBNull.Value;
                            oProceso = DBNull.Value;
                        }
                    }
                    else
                    {
                        oValConceptoIntervenido = DBNull.Value;
                        oTerceroIntervencion = DBNull.Value;
                        oProceso = DBNull.Value;
                    }
                    /*END - Concepto intervenido parametrizado*/

                    if (sMensaje == "")
                    {
                        // Both save paths run inside this try. The duplicate-code exception, or
                        // any failure in Insertar or Actualizar, ends up here, and the redirect is
                        // skipped.
                        try
                        {
                            using (ConceptoPrc Obj = new ConceptoPrc(Motor))
                            {
                                // Mode "I" first checks for an existing concept with the trimmed
                                // code; a non-blank description means it exists. The
                                // ApplicationException thrown here is shown through EventoCatch
                                // below.
                                if (sModo == "I")
                                {
                                    if (!String.IsNullOrWhiteSpace(ps.ValidaConcepto(txtCodConcepto.Text.Trim())))
                                    {
                                        throw new System.ApplicationException("El concepto ya existe.");
                                    }
                                    //inserta concepto
                                    Obj.Insertar    (txtCodConcepto.Text, txtConcepto.Text, ddlTipoConcepto.SelectedItem.Value, decimal.Parse(txtPrioridadDescuento.Text)
                                                    , chkEsNovedad.Checked ? "S" : "N", chkEsGravable.Checked ? "S" : "N", chkEsDeducibleRetencion.Checked ? "S" : "N"
                                                    , chkActivo.Checked ? "S" : "N", oTercero, oCodTercero, oCodFondoTipo, oCodConceptoBase, oObsConcepto, oCodUnidadNovedad, oCodReglaValidacion
                                                    , oCodDominio, DBNull.Value, "N", chkAjustable.Checked ? "S" : "N", "N", "N", "N", 0, 0, chkEsBeneficio.Checked ? "S" : "N", sDescuento, oValConceptoIntervenido, oTerceroIntervencion, oProceso
                                                   ,chkEsPrestacionGALBEDEX.Checked ? "S" : "N", chkEsSalarial.Checked ? "S" : "N"
                                        );

                                    // After an insert, the redirect carries the new code to the
                                    // ConceptoGrupoDetUC control.
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=CLCN&IdControl=CL/ConceptoGrupoDetUC&CodConcepto=" + txtCodConcepto.Text);
                                }

                                // Actualizar takes the same arguments as Insertar except one: it
                                // receives oFuncionNovedad where Insertar receives DBNull.Value.
                                // The fixed "N" and 0 arguments are the same in both calls.
                                if (sModo == "U")
                                {
                                    //actualiza concepto
                                    Obj.Actualizar  (txtCodConcepto.Text, txtConcepto.Text, ddlTipoConcepto.SelectedItem.Value, decimal.Parse(txtPrioridadDescuento.Text)
                                                    , chkEsNovedad.Checked ? "S" : "N", chkEsGravable.Checked ? "S" : "N", chkEsDeducibleRetencion.Checked ? "S" : "N"
                                                    , chkActivo.Checked ? "S" : "N", oTercero, oCodTercero, oCodFondoTipo, oCodConceptoBase, oObsConcepto, oCodUnidadNovedad, oCodReglaValidacion
                                                    , oCodDominio, oFuncionNovedad, "N", chkAjustable.Checked ? "S" : "N", "N", "N", "N", 0, 0, chkEsBeneficio.Checked ? "S" : "N", sDescuento, oValConceptoIntervenido, oTerceroIntervencion, oProceso
                                                   ,chkEsPrestacionGALBEDEX.Checked ? "S" : "N", chkEsSalarial.Checked ? "S" : "N"
                                        );

                                    RedireccionDesdeCRUD();
                                }
                                else
                                    lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                            }
                        }
                        catch (ApplicationException E)
                        {
							lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, E, "CL", "VinculacionUC");
                        }
                        catch (Exception ex)
                        {
                            lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "VinculacionUC");
                        }
                    }
                    else
                        lblMensajes.Text = sMensaje;
                }
            }
        }

        /// <summary>
        /// ASP.NET raises change events before the click event of the same postback, so a code
        /// typed in lower case is already upper-cased when btnAceptar_Click saves it.
        /// </summary>
        private void txtCodConcepto_TextChanged(object sender, System.EventArgs e)
        {
            string sBuscar = txtCodConcepto.Text;
            txtCodConcepto.Text = sBuscar.ToUpper();
        }

        /// <summary>
        /// Upper-cases the base code and looks it up. The description box and message are cleared
        /// first, so a failed lookup leaves no old name behind. An empty code clears both without a
        /// lookup.
        /// </summary>
        private void txtCodConceptoBase_TextChanged(object sender, System.EventArgs e)
        {
            String sBuscar;
            String sMensaje = "";
            String sConcepto = "";

            sBuscar = txtCodConceptoBase.Text;
            txtCodConceptoBase.Text = sBuscar.ToUpper();

            using (ClasesGeneralesBD ps = new ClasesGeneralesBD(Motor))
            {
                if (!(txtCodConceptoBase.Text == ""))
                    sConcepto = ps.ValidaConcepto(sBuscar.ToUpper());

                lblMensajes.Text = "";
                txtConceptoBase.Text = "";

                if (!(txtCodConceptoBase.Text == ""))
                {
                    if (sConcepto == "")
                        sMensaje = "El Concepto Base no existe";
                    else
                        txtConceptoBase.Text = sConcepto;
                }

                lblMensajes.Text = sMensaje;
            }
        }

        /// <summary>
        /// Looks up only numeric codes. A non-numeric code gets the "no es válido" message, and a
        /// numeric code with no match gets "no existe". For example, "12A" skips the lookup and
        /// shows the first message.
        /// </summary>
        private void txtCodTercero_TextChanged(object sender, System.EventArgs e)
        {
            String sMensaje = "";
            String sTercero = "";

            using (ClasesGeneralesBD ps = new ClasesGeneralesBD(Motor))
            {
                if (!(txtCodTercero.Text == "")
                    && HG.Comun.Validar.EsNumero(txtCodTercero.Text))
                    sTercero = ps.ValidaTercero(decimal.Parse(txtCodTercero.Text));

                lblMensajes.Text = "";
                txtTercero.Text = "";

                if (!(txtCodTercero.Text == ""))
                {
                    if (!HG.Comun.Validar.EsNumero(txtCodTercero.Text))
                        sMensaje = "El Código del Tercero no es válido";
                }

                if (sMensaje == "" && !(txtCodTercero.Text == ""))
                {
                    if (sTercero == "")
                        sMensaje = "El Tercero no existe";
                    else
                        txtTercero.Text = sTercero;
                }

                lblMensajes.Text = sMensaje;
            }
        }

        /// <summary>
        /// Unlike the other lookups, an empty unit code skips the whole block. It clears only the
        /// message and leaves the old description in txtUnidadNovedad.
        /// </summary>
        private void txtCodUnidadNovedad_TextChanged(object sender, System.EventArgs e)
        {
            String sMensaje = "";
            String sUnidadNovedad = "";

            if (txtCodUnidadNovedad.Text != "")
            {
                using (ClasesGeneralesBD ps = new ClasesGeneralesBD(Motor))
                {
                    sUnidadNovedad = ps.ValidaUnidadNovedad(txtCodUnidadNovedad.Text);

                    lblMensajes.Text = "";
                    txtUnidadNovedad.Text = "";

                    if (!(txtCodUnidadNovedad.Text == ""))
                    {
                        if (sUnidadNovedad == "")
                            sMensaje = "La Unidad Novedad no existe";
                        else
                            txtUnidadNovedad.Text = sUnidadNovedad;
                    }
                }
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Follows the same pattern as the base-concept lookup, without upper-casing: clear the
        /// message and description, look up a non-empty code, then show the name or "no existe".
        /// </summary>
        private void txtCodReglaValidacion_TextChanged(object sender, System.EventArgs e)
        {
            String sMensaje = "";
            String sReglaValidacion = "";

            using (ClasesGeneralesBD ps = new ClasesGeneralesBD(Motor))
            {
                if (!(txtCodReglaValidacion.Text == ""))
                    sReglaValidacion = ps.ValidaReglaValidacion(txtCodReglaValidacion.Text);

                lblMensajes.Text = "";
                txtReglaValidacion.Text = "";

                if (!(txtCodReglaValidacion.Text == ""))
                {
                    if (sReglaValidacion == "")
                        sMensaje = "La Regla de Validación no existe";
                    else
                        txtReglaValidacion.Text = sReglaValidacion;
                }
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Follows the same lookup pattern as the validation rule: an empty code clears the
        /// description and message, an unknown one gets "El Dominio no existe".
        /// </summary>
        private void txtCodDominio_TextChanged(object sender, System.EventArgs e)
        {
            String sMensaje = "";
            String sDominio = "";

            using (ClasesGeneralesBD ps = new ClasesGeneralesBD(Motor))
            {
                if (!(txtCodDominio.Text == ""))
                    sDominio = ps.ValidaDominio(txtCodDominio.Text);

                lblMensajes.Text = "";
                txtDominio.Text = "";

                if (!(txtCodDominio.Text == ""))
                {
                    if (sDominio == "")
                        sMensaje = "El Dominio no existe";
                    else
                        txtDominio.Text = sDominio;
                }
            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Wired in InitializeComponent but empty; the gravable box is read only when saving.
        /// </summary>
        private void chkEsGravable_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Enables the priority box only while deducible is checked, overriding what TipoConcepto
        /// set. Once the box is enabled, btnAceptar_Click requires a priority of at least 1, so the
        /// 0 or -1 set for types other than "D" is then rejected.
        /// </summary>
        protected void chkEsDeducibleRetencion_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkEsDeducibleRetencion.Checked)
                txtPrioridadDescuento.Enabled = true;
            else
                txtPrioridadDescuento.Enabled = false;
        }

        /// <summary>
        /// Reruns TipoConcepto, which on every type change also clears the tercero type, code,
        /// description and fund type.
        /// </summary>
        protected void ddlTipoConcepto_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            TipoConcepto();
        }

        /// <summary>
        /// Checking the box shows the intervention tercero and process fields. Unchecking it shows
        /// a startup alert if ExisteNovedadIntervenida reports novelties for this concept, then
        /// hides and clears the fields, so the save then sends "N" and null for them.
        /// </summary>
        public void chkIntervenido_CheckedChanged(object sender, EventArgs e)
        {
            using (ConceptoPrc ConceptoPrc = new ConceptoPrc(Motor))
            {
                if (!bSoloTercero)
                {
                    if (chkIntervenido.Checked == true)
                    {/*Mostrar_campos*/
                        pnlTerceroIntervencion.Visible = true;
                        txtTerceroIntervencion.Visible = true;
                        btnTerceroIntervencion.Visible = true;
                        txtTerceroIntervencion2.Visible = true;
                        lblCodigoProceso.Visible = true;
                        txtCodigoProceso.Visible = true;
                    }
                    else
                    {/* Esconder_campos */

                        if((ConceptoPrc.ExisteNovedadIntervenida(txtCodConcepto.Text) > 0))
                        {
                            // JavaScriptStringEncode escapes the code, so a quote in it cannot end
                            // the alert string early.
                            string mensaje = "<script> alert('Al quitar la intervencion, las novedades con el concepto " + System.Web.HttpUtility.JavaScriptStringEncode(txtCodConcepto.Text) + " se veran afectadas.'); </Script>";
                            Page.RegisterStartupScript("Ventana", mensaje);
                        }

                        pnlTerceroIntervencion.Visible = false; /*mostrar_esconder*/
                        txtTerceroIntervencion.Visible = false;
                        btnTerceroIntervencion.Visible = false;
                        txtTerceroIntervencion2.Visible = false;
                        lblCodigoProceso.Visible = false;
                        txtCodigoProceso.Visible = false;
                        txtTerceroIntervencion.Text = "";
                        txtTerceroIntervencion2.Text = "";
                        txtCodigoProceso.Text = "";
                    }

                }
            }
        }

        /// <summary>
        /// Validates the intervention tercero as it was typed. It runs only if this box or
        /// txtTercero has text, rejects a value equal to txtTercero's text, and then requires a
        /// number. "0" never gets the "no existe" message; whatever its lookup returns, even an
        /// empty string, is written as the description.
        /// </summary>
        public void txtTerceroIntervencion_TextChanged(object sender, System.EventArgs e)
        {
            String sMensaje = "";
            String sTercero = "";

            if (txtTerceroIntervencion.Text != "" || txtTercero.Text != ""  )
            {
                if(txtTerceroIntervencion.Text != txtTercero.Text)
                {
                    sTercero = "";
                    using (ClasesGeneralesBD ps = new ClasesGeneralesBD(Motor))
                    {
                        if (HG.Comun.Validar.EsNumero(txtTerceroIntervencion.Text))
                        {
                            sTercero = ps.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                            
                            if (sTercero == "" && txtTerceroIntervencion.Text != "0")
                                sMensaje = "El Tercero no existe";
                            else
                                txtTerceroIntervencion2.Text = sTercero;
                        }
                        else
                        {
                            sMensaje = "Tercero no válido.";
                        }
                    }
                }
                else
                {
                    sMensaje = "El tercero asignado al concepto no puede ser el mismo que interviene.";
                }
            }
            else
            {
                sMensaje = "No se ha seleccionado tercero.";
            }

            lblMensajes.Text = sMensaje;

        }

        /// <summary>
        /// Passes true for all four flags of ConfigurarBotones.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the concept held in hdCodConcepto and redirects with message type "S" and mode
        /// "D". An empty hidden field does nothing. Failures from Borrar are shown in lblMensajes
        /// through EventoCatch, and the redirect is skipped.
        /// </summary>
        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            try
            {
                if (!hdCodConcepto.Value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (ConceptoBD ps = new ConceptoBD(Motor))
                    {
                        ps.Borrar(hdCodConcepto.Value);
                        RedireccionDesdeCRUD(MensajeTipo: "S", Modo: "D"); 
                    }
                }
            }
            catch (ApplicationException E)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, E, "CL", "ConceptoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoUC");

            }
        }

        #endregion
    }
}
