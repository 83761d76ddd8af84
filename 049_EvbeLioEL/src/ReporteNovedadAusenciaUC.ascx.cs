/*
 * Prepares a Motor and a ReporteNovedadesPrc from the session certificate when the control
 * initializes. Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.EL.BD;

namespace EvbeLio.EL
{
    public partial class ReporteNovedadAusenciaUC : System.Web.UI.UserControl
    {
        #region Atributos

        ELProceso.ReporteNovedadesPrc objReporteNovedadesPrc;
        Motor motor;        
        string modo;
        decimal codEmpleado;

        #endregion Atributos

        #region Eventos

        /// <summary>
        ///		Evento Page_Load
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">System.EventArgs</param>       
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Inicializa el certificado, session general,general prc
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnInit(EventArgs e)
        {
            // OnInit runs before Load and any postback handler, so the Motor built from
            // Session["Certificado"] and the processor that uses it are ready for them.
            motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            objReporteNovedadesPrc = new ELProceso.ReporteNovedadesPrc(motor);
            base.OnInit(e);
        }

            #endregion Eventos

        }
}
