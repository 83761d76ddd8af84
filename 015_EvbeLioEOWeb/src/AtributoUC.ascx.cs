/*
 * Inserts, updates and deletes one atributo record through AtributoPrc. On the first load it fills
 * the grupo, tipo and cargo-nivel lists. In "I" mode it proposes the next sequence value as the
 * code, and in "U" mode it loads the record named by CODATRIBUTO into the fields. The tipo list is
 * filtered by the selected grupo and is rebuilt whenever the grupo changes. Every postback must
 * first pass anti-forgery validation. Saving validates the code and description, then calls
 * Insertar or Actualizar by mode and redirects to AtributoFltUC.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.Helpers; // <- NECESARIO para validar anti-forgery

using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;

namespace EvbeLio.EO.Web
{
    public class AtributoUC : IUserControl
    {
        protected TextBox txtCodigo;
        protected DropDownList ddlTipoAtributo;
        protected DropDownList ddlGrupo;
        protected TextBox txtDescripcion;
        protected TextBox txtDefinicion;
        protected TextBox txtConducta;
        protected DropDownList ddlCargoNivel;
        protected Button btnAceptar;
        protected Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Anti-forgery is validated only on postbacks; the first GET has no submitted
                    // token to check.
                    AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set, but the rethrow aborts the request, so nothing after this
                // block runs for a rejected postback.
                throw;
            }

            // Mode and code are reread from the request on every load, because these fields are
            // not kept between postbacks.
            sModo = Page.Request.Params["Modo"];
            CodAtributo = Page.Request.Params["CODATRIBUTO"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            if (!Page.IsPostBack)
            {
                // The grupo list is bound first, because CargarTipoAtributo builds its filter from
                // ddlGrupo's selected value.
                GrupoLsSel olsGrupo = new GrupoLsSel(Motor, false, CodAtributo);
                olsGrupo.CargarDatos();
                ddlGrupo.DataSource = olsGrupo.DataSource;
                ddlGrupo.DataTextField = olsGrupo.DataTextField;
                ddlGrupo.DataValueField = olsGrupo.DataValueField;
                ddlGrupo.DataBind();

                // Lists are filled only on the first load; on postbacks they keep their bound
                // items and the user's selections.
                CargarTipoAtributo();
                CargarCargoEmpresaNivel();

                // In insert mode the code box starts with the next "Atributo_TEO" sequence value,
                // which the user may still change before saving.
                if (sModo == "I")
                    txtCodigo.Text = Motor.ValorSecuencia("Atributo_TEO").ToString();

                // Edit mode needs all three lists already bound, because Cargar_Atributo selects
                // items by value.
                if (sModo == "U")
                    Cargar_Atributo();
            }
        }

        private void AtributoUC_Init(object sender, EventArgs e)
        {
            // Runs during Init (attached in InitializeComponent), so Motor exists before Page_Load
            // uses it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlGrupo.SelectedIndexChanged += new System.EventHandler(this.ddlGrupo_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.AtributoUC_Init);
        }
        #endregion

        #region Eventos

        private void ddlGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargarTipoAtributo();
        }
        #endregion
        #region Clases
        private void CargarTipoAtributo()
        {
            TipoLsSel olsTipoAtributo = new TipoLsSel(Motor, false, CodAtributo);
            decimal dCodGrupo;
            // The grupo value is parsed and reformatted with the invariant culture, so only a
            // plain number or NULL goes into the condition; for example "12" gives
            // "CODATRIBUTOGRUPO = 12", while an empty selection gives "CODATRIBUTOGRUPO = NULL".
            olsTipoAtributo.Condicion = "CODATRIBUTOGRUPO = " + (decimal.TryParse(ddlGrupo.SelectedValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dCodGrupo)
                ? dCodGrupo.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : "NULL");
            // Rebinding replaces every tipo item, so any earlier tipo selection is lost when the
            // grupo changes.
            olsTipoAtributo.CargarDatos();
            ddlTipoAtributo.DataSource = olsTipoAtributo.DataSource;
            ddlTipoAtributo.DataTextField = olsTipoAtributo.DataTextField;
            ddlTipoAtributo.DataValueField = olsTipoAtributo.DataValueField;
            ddlTipoAtributo.DataBind();
        }

        private void CargarCargoEmpresaNivel()
        {
            using (var obj = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(this.Motor))
            {
                // The three flags are passed unchanged to the cargo-nivel list loader, and UtilUC
                // binds the result to the drop-down.
                LsSel olsCargo = obj.CargarListaCargoNivel(false, true, false);
                UtilUC.CargarLista(this.ddlCargoNivel, olsCargo);
            }

        }
        #endregion
        protected string CodAtributo;
        protected string sModo;
        Motor Motor;

        #region Eventos del Formulario
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            try
            {
                decimal dCodAtributo; //guarda el valor del codigo en decimal

                using (var obj = new EOProceso.AtributoPrc(this.Motor))
                {
                    // Validación de código
                    if (txtCodigo.Text == "" || !Validar.EsNumero(txtCodigo.Text))
                        sMensaje = "El Código no es válido";
                    else if (sModo == "I" && (txtCodigo.Text != "" && Validar.EsNumero(txtCodigo.Text)
                        && obj.ValidaCodAtributo(decimal.Parse(txtCodigo.Text)) != ""))
                        sMensaje = "El Código ya esta asignado";

                    // Validación de descripción  
                    if (txtDescripcion.Text.Trim() == "")
                        sMensaje = "La Descripcion del Atributo es Obligatoria";

                    // Si no hay errores, proceder con el guardado
                    if (sMensaje == "")
                    {
                        // This parse is reached only after the code passed the numeric check
                        // above.
                        dCodAtributo = decimal.Parse(this.txtCodigo.Text);

                        // Operación Insertar
                        if (sModo == "I")
                        {
                            // Grupo and tipo values are converted to decimals from the selected
                            // items, and cargo nivel is passed as text.
                            obj.Insertar(dCodAtributo
                                , Convert.ToDecimal(ddlGrupo.SelectedItem.Value)
                                , Convert.ToDecimal(ddlTipoAtributo.SelectedItem.Value)
                                , this.txtDescripcion.Text
                                , this.txtDefinicion.Text
                                , this.txtConducta.Text
                                , ddlCargoNivel.SelectedItem.Value.ToString());

                            // After a successful insert, control goes back to the atributo filter
                            // page, passing "S" and the current mode.
                            this.RedireccionDesdeCRUD("Default.aspx?IdMenu=EOPCCA&IdControl=EO/AtributoFltUC&IDMM=EOPCAT&Modo=I", null, "S", sModo);
                        }
                        // Operación Actualizar
                        else if (sModo == "U")
                        {
                            obj.Actualizar(dCodAtributo
                                , Convert.ToDecimal(ddlGrupo.SelectedItem.Value)
                                , Convert.ToDecimal(ddlTipoAtributo.SelectedItem.Value)
                                , this.txtDescripcion.Text
                                , this.txtDefinicion.Text
                                , this.txtConducta.Text
                                , ddlCargoNivel.SelectedItem.Value.ToString());

                            this.RedireccionDesdeCRUD("Default.aspx?IdMenu=EOPCCA&IdControl=EO/AtributoFltUC&IDMM=EOPCAT&Modo=I", null, "S", sModo);
                        }
                        else
                            throw new System.ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
                    }
                    else
                        lblMensajes.Text = sMensaje;
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoUC");
            }
        }

        #endregion

        private void Cargar_Atributo()
        {
            using (var obj = new EOProceso.AtributoPrc(this.Motor))
            {
                // CodAtributo comes from the query string; text that is not numeric throws here,
                // and no handler in this method catches it.
                var dt = obj.Seleccionar(decimal.Parse(CodAtributo));
                if (dt.Rows.Count == 1)
                {
                    // Exactly one row is required; zero or several rows fall to the message at the
                    // end instead.
                    var row = (AtributoDs.Atributo_TEORow)dt.Rows[0];
                    this.txtCodigo.Text = CodAtributo;
                    this.txtCodigo.ReadOnly = true;
                    // The grupo is selected before the tipo list is rebuilt, so the tipo list is
                    // filtered by this record's grupo.
                    this.ddlGrupo.SelectedIndex = ddlGrupo.Items.IndexOf(ddlGrupo.Items.FindByValue(row.CodAtributoGrupo.ToString()));
                    this.CargarTipoAtributo();

                    this.ddlTipoAtributo.SelectedIndex = ddlTipoAtributo.Items.IndexOf(ddlTipoAtributo.Items.FindByValue(row.CodAtributoTipo.ToString()));
                    this.txtDescripcion.Text = row.Atributo.ToString();

                    // Null text columns are shown as empty boxes rather than left with earlier
                    // values.
                    if (row.IsDefinicionNull())
                    {
                        this.txtDefinicion.Text = "";
                    }
                    else
                    {
                        this.txtDefinicion.Text = row.Definicion;
                    }

                    if (row.IsConductaNull())
                    {
                        this.txtConducta.Text = "";
                    }
                    else
                    {
                        this.txtConducta.Text = row.Conducta;
                    }


                    // A null or blank cargo nivel, or a value missing from the list, selects the
                    // first list item.
                    if (row.IsCodCargoNivelNull() || string.IsNullOrWhiteSpace(row.CodCargoNivel))
                    {
                        this.ddlCargoNivel.SelectedIndex = 0;
                    }
                    else
                    {
                        // ClearSelection runs before marking the found item, so only one item ends
                        // up selected.
                        var item = this.ddlCargoNivel.Items.FindByValue(row.CodCargoNivel);
                        this.ddlCargoNivel.ClearSelection();
                        if (item != null)
                            item.Selected = true;
                        else
                            this.ddlCargoNivel.SelectedIndex = 0;
                    }
                }
                else
                    this.lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
            }
        }

        #region Evento IUserControl

        public override void Configuracion()
        {
            // The flags are passed through to the base class unchanged.
            ConfigurarBotones(true, true, true, true);
            ConfigurarNavegacion(false, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (var obj = new EOProceso.AtributoPrc(this.Motor))
                {
                    // Deletion uses the code from the query string; a successful delete redirects
                    // to the filter page with mode "D", and failures show their message in
                    // lblMensajes.
                    obj.Borrar(decimal.Parse(CodAtributo));
                    this.RedireccionDesdeCRUD("Default.aspx?IdMenu=EOPCCA&IdControl=EO/AtributoFltUC&IDMM=EOPCAT&Modo=I", null, "S", "D");
                }
            }
            catch (System.ApplicationException f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoUC");
            }
            catch (System.Exception f)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, f, "EO", "AtributoUC");
            }
        }
        #endregion
    }
}
