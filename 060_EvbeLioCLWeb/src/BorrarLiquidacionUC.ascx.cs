/*
 * Deletes liquidation results for a chosen liquidation process and a selection made in a nested
 * BorrarSeleccionUC. The process drop-down merges two loaded lists, and the current choice is kept
 * in session. After a client confirmation and form validation, the deletion either starts on a
 * background thread or is queued as a process-state record, depending on configuration 140. The
 * user is then redirected to the process status screen. Every postback must pass anti-forgery
 * validation first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using System.Web.Helpers;
using System.Web.Mvc;
using Xml = EVROLIN.HG.Comun.Xml; // not System.Web.UI.WebControls.Xml

namespace EvbeLio.CL.Web
{
    public class BorrarLiquidacionUC : IUserControl
    {
        #region VARIABLES

        protected DropDownList ddlProcesoLiquidacion;
        protected Button btnEliminarLiquidacion;
        protected Label lblMensaje;
        protected CheckBox chkVerificar;
        private BorrarSeleccionUC ucBorrarSeleccion;
        /// <summary>
        /// Built in the Init handler from the session certificate and used by every list, process
        /// and database call here.
        /// </summary>
        Motor Motor;
        #endregion

        #region EVENTOS

        private void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                // AntiForgery.Validate throws when a postback lacks a valid token, so the page
                // stops before any control event handler runs.
                AntiForgery.Validate();
            }
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarMensaje());
            // The client confirmation prompt must be accepted before the delete postback is sent.
            btnEliminarLiquidacion.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("¿Esta seguro?"));
            if (!Page.IsPostBack)
            {
                // Two lists, differing in type code and last flag, are loaded, and the second is
                // merged into the first's data source so the drop-down shows both sets as one
                // list.
                ProcesoLiquidacionLsSel lsAnticipo = new ProcesoLiquidacionLsSel(Motor, false, "P", false, true);
                ProcesoLiquidacionLsSel lsMensual = new ProcesoLiquidacionLsSel(Motor, false, "E", false, false);
                lsAnticipo.CargarDatos();
                lsMensual.CargarDatos();
                lsAnticipo.DataSource.Merge(lsMensual.DataSource);
                ddlProcesoLiquidacion.DataSource = lsAnticipo.DataSource;
                ddlProcesoLiquidacion.DataTextField = lsAnticipo.DataTextField;
                ddlProcesoLiquidacion.DataValueField = lsAnticipo.DataValueField;
                ddlProcesoLiquidacion.DataBind();
                // The default selection sets BorrarCodNomina as a change of selection does.
                ddlProcesoLiquidacion_SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.ddlProcesoLiquidacion.SelectedIndexChanged += new System.EventHandler(this.ddlProcesoLiquidacion_SelectedIndexChanged);
            this.btnEliminarLiquidacion.Click += new System.EventHandler(this.btnEliminarLiquidacion_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.BorrarLiquidacionUC_Init);

        }
        #endregion

        void BorrarLiquidacionUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region Eventos_Controles

        /// <summary>
        /// Saves a non-blank selection under BorrarCodNomina in session; a blank value leaves the
        /// previously saved code in place.
        /// </summary>
        private void ddlProcesoLiquidacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ddlProcesoLiquidacion.SelectedValue))
            {
                Session["BorrarCodNomina"] = ddlProcesoLiquidacion.SelectedValue;
            }
        }

        /// <summary>
        /// The nested selection control is located by ID on each click because ValidarFormulario
        /// and the reads after it need it. Validation throws on the first broken rule, and the
        /// catches show its message. Only the value "S" for configuration 140 sends the deletion to
        /// the queue. Any other value runs BorrarLiquidacionPrc on a new thread, so the request
        /// returns without waiting for the deletion.
        /// </summary>
        private void btnEliminarLiquidacion_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensaje.Text = "";
                ucBorrarSeleccion = (BorrarSeleccionUC)this.FindControl("ucBorrarSeleccion2");
                ValidarFormulario();

                string nomina = ddlProcesoLiquidacion.SelectedValue;
                string columna = ucBorrarSeleccion.Opcion;
                string valores = ucBorrarSeleccion.Lista;

                //Verificar si esta activo el thread del borrado
                bool NoActivarCOLA = Motor.LeerConfiguracion(140, "N") != "S";

                if (NoActivarCOLA)
                {
                    //Borrar Liquidación
                    BorrarLiquidacionPrc prc = new BorrarLiquidacionPrc(Motor);
                    // Initialization runs on the request thread before the deletion thread starts,
                    // so its errors reach the catches below; errors thrown inside the thread do
                    // not.
                    long numInstanciaProceso = prc.InicializarBorrarLiquidacion(nomina, columna, valores);
                    Thread t1 = new Thread(new ThreadStart(prc.EjecutarBorrarLiquidacion));
                    t1.Start();
                }
                else
                {
                    //Borrar con servicio COLA
                    ParamBorrarLiquidacion aprm = new ParamBorrarLiquidacion(nomina, columna, valores);
                    // The deletion parameters are serialized to XML and stored with a readable
                    // description and the type code "BL" as a process-state record.
                    string parametros = Xml.Serializar(aprm);
                    using (var bdInstancia = new ProcesoEstadoBD(Motor))
                    {
                        string descripcion = String.Format("Borrado Liquidacion = {0}, {1} = {2}", nomina, columna, valores);
                        bdInstancia.Insertar(descripcion, "BL", parametros);
                    }
                }
                

                // Resetting the selection and the verify checkbox means a further deletion needs a
                // fresh selection and verification.
                ucBorrarSeleccion.Seleccionar(false);
                //Redirecciona a el control donde puede ver el progreso y los errores del proceso
                chkVerificar.Checked = false;
                RedireccionDesdeCRUD(@"Default.aspx?IdMenu=" + this.Page.Request.Params["IdMenu"] + "&IdControl=HG/ProcesoEstadoUC&IDMM=PR");

            }
            catch (ApplicationException aex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, aex, "CL", "BorrarLiquidacionUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "BorrarLiquidacionUC");
            }
        }

        /// <summary>Valida los tados del formulario</summary>
        private void ValidarFormulario()
        {
            //Si la columna no se ha inicializado y ha seleccionado columna
            if (ucBorrarSeleccion.Opcion.Equals("0")) throw new ApplicationException("Selección no válida");
            // The checks run in this order and stop at the first failure, so each click shows at
            // most one message.
            if (ddlProcesoLiquidacion.Items.Count <= 0 || string.IsNullOrWhiteSpace(ddlProcesoLiquidacion.SelectedValue)) throw new ApplicationException("No se ha seleccionado ningun proceso de liquidacion");
            if (ucBorrarSeleccion.Lista == "") throw new ApplicationException("Debe seleccionar los elementos para filtrar el borrado de la liquidacion");
            if (!chkVerificar.Checked) throw new ApplicationException("Primero debe verificar el proceso");
        }
        #endregion

        /// <summary>
        /// Configures the host's buttons with these flags and declares that this screen has no
        /// record navigation.
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(false,true,true,true);
            base.NoImplementaNavegacion();
        }

        /// <summary>
        /// The inherited delete action does nothing here; deletion runs only through
        /// btnEliminarLiquidacion_Click.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
