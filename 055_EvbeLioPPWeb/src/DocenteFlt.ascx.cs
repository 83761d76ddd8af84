/*
 * Acts as a search filter control. It fills the regime dropdowns, looks up an employee's name and
 * linkage list from a typed code, and hands a query command built from the selections to the
 * embedded standard filter control, which shows and exports the results. OnInit runs before
 * Page_Load and sets the shared _motor and _filtroEstandarUC that every later handler uses.
 * Deleting a row removes it by its linkage number and then reruns the same search.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.Web
{
    using HG = EVROLIN.HG;

    public class DocenteFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Created once per request in OnInit from the session certificate, and passed to every
        /// processing class this control opens.
        /// </summary>
        Motor _motor;
        /// <summary>
        /// Stays null when the IdMenu request parameter is missing or empty.
        /// </summary>
        string _idMenu;
        FiltroEstandarUC _filtroEstandarUC;

        protected TextBox txtEmpleado;
        protected TextBox txtCodEmpleado;
        protected Button btnEmpleado;
        protected DropDownList ddlVinculacion;
        protected DropDownList ddlRegimenPension;
        protected DropDownList ddlRegimenCesantia;
        protected DropDownList ddlRegimenCesantiasFM;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected UserControl FiltroEstandarUC1;

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            // Registered on every request, postbacks included.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            if (!Page.IsPostBack)
            {
                // Only on first load: the search button's client click gets a script that receives
                // the client IDs of the code and name boxes.
                btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));

                CargueInicial();
            }

        }



        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((HG.BD.Certificado)Page.Session["Certificado"]);


            // The direct cast throws if the control found is of another type.
            _filtroEstandarUC = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");

            if (!string.IsNullOrEmpty(Page.Request.Params["IdMenu"]))
                _idMenu = Page.Request.Params["IdMenu"];
            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                // A single processing object fills all three regime lists and is disposed when the
                // block ends.
                using (ClasesGeneralesPrc clases = new ClasesGeneralesPrc(_motor))
                {
                    LsSel lSelect = clases.CargarListaRegimenPension(false, true, false);
                    UtilUC.CargarLista(ddlRegimenPension, lSelect);
                    lSelect = clases.CargarListaRegimenCesantia(false, true, false);
                    UtilUC.CargarLista(ddlRegimenCesantia, lSelect);
                    lSelect = clases.CargarListaRegimenCesantiasFMG(false, true, false);
                    UtilUC.CargarLista(ddlRegimenCesantiasFM, lSelect); 

                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }

        /// <summary>
        /// Outcomes: a blank code leaves the name and message empty; a code such as "abc" shows the
        /// invalid-code message; a numeric code with no match shows the not-found message;
        /// otherwise the name box is filled.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {

                string empleado = "";
                string mensaje = "";
                txtEmpleado.Text = "";

                using (ClasesGeneralesPrc clases = new ClasesGeneralesPrc(_motor))
                {
                    if (!string.IsNullOrWhiteSpace(txtCodEmpleado.Text))
                    {

                        if (Validar.EsNumero(txtCodEmpleado.Text))
                        {
                            empleado = clases.ObtenerEmpleado(Convert.ToDecimal(txtCodEmpleado.Text));

                            if (string.IsNullOrWhiteSpace(empleado))
                                mensaje = "El Empleado no existe";
                            else
                                txtEmpleado.Text = empleado;
                        }
                        else
                            mensaje = "El Código del Empleado no es válido";
                    }

                }
                lblMensajes.Text = mensaje;
                // Runs after any of these outcomes, so the linkage list always follows the current
                // code.
                CargarVinculaciones();
            }

            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        void CargarVinculaciones()
        {
            // Cleared first, so a blank or non-numeric code leaves the linkage list empty.
            ddlVinculacion.Items.Clear();

            if (Validar.EsNumero(txtCodEmpleado.Text))
            {
                using (ClasesGeneralesPrc clases = new ClasesGeneralesPrc(_motor))
                {
                    LsSel lSelect = clases.CargarListaVinculacion(Convert.ToDecimal(txtCodEmpleado.Text), false, false, false);
                    UtilUC.CargarLista(ddlVinculacion, lSelect);
                }
            }
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // A thrown ApplicationException skips the search, and the catch below shows its
                // message.
                ValidarFormulario();
                CargarFiltro(0);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        void ValidarFormulario()
        {
            // An empty code passes, so the search can run with no employee.
            if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
            {
                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    throw new ApplicationException("El empleado no es válido");
            }
        }

        void CargarFiltro(int page = 0)
        {
            try
            {
                using (DocentePrc docPrc = new DocentePrc(_motor))
                {
                    // Passes the selected values and the raw code text, so an empty code or an
                    // empty dropdown selection reaches the command as an empty string.
                    IDbCommand command = docPrc.CargarFiltro
                    (ddlVinculacion.SelectedValue, ddlRegimenPension.SelectedValue,
                        ddlRegimenCesantia.SelectedValue, txtCodEmpleado.Text, 
                        ddlRegimenCesantiasFM.SelectedValue);

                    // The standard filter control runs the command and displays its rows.
                    _filtroEstandarUC.CargarDatosCommand(command);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }



        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            using (DocentePrc docPrc = new DocentePrc(_motor))
            {
                // Has no catch of its own: a missing NUMVINCULACION key or a non-numeric value
                // throws to the caller before anything is deleted.
                decimal numVinculacion = Convert.ToDecimal(ParametrosReservados["NUMVINCULACION"]);
                docPrc.Eliminar(numVinculacion);
            }
            // Reruns the current search so the results reflect the deletion.
            CargarFiltro(0);
        }

        public override void Exportar()
        {
            // Export is handled by the standard filter control that holds the loaded results.
            _filtroEstandarUC.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
