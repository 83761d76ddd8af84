/*
 * Shows the history of one economic-benefit request, identified by the CodPrestacionEconomica
 * request parameter, to the employee who owns it. OnInit builds the Motor from the session
 * certificate and reads the request id and the current user before Page_Load, which calls Cargar
 * on the first request only. Cargar loads the request through SolicitarPrestacionPrc, fills three
 * description boxes via ClasesGeneralesPrc and binds the evolution rows to gvEvolucion. Errors go
 * to UtilHG.EventoCatch and lblMensajes.
 */
#region Using
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
#endregion
namespace EvbeLio.EL
{
    public class EvolucionPrestacionELUC : System.Web.UI.UserControl
    {
        #region Miembros

        private Motor _motor;
        /// <summary>
        /// Stays 0 when the parameter is missing or empty.
        /// </summary>
        private decimal _codPrestacionEconomica;
        private decimal _usuario;
        protected TextBox txtGenericoPrestacion;
        protected TextBox txtPrestacionPrincipal;
        protected TextBox txtClasificacion;
        protected GridView gvEvolucion;
        protected Label lblMensajes;

        #endregion

        #region Eventos de la prestación

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
                Cargar();
        }




        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);

            if (!string.IsNullOrEmpty(this.Page.Request.Params["CodPrestacionEconomica"]))
                _codPrestacionEconomica =
                Convert.ToDecimal(this.Page.Request.Params["CodPrestacionEconomica"]);

            // The certificate's user, converted to decimal so Cargar can compare it with the
            // request's employee code.
            this._usuario = Convert.ToDecimal(_motor.Certificado.Usuario);

            base.OnInit(e);
        }

        #endregion

        #region Métodos

        private void Cargar()
        {
            try
            {
                using (SolicitarPrestacionPrc _prestacion =
                    new SolicitarPrestacionPrc(_motor))
                {
                    _prestacion.SeleccionarSimple(_codPrestacionEconomica);

                    if (!_prestacion.Existe)
                        throw new ApplicationException(string.Format(
                            "No se encuentra una prestación con identificador número {0}", _codPrestacionEconomica));

                    // A request owned by another employee gets the same message as one that does
                    // not exist.
                    if (_prestacion.CodEmpleado != _usuario)
                        throw new ApplicationException(string.Format(
                            "No se encuentra una prestación con identificador número {0}", _codPrestacionEconomica));

                    ClasesGeneralesPrc _clase = new ClasesGeneralesPrc(_motor);

                    txtGenericoPrestacion.Text = _clase.ValidarTipoPrestacion(_prestacion.CodTipoPrestacionPadre.ToString());
                    txtPrestacionPrincipal.Text = _clase.ValidarTipoPrestacion(_prestacion.CodTipoPrestacion.ToString());
                    txtClasificacion.Text = _clase.ValidarClasificacion(_prestacion.CodClasificacion.ToString());

                    gvEvolucion.DataSource = _prestacion.ObtenerEvolucionPrestacion(_codPrestacionEconomica);
                    gvEvolucion.DataBind();
                }
            }
            catch (Exception ex)
            {
                // Passes the error to UtilHG.EventoCatch and shows its message; the text boxes and
                // grid keep whatever was set before the error.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion
    }
}
