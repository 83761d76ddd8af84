/*
 * Shows and saves the session user's email, mobile number and libranza enablement flag. On the
 * first request it reads that user's row into the form. On submit it validates the form, writes
 * the values back with a date when enabling, and then redirects to Default.aspx. The Motor built
 * in OnInit from the session certificate is shared by every database, process and configuration
 * call, so OnInit has to run before the load and click handlers. Failures in loading or saving are
 * turned into text shown in lblMensajes instead of propagating.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    public class DatosLibranzaUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created in OnInit from Session["Certificado"], before Page_Load and any postback handler
        /// use it.
        /// </summary>
        private Motor Motor;

        protected TextBox txtEmail;
        protected TextBox txtMovil;
        protected CheckBox chkHabilitado;
        protected CheckBox chkAceptar;
        protected Button btnAceptar;
        protected Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Runs only on the first request, so postbacks keep the values the user edited
                // instead of reloading them from the database. Session["Usuario"] must hold text
                // that decimal.Parse accepts.
                CargarDatos(decimal.Parse(Session["Usuario"].ToString()));
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            this.Load += new System.EventHandler(this.Page_Load);

            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        public void CargarDatos(decimal CodEmpleado)
        {
            try
            {
                using (DatosLibranzaBD o = new DatosLibranzaBD(Motor))
                {
                    o.Seleccionar(CodEmpleado);

                    var dt = (DatosLibranzaDs.DatosLibranzaDataTable)o.dtDatosLibranza;

                    // Fields are filled only when exactly one row comes back; with zero or several
                    // rows the controls keep their markup defaults.
                    if (dt.Rows.Count == 1)
                    {
                        var Fila = dt[0];

                        if (!Fila.IsEmailNull()) txtEmail.Text = Fila.Email;
                        if (!Fila.IsMovilNull()) txtMovil.Text = Fila.Movil;

                        // Only the literal "S" counts as enabled; null or any other value leaves
                        // the box unchecked but editable. When enabled, chkAceptar is pre-checked
                        // as well, so resubmitting unchanged data passes ValidarFormulario.
                        if (!Fila.IsHabilitadoParaLibranzaNull() && Fila.HabilitadoParaLibranza == "S")
                        {
                            chkHabilitado.Checked = true;
                            chkHabilitado.Enabled = true;
                            chkAceptar.Checked = true;
                            chkAceptar.Enabled = true;
                        }
                        else
                        {
                            chkHabilitado.Checked = false;
                            chkHabilitado.Enabled = true;
                        }
                    }

                    // The label comes from configuration entry 1149, with the given text as
                    // fallback, and is set even when no row was found.
                    chkAceptar.Text = Motor.LeerConfiguracion(1149, "Acepto Terminos y Condiciones Para Habilitar Libranzas");
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch branches pass the exception to UtilHGPrc.EventoCatch and display the
                // text it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "DatosLibranzaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "DatosLibranzaUC");
            }
        }

        /// <summary>
        /// Throws an ApplicationException carrying a user-facing message at the first failed rule:
        /// email, then mobile, then acceptance. The callers' catch blocks turn that message into
        /// lblMensajes text.
        /// </summary>
        public void ValidarFormulario()
        {
            lblMensajes.Text = "";            

            if (txtEmail.Text == "" || !Validar.EsEmail(txtEmail.Text)) throw new ApplicationException("El Correo Electronico No es Válido");
            if (txtMovil.Text == "" || !Validar.EsNumero(txtMovil.Text)) throw new ApplicationException("El Telefono Movil No es Válido");

            if (chkHabilitado.Checked)
            {                
                // Acceptance is required only when enabling; saving with the box unchecked needs
                // no acceptance.
                if (!chkAceptar.Checked) throw new ApplicationException("No se ha chequeado la opcion " + Motor.LeerConfiguracion(1149, "Acepto Terminos y Condiciones Para Habilitar Libranzas"));
            }
        }

        protected void chkHabilitado_CheckedChanged(object sender, EventArgs e)
        {
            if (chkHabilitado.Checked)
            {
                chkAceptar.Visible = true;
            }
            else
            {
                chkAceptar.Visible = false;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";

            // The date sent with the update is the current time when enabling and a database null
            // when disabling.
            object ValorFecha = DBNull.Value;
            if (chkHabilitado.Checked)
            {
                ValorFecha = DateTime.Now;
            }
            else
            {
                ValorFecha = DBNull.Value;
            }

            try
            {
                // Validation runs before DatosLibranzaPrc is opened, so an invalid form writes
                // nothing.
                ValidarFormulario();

                using (DatosLibranzaPrc o = new DatosLibranzaPrc(Motor))
                {
                    o.Actualizar(
                        txtEmail.Text,
                        txtMovil.Text,
                        chkHabilitado.Checked ? "S" : "N",
                        ValorFecha,
                        decimal.Parse(Session["Usuario"].ToString())
                    );
                }

                // Reached only when Actualizar returned without throwing.
                Response.Redirect("Default.aspx");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "DatosLibranzaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "DatosLibranzaUC");
            }
        }
    }
}
