/*
 * Provides a search filter over subprogram enrolments, feeding a standard filter grid bound to a
 * fixed view. Code boxes for employee, program and subprogram look up and show their descriptions
 * when their text changes. The search button checks every filled field, has the process class
 * build a command from the filter values, and passes it to FiltroEstandarUC1. Motor is created in
 * the Init handler from the session certificate and shared by every later handler and lookup.
 * Deletion reads reserved row parameters, refuses rows whose option flags include both low bits,
 * and otherwise deletes and reloads the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.BS.Proceso;
using EvbeLio.BS.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.BS.Web
{
    public class InscripcionSubProgramaFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Created in InscripcionSubProgramaFltUC_Init for each request and used by the lookups,
        /// the data load and the delete, so nothing here works before Init has run.
        /// </summary>
        private Motor Motor;

        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlResultado;
        protected System.Web.UI.WebControls.TextBox txtFechaInscripcion;
        protected System.Web.UI.WebControls.DropDownList ddlRelacion;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtParticipante;
        protected System.Web.UI.WebControls.TextBox txtNumDocumento;
        protected System.Web.UI.WebControls.Button btnBuscar;
        /// <summary>
        /// Built in Init with the same Motor, and turns an employee code into its description for
        /// txtCodEmpleado_TextChanged.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodPrograma;
        protected System.Web.UI.WebControls.Button btnCodPrograma;
        protected System.Web.UI.WebControls.TextBox txtPrograma;
        protected System.Web.UI.WebControls.Button btnCodSubPrograma;
        protected System.Web.UI.WebControls.TextBox txtCodSubPrograma;
        protected System.Web.UI.WebControls.TextBox txtSubPrograma;

        private const int INSCRIBE = 1;
        /// <summary>
        /// Used as a bit mask in Eliminar: OPCIONES 3 gives 3 &amp; 3 = 3 and 7 gives 7 &amp; 3 =
        /// 3, so both are blocked, while 1 or 2 give 1 or 2 and the delete goes ahead.
        /// </summary>
        private const int FINALIZA = 3;

        protected EVROLIN.HG.Web.FiltroEstandarUC  FiltroEstandarUC1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registered outside the IsPostBack check, so the client search and confirm scripts
            // are emitted on every render, postbacks included.
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // Each lookup button gets the ClientIDs of its code and description boxes, so the
            // generated client script knows which two boxes belong to that lookup.
            btnCodEmpleado.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodPrograma.Attributes.Add("onclick", BuscarBSJs.BuscarProgramaFormal_TBSIl("", txtCodPrograma.ClientID, txtPrograma.ClientID));
            btnCodSubPrograma.Attributes.Add("onclick", BuscarBSJs.BuscarSubPrograma_TBSIl("", txtCodSubPrograma.ClientID, txtSubPrograma.ClientID));

            FiltroEstandarUC1.FiltroVistaManual = "INSCRIPCIONSUBPROGRAMA_VUBS";
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            // The result list is bound only on the first request; on postbacks the dropdown keeps
            // its items through view state.
            if (!this.Page.IsPostBack)
            {
                try
                {
                    LsSel Programa = new ProgramaLsSel(this.Motor, true);
                    Programa.CargarDatos();

                    ResultadoLsSel Resultado = new ResultadoLsSel(this.Motor, true);
                    Resultado.CargarDatos();
                    // Text and value field names come from the list helper, so the dropdown
                    // follows whatever columns ResultadoLsSel exposes.
                    this.ddlResultado.DataSource = Resultado.DataSource;
                    this.ddlResultado.DataTextField = Resultado.DataTextField;
                    this.ddlResultado.DataValueField = Resultado.DataValueField;
                    this.ddlResultado.DataBind();

                }
                catch (System.Exception ex)
                {
                    // On failure the error is logged and its message shown, and the page still
                    // renders with an unfilled result list.
                    UtilHG.EventoCatch(ex);
                    this.lblMensajes.Text = ex.Message;
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers, including the Init handler, are attached before base.OnInit raises Init;
            // swapping these two calls would leave Motor null for Load and the events.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodPrograma.TextChanged += new System.EventHandler(this.txtCodPrograma_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.txtCodSubPrograma.TextChanged += new System.EventHandler(this.txtCodSubPrograma_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.InscripcionSubProgramaFltUC_Init);
        }

        private void InscripcionSubProgramaFltUC_Init(object sender, System.EventArgs e)
        {
            // The certificate is read from the session key "Certificado" and cast before Motor is
            // built.
            this.Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string Descripcion = "";
                // The lookup runs only for non-empty numeric text; otherwise Descripcion stays
                // empty.
                if (this.txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                    Descripcion = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
                // Both boxes are cleared first, so a blank or rejected code never leaves an old
                // description on screen.
                this.lblMensajes.Text = "";
                this.txtEmpleado.Text = "";

                string MensajeResultado = "";
                if (this.txtCodEmpleado.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                    throw new System.ApplicationException("El Código del empleado no es válido");
                // MensajeResultado stays empty, so this branch depends only on the code being
                // non-empty: "12" with no match throws "El Empleado no existe", while a blank code
                // just leaves both boxes empty.
                if (MensajeResultado == "" && this.txtCodEmpleado.Text != "")
                {
                    if (Descripcion == "")
                        throw new System.ApplicationException("El Empleado no existe");
                    this.txtEmpleado.Text = Descripcion;
                }
                this.lblMensajes.Text = MensajeResultado;
            }
            catch (System.ApplicationException ex)
            {
                // Both catch branches show the string returned by UtilHGPrc.EventoCatch, called
                // with module "BS" and this control's name.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Fields are checked in order and only when filled; the first bad one throws, so
                // CargarDatos is skipped and that message alone is shown.
                if (this.txtCodPrograma.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodPrograma.Text))
                    throw new System.ApplicationException("El Código del programa no es válido");
                if (this.txtCodSubPrograma.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodSubPrograma.Text))
                    throw new System.ApplicationException("El Código del subprograma no es válido");
                if (this.txtCodEmpleado.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text))
                    throw new System.ApplicationException("El Código del empleado no es válido");
                if (this.txtFechaInscripcion.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha(this.txtFechaInscripcion.Text))
                    throw new System.ApplicationException("Fecha de Inscripción no Valida");
                if (this.txtNumDocumento.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtNumDocumento.Text))
                    throw new System.ApplicationException("Número de Documento de Participante no Valido");

                this.CargarDatos();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
        }

        private void CargarDatos()
        {
            InscripcionSubProgramaPrc o = new InscripcionSubProgramaPrc(this.Motor);
            // Filter values go in as raw text, empty ones as empty strings, together with the
            // selected values of both dropdowns, and the process class builds the IDbCommand from
            // them.
            IDbCommand Comando = o.CargarFiltro(this.txtCodPrograma.Text, this.txtCodSubPrograma.Text, this.txtNumDocumento.Text, this.txtParticipante.Text, this.txtCodEmpleado.Text, this.ddlRelacion.SelectedValue, this.txtFechaInscripcion.Text, this.ddlResultado.SelectedValue);
            // The standard filter control loads its grid from the command built above.
            this.FiltroEstandarUC1.CargarDatosCommand(Comando);
        }

        private void txtCodPrograma_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string Descripcion = "";
                // The data object is disposed right after the lookup, and decimal.Parse is reached
                // only after EsNumero has accepted the text.
                using (ProgramaBD Programa = new ProgramaBD(this.Motor))
                {
                    if (this.txtCodPrograma.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodPrograma.Text))
                        Descripcion = Programa.ObtenerPrograma(decimal.Parse(this.txtCodPrograma.Text));
                }
                this.lblMensajes.Text = "";
                this.txtPrograma.Text = "";

                string MensajeResultado = "";
                if (this.txtCodPrograma.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodPrograma.Text))
                    throw new System.ApplicationException("El Código del Programa NO es válido");
                if (MensajeResultado == "" && this.txtCodPrograma.Text != "")
                {
                    if (Descripcion == "")
                        throw new System.ApplicationException("El Programa NO existe");
                    this.txtPrograma.Text = Descripcion;
                }
            }
            catch (System.ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
        }

        private void txtCodSubPrograma_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string Descripcion = "";
                // Same flow as the program lookup, against SubProgramaBD and the subprogram boxes.
                using (SubProgramaBD SubPrograma = new SubProgramaBD(this.Motor))
                {
                    if (this.txtCodSubPrograma.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodSubPrograma.Text))
                        Descripcion = SubPrograma.ObtenerSubPrograma(decimal.Parse(this.txtCodSubPrograma.Text));
                }
                this.lblMensajes.Text = "";
                this.txtSubPrograma.Text = "";

                string MensajeResultado = "";
                if (this.txtCodSubPrograma.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodSubPrograma.Text))
                    throw new System.ApplicationException("El Código del SubPrograma NO es válido");
                if (MensajeResultado == "" && this.txtCodSubPrograma.Text != "")
                {
                    if (Descripcion == "")
                        throw new System.ApplicationException("El SubPrograma NO existe");
                    this.txtSubPrograma.Text = Descripcion;
                }
            }
            catch (System.ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "InscripcionSubProgramaFltUC");
            }
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // ParametrosReservados must hold OPCIONES as an integer string, and this parse runs
            // before the try block below.
            int indicador = Int32.Parse(ParametrosReservados["OPCIONES"]);
            int mascaraResultado = (indicador & FINALIZA);
            if (mascaraResultado == FINALIZA)
            {
                MostrarMensajes("Este Registro no se puede Editar, El Estado de la Actividad no lo permite", ExcepcionTipo.BASEDATOS);
                // ValidarEliminar is cleared on the standard filter and the method returns before
                // any delete.
                this.FiltroEstandarUC1.ValidarEliminar = false;
                return;
            }
            try
            {
                using (InscripcionBD o = new InscripcionBD(this.Motor))
                {
                    // The row is identified by program code, subprogram code and the enrolee's
                    // document number; the first two are parsed as decimal.
                    o.Borrar(decimal.Parse(ParametrosReservados["CODPROGRAMA"]), decimal.Parse(ParametrosReservados["CODSUBPROGRAMA"]), ParametrosReservados["NUMDOCINSCRITO"]);
                    this.RedireccionDesdeCRUD(null, null, "S", "D");
                    // Reloading after the delete reruns the search with the current filter values,
                    // so the removed row drops out of the grid.
                    this.CargarDatos();
                }
            }
            catch (System.Exception ex)
            {
                // On failure the error is logged and shown, and the grid is not reloaded.
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
                return;
            }
        }

        public override void Exportar()
        {
            // Export is delegated whole to the standard filter control.
            this.FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
