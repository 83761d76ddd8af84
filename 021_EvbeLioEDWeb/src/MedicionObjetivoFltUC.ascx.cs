/*
 * A filter user control that takes a numeric employee code, fills dependent drop-down lists of
 * evaluations, qualifications and objectives for that employee, and shows the matching
 * objective-measurement rows in a grid with edit and delete commands. The Init handler builds the
 * shared Motor from the session certificate, along with the employee lookup, and every later
 * handler depends on them. Entering a code, by text change or button, loads the evaluation list
 * and then calls CargaCalificaciones for the qualification and objective lists. Changing the
 * evaluation reloads only those two lists. Search validates the inputs before CargarDataGrid
 * queries the filter; new and edit store a Navegar in session and redirect, while delete removes a
 * row and reloads the grid.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

using EvbeLio.PP.BD;
using EvbeLio.EO.BD;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.ED.Web {
    public class MedicionObjetivoFltUC : System.Web.UI.UserControl {
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodEvaluacion;
        /// <summary>
        /// Created in MedicionObjetivoFltUC_Init from the session certificate; every data and
        /// process object in this control is built on it.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Valor returns null when no employee matches the code, and txtCodEmpleado_TextChanged
        /// treats that as an unregistered employee.
        /// </summary>
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected DataGrid dgMedicionObjetivoFlt;
        protected DropDownList ddlCodObjetivo;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlCodCalificacion;

        private void Page_Load(object sender, EventArgs e) {
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The search script receives the client IDs of both text boxes, so it is built on
            // every load with the rendered IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));

            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
        }

        /// <summary>
        /// InitializeComponent subscribes MedicionObjetivoFltUC_Init to Init before base.OnInit
        /// raises that event; reversing the two calls would skip the handler and leave Motor null.
        /// </summary>
        override protected void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent() {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnCodEmpleado.Click += new EventHandler(this.btnCodEmpleado_Click);
            this.ddlCodEvaluacion.SelectedIndexChanged += new EventHandler(this.ddlCodEvaluacion_SelectedIndexChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new EventHandler(this.lkbNuevo_Click);
            this.dgMedicionObjetivoFlt.EditCommand += new DataGridCommandEventHandler(this.dgMedicionObjetivoFlt_EditCommand);
            this.dgMedicionObjetivoFlt.DeleteCommand += new DataGridCommandEventHandler(this.dgMedicionObjetivoFlt_DeleteCommand);
            this.dgMedicionObjetivoFlt.ItemDataBound += new DataGridItemEventHandler(this.dgMedicionObjetivoFlt_ItemDataBound);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.MedicionObjetivoFltUC_Init);
        }

        #region Eventos de Controles

        /// <summary>
        /// Checks run in order and the first failure wins: an empty or non-numeric code, then a
        /// code whose name box is empty (lookup failed or not done), then an empty qualification
        /// list.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e) {
            string sError = "";

            if (this.txtCodEmpleado.Text == "" || Validar.EsNumero(this.txtCodEmpleado.Text) == false)
                sError = "El Codigo del Empleado no es válido";
            else if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text == "") {
                sError = "El Empleado no esta registrado";
            } else if (this.ddlCodCalificacion.Items.Count == 0)
                sError = "Debe escoger una Calificacion";

            if (sError == "") {
                // Resets to the first page so a new, possibly shorter result set is not shown at a
                // page index beyond its end.
                this.dgMedicionObjetivoFlt.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            else
                this.lblMensajes.Text = sError;
        }

        #endregion

        #region Cargar Controles

        private void CargarDataGrid() {
            MedicionObjetivoBD oMedicionObjetivoBD = new MedicionObjetivoBD(this.Motor);

            oMedicionObjetivoBD.CargarFiltro(decimal.Parse(this.txtCodEmpleado.Text),
                    (this.ddlCodEvaluacion.SelectedItem.Text == "(todo)" ? (Decimal)0 : decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value)),
                    (this.ddlCodObjetivo.SelectedItem.Text == "(todo)" ? (Decimal)0 : decimal.Parse(this.ddlCodObjetivo.SelectedItem.Value)),
                    (this.ddlCodCalificacion.SelectedItem.Text == "(todo)" ? (Decimal)0 : decimal.Parse(this.ddlCodCalificacion.SelectedItem.Value))
                    );
            // DataSourceFiltro holds what CargarFiltro just loaded, so it is read only after that
            // call.
            this.dgMedicionObjetivoFlt.DataSource = oMedicionObjetivoBD.DataSourceFiltro;
            this.dgMedicionObjetivoFlt.DataBind();

        }

        #endregion

        /// <summary>
        /// A non-numeric code only sets the message and leaves the lists as they were; an unknown
        /// code also clears the name so btnBuscar_Click rejects the search.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e) {

            string sMensaje = "";

            if (!Validar.EsNumero(this.txtCodEmpleado.Text))
                sMensaje = "El Codigo del Empleado no es válido";
            else {
                string sValor = bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
                if (sValor == null) {
                    sMensaje = "El Empleado no esta registrado";
                    this.txtEmpleado.Text = "";
                }
                else {

                    this.txtEmpleado.Text = sValor;


                    CalificacionEvaluacionLsSel oCalificacionEvaluacionLsSel = new CalificacionEvaluacionLsSel(this.Motor, true);
                    // The condition is built by concatenating the code, which the numeric check
                    // above has already validated.
                    oCalificacionEvaluacionLsSel.Condicion = "CodEmpleado=" + this.txtCodEmpleado.Text;
                    oCalificacionEvaluacionLsSel.CargarDatos();
                    this.ddlCodEvaluacion.DataSource = oCalificacionEvaluacionLsSel.DataSource;
                    this.ddlCodEvaluacion.DataTextField = oCalificacionEvaluacionLsSel.DataTextField;
                    this.ddlCodEvaluacion.DataValueField = oCalificacionEvaluacionLsSel.DataValueField;
                    this.ddlCodEvaluacion.DataBind();

                    CargaCalificaciones();
                }
            }

            // On success the message is empty, which clears any earlier error.
            lblMensajes.Text = sMensaje;
        }
        /// <summary>
        /// Does nothing when there are no evaluations or the code is not numeric, so both lists
        /// keep their prior contents. An evaluation with an empty value becomes 0, e.g. code 15
        /// gives "CodEmpleado=15 and CodEvaluacion=0".
        /// </summary>
        private void CargaCalificaciones() {
            if (this.ddlCodEvaluacion.Items.Count > 0 && Validar.EsNumero(this.txtCodEmpleado.Text)) {
                decimal decCodEvaluacion;
                decCodEvaluacion = default(decimal);
                if (this.ddlCodEvaluacion.SelectedItem.Value != "")
                    decCodEvaluacion = decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value);

                CalificacionEvaluacionEmpleadoLsSel oCalificacionEvaluacionEmpleadoLsSel = new CalificacionEvaluacionEmpleadoLsSel(this.Motor, true);
                oCalificacionEvaluacionEmpleadoLsSel.Condicion = "CodEmpleado=" + this.txtCodEmpleado.Text + " and CodEvaluacion=" + decCodEvaluacion.ToString();
                oCalificacionEvaluacionEmpleadoLsSel.CargarDatos();
                this.ddlCodCalificacion.DataSource = oCalificacionEvaluacionEmpleadoLsSel.DataSource;
                this.ddlCodCalificacion.DataTextField = oCalificacionEvaluacionEmpleadoLsSel.DataTextField;
                this.ddlCodCalificacion.DataValueField = oCalificacionEvaluacionEmpleadoLsSel.DataValueField;
                this.ddlCodCalificacion.DataBind();

                ObjetivoEvaluacionEmpleadoLsSel oObjetivoEvaluacionEmpleadoLsSel = new ObjetivoEvaluacionEmpleadoLsSel(this.Motor, true);
                oObjetivoEvaluacionEmpleadoLsSel.Condicion = "CodEmpleado=" + this.txtCodEmpleado.Text + " and CodEvaluacion=" + decCodEvaluacion.ToString();
                oObjetivoEvaluacionEmpleadoLsSel.CargarDatos();
                this.ddlCodObjetivo.DataSource = oObjetivoEvaluacionEmpleadoLsSel.DataSource;
                this.ddlCodObjetivo.DataTextField = oObjetivoEvaluacionEmpleadoLsSel.DataTextField;
                this.ddlCodObjetivo.DataValueField = oObjetivoEvaluacionEmpleadoLsSel.DataValueField;
                this.ddlCodObjetivo.DataBind();
            }


        }

        /// <summary>
        /// Keeps the qualification and objective lists in step with the selected evaluation.
        /// </summary>
        private void ddlCodEvaluacion_SelectedIndexChanged(object sender, EventArgs e) {
            CargaCalificaciones();
        }

        private void lkbNuevo_Click(object sender, EventArgs e) {
            this.Session["Navegar"] = new Navegar(enumModoNavegar.ControlRegistroNavegacion, "Default.aspx?IdMenu=EDEECEMO&IdControl=ED/MedicionObjetivoUC&Modo=I");
            this.Response.Redirect("Default.aspx?IdMenu=EDEECEMO&IdControl=ED/MedicionObjetivoUC&Modo=I");
        }

        /// <summary>
        /// The four keys come from cells 2 to 5 by position, so reordering grid columns changes
        /// which record is deleted. Parse or Borrar errors go to the message label, and the grid is
        /// reloaded only after a successful delete.
        /// </summary>
        private void dgMedicionObjetivoFlt_DeleteCommand(object source, DataGridCommandEventArgs e) {
            EvaluarPrc evaluarPrc = new EvaluarPrc(this.Motor);

            string CodEmpleado = e.Item.Cells[2].Text;
            string iCodEvaluacion = e.Item.Cells[3].Text;
            string iCodObjetivo = e.Item.Cells[4].Text;
            string iCodCalificacion = e.Item.Cells[5].Text;

            try {
                MedicionObjetivoBD medicionObjetivoBD = new MedicionObjetivoBD(this.Motor);
                medicionObjetivoBD.Borrar(decimal.Parse(CodEmpleado), decimal.Parse(iCodEvaluacion), decimal.Parse(iCodObjetivo), decimal.Parse(iCodCalificacion));
                CargarDataGrid();
            } catch (Exception oError) {
                this.lblMensajes.Text = oError.Message;
            }

        }

        /// <summary>
        /// The navigation entry points back to this filter control, while the redirect opens the
        /// measurement control with Modo=U and the four row keys in the query string.
        /// </summary>
        private void dgMedicionObjetivoFlt_EditCommand(object source, DataGridCommandEventArgs e) {
            string CodEmpleado = e.Item.Cells[2].Text;
            string iCodEvaluacion = e.Item.Cells[3].Text;
            string iCodObjetivo = e.Item.Cells[4].Text;
            string iCodCalificacion = e.Item.Cells[5].Text;

            this.Session["Navegar"] = new Navegar(enumModoNavegar.ControlRegistroNavegacion, "Default.aspx?IdMenu=EDEECEMO&IdControl=ED/MedicionObjetivoFltUC");
            this.Response.Redirect("Default.aspx?IdMenu=EDEECEMO&IdControl=ED/MedicionObjetivoUC&Modo=U&CodEmpleado=" + CodEmpleado + " &CodEvaluacion=" + iCodEvaluacion + " &CodObjetivo=" + iCodObjetivo + " &CodCalificacion=" + iCodCalificacion);
        }

        /// <summary>
        /// Runs during Init, before Load and any postback event handler, so Motor and the lookup
        /// exist when those handlers use them.
        /// </summary>
        private void MedicionObjetivoFltUC_Init(object sender, EventArgs e) {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);

        }

        private void dgMedicionObjetivoFlt_ItemDataBound(object sender, DataGridItemEventArgs e) {
            // Only data rows carry the delete link; header, footer and pager rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        /// <summary>
        /// Loads the same evaluation list as txtCodEmpleado_TextChanged but without looking up the
        /// name, so txtEmpleado is not changed here.
        /// </summary>
        private void btnCodEmpleado_Click(object sender, EventArgs e) {
            if (!Validar.EsNumero(this.txtCodEmpleado.Text))
                return;

            CalificacionEvaluacionLsSel oCalificacionEvaluacionLsSel = new CalificacionEvaluacionLsSel(this.Motor, true);
            oCalificacionEvaluacionLsSel.Condicion = "CodEmpleado=" + this.txtCodEmpleado.Text;
            oCalificacionEvaluacionLsSel.CargarDatos();
            this.ddlCodEvaluacion.DataSource = oCalificacionEvaluacionLsSel.DataSource;
            this.ddlCodEvaluacion.DataTextField = oCalificacionEvaluacionLsSel.DataTextField;
            this.ddlCodEvaluacion.DataValueField = oCalificacionEvaluacionLsSel.DataValueField;
            this.ddlCodEvaluacion.DataBind();

            CargaCalificaciones();
        }
    }
}
