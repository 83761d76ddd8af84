/*
 * Lets a user rate each value-added indicator of one employee's evaluation by choosing a
 * compliance factor on each grid row, then saves those choices. The Init handler builds the Motor
 * from the session certificate, and every database and process object here is created from it.
 * Page_Load reads the employee, evaluation, mode, type, sequence and rating from the request on
 * every request, so those fields are set before the button and text-change handlers run. On first
 * load it binds the indicator grid, fills each row's dropdown and, in mode "U", restores saved
 * choices through CargarDatos. The accept button checks how many rows chose factor 1 before
 * inserting or updating each row.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.Mvc;
using System.Web.Helpers;
using System.Web.Security.AntiXss;

using EvbeLio.ED.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;

namespace EvbeLio.ED.Web
{
    public class IndicadorValorAgregadoUC : IUserControl
    {
        /// <summary>
        /// Employee and evaluation codes read from the request on each load; Convert.ToDecimal
        /// gives 0 when the parameter is absent.
        /// </summary>
        private decimal dCodEmpleado;
        private decimal dCodEvaluacion;
        /// <summary>
        /// Created in the Init handler from the session certificate, so it exists before Load and
        /// every handler that builds a BD or Prc object from it.
        /// </summary>
        private Motor Motor;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected DataGrid dgIndicadorValorAgregado;
        protected Label lblMensajes;
        protected Button btnAceptar;
        /// <summary>
        /// Mode from the request: "I" inserts and "U" updates on accept, and "U" also restores
        /// saved choices on first load.
        /// </summary>
        string sModo;
        string sTipoE;
        string sSecuencia;
        /// <summary>
        /// Rating from the request; exactly 100 lowers the required number of factor-1 rows from 2
        /// to 1.
        /// </summary>
        int iCalificacion = 0;
        protected TextBox txtCodEvaluacion;
        protected Label lblCodEmpleado;
        protected Label lblEmpleado;
        protected Label lblCodEvaluacion;
        protected Label Label2;
        protected TextBox txtEvaluacion;


        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks are validated; the first request carries no form token to check.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException ex)
            {
                // The message is set but the exception is rethrown, so the rest of the load does
                // not run.
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }


            // Re-read on every request, postbacks included, because btnAceptar_Click relies on
            // these fields and control events run after Load.
            dCodEmpleado = Convert.ToDecimal(this.Page.Request.Params["CodEmpleado"]);
            dCodEvaluacion = Convert.ToDecimal(this.Page.Request.Params["CodEvaluacion"]);
            sModo = this.Page.Request.Params["Modo"];
            sTipoE = this.Page.Request.Params["Tipo"];
            sSecuencia = this.Page.Request.Params["Secuencia"];
            txtCodEmpleado.Text = this.Page.Request.Params["CodEmpleado"];
            txtCodEvaluacion.Text = this.Page.Request.Params["CodEvaluacion"];
            iCalificacion = int.Parse(this.Page.Request.Params["Calificacion"]);

            using (IndicadorValorAgregadoBD oIndicadorValorAgregadoBD = new IndicadorValorAgregadoBD(this.Motor))
            {
                // Names are looked up only for non-empty numeric codes; otherwise the name boxes
                // are left as they are.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) txtEmpleado.Text = oIndicadorValorAgregadoBD.ValidaEmpleado(dCodEmpleado);
                if (txtCodEvaluacion.Text != "" && Validar.EsNumero(txtCodEvaluacion.Text)) txtEvaluacion.Text = oIndicadorValorAgregadoBD.ValidaEvaluacion(dCodEvaluacion);

            }
            // Binding happens only on first load; rebinding on a postback would replace the
            // dropdown selections the user posted.
            if (!IsPostBack)
            {
                using (IndicadorValorAgregadoBD oIndicadorValorAgregadoBD = new IndicadorValorAgregadoBD(this.Motor))
                {
                    try
                    {
                        oIndicadorValorAgregadoBD.Seleccionar();
                        this.dgIndicadorValorAgregado.DataSource = oIndicadorValorAgregadoBD.DataSource;
                        this.dgIndicadorValorAgregado.DataBind();
                    }
                    catch (Exception oError)
                    {
                        this.lblMensajes.Text = oError.Message;
                    }
                }
                // A new loader is created for each grid row, so the factor list is fetched once
                // per row; its value field holds the factor code that btnAceptar_Click parses and
                // compares with 1.
                foreach (DataGridItem Grilla in this.dgIndicadorValorAgregado.Items)
                {

                    DropDownList ddlCumplimiento = (DropDownList)Grilla.FindControl("ddlCumplimiento");
                    FactorCumplimientoLsSel oFactorCumplimientoLsSel = new FactorCumplimientoLsSel(this.Motor, false);
                    oFactorCumplimientoLsSel.CargarDatos();
                    ddlCumplimiento.DataSource = oFactorCumplimientoLsSel.DataSource;
                    ddlCumplimiento.DataTextField = oFactorCumplimientoLsSel.DataTextField;
                    ddlCumplimiento.DataValueField = oFactorCumplimientoLsSel.DataValueField;
                    ddlCumplimiento.DataBind();
                }

                // In update mode the saved factor of each indicator is shown; CargarDatos runs its
                // own query for the codes in the text boxes.
                if (sModo == "U")
                {
                    using (IndicadorValorAgregadoBD oIndicadorValorAgregadoBD = new IndicadorValorAgregadoBD(this.Motor))
                    {
                        try
                        {
                            oIndicadorValorAgregadoBD.Seleccionar2(decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtCodEvaluacion.Text));
                            this.CargarDatos();
                        }
                        catch (Exception oError)
                        {
                            this.lblMensajes.Text = oError.Message;
                        }
                    }
                }
            }

        }
        private void IndicadorValorAgregadoUC_Init(object sender, EventArgs e)
        {
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);

        }

        /// <summary>
        /// Handlers are wired before base.OnInit because that call raises Init; wired afterwards,
        /// IndicadorValorAgregadoUC_Init would not run and Motor would stay null.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.IndicadorValorAgregadoUC_Init);
        }
        /// <summary>
        /// Loads the saved factor of each indicator for the current employee and evaluation and
        /// selects it in the matching grid row's dropdown.
        /// </summary>
        private void CargarDatos()
        {
            int iCantRegistros = 0;
            try
            {
                using (IndicadorValorAgregadoBD oIndicadorValorAgregadoBD = new IndicadorValorAgregadoBD(this.Motor))
                {
                    oIndicadorValorAgregadoBD.Seleccionar2(decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtCodEvaluacion.Text));
                    IndicadorValorAgregadoDs.IndicadorValorxEmpleado_TEDDataTable oTabla = (IndicadorValorAgregadoDs.IndicadorValorxEmpleado_TEDDataTable)oIndicadorValorAgregadoBD.DataSourceDatos;
                    iCantRegistros = oTabla.Rows.Count;
                    IndicadorValorAgregadoDs.IndicadorValorxEmpleado_TEDRow oRow;

                    // For each saved row, every grid row is scanned and the one whose first cell
                    // equals the saved indicator code gets its dropdown set. Example: saved
                    // indicator 7 with factor 3 selects the item with value "3" on the grid row
                    // showing 7.
                    for (int i = 0; i < iCantRegistros; i++)
                    {
                        foreach (DataGridItem oDataGridItem in dgIndicadorValorAgregado.Items)
                        {
                            oRow = (IndicadorValorAgregadoDs.IndicadorValorxEmpleado_TEDRow)oTabla.Rows[i];

                            DropDownList ddlCumplimiento = (DropDownList)oDataGridItem.FindControl("ddlCumplimiento");

                            int CodIndicadorValorA = System.Convert.ToInt32(oDataGridItem.Cells[0].Text);
                            if (CodIndicadorValorA == oRow.CodIndicadorVlrA)
                            {
                                // If no item has that value, FindByValue returns null, IndexOf
                                // gives -1 and the selection is cleared.
                                ddlCumplimiento.SelectedIndex = ddlCumplimiento.Items.IndexOf(ddlCumplimiento.Items.FindByValue(oRow.CodFactorCumplimiento.ToString()));
                            }
                        }
                    }
                }
            }
            catch (Exception oError)
            {
                // Any failure, such as a non-numeric first cell, is shown in the message label
                // instead of propagating.
                this.lblMensajes.Text = oError.Message;
            }
        }

        /// <summary>
        /// Collects each row's chosen factor, enforces the minimum number of factor-1 rows for the
        /// rating, then writes every row in the current mode.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            this.lblMensajes.Text = "";
            try
            {
                int iCantRegistros = 0;
                int iRegistroGrabar = 0;
                // Parallel arrays indexed by grid row position: dCodigoFat holds the chosen factor
                // code and dCodindicador the indicator code from the row's first cell.
                decimal[] dCodigoFat = new decimal[dgIndicadorValorAgregado.Items.Count];
                decimal[] dCodindicador = new decimal[dgIndicadorValorAgregado.Items.Count];
                int iSeleccionados = 0;
                int iSeleccionesRequeridas = 0;
                foreach (DataGridItem oDataGridItem in dgIndicadorValorAgregado.Items)
                {
                    DropDownList ddlCumplimiento = (DropDownList)oDataGridItem.FindControl("ddlCumplimiento");
                    dCodigoFat[iCantRegistros] = decimal.Parse(ddlCumplimiento.SelectedItem.Value);

                    dCodindicador[iCantRegistros] = decimal.Parse(oDataGridItem.Cells[0].Text);
                    // Only factor code 1 counts toward the minimum.
                    if (dCodigoFat[iCantRegistros] == 1)
                    {
                        iSeleccionados++;
                    }
                    iCantRegistros++;
                }
                // Example: rating 100 with one row at factor 1 passes; rating 90 with the same
                // grid fails and the message asks for 2.
                if (iCalificacion == 100) iSeleccionesRequeridas = 1; else iSeleccionesRequeridas = 2;
                if (iSeleccionados >= iSeleccionesRequeridas)
                {
                    for (int i = 0; i < iCantRegistros; i++)
                    {
                        // A fresh process object is created for each row, and each row is written
                        // separately.
                        using (IndicadorValorAgregadoPrc oIndicadorValorAgregadoPrc = new IndicadorValorAgregadoPrc(this.Motor))
                        {
                            if (sModo == "I")
                            {
                                // Insertar receives the evaluation code before the employee code,
                                // the reverse of the order passed to Actualizar below.
                                oIndicadorValorAgregadoPrc.Insertar(dCodEvaluacion, dCodEmpleado, dCodindicador[i], dCodigoFat[i]);
                                // Targets the administrative evaluation filter in update mode; the
                                // posted text values are URL-encoded, while the evaluation code is
                                // appended as a formatted decimal.
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEmpleado=" + HttpUtility.UrlEncode(txtCodEmpleado.Text) + "&CodEvaluacion=" + dCodEvaluacion.ToString() + "&Secuencia=" + HttpUtility.UrlEncode(sSecuencia) + "&EVALUACIONMOTIVO=" + HttpUtility.UrlEncode(sTipoE), null, "S", sModo, null);

                            }
                            if (sModo == "U")
                            {

                                oIndicadorValorAgregadoPrc.Actualizar(dCodEmpleado, dCodEvaluacion, dCodindicador[i], dCodigoFat[i]);
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEmpleado=" + HttpUtility.UrlEncode(txtCodEmpleado.Text) + "&CodEvaluacion=" + dCodEvaluacion.ToString() + "&Secuencia=" + HttpUtility.UrlEncode(sSecuencia) + "&EVALUACIONMOTIVO=" + HttpUtility.UrlEncode(sTipoE), null, "S", sModo, null);
                            }
                        }
                    }
                }
                else
                {
                    // Thrown only to reach the catch below, which shows the message; no row has
                    // been written at this point.
                    throw new System.ApplicationException("Mínimo debe Cumplir con " + iSeleccionesRequeridas.ToString() + " Factor(es) de Valor Agregado");
                }
            }
            catch (Exception oError)
            {
                this.lblMensajes.Text = oError.Message;
            }
        }

        /// <summary>
        /// Runs on a postback where the employee code changed; the name comes from
        /// ClasesGeneralesBD rather than the indicator BD used in Page_Load.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sValor = "";

            using (ClasesGeneralesBD oTabla = new ClasesGeneralesBD(this.Motor))
            {
                if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text)) sValor = oTabla.ValidaEmpleado((decimal.Parse(this.txtCodEmpleado.Text)));
            }

            lblMensajes.Text = "";

            this.txtEmpleado.Text = "";

            string sMensaje = "";


            // Outcomes: a non-numeric code gives the invalid-code message, a numeric code with no
            // match gives the not-found message, a match fills the name, and an empty code clears
            // both name and message.
            if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text) == false) sMensaje = "El Código del Empleado no es válido";

            if (sMensaje == "" && this.txtCodEmpleado.Text != "")
            {
                if (sValor == "") sMensaje = "El Empleado no existe";
                else this.txtEmpleado.Text = sValor;
            }
            this.lblMensajes.Text = sMensaje;
        }

        public override void Configuracion()
        {
            this.ConfigurarNavegacion(true, true, null, true, null);
            this.ConfigurarBotones(false, true, false, true);
        }

        /// <summary>
        /// This control offers no deletion; any call throws NotSupportedException.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

    }
}
