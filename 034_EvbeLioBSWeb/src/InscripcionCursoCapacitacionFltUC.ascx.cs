/*
 * Filter screen for training course enrolments. Init creates Motor from the session certificate
 * and an employee name lookup built on it. Page_Load wires the employee and course lookup buttons
 * and sets two identifiers on FiltroEstandarUC1; on the first load it also fills the result
 * drop-down. Entering an employee or course code fills its name. Buscar validates the fields and
 * passes the command from InscripcionCapacitacionPrc.CargarFiltro to FiltroEstandarUC1. Eliminar
 * deletes the enrolment for a course and row unless OPCIONES blocks it, and lkbNuevo opens the
 * edit control in insert mode. The DataGrid handlers read their keys from fixed cell positions.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EvbeLio.BS.Web;

namespace EvbeLio.BS.Web
{
    public class InscripcionCursoCapacitacionFltUC : IUserControlFiltro
    {
        #region Declaracion de variables
        
        /// <summary>
        /// Created in Init and used by every data object here, so it must exist before any handler
        /// runs.
        /// </summary>
        private Motor Motor;
         
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.DropDownList ddlResultado;
        protected System.Web.UI.WebControls.TextBox txtFechaInscripcion;
        protected System.Web.UI.WebControls.DropDownList ddlRelacion;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtParticipante;
        protected System.Web.UI.WebControls.TextBox txtNumDocumento;
        protected System.Web.UI.WebControls.TextBox txtCursoCapacitacion;
        protected System.Web.UI.WebControls.Button btnCodCursoCapacitacion;
        protected System.Web.UI.WebControls.TextBox txtCodCursoCapacitacion;
        protected System.Web.UI.WebControls.DataGrid dgInscripcionCursoCapacitacionFlt;
        protected System.Web.UI.WebControls.Button btnBuscar;

        /// <summary>
        /// Built in Init on the same Motor; txtCodEmpleado_TextChanged uses it to turn an employee
        /// code into a name.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private const Int32 INSCRIBE = 1;
        /// <summary>
        /// INSCRIBE tests the lowest bit, and FINALIZA needs both low bits, so 3 matches it and 1
        /// does not.
        /// </summary>
        private const Int32 FINALIZA = 3;
        #endregion

        #region Eventos del control

        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCursoCapacitacion.Attributes.Add("onclick", BuscarBSJs.BuscarCursoCapacitacion_TBSIl("", txtCodCursoCapacitacion.ClientID, txtCursoCapacitacion.ClientID));
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // Both identifiers are set on every request, postbacks included, before any search
            // hands FiltroEstandarUC1 a command.
            FiltroEstandarUC1.FiltroVistaManual = "INSCRIPCIONCAPACITACION_VUBS";
            FiltroEstandarUC1.FiltroManual = "INSCRIPCIONCAPACITACIONFLTUC";
            if (!IsPostBack)
            {
                // A failure while binding the result list is shown in lblMensajes instead of
                // breaking the page load.
                try
                {
                    // Cargar Lista Resultados ddlResultado
                    ResultadoLsSel ddlResultado = new ResultadoLsSel(Motor, true);
                    ddlResultado.CargarDatos();
                    this.ddlResultado.DataSource = ddlResultado.DataSource;
                    this.ddlResultado.DataTextField = ddlResultado.DataTextField;
                    this.ddlResultado.DataValueField = ddlResultado.DataValueField;
                    this.ddlResultado.DataBind();
                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    this.lblMensajes.Text = ex.Message;
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the Init handler that builds Motor is subscribed
            // when base.OnInit raises Init.
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodCursoCapacitacion.TextChanged += new EventHandler(this.txtCodCursoCapacitacion_TextChanged);
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new EventHandler(this.lkbNuevo_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.InscripcionCursoCapacitacionFltUC_Init);
        }


        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // The navigation state goes into the session before the redirect, because
            // Response.Redirect ends processing of this request.
            Session["Navegar"] = new Navegar(enumModoNavegar.ModoInsercionFiltro, "Default.aspx?IdMenu=BSFOCC&IdControl=BS/InscripcionCursoCapacitacionUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=BSFOCC&IdControl=BS/InscripcionCursoCapacitacionUC&Modo=I");
        }
        private void InscripcionCursoCapacitacionFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            // This line must follow the Motor line, because the lookup is built on Motor.
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }
        #endregion

        #region Eventos

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sidEmpleado = "";
            // Only numeric codes are looked up. An empty result for a numeric code is reported as
            // "El Empleado no existe", and the name box stays empty.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sidEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            string sMensajeValidacion = "";
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                sMensajeValidacion = "El Código del Responsable no es válido";
            if (sMensajeValidacion == "" && txtCodEmpleado.Text != "")
            {
                if (sidEmpleado == "")
                    sMensajeValidacion = "El Empleado no existe";
                else
                    txtEmpleado.Text = sidEmpleado;
            }
            lblMensajes.Text = sMensajeValidacion;
        }

        private void dgInscripcionCursoCapacitacionFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry the delete link, so header, footer and pager rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmd = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sValidacionMensaje = "";

            // Each failing check overwrites the message, but the date and document checks are
            // chained so only one of them can fire. Example: a bad course code plus a bad date
            // shows "Fecha de Inscripcion no Valida", and a bad document number then goes
            // unreported.
            if (txtCodCursoCapacitacion.Text != "" && !Validar.EsNumero(txtCodCursoCapacitacion.Text))
                sValidacionMensaje = "El Código del curso no es válido";

            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                sValidacionMensaje = "El Código del empleado no es válido";

            if (txtFechaInscripcion.Text != "" && !Validar.EsFecha(txtFechaInscripcion.Text))

                sValidacionMensaje = "Fecha de Inscripcion no Valida";
            else
                if (txtNumDocumento.Text != "" && !Validar.EsNumero(txtNumDocumento.Text))

                    sValidacionMensaje = "Numero de Documento de Participante no Valido";

            // The grid is reloaded only when every check passed; otherwise only the message
            // changes.
            if (sValidacionMensaje == "")
            {
                CargarDataGrid();
            }
            else lblMensajes.Text = sValidacionMensaje;

        }
        private void CargarDataGrid()
        {
            try
            {
                using (InscripcionCapacitacionPrc InscripcionCapacitacionprc = new InscripcionCapacitacionPrc(Motor))
                {
                    // Every filter is passed as raw text in this order: course code, document
                    // number, participant, employee code, relation, enrolment date and result.
                    IDbCommand cmdTmp = InscripcionCapacitacionprc.CargarFiltro(txtCodCursoCapacitacion.Text, txtNumDocumento.Text, txtParticipante.Text, txtCodEmpleado.Text, ddlRelacion.SelectedValue, txtFechaInscripcion.Text, ddlResultado.SelectedValue);
                    this.FiltroEstandarUC1.CargarDatosCommand(cmdTmp);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        private void txtCodCursoCapacitacion_TextChanged(object sender, System.EventArgs e)
        {
            string sNombre = "";
            try
            {
                using (InscripcionCursoCapacitacionBD bdCursoCapacitacion = new InscripcionCursoCapacitacionBD(Motor))
                {
                    // The course name is looked up only for numeric codes; anything else leaves
                    // sNombre empty.
                    if (txtCodCursoCapacitacion.Text != "" && Validar.EsNumero(txtCodCursoCapacitacion.Text))
                        sNombre = bdCursoCapacitacion.ValidaCursoCapacitacion(Decimal.Parse(txtCodCursoCapacitacion.Text));
                }
                this.lblMensajes.Text = "";
                // The old course name is cleared so a failed lookup never shows a stale name.
                txtCursoCapacitacion.Text = "";

                string sMensajeValidacion = "";
                if (txtCodCursoCapacitacion.Text != "" && !Validar.EsNumero(txtCodCursoCapacitacion.Text))
                    sMensajeValidacion = "El Código del Curso no es válido";
                if (sMensajeValidacion == "" && txtCodCursoCapacitacion.Text != "")
                {
                    if (sNombre == "")
                        sMensajeValidacion = "El Curso de Capacitacion no existe";
                    else
                        txtCursoCapacitacion.Text = sNombre;
                }
                lblMensajes.Text = sMensajeValidacion;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }

        }

        private void dgInscripcionCursoCapacitacionFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Cell 9 holds the option flags. Without the INSCRIBE bit (for example 2 & 1 = 0) the
            // delete is refused with a browser alert, and a non-integer cell makes Int32.Parse
            // throw.
            if (!((Int32.Parse(e.Item.Cells[9].Text) & INSCRIBE) == INSCRIBE))
            {
                string sScript;
                sScript = "<script> alert('Este Registro no se puede Eliminar, El Estado del Curso no lo permite'); </script>";
                Page.RegisterStartupScript("Ventana", sScript);
            }
            else
            {
                try
                {
                    using (InscripcionCursoCapacitacionBD InscripcionprBD = new InscripcionCursoCapacitacionBD(Motor))
                    {
                        // Cells 2 and 3 give the course code and enrolment row. The grid is
                        // reloaded after the delete so the removed row disappears.
                        InscripcionprBD.Borrar(Decimal.Parse(e.Item.Cells[2].Text), Decimal.Parse(e.Item.Cells[3].Text));
                        CargarDataGrid();
                    }
                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
        }

        private void dgInscripcionCursoCapacitacionFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // The session stores the filter control as the return target, and the redirect opens
            // the edit control in update mode with the course, row and options from cells 2, 3 and
            // 9.
            Session["Navegar"] = new Navegar(enumModoNavegar.ModoInsercionFiltro, "Default.aspx?IdMenu=BSFOCC&IdControl=BS/InscripcionCursoCapacitacionFltUC");
            Response.Redirect("Default.aspx?IdMenu=BSFOCC&IdControl=BS/InscripcionCursoCapacitacionUC&Modo=U&CodCursoCapacitacion=" + e.Item.Cells[2].Text + "&Fila=" + e.Item.Cells[3].Text + "&Opcion=" + e.Item.Cells[9].Text);
        }

        private void dgInscripcionCursoCapacitacionFlt_ItemDataBound_1(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmd = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmd.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }
        private void dgInscripcionCursoCapacitacionFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                // The new page index is set before reloading so the grid binds the page the user
                // asked for.
                this.dgInscripcionCursoCapacitacionFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }
        #endregion

        #region Miembros de IFiltro

        public override void Configuracion()
        {
            this.ConfigurarBotones(true, true, true);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // This path tests the FINALIZA mask: OPCIONES 3 blocks the delete and 1 lets it
            // through. A missing key or non-integer value throws outside the try.
            if ((Int32.Parse(ParametrosReservados["OPCIONES"]) & FINALIZA) == FINALIZA)
            {
                base.MostrarMensajes("Este Registro no se puede Eliminar, El Estado del Curso no lo permite", ExcepcionTipo.Error);
                FiltroEstandarUC1.ValidarEliminar = false;
            }
            else
            {
                try
                {
                    // A missing CODCURSOCAPACITACION or FILA key throws KeyNotFoundException, and
                    // the general catch below reports it.
                    string sCodCursoCapacitacion = ParametrosReservados["CODCURSOCAPACITACION"];
                    string sIdInscripcion = ParametrosReservados["FILA"];
                    using (InscripcionCapacitacionPrc expe = new InscripcionCapacitacionPrc(Motor))
                    {
                        expe.Borrar(Decimal.Parse(sCodCursoCapacitacion), Decimal.Parse(sIdInscripcion));
                        // The redirect happens only after Borrar returns, so any failure keeps the
                        // user on this page with the message.
                        RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                }
                catch (ApplicationException ex)
                {
                    // Both catch branches pass the exception to UtilHGPrc.EventoCatch with Motor
                    // and the identifiers BS and InscripcionCursoCapacitacionFltUC, then show the
                    // text it returns.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "InscripcionCursoCapacitacionFltUC");
                }
                catch (Exception ex)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "InscripcionCursoCapacitacionFltUC");
                }
            }
        }

        public override void Exportar()
        {
            // Export is fully delegated to FiltroEstandarUC1.
            this.FiltroEstandarUC1.Exportar();
        }

        #endregion
    }
}
