using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.PE.Web
{
    public partial class FactorFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        #region Declaraciones

        /// <summary>
        /// Built in OnInit from the session certificate and shared by every handler of this
        /// control; each process object is created per call on top of it.
        /// </summary>
        private EVROLIN.HG.BD.Motor motor;

        private EvbeLio.PE.Proceso.ClasesGeneralesPrc prcClasesGenerales;

        #endregion

        #region Eventos de formulario

        /// <summary>
        /// Metodo de eventos de la página
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // se limpian los mensajes
            lblMensajes.Text = string.Empty;

            // se registran los metodos JavaScript
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
        }

        #endregion

        #region Eventos y Metodos sobre UC

        /// <summary>
        /// Metodo para iniciar la pagina
        /// </summary>
        /// <param name="e">Argumentos de la pagina</param>
        protected override void OnInit(EventArgs e)
        {
            // conexion bdd
            this.motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            // Both are created before base.OnInit and before Page_Load, so every postback handler
            // finds the connection ready.
            this.prcClasesGenerales = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(this.motor);

            // llamando al metodo de la base
            base.OnInit(e);
        }

        /// <summary>
        /// Evento cuando se hace clic en el botón buscar
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            // Failures are logged and shown in the label instead of propagating, so the page still
            // renders.
            try
            {
                this.CargarFiltro();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Evento cuando se hace clic en el enlace nuevo
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                // redireccionando a la pagina de
                this.Response.Redirect("Default.aspx?IdMenu=PEFA&IdControl=PE/FactorUC&Modo=I");
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }    

        /// <summary>
        /// Evento cuando se le hace clic en el boton de eliminar
        /// </summary>
        /// <param name="source">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void dgFactor_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Cells[2] holds the factor code; moving or adding grid columns ahead of it changes
            // the value deleted. The grid is re-queried only when the delete succeeds; any error,
            // linked records included, shows the exception message.
            try
            {
                // recuperando
                string codFactor = e.Item.Cells[2].Text;

                // creando el proceso
                using (EvbeLio.PE.Proceso.FactorPrc prcFactor = new EvbeLio.PE.Proceso.FactorPrc(this.motor))
                {
                    prcFactor.Eliminar(codFactor);
                }

                // cargando el filtro
                this.CargarFiltro();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Evento cuando se le hace clic en el boton de editar
        /// </summary>
        /// <param name="source">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void dgFactor_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Edit mode is Modo=U plus the code from cell 2, the same column the delete reads.
            try
            {
                // recuperando
                string codFactor = e.Item.Cells[2].Text;

                // direccionando a la pagina del editar
                this.Response.Redirect("Default.aspx?IdMenu=PEFA&IdControl=PE/FactorUC&Modo=U&CodFactor=" + codFactor);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Evento cuando se cambia de pagina
        /// </summary>
        /// <param name="source">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void dgFactor_PageIndexChanged(Object source, DataGridPageChangedEventArgs e)
        {
            // Paging re-runs the current filter from the text boxes.
            if (this.Page.IsPostBack)
                this.CargarFiltro(e.NewPageIndex);
        }

        /// <summary>
        /// Metodo cuando se crea el grid por cada registro
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void dgFactor_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // recuperandoo el null del dataset
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // recupernado el control del grid
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                // Only data rows carry cmdEliminar; header, footer and pager rows would make
                // FindControl return null and this line throw.
                cmdEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
            }
        }
        
        /// <summary>
        /// Metodo para cargar el filtro
        /// </summary>
        private void CargarFiltro(int page = 0)
        {
            try
            {
                using (EvbeLio.PE.Proceso.FactorPrc prcFactor = new EvbeLio.PE.Proceso.FactorPrc(this.motor))
                {
                    // The code is trimmed and upper-cased, matching the upper-casing FactorUC
                    // applies to a typed code; the description is only trimmed.
                    System.Data.IDbCommand cmd = prcFactor.CargarFiltro(
                        codFactor: this.txtCodFactor.Text.Trim().ToUpperInvariant(),
                        factor: this.txtFactor.Text.Trim()
                        );

                    // cargando el command al grid
                    this.FiltroEstandarUC1.CargarDatosCommand(cmd);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Configuración del filtro
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// Eliminar desde el 2do filtro
        /// </summary>
        /// <param name="ParametrosReservados">Parametros enviados por el primer filtro</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Called by the standard filter with the row keys under upper-case names; a missing
            // CODFACTOR key throws KeyNotFoundException and ends in the generic catch.
            try
            {
                // recuperando los parametros enviados por el 1er filtro
                string codFactor = ParametrosReservados["CODFACTOR"];

                // creando el proceso
                using (EvbeLio.PE.Proceso.FactorPrc prcFactor = new EvbeLio.PE.Proceso.FactorPrc(this.motor))
                {
                    prcFactor.Eliminar(codFactor);
                }
            }
            catch (ApplicationException)
            {
                // An ApplicationException from Eliminar is read as linked records, and
                // ValidarEliminar = false marks the delete as not done for the filter. This catch
                // must stay above the Exception catch, which would otherwise make it unreachable.
                this.FiltroEstandarUC1.ValidarEliminar = false;
                this.lblMensajes.Text = "El factor no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                // Other errors go through UtilHGPrc.EventoCatch, and the text it returns is shown.
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.motor, ex, "PE", "FactorFltUC");
            }
        }

        /// <summary>
        /// Metodo cuando se va a imprimir el contenido del filtro
        /// </summary>
        public override void Exportar()
        {
            this.FiltroEstandarUC1.Exportar();
        }

        #endregion
    }
}
