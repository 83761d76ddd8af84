/*
 * Records a contract payment novelty for an employee's vinculación, or deletes an existing one. On
 * the first request the query string values are kept in hidden fields and the payment-requirement
 * checklist is bound. On every request an off-page copy of the same list is bound, so the
 * "[S]"/"[N]" markers removed from the visible texts can still be read. Choosing an employee or a
 * vinculación fills the total, accumulated, available and quota boxes from three scalar queries.
 * Accepting checks formats, the hire date, the available balance, the employee permission and the
 * mandatory checkboxes before inserting through NovOcasionalPrc; the accept, employee-change and
 * delete paths turn failures into messages through UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
    public partial class NovContratoUC : IUserControl
    {
        /// <summary>
        /// Operation mode; Page_Load sets it to "I" on every request, so btnAceptar_Click always
        /// takes the insert branch.
        /// </summary>
        string sModo;
        /// <summary>
        /// Data access engine created in the Init handler from the session certificate; every query
        /// and process object in this control receives it.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Off-page copy of the requirement list, rebuilt on each request, whose texts keep their
        /// "[S]" or "[N]" prefix; RecorreRequisitos reads the prefix to decide which items must be
        /// checked.
        /// </summary>
        CheckBoxList chkRequisitosPagoTemp;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // On postbacks the anti-forgery token must validate before anything else runs; a
            // failed check sets an expiry message and rethrows, so the request ends in the
            // exception instead of continuing.
            try
            {
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException ex)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // The temporary list is never added to the control tree, so it has no view state and
            // has to be created and bound again on every request.
            chkRequisitosPagoTemp = new CheckBoxList();
            sModo = "I";
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            //Asigna al botón Seleccionar el Js para traer la ventana de búsqueda
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
            //Si es el primer ingreso y no es autoPostBack
            if (!Page.IsPostBack)
            {
                //Cargar parámetros de llegada
                hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"];
                // These hidden fields carry the key and state of an existing novelty across
                // postbacks for Eliminar; they are filled from the query string only on the first
                // request.
                hdCodConcepto.Value = Page.Request.Params["CodConcepto"];
                hdClase.Value = Page.Request.Params["ClaseConcepto"];
                hdSecuencia.Value = Page.Request.Params["SecuenciaNovOcasional"];
                hdEstado.Value = Page.Request.Params["Estado"];
                // The visible checklist is bound only once; on postbacks its items and checked
                // states come back from view state.
                CargarRequisitosPago();
            }
            // Both lists are filled from RequisitoPagoLsSel, so each value in the temporary list
            // is expected to exist in chkRequisitosPago; FindByValue returns null for a value that
            // is not there.
            CargarRequisitosPagoTemp();
            foreach (ListItem RequisitosPagoTemp in chkRequisitosPagoTemp.Items)
            {
                // Mandatory items get the FormaEtiqueta class, and because ListItem attributes are
                // not kept in view state the class is applied again on each request. Replace turns
                // the marker into a non-breaking space, e.g. "[S] Copia" becomes "&nbsp;Copia".
                if (RequisitosPagoTemp.Text.StartsWith("[S]"))
                {
                    chkRequisitosPago.Items.FindByValue(RequisitosPagoTemp.Value).Attributes.Add("Class", "FormaEtiqueta");
                    chkRequisitosPago.Items.FindByValue(RequisitosPagoTemp.Value).Text = RequisitosPagoTemp.Text.Replace("[S] ", "&nbsp;");
                }
                else {
                    // The chained assignment also strips "[N] " from the temporary item;
                    // RecorreRequisitos tests only for the "[S]" prefix, so optional items lose
                    // nothing it needs.
                    chkRequisitosPago.Items.FindByValue(RequisitosPagoTemp.Value).Text = RequisitosPagoTemp.Text = RequisitosPagoTemp.Text.Replace("[N] ", "&nbsp;");
                }
            }
        }
        /// <summary>
        /// InitializeComponent must attach the handlers before base.OnInit raises Init; otherwise
        /// NovContratoUC_Init would not run and Motor would stay null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void NovContratoUC_Init(object sender, System.EventArgs e)
        {
            // Runs during Init, so Motor exists before Page_Load and the postback event handlers
            // use it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void InitializeComponent()
        {
            btnAceptar.Click += new System.EventHandler(btnAceptar_Click);
            Load += new System.EventHandler(Page_Load);
            Init += new System.EventHandler(NovContratoUC_Init);
        }
        /// <summary>
        /// Validates in a fixed order and stops at the first ApplicationException, whose text the
        /// catch shows in lblMensajes. After the format checks it compares the occurrence date with
        /// the hire date, checks the value against the available balance, the user's permission on
        /// the employee and the mandatory requirements; only then is the novelty inserted with
        /// concept "PACON" and the page redirected.
        /// </summary>
        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sError = "";
            string sMensajeVinculacion;
            string sEstadoEmpleado;
            object oFechaFinalNovedad = System.DBNull.Value;
            object oValorPago = System.DBNull.Value;
            object oValorDescuento = System.DBNull.Value;
            object oAuxiliar = System.DBNull.Value;
            object oRequisitosPago = System.DBNull.Value;
            // Created before the try so the finally block disposes it on every path, including
            // validation failures.
            NovOcasionalPrc clsPrc = new NovOcasionalPrc(Motor);
            try
            {
                //Validar información ingresada por el usuario                
                if (!Validar.EsNumero(txtCodEmpleado.Text) || ddlVinculacion.SelectedItem == null)
                    throw new ApplicationException("El codigo del empleado o vinculacion no es válido");
                if (!Validar.EsFecha(txtFechaLiquidacion.Text))
                    throw new ApplicationException("La Fecha de Liquidacion no es válida");
                if (!Validar.EsNumero(txtValor.Text))
                    throw new ApplicationException("El Valor no es válido");
                if (!Validar.EsFecha(txtFechaOcurrencia.Text))
                    throw new ApplicationException("La Fecha de Ocurrencia no es válida");
                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    throw new ApplicationException("El Codigo del Empleado No es valido");
                //Validar según reglas de negocio
                if (sError == "")
                {
                    using (BD.VinculacionBD objEmpleado = new BD.VinculacionBD(Motor))
                    {
                        // The result of ObtenerFechaIngreso is handled as text: "0" means there is
                        // no active vinculación, anything else is converted to the hire date.
                        sMensajeVinculacion = Convert.ToString(objEmpleado.ObtenerFechaIngreso(System.Decimal.Parse(txtCodEmpleado.Text)));
                    }
                    if (sMensajeVinculacion.Equals("0"))
                        throw new ApplicationException("La vinculacion no esta activa ");
                    // Only a strictly earlier occurrence date is rejected; an occurrence on the
                    // hire date itself passes.
                    if (System.DateTime.Parse(txtFechaOcurrencia.Text) < Convert.ToDateTime(sMensajeVinculacion))
                        throw new ApplicationException("La Fecha de Ocurrencia NO puede ser menor a la Fecha de Ingreso a Empresa");

                }
                if (sError == "")
                {
                    if (txtObs.Text != "")
                        oAuxiliar = txtObs.Text;
                    // ValidarValores reads the balance again from the database, so the check does
                    // not depend on the totals shown in the form.
                    ValidarValores();
                    //Si el usuario tiene permisos el empleado
                    Motor.Seguridad.PermisoEmpleado(System.Decimal.Parse(txtCodEmpleado.Text));
                    // Throws if any mandatory requirement is unchecked, before anything is
                    // written.
                    RecorreRequisitos();
                    //Insertar

                    if (sModo == "I")
                    {
                        sEstadoEmpleado = "ND";
                        // Fields this form does not capture, such as the end date and the pay,
                        // discount and requirement values, are sent as DBNull; the observation is
                        // sent only when txtObs is not empty.
                        clsPrc.Insertar(System.Decimal.Parse(ddlVinculacion.SelectedValue), "PACON", "VN",
                            Fecha.ParseFecha(txtFechaLiquidacion.Text), Fecha.ParseFecha(txtFechaOcurrencia.Text), "R", System.Decimal.Parse(txtValor.Text),
                            System.Decimal.Parse("7"), System.Decimal.Zero, oFechaFinalNovedad, oValorPago, oValorDescuento, oRequisitosPago,
                            sEstadoEmpleado, oAuxiliar, System.DBNull.Value, "", "", "", null, null);
                        // The redirect follows only a successful insert; when an exception is
                        // thrown it is skipped and the message stays on the page.
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    //Actualizar
                    else
                        lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
                else
                    lblMensajes.Text = sError;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoUC");
            }
            finally
            {
                if (clsPrc != null)
                    clsPrc.Dispose();
            }

        }
        /// <summary>
        /// Binds the employee's vinculaciones into ddlVinculacion; with a non-numeric code the list
        /// is left as it was.
        /// </summary>
        private void CargarVinculaciones()
        {
            if (Validar.EsNumero(txtCodEmpleado.Text))
            {
                CL.BD.VinculacionesLsSel2 clsLsSel = new CL.BD.VinculacionesLsSel2
                    (Motor, false, Convert.ToInt64(txtCodEmpleado.Text));
                clsLsSel.CargarDatos();
                ddlVinculacion.DataSource = clsLsSel.DataSource;
                ddlVinculacion.DataTextField = clsLsSel.DataTextField;
                ddlVinculacion.DataValueField = clsLsSel.DataValueField;
                ddlVinculacion.DataBind();
            }
        }
        /// <summary>
        /// Binds the visible checklist; Page_Load calls it only on the first request.
        /// </summary>
        public void CargarRequisitosPago()
        {
            RequisitoPagoLsSel clsRequisitosPago = new RequisitoPagoLsSel(Motor);
            clsRequisitosPago.CargarDatos();
            chkRequisitosPago.DataSource = clsRequisitosPago.DataSource;
            chkRequisitosPago.DataTextField = clsRequisitosPago.DataTextField;
            chkRequisitosPago.DataValueField = clsRequisitosPago.DataValueField;
            chkRequisitosPago.DataBind();
        }
        /// <summary>
        /// Same source as CargarRequisitosPago, bound into the off-page list so the original marked
        /// texts can be read on every request.
        /// </summary>
        public void CargarRequisitosPagoTemp()
        {
            RequisitoPagoLsSel clsRequisitosPago = new RequisitoPagoLsSel(Motor);
            clsRequisitosPago.CargarDatos();
            chkRequisitosPagoTemp.DataSource = clsRequisitosPago.DataSource;
            chkRequisitosPagoTemp.DataTextField = clsRequisitosPago.DataTextField;
            chkRequisitosPagoTemp.DataValueField = clsRequisitosPago.DataValueField;
            chkRequisitosPagoTemp.DataBind();
        }
        /// <summary>
        /// Takes mandatory items from the temporary list and their checked state from the visible
        /// one. Example: A "[S]" unchecked with B "[N]" checked throws; A checked with B unchecked
        /// passes.
        /// </summary>
        public void RecorreRequisitos()
        {
            foreach (ListItem RequisitosPagoTemp in chkRequisitosPagoTemp.Items)
            {                
                if (RequisitosPagoTemp.Text.StartsWith("[S]") && !chkRequisitosPago.Items.FindByValue(RequisitosPagoTemp.Value).Selected)
                {
                    throw new System.ApplicationException("El Funcionario No cumple uno o varios Requisitos");
                }                
            }
        }

        /// <summary>
        /// Rejects a non-numeric code or an inactive vinculación, reloads the vinculación list and,
        /// when it has items, fills the amount boxes for the selected one the same way
        /// ddlVinculacion_SelectedIndexChanged does.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sMensajeEmpleado = "";
            string sMensajeVinculacion;
            string sEstadoEmpleado = "";
            lblMensajes.Text = "";
            try
            {
                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    throw new System.ApplicationException("El código del empleado no es válido");
                using (BD.VinculacionBD objEmpleado = new BD.VinculacionBD(Motor))
                {
                    sMensajeVinculacion = Convert.ToString(objEmpleado.ObtenerFechaIngreso(System.Decimal.Parse(txtCodEmpleado.Text)));
                }
                if (sMensajeVinculacion.Equals("0"))
                    throw new System.ApplicationException("La vinculacion no esta activa ");
                using (BD.ClasesGeneralesBD clsClasesGenerales = new BD.ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        sMensajeEmpleado = clsClasesGenerales.ValidaEmpleado(System.Decimal.Parse(txtCodEmpleado.Text));
                        CargarVinculaciones();
                        if (ddlVinculacion.Items.Count > 0)
                        {
                            decimal ValorT = ObtenerValorTotalContrato(System.Decimal.Parse(ddlVinculacion.SelectedValue));
                            decimal ValorNov = ObtenerValorNovOcasional(System.Decimal.Parse(ddlVinculacion.SelectedValue));
                            decimal ValorD;
                            decimal ValorC = ObtenerValorCuota(System.Decimal.Parse(ddlVinculacion.SelectedValue));
                            // Available balance is the contract total minus the PACON novelties
                            // already recorded, e.g. 1000 - 300 = 700; txtValor is prefilled with
                            // the contract quota.
                            ValorD = ValorT - ValorNov;

                            txtValorTotal.Text = ValorT.ToString();
                            txtValorAcumulado.Text = ValorNov.ToString();
                            txtValorDisponible.Text = ValorD.ToString();
                            txtValor.Text = ValorC.ToString();
                        }
                    }
                    else if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        throw new System.ApplicationException("El Código del Empleado no es válido");
                    }
                }
            }

           

            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoFltUC");
            }
            
        }
        /// <summary>
        /// Sums valor of the PACON novelties in NovOcasional_tcl for one vinculación; the scalar
        /// goes through its text form before decimal.Parse.
        /// </summary>
        public decimal ObtenerValorNovOcasional(decimal NumVinculacion)
        {
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = " Select Sum(valor) From NovOcasional_tcl " +
                    " Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()) + " And CodConcepto = 'PACON' ";
                    return (decimal.Parse(Motor.LeerEscalar(cmd,0).ToString()));
                }
            }
        }
        /// <summary>
        /// Reads the contract total for the vinculación from Contrato_TPP, converted through text
        /// to decimal.
        /// </summary>
        public decimal ObtenerValorTotalContrato(decimal NumVinculacion)
        {
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = " Select ValorTotal From Contrato_TPP " +
                    " Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString());
                    return (decimal.Parse(Motor.LeerEscalar(cmd,0).ToString()));
                }
            }
        }
        /// <summary>
        /// Reads the contract quota from Contrato_TPP; it is used to prefill txtValor.
        /// </summary>
        public decimal ObtenerValorCuota(decimal NumVinculacion)
        {
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = " Select ValorCuota From Contrato_TPP " +
                    " Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString());
                    return (decimal.Parse(Motor.LeerEscalar(cmd,0).ToString()));
                }
            }
        }
        /// <summary>
        /// Rejects a value above the available balance or below zero; a value equal to the balance
        /// is allowed, e.g. with 700 available, 700 passes and 701 throws. An empty or non-numeric
        /// value is not checked here.
        /// </summary>
        public void ValidarValores()
        {
            decimal ValorT = ObtenerValorTotalContrato(System.Decimal.Parse(ddlVinculacion.SelectedValue));
            decimal ValorNov = ObtenerValorNovOcasional(System.Decimal.Parse(ddlVinculacion.SelectedValue));
            decimal ValorD = ValorT - ValorNov;
            if (txtValor.Text != "" && Validar.EsNumero(txtValor.Text))
            {
                if (decimal.Parse(txtValor.Text) > ValorD)
                {
                    throw new System.ApplicationException("El Valor Cuota excede el valor disponible");
                }
                if (decimal.Parse(txtValor.Text) < 0)
                    throw new System.ApplicationException("Valor Cuota NO valido");
            }
        }

        /// <summary>
        /// Recomputes the same figures as the employee-code handler for the newly chosen
        /// vinculación, overwriting any value typed in txtValor with the quota.
        /// </summary>
        protected void ddlVinculacion_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            decimal ValorT = ObtenerValorTotalContrato(System.Decimal.Parse(ddlVinculacion.SelectedValue));
            decimal ValorNov = ObtenerValorNovOcasional(System.Decimal.Parse(ddlVinculacion.SelectedValue));
            decimal ValorD;
            decimal ValorC = ObtenerValorCuota(System.Decimal.Parse(ddlVinculacion.SelectedValue));
            ValorD = ValorT - ValorNov;

            txtValorTotal.Text = ValorT.ToString();
            txtValorAcumulado.Text = ValorNov.ToString();
            txtValorDisponible.Text = ValorD.ToString();
            txtValor.Text = ValorC.ToString();
        }
        public override void  Configuracion()
        {
           ConfigurarBotones (true,true,true,true);
        }
        /// <summary>
        /// Deletes the novelty identified by the hidden fields loaded on the first request. A
        /// novelty in state "H" is refused with a message rather than an exception; after a delete
        /// the control redirects with "S" and "D".
        /// </summary>
        public override void Eliminar(Dictionary < string, string > ParametrosReservados)
        {
            try
            {
                using (NovOcasionalPrc clsPrc = new NovOcasionalPrc(Motor))
                {
                    if (hdEstado.Value == "H")
                        lblMensajes.Text =
                              "No se puede borrar la novedad. Novedad con Estado Historico";
                    else
                    {
                        clsPrc.Borrar(System.Decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value,
                            hdClase.Value,
                            System.Decimal.Parse(hdSecuencia.Value));
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "NovContratoUC");
            }
        }
    }
}
