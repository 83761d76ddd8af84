/*
 * Lets a user manage the point value. On every load it shows the last configured date and value as
 * read-only, and enables the new date and value fields only for option "C" with the revert box
 * unchecked. The Motor built at Init from the session certificate feeds every database and process
 * object here. On accept, option "A" either starts a background apply job or only records a
 * process, depending on a configuration flag. Otherwise it reverts to the last stored value or
 * validates and applies a new date and value. The long-running work runs on a new thread, and the
 * user is redirected to the process-status page.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

#endregion

namespace EvbeLio.PP.Web
{
    public class AdministracionPuntosUC : IUserControl
    {
        /// <summary>
        /// Created in the Init handler from Session["Certificado"], so it exists before Page_Load
        /// and the click handlers use it.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Receives the code returned by the Iniciar... calls just before each background thread
        /// starts.
        /// </summary>
        private long lCodProcesoEstado;

        protected RadioButtonList rblPuntos;
        protected CheckBox chkValidar;
        protected Label lblUltimaFecha;
        protected TextBox txtUltimaFecha;
        protected Label lblUltimoValor;
        protected TextBox txtUltimoValor;
        protected Label lblNuevaFecha;
        protected TextBox txtNuevaFecha;
        protected Label lblNuevovalor;
        protected TextBox txtNuevoValor;
        protected Button btnAceptar;
        protected Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Validar AntiForgery en postback
            try
            {
                // Only postbacks carry a token to check. On failure the message is set, but the
                // exception is rethrown, so the request still fails.
                if (IsPostBack)
                    AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Inicializacion de variables Fecha/Valor
            var FechaPunto = DateTime.Now;
            // Both are passed by ref below. If ObtenerUltimosValores leaves them untouched, the
            // boxes show today's date and 0.
            var ValorPunto = (decimal)0;

            //Inhabilitando txt de la ultima configuracion de punto
            txtUltimaFecha.Enabled = false;
            txtUltimoValor.Enabled = false;

            // "Habilitacion de TXT para poder ingresar la nueva fecha y valor del Punto
            if (rblPuntos.SelectedValue == "C" && !chkValidar.Checked)
            {
                txtNuevaFecha.Enabled = true;
                txtNuevoValor.Enabled = true;
                lblNuevaFecha.CssClass = "FormaEtiqueta";
                lblNuevovalor.CssClass = "FormaEtiqueta";
            }
            else
            {
                txtNuevaFecha.Enabled = false;
                txtNuevoValor.Enabled = false;
                lblNuevaFecha.CssClass = "FormaEtiquetaOpcional";
                lblNuevovalor.CssClass = "FormaEtiquetaOpcional";
            }


            using (var oAdministracionPuntosBD = new AdministracionPuntosBD(Motor))
            {
                // Runs on postbacks too, before the click handler. The revert path in
                // btnAceptar_Click therefore parses these freshly loaded database values, not what
                // the browser sent.
                oAdministracionPuntosBD.ObtenerUltimosValores(ref FechaPunto, ref ValorPunto);
                txtUltimaFecha.Text = FechaPunto.ToShortDateString();
                txtUltimoValor.Text = ValorPunto.ToString();
            }
        }

        /// <summary>
        /// Must run before Load, because Page_Load already uses Motor.
        /// </summary>
        private void AdministracionPuntosUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #region "Web Form Designer generated code"

        /// <summary>
        /// InitializeComponent attaches the Init handler before base.OnInit raises the Init event.
        /// Reversing the two calls would skip creating Motor.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Load += Page_Load;
            Init += AdministracionPuntosUC_Init;
        }

        #endregion


        /// <summary>
        /// Picks one of three paths from the radio list and chkValidar. Validation and processing
        /// errors on the "C" paths end up in lblMensajes instead of redirecting.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            // Informar Historico Activado/Desactivado
            var bHistoricoInactivo = Motor.LeerConfiguracion(1153, "N") != "S";
            lblMensajes.Text = "";

            // Opc=0 Se REVIERTE la Ultima Configuracion y Aplicar Valor ACTUAL a TODA LA HISTORIA
            if (rblPuntos.SelectedItem.Value == "A")
            {
                if (bHistoricoInactivo)
                {
                    //InitThreads
                    var oAdministracionPuntosPrc = new AdministracionPuntosPrc(Motor);
                    // The thread runs AplicarNuevosPuntos on the same instance that
                    // IniciarAplicarPuntos was just called on, so that call has to come first.
                    lCodProcesoEstado = oAdministracionPuntosPrc.IniciarAplicarPuntos();
                    var oThread = new Thread(new ThreadStart(oAdministracionPuntosPrc.AplicarNuevosPuntos));
                    oThread.Start();
                   

                    // The redirect does not wait for the thread; progress is followed on the
                    // process-status page.
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC",
                        "Se ha iniciado el proceso de Aplicar Nuevos Puntos.");
                }
                else
                {
                    // With history active, nothing is applied here. A process record is inserted
                    // through ProcesoEstadoBD and its code is shown in the redirect message.
                    var sDescripcion =
                        string.Format("Aplicacion Puntos Empleado");
                    long lCodProceso = 0;
                    using (var oProceso = new ProcesoEstadoBD(Motor))
                    {
                        lCodProceso = oProceso.Insertar(sDescripcion, "Aplicar Puntos");
                    }

                    RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC",
                        "Se inició el proceso " + lCodProceso + " para Aplicar Nuevos Puntos.");
                }
            }
            else
            {
                // Optener NuevoValor y NuevaFecha * Usar Fecha Actual * Valores Cargados *
                try
                {
                    //Opc=2 Se regresa al valor Anterior y todo lo creado como historico de ese valor se borra
                    if (chkValidar.Checked)
                    {
                        // The revert takes the last date and value from the read-only boxes filled
                        // by Page_Load, and passes true as the third argument.
                        var oAdministracionPuntosPrc = new AdministracionPuntosPrc(Motor);
                        lCodProcesoEstado = oAdministracionPuntosPrc.IniciarCambiarValorPunto(Fecha.ParseFecha(txtUltimaFecha.Text),
                            decimal.Parse(txtUltimoValor.Text), true);
                        var oThread = new Thread(new ThreadStart(oAdministracionPuntosPrc.CambiarValorPunto));
                        oThread.Start();
                      

                        RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC");
                    }
                    else //Opc=3 Se ingresa un nuevo valor a la cofiguracion del punto
                    {
                        txtNuevoValor.Enabled = true;
                        txtNuevaFecha.Enabled = true;
                        // Each ApplicationException thrown here is caught below and shown in
                        // lblMensajes, so the user stays on the form.
                        if (txtNuevaFecha.Text == "" || !Validar.EsFecha(txtNuevaFecha.Text))
                            throw new ApplicationException("La nueva fecha ingresada NO es valida");

                        if (txtNuevoValor.Text == "" || !Validar.EsNumero(txtNuevoValor.Text))
                            throw new ApplicationException("El nuevo valor ingresado NO es valido");

                        //txmostrara mensaje desde patron=PATRONO VIRGEN  
                        if (txtNuevoValor.Text != "")
                        {
                            using (var unUtilHGPrc = new UtilHGPrc(Motor))
                            {
                                try
                                {
                                    // Any exception from the pattern check is replaced by the
                                    // fixed leading-zero message.
                                    unUtilHGPrc.PatronValidar(
                                        UtilHGPrc.CrearCodClavePatron("PP", "PUN", "NUEVOVALOR", ""),
                                        txtNuevoValor.Text);
                                }
                                catch
                                {
                                    throw new ApplicationException(
                                        "El nuevo valor NO puede Iniciar por caracteres iguales  a cero (0)");
                                }
                            }
                        }

                        txtNuevaFecha.Enabled = true;
                        txtNuevoValor.Enabled = true;
                        var oAdministracionPuntos = new AdministracionPuntosPrc(Motor);
                        // Same call as the revert path, but with the entered date and value and
                        // false as the flag. decimal.Parse uses the current culture's number
                        // format.
                        lCodProcesoEstado = oAdministracionPuntos.IniciarCambiarValorPunto(Fecha.ParseFecha(txtNuevaFecha.Text), decimal.Parse(txtNuevoValor.Text), false);
                        var oThread2 = new Thread(new ThreadStart(oAdministracionPuntos.CambiarValorPunto));
                        oThread2.Start();
                

                        RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC");
                    }
                }
                catch (ApplicationException ex)
                {
                    // Both catch blocks hand the error to UtilHGPrc.EventoCatch with the module
                    // "PP" and this control's name, and show what it returns.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AdministracionPuntosUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AdministracionPuntosUC");
                }
            }
        }

        /// <summary>
        /// chkValidar only matters for option "C". For any other choice it is disabled and cleared,
        /// so a check left from "C" does not carry over.
        /// </summary>
        protected void rblPuntos_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Si se selecciona el Opc=0, Inhabilidar el Opc=2
            if (rblPuntos.SelectedValue == "C")
            {
                chkValidar.Enabled = true;
            }
            else
            {
                chkValidar.Enabled = false;
                chkValidar.Checked = false;
            }
        }

        /// <summary>
        /// This only enables. Disabling after a check is handled by Page_Load on the same postback.
        /// </summary>
        protected void chkValidar_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkValidar.Checked)
            {
                txtNuevaFecha.Enabled = true;
                txtNuevoValor.Enabled = true;
            }
        }

        /// <summary>
        /// The four true flags go to ConfigurarBotones before navigation is switched off.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);

            //Codigo
            NoImplementaNavegacion();
        }

        #region Delegados

        /// <summary>
        /// There is nothing to delete for this control, so the override is empty.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
