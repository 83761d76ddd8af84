/*
 * Lists enfasis records in a shared filter grid and deletes them from it. OnInit turns the session
 * certificate into a Motor, and every EnfasisPrc built later receives it, so OnInit must run
 * before any search or delete. A search validates the code box and then asks EnfasisPrc for a
 * database command, which FiltroEstandarUC1 runs and shows. A delete removes the record whose key
 * arrives in the reserved parameters and then repeats the same search, so the grid is rebuilt from
 * the database. Errors while searching and deleting become text in lblMensajes instead of leaving
 * the control.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;

namespace EvbeLio.EO.Web
{
    ///<summary>Presentación de filtro de enfasis.</summary>
    public class EnfasisFltUC : IUserControlFiltro
    {
        #region Variables...
        /// <summary>
        /// Built once per request in OnInit from the session certificate, then handed to each
        /// EnfasisPrc and to the error helper.
        /// </summary>
        private Motor Motor;
        #endregion

        #region Controles...
        protected FiltroEstandarUC FiltroEstandarUC1;
        protected System.Web.UI.WebControls.TextBox txtCodEnfasis;
        protected System.Web.UI.WebControls.TextBox txtEnfasis;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        #endregion

        #region Eventos...

        ///<summary>Evento Cargar de la página.</summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Clears the previous message on every request; a handler that fails later in the same
            // request writes its own message after this.
            lblMensajes.Text = String.Empty;

            // Registered on every request, postbacks included, so the delete confirmation is
            // present whenever the grid is rendered; the key keeps it to one copy per page.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
        }
        
        ///<summary>Realiza la instancia entre los controles y las variables.</summary>
        ///<param name="e">Argumentos del evento.</param>
       protected override void OnInit(EventArgs e)
        {
            // Created before base.OnInit so the Motor exists for the Init phase and every later
            // event; a missing session entry reaches Motor as null.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);

            base.OnInit(e);
        }

        #endregion

        #region Metodos...

        ///<summary>Ejecuta la busqueda de parametros</summary>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // A failed check throws ApplicationException, which skips the search and lands in
                // the first catch.
                ValidarFormulario();
                //Carga el filtro...
                CargarFiltro();
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks report through the same helper with module "EO" and this
                // control's name, and show the text it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisFltUC");
            }
        }

        /// <summary>
        /// Validación de los controles del formulario
        /// </summary>
        private void ValidarFormulario()
        {
            // An empty code passes; otherwise the text must satisfy Validar.EsNumero, or the
            // search stops with a message.
            if (!String.IsNullOrEmpty(txtCodEnfasis.Text) && !Validar.EsNumero(txtCodEnfasis.Text)) throw new ApplicationException("El código de enfasis no es válido");
        }

        ///<summary>Carga el grid de busqueda con los enfasis filtrados.</summary>
        private void CargarFiltro()
        {
            // Catches its own errors, so when btnBuscar_Click or Eliminar calls it, a failure here
            // only changes lblMensajes and never reaches their catch blocks.
            try
            {
                using (EnfasisPrc enfasisPrc = new EnfasisPrc(Motor))
                {
                    enfasisPrc.CargarFiltro(txtCodEnfasis.Text, txtEnfasis.Text.Trim());
                }

                using (EnfasisPrc enfasisPrc = new EnfasisPrc(Motor))
                {
                    // The code is passed untrimmed while the name is trimmed, so spaces around the
                    // name do not reach the filter.
                    IDbCommand dbCommand = enfasisPrc.CargarFiltro(txtCodEnfasis.Text, txtEnfasis.Text.Trim());

                    // FiltroEstandarUC1 runs the command and fills its grid; the column indexes
                    // used next come from the same control.
                    FiltroEstandarUC1.CargarDatosCommand(dbCommand);

                    System.Web.UI.WebControls.GridView grdFiltro = (System.Web.UI.WebControls.GridView)
                    FiltroEstandarUC1.FiltroRegilla;
                    // The consult and delete button columns are made visible again after every
                    // load.
                    grdFiltro.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = true;
                    grdFiltro.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisFltUC");
            }
        }
        #endregion

        #region Eventos IUserControl...

        ///<summary>Establece los botones de consulta, eliminar y limpiar.</summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        ///<summary>Operación que realiza el documento.</summary>
        ///<param name="ParametrosReservados">Parámetros reservados en el sesionparams.</param> 
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        ///<summary>Operación que realiza el documento.</summary>
        ///<param name="ParametrosReservados">Parámetros reservados en el sessionparams.</param> 
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Reads the key under "CODENFASIS"; a missing key throws KeyNotFoundException and
                // non-numeric text makes Convert.ToDecimal throw, and both end in the general
                // catch with nothing deleted.
                decimal codEnfasis = Convert.ToDecimal(ParametrosReservados["CODENFASIS"]);

                using (EnfasisPrc enfasisPrc = new EnfasisPrc(Motor))
                {
                    // The process object is disposed before the reload, which then rebuilds the
                    // grid from the database after the delete.
                    enfasisPrc.Eliminar(codEnfasis);
                }
                //Recarga el filtro...
                CargarFiltro();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EnfasisFltUC");
            }
        }

        ///<summary>Operación de exportación a excel.</summary>
        public override void Exportar()
        {
            // Export is delegated entirely to the shared filter control.
            FiltroEstandarUC1.Exportar();
        }
        #endregion
    }
}
