using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Web
{
    /// <summary>
    /// Representa un IUserControlFiltro que se encarga de gestionar la interacción entre el usuario, el modelo y el proceso para la consulta de novedades.
    /// </summary>
    public partial class NovedadFltUC : IUserControlFiltro
    {
        #region Metodos Generales

        #region Metodos Generales

        /// <summary>
        /// Carga todos los datos del filtro.
        /// </summary>
        /// <param name="page">
        /// Pagina actual del filtro.
        /// </param>
        private void CargarFiltro(int page = 0)
        {
            try
            {
                // The command is loaded into the grid inside the using block, so it is used before
                // the NovedadPrc is disposed.
                using (NovedadPrc novedadDA = new NovedadPrc(this.motor))
                {
                    // The filter fields are trimmed, and empty ones go through as empty strings,
                    // so a blank field still reaches CargarFiltro.
                    IDbCommand cmdTransaccionFactory = novedadDA.CargarFiltro(this.txtCodFactor.Text.Trim(), this.txtCodEmpleado.Text.Trim(), this.txtFecha.Text.Trim());
                    FiltroEstandarUC1.CargarDatosCommand(cmdTransaccionFactory);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        #endregion Metodos Generales

        #endregion Metodos Generales

        #region UserControl

        #region Variables

        Motor motor;

        ClasesGeneralesPrc prcClasesGenerales;

        #endregion Variables

        #region Eventos

        /// <summary>
        /// Inicializa cada uno de los componentes del formulario
        /// </summary>
        /// <param name="sender">
        /// Instancia que hace referencia al control que origino los datos del evento
        /// </param>
        /// <param name="e">
        /// Datos del evento que especifican el evento
        /// </param>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.lblMensajes.Text = string.Empty;
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.btnFactor.Attributes.Add("onclick", BuscarPEJs.BuscarFactorIl(this.txtCodFactor.ClientID, this.txtFactor.ClientID));
            this.btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
        }

        /// <summary>
        /// Inicializar el motor y otros objetos.
        /// </summary>
        /// <param name="e">
        /// Lleva los datos del evento.
        /// </param>
        protected override void OnInit(EventArgs e)
        {
            this.motor = new Motor((Certificado)Page.Session["Certificado"]);
            this.prcClasesGenerales = new ClasesGeneralesPrc(this.motor);
            base.OnInit(e);
        }

        /// <summary>
        /// Captura y procesa el evento de clic del control btnBuscar.
        /// </summary>
        /// <param name="sender">
        /// Determina la instancia que lo genero.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation runs before the search, so an invalid factor, employee or date stops
                // it and only the message is shown.
                ValidarFormulario();
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Carga los datos en el control lkbNuevo.
        /// </summary>
        /// <param name="sender">
        /// Control que origino el evento.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect(string.Format("Default.aspx?IdMenu=PENO&IdControl=PE/NovedadUC&Modo=I"));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }


        /// <summary>
        /// Elimina el dgNovedad.
        /// </summary>
        /// <param name="source">
        /// Control que origino el evento.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void dgNovedad_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                // The record key is read by cell position. Cell 2 holds the factor, cell 3 the
                // employee and cell 4 the consecutive number, so reordering the grid columns
                // changes which values are used.
                string codFactor =  e.Item.Cells[2].Text;
                decimal codEmpleado = Convert.ToDecimal(e.Item.Cells[3].Text);
                decimal consecutivo = Convert.ToDecimal(e.Item.Cells[4].Text);
                using (NovedadPrc novedadDA = new NovedadPrc(this.motor))
                {
                    novedadDA.Eliminar(codFactor , codEmpleado , consecutivo);
                }
                // After a delete the grid is reloaded with the current filter text.
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Carga los datos en el control dgNovedad.
        /// </summary>
        /// <param name="source">
        /// Control que origino el evento.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void dgNovedad_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                //CARGAR LLAVE PRIMARIA
                string codFactor = e.Item.Cells[2].Text;
                decimal codEmpleado = Convert.ToDecimal(e.Item.Cells[3].Text);
                decimal consecutivo = Convert.ToDecimal(e.Item.Cells[4].Text);
                // These query names match those NovedadUC.OnInit reads: Modo=U, CodFactor,
                // CodEmpleado and Consecutivo.
                Response.Redirect(string.Format("Default.aspx?IdMenu=PENO&IdControl=PE/NovedadUC&Modo=U&CodFactor={0}&CodEmpleado={1}&Consecutivo={2}", codFactor, codEmpleado  , consecutivo));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Código se ejecuta cuando cambia el dgNovedad.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgNovedad_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }

        /// <summary>
        /// Muestra en el control cmdEliminar del dgNovedad un cuadro de diálogo de confirmación antes de realizar la operación de eliminación.
        /// </summary>
        /// <param name="sender">
        /// Control que origino el evento.
        /// </param>
        /// <param name="e">
        /// Argumentos del evento.
        /// </param>
        protected void dgNovedad_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry cmdEliminar; header, footer and pager rows are skipped. If a
            // data row has no cmdEliminar in cell 2, ctrlDelete is null and the next line throws.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                LinkButton ctrlDelete = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                ctrlDelete.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        #endregion Eventos


        #endregion UserControl

        #region IUserControlFiltro

        #region Métodos

        /// <summary>
        /// Define la configuración predeterminada de la vista de filtros.
        /// </summary>
        /// <returns>
        /// Este método no retorna ningún valor.
        /// </returns>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// Elimina la información mediante los parámetros recibidos.
        /// </summary>
        /// <param name="parametrosReservados">
        /// Diccionario con parametros  propios del formulario 
        /// </param>
        /// <returns>
        /// Este método no retorna ningún valor.
        /// </returns>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The keys are upper-case. A missing key throws KeyNotFoundException, which falls
                // into the general catch, where ValidarEliminar is left unchanged.
                string codFactor = ParametrosReservados["CODFACTOR"];
                string codEmpleado = ParametrosReservados["CODEMPLEADO"];
                string consecutivo = ParametrosReservados["CONSECUTIVO"];

                using (NovedadPrc novedadDA = new NovedadPrc(this.motor))
                {
                    novedadDA.Eliminar(codFactor,Convert.ToDecimal(codEmpleado), Convert.ToDecimal(consecutivo));
                }
            }
            catch (ApplicationException ex)
            {
                // Only an ApplicationException sets ValidarEliminar to false before the message is
                // shown.
                this.FiltroEstandarUC1.ValidarEliminar = false;
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "PE", "NovedadFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.motor, ex, "PE", "NovedadFltUC");
            }
        }

        /// <summary>
        /// Exporta la consulta en xls
        /// </summary>
        /// <returns>
        /// Devuelve la consulta en xls.
        /// </returns>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Método para descargar información pero en este caso no es posible realizarlo mediante este formulario.
        /// </summary>
        /// <param name="ParametrosReservados">
        /// Diccionario con los parámetros propios del formulario.
        /// </param>
        /// <returns>
        /// Y este método obviamente no retorna ningún valor.
        /// </returns>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
        #endregion Métodos
        #endregion IUserControlFiltro

        #region Eventos
        /// <summary>
        /// The factor code is upper-cased before validation, unlike the employee code below. The
        /// description is cleared first, so a failed lookup leaves it blank.
        /// </summary>
        protected void txtCodFactor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtFactor.Text = string.Empty;
                if (!(string.IsNullOrEmpty(this.txtCodFactor.Text)))
                {
                    this.txtCodFactor.Text = this.txtCodFactor.Text.ToUpperInvariant();
                    this.txtFactor.Text = prcClasesGenerales.ValidarFactor(txtCodFactor.Text);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(this.txtCodEmpleado.Text))
                    this.txtEmpleado.Text = this.prcClasesGenerales.ValidarEmpleado(this.txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion Eventos


        /// <summary>
        /// Every filter is optional and only non-empty ones are checked. The date is checked for
        /// format only.
        /// </summary>
        private void ValidarFormulario()
        {
            if (!string.IsNullOrEmpty(this.txtCodFactor.Text))
                this.prcClasesGenerales.ValidarFactor(this.txtCodFactor.Text);
            if (!string.IsNullOrEmpty(this.txtCodEmpleado.Text))
                this.prcClasesGenerales.ValidarEmpleado(this.txtCodEmpleado.Text);
            if (!string.IsNullOrEmpty(this.txtFecha.Text) && !Validar.EsFecha(this.txtFecha.Text))
                throw new ApplicationException("La fecha no es válida.");
        }
    }
}
