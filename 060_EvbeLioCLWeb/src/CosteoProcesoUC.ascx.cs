/*
 * Insert and edit form for a single costing process, driven by the Modo request parameter. "I"
 * inserts a new record, while "U" loads an existing one by CodCosteoProceso and locks its key and
 * grade fields. btnAceptar checks the fields in a fixed order, stops at the first failure, then
 * inserts or updates and redirects. A record in state "H" is shown read-only with an alert.
 * Eliminar deletes the record whose key was stored in hdCodCosteoProceso when the page first
 * loaded.
 */
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using System.Collections.Generic;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    public class CosteoProcesoUC : IUserControl
    {
        /// <summary>
        /// Created in Init from the session certificate, before Load and any handler run.
        /// </summary>
        HG.BD.Motor Motor;
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected TextBox txtGradoPorDefecto;
        protected Button btnCodGrado;
        protected TextBox txtCodGrado;
        protected TextBox txtFechaCorte;
        protected TextBox txtCodCosteoProceso;
        protected TextBox txtCosteoProceso;
        protected TextBox txtMultiplicador;
        protected DropDownList ddlCodConceptoGrupo;
        protected DropDownList ddlEstado;
        protected HiddenField hdCodCosteoProceso;
        /// <summary>
        /// Read from the request on every Load, so Modo must still be in the request on postbacks
        /// for btnAceptar to choose between insert and update.
        /// </summary>
        string sModo = "";
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A failed token check shows the message and rethrows, so the rest of Load does
                // not run.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Request.Params["Modo"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            btnCodGrado.Attributes.Add("onclick", BuscarCLJs.BuscarGradoIl("", txtCodGrado.ClientID, txtGradoPorDefecto.ClientID));

            if (!Page.IsPostBack)
            {
                ConceptoGrupoLsSel LsSel = new ConceptoGrupoLsSel(Motor, false);
                LsSel.CargarDatos();
                ddlCodConceptoGrupo.DataSource = LsSel.DataSource;
                ddlCodConceptoGrupo.DataTextField = LsSel.DataTextField;
                ddlCodConceptoGrupo.DataValueField = LsSel.DataValueField;
                ddlCodConceptoGrupo.DataBind();
                
                // In update mode the key and grade cannot be changed; the key is also kept in the
                // hidden field for Eliminar, which has no other way to get it.
                if (sModo == "U")
                {
                    txtCodGrado.ReadOnly = true;
                    btnCodGrado.Enabled = false;
                    txtCodCosteoProceso.Enabled = false;
                    CargarDatos(Request.Params["CodCosteoProceso"]);
                    hdCodCosteoProceso.Value = Request.Params["CodCosteoProceso"];
                }
            }
        }
        private void CosteoProcesoUC_Init(object sender, EventArgs e)
        {
            Motor = new HG.BD.Motor((HG.BD.Certificado)Page.Session["Certificado"]);
        }
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.txtCodGrado.TextChanged += new EventHandler(txtCodGrado_TextChanged);
            this.btnAceptar.Click += new EventHandler(btnAceptar_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(CosteoProcesoUC_Init);
        }

        /// <summary>
        /// Clears the label and description, then shows the description or the not-found message.
        /// </summary>
        private void txtCodGrado_TextChanged(object sender, EventArgs e)
        {

            string sMensaje = "";
            try
            {
                using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
                {
                    sMensaje = DAT.ValidaGrado(txtCodGrado.Text);
                }

                lblMensajes.Text = "";
                txtGradoPorDefecto.Text = "";
                string sError = "";
                if (sMensaje == "") sError = "El Grado por Defecto no existe"; else txtGradoPorDefecto.Text = sMensaje;
                lblMensajes.Text = sError;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sError = "";
            lblMensajes.Text = "";
            try
            {                
                // Checks run in this order and stop at the first failure. The key is required, and
                // in insert mode a non-empty lookup means it is already taken. The date must
                // parse, the concept list must have items, and the grade must be given and must
                // exist. The multiplier must be numeric, not above 99.00 and not below 0, so 99.5
                // fails and 0 passes.
                using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
                {
                    if (txtCodCosteoProceso.Text == "") sError = "Se requiere un Codigo de Costeo Proceso";
                    else if (sModo == "I" && DAT.ValidaCosteoProceso(txtCodCosteoProceso.Text) != "") sError = "El Codigo de Costeo Proceso ya esta asignado";
                    else if (!Validar.EsFecha(txtFechaCorte.Text)) sError = "Fecha de Corte no valida"; 
                    else if (ddlCodConceptoGrupo.Items.Count < 1) sError = "Seleccione un Grupo Concepto";
                    else if (txtCodGrado.Text == "") sError = "Se requiere un Grado por Defecto";
                    else if (DAT.ValidaGrado(txtCodGrado.Text) == "") sError = "Grado por Defecto no valido";
                    else if (!Validar.EsNumero(txtMultiplicador.Text)) sError = "Se Valor Multiplicador no valido";
                    else if (decimal.Parse(txtMultiplicador.Text) > 99.00M || decimal.Parse(txtMultiplicador.Text) < 0.00M) 
                        sError = "El valor del multiplicador debe estar entre 0 y 99.99";
                    // With any value other than "I" or "U", nothing is saved and a message is
                    // shown.
                    if (sError == "")
                    {
                        if (sModo == "I")
                        {                           
                            // The description box is saved as typed; the date is converted with
                            // Fecha.ParseFecha only after EsFecha has accepted it.
                            DAT.Insertar(txtCodCosteoProceso.Text, txtCosteoProceso.Text, Fecha.ParseFecha(txtFechaCorte.Text), ddlEstado.SelectedValue, ddlCodConceptoGrupo.SelectedValue,
                                txtCodGrado.Text, decimal.Parse(txtMultiplicador.Text));
                            RedireccionDesdeCRUD();
                        }
                        else if (sModo == "U")
                        {
                            DAT.Actualizar(txtCodCosteoProceso.Text, txtCosteoProceso.Text, Fecha.ParseFecha(txtFechaCorte.Text), ddlEstado.SelectedValue,ddlCodConceptoGrupo.SelectedValue,
                                txtCodGrado.Text, decimal.Parse(txtMultiplicador.Text));
                            RedireccionDesdeCRUD();
                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                    else lblMensajes.Text = sError;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }
        /// <summary>
        /// Fills the form from the record with this key; exactly one row is required, and any other
        /// count, such as 0, is reported in the label.
        /// </summary>
        private void CargarDatos(string CodCosteoProceso)
        {
            try
            {
                using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
                {
                    DAT.Seleccionar(CodCosteoProceso);
                    CosteoProcesoDs.CosteoProceso_TCLDataTable Datos = (CosteoProcesoDs.CosteoProceso_TCLDataTable)DAT.DataSource;
                    if (Datos.Rows.Count == 1)
                    {
                        CosteoProcesoDs.CosteoProceso_TCLRow Item = (CosteoProcesoDs.CosteoProceso_TCLRow)Datos.Rows[0];

                        txtCodCosteoProceso.Text = CodCosteoProceso.ToString();
                        txtCosteoProceso.Text = Item.CosteoProceso.ToString();
                        txtFechaCorte.Text = Item.FechaCorte.ToShortDateString();
                        // If the stored value is not in the list, FindByValue returns null,
                        // IndexOf gives -1 and no item is selected.
                        ddlCodConceptoGrupo.SelectedIndex = ddlCodConceptoGrupo.Items.IndexOf(ddlCodConceptoGrupo.Items.FindByValue(Item.CodConceptoGrupo.ToString()));
                        txtCodGrado.Text = Item.GradoPorDefecto.ToString();
                        // Both the code box and the description box get the stored
                        // GradoPorDefecto.
                        txtGradoPorDefecto.Text = Item.GradoPorDefecto.ToString();
                        txtMultiplicador.Text = Item.Multiplicador.ToString();
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(Item.Estado.ToString()));
                        // State "H" blocks editing: an alert is registered, and each direct child
                        // text box becomes read-only while each list and button is disabled.
                        // Controls nested inside containers are not reached.
                        if (Item.Estado.ToString() == "H")
                        {
                            string sScript1 =
                    "<script> alert('Este Registro no se puede Editar, El Estado no lo permite'); </script>";
                            Page.RegisterStartupScript("Ventana", sScript1);
                            foreach (Control cHija in Controls)
                            {
                                if (cHija is TextBox)
                                {
                                    TextBox c = (TextBox)cHija;
                                    c.ReadOnly=true;
                                }
                                else if (cHija is DropDownList)
                                {
                                    DropDownList c = (DropDownList)cHija;
                                    c.Enabled = false;
                                }
                                else if (cHija is Button)
                                {
                                    Button c = (Button)cHija;
                                    c.Enabled = false;
                                }

                            }
                        }

                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Datos.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }

        public override void Configuracion()
        { ConfigurarBotones(true, true, true, true); }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Set only on the first load in update mode; in insert mode the value is empty.
            string CodCosteoProceso = hdCodCosteoProceso.Value;
            try
            {
                using (CosteoProcesoBD DAT = new CosteoProcesoBD(Motor))
                {
                    DAT.Borrar(CodCosteoProceso);
                }
                // Redirects only after the delete succeeds; on error the message stays on this
                // page.
                RedireccionDesdeCRUD();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CosteoProcesoFltUC");
            }
        }

    }
}
