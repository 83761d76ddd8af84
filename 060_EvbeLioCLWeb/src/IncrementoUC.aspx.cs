/*
 * Web user control for creating, editing and deleting one increment record. Init builds a shared
 * Motor from the session certificate, and every processing and data object on the page uses it.
 * Page_Load checks the anti-forgery token on postbacks and reads the mode ("I" by default or "U").
 * On the first request it binds the type list, and in update mode it loads the record into the
 * controls with ModeloEscribir. Changing the type reshapes the form according to the type's value
 * kind ("S", "N" or "T"). btnAceptar_Click validates the inputs and then saves the row built by
 * ModeloLeer, while Eliminar deletes the record whose code is held in the hidden field.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
	public partial class IncrementoUC : IUserControl
	{
        #region Atributos
        /// <summary>
        /// Built in IncrementoUC_Init from the session certificate and passed to every processing
        /// and data object on this control.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Recomputed on every Page_Load from the request, so the mode carries across postbacks
        /// only if the Modo parameter comes with each request.
        /// </summary>
        private String sModo = String.Empty;
        #endregion

        #region Inicio
       
        /// <summary>
        /// The handlers are attached before base.OnInit raises Init, so IncrementoUC_Init runs and
        /// Motor exists before Page_Load uses it.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Validación CSRF en POST
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set, but the exception is rethrown, so the request still fails.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Request.Params merges the query string, form, cookies and server variables. A
            // missing or blank value falls back to insert mode.
            if ((Request.Params["Modo"] != null) && !String.IsNullOrWhiteSpace(Request.Params["Modo"].ToString()))
                sModo = Request.Params["Modo"].ToString();
            else
                sModo = "I";

            // On postbacks this block is skipped, so the bound lists and the loaded record are not
            // read again.
            if (!this.Page.IsPostBack)
            {
                using (IncrementoTipoPrc insIncrementoTipoPrc = new IncrementoTipoPrc(Motor))
                {
                    IncrementoDs.INCREMENTOTIPO_TCLRow filtroIncrementoTipo = insIncrementoTipoPrc.CrearModelo();
                    ddlCodIncrementoTipo.DataSource = insIncrementoTipoPrc.Filtrar(filtroIncrementoTipo);
                    ddlCodIncrementoTipo.DataBind();

                    // Called directly with null arguments because the handler only reads the
                    // dropdown. This applies the layout of whichever type is selected right after
                    // binding.
                    ddlCodIncrementoTipo_SelectedIndexChanged(null, null);
                }

                if (String.Equals(sModo, "U", StringComparison.OrdinalIgnoreCase))
                {
                    Decimal dCodIncremento;
                    // A code that does not parse as Decimal stops the load and leaves the form
                    // empty in the layout of the default type.
                    if (!Decimal.TryParse(Request.Params["CodIncremento"], out dCodIncremento))
                    {
                        lblMensajes.Text = "El Incremento que se desea actualizar no es válido";
                        return;
                    }
                    // Kept in the hidden field so that later postbacks (ModeloLeer, Eliminar) know
                    // which record they act on.
                    hdCodIncremento.Value = Request.Params["CodIncremento"];
                    
                    using (IncrementoPrc insIncrementoPrc = new IncrementoPrc(Motor))
                    {
                        IncrementoDs.INCREMENTO_TCLRow modeloIncremento = insIncrementoPrc.CrearModelo();

                        modeloIncremento.CODINCREMENTO = dCodIncremento;
                        modeloIncremento = insIncrementoPrc.Seleccionar(modeloIncremento);

                        // When Seleccionar yields null, ModeloEscribir writes nothing and the form
                        // stays empty.
                        ModeloEscribir(modeloIncremento);
                    }
                    // hdEstado was just filled by ModeloEscribir. A stored state of "H" locks the
                    // observations box.
                    if (hdEstado.Value == "H")
                        txtObservaciones.Enabled = false;
                }
            }
        }
        private void InitializeComponent()
        {
            this.ddlCodIncrementoTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodIncrementoTipo_SelectedIndexChanged);
            this.Init += new System.EventHandler(this.IncrementoUC_Init);
        }
        private void IncrementoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion
        #region Eventos
        /// <summary>
        /// Every failed check appends its message to sError, so the user sees all problems at once.
        /// The save runs only when no check failed.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            String sError = String.Empty;
            Decimal idecimal = 0;
            bool ban = true;

            if (String.IsNullOrWhiteSpace(txtIncremento.Text))
                sError += "Debe ingresar un Nombre válido. ";
            if (!Decimal.TryParse(ddlCodIncrementoTipo.SelectedValue, out idecimal))
                sError += "Debe ingresar un Tipo Incremento válido. ";

            string ValorTipo = ObtenerValorTipo(Decimal.Parse(ddlCodIncrementoTipo.SelectedItem.Value));
            // For "N" types the Valor box is disabled and left empty, so it is not required.
            if (ValorTipo != "N")
            {
                if (!Decimal.TryParse(txtValor.Text, out idecimal))
                    sError += "Debe ingresar un Valor válido. ";
            }
            if (!txtFechaInicial.Text.EsFecha())
                sError += "Debe ingresar una Fecha Inicial válida. ";
            if (!txtFechaFinal.Text.EsFecha())
                sError += "Debe ingresar una Fecha Final válida. ";
            if (txtObservaciones.Text.Length > 200)
                sError += "La cantidad de caracteres en el campo Observaciones no es el permitido, debe ser menor a 200. ";
            // For "T" types, Valor and ValorBase hold the codes of two other increments. Both
            // codes must exist. When each lookup returns exactly one row, neither row's type may
            // be "N", and the two TipoValor values must match. The shared value is copied into
            // ddlTipoValor because that dropdown is disabled for "T". Example: codes 5 and 7, both
            // "Porcentual", set ddlTipoValor to "Porcentual"; two different TipoValor values add
            // an error instead.
            if (ValorTipo == "T")
            {
                if (!Decimal.TryParse(txtValorBase.Text, out idecimal))
                    sError += "Debe ingresar un tipo incremento en el campo Valor Base. ";

                using (IncrementoPrc IPrc = new IncrementoPrc(Motor))
                {
                   
                    // Both boxes are parsed again here because the checks above only add messages
                    // and do not stop execution.
                    if ((Decimal.TryParse(txtValor.Text, out idecimal) && (Decimal.TryParse(txtValorBase.Text, out idecimal))))
                    {
                        // ban blocks the row lookups below if either code was rejected, since
                        // CargarIncremento would have nothing to compare.
                        if (!IPrc.ExisteCodIncremento(Decimal.Parse(txtValor.Text))) { sError += "El Tipo de Incremento 1 no es valido. "; ban = false; }
                        if (!IPrc.ExisteCodIncremento(Decimal.Parse(txtValorBase.Text))) { sError += "El Tipo de Incremento 2 no es valido. "; ban = false; }

                        if (ban)
                        {
                            using (IncrementoBD insBIncremento = new IncrementoBD(Motor))
                            {
                                IncrementoDs.IncrementoXTipoDataTable dt1 = insBIncremento.CargarIncremento(Decimal.Parse(txtValor.Text));
                                IncrementoDs.IncrementoXTipoDataTable dt2 = insBIncremento.CargarIncremento(Decimal.Parse(txtValorBase.Text));

                                if (dt1.Rows.Count == 1)
                                {
                                    if (dt2.Rows.Count == 1)
                                    {
                                        IncrementoDs.IncrementoXTipoRow dr1 = (IncrementoDs.IncrementoXTipoRow)dt1.Rows[0];
                                        IncrementoDs.IncrementoXTipoRow dr2 = (IncrementoDs.IncrementoXTipoRow)dt2.Rows[0];

                                        if (dr1.ValorTipo != "N" && dr2.ValorTipo != "N")
                                        {
                                            if (dr1.TipoValor == dr2.TipoValor)
                                                ddlTipoValor.SelectedValue = dr1.TipoValor;
                                            else
                                                sError += "El Tipo Valor no coinciden. Verifique la informacion.";
                                        }
                                        else
                                            sError += "Los tipos de incremento deben ser generales.";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!String.IsNullOrWhiteSpace(sError))
            {
                lblMensajes.Text = sError;
                return;
            }
            using (IncrementoPrc IncrementoPrc = new IncrementoPrc(Motor))
            {
                IncrementoDs.INCREMENTO_TCLRow Modelo = ModeloLeer();
                // Any mode other than "I" or "U" passes validation but saves nothing and does not
                // redirect.
                if (sModo.Equals("I", StringComparison.OrdinalIgnoreCase))
                {
                    Modelo = IncrementoPrc.Insertar(Modelo);
                    base.RedireccionDesdeCRUD();
                }
                else if (sModo.Equals("U", StringComparison.OrdinalIgnoreCase))
                {
                    IncrementoPrc.Actualizar(Modelo);
                    base.RedireccionDesdeCRUD();
                }
            }
        }
        #endregion
        #region Metodos
        /// <summary>
        /// Builds a new row from the controls. It relies on btnAceptar_Click having validated them,
        /// because the Decimal.Parse calls throw on bad text.
        /// </summary>
        private IncrementoDs.INCREMENTO_TCLRow ModeloLeer()
        {
            using (IncrementoPrc IncrementoLeerPrc = new IncrementoPrc(Motor))
            {
                Decimal dValorBase;

                IncrementoDs.INCREMENTO_TCLRow Modelo = IncrementoLeerPrc.CrearModelo();
                Modelo.CODINCREMENTO = Decimal.Parse(hdCodIncremento.Value);

                Modelo.CODINCREMENTOTIPO = Decimal.Parse(ddlCodIncrementoTipo.SelectedValue);

                Modelo.INCREMENTO = txtIncremento.Text;

                string ValorTipo = ObtenerValorTipo(Decimal.Parse(ddlCodIncrementoTipo.SelectedItem.Value));

                // Types of kind "N" store -1 in VALOR, since their Valor box is disabled and
                // empty.
                if (ValorTipo != "N")
                    Modelo.VALOR = Decimal.Parse(txtValor.Text);
                else
                    Modelo.VALOR = -1;

                // ValorBase is optional. Empty or non-numeric text stores a database null instead
                // of failing.
                if (Decimal.TryParse(txtValorBase.Text, out dValorBase))
                    Modelo.VALORBASE = dValorBase;
                else
                    Modelo.SetVALORBASENull();

                // The state is not editable on the form. It round-trips from the loaded record
                // through the hidden field.
                Modelo.ESTADO = hdEstado.Value;

                Modelo.TIPOVALOR = ddlTipoValor.SelectedValue;

                Modelo.FECHAINICIAL = Fecha.ParseFecha(txtFechaInicial.Text);

                Modelo.FECHAFINAL = Fecha.ParseFecha(txtFechaFinal.Text);

                Modelo.OBSERVACIONES = txtObservaciones.Text;

                // Only "S" types carry a scheme. Every other type stores -1 in CODESQUEMA, so a
                // type "N" record saves VALOR -1 and CODESQUEMA -1.
                if(ValorTipo == "S")
                    Modelo.CODESQUEMA = Decimal.Parse(ddlCodEsquema.SelectedItem.Value);
                else
                    Modelo.CODESQUEMA = -1;
                
                return Modelo;
            }
        }
        /// <summary>
        /// Fills the controls from a loaded row and returns false for a null row. It runs only on
        /// the first request in update mode, and ModeloLeer later reads these same controls back.
        /// </summary>
        private Boolean ModeloEscribir(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            if (Modelo == null)
                return false;

            hdCodIncremento.Value = Modelo.CODINCREMENTO.ToString();
            txtIncremento.Text = Modelo.INCREMENTO.ToString();
            // The selection must be set before ObtenerValorTipo, which looks up the type of the
            // dropdown's current item. The handler then sets the labels, enabled fields and scheme
            // list of the stored type, not those of the first type in the list.
            ddlCodIncrementoTipo.SelectedValue = Modelo.CODINCREMENTOTIPO.ToString();
            ddlCodIncrementoTipo_SelectedIndexChanged(null, null);
            string ValorTipo = ObtenerValorTipo(Decimal.Parse(ddlCodIncrementoTipo.SelectedItem.Value));
            
            // The handler call above already disabled both boxes for "N". Clearing them here
            // removes any stale text.
            if (ValorTipo != "N")
                txtValor.Text = Modelo.VALOR.ToString();
            else
            {
                txtValor.Enabled = false;
                txtValor.Text = "";
                txtValorBase.Enabled = false;
                txtValorBase.Text = "";
            }

            // A stored non-null VALORBASE is written after the "N" branch, so it refills the box
            // even when that branch just cleared it.
            if (!Modelo.IsVALORBASENull())
                txtValorBase.Text = Modelo.VALORBASE.ToString();

            hdEstado.Value = Modelo.ESTADO;
            ddlTipoValor.SelectedValue = Modelo.TIPOVALOR;
            // Dates are shown in the current culture's short date format.
            txtFechaInicial.Text = Modelo.FECHAINICIAL.ToShortDateString();
            txtFechaFinal.Text = Modelo.FECHAFINAL.ToShortDateString();

            if (!Modelo.IsOBSERVACIONESNull())
                txtObservaciones.Text = Modelo.OBSERVACIONES;
            
            if (ValorTipo == "S")
            {
                // The handler above bound the scheme list before CODESQUEMA is selected. Setting
                // SelectedValue to an item that is not in the list throws.
                ddlCodEsquema.SelectedValue = Modelo.CODESQUEMA.ToString();
                pnlEsquema.Visible = true;
            }
            else
                pnlEsquema.Visible = false;

            return true;
        }
        /// <summary>
        /// Every field is first reset to the default layout, so switching from "S" to "N" hides the
        /// scheme panel and re-enables the value type list. Only the selected kind's changes are
        /// then applied on top.
        /// </summary>
        private void ddlCodIncrementoTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            using (IncrementoTipoPrc IncrementoTipoPrc = new IncrementoTipoPrc(Motor))
            {
                lblValor.Text = "Valor";
                lblValorBase.Text = "Valor Base";
                lblValorBase.CssClass = "FormaEtiquetaOpcional";
                pnlEsquema.Visible = false;
                txtValor.Enabled = true;
                txtValorBase.Enabled = true;
                ddlTipoValor.Enabled = true;
                string svalor = ObtenerValorTipo(Decimal.Parse(ddlCodIncrementoTipo.SelectedItem.Value));

                // An empty kind leaves the default layout in place and shows a message.
                if (svalor == "")
                {
                    lblMensajes.Text = "Tipo de incremento no reconocido.";
                    return;
                }

                switch (svalor)
                {
                    case "S":
                        // For "S", the scheme list is rebound on every type change. The value type
                        // is forced to "Porcentual" and locked, and ValorBase is disabled.
                        EsquemaGrupoLsSel sLsSel = new EsquemaGrupoLsSel(Motor,false);
                        sLsSel.CargarDatos();
                        ddlCodEsquema.DataSource = sLsSel.DataSource;
                        ddlCodEsquema.DataTextField = sLsSel.DataTextField;
                        ddlCodEsquema.DataValueField = sLsSel.DataValueField;
                        ddlCodEsquema.DataBind();
                        pnlEsquema.Visible = true;
                        txtValorBase.Enabled = false;
                        ddlTipoValor.SelectedValue = "Porcentual";
                        ddlTipoValor.Enabled = false;
                        break;
                    case "N":
                        txtValor.Enabled = false;
                        txtValorBase.Enabled = false;
                        break;
                    case "T":
                        lblValor.Text = "Codigo Incremento 1";
                        lblValorBase.Text = "Codigo Incremento 2";
                        lblValorBase.CssClass = "FormaEtiqueta";
                        ddlTipoValor.Enabled = false;
                        // Registered under the key "Ventana", so the alert is added at most once
                        // per page request.
                        string script = "<script> alert('Se deben llenar los campos Codigo Incremento 1 y Codigo Incremento 2 con los tipos de incremento correspondientes.'); </Script>";
                        this.Page.RegisterStartupScript("Ventana", script);
                        break;
                }
            }
        }
        public String ObtenerValorTipo(Decimal CodIncrementoTipo)
        {
            // Each call opens and disposes its own IncrementoTipoPrc. A single click on Aceptar
            // can therefore trigger several lookups for the same selection.
            using (IncrementoTipoPrc pPrc = new IncrementoTipoPrc(Motor))
            {
                return pPrc.ObtenerValorTipoIncremento(Decimal.Parse(ddlCodIncrementoTipo.SelectedItem.Value));
            }
        }
        #endregion

        #region IOpcionRegistro
        public override void Configuracion()
        {
            // Passes true for all four button flags of the base class.
            base.ConfigurarBotones(true, true, true, true);
        }
        /// <summary>
        /// Deletes the record whose code sits in the hidden field. It redirects with Modo "D" only
        /// when the delete reports success; otherwise the page stays as it is.
        /// </summary>
        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            String sPagActual = String.Empty;
            String sCodigo = String.Empty;
            sCodigo = hdCodIncremento.Value;

            using (IncrementoPrc insIncrementoPrc = new IncrementoPrc(Motor))
            {
                IncrementoDs.INCREMENTO_TCLRow modelo = insIncrementoPrc.CrearModelo();

                // Decimal.Parse throws if the hidden field does not hold a number, for example
                // when no record was loaded.
                modelo.CODINCREMENTO = Decimal.Parse(sCodigo);

                if (insIncrementoPrc.Eliminar(modelo))
                {
                    base.RedireccionDesdeCRUD(Modo: "D");
                }
            }
        }
        #endregion
    }
}
