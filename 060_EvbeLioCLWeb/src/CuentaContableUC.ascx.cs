/*
 * Edits a single record through CuentasBD using three text boxes: CODCUENTA, CUENTACONTABLE and
 * OPCIONES. On a first load in mode U, the form reads the record by the code in the request and
 * fills the boxes. When Aceptar is clicked, it validates the boxes and then inserts or updates
 * depending on the Modo parameter. Page_Init must run first, because every data call uses the
 * Motor it builds from the Certificado stored in session. The record code is kept in a hidden
 * field across postbacks so that Eliminar can delete it. Errors appear in lblMensajes rather than
 * propagating, except when the anti-forgery check fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Web
{
    public class CuentaContableUC : IUserControl
    {
        /// <summary>
        /// Built in Page_Init from the session certificate and passed to every CuentasBD instance
        /// and to the error logger.
        /// </summary>
        private Motor Motor;
        private string sModo;
        /// <summary>
        /// Set only on a first load in mode U, so it holds no value during postbacks.
        /// </summary>
        private string sCodCuenta;

        /// <summary>
        /// Holds the record code across postbacks so that Eliminar still knows which record to
        /// delete.
        /// </summary>
        protected HiddenField hdCodCuenta;
        protected TextBox txtCodCuenta;
        protected TextBox txtCuentaContable;
        protected TextBox txtOpciones;

        protected Button btnAceptar;
        protected Label lblMensajes;


        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Si es un PostBack, validar el token anti-falsificación
                if (IsPostBack)
                {
                    // On a postback this check runs before anything else; if it fails, the message
                    // is set and the exception is rethrown, ending Page_Load.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // If Modo is absent from the request, the indexer returns null and ToString throws.
            sModo = Page.Request["Modo"].ToString();

            if (!Page.IsPostBack)
            {
                // Only edit mode preloads the record; insert mode starts with empty boxes and an
                // editable code.
                if (sModo == "U")
                {
                    sCodCuenta = Page.Request["CodCuenta"].ToString();
                    hdCodCuenta.Value = Page.Request["CodCuenta"];

                    CargarDatos(sCodCuenta);
                }
            }
        }
        private void Page_Init(object sender, EventArgs e) { Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]); }

        private void CargarDatos(string CodCuenta)
        {
            try
            {
                using (CuentasBD myCuentasBD = new CuentasBD(Motor))
                {
                    // The code identifies the record, so it is locked once an existing record is
                    // loaded.
                    txtCodCuenta.Enabled = false;

                    myCuentasBD.Seleccionar(sCodCuenta);

                    DataTable dt = myCuentasBD.Datos;

                    // Only the first row is read; if the selection returns no rows, this indexing
                    // throws and the general catch shows the message.
                    txtCodCuenta.Text = dt.Rows[0]["CODCUENTA"].ToString();
                    txtCuentaContable.Text = dt.Rows[0]["CUENTACONTABLE"].ToString();
                    txtOpciones.Text = dt.Rows[0]["OPCIONES"].ToString();
                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaContableUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaContableUC");
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // ValidarFormulario throws ApplicationException, so nothing is written when a box
                // fails its check.
                ValidarFormulario();

                using (CuentasBD myCuentasBD = new CuentasBD(Motor))
                {
                    if (sModo == "I")
                    {
                        // INSERTAR
                        myCuentasBD.Insertar(
                            txtCodCuenta.Text,
                            txtCuentaContable.Text,
                            txtOpciones.Text);

                        RedireccionDesdeCRUD();
                    }
                    else if (sModo == "U")
                    {
                        // ACTUALIZAR
                        myCuentasBD.Actualizar(
                            txtCodCuenta.Text,
                            txtCuentaContable.Text,
                            txtOpciones.Text);

                        RedireccionDesdeCRUD();
                    }
                }
            }
            catch (ApplicationException exAPP)
            {
                // Rolls back only if a transaction is still open on Motor after the failed write.
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();

                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaContableUC");
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();

                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaContableUC");
            }
        }

        public void ValidarFormulario()
        {
            // The code must be one or more word characters, dots or hyphens: A.10-2_x passes,
            // while an empty code or one containing a space or slash fails.
            System.Text.RegularExpressions.Regex CodCuenta = new System.Text.RegularExpressions.Regex("^[\\w.-]+$");

            if (!CodCuenta.IsMatch(txtCodCuenta.Text))  throw new ApplicationException("Se Requiere el Codigo de la Cuenta Contable sea correcto");
            if (txtCuentaContable.Text == "")           throw new ApplicationException("Se Requiere la Descripcion de la Cuenta Contable");
            // Opciones is optional; it is checked with Validar.EsNumero only when it is not empty.
            if (txtOpciones.Text != "" && !Validar.EsNumero(txtOpciones.Text))  throw new ApplicationException("Se Requiere que las Opciones sea formato numerico");
        }

        public override void Configuracion()
        {
            // Turns on the delete and save actions that the base control offers for this form.
            ConfigurarBotones(bImplementaEliminar: true, bImplementaGuardar: true);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            // The code comes from the hidden field, which is filled on the first edit load.
            string CodCuenta = hdCodCuenta.Value;
            try
            {
                using (CuentasBD myCuentasBD = new CuentasBD(Motor))
                {
                    myCuentasBD.Borrar(CodCuenta);
                }
                RedireccionDesdeCRUD();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);

                // ORA-02292 is the Oracle error raised when child rows still reference the row, so
                // it gets a readable message; any other error shows its raw text.
                if (ex.Message != null && ex.Message.StartsWith("ORA-02292"))
                {
                    lblMensajes.Text = "La Cuenta Contable no se puede Eliminar, tiene registros asociados";
                }
                else
                {
                    lblMensajes.Text = ex.Message;
                }
            }
        }
    }
}
