using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.PE.Web
{
    public partial class FormulaPrestacionFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        #region Declaraciones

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
            // BuscarJs.Buscar backs the lookup button below; its handler gets both client IDs so
            // the script can address the code and the description boxes.
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            // creando el metodo para invocar la busquedaa
            this.btnFactor.Attributes.Add("onclick", BuscarPEJs.BuscarFactorIl(this.txtCodFactor.ClientID, this.txtFactor.ClientID));

            // validando si es la primera vez que entra
            if (!this.Page.IsPostBack)
                this.CargueInicial();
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
            // Created before base.OnInit and Page_Load so the list loading and every handler can
            // use them.
            this.prcClasesGenerales = new EvbeLio.PE.Proceso.ClasesGeneralesPrc(this.motor);

            // llamando al metodo de la base
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo para cargar la pagina
        /// </summary>
        private void CargueInicial()
        {
            // Runs only on the first load; on postbacks both lists and their selections come back
            // from view state.
            try
            {
                // carenado el combo de null y no aplica
                EVROLIN.HG.BD.LsSel lsSel = this.prcClasesGenerales.CargarListaTipoPrestacionSolicitud(-1, true, false, false);
                UtilUC.CargarLista(this.ddlPrestacionPrincipal, lsSel);

                lsSel = this.prcClasesGenerales.CargarListaTipoFuncionario(true, false, false);
                UtilUC.CargarLista(this.ddlTipoFuncionario, lsSel);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Evento cuando el codigo del factor es cambiado
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void txtCodFactor_TextChanged(object sender, EventArgs e)
        {
            // The description is cleared first, so an empty code or a failed lookup never leaves
            // the previous factor's text.
            try
            {
                // validamos si no esta vacio
                this.txtFactor.Text = string.Empty;
                if (!String.IsNullOrEmpty(this.txtCodFactor.Text))
                {
                    // Upper-cased before the lookup; ValidarFactor returns the description shown
                    // next to the code. TextChanged is raised before the button click in the same
                    // postback, so a search sees the upper-cased code.
                    this.txtCodFactor.Text = this.txtCodFactor.Text.ToUpperInvariant();
                    this.txtFactor.Text = this.prcClasesGenerales.ValidarFactor(this.txtCodFactor.Text);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Evento cuando se hace clic en el botón buscar
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            // If ValidarFormulario throws, CargarFiltro is not reached and only the message is
            // shown. An empty code skips the factor check.
            try
            {
                // validando el formulario
                this.ValidarFormulario();

                // cargando los datos al grid
                this.CargarFiltro();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Evento cuando hacen clic en nuevo
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                // redireccionando a la pagina de editar
                this.Response.Redirect("Default.aspx?IdMenu=PEPA&IdControl=PE/FormulaPrestacionUC&Modo=I");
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
        protected void dgFormulaPrestacion_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // A formula is keyed by three grid cells: 2 factor code, 3 benefit type, 4 staff type;
            // changing column order changes what delete and edit use. Convert.ToDecimal throws
            // FormatException on non-numeric cell text, such as the &nbsp; a DataGrid renders for
            // an empty cell.
            try
            {
                // recuperando los parametros
                string codFactor = e.Item.Cells[2].Text;
                decimal codTipoPrestacion = Convert.ToDecimal(e.Item.Cells[3].Text);
                decimal codTipoFuncionario = Convert.ToDecimal(e.Item.Cells[4].Text);

                // creando el proceso
                using (EvbeLio.PE.Proceso.FormulaPrestacionPrc prcPrestacionFormula = new EvbeLio.PE.Proceso.FormulaPrestacionPrc(this.motor))
                {
                    // The grid is re-queried only when the delete succeeds.
                    prcPrestacionFormula.Eliminar(codFactor, codTipoPrestacion, codTipoFuncionario);
                }

                // filtrando de nuevo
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
        protected void dgFormulaPrestacion_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Edit passes the same three keys in the query string with Modo=U.
            try
            {
                // recuperando los parametros
                string codFactor = e.Item.Cells[2].Text;
                decimal codTipoPrestacion = Convert.ToDecimal(e.Item.Cells[3].Text);
                decimal codTipoFuncionario = Convert.ToDecimal(e.Item.Cells[4].Text);

                // redireccionando a la pagina de editar
                this.Response.Redirect(string.Format("Default.aspx?IdMenu=PEPA&IdControl=PE/FormulaPrestacionUC&Modo=U&CodFactor={0}&CodTipoPrestacion={1}&CodTipoFuncionario={2}", codFactor, codTipoPrestacion, codTipoFuncionario));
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
        protected void dgFormulaPrestacion_PageIndexChanged(Object source, DataGridPageChangedEventArgs e)
        {
            // Paging re-runs the current filter from the form fields.
            if (this.Page.IsPostBack)
                this.CargarFiltro(e.NewPageIndex);
        }

        /// <summary>
        /// Metodo cuando se crea el grid por cada registro
        /// </summary>
        /// <param name="sender">Objeto que lanza el evento</param>
        /// <param name="e">Argumentos del evento</param>
        protected void dgFormulaPrestacion_ItemDataBound(object sender, DataGridItemEventArgs e)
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
        /// Metodo para validar el formulario
        /// </summary>
        private void ValidarFormulario()
        {
            // validamos si es nullo
            if (!String.IsNullOrEmpty(this.txtCodFactor.Text.Trim()))
                this.prcClasesGenerales.ValidarFactor(this.txtCodFactor.Text.Trim());
        }

        /// <summary>
        /// Metodo para cargar el filtro
        /// </summary>
        private void CargarFiltro(int page = 0)
        {
            try
            {
                // cargando el procesos
                using (Proceso.FormulaPrestacionPrc prcPrestacionFormula = new Proceso.FormulaPrestacionPrc(this.motor))
                {
                    // The code is trimmed but not upper-cased here; the two drop-down values are
                    // passed as their selected strings.
                    System.Data.IDbCommand cmd = prcPrestacionFormula.CargarFiltro(
                        codFactor: this.txtCodFactor.Text.Trim(),
                        codTipoPrestacion: ddlPrestacionPrincipal.SelectedValue,
                        codTipoFuncionario: ddlTipoFuncionario.SelectedValue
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
            // Called by the standard filter with the three keys under upper-case names. A missing
            // key throws KeyNotFoundException, and the type codes must parse as decimal; both
            // failures land in the generic catch.
            try
            {
                // recuperando los parametros enviados por el 1er filtro
                string codFactor = ParametrosReservados["CODFACTOR"];
                string codTipoPrestacion = ParametrosReservados["CODTIPOPRESTACION"];
                string codTipoFuncionario = ParametrosReservados["CODTIPOFUNCIONARIO"];

                // creando el proceso
                using (EvbeLio.PE.Proceso.FormulaPrestacionPrc prcPrestacionFormula = new EvbeLio.PE.Proceso.FormulaPrestacionPrc(this.motor))
                {
                    prcPrestacionFormula.Eliminar(codFactor, Convert.ToDecimal(codTipoPrestacion), Convert.ToDecimal(codTipoFuncionario));
                }
            }
            catch (ApplicationException)
            {
                // ApplicationException is read as linked records, and ValidarEliminar = false
                // marks the delete as not done; this catch must stay above the Exception catch.
                this.FiltroEstandarUC1.ValidarEliminar = false;
                this.lblMensajes.Text = "La fórmula no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                // Other errors are logged through UtilHGPrc.EventoCatch and its returned text is
                // shown.
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.motor, ex, "PE", "FormulaPrestacionFltUC");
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
