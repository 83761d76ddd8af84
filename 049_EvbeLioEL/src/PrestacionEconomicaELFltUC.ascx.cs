/*
 * Search control that lists benefit requests matching the filters the user enters. OnInit builds a
 * Motor and a ClasesGeneralesPrc from the session certificate before anything else runs, and the
 * first load fills the type, classification and state dropdowns. Choosing a generic type reloads
 * the dependent principal dropdown from that code. The search button validates the two date boxes
 * and binds the grid through SolicitarPrestacionPrc.CargarFiltroEL, and paging reruns the same
 * query with the new page index. A row command stores a Navegar entry in the session and redirects
 * to the detail control for that row's code.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Web;
using EvbeLio.PE.Modelo;

using UtilUC = EvbeLio.PE.Web.UtilUC;
namespace EvbeLio.EL
{
    public partial class PrestacionEconomicaELFltUC : System.Web.UI.UserControl
    {
        #region Variables privadas
        /// <summary>
        /// Built in OnInit from the session certificate and shared by every loader and handler
        /// below.
        /// </summary>
        private Motor _motor;
        private ClasesGeneralesPrc _clasesGeneralesPrc;
        /// <summary>
        /// Holds the certificate's Usuario as a decimal. It is the first argument of
        /// CargarFiltroEL, so every search runs with the signed-in user's key.
        /// </summary>
        private decimal _usuario;
        #endregion

        #region Eventos override
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request so that a message from an earlier postback is not shown
            // again.
            lblMensajes.Text = string.Empty;

            if (!Page.IsPostBack)
                CargueInicial();
        }

        /// <summary>
        /// OnInit runs before Page_Load and the event handlers, so _motor, _clasesGeneralesPrc and
        /// _usuario exist when they are used. Session["Certificado"] is expected to hold a
        /// Certificado.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(_motor);
            _usuario = Convert.ToDecimal(_motor.Certificado.Usuario);
            base.OnInit(e);
        }
        #endregion

        #region Metodos
        /// <summary>
        ///     Carga inicial de los controles
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                LsSel ls;
                // Passes -1 for the top-level type list. The change handler instead passes the
                // chosen generic code to fill ddlPrestacionPrincipal.
                ls = _clasesGeneralesPrc.CargarListaTipoPrestacion(-1, true, false, false);
                UtilUC.CargarLista(ddlGenericoPrestacion, ls);

                ls = _clasesGeneralesPrc.CargarListaClasificacion(true, false, false);
                UtilUC.CargarLista(ddlClasificacion, ls);

                ls = _clasesGeneralesPrc.CargarListaEstadoPrestacion(true, false, false);
                UtilUC.CargarLista(ddlEstadoPrestacion, ls);
            }
            catch (Exception error)
            {
                UtilHG.EventoCatch(error);
                this.lblMensajes.Text = error.Message;
            }

        }

        /// <summary>
        ///     Carga el grid dependiendo de los filtros
        /// </summary>
        /// <param name="page"> Pagina </param>
        private void CargarFiltro(int page = 0)
        {
            try
            {
                using (SolicitarPrestacionPrc consP = new SolicitarPrestacionPrc(_motor))
                {
                    DataView dv = consP.CargarFiltroEL(_usuario, this.txtFechaSolicitud.Text.Trim(), this.txtNumeroSolicitud.Text.Trim(), this.txtFechaRadicacionNURF.Text.Trim(), this.txtNumeroRadicacionNURF.Text.Trim(), this.ddlGenericoPrestacion.SelectedValue, this.ddlPrestacionPrincipal.SelectedValue, this.ddlClasificacion.SelectedValue, this.ddlEstadoPrestacion.SelectedValue);
                    // The page index is set before DataBind. The default of 0 makes a new search
                    // start on the first page.
                    this.dgSolicitarPrestacion.CurrentPageIndex = page;
                    this.dgSolicitarPrestacion.DataSource = dv;
                    this.dgSolicitarPrestacion.DataBind();
                }
            }
            catch (Exception error)
            {
                UtilHG.EventoCatch(error);
                this.lblMensajes.Text = error.Message;
            }
        }

        /// <summary>
        ///     Verifica si los campos tienen valores validos
        /// </summary>
        private void ValidarFormulario()
        {
            // Blank dates are allowed and skipped. A non-blank date that fails EsFecha throws
            // ApplicationException, which btnBuscar_Click catches and shows in lblMensajes.
            if (!string.IsNullOrEmpty(txtFechaSolicitud.Text.Trim()) &&
            !EVROLIN.HG.Comun.Validar.EsFecha(txtFechaSolicitud.Text.Trim()))
                throw new ApplicationException("La fecha de solicitud no es válida");

            if (!string.IsNullOrEmpty(txtFechaRadicacionNURF.Text.Trim()) &&
            !EVROLIN.HG.Comun.Validar.EsFecha(txtFechaRadicacionNURF.Text.Trim()))
                throw new ApplicationException("La fecha de radicación NURF no es válida");
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Carga la prestaciones hijas
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void ddlGenericoPrestacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Only a numeric selection reloads the dependent list. A non-numeric value, such
                // as an empty string, leaves ddlPrestacionPrincipal as it was.
                if (EVROLIN.HG.Comun.Validar.EsNumero(this.ddlGenericoPrestacion.SelectedValue))
                {
                    LsSel ls = _clasesGeneralesPrc.CargarListaTipoPrestacion(Convert.ToDecimal(this.ddlGenericoPrestacion.SelectedValue), true, false, false);
                    UtilUC.CargarLista(ddlPrestacionPrincipal, ls);
                }
            }
            catch (Exception error)
            {
                UtilHG.EventoCatch(error);
                this.lblMensajes.Text = error.Message;
            }
        }

        /// <summary>
        /// Evento que realiza la busqueda filtrada en la BD
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation runs first so that an invalid date stops the search before the
                // database is queried.
                ValidarFormulario();
                CargarFiltro();
            }
            catch (Exception error)
            {
                UtilHG.EventoCatch(error);
                this.lblMensajes.Text = error.Message;
            }
        }

        /// <summary>
        /// Evento para navegar a otra pagina
        /// </summary>
        /// <param name="source">Object</param>
        /// <param name="e">DataGridCommandEventArgs</param>
        protected void dgSolicitarPrestacion_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                // Column 1 of the clicked row holds the code. Session["Navegar"] is set to the
                // same target URL before the redirect.
                decimal Cod = System.Convert.ToDecimal(e.Item.Cells[1].Text);
                Session["Navegar"] = new Navegar(enumModoNavegar.ENVIAR, "Default.aspx?IdControl=EvolucionPrestacionELUC&CodPrestacionEconomica=" + Cod);
                Response.Redirect("Default.aspx?IdControl=EvolucionPrestacionELUC&CodPrestacionEconomica=" + Cod);
            }
            catch (Exception error)
            {
                UtilHG.EventoCatch(error);
                this.lblMensajes.Text = error.Message;
            }
        }

        /// <summary>
        /// EVento para recargar el evento cuando cambia el indice
        /// </summary>
        /// <param name="source">object</param>
        /// <param name="e">DataGridPageChangedEventArgs</param>
        protected void dgSolicitarPrestacion_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Reruns the query with the current filter controls and the new page index. The dates
            // are not validated again on this path.
            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }
        #endregion
    }
}
