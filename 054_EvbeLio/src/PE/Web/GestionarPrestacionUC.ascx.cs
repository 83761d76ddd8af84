/*
 * Runs the management screen for one benefit record, whose code comes from the
 * CodPrestacionEconomica request parameter. OnInit builds the Motor from the session certificate
 * and reads that code. Page_Load checks the anti-forgery token on postbacks and runs CargueInicial
 * only on the first request. On every request it then hides all three panels if
 * PuedeGestionarPrestacion refuses changes. CargueInicial loads the header and state, lets
 * HabilitarPaneles choose the visible panel, fills the service-time and salary fields only when
 * the management panel shows, and then sets up user reassignment. The link handlers redirect to
 * editing screens, choosing insert or update mode by whether a record already exists.
 */
using System;
using System.Web;
using System.Web.Helpers;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using CoordinarPrestacion = FendaNo.Modelo.PE.TO.CoordinarPrestacion_TO;

namespace EvbeLio.PE.Web
{
    public partial class GestionarPrestacionUC : IUserControl
    {
        /// <summary>
        /// Data-access engine shared by every handler and helper here; it is rebuilt on each
        /// request in OnInit.
        /// </summary>
        private Motor motor;
        ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// Stays 0 when the request carries no CodPrestacionEconomica parameter, and every lookup
        /// then uses 0.
        /// </summary>
        Decimal codPrestacionEconomica;
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set, but the rethrow still fails the request, so the label only
                // matters if something upstream renders it.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            lblMensajes.Text = string.Empty;

            // Data is loaded only on the first request; on postbacks the controls keep what they
            // already hold.
            if (!Page.IsPostBack)
                CargueInicial();

            // This runs on every request and after CargueInicial, so it overrides any panel
            // HabilitarPaneles or HabilitarReasignacionUsuario made visible and replaces any
            // message CargueInicial wrote.
            if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
            {
                lblMensajes.Text = string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", codPrestacionEconomica);
                pnlUsuarioAsignado.Visible = false;
                pnlValidacionDocumentacion.Visible = false;
                pnlGestion.Visible = false;
            }

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnUsuarioAsignado.Attributes.Add("onclick", BuscarPEJs.BuscarUsuarioTh(motor, txtCodUsuarioAsignado.ClientID, txtUsuarioAsignado.ClientID));
        }

        protected override void OnInit(EventArgs e)
        {
            // OnInit runs before Page_Load, so motor and prcClasesGenerales exist before any event
            // handler uses them.
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);

            // A non-numeric parameter makes Convert.ToDecimal throw here, before any handler's try
            // block can catch it.
            if (!String.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);

            base.OnInit(e);
        }

   
        /// <summary>
        /// Loads everything on the first request. Failures and the two blocking checks are thrown
        /// as exceptions and all end in the single catch that shows the message.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                using (SolicitarPrestacionPrc prcSolicitarPrestacionPrc = new SolicitarPrestacionPrc(motor))
                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
                {
                    prcSolicitarPrestacionPrc.Seleccionar(codPrestacionEconomica);

                    // If the code matches no request record, nothing below runs and the catch
                    // shows this message.
                    if (!prcSolicitarPrestacionPrc.Existe)
                        throw new ApplicationException(string.Format("No fue posible encontrar un registro de prestación con código {0}", codPrestacionEconomica));

                    ucEncabezado.CargarDatos(motor, codPrestacionEconomica);
                    bool esOrdenValido;
                    // HabilitarPaneles must run before CargarDatos because both loaders return
                    // early unless pnlGestion is visible. The returned flag is true when the
                    // record is in neither handled effect, which means it is blocked.
                    bool habilitarPaneles = HabilitarPaneles(out esOrdenValido);
                    
                    CargarDatos();

                    // This local instance shadows the field of the same name and is disposed at
                    // the end of the block. The field stays in use for later handlers.
                    using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(motor))
                    {
                        PrestacionEconomica_MPE prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);
                        txtEstadoPrestacion.Text = prcClasesGenerales.ValidarEstadoPrestacion(prestacionEconomica.CODESTADOPRESTACION.ToString());
                        // Trámite type 2 hides the service-time link;
                        // lnkInsertarFactorSalarial_Click sends the same type to a separate
                        // liquidation editor.
                        if (prestacionEconomica.CODTIPOTRAMITE == 2)
                            lnkInsertarTiempoServicio.Visible = false;
                    }

                    using (RespuestaPrestacionPrc respuestaPrestacionPrc = new RespuestaPrestacionPrc(motor))
                    {
                        txtResultadoDallara.Text = respuestaPrestacionPrc.ObtenerResultadoDallara(codPrestacionEconomica);
                        txtObservacionGALBEDEX.Text = motor.LeerEscalar(string.Format("SELECT OBSERVACIONFOMAG FROM RESPUESTAPRESTACION_TPE WHERE CODPRESTACIONECONOMICA = {0}",codPrestacionEconomica),string.Empty).ToString();
                    }

                    // These checks come after every read-only field is filled, so the page still
                    // shows the data. Throwing also skips HabilitarReasignacionUsuario. Example: a
                    // record with neither AUTDOC nor GESPRE effect and a state other than 47
                    // returns true and gets the consult-only message.
                    if (habilitarPaneles)
                        throw new ApplicationException("El estado de la prestación solo permite consultarla");
                    if (!esOrdenValido)
                        throw new ApplicationException("Tiene prestaciones sin gestionar con mayor prioridad por orden de llegada o por tipo de trámite");

                    HabilitarReasignacionUsuario();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Permission is tested by exception: any exception from Permiso counts as no access, with
        /// no distinction by cause.
        /// </summary>
        private void HabilitarReasignacionUsuario()
        {
            bool acceso;
            try
            { 
                motor.Seguridad.Permiso("CoordinarPrestacion", "U");
                acceso = true;
            }
            catch
            {
                acceso = false;
            }

            if (acceso)
            {
                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
                {
                    PrestacionEconomica_MPE prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);
                    pnlUsuarioAsignado.Visible = true;
                    // The code and name boxes are filled only when someone is already assigned;
                    // otherwise they stay empty.
                    if (!string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOASIGNADO))
                    {
                        this.txtCodUsuarioAsignado.Text = prestacionEconomica.USUARIOASIGNADO;
                        this.txtUsuarioAsignado.Text = prcClasesGenerales.ValidarUsuarioTh(this.txtCodUsuarioAsignado.Text);
                    }
                    //permite reasignar el usuario solo si es un estado efecto en proceso de solicitud o cuando un tutor ha devuelto a la solicitud a un estado en proceso de solicitud
                    bool puedeReasignarUsuario = prcPrestacionEconomica.ValidarEstadoEfecto(codPrestacionEconomica, "GESPREEJE");
                    // Without the GESPREEJE effect the panel stays visible but read-only, so the
                    // current assignee shows while editing and saving are disabled.
                    if (!puedeReasignarUsuario)
                    {
                        this.txtCodUsuarioAsignado.Enabled = false;
                        this.txtUsuarioAsignado.Enabled = false;
                        this.btnUsuarioAsignado.Enabled = false;
                        this.btnGuardar.Enabled = false;
                    }
                }
            }
            else
            {
                // The boxes are cleared so a user without permission sees no assignee values.
                this.pnlUsuarioAsignado.Visible = false;
                this.txtCodUsuarioAsignado.Text = "";
                this.txtUsuarioAsignado.Text = "";
            }
        }

        /// <summary>
        /// Both panels start hidden and the order flag starts true. The AUTDOC effect (or state 47)
        /// is tested first, then GESPRE, so at most one panel shows. A failed EsOrdenValido keeps
        /// its panel hidden and is reported through the out flag. The method returns true only when
        /// neither branch matched, and then the order flag stays true.
        /// </summary>
        private bool HabilitarPaneles(out bool esOrdenValido)
        {
            this.pnlValidacionDocumentacion.Visible = false;
            this.pnlGestion.Visible = false;
            esOrdenValido = true;
            bool bloqueado = false;
            using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(motor))
            {
                PrestacionEconomica_MPE prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);
                if (prcPrestacionEconomica.ValidarEstadoEfecto(codPrestacionEconomica, "AUTDOC") || prestacionEconomica.CODESTADOPRESTACION == 47) //efecto autorizar documentacion
                {
                    esOrdenValido = prcPrestacionEconomica.EsOrdenValido(codPrestacionEconomica, CoordinarPrestacion.CoordinarObjeto, CoordinarPrestacion.AliasOrden, false);
                    if (esOrdenValido)
                        this.pnlValidacionDocumentacion.Visible = true;
                        
                }
                else if (prcPrestacionEconomica.ValidarEstadoEfecto(codPrestacionEconomica, "GESPRE"))
                {
                    esOrdenValido = prcPrestacionEconomica.EsOrdenValido(codPrestacionEconomica, CoordinarPrestacion.CoordinarObjeto, CoordinarPrestacion.AliasOrden, false);
                    if (esOrdenValido)
                        this.pnlGestion.Visible = true;
                }
                else bloqueado = true;
            }

            return bloqueado;
        }

        private void CargarDatos()
        {
            CargarDatosTiempoServicio();
			CargarDatosFactoresSalariales();
        }

		public void CargarDatosTiempoServicio()
        {
            // The method depends on HabilitarPaneles having run, since a hidden management panel
            // leaves these fields empty.
            if(!pnlGestion.Visible)
                return;
            using (TiempoServicioPrc prcTiempoServicio = new TiempoServicioPrc(motor))
            {
                prcTiempoServicio.Seleccionar(codPrestacionEconomica);
                // Without a service-time record the three boxes keep their previous contents.
                if(prcTiempoServicio.Existe)
                {
                    // ToShortDateString formats with the current thread culture.
                    txtFechaIngreso.Text=prcTiempoServicio.FechaIni.ToShortDateString();
                    txtFechaRetiro.Text=prcTiempoServicio.FechaFin.ToShortDateString();
                    txtTotalPeriodo.Text=prcTiempoServicio.TiempoServicio.ToString();
                }
            }
		}
		
		public void CargarDatosFactoresSalariales()
        {
            // Same gate as the service-time loader: nothing loads unless the management panel is
            // visible.
            if(!pnlGestion.Visible)
                return;

            using (LiquidacionFactorPrc prcLiquidacionPrc = new LiquidacionFactorPrc(motor))
            {
                prcLiquidacionPrc.Seleccionar(codPrestacionEconomica);
                // The salary base is shown only when a liquidation record exists for this code.
                if(prcLiquidacionPrc.Existe)
                    txtTotalSalarioBase.Text = prcLiquidacionPrc.ObtenerSalarioBase(codPrestacionEconomica).ToString();
            }
        }
        protected void lnkInsertarTiempoServicio_Click(object sender, EventArgs e)
        {
            try
            {
                using (TiempoServicioPrc prcTiempoServicio = new TiempoServicioPrc(motor))
                {
                   prcTiempoServicio.Seleccionar(codPrestacionEconomica);
                   // The target editor opens in update mode when a service-time record exists, and
                   // in insert mode otherwise.
                   string modo = prcTiempoServicio.Existe ? "U" : "I";
                   Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/TiempoServicioUC&Modo=" + modo + "&CodPrestacionEconomica=" + codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void lnkInsertarFactorSalarial_Click(object sender, EventArgs e)
        {
            try
            {
                using (PrestacionEconomicaPrc prcPrestacionEconomica=new PrestacionEconomicaPrc(motor))
                using (LiquidacionFactorPrc prcLiquidacionPrc = new LiquidacionFactorPrc(motor))
                {
                    prcLiquidacionPrc.Seleccionar(codPrestacionEconomica);
                    // The mode is computed before the trámite type is known, but only the
                    // non-type-2 branch passes it on.
                    string modo = prcLiquidacionPrc.Existe ? "U" : "I";

                    PrestacionEconomica_MPE prestacionEconomica = prcPrestacionEconomica.Seleccionar(codPrestacionEconomica);
                    if (prestacionEconomica.CODTIPOTRAMITE == 2) // Fallo Judicial
                        Response.Redirect("PE/LiquidarFallo/Editar?IdMenu=PEDCGL&codPrestacionEconomica=" + codPrestacionEconomica);
                    else
                        Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/LiquidacionFactorUC&Modo=" + modo + "&CodPrestacionEconomica=" + codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text= ex.Message;
            }
        }

        protected void lnkRespuesta_Click(object sender, EventArgs e)
        {
            try
            {
                using (RespuestaPrestacionPrc prcRespuestaPrestacionPrc = new RespuestaPrestacionPrc(motor))
                {
                    prcRespuestaPrestacionPrc.Seleccionar(codPrestacionEconomica);
                    string modo = prcRespuestaPrestacionPrc.Existe ? "U" : "I";
                    // HGA=N is appended after formatting, so it is always the last query
                    // parameter.
                    Response.Redirect(string.Format("Default.aspx?IdMenu=PEDCGL&IdControl=PE/RespuestaPrestacionUC&Modo={0}&CodPrestacionEconomica={1}",
                        modo, codPrestacionEconomica)+"&HGA=N");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void lnkInsertarDescuentos_Click(object sender, EventArgs e)
        {
            // These simple links redirect without a try block and pass only the benefit code.
            Response.Redirect("PE/DescuentosPrestacion/Descuentos?IdMenu=PEDCGL&codPrestacionEconomica=" + codPrestacionEconomica.ToString());
        }
       
        protected void lnkConsultarCesantias_Click(object sender, EventArgs e)
        {
            Response.Redirect("PE/HistoriaSalarial/ConsultarCesantias?IdMenu=PEDCGL&codPrestacionEconomica=" + codPrestacionEconomica.ToString());
        }

        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        protected void lnkValidacionDocumentacion_Click(object sender, EventArgs e)
        {
            Response.Redirect("FM/ValidacionDocumental/SolicitudCesantias?codPrestacionEconomica=" + codPrestacionEconomica.ToString());
        }

        protected void lnkHistoriaSalarial_Click(object sender, EventArgs e)
        {
            Response.Redirect("PE/HistoriaSalarial/Consultar?IdMenu=PEDCGL&codPrestacionEconomica=" + codPrestacionEconomica.ToString());
        }
        #region usuario_asignado

        /// <summary>
        /// The name is cleared first, so an empty code, or one whose validation throws, leaves no
        /// stale name behind.
        /// </summary>
        protected void txtCodUsuarioAsignado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtUsuarioAsignado.Text = string.Empty;
                if (!string.IsNullOrEmpty(this.txtCodUsuarioAsignado.Text))
                    this.txtUsuarioAsignado.Text = prcClasesGenerales.ValidarUsuarioTh(this.txtCodUsuarioAsignado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnGuardarUsuarioAsignado_Click(object sender, EventArgs e)
        {
            try
            {
                // ValidarFormulario discards the name it gets back, so only an exception from it
                // stops GuardarUsuarioAsignado from running.
                ValidarFormulario();
                GuardarUsuarioAsignado();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void ValidarFormulario()
        {
            prcClasesGenerales.ValidarUsuarioTh(this.txtCodUsuarioAsignado.Text);
        }

        /// <summary>
        /// Saves the assignee typed in the code box against this benefit code, then hands off to
        /// RedireccionDesdeCRUD. Both catch branches do the same thing: they log through
        /// UtilHGPrc.EventoCatch with the module and control names and show the text it returns.
        /// </summary>
        private void GuardarUsuarioAsignado()
        {
            try
            {
                using (SolicitarPrestacionPrc prcSolicitarPrestacionPrc = new SolicitarPrestacionPrc(motor))
                {
                    prcSolicitarPrestacionPrc.ActualizarUsuarioAsignado(this.codPrestacionEconomica.ToString(), this.txtCodUsuarioAsignado.Text);
                    RedireccionDesdeCRUD(null, null, "S", "U", null);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "PE", "GestionarPrestacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "PE", "GestionarPrestacionUC");
            }
        }

        #endregion usuario_asignado
    }
}
