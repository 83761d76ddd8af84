/*
 * Edits the hours value stored for one employment (vinculación) in the compensatory-hours record.
 * On the first request with sModo "U", Page_Load keeps NumVinculacion in hdNumVinculacion, fills
 * the form through CargarDatos and locks the key fields. Typing a code raises
 * txtCodVinculacion_TextChanged, which looks up the employee and uses VinculacionActiva to enable
 * or disable btnAceptar. btnAceptar_Click validates and then inserts or updates according to
 * sModo, and Eliminar deletes by hdNumVinculacion. All of them use the Motor that Page_Load
 * builds, so Load must run first in each request.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Web;

namespace EvbeLio.CL.Web
{
    public class CompensatorioEmpleadoHorasUC : IUserControl
    {
        #region CONTROLES
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected TextBox txtEmpleado;
        protected Button btnCodVinculacion;
        protected TextBox txtCodVinculacion;
        protected TextBox txtHorasE;
        protected HiddenField hdNumVinculacion;
        #endregion

        #region VARIABLES PRIVADAS
        /// <summary>
        /// Built anew in Page_Load on every request from the session's "Certificado"; it is null
        /// until then.
        /// </summary>
        Motor Motor;
        #endregion

        #region METODOS INTERNOS USUARIO
        /// <summary>
        /// The hours record supplies the code and hours, and a second lookup turns that code into
        /// the employee text. Unless the filter returns exactly one row, the textboxes keep their
        /// current values; on a first load they are empty, so the name lookup is skipped too.
        /// Page_Load passes the NumVinculacion request value as CodEmpleado.
        /// </summary>
        protected void CargarDatos(decimal CodEmpleado)
        {
            CompensatorioHorasEmpleadoBd CompensatorioHorasEmpleadoBd;
            CompensatorioEmpleadoHoraDs.CompensatorioHorasEmpleado_TCLDataTable LdLista;
            CompensatorioEmpleadoHoraDs.CompensatorioHorasEmpleado_TCLRow LdRegistro;

            CompensatorioHorasEmpleadoBd = new CompensatorioHorasEmpleadoBd(Motor);
            try
            {
                CompensatorioHorasEmpleadoBd.SeleccionarFiltro(CodEmpleado);
                // The rows are read back from GetDataSource after SeleccionarFiltro, so these two
                // calls must stay in this order.
                LdLista = (CompensatorioEmpleadoHoraDs.CompensatorioHorasEmpleado_TCLDataTable)CompensatorioHorasEmpleadoBd.GetDataSource;
                if (LdLista.Rows.Count == 1)
                {
                    LdRegistro = (CompensatorioEmpleadoHoraDs.CompensatorioHorasEmpleado_TCLRow)
                        LdLista.Rows[0];
                    txtCodVinculacion.Text = LdRegistro.NumVinculacion.ToString();
                    txtHorasE.Text = LdRegistro.MaximoHorasXMes.ToString();
                }
            }
            finally
            {
                if (CompensatorioHorasEmpleadoBd != null) CompensatorioHorasEmpleadoBd.Dispose();
            }

            using (NovPeriodicaBD LcNovPeriodicaBD = new NovPeriodicaBD(Motor))
            {
                // Reads the code back from the textbox rather than from the row, so it runs only
                // when a numeric code is there.
                if ((txtCodVinculacion.Text != "" && Validar.EsNumero(txtCodVinculacion.Text)))
                    txtEmpleado.Text = LcNovPeriodicaBD.CargaVinculacion(decimal.Parse(txtCodVinculacion.Text));
            }
        }
        #endregion
        #region EVENTOS LOAD

        /// <summary>
        /// A failed anti-forgery check sets the message and rethrows, so nothing below it runs. Any
        /// other error is written to the debug output and shown in lblMensajes with its full
        /// ToString text.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            try 
            {
                Motor = new Motor((Certificado)Page.Session["Certificado"]);
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                btnCodVinculacion.Attributes.Add("onclick", BuscarCLJs.BuscarVinculacionConPostBackIl("", txtCodVinculacion.ClientID, txtEmpleado.ClientID));

                if (!IsPostBack)
                {
                    // A missing sModo is reported only here, on the first request; any value other
                    // than "U", including "I", leaves the form empty for entry.
                    if (Page.Request.QueryString["sModo"] != null)
                    {
                        if (Page.Request.QueryString["sModo"] == "U")
                        {
                            hdNumVinculacion.Value = Request.Params["NumVinculacion"];
                            CargarDatos(decimal.Parse(Request.Params["NumVinculacion"].ToString()));

                            txtCodVinculacion.Enabled = false;
                            txtEmpleado.Enabled = false;
                            btnCodVinculacion.Enabled = false;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "Error, recibiendo el parametro modo.";
                    }
                }
                else {
                    // In "U" mode the key code box and its search button are disabled again on
                    // each postback, so the key stays fixed while editing.
                    if (Page.Request.QueryString["sModo"] == "U") {
                        txtCodVinculacion.Enabled = false;
                        btnCodVinculacion.Enabled = false;
                    }
                }
            }
            catch (Exception ex) 
            {
                Debug.WriteLine(ex.ToString());
                lblMensajes.Text = "Error Cargando pagina. " + ex.ToString();
            }
        }
        #endregion

        #region OVERRIDES

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador Web Forms.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Metodo requerido para admitir el Diseñador. No se puede modificar
        /// el contenido del metodo con el editor de codigo.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodVinculacion.TextChanged += new EventHandler(this.txtCodVinculacion_TextChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
        }


        #endregion

        /// <summary>
        /// Checks, in order, that the employment code is numeric with an employee name shown, then
        /// that the hours are numeric and above zero, and only then saves according to sModo. For
        /// example "8" passes, while "0" or "-2" gets the above-zero message and nothing is
        /// written. Any exception, from parsing or the data layer, ends with its message in
        /// lblMensajes.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            decimal LdHoras = 0.0M;
            try
            {

                if ((txtCodVinculacion.Text != "" && Validar.EsNumero(txtCodVinculacion.Text) && txtEmpleado.Text != ""))
                {
                    decimal LdNumVin = decimal.Parse(txtCodVinculacion.Text);

                    if ((txtHorasE.Text != "" && Validar.EsNumero(txtHorasE.Text)))
                    {
                        LdHoras = decimal.Parse(txtHorasE.Text);

                        if (LdHoras > 0)
                        {
                            // The "I" and "U" checks are separate ifs; any other sModo value
                            // passes validation but writes nothing.
                            if (Page.Request.QueryString["sModo"].ToString() == "I")
                            {
                                using (CompensatorioHorasEmpleadoBd LcCompHoras = new CompensatorioHorasEmpleadoBd(Motor))
                                {
                                    LcCompHoras.Insertar(LdNumVin, LdHoras);
                                    RedireccionDesdeCRUD();
                                }
                            }
                            if (Page.Request.QueryString["sModo"].ToString() == "U")
                            {
                                using (CompensatorioHorasEmpleadoBd LcCompHoras = new CompensatorioHorasEmpleadoBd(Motor))
                                {
                                    LcCompHoras.Actualizar(LdNumVin, LdHoras);
                                    RedireccionDesdeCRUD();
                                }

                            }
                        }
                        else
                        {
                            lblMensajes.Text = "El número de horas debe ser mayo a cero ('0').";
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "El formato de número de horas no es correcto.";
                    }
                }
                else
                {
                    lblMensajes.Text = "El codigo de la vinculacion no es correcto.";
                }
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message.ToString();
            }
        }



        #region EVENTOS CONTROLES
        /// <summary>
        /// An empty or non-numeric code clears the name and reports an invalid number; a numeric
        /// code with no match reports that the employment does not exist. A match fills the name
        /// and enables btnAceptar, unless VinculacionActiva returns false, which disables it with
        /// "Vinculacion Inactiva". Invalid or unknown codes leave btnAceptar as it was.
        /// </summary>
        private void txtCodVinculacion_TextChanged(object sender, EventArgs e)
        {

            string LsEmpleado = "";
            string LsMensaje = "";

            using (NovPeriodicaBD LcNovPeriodicaBD = new NovPeriodicaBD(Motor))
            {
                if ((txtCodVinculacion.Text != "") && (Validar.EsNumero(txtCodVinculacion.Text)))
                    LsEmpleado = LcNovPeriodicaBD.CargaVinculacion(decimal.Parse(txtCodVinculacion.Text));
                else
                {
                    txtEmpleado.Text = "";
                    LsMensaje = "El Número de la Vinculación no es válido";
                }
            }
            lblMensajes.Text = "";
            if ((txtCodVinculacion.Text != "") && (Validar.EsNumero(txtCodVinculacion.Text) == false))
            {
                LsMensaje = "El Número de la Vinculación no es válido";
                txtEmpleado.Text = "";
            }
            // Reached only with no earlier message, so the code is non-empty and numeric and the
            // lookup above has run.
            if (LsMensaje == "" && txtCodVinculacion.Text != "")
            {
                if (LsEmpleado == "")
                {
                    LsMensaje = "La Vinculación no existe";
                    txtEmpleado.Text = "";
                }
                else
                {
                    txtEmpleado.Text = LsEmpleado;
                    btnAceptar.Enabled = true;
                    if (VinculacionActiva(decimal.Parse(this.txtCodVinculacion.Text)) == false)
                    {
                        btnAceptar.Enabled = false;
                        LsMensaje = "Vinculacion Inactiva";
                    }
                }
            }
            lblMensajes.Text = LsMensaje;
        }

        /// <summary>
        /// The state is compared as text: only exactly "1" counts as active, and any other value,
        /// such as "0", returns false.
        /// </summary>
        private bool VinculacionActiva(decimal NumVinculacion)
        {

            string LsEstadoVin = Motor.LeerEscalar(" Select CodVinculacionEstado From Vinculacion_TPP Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()), 2).ToString();
            if (LsEstadoVin == "1")
                return true;
            else
                return false;
        }


        #endregion

        public override void Configuracion()
        {
        }

        /// <summary>
        /// Deletes by hdNumVinculacion, which Page_Load fills only on the first "U" request. If the
        /// field is empty, decimal.Parse throws and its message is shown in lblMensajes with
        /// nothing deleted.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                string LdNumVin = hdNumVinculacion.Value;

                using (CompensatorioHorasEmpleadoBd CompEmpHoras = new CompensatorioHorasEmpleadoBd(Motor))
                {

                    Debug.WriteLine("Ha borrar el " + LdNumVin);
                    CompEmpHoras.Borrar(decimal.Parse(LdNumVin));
                }
                RedireccionDesdeCRUD(Modo: "D");
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
                lblMensajes.Text = Ex.Message.ToString();
            }

        }
    }
}
