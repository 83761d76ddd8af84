/*
 * A web user control that creates, edits and deletes an employee's membership in a fund, keyed by
 * employee, fund, fund type and affiliation date, with disaffiliation date, effective date and
 * novelty type as data. Load checks the anti-forgery token on postbacks, binds the fund types and,
 * in mode "U", reads the key from the request into hidden fields and fills the form with the key
 * fields locked. Accept validates the form and then inserts or updates through FondoXEmpleadoPrc,
 * all over the Motor built at Init from the session certificate. Outside those cases, inserted
 * rows pile up in Session["modelolista"]. That list is cleared on first load, dropped when the
 * employee code changes, and is the source for grid paging and row deletion.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Entidades;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web
{
    public class FondoXEmpleadoUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodFondoTipo;
        protected System.Web.UI.WebControls.TextBox txtCodFondo;
        protected System.Web.UI.WebControls.Button btnCodFondo;
        protected System.Web.UI.WebControls.TextBox txtFondo;
        protected System.Web.UI.WebControls.TextBox txtFechaAfiliacion;
        protected System.Web.UI.WebControls.TextBox txtFechaDesafiliacion;
        protected System.Web.UI.WebControls.DropDownList ddlNovedadTipo;
        protected System.Web.UI.WebControls.TextBox txtFechaEfectiva;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        /// <summary>
        /// Hidden fields keep the original record key across postbacks. They are filled only on
        /// first load in mode "U", and Eliminar reads them.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodEmpleado;
        protected System.Web.UI.WebControls.HiddenField hdCodFondo;
        protected System.Web.UI.WebControls.HiddenField hdCodFondoTipo;
        protected System.Web.UI.WebControls.HiddenField hdFechaAfiliacion;
        protected System.Web.UI.WebControls.DataGrid dgFondoxEmpleado;

        /// <summary>
        /// Copied from the inherited Modo on every load. "I" inserts, "U" updates, and any other
        /// value makes Accept show a missing-parameter message.
        /// </summary>
        private string sModo;
        private string sIdMenu;
        /// <summary>
        /// Built in the Init handler, before Load runs. Every BD and Prc object in this control is
        /// created over it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is validated on every postback. On failure a message is set and the
                // exception is rethrown, so the page does not process the request.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = this.Modo;
            sIdMenu = this.Page.Request.Params["IdMenu"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Wires the employee search popup so it writes back into the code and name boxes,
            // found by their client IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            if (!Page.IsPostBack)
            {
                FondoTipoLsSel olstFondoTipo = new FondoTipoLsSel(Motor, false);
                olstFondoTipo.CargarDatos();
                this.ddlCodFondoTipo.DataSource = olstFondoTipo.DataSource;
                this.ddlCodFondoTipo.DataTextField = olstFondoTipo.DataTextField;
                this.ddlCodFondoTipo.DataValueField = olstFondoTipo.DataValueField;
                this.ddlCodFondoTipo.DataBind();

                // Dropping any list left in session on first load makes a new visit start with an
                // empty grid. It also lets Accept ask again whether the employee already has
                // funds.
                Session["modelolista"] = null;

                if (sModo == "U")
                {
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdCodFondo.Value = Page.Request.Params["CodFondo"];
                    hdCodFondoTipo.Value = Page.Request.Params["CodFondoTipo"];
                    hdFechaAfiliacion.Value = Page.Request.Params["FechaAfiliacion"];

                    // Only the first ten characters of the affiliation date are parsed, so a
                    // shorter value makes Substring throw here.
                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodFondo.Value), decimal.Parse(hdCodFondoTipo.Value), Fecha.ParseFecha(hdFechaAfiliacion.Value.Substring(0, 10)));
                }
            }

            // The fund search is filtered by the selected type. For example, type 3 adds the
            // clause "AND CodFondoTipo=3)". An empty value leaves the button without this handler.
            if (ddlCodFondoTipo.SelectedItem.Value != "")
                btnCodFondo.Attributes.Add("onclick", BuscarJs.BuscarIl("PPFondoxEmpleado", "", "", "AND CodFondoTipo=" + ddlCodFondoTipo.SelectedItem.Value + ")", txtCodFondo.ClientID, txtFondo.ClientID));

            // Load runs before change and click handlers, so the messages those handlers set later
            // in the same request are not wiped by this reset.
            lblMensajes.Text = "";
        }

        private void FondoXEmpleadoUC_Init(object sender, EventArgs e)
        {
            // Reads the certificate from the session and builds the database engine that all later
            // calls share.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        override protected void OnInit(EventArgs e)
        {
            // Handlers, including the Init handler, are attached before base.OnInit raises Init.
            // Swapping these two calls would leave Motor unset.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodFondoTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodFondoTipo_SelectedIndexChanged);
            this.txtCodFondo.TextChanged += new System.EventHandler(this.txtCodFondo_TextChanged);
            this.txtFechaAfiliacion.TextChanged += new System.EventHandler(this.txtFechaAfiliacion_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(FondoXEmpleadoUC_Init);
            this.dgFondoxEmpleado.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgFondoxEmpleado_PageIndexChanged);
            this.dgFondoxEmpleado.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgFondoxEmpleado_DeleteCommand);
            this.dgFondoxEmpleado.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgFondoxEmpleado_ItemDataBound);
        }

        #region EventosControles

        private void ddlCodFondoTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Fund codes are checked against the fund type, so a type change discards the chosen
            // fund and rebinds the search filter to the new type.
            this.txtCodFondo.Text = "";
            this.txtFondo.Text = "";
            btnCodFondo.Attributes.Add("onclick", BuscarJs.BuscarIl("PPFondoxEmpleado", "", "", "AND CodFondoTipo=" + ddlCodFondoTipo.SelectedItem.Value + ")", txtCodFondo.ClientID, txtFondo.ClientID));
        }

        private void dgFondoxEmpleado_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header, footer and pager rows have no delete link, so only data rows get the
            // confirmation script.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Expects a LinkButton with ID cmdEliminar in the first cell. The added onclick
                // script asks for confirmation before the delete postback.
                System.Web.UI.WebControls.LinkButton lnkEliminar = (System.Web.UI.WebControls.LinkButton)e.Item.Cells[0].FindControl("cmdEliminar");
                lnkEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // Empty means valid. The else-if chain keeps only the first failure, checking format
            // first, then calling the database to check existence.
            string sMsgValidacion = "";
            object dFechaDesafiliacion;
            using (ClasesGeneralesBD ObjClsGrales = new ClasesGeneralesBD(this.Motor))
            {
                // The existence checks at the end run only when every format check has passed, so
                // decimal.Parse there always gets numeric text. ValidaEmpleado and ValidaFondo
                // return an empty string when nothing is found.
                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                    sMsgValidacion = "El Código del Empleado no es válido";
                else if (ddlCodFondoTipo.Items.Count == 0)
                    sMsgValidacion = "Debe ingresar un Tipo de Fondo";
                else if (txtCodFondo.Text == "" || !Validar.EsNumero(txtCodFondo.Text))
                    sMsgValidacion = "El Código del Fondo no es válido";
                else if (txtFechaAfiliacion.Text == "" || !Validar.EsFecha(txtFechaAfiliacion.Text))
                    sMsgValidacion = "La Fecha de Afiliación no es válida";
                else if (txtFechaDesafiliacion.Text != "" && !Validar.EsFecha(txtFechaDesafiliacion.Text))
                    sMsgValidacion = "La Fecha de Desafiliacion no es válida";
                else if (txtFechaEfectiva.Text == "" || !Validar.EsFecha(txtFechaEfectiva.Text))
                    sMsgValidacion = "La Fecha Efectiva no es válida";
                else if (txtCodEmpleado.Text != "" && ObjClsGrales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    sMsgValidacion = "El Empleado no existe";
                else if (txtCodFondo.Text != "" && ObjClsGrales.ValidaFondo(decimal.Parse(txtCodFondo.Text), decimal.Parse(ddlCodFondoTipo.SelectedItem.Value)) == "")
                    sMsgValidacion = "El Fondo no existe";
            }

            // The disaffiliation date is optional. It goes on as the raw text when present, or as
            // DBNull.Value so the column is stored as null.
            if (txtFechaDesafiliacion.Text != "")
                dFechaDesafiliacion = txtFechaDesafiliacion.Text;
            else
                dFechaDesafiliacion = System.DBNull.Value;

            if (sMsgValidacion == "")
            {
                try
                {
                    using (FondoXEmpleadoPrc obrFondoXEmpleado = new FondoXEmpleadoPrc(this.Motor))
                    {
                        if (sModo == "I")
                        {
                            int iExisteFondo = 0;
                            // The existing-fund check runs only while no session list exists. Once
                            // rows have built up, iExisteFondo stays 0 and each later insert adds
                            // to the grid instead of redirecting.
                            if (Session["modelolista"] == null)
                                iExisteFondo = obrFondoXEmpleado.ExisteFondoxEmpleado(decimal.Parse(txtCodEmpleado.Text)) ? 1 : 0;

                            obrFondoXEmpleado.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtCodFondo.Text),
                            decimal.Parse(ddlCodFondoTipo.SelectedItem.Value), Fecha.ParseFecha(txtFechaAfiliacion.Text),
                            dFechaDesafiliacion, Fecha.ParseFecha(txtFechaEfectiva.Text), decimal.Parse(ddlNovedadTipo.SelectedItem.Value));

                            // Novelty type 1 gets a message saying the employee was taken off the
                            // previous fund. Any other value gets the plain confirmation.
                            string Mensaje = decimal.Parse(ddlNovedadTipo.SelectedItem.Value) == 1 ?
                                "El registro se creó correctamente. Esta operación desafilió al funcionario del fondo anterior" : "Registro creado correctamente.";

                            // An employee who already had funds is sent back through
                            // RedireccionDesdeCRUD. A first-time employee stays on the form so
                            // more funds can be added.
                            if (String.Compare(iExisteFondo.ToString(), "1", true) == 0)
                                this.RedireccionDesdeCRUD(null, Mensaje, "S", null, null);
                            else
                            {
                                // LlenarTablaTemporal reads the fund code and name, so it must run
                                // before LimpiarForma clears them.
                                LlenarTablaTemporal();
                                LimpiarForma();
                                this.MostrarMensajes(Mensaje, ExcepcionTipo.Mensaje);
                            }
                        }
                        else if (sModo == "U")
                        {
                            // The update keys come from the request, not the form, because
                            // CargarDatos locked those fields. Here the affiliation date is parsed
                            // whole, with no Substring.
                            obrFondoXEmpleado.Actualizar(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["CodFondo"]),
                                decimal.Parse(this.Page.Request.Params["CodFondoTipo"]), Fecha.ParseFecha(this.Page.Request.Params["FechaAfiliacion"]),
                                dFechaDesafiliacion, Fecha.ParseFecha(txtFechaEfectiva.Text), decimal.Parse(ddlNovedadTipo.SelectedItem.Value));
                            this.RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (ApplicationException ex)
                {
                    // Both catch blocks hand the exception to UtilHGPrc.EventoCatch and show the
                    // text it returns in the message label.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
                }
            }
            else
                lblMensajes.Text = sMsgValidacion;
        }

        /// <summary>
        /// Only in insert mode: asks VerificaRegistro about the employee and fund type, and
        /// registers an alert script when the answer is not empty.
        /// </summary>
        private void LlamarMensaje()
        {
            if (sModo == "I")
            {
                string MsgVentana;
                using (FondoXEmpleadoBD obrFondoXEmpleado = new FondoXEmpleadoBD(this.Motor))
                {
                    MsgVentana = obrFondoXEmpleado.VerificaRegistro(decimal.Parse(txtCodEmpleado.Text),
                    decimal.Parse(ddlCodFondoTipo.SelectedItem.Value));
                }

                if (MsgVentana != "")
                {
                    string sScript = "<script> alert('Esta operación dasafilio al funcionario del fondo anterior'); </Script>";
                    Page.RegisterStartupScript("Ventana", sScript);
                }
            }
        }

        private void txtFechaAfiliacion_TextChanged(object sender, System.EventArgs e)
        {
            // Uses the affiliation date as the default effective date whenever the server sees the
            // affiliation text change.
            txtFechaEfectiva.Text = txtFechaAfiliacion.Text;
        }

        /// <summary>
        /// Looks up the typed employee's name, shows an error when the code is invalid or not
        /// found, and drops the session list when it belongs to another employee.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sResultado = "";
            using (ClasesGeneralesBD ObjClsGrales = new ClasesGeneralesBD(this.Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sResultado = ObjClsGrales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sMsgValidacion = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMsgValidacion = "El Código del Empleado no es válido";

            if (sMsgValidacion == "" && txtCodEmpleado.Text != "")
            {
                if (sResultado == "")
                    sMsgValidacion = "El Empleado no existe";
                else
                    txtEmpleado.Text = sResultado;
            }
            lblMensajes.Text = sMsgValidacion;

            List<FondoXEmpleado_TPP> Lista = (List<FondoXEmpleado_TPP>)(Session["modelolista"]);
            // The list holds one employee's rows, matched through its first row's CODEMPLEADO. For
            // example, a list for 15 with 16 typed is dropped and the grid hidden. An empty list
            // is dropped as well.
            if (Session["modelolista"] != null && (Lista.Count == 0 || String.Compare(Lista[0].CODEMPLEADO.ToString(), txtCodEmpleado.Text, true) != 0))
            {
                Session["modelolista"] = null;
                dgFondoxEmpleado.Visible = false;
            }
        }

        /// <summary>
        /// Same flow as the employee lookup, but the fund is looked up together with the selected
        /// fund type, so the same code can resolve differently under another type.
        /// </summary>
        private void txtCodFondo_TextChanged(object sender, System.EventArgs e)
        {
            string sResultado = "";

            using (ClasesGeneralesBD ObjClsGrales = new ClasesGeneralesBD(this.Motor))
            {
                if (txtCodFondo.Text != "" && Validar.EsNumero(txtCodFondo.Text))
                    sResultado = ObjClsGrales.ValidaFondo(decimal.Parse(txtCodFondo.Text), decimal.Parse(ddlCodFondoTipo.SelectedItem.Value));
            }

            lblMensajes.Text = "";
            txtFondo.Text = "";
            string sMsgValidacion = "";
            if (txtCodFondo.Text == "" || !Validar.EsNumero(txtCodFondo.Text))
                sMsgValidacion = "El Código del Fondo no es válido";
            if (sMsgValidacion == "" && txtCodFondo.Text != "")
            {
                if (sResultado == "")
                    sMsgValidacion = "El Fondo no existe";
                else
                    txtFondo.Text = sResultado;
            }
            lblMensajes.Text = sMsgValidacion;
        }
        #endregion

        #region "Funciones y procedimientos"

        /// <summary>
        /// Reads the record by its four-part key and fills the form only when exactly one row comes
        /// back. Any other count shows the count read. Key fields are locked so an update cannot
        /// change the key.
        /// </summary>
        public void CargarDatos(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion)
        {
            try
            {
                using (ClasesGeneralesBD ObjClsGrales = new ClasesGeneralesBD(this.Motor))
                {
                    using (FondoXEmpleadoBD obrFondoXEmpleado = new FondoXEmpleadoBD(this.Motor))
                    {
                        obrFondoXEmpleado.Seleccionar(CodEmpleado, CodFondo, CodFondoTipo, FechaAfiliacion);

                        FondoXEmpleadoDs.FondoXEmpleado_TPPDataTable dtbDatos = (FondoXEmpleadoDs.FondoXEmpleado_TPPDataTable)obrFondoXEmpleado.DataSource;
                        if (dtbDatos.Rows.Count == 1)
                        {
                            FondoXEmpleadoDs.FondoXEmpleado_TPPRow Registro = (FondoXEmpleadoDs.FondoXEmpleado_TPPRow)dtbDatos.Rows[0];

                            txtCodEmpleado.Text = CodEmpleado.ToString();
                            txtCodEmpleado.ReadOnly = true;
                            btnCodEmpleado.Enabled = false;

                            txtEmpleado.Text = ObjClsGrales.ValidaEmpleado(CodEmpleado);

                            // Selects the list item whose value matches the stored fund type code.
                            ddlCodFondoTipo.SelectedIndex = ddlCodFondoTipo.Items.IndexOf(ddlCodFondoTipo.Items.FindByValue(CodFondoTipo.ToString()));
                            ddlCodFondoTipo.Enabled = false;

                            txtCodFondo.Text = CodFondo.ToString();
                            txtCodFondo.ReadOnly = true;
                            btnCodFondo.Enabled = false;
                            txtFondo.Text = ObjClsGrales.ValidaFondo(CodFondo, CodFondoTipo);

                            txtFechaAfiliacion.Text = FechaAfiliacion.ToShortDateString();
                            txtFechaAfiliacion.ReadOnly = true;

                            // A null disaffiliation date leaves the box empty, and Accept then
                            // turns that back into DBNull.
                            if (!Registro.IsFechaDesafiliacionNull())
                                txtFechaDesafiliacion.Text = Registro.FechaDesafiliacion.ToShortDateString();

                            ddlNovedadTipo.SelectedIndex = ddlNovedadTipo.Items.IndexOf(ddlNovedadTipo.Items.FindByValue(Registro.NovedadTipo.ToString()));

                            txtFechaEfectiva.Text = Registro.FechaEfectiva.ToShortDateString();
                        }
                        else
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + dtbDatos.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
            }
        }

        /// <summary>
        /// Clears only the fund, so the employee, fund type and dates stay filled for the next
        /// entry of the same employee.
        /// </summary>
        public void LimpiarForma()
        {
            txtCodFondo.Text = "";
            txtFondo.Text = "";
        }
        #endregion

        #region "MiBaseUserControl"

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        protected void dgFondoxEmpleado_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The grid is rebound from the session list, because it keeps no data of its own
            // between postbacks.
            dgFondoxEmpleado.CurrentPageIndex = e.NewPageIndex;
            LlenarDataGrid((List<FondoXEmpleado_TPP>)Session["modelolista"]);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The delete runs only when all four hidden key values are present. Otherwise
                // nothing happens and no message is shown.
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdCodFondo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdCodFondoTipo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                    !hdFechaAfiliacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (FondoXEmpleadoPrc obrFondoXEmpleado = new FondoXEmpleadoPrc(this.Motor))
                    {
                        obrFondoXEmpleado.Borrar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodFondo.Value),
                        decimal.Parse(hdCodFondoTipo.Value), Fecha.ParseFecha(hdFechaAfiliacion.Value.Substring(0, 10)));
                        // Passes "D" to RedireccionDesdeCRUD after the row is deleted.
                        this.RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
            }
        }

        /// <summary>
        /// Deletes a row of the temporary grid from the database and from the session list, then
        /// rebinds.
        /// </summary>
        private void dgFondoxEmpleado_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            List<FondoXEmpleado_TPP> Lista = new List<FondoXEmpleado_TPP>();
            Lista = (List<FondoXEmpleado_TPP>)Session["modelolista"];

            try
            {
                // Maps the row's position on the page to its place in the whole list. For example,
                // page index 1 with PageSize 10 and item 3 gives index 13.
                int iIndice = dgFondoxEmpleado.CurrentPageIndex * dgFondoxEmpleado.PageSize + e.Item.ItemIndex;
                int iCodEmpleado = Lista[iIndice].CODEMPLEADO;
                int iCodFondoTipo = Lista[iIndice].CODFONDOTIPO;
                int iCodFondo = Lista[iIndice].CODFONDO;
                DateTime dtmFechaAfiliacion = Lista[iIndice].FECHAAFILIACION;

                if (!iCodEmpleado.Equals(StringComparison.OrdinalIgnoreCase) && !iCodFondo.Equals(StringComparison.OrdinalIgnoreCase) &&
                    !iCodFondoTipo.Equals(StringComparison.OrdinalIgnoreCase) && !dtmFechaAfiliacion.Equals(StringComparison.OrdinalIgnoreCase))
                {
                    using (FondoXEmpleadoPrc obrFondoXEmpleado = new FondoXEmpleadoPrc(this.Motor))
                    {
                        obrFondoXEmpleado.Borrar(iCodEmpleado, iCodFondo, iCodFondoTipo, dtmFechaAfiliacion);
                        // The list entry is removed only after Borrar returns, so a failed delete
                        // leaves the row in the list and grid.
                        Lista.RemoveAt(iIndice);
                        this.MostrarMensajes("Se elimino correctamente el registro.", ExcepcionTipo.Mensaje);
                    }
                }
                // Writes the list back to session and rebinds, so paging and later deletes see the
                // shortened list.
                Session["modelolista"] = Lista;
                LlenarDataGrid(Lista);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "FondoXEmpleadoUC");
            }
        }

        /// <summary>
        /// Builds a display row for the fund just inserted and appends it to the employee's session
        /// list, or starts a new list when the stored one is empty, missing or belongs to another
        /// employee.
        /// </summary>
        public void LlenarTablaTemporal()
        {
            List<FondoXEmpleado_TPP> Lista = new List<FondoXEmpleado_TPP>();

            FondoXEmpleado_TPP datos = new FondoXEmpleado_TPP();
            using (FondoXEmpleadoPrc obrFondoXEmpleado = new FondoXEmpleadoPrc(Motor))
            {
                // Convert.ToString on the selected item gives its text, so the row shows the
                // type's name. Fund and type codes must fit the Int16 range, and the employee code
                // the Int32 range.
                datos = obrFondoXEmpleado.Modelo(txtEmpleado.Text, Convert.ToString(ddlCodFondoTipo.SelectedItem),
                    txtFondo.Text, txtFechaAfiliacion.Text == "" ? DateTime.MinValue : Convert.ToDateTime(txtFechaAfiliacion.Text),
                    Convert.ToInt32(txtCodEmpleado.Text), Convert.ToInt16(txtCodFondo.Text), Convert.ToInt16(ddlCodFondoTipo.Text));
            }

            List<FondoXEmpleado_TPP> ListaSession = (List<FondoXEmpleado_TPP>)(Session["modelolista"]);


            // Reuses the stored list only when its first row has the same employee code. Otherwise
            // the new row starts a fresh list.
            if (Session["modelolista"] != null && ListaSession != null && ListaSession.Count > 0 && String.Compare(ListaSession[0].CODEMPLEADO.ToString(), txtCodEmpleado.Text, true) == 0)
                Lista = (List<FondoXEmpleado_TPP>)(Session["modelolista"]);

            Lista.Add(datos);
            LlenarDataGrid(Lista);
        }

        public void LlenarDataGrid(List<FondoXEmpleado_TPP> Lista)
        {

            // The session list is the single source for paging and deletes, so each rebind stores
            // the list it shows before binding it.
            Session["modelolista"] = Lista;
            dgFondoxEmpleado.DataSource = Session["modelolista"];
            dgFondoxEmpleado.DataBind();
            dgFondoxEmpleado.Visible = true;

        }
        #endregion
    }
}
