/*
 * Insert and edit form for one objective of an employee within an evaluation, driven by the Modo
 * query parameter. With "I" the form inserts; with "U" the row keyed by CodEmpleado, CodEvaluacion
 * and CodObjetivo is loaded on the first request. Aceptar validates the fields in a fixed order
 * and checks that the employee's objective weights for that evaluation stay within 1. It then
 * inserts with a new sequence code, or updates, first copying the previous target values to
 * history when asked. Motor and the name lookup are built in Init from the session certificate
 * before Load uses them.
 */
using System;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;
using ObjetivoEvaluacionEmpleadoDs = EvbeLio.ED.BD.ObjetivoEvaluacionEmpleadoDs;

namespace EvbeLio.ED.Web
{
    public class ObjetivoEvaluacionEmpleadoUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Re-read from the query string on every Load, so postbacks keep the mode of the URL.
        /// </summary>
        private string sModo;

        private Motor Motor;

        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtObjetivo;
        protected System.Web.UI.WebControls.TextBox txtFechaConcertacion;
        protected System.Web.UI.WebControls.TextBox txtFechaMeta;
        protected System.Web.UI.WebControls.TextBox txtDescMeta;
        protected System.Web.UI.WebControls.TextBox txtMeta;
        protected System.Web.UI.WebControls.TextBox txtPesoPorcentual;
        protected System.Web.UI.WebControls.TextBox txtFechaCambio;
        protected System.Web.UI.WebControls.CheckBox chkHistorico;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodObjetivo;
        /// <summary>
        /// Holds the weight loaded by CargarDatos; in update mode it is subtracted from the
        /// accumulated total so the objective is not counted twice.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtPesoAnt;

        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = Page.Request.Params["Modo"];

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Uses the BuscarIl variant over Empleado_VIPP with no extra condition.
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            if (!Page.IsPostBack)
            {
                // Keys are read only on the first request; decimal.Parse throws if any of them is
                // missing or not numeric.
                if (sModo == "U")
                    CargarDatos(decimal.Parse(Page.Request.Params["CodEmpleado"]),
                                decimal.Parse(Page.Request.Params["CodEvaluacion"]),
                                decimal.Parse(Page.Request.Params["CodObjetivo"]));
            }
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtPesoPorcentual.TextChanged += new System.EventHandler(this.txtPesoPorcentual_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ObjetivoEvaluacionEmpleadoUC_Init);

        }
        #endregion
        

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sError = "";
            var oObjetivoEvaluacionEmpleado = new ObjetivoEvaluacionEmpleadoBD(Motor);

            // The checks run in order and the first failure sets the only message shown.
            if (ddlCodEvaluacion.Items.Count == 0) sError = "Debe escoger una Evaluacion";
            else if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sError = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") sError = "El Empleado no esta registrado";
            else if (txtFechaConcertacion.Text == "" || !Validar.EsFecha(txtFechaConcertacion.Text)) sError = "La Fecha de Concertacion no es válida";
            else if (txtObjetivo.Text == "") sError = "La descripcion del Objetivo no es válido";
            else if (txtFechaMeta.Text == "" || !Validar.EsFecha(txtFechaMeta.Text)) sError = "La Fecha de Meta no es válida";
            else if (txtDescMeta.Text == "") sError = "La descripcion de la Meta no es válida";
            else if (txtMeta.Text == "" || !Validar.EsNumero(txtMeta.Text)) sError = "El valor de la Meta no es válido";
            else if (txtPesoPorcentual.Text == "" || !Validar.EsNumero(txtPesoPorcentual.Text)) sError = "El valor del Peso Porcentual no es válido";
            else
            {
                // Weights are fractions: the accumulated total and each objective's weight must
                // lie in [0, 1], and dCien is 1 despite its name.
                decimal dPesoAcumulado = oObjetivoEvaluacionEmpleado.ObtenerPesoTotal(decimal.Parse(txtCodEmpleado.Text),
                                                                                        decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
                decimal dCien = 1;
                if (dPesoAcumulado > 1 || dPesoAcumulado < 0) sError = "El valor del Peso Porcentual Acumulado no es válido";
                else
                {
                    // Update example: stored total 0.9 includes this objective's 0.3, giving 0.6.
                    // A new weight of 0.4 gives 1.0 and is accepted; 0.5 gives 1.1 and reports a
                    // maximum of 0.4.
                    if (sModo == "U")
                        dPesoAcumulado -= decimal.Parse(txtPesoAnt.Text);
                    // Insert example: total 0.7 and a new weight of 0.4 gives 1.1 > 1, so the
                    // message offers 0.3.
                    var iDisponible = dCien - dPesoAcumulado;
                    if (dPesoAcumulado + decimal.Parse(txtPesoPorcentual.Text) > 1) 
                        sError = "El valor del Peso Porcentual no puede ser mayor a " + iDisponible.ToString();
                }
            }

            if (sError == "")
            {
                decimal iCodObjetivo = 0;
                try
                {
                    if (sModo == "I")
                    {
                        // The new objective code comes from the sequence for
                        // ObjetivoEvaluacionEmpleado_TED, read through Motor.ValorSecuencia.
                        iCodObjetivo = decimal.Parse(Motor.ValorSecuencia("ObjetivoEvaluacionEmpleado_TED").ToString());
                        oObjetivoEvaluacionEmpleado.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), iCodObjetivo,
                                                            txtObjetivo.Text, DateTime.Parse(txtFechaConcertacion.Text), decimal.Parse(txtMeta.Text),
                                                            DateTime.Parse(txtFechaMeta.Text), txtDescMeta.Text, decimal.Parse(txtPesoPorcentual.Text));
                        // After inserting, the form reopens blank in insert mode for the next
                        // objective.
                        Response.Redirect("Default.aspx?IdMenu=EDEECO&IdControl=ED/ObjetivoEvaluacionEmpleadoUC&Modo=I");
                    }
                    else if (sModo == "U")
                    {
                        // History is written only when the box is checked and the change date is
                        // valid. It must run before Actualizar, because GuardaHistorico reads the
                        // stored values that the update overwrites.
                        if (chkHistorico.Checked && Validar.EsFecha(txtFechaCambio.Text))
                        {
                            GuardaHistorico(decimal.Parse(txtCodEmpleado.Text), 
                                            decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), 
                                            decimal.Parse(txtCodObjetivo.Text));
                        }
                        oObjetivoEvaluacionEmpleado.Actualizar(decimal.Parse(txtCodEmpleado.Text),
                                                                decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                                                decimal.Parse(txtCodObjetivo.Text),
                                                                txtObjetivo.Text, DateTime.Parse(txtFechaConcertacion.Text), decimal.Parse(txtMeta.Text),
                                                                DateTime.Parse(txtFechaMeta.Text), txtDescMeta.Text, decimal.Parse(txtPesoPorcentual.Text));
                        // After updating, control returns to the filter screen.
                        Response.Redirect("Default.aspx?IdMenu=EDEECO&IdControl=ED/ObjetivoEvaluacionEmpleadoFltUC");
                    }
                    else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
            }
            else lblMensajes.Text = sError;
        }
        
        private void CargarDatos(decimal dCodEmpleado, decimal dCodEvaluacion, decimal dCodObjetivo)
        {
            var oObjetivoEvaluacionEmpleado = new ObjetivoEvaluacionEmpleadoBD(Motor);
            try
            {
                oObjetivoEvaluacionEmpleado.Seleccionar(dCodEmpleado, dCodEvaluacion, dCodObjetivo);
                // The data source is cast to the typed table; editing needs exactly one matching
                // row, otherwise the count read is reported.
                var dtObjetivoEvaluacionEmpleado = (ObjetivoEvaluacionEmpleadoDs.ObjetivoEvaluacionEmpleado_TEDDataTable)oObjetivoEvaluacionEmpleado.DataSource;
                if (dtObjetivoEvaluacionEmpleado.Rows.Count == 1)
                {
                    ObjetivoEvaluacionEmpleadoDs.ObjetivoEvaluacionEmpleado_TEDRow row = (ObjetivoEvaluacionEmpleadoDs.ObjetivoEvaluacionEmpleado_TEDRow)dtObjetivoEvaluacionEmpleado.Rows[0];
                    txtCodEmpleado.Text = dCodEmpleado.ToString();
                    // Must run before the evaluation is selected, because it binds
                    // ddlCodEvaluacion from the employee code just set.
                    CargaEvaluaciones();
                    txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                    // The selection is found by value, so dCodEvaluacion.ToString() must match the
                    // list's value format.
                    ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                    txtCodObjetivo.Text = dCodObjetivo.ToString();
                    txtObjetivo.Text = row.Objetivo ?? "";
                    txtFechaConcertacion.Text = row.FechaConcertacion.ToShortDateString();
                    txtMeta.Text = row.Meta.ToString();
                    txtFechaMeta.Text = row.FechaMeta.ToShortDateString();
                    txtDescMeta.Text = row.DescMeta ?? "";
                    txtPesoPorcentual.Text = row.PesoPorcentual.ToString();
                    // Keeps the stored weight for the accumulated-weight check in
                    // btnAceptar_Click.
                    txtPesoAnt.Text = row.PesoPorcentual.ToString();
                    
                    // Employee and evaluation are key fields, so they are locked while editing.
                    txtCodEmpleado.ReadOnly = true;
                    ddlCodEvaluacion.Enabled = false;
                }
                else
                {
                    lblMensajes.Text = "No se puede editar. Registros leidos=" + dtObjetivoEvaluacionEmpleado.Rows.Count.ToString();
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Reads the stored row and copies its Meta (parsed to decimal), FechaMeta and
        /// PesoPorcentual with the entered change date into history. Nothing is written unless
        /// exactly one row is found.
        /// </summary>
        private void GuardaHistorico(decimal dCodEmpleado, decimal dCodEvaluacion, decimal dCodObjetivo)
        {
            var oObjetivoEvaluacionEmpleado = new ObjetivoEvaluacionEmpleadoBD(Motor);
            oObjetivoEvaluacionEmpleado.Seleccionar(dCodEmpleado, dCodEvaluacion, dCodObjetivo);
            var dt = (ObjetivoEvaluacionEmpleadoDs.ObjetivoEvaluacionEmpleado_TEDDataTable)oObjetivoEvaluacionEmpleado.DataSource;
            if (dt.Rows.Count == 1)
            {
                ObjetivoEvaluacionEmpleadoDs.ObjetivoEvaluacionEmpleado_TEDRow row = (ObjetivoEvaluacionEmpleadoDs.ObjetivoEvaluacionEmpleado_TEDRow)dt.Rows[0];
                oObjetivoEvaluacionEmpleado.InsertarHistorico(dCodEmpleado,
                                                                    dCodEvaluacion,
                                                                    dCodObjetivo,
                                                                    DateTime.Parse(txtFechaCambio.Text), 
                                                                    decimal.Parse(row.Meta), 
                                                                    row.FechaMeta,  
                                                                    row.PesoPorcentual); 
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            CargaEvaluaciones();
        }

        private void CargaEvaluaciones()
        {
            var sError = "";
            if (!Validar.EsNumero(txtCodEmpleado.Text))
                sError = "El Codigo del Empleado no es válido";
            else
            {
                // Null means the code is not registered; the name is cleared so btnAceptar_Click
                // rejects the form.
                var sBuscarDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                if (sBuscarDescripcion == null)
                {
                    sError = "El Empleado no esta registrado";
                    txtEmpleado.Text = "";
                }
                else
                {
                    txtEmpleado.Text = sBuscarDescripcion;
                    // Lists the employee's evaluations through EvaluacionEmpleadoLsSel, where the
                    // filter screen uses EvaluacionLsSel.
                    var beEvaluacionEmpleadoLsSel = new EvaluacionEmpleadoLsSel(Motor, false) { Condicion = "CodEmpleado=" + txtCodEmpleado.Text };
                    beEvaluacionEmpleadoLsSel.CargarDatos();
                    ddlCodEvaluacion.DataSource = beEvaluacionEmpleadoLsSel.DataSource;
                    ddlCodEvaluacion.DataTextField = beEvaluacionEmpleadoLsSel.DataTextField;
                    ddlCodEvaluacion.DataValueField = beEvaluacionEmpleadoLsSel.DataValueField;
                    ddlCodEvaluacion.DataBind();
                }
            }
            lblMensajes.Text = sError;
        }

        private void ObjetivoEvaluacionEmpleadoUC_Init(object sender, System.EventArgs e)
        {
            // Runs on Init, before Page_Load, which may call CargarDatos and needs both objects.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        private void txtPesoPorcentual_TextChanged(object sender, System.EventArgs e)
        {
            var sError = "";
            decimal dPeso;
            // Only numbers outside [0, 1] are cleared here; for example 1.5 is cleared. Text that
            // is not a number, such as "abc", is left for btnAceptar_Click to reject.
            if (decimal.TryParse(txtPesoPorcentual.Text, out dPeso) && (dPeso < 0 || dPeso > 1))
            {
                sError = "El valor ingresado debe estar en el rango [0 - 1].";
                txtPesoPorcentual.Text = "";
            }
            lblMensajes.Text = sError;

        }
    }
}
