/*
 * Provides the insert and update form for one grade record, keyed by evaluation, employee and
 * attribute, with an attribute type and a grade value. The mode is read from the "Modo" query
 * parameter on every Load. On the first request it fills the attribute types and, in U mode, loads
 * the record and locks every key field. A change of employee code loads the name and that
 * employee's evaluations. A change of attribute type loads matching attributes and may prefill the
 * remaining allowance. btnAceptar validates the form, checks the grade against the type's upper
 * limit, then inserts or updates and redirects.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
//
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
//
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Web
{
    public class CalificacionEvaluacion2UC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.DropDownList ddlCodAtributoTipo;
        protected System.Web.UI.WebControls.TextBox txtCalificacion;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        /// <summary>
        /// Read from the query string on every Load and not kept in view state, so postbacks depend
        /// on "Modo" staying in the URL.
        /// </summary>
        private string sModo;
        Motor Motor;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodAtributo;
        /// <summary>
        /// Holds the grade as loaded in U mode. btnAceptar parses it whenever the new grade is
        /// non-zero, so it must contain numeric text then.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtCalificacionAnterior;
        /// <summary>
        /// These three fields belong to the page instance and reset on every request; btnAceptar
        /// recomputes its own values and does not rely on those CargaAtributos set.
        /// </summary>
        private decimal dAcumulado = decimal.Zero;
        private decimal dLimiteSuperior = decimal.Zero;
        private decimal dCalificacion = decimal.Zero;
 

        #region "Eventos"

        /// <summary>
        /// Runs after the Init handler, so Motor is available for the dropdown and record loads.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Captura Modo de trabajo
            sModo = Page.Request.Params["Modo"];

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // Dropdowns are filled only on the first request; on postbacks they keep their items
            // from view state.
            if (!Page.IsPostBack)
            {
                var objeto = new AtributoTipoLsSel(Motor, false);
                objeto.CargarDatos();
                ddlCodAtributoTipo.DataSource = objeto.DataSource;
                ddlCodAtributoTipo.DataTextField = objeto.DataTextField;
                ddlCodAtributoTipo.DataValueField = objeto.DataValueField;
                ddlCodAtributoTipo.DataBind();
                // U mode needs CodEvaluacion, CodEmpleado and CodAtributo in the query; if one is
                // missing, decimal.Parse throws here, outside any try.
                if (sModo == "U")
                    CargarDatos(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["CodAtributo"]));
            }
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent attaches the Init handler, so it must run before base.OnInit
            // raises Init.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodAtributoTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAtributoTipo_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CalificacionEvaluacion2UC_Init);
        }
        #endregion

        #region "Eventos de Controles"

        private void CalificacionEvaluacion2UC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        #endregion

        #region "Metodos y Funciones"

        /// <summary>
        /// The order of steps matters. The employee code is set before CargaEvaluacionesEmpleado,
        /// which parses it. The evaluation and attribute type are selected before CargaAtributos,
        /// which reads both selections. The attribute is selected only after its list is filled. A
        /// value FindByValue does not find gives IndexOf(null), which is -1.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodAtributo)
        {
            var objeto = new CalificacionEvaluacion2BD(Motor);
            try
            {
                objeto.Seleccionar(dCodEvaluacion, dCodEmpleado, dCodAtributo);
                CalificacionEvaluacion2Ds.CalificacionEvaluacion2_TEDDataTable dtsCalificacionEvaluacion2 = (CalificacionEvaluacion2Ds.CalificacionEvaluacion2_TEDDataTable)objeto.DataSource;
                // Anything other than exactly one row is reported with its count, and the form
                // stays unfilled.
                if (dtsCalificacionEvaluacion2.Rows.Count == 1)
                {
                    CalificacionEvaluacion2Ds.CalificacionEvaluacion2_TEDRow drwCalificacionEvaluacion2 = (CalificacionEvaluacion2Ds.CalificacionEvaluacion2_TEDRow)dtsCalificacionEvaluacion2.Rows[0];
                    txtCodEmpleado.Text = dCodEmpleado.ToString();
                    txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                    txtCodEmpleado.Enabled = false;
                    CargaEvaluacionesEmpleado();
                    ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                    ddlCodEvaluacion.Enabled = false;
                    ddlCodAtributoTipo.SelectedIndex = ddlCodAtributoTipo.Items.IndexOf(ddlCodAtributoTipo.Items.FindByValue(drwCalificacionEvaluacion2.CodAtributoTipo.ToString()));
                    ddlCodAtributoTipo.Enabled = false;
                    CargaAtributos();
                    ddlCodAtributo.SelectedIndex = ddlCodAtributo.Items.IndexOf(ddlCodAtributo.Items.FindByValue(dCodAtributo.ToString()));
                    ddlCodAtributo.Enabled = false;
                    // Set after CargaAtributos, so the stored grade replaces any suggestion
                    // CargaAtributos writes into this box.
                    txtCalificacion.Text = drwCalificacionEvaluacion2.Calificacion.ToString();
                    txtCalificacionAnterior.Text = drwCalificacionEvaluacion2.Calificacion.ToString();
                    dCalificacion = decimal.Parse(drwCalificacionEvaluacion2.Calificacion.ToString());
                }
                else
                {
                    lblMensajes.Text = "No se puede editar. Registros leidos=" + dtsCalificacionEvaluacion2.Rows.Count.ToString();
                }
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

        /// <summary>
        /// Checks run in order and the first failure wins. A grade of zero skips the limit check.
        /// Otherwise the check needs limit − (accumulated − previous + new) ≥ 0. With limit 10,
        /// accumulated 8 and previous 3: new 4 gives 10 − 9 = 1 (accepted), while new 6 gives 10 −
        /// 11 = −1 (rejected).
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            var objCalificacion = new CalificacionEvaluacion2BD(Motor);
            string sMensaje = "";

            if (ddlCodEvaluacion.Items.Count == 0)
                sMensaje = "Debe escoger una Evaluacion";
            else if (txtCodEmpleado.Text == "" || !(EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                sMensaje = "El Empleado no esta registrado";
            else if (ddlCodAtributo.Items.Count == 0)
                sMensaje = "Debe escoger un Atributo";
            else if (ddlCodAtributoTipo.Items.Count == 0)
                sMensaje = "Debe escoger un Tipo de Atributo";
            else if (!(EVROLIN.HG.Comun.Validar.EsNumero(txtCalificacion.Text)))
                sMensaje = "El Valor de la Calificacion es Requerido";
            else if (decimal.Parse(txtCalificacion.Text) != decimal.Zero)
            {
                dLimiteSuperior = objCalificacion.CalificacionLimite(decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value));
                dAcumulado = objCalificacion.CalificacionAcumulado(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value));
                dCalificacion = decimal.Parse(txtCalificacionAnterior.Text);
                if (dLimiteSuperior - (dAcumulado - dCalificacion + decimal.Parse(txtCalificacion.Text)) < decimal.Zero)
                    sMensaje = "El Valor de la Calificacion excede el limite superior (" + dLimiteSuperior.ToString() + ") especificado para el Tipo de Atributo.";
            }
            // Only modes "I" and "U" write data; any other value just shows a message.
            if (sMensaje == "")
            {
                try
                {
                    if (sModo == "I")
                    {
                        objCalificacion.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value), decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value), decimal.Parse(txtCalificacion.Text));
                        // NavegarControl.Ejecutar supplies the redirect target after a successful
                        // insert.
                        Response.Redirect(NavegarControl.Ejecutar(this, "CalificacionEvaluacion", sModo));
                    }
                    else if (sModo == "U")
                    {
                        objCalificacion.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value), decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value), decimal.Parse(txtCalificacion.Text));
                        Response.Redirect(NavegarControl.Ejecutar(this, "CalificacionEvaluacion", sModo));
                    }
                    else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
                catch (System.Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
            }
            else lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Changing the type invalidates the attribute list, the limit and the accumulated total,
        /// so all of them are reloaded.
        /// </summary>
        private void ddlCodAtributoTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CargaAtributos();
        }

        /// <summary>
        /// Same flow as the filter control's handler; evaluations load only after a description is
        /// found.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sDescripcion = "";

            if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMensaje = "";

            if (txtCodEmpleado.Text == "" || !(EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje = "El Codigo del Empleado no es válido";

            if (sMensaje == "" && txtCodEmpleado.Text != "")
            {
                if (sDescripcion == "")
                    sMensaje = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sDescripcion;
                    CargaEvaluacionesEmpleado();
                }
            } //fin de if (sMensaje == "")

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Parses txtCodEmpleado, so callers must first make sure it holds numeric text.
        /// </summary>
        private void CargaEvaluacionesEmpleado()
        {
            var objeto = new EvaluacionLsSel(Motor, false);


            objeto.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString();
            objeto.CargarDatos();
            ddlCodEvaluacion.DataSource = objeto.DataSource;
            ddlCodEvaluacion.DataTextField = objeto.DataTextField;
            ddlCodEvaluacion.DataValueField = objeto.DataValueField;
            ddlCodEvaluacion.DataBind();
        }

        /// <summary>
        /// The cargo codes are looked up only when an employee with a found name and at least one
        /// evaluation exist; otherwise both stay "". The condition takes the form
        /// "CodAtributoTipo=3 and (CodCargo=… or CodCargo=…)", with each code passed through
        /// Motor.Sql.Cadena. ddlCodAtributoTipo must have a selected item.
        /// </summary>
        private void CargaAtributos()
        {
            var objeto = new AtributoLsSel(Motor, false);
            var objeto2 = new EvaluacionEmpleado2BD(Motor);
            string sCodCargoEmpresa = "";
            string sCodCargo = "";

            if (txtCodEmpleado.Text != "" && txtEmpleado.Text != "" && ddlCodEvaluacion.Items.Count != 0)
            {
                sCodCargoEmpresa = objeto2.LeeCodCargoEmpresa(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
                sCodCargo = objeto2.LeeCodCargo(sCodCargoEmpresa);
            }

            objeto.Condicion = "CodAtributoTipo=" + decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value).ToString() + " and (CodCargo=" + Motor.Sql.Cadena(sCodCargo) + " or CodCargo=" + Motor.Sql.Cadena(sCodCargoEmpresa) + ")";
            objeto.CargarDatos();
            ddlCodAtributo.DataSource = objeto.DataSource;
            ddlCodAtributo.DataTextField = objeto.DataTextField;
            ddlCodAtributo.DataValueField = objeto.DataValueField;
            ddlCodAtributo.DataBind();

            // The limit always comes from the attribute type. The accumulated total is fetched
            // only when an evaluation, an employee code and a name are all present; otherwise it
            // stays zero.
            dLimiteSuperior = decimal.Zero;
            var bsBuscarDescripcion = new CalificacionEvaluacion2BD(Motor);

            dLimiteSuperior = bsBuscarDescripcion.CalificacionLimite(decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value));
            dAcumulado = decimal.Zero;
            if (ddlCodEvaluacion.Items.Count != 0)
                if (txtCodEmpleado.Text != "" && txtEmpleado.Text != "")
                    dAcumulado = bsBuscarDescripcion.CalificacionAcumulado(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value));

            // A non-empty grade box is replaced by the remaining allowance when that allowance is
            // positive. For example, limit 10 and accumulated 7 write "3". An allowance of zero or
            // less leaves the text unchanged.
            if (txtCalificacion.Text != "")
            {
                if (dLimiteSuperior - dAcumulado > decimal.Zero)
                    txtCalificacion.Text = (dLimiteSuperior - dAcumulado).ToString();
            }
        }
    }

}
