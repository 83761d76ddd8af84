/*
 * Lets a user create, edit or delete an evaluation model made of a code, a description, a class
 * and type, a job manual, a company position and a position level. Init builds a shared `Motor`, a
 * position lookup and a `ClasesGeneralesPrc` that the handlers use. Load checks the anti-forgery
 * token on postbacks. On the first request it fills the class, type and manual lists; in mode `U`
 * it also loads the stored model, locks all fields but the description and shows the detail link.
 * Changing the manual resets the position and rebinds the search button to that manual. Changing
 * the position code checks it against the manual and loads its levels. Saving and deleting go
 * through the base class's `RedireccionDesdeCRUD`.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EvbeLio.EO.BD;

namespace EvbeLio.ED.Web
{
    public class ModeloEvaluacionUC : IUserControl
    {
        /// <summary>
        /// Built in `Page_Init` from the session certificate and shared by every lookup and
        /// data-layer object that this control creates.
        /// </summary>
        private Motor Motor;

        private string sModo;

        private BuscarDescripcionCargoEmpresa bsBuscarDescripcionCargoEmpresa;

        protected FiltroEstandarUC FiltroEstandarUC1;
       
        private ClasesGeneralesPrc _clasesGeneralesPrc;

        protected TextBox txtCodigoEvaluacionModelo;
        protected TextBox txtDescripcion;
        protected DropDownList ddlClaseEvaluacion;
        protected DropDownList ddlTipoEvaluacion;
        protected DropDownList ddlManualCargo;
        protected TextBox txtCodigoCargo;
        protected Button btnCodigoCargo;
        protected TextBox txtCargoempresaDescripcion;
        protected DropDownList ddlCargoEmpresaNivel;
        protected LinkButton lnkDetalle;
        protected Button btnCrearModeloEvaluacion;
        protected Label lblMensaje;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Anti-forgery validation runs on every postback.
                if (IsPostBack)
                {
                    // `AntiForgery.Validate` compares the anti-forgery cookie with the form token
                    // and throws `HttpAntiForgeryException` on a mismatch or a missing token.
                    System.Web.Helpers.AntiForgery.Validate(); 
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensaje.Text = "La sesión expiró o la solicitud no es válida."; 
                // Rethrown after setting the label, so a failed token check still aborts the
                // request instead of going on to the handlers.
                throw;
            }
         
            // Hidden on every load, including postbacks; it is shown again only on a first request
            // in mode `U`.
            lnkDetalle.Enabled = false;
            lnkDetalle.Visible = false;
            sModo = this.Page.Request.Params["Modo"];
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            btnCodigoCargo.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCargoEmpresaConPostBackIl("", txtCodigoCargo.ClientID, txtCargoempresaDescripcion.ClientID));

            if (!Page.IsPostBack)
            {
                // The position search stays disabled until a manual is chosen;
                // `ddlManualCargo_SelectedIndexChanged` turns it on.
                btnCodigoCargo.Enabled = false;
                //Carga todas las clases de evaluación
                EvaluacionClase evaluacionClase = new EvaluacionClase(Motor, false);
                evaluacionClase.CargarDatos();
                ddlClaseEvaluacion.DataSource = evaluacionClase.DataSource;
                ddlClaseEvaluacion.DataTextField = evaluacionClase.DataTextField;
                ddlClaseEvaluacion.DataValueField = evaluacionClase.DataValueField;
                ddlClaseEvaluacion.DataBind();
                //Carga los tipos de evaluación, dada la carga de clases (Objetivo, evaluación)
                CargarTipoEvaluacion();

                var lsManualCargo = _clasesGeneralesPrc.CargarListaManualCargo(false, true, false);
                UtilUC.CargarLista(ddlManualCargo, lsManualCargo);

                //Carga todos los datos para modificación o consulta
                if (sModo == "U")
                {
                    // The model to edit is named by the `CODMODELO` request parameter.
                    CargarControles(this.Page.Request.Params["CODMODELO"]);
                    lnkDetalle.Enabled = true;
                    lnkDetalle.Visible = true;
                }
            }
        }
        /// <summary>
        /// Creates the shared helpers before `Load` and the postback events run, since these use
        /// `Motor` and `_clasesGeneralesPrc`.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            bsBuscarDescripcionCargoEmpresa = new BuscarDescripcionCargoEmpresa(Motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
        }

        protected void ddlClaseEvaluacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarTipoEvaluacion();
            }
            catch (Exception ex)
            {
                // A failure leaves the type list as it was and shows nothing on the page; the
                // error only goes to the console.
                Console.WriteLine(ex.ToString());
            }
        }

        private void CargarTipoEvaluacion()
        {
            // Requires a selected class whose value parses as an int; with an empty class list,
            // `SelectedItem` is null and this throws.
            int iCodEvaluacionClase = int.Parse(ddlClaseEvaluacion.SelectedItem.Value.ToString());

            EvaluacionTipoLsSel evaluacionTipoLsSel = new EvaluacionTipoLsSel(Motor, false, iCodEvaluacionClase);
            evaluacionTipoLsSel.CargarDatos();
            ddlTipoEvaluacion.DataSource = evaluacionTipoLsSel.DataSource;
            ddlTipoEvaluacion.DataTextField = evaluacionTipoLsSel.DataTextField;
            ddlTipoEvaluacion.DataValueField = evaluacionTipoLsSel.DataValueField;
            ddlTipoEvaluacion.DataBind();
        }

        /// <summary>
        /// Clears the description, levels and message first, so no stale data survives a new or
        /// blank code; a blank code stops there.
        /// </summary>
        protected void txtCodigoCargo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensaje.Text = string.Empty;
                txtCargoempresaDescripcion.Text = string.Empty;
                ddlCargoEmpresaNivel.Items.Clear();

                if (!string.IsNullOrWhiteSpace(txtCodigoCargo.Text))
                {
                    if (string.IsNullOrWhiteSpace(ddlManualCargo.SelectedValue))
                        throw new ApplicationException("Debe seleccionar un manual de cargos primero");
                    // The returned text becomes the position description; a code not valid for the
                    // manual is expected to throw and land in the catch.
                    txtCargoempresaDescripcion.Text = _clasesGeneralesPrc.ValidarCargoEmpresaXManual(ddlManualCargo.SelectedValue, txtCodigoCargo.Text, true);
                    CargarCargoEmpresaNivel();

                }

            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
            }
        }

        /// <summary>
        /// Binds the levels of the position in `txtCodigoCargo`, so that field must be set before
        /// this is called.
        /// </summary>
        private void CargarCargoEmpresaNivel()
        {
            CargoEmpresaNivel cargoEmpresaNivel = new CargoEmpresaNivel(Motor, false);
            cargoEmpresaNivel.Condicion = "CODCARGOEMPRESA = " + Motor.Sql.Cadena(txtCodigoCargo.Text);
            cargoEmpresaNivel.ColsOrden = "1";
            cargoEmpresaNivel.CargarDatos();
            ddlCargoEmpresaNivel.DataSource = cargoEmpresaNivel.DataSource;
            ddlCargoEmpresaNivel.DataTextField = cargoEmpresaNivel.DataTextField;
            ddlCargoEmpresaNivel.DataValueField = cargoEmpresaNivel.DataValueField;
            ddlCargoEmpresaNivel.DataBind();
        }

        protected void btnCrearModeloEvaluacion_Click(object sender, EventArgs e)
        {
            lblMensaje.Text = "";
            string sMensaje = "";
            object oManualCargo = DBNull.Value;

            //Validar que contenga la información necesaria para el modelo de la evaluacion
            if (txtCodigoEvaluacionModelo.Text.Length > 20 || txtCodigoEvaluacionModelo.Text == "")
                sMensaje = "El código de la evaluación es demasiado largo o no contiene información";

            else if (txtDescripcion.Text == "")
                sMensaje = "Debe ingresar la Descripción para el Modelo la Evaluación";

            else if (string.IsNullOrWhiteSpace(ddlManualCargo.SelectedValue))
                sMensaje = "Debe Seleccionar un manual de cargos";

            else if (txtCodigoCargo.Text == "")
                sMensaje = "Debe Seleccionar un Cargo empresa";

            //Si no hay mensaje, el modelo de la evaluación es válido y ya se pueden ingresar las tedEvaluacionModelo
            if (sMensaje == "")
            {
                try
                {
                    // Checks the position against the manual once more right before saving; a
                    // failure reaches the catch and nothing is saved.
                    _clasesGeneralesPrc.ValidarCargoEmpresaXManual(ddlManualCargo.SelectedValue, txtCodigoCargo.Text, true);

                    using (EvaluacionModeloBD evaluacionModeloBD = new EvaluacionModeloBD(Motor))
                    {
                        oManualCargo = " ";
                        // The code is upper-cased before saving, so the stored key, the redirect
                        // URL and the field all show the same form.
                        txtCodigoEvaluacionModelo.Text = txtCodigoEvaluacionModelo.Text.ToUpper();
                        if (sModo == "I")
                        {
                            evaluacionModeloBD.Insertar(txtCodigoEvaluacionModelo.Text, txtDescripcion.Text, ddlClaseEvaluacion.SelectedValue, ddlTipoEvaluacion.SelectedValue,
                                                        txtCodigoCargo.Text, int.Parse(ddlCargoEmpresaNivel.SelectedValue), ddlManualCargo.SelectedValue);
                            // After an insert, the page reopens the new model in mode `U` through
                            // the base redirect helper.
                            RedireccionDesdeCRUD("Default.aspx?IdMenu=EDMF&IdControl=ED/EvaluacionModeloFltUC&IDMM=EDMF&Modo=U&CODMODELO=" + txtCodigoEvaluacionModelo.Text + "&HGA=C", null, "S", Modo, null);
                        }
                        else if (sModo == "U")
                        {
                            // Only code and description are passed; this matches edit mode, where
                            // every other field is disabled.
                            evaluacionModeloBD.Actualizar(txtCodigoEvaluacionModelo.Text, txtDescripcion.Text);
                            RedireccionDesdeCRUD("Default.aspx?IdMenu=EDMF&IdControl=ED/EvaluacionModeloFltUC&IDMM=EDMF&Modo=U&CODMODELO=" + txtCodigoEvaluacionModelo.Text + "&HGA=C", null, "S", Modo, null);
                        }
                        else
                            lblMensaje.Text = "Falta parámetro Modo. Consulte con su proveedor del programa";
                    }
                 
                }
                catch (Exception ex)
                {
                    lblMensaje.Text = ex.Message;
                }
            }
            else
                lblMensaje.Text = sMensaje;
        }
        /// <summary>
        /// Order matters: the class is selected before `CargarTipoEvaluacion` so the types match,
        /// and `txtCodigoCargo` is set before `CargarCargoEmpresaNivel` so the right levels are
        /// bound before the stored level is selected.
        /// </summary>
        private void CargarControles(string CodEvaluacionModelo)
        {
            try
            {
                using (EvaluacionModeloBD evaluacionModeloBD = new EvaluacionModeloBD(Motor))
                {
                    evaluacionModeloBD.Seleccionar(CodEvaluacionModelo);
                    EvbeLio.ED.BD.EvaluacionModeloDs.EvaluacionModelo_TEDDataTable tEvaluacionModelo = (EvbeLio.ED.BD.EvaluacionModeloDs.EvaluacionModelo_TEDDataTable)(evaluacionModeloBD.DataSource);
                    if (tEvaluacionModelo.Rows.Count == 1)
                    {
                        EvbeLio.ED.BD.EvaluacionModeloDs.EvaluacionModelo_TEDRow rEvaluacionModelo = (EvbeLio.ED.BD.EvaluacionModeloDs.EvaluacionModelo_TEDRow)tEvaluacionModelo.Rows[0];
                        txtCodigoEvaluacionModelo.Text = CodEvaluacionModelo;
                        txtDescripcion.Text = rEvaluacionModelo.DESCRIPCION ?? "";
                        ddlClaseEvaluacion.SelectedValue = rEvaluacionModelo.CODEVALUACIONCLASE;
                        CargarTipoEvaluacion();
                        ddlTipoEvaluacion.SelectedValue = rEvaluacionModelo.CODEVALUACIONTIPO;
                        // The manual is left at its default when the stored value is null.
                        if (!rEvaluacionModelo.IsCODMANUALCARGONull())
                            ddlManualCargo.SelectedValue = rEvaluacionModelo.CODMANUALCARGO;
                        txtCodigoCargo.Text = rEvaluacionModelo.CODCARGOEMPRESA;
                        CargoEmpresaNivel cargoEmpresaNivel = new CargoEmpresaNivel(Motor, false);
                        // The description comes from a check that uses the position code alone,
                        // not the manual-scoped check used on save.
                        txtCargoempresaDescripcion.Text = cargoEmpresaNivel.ValidaCargoEmpresa(txtCodigoCargo.Text);
                        CargarCargoEmpresaNivel();
                        ddlCargoEmpresaNivel.SelectedValue = rEvaluacionModelo.NIVELCARGOEMPRESA;

                        // All fields except the description are locked, since `Actualizar` only
                        // writes code and description.
                        txtCodigoEvaluacionModelo.Enabled = false;
                        ddlTipoEvaluacion.Enabled = false;
                        ddlManualCargo.Enabled = false;
                        ddlCargoEmpresaNivel.Enabled = false;
                        txtCodigoCargo.Enabled = false;
                        txtCargoempresaDescripcion.Enabled = false;
                        ddlClaseEvaluacion.Enabled = false;
                        btnCodigoCargo.Enabled = false;
                    }
                    else
                    {
                        lblMensaje.Text = "No se puede editar. Registros leídos=" + tEvaluacionModelo.Rows.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
            }
        }

        /// <summary>
        /// A new manual makes the current position invalid, so the position, its description and
        /// its levels are cleared before the search button is rebound.
        /// </summary>
        protected void ddlManualCargo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensaje.Text = string.Empty;
                txtCodigoCargo.Text = string.Empty;
                txtCargoempresaDescripcion.Text = string.Empty;
                ddlCargoEmpresaNivel.Items.Clear();

                if (string.IsNullOrWhiteSpace(ddlManualCargo.SelectedValue))
                {
                    // With no manual, the search script is removed and the button is disabled, so
                    // no search can run without a manual.
                    btnCodigoCargo.Attributes.Remove("onclick");
                    btnCodigoCargo.Enabled = false;
                }
                else
                {
                    btnCodigoCargo.Enabled = true;
                    // The search script is built for the chosen manual, so it only offers
                    // positions from that manual.
                    btnCodigoCargo.Attributes.Add("onclick",
                        BuscarEDJs.BuscarCargoEmpresaXManualConPostBack(Motor, ddlManualCargo.SelectedValue, txtCodigoCargo.ClientID, txtCargoempresaDescripcion.ClientID));
                }
            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            // Passes true for all four flags of the base class's button setup.
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The model to delete comes from the request parameter, not from the text box.
                string CODMODELO = Page.Request.Params["CODMODELO"];
                using (EvaluacionModeloPrc evaluacionModeloPrc = new EvaluacionModeloPrc(Motor))
                {
                    evaluacionModeloPrc.Borrar(CODMODELO);
                    // After a delete, the page goes back to a blank form in insert mode and shows
                    // a confirmation.
                    this.RedireccionDesdeCRUD("Default.aspx?IdMenu=EDME&IdControl=ED/EvaluacionModeloUC&Modo=I",
                        "El Registro se eliminó", "S", null, null);
                }

            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
            }
        }

        protected void lnkDetalle_Click(object sender, EventArgs e)
        {
            // The text box holds the upper-cased code in edit mode, so the detail page receives
            // the stored key.
            Response.Redirect("Default.aspx?IdMenu=EDMF&IdControl=ED/EvaluacionModeloAtributoUC&Codigo=" + txtCodigoEvaluacionModelo.Text);
        }
    }
}
