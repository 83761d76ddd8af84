/*
 * Edits one prepension record per employee: its pension type, state, dates, notes and the set of
 * requirements met. The request parameter Modo selects insert (I) or update (U). In update mode
 * the record for the CodEmpleado parameter is loaded and the employee key is locked. The
 * requirement checklist is rebuilt from the selected pension type whenever the type changes, and
 * stored requirements are ticked after the rebuild. Saving validates the fields in a fixed order,
 * joins the ticked requirement codes into a comma list and passes everything to PrepensionPrc,
 * then returns through RedireccionDesdeCRUD. Eliminar removes the requirement rows first and then
 * the record.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.BS.Web
{
    /// <summary>
    ///		Descripción breve de PrepensionUC.
    /// </summary>
    public class PrepensionUC : IUserControl
    {
        #region Atributos
        /// <summary>
        /// Insert or update mode. It is read from the request on every Page_Load because fields of
        /// the control do not survive between requests.
        /// </summary>
        string sModo;
        Motor Motor;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtFechaSolicitud;
        protected System.Web.UI.WebControls.TextBox txtFechaEstado;
        protected System.Web.UI.WebControls.TextBox txtFechaAprobacion;
        protected System.Web.UI.WebControls.TextBox txtObs;
        protected System.Web.UI.WebControls.CheckBoxList chklstRequisitos;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlCodPensionTipo;
        protected System.Web.UI.WebControls.DropDownList ddlCodPrepensionEstado;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// The finished state code: a loaded record whose state equals it becomes read-only.
        /// </summary>
        private const int FINALIZA = 5;
        #endregion Atributos

        #region Formulario
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The mode is read at load time, and btnAceptar_Click runs later in the same postback,
            // after Load, so it sees the value.
            sModo = Page.Request.Params["Modo"];
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // The lists are bound only on the first request and are then kept by view state. The
            // type list must be bound before CargaRequisitosPension, which filters requirements by
            // the selected type.
            if(!Page.IsPostBack)
            {
                PrepensionTipoLsSel LsselPension = new PrepensionTipoLsSel(Motor, false);
                LsselPension.CargarDatos();

                this.ddlCodPensionTipo.DataSource = LsselPension.DataSource;
                this.ddlCodPensionTipo.DataTextField = LsselPension.DataTextField;
                this.ddlCodPensionTipo.DataValueField = LsselPension.DataValueField;
                this.ddlCodPensionTipo.DataBind();


                PrepensionEstadoLsSel LsselPrepensionEstado = new PrepensionEstadoLsSel(Motor, false);
                LsselPrepensionEstado.CargarDatos();

                this.ddlCodPrepensionEstado.DataSource = LsselPrepensionEstado.DataSource;
                this.ddlCodPrepensionEstado.DataTextField = LsselPrepensionEstado.DataTextField;
                this.ddlCodPrepensionEstado.DataValueField = LsselPrepensionEstado.DataValueField;
                this.ddlCodPrepensionEstado.DataBind();

                CargaRequisitosPension();
                // In update mode CodEmpleado must be a decimal. The parse is not inside a try, so
                // a missing or non-numeric parameter throws.
                if (sModo == "U")
                    CargarDatos(decimal.Parse(Page.Request.Params["CodEmpleado"]));
            }
        }
     
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // base.OnInit raises Init, so it follows InitializeComponent, which attaches
            // PrepensionUC_Init. Reversing the two would leave Motor null in Page_Load.
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodPensionTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodPensionTipo_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PrepensionUC_Init);

        }

        /// <summary>
        /// Expects exactly one row for the employee. With zero rows or several it only reports the
        /// count and leaves the form as bound.
        /// </summary>
        private void CargarDatos(decimal dCodEmpleado)
        {
            try
            {
                using (PrepensionBD PrepensionBD = new PrepensionBD(Motor))
                {
                    PrepensionBD.Seleccionar(dCodEmpleado);
                    EvbeLio.BS.BD.PrepensionDs.Prepension_TBSDataTable dtbPrepension = (EvbeLio.BS.BD.PrepensionDs.Prepension_TBSDataTable)PrepensionBD.DataSource;
                    if (dtbPrepension.Rows.Count == 1)
                    {
                        EvbeLio.BS.BD.PrepensionDs.Prepension_TBSRow dtrPrepension = (EvbeLio.BS.BD.PrepensionDs.Prepension_TBSRow)dtbPrepension.Rows[0];

                        txtCodEmpleado.Text = dCodEmpleado.ToString();
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

                        // Selects the stored type by value. When no item has that value, IndexOf
                        // returns -1, which clears the selection.
                        ddlCodPensionTipo.SelectedIndex = ddlCodPensionTipo.Items.IndexOf(ddlCodPensionTipo.Items.FindByValue(dtrPrepension.CodPensionTipo.ToString()));
                        // The checklist is rebuilt for the stored type before
                        // LeerRequisitosPrepension ticks items, because DataBind replaces the
                        // items and would drop any ticks made earlier.
                        CargaRequisitosPension();
                        txtFechaSolicitud.Text = dtrPrepension.FechaSolicitud.ToShortDateString();
                        ddlCodPrepensionEstado.SelectedIndex = ddlCodPrepensionEstado.Items.IndexOf(ddlCodPrepensionEstado.Items.FindByValue(dtrPrepension.CodPrepensionEstado.ToString()));
                        txtFechaEstado.Text = dtrPrepension.FechaEstado.ToShortDateString();
                        if (!dtrPrepension.IsFechaAprobacionNull())
                            txtFechaAprobacion.Text = dtrPrepension.FechaAprobacion.ToShortDateString();
                        // Obs is read only when the column is not null, because reading a null
                        // column of a typed row throws.
                        if (!dtrPrepension.IsObsNull())
                            txtObs.Text = dtrPrepension.Obs == null ? "" : dtrPrepension.Obs;
                        
                        // The type passed is the one now selected in the list, which matches the
                        // stored type only when that value was found above.
                        LeerRequisitosPrepension(dCodEmpleado, decimal.Parse(ddlCodPensionTipo.SelectedItem.Value));
                      
                        // The employee code is the record key, so it is locked in update mode.
                        txtCodEmpleado.Enabled = false;
                        btnCodEmpleado.Enabled = false;
                        //verifica si el estado es finalizado, lo deja todo en modo solo lectura. es la unica forma de que no se pueda eliminar
                        if (Convert.ToInt32(this.ddlCodPrepensionEstado.SelectedValue) == FINALIZA)
                        {
                            // Only a state exactly equal to 5 disables the form here, while
                            // Eliminar uses a bit test. A state of 7 is therefore editable but
                            // cannot be deleted.
                            this.txtEmpleado.Enabled = false;
                            btnCodEmpleado.Enabled = false;
                            ddlCodPensionTipo.Enabled = false;
                            ddlCodPrepensionEstado.Enabled = false;
                            txtFechaSolicitud.Enabled = false;
                            txtFechaEstado.Enabled = false;
                            txtFechaAprobacion.Enabled = false;
                            txtObs.Enabled = false;
                            chklstRequisitos.Enabled = false;
                            btnAceptar.Enabled = false;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dtbPrepension.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion Formulario

        #region Eventos
        private void PrepensionUC_Init(object sender, System.EventArgs e)
        {
            // Motor and the employee lookup are created during Init so that Page_Load and the
            // event handlers can use them.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMensajeError = "";
            // The approval date and the notes default to DBNull. An invalid or blank approval
            // date, or empty notes, is sent as DBNull rather than rejected.
            object dFechaAprobacion = DBNull.Value;
            object sObs = DBNull.Value;
            string sRequisitos="";

            // The checks run in order and only the first failure is reported: the code, the
            // employee name filled by the lookup, a non-empty type list, the request date, a
            // non-empty state list, then the state date. The requirements branch hangs off the
            // last else, so it runs only when all of these passed.
            if ( txtCodEmpleado.Text=="" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMensajeError = "El Código del Empleado no es válido";
            else
                if ( txtCodEmpleado.Text!="" && txtEmpleado.Text == "" )
                    sMensajeError = "El Empleado no esta registrado";
                else
                    if (ddlCodPensionTipo.Items.Count == 0)
                        sMensajeError = "Debe escoger un Tipo de Pensión";
                    else
                        if (!Validar.EsFecha(txtFechaSolicitud.Text))
                            sMensajeError = "La Fecha de Solicitud no es válida";
                        else
                            if (ddlCodPrepensionEstado.Items.Count == 0)
                                sMensajeError = "Debe escoger un Estado para la Prepensión";
                            else
                                if (!Validar.EsFecha(txtFechaEstado.Text))
                                    sMensajeError = "La Fecha del Estado no es válida";

                else if (chklstRequisitos.Items.Count > 0)
                {
                    // Ticked values are joined with commas and the trailing comma is removed;
                    // ticking 3 and 7 gives "3,7," and then "3,7". A checklist with items but none
                    // ticked is rejected. An empty checklist skips this rule and sends an empty
                    // string.
                    for (int i = 0; i < chklstRequisitos.Items.Count; i++)
                    {
                        if (chklstRequisitos.Items[i].Selected)
                            sRequisitos = sRequisitos + chklstRequisitos.Items[i].Value + ","; 
                    }
                    if (sRequisitos.Length > 0)
                       sRequisitos = sRequisitos.Substring(0, sRequisitos.Length - 1);
                    if (sRequisitos == "")
                        sMensajeError = "Debe seleccionar al menos un requisito";

                }

            if (sMensajeError == "")
            {
                if (Validar.EsFecha(txtFechaAprobacion.Text))
                    dFechaAprobacion = Fecha.ParseFecha(txtFechaAprobacion.Text);

                if (txtObs.Text != "")
                    sObs = txtObs.Text;

                try
                {
                    using (PrepensionPrc PrepensionPrc = new PrepensionPrc(Motor))
                    {
                        if (sModo == "I")
                        {
                            PrepensionPrc.Insertar(decimal.Parse(this.txtCodEmpleado.Text), Fecha.ParseFecha(this.txtFechaSolicitud.Text), 
                                                   decimal.Parse(ddlCodPensionTipo.SelectedItem.Value), decimal.Parse(ddlCodPrepensionEstado.SelectedItem.Value), Fecha.ParseFecha(this.txtFechaEstado.Text),
                                                   dFechaAprobacion, sObs, sRequisitos);
                            // The redirect happens only after a successful save. An exception
                            // skips it and keeps the form open with the message shown.
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            if (sModo == "U")
                            {
                                PrepensionPrc.Actualizar(decimal.Parse(this.txtCodEmpleado.Text), Fecha.ParseFecha(this.txtFechaSolicitud.Text),
                                       decimal.Parse(ddlCodPensionTipo.SelectedItem.Value), decimal.Parse(ddlCodPrepensionEstado.SelectedItem.Value), Fecha.ParseFecha(this.txtFechaEstado.Text), dFechaAprobacion, sObs, sRequisitos);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";

                    }
                }
                catch (Exception ex)
                {

                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
            else
            {
                lblMensajes.Text = sMensajeError;
                Session["Mensaje"] = "n";
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sEmpleado = "";
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sMensajeError = "";
            // Unlike the filter screen, an empty code is an error here, because the record needs
            // an employee.
            if ( txtCodEmpleado.Text=="" || !Validar.EsNumero(txtCodEmpleado.Text))
                sMensajeError = "El Código del Empleado no es válido";
            if ( sMensajeError == "" && txtCodEmpleado.Text!="" )
            {
                if (sEmpleado == "")
                    sMensajeError = "El Empleado no existe";
                else
                    txtEmpleado.Text = sEmpleado;
            }
            lblMensajes.Text = sMensajeError;
        
        }
        /// <summary>
        /// Changing the type binds the checklist again, which drops any requirements ticked for the
        /// previous type.
        /// </summary>
        private void ddlCodPensionTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CargaRequisitosPension();
          }

        private void CargaRequisitosPension() 
        {
            //Inicia la lectura para presentar los requisitos en la vista
            try
            {
                PrepensionRequisitoLsSel lsselPrepensionRequisito = new PrepensionRequisitoLsSel(Motor, false);
                // The condition is set only when the type list has items. A selected value of 2
                // gives "CodPensionTipo=2", and a non-numeric value makes the parse throw into the
                // catch below.
                if (ddlCodPensionTipo.Items.Count > 0) 
                    lsselPrepensionRequisito.Condicion = "CodPensionTipo=" + decimal.Parse(this.ddlCodPensionTipo.SelectedItem.Value).ToString();
                lsselPrepensionRequisito.CargarDatos();

                this.chklstRequisitos.DataSource = lsselPrepensionRequisito.DataSource;
                this.chklstRequisitos.DataTextField = lsselPrepensionRequisito.DataTextField;
                this.chklstRequisitos.DataValueField = lsselPrepensionRequisito.DataValueField;
                this.chklstRequisitos.DataBind();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Ticks each stored requirement by value in the checklist that is already bound. A stored
        /// code that is not in the list makes IndexOf return -1 and the indexer throw. The catch
        /// then shows the message, and later rows are not ticked.
        /// </summary>
        private void LeerRequisitosPrepension(decimal dCodEmpleado, decimal dCodPensionTipo) 
        {
            try
            {
                using (PrepensionRequisitoBD PrepensionRequisitoBD = new PrepensionRequisitoBD(Motor))
                {
                    PrepensionRequisitoBD.Seleccionar(dCodEmpleado, dCodPensionTipo);
                    EvbeLio.BS.BD.PrepensionRequisitoDs.PrepensionRequisito_TBSDataTable dtbPrepensionRequisito = (EvbeLio.BS.BD.PrepensionRequisitoDs.PrepensionRequisito_TBSDataTable)PrepensionRequisitoBD.DataSource;
                    if (dtbPrepensionRequisito.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtbPrepensionRequisito.Rows.Count; i++)
                        {
                            EvbeLio.BS.BD.PrepensionRequisitoDs.PrepensionRequisito_TBSRow dtrPrepensionRequisito = (EvbeLio.BS.BD.PrepensionRequisitoDs.PrepensionRequisito_TBSRow)dtbPrepensionRequisito.Rows[i];
                            this.chklstRequisitos.Items[chklstRequisitos.Items.IndexOf(chklstRequisitos.Items.FindByValue(dtrPrepensionRequisito.CodPensionRequisito.ToString()))].Selected = true;
                        }

                    }                    
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        
        }
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// The same lookup as on the filter screen: the record's state code, or 0 when the employee
        /// has no record.
        /// </summary>
        private int LeerEstadoPrepension(decimal dCodEmpleado)
        {
            using (PrepensionBD bdPrepension = new PrepensionBD(Motor))
            {
                bdPrepension.Seleccionar(dCodEmpleado);
                EvbeLio.BS.BD.PrepensionDs.Prepension_TBSDataTable dtbPrepension = (EvbeLio.BS.BD.PrepensionDs.Prepension_TBSDataTable)bdPrepension.DataSource;
                if (dtbPrepension.Rows.Count == 0)
                    return 0;
                return Convert.ToInt32(((EvbeLio.BS.BD.PrepensionDs.Prepension_TBSRow)dtbPrepension.Rows[0]).CodPrepensionEstado);
            }
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {

            const int FINALIZA = 5;
            // The employee code comes from the CODEMPLEADO request parameter. The bit test blocks
            // deletion for states 5 and 7 and lets 0, 1 or 4 through.
            int codigoEstado = LeerEstadoPrepension(decimal.Parse(Page.Request.Params["CODEMPLEADO"]));
            if ((codigoEstado & FINALIZA) == FINALIZA)
            {
                MostrarMensajes("Este Registro no se puede Eliminar, El Estado del registro no lo permite", ExcepcionTipo.Mensaje);
            }
            else
            {

                try
                {
                    using (PrepensionBD MotorPrepension = new PrepensionBD(Motor))
                    {
                        using (PrepensionRequisitoBD MotorPensionRequisito = new PrepensionRequisitoBD(Motor))
                        {
                            // The requirement rows are deleted first, then the record. After that
                            // the user is redirected with the D flag.
                            MotorPensionRequisito.Borrar(decimal.Parse(Page.Request.Params["CODEMPLEADO"]));
                            MotorPrepension.Borrar(decimal.Parse(Page.Request.Params["CODEMPLEADO"]));
                            RedireccionDesdeCRUD(null,null,"S","D",null);
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = ex.Message;
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "PrepensionFltUC");
                }
            }
        }
        #endregion Eventos
    }
}
