/*
 * Changes an employee code or a vinculación number. Page_Load builds a SeguridadBD, uses security
 * setting 6 to choose the warning shown beside the verify box, and fills the field choice list.
 * Accept checks the "CambioCodigo" permission and the form fields. It then confirms the old code
 * exists and the new one does not, optionally blocks codes with historical liquidation records,
 * and checks permission on the specific record. Finally it starts the cascade change on a
 * background thread and redirects to that process's status page.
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
    public class CambiarCodigoUC : IUserControl
    {
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected TextBox txtCodAnterior;
        protected CheckBox chkVerificar;
        protected TextBox txtCodNuevo;
        protected DropDownList ddlCampo;

        /// <summary>
        /// Created in the Init handler from Session["Certificado"]; SeguridadBD and every
        /// validation object receive it.
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Created in Page_Load, before MensajeChkVerificar reads from it. btnAceptar_Click uses
        /// the same instance later in the request.
        /// </summary>
        private SeguridadBD oSeguridad;

        // Constante de la configuracion de seguridad para el cambio de codigo
        public const int C_CAMBIO_CODIGO = 6;

        #region Eventos

        private void Page_Load(object sender, EventArgs e)
        {
            // Validar AntiForgery en postback
            try
            {
                if (IsPostBack)
                    AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Must precede MensajeChkVerificar, which dereferences oSeguridad.
            oSeguridad = new SeguridadBD(Motor);

            MensajeChkVerificar();
            // The first item's text comes from Session["EtiquetaEmpleado"].
            CargarTipo();
        }

        #endregion

        #region "Web Form Designer generated code"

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
            btnAceptar.Click += btnAceptar_Click;
            Load += Page_Load;
            Init += CambiarCodigoUC_Init;
        }

        // Motor es igual al obj Sesion existente
        private void CambiarCodigoUC_Init(object sender, EventArgs e)
        {
            // Page_Load needs Motor for SeguridadBD, so this runs at Init.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #endregion

        // Método privado para cargar el tipo de cambio código
        private void CargarTipo()
        {
            // The values "0" and "1" select the employee branch or the vinculación branch in
            // btnAceptar_Click.
            ddlCampo.Items.Add(new System.Web.UI.WebControls.ListItem(
                "Código " + Session["EtiquetaEmpleado"].ToString(), "0"));
            ddlCampo.Items.Add(new System.Web.UI.WebControls.ListItem("Número Vinculación", "1"));
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // Each failing form check overwrites lblMensajes, so only the last failure shows. For
            // example, with both codes non-numeric, only the new-code message appears.
            var sDescripcion = "";
            var sNombreReal = "";
            try
            {
                // The permission is checked before any input is read.
                Motor.Seguridad.Permiso("CambioCodigo", "E");

                // Clase que cambia el código en cascada
                var oActCasCodigo = new ActualizarCascadaPrc(Motor);

                // Inicia variable para mensaje de error
                lblMensajes.Text = "";

                // Validacion del campo verificar
                if (!chkVerificar.Checked) lblMensajes.Text = "Primero debe verificar el proceso";

                // Validacion del código anterior
                if (txtCodAnterior.Text == "" || !Validar.EsNumero(txtCodAnterior.Text))
                    lblMensajes.Text = "El Código Anterior del Empleado no es válido";

                // Validacion del código nuevo
                if (txtCodNuevo.Text == "" || !Validar.EsNumero(txtCodNuevo.Text))
                    lblMensajes.Text = "El nuevo Código del Empleado no es válido";

                // Si no hay ningún mensaje de error
                if (lblMensajes.Text == "")
                {
                    // Cuando se cambia el código del empleado
                    if (ddlCampo.SelectedItem.Value == "0")
                    {
                        // Validacion del codigo del Empleado
                        using (var oValidacion = new ClasesGeneralesBD(Motor))
                        {
                            // ValidaNoExistaEmpleado returns true when the code is absent. So the
                            // old code must exist and the new one must not.
                            if (oValidacion.ValidaNoExistaEmpleado(decimal.Parse(txtCodAnterior.Text)))
                                throw new ApplicationException("El codigo Anterior del Empleado NO existe");

                            if (!oValidacion.ValidaNoExistaEmpleado(decimal.Parse(txtCodNuevo.Text)))
                                throw new ApplicationException("El nuevo codigo del Empleado YA existe");
                        }

                        // Si no desean el Cambio Codigo en Liquidacion
                        if (oSeguridad.LeerConfiguracionSeguridad(C_CAMBIO_CODIGO, "N") == "N")
                            if (oActCasCodigo.ExisteLiqHistorica("E", decimal.Parse(txtCodAnterior.Text)))
                                throw new ApplicationException(
                                    "NO se puede cambiar el codigo del funcionario. Tiene registros historicos en liquidacion");

                        //cargando variables
                        sDescripcion = "CODEMPLEADO";
                        // These two strings, one per choice, go to IniciarCambioCodigo.
                        sNombreReal = "EMPLEADO_TPP";
                    }
                    else
                    {
                        // Validacion del Codigo de Vinculacion
                        using (var oValidacion = new ClasesGeneralesBD(Motor))
                        {
                            // Same existence rule as the employee branch, applied to vinculación
                            // numbers.
                            if (oValidacion.ValidaNoExistaVinculacion(decimal.Parse(txtCodAnterior.Text)))
                                throw new ApplicationException("El codigo anterior de vinculacion NO existe");

                            if (!oValidacion.ValidaNoExistaVinculacion(decimal.Parse(txtCodNuevo.Text)))
                                throw new ApplicationException("El nuevo codigo de vinculacion YA existe");
                        }

                        // Si no desean el Cambio Codigo en Liquidacion
                        if (oSeguridad.LeerConfiguracionSeguridad(C_CAMBIO_CODIGO, "N") == "N")
                            if (oActCasCodigo.ExisteLiqHistorica("V", decimal.Parse(txtCodAnterior.Text)))
                                throw new ApplicationException(
                                    "NO se puede cambiar el codigo del funcionario. Tiene registros historicos en liquidacion");

                        // Cargando variables
                        sDescripcion = "NUMVINCULACION";
                        // These are the strings used for the vinculación choice.
                        sNombreReal = "VINCULACION_TPP";
                    }

                    // Permiso de Seguridad
                    if (ddlCampo.SelectedItem.Value == "0")
                        Motor.Seguridad.PermisoEmpleado(decimal.Parse(txtCodAnterior.Text));
                    else
                        Motor.Seguridad.PermisoVinculacion(decimal.Parse(txtCodAnterior.Text));

                    // Iniciando Proceso
                    var lCodProceso = oActCasCodigo.IniciarCambioCodigo(decimal.Parse(txtCodAnterior.Text),
                        decimal.Parse(txtCodNuevo.Text), sNombreReal, sDescripcion);

                    // The thread runs AplicarCambioCodigo on the same object whose
                    // IniciarCambioCodigo just returned the process code.
                    var oThread = new Thread(oActCasCodigo.AplicarCambioCodigo);
                    oThread.Start();
                   
                    // The redirect carries the process code, so the status page opens on this job.
                    RedireccionDesdeCRUD("Default.aspx?IdControl=HG/ProcesoEstadoUC&CodProceso=" + lCodProceso + "&IDMM=PR",
                        null, "S","E");
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks route the error through EventoCatch and show what it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "CambiarCodigoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "CambiarCodigoUC");
            }
        }

        private void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void chkCambioVinculacion_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void chklCodigo_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Setting 6 is read with default "N". Only the exact value "N" selects the plain
        /// irreversible warning.
        /// </summary>
        public void MensajeChkVerificar()
        {
            // Formula para cambio Codigo sin Hisorico en Liquidacion
            if (oSeguridad.LeerConfiguracionSeguridad(C_CAMBIO_CODIGO, "N") == "N")
            {
                chkVerificar.Text =
                    "Atencion: Este procedimiento es irreversible. Por favor verifique su operacion antes de ejecutar este proceso";
            }
            else
            {
                chkVerificar.Text =
                    "Atencion: El Sistema tiene habilitado el Cambio Código para registros históricos de Liquidación. Este procedimiento es irreversible por favor verifique su operacion antes de ejecutar el proceso";
            }
        }

        // Configuracion de Botones
        public override void Configuracion()
        {
            // No record navigation applies here.
            NoImplementaNavegacion();
        }

        #region Delegados

        // Metodo Heredado de IUserControl
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
