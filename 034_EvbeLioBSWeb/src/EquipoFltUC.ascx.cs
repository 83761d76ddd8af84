/*
 * Filter screen for teams. Init builds Motor from the session certificate before Load, and every
 * query and delete below goes through it. On each load the control reads the Modo and OPCIONES
 * request values, registers the search and delete-confirmation scripts, and wires the two lookup
 * buttons to their code and name boxes. The state drop-down is filled only on the first load.
 * Typing a code looks up its name on the server. Aceptar validates the codes and passes the
 * command built by EquipoPrc to FiltroEstandarUC1. Eliminar deletes a row unless its OPCIONES
 * flags block it.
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
    public class EquipoFltUC : IUserControlFiltro
    {
        #region Declaracion de Variables
        
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtCodEquipo;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.TextBox txtEquipo;

        /// <summary>
        /// Created in EquipoFltUC_Init from the session certificate and shared by every data object
        /// in this control, so it must exist before Page_Load or any event handler runs.
        /// </summary>
        private Motor Motor;
        private String sModo;
        protected System.Web.UI.WebControls.Button BtnActividad;
        protected System.Web.UI.WebControls.TextBox TxtCodActividad1;
        protected System.Web.UI.WebControls.TextBox TxtActividad;
        /// <summary>
        /// Holds the raw OPCIONES request text, or an empty string when that parameter is missing
        /// or only whitespace.
        /// </summary>
        private String sOpciones;

        protected System.Web.UI.WebControls.TextBox txtCodActividad;
        protected System.Web.UI.WebControls.Button btnCodActividad;
        protected System.Web.UI.WebControls.TextBox txtActividad2;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private const Int32 INSCRIBE = 1;
        /// <summary>
        /// Bit mask tested with &amp;. FINALIZA spans both low bits, so 3 or 7 match it while 1 or
        /// 2 do not.
        /// </summary>
        private const Int32 FINALIZA = 3;
        #endregion

        #region Eventos del Control

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Captura datos del control para hacer la consulta
            sModo = Page.Request.Params["Modo"];
            sOpciones = !String.IsNullOrWhiteSpace(Page.Request.Params["OPCIONES"]) ? (String)Page.Request.Params["OPCIONES"] : String.Empty;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The type lookup has no extra condition; the chosen code and name are written into
            // TxtCodActividad1 and TxtActividad.
            BtnActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadTipoConPostBackIl("", TxtCodActividad1.ClientID, TxtActividad.ClientID));
            // The activity lookup is restricted by the condition Modalidad='E' and writes into
            // txtCodActividad and txtActividad2.
            btnCodActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadConPostBackIl("Modalidad='E'", txtCodActividad.ClientID, txtActividad2.ClientID));
            // The state list is bound only on the first load; on postbacks view state keeps the
            // items and the user's selection.
            if (!IsPostBack)
            {
                ActividadEstadoLsSel ddlActividad = new ActividadEstadoLsSel(Motor, true);
                ddlActividad.CargarDatos();
                ddlEstado.DataSource = ddlActividad.DataSource;
                ddlEstado.DataTextField = ddlActividad.DataTextField;
                ddlEstado.DataValueField = ddlActividad.DataValueField;
                ddlEstado.DataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so the Init subscription to EquipoFltUC_Init exists
            // when base.OnInit raises Init; in the other order Motor would stay null.
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.TxtCodActividad1.TextChanged += new EventHandler(this.TxtCodActividad1_TextChanged);
            this.txtCodActividad.TextChanged += new EventHandler(this.txtCodActividad_TextChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.EquipoFltUC_Init);
        }
        private void EquipoFltUC_Init(object sender, EventArgs e)
        {
            // The session entry must hold a Certificado for the cast to succeed; a new Motor is
            // made on every request.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        #region Metodos

        private void CargarDataGridFiltro()
        {
            using (EquipoPrc bsActividad = new EquipoPrc(this.Motor))
            {
                // The activity code, type code and selected state go through as raw strings, and
                // only the team name is trimmed. The returned command is given to
                // FiltroEstandarUC1 for display.
                IDbCommand cmdTmp = bsActividad.CargarGrid(txtCodActividad.Text, TxtCodActividad1.Text, ddlEstado.SelectedValue.ToString(), txtEquipo.Text.Trim());
                this.FiltroEstandarUC1.CargarDatosCommand(cmdTmp);
            }
        }
        #endregion

        #region Eventos

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Blank codes pass, and a non-numeric one throws. The catch below turns the throw
                // into the lblMensajes text, so the grid is not reloaded.
                if (TxtCodActividad1.Text != "" && !Validar.EsNumero(TxtCodActividad1.Text))
                    throw new ApplicationException("El Código del tipo de actividad no es válido");
                if (txtCodActividad.Text != "" && !Validar.EsNumero(txtCodActividad.Text))
                    throw new ApplicationException("El Código de la actividad no es válido");
                CargarDataGridFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void TxtCodActividad1_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                String sNombreActividad = "";
                using (ActividadBD bsActividad = new ActividadBD(Motor))
                {
                    // The type name is looked up only for a numeric code, so a blank or
                    // non-numeric code leaves the name empty.
                    if (TxtCodActividad1.Text != "" && Validar.EsNumero(TxtCodActividad1.Text))
                        sNombreActividad = bsActividad.ValidaActividadTipo(Convert.ToDecimal(TxtCodActividad1.Text));
                }
                this.lblMensajes.Text = "";
                // The old description is cleared first so a failed lookup never leaves a stale
                // name next to a new code.
                TxtActividad.Text = "";
                string sMensajeValidacion = "";
                if (TxtCodActividad1.Text != "" && !Validar.EsNumero(TxtCodActividad1.Text))
                    throw new ApplicationException("El Código de la actividad no es válido");
                // sMensajeValidacion is still empty at this point, so the branch runs for any
                // non-empty code. A numeric code with no name found throws "La actividad no
                // existe".
                if (sMensajeValidacion == "" && TxtCodActividad1.Text != "")
                {
                    if (sNombreActividad == "")
                        throw new ApplicationException("La actividad no existe");
                    TxtActividad.Text = sNombreActividad;
                }
                lblMensajes.Text = sMensajeValidacion;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
        private void txtCodActividad_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                String sNombreActividad = "";
                using (ActividadBD bsActividad = new ActividadBD(Motor))
                {
                    // This box uses ObtenerActividad, while the type box above uses
                    // ValidaActividadTipo; the rest of the flow is the same.
                    if (txtCodActividad.Text != "" && Validar.EsNumero(txtCodActividad.Text))
                        sNombreActividad = bsActividad.ObtenerActividad(Convert.ToDecimal(txtCodActividad.Text));
                }
                this.lblMensajes.Text = "";
                txtActividad2.Text = "";
                string sMensajeValidacion = "";
                if (txtCodActividad.Text != "" && !Validar.EsNumero(txtCodActividad.Text))
                    throw new ApplicationException("El Código de la actividad no es válido");
                if (sMensajeValidacion == "" && txtCodActividad.Text != "")
                {
                    if (sNombreActividad == "")
                        throw new ApplicationException("La actividad no existe");
                    txtActividad2.Text = sNombreActividad;
                }
                lblMensajes.Text = sMensajeValidacion;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region Miembros de IUserControlFiltro

        public override void Configuracion()
        {
            this.ConfigurarBotones(true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Example: OPCIONES 3 gives 3 & 3 = 3 and blocks the delete, while 1 gives 1 & 3 = 1
            // and goes ahead. A missing key or non-integer value throws here, outside any catch.
            if ((Int32.Parse(ParametrosReservados["OPCIONES"]) & FINALIZA) == FINALIZA)
            {
                base.MostrarMensajes("Este Registro no se puede editar, el Estado del Programa no lo permite", ExcepcionTipo.Error);
                // Tells FiltroEstandarUC1 that this delete failed validation.
                this.FiltroEstandarUC1.ValidarEliminar = false;
            }
            else
            {
                Decimal dActividad = Convert.ToDecimal(ParametrosReservados["CODACTIVIDAD"]);
                Decimal dEquipo = Convert.ToDecimal(ParametrosReservados["CODEQUIPO"]);
                if (Validar.EsNumero(dActividad.ToString()))
                {
                    try
                    {
                        using (EquipoPrc bsEquipo = new EquipoPrc(this.Motor))
                        {
                            bsEquipo.Eliminar(dActividad, dEquipo);
                            // The redirect happens only after Eliminar returns; an exception skips
                            // it and leaves the message on this page.
                            RedireccionDesdeCRUD(null, null, "S", "D");
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        this.lblMensajes.Text = ex.Message;
                    }
                    catch (Exception ex)
                    {
                        this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "EquipoUC");
                    }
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
