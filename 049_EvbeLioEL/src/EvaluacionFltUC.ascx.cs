/*
 * Filters evaluation records by code, class, type and date range and shows them in a paged grid
 * whose row links edit, delete, close, start assignment for or reverse an evaluation. Page_Load
 * builds the Motor from the session certificate on every request, and every handler reuses it, so
 * data access depends on Page_Load having run earlier in the same request. Search, paging,
 * deletion and closing all end in CargarDataGrid, which re-reads the filter controls, so a reload
 * keeps the current filters. The class list is filled once on first load, and choosing a class
 * fills the type list that the filter reads next. ItemDataBound enables each row's links from the
 * status codes in cells 12 and 13, and the command handlers take the evaluation code from cell 5.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.ED.Proceso;

namespace EvbeLio.EL
{
    /// <summary>
    ///		Summary description for Evaluacion.
    /// </summary>
    public class EvaluacionFltUC1 : System.Web.UI.UserControl
    {

        /// <summary>
        /// Per-request connection context built in Page_Load from the session certificate and
        /// passed to every data and process object below, because fields are not kept between
        /// requests.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Resolves an evaluation's description from its code for txtCodEvaluacion_TextChanged, and
        /// is rebuilt on each load together with Motor.
        /// </summary>
        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
        protected AjaxControlToolkit.CalendarExtender CaltxtDesde;
        protected AjaxControlToolkit.CalendarExtender CaltxtHasta;
        protected System.Web.UI.WebControls.TextBox txtCodEvaluacion;
        protected System.Web.UI.WebControls.Button btnCodEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtEvaluacion;
        protected System.Web.UI.WebControls.DropDownList ddlEvaluacionClase;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacionTipo;
        protected System.Web.UI.WebControls.TextBox txtDesde;
        protected System.Web.UI.WebControls.TextBox txtHasta;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DataGrid dgEvaluacionFlt;

        #region
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Page_Load runs before any control event handler in the page life cycle, so every
            // handler below can use Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            // Each script is registered under a fixed key on every load, and a repeated key is
            // ignored, so each script is emitted once per page.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());

            bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
            // The lookup button's client click is rebuilt on each load with the client IDs of the
            // code box and the description box, so the script can write the chosen evaluation back
            // into both.
            btnCodEvaluacion.Attributes.Add("onclick", BuscarJs.BuscarEvaluacionConPostBackIl("", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));
            // The class list is bound only on first load. On postbacks the items and the selection
            // come back from view state, and rebinding here would reset the user's choice.
            if (!this.Page.IsPostBack)
            {
                //Cargar ddlEvaluacionClase
                EvaluacionClase bsDet = new EvaluacionClase(Motor, true);
                // CargarDatos must run before the DataSource, DataTextField and DataValueField of
                // the same object are read for binding.
                bsDet.CargarDatos();
                ddlEvaluacionClase.DataSource = bsDet.DataSource;
                ddlEvaluacionClase.DataTextField = bsDet.DataTextField;
                ddlEvaluacionClase.DataValueField = bsDet.DataValueField;
                ddlEvaluacionClase.DataBind();
            }
        }

        /// <summary>
        /// Resolves the typed code into its description. A numeric code is looked up first. A blank
        /// code clears both the description and the message. Any non-blank code that finds no
        /// description shows "La evaluación no existe.". Example: "12" with a stored description
        /// fills txtEvaluacion. "abc" skips the lookup, leaves sEvaluacion empty and ends with the
        /// not-found message.
        /// </summary>
        protected void txtCodEvaluacion_TextChanged(object sender, System.EventArgs e)
        {
            string sEvaluacion = "";

            // The lookup runs before the boxes are cleared, so its result survives the clearing
            // steps below.
            if (txtCodEvaluacion.Text != "" && Validar.EsNumero(txtCodEvaluacion.Text))
                sEvaluacion = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);

            lblMensajes.Text = "";
            txtEvaluacion.Text = "";
            string sMensaje = "";

            // Solo para asegurarse si borro lo suficientemente rápido.
            if ((txtCodEvaluacion.Text == "" || !Validar.EsNumero(txtCodEvaluacion.Text)) && txtEvaluacion.Text != "")
                sMensaje = "El código de la evaluación no es válido.";

            // The description box is emptied again before the result is written, so it ends
            // holding only the fresh lookup result or nothing.
            txtEvaluacion.Text = "";
            if (sMensaje == "" && txtCodEvaluacion.Text != "")
            {
                if (sEvaluacion == "")
                    sMensaje = "La evaluación no existe.";
                else
                {
                    txtEvaluacion.Text = sEvaluacion;
                }
            }

            // An empty message also clears any earlier error shown in the label.
            lblMensajes.Text = sMensaje;
        }

        //al hacer Paginacion 

        protected void dgEvaluacionFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                if (Page.IsPostBack)
                {
                    // The new page index is set before reloading so that DataBind shows the
                    // requested page. The rows are fetched again because the grid's data source is
                    // not kept between requests.
                    dgEvaluacionFlt.CurrentPageIndex = e.NewPageIndex;
                    CargarDataGrid();
                }
            }
            catch (System.AppDomainUnloadedException ex)
            {
                // Both catch blocks hand the error to EventoCatch with the module tag and control
                // name, and show the text it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch((EVROLIN.HG.BD.Motor)Motor, (System.Exception)ex, "ED", "EvaluacionModeloFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch((EVROLIN.HG.BD.Motor)Motor, ex, "ED", "EvaluacionMOdeloFltUC");
            }
        }

        private void CargarDataGrid()
        {
            using (EvaluacionBD bdEvaluacion = new EvaluacionBD(Motor))
            {
                // Seleccionar is called with 0 on the same instance before CargarFiltro, and the
                // rows are then read from DataSourceFiltro.
                bdEvaluacion.Seleccionar((decimal)0);

                decimal lCodEvaluacion;
                if (txtCodEvaluacion.Text != "")
                {
                    if (Validar.EsNumero(txtCodEvaluacion.Text))
                    {
                        lCodEvaluacion = decimal.Parse(txtCodEvaluacion.Text);
                    }
                    else
                    {
                        lblMensajes.Text = "No es válido el código de evaluación.";
                        return;
                    }
                }
                else
                {
                    lCodEvaluacion = 0;
                }

                decimal lEvaluacionClase;
                if (ddlEvaluacionClase.SelectedItem.Text != "(todo)")
                {
                    if (Validar.EsNumero(ddlEvaluacionClase.SelectedItem.Value.ToString()))
                    {
                        lEvaluacionClase = decimal.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());
                    }
                    else
                    {
                        lblMensajes.Text = "No es válido el código de evaluación.";
                        return;
                    }
                }
                else
                {
                    lEvaluacionClase = 0;
                }

                decimal lCodEvaluacionTipo;
                // The type list stays empty until a class is chosen, so an empty list counts as
                // type 0 and SelectedItem is never read.
                if (ddlCodEvaluacionTipo.Items.Count > 0)
                {
                    if (ddlCodEvaluacionTipo.SelectedItem.Text != "(todo)")
                    {
                        if (Validar.EsNumero(ddlCodEvaluacionTipo.SelectedItem.Value.ToString()))
                        {
                            lCodEvaluacionTipo = decimal.Parse(ddlCodEvaluacionTipo.SelectedItem.Value.ToString());
                        }
                        else
                        {
                            lblMensajes.Text = "No es válido el código de evaluación.";
                            return;
                        }
                    }
                    else
                    {
                        lCodEvaluacionTipo = 0;
                    }
                }
                else
                {
                    lCodEvaluacionTipo = 0;
                }

                string lDesde;
                if (txtDesde.Text != "")
                {
                    // A date that passes EsFecha is sent as the text the user typed, and any
                    // conversion is left to CargarFiltro.
                    if (Validar.EsFecha(txtDesde.Text))
                    {
                        lDesde = txtDesde.Text;
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha de inicio no es valida.";
                        return;
                    }
                }
                else
                {
                    lDesde = "";
                }

                string lHasta;
                if (txtHasta.Text != "")
                {
                    if (Validar.EsFecha(txtHasta.Text))
                    {
                        lHasta = txtHasta.Text;
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha de fin no es valida.";
                        return;
                    }
                }
                else
                {
                    lHasta = "";
                }

                bdEvaluacion.CargarFiltro(lCodEvaluacion, lEvaluacionClase, lCodEvaluacionTipo, lDesde, lHasta);
                dgEvaluacionFlt.DataSource = bdEvaluacion.DataSourceFiltro.DefaultView;
                dgEvaluacionFlt.DataBind();
            }
        }

        protected void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sValidacion = string.Empty;
            // Limpiando mensajes
            if (lblMensajes.Text != "")
                lblMensajes.Text = "";

            if (sValidacion == "")
            {
                // The grid returns to the first page before loading, because a new filter can
                // produce fewer pages than the current index.
                dgEvaluacionFlt.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            else
                lblMensajes.Text = sValidacion;
        }

        protected void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // The insert mode travels to the control loaded by Default.aspx through the Navegar
            // object in session. It must be stored before Redirect, which ends the current
            // response.
            Session["Navegar"] = new Navegar(enumModoNavegar.INSERTAR);
            Response.Redirect("Default.aspx?IdControl=EvaluacionUC&Modo=I");
        }

        protected void dgEvaluacionFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Cell 5 holds the evaluation code. ItemDataBound enables the delete link only for
            // rows with status "R". Any error, including a non-numeric cell, shows the exception's
            // message.
            string lCodigo = e.Item.Cells[5].Text;

            try
            {
                using (EvaluacionBD eliminar = new EvaluacionBD(Motor))
                {
                    eliminar.Borrar(decimal.Parse(lCodigo));
                    CargarDataGrid();
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgEvaluacionFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string lConsecutivo = e.Item.Cells[5].Text;

            // The current path and query are stored with the modify mode, and the code from cell 5
            // goes to the edit control as Consecutivo.
            Session["Navegar"] = new Navegar(enumModoNavegar.MODIFICAR, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdControl=EvaluacionUC&Modo=U&Consecutivo=" + lConsecutivo);
        }


        /// <summary>
        /// Runs for every grid row, and the item-type checks skip header, footer and pager rows.
        /// Each link is disabled first and enabled again only for its status. A cell 12 value of
        /// "R" enables delete, "A" enables close, and "R" together with a cell 13 value of "N"
        /// enables start and reverse. Each enabled link gets a client confirmation prompt. Example:
        /// a row with "R" and "N" enables delete, start and reverse, and leaves close disabled.
        /// </summary>
        protected void dgEvaluacionFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            LinkButton cmdEliminar;
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                // FindControl searches the row's naming container, so the cell it is called on
                // does not limit where the link is found.
                cmdEliminar = (LinkButton)e.Item.Cells[4].FindControl("cmdEliminar");
                cmdEliminar.Enabled = false;
                if ((e.Item.Cells[12].Text == "R"))
                {
                    cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    cmdEliminar.Enabled = true;
                }
            }
            
            //Cerrar Evaluacion 
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                cmdEliminar = (LinkButton)e.Item.Cells[4].FindControl("cmdCerrar");
                cmdEliminar.Enabled = false;
                if ((e.Item.Cells[12].Text == "A"))
                {
                    
                    cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Desea Cerrar la Evaluacion?"));
                    cmdEliminar.Enabled = true;
                }
            }

            // Confirmar Iniciar proceso
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                cmdEliminar = (LinkButton)e.Item.Cells[4].FindControl("lnkbIniciarProceso");
                cmdEliminar.Enabled = false;
                if ((e.Item.Cells[12].Text == "R" && e.Item.Cells[13].Text == "N"))
                {
                    cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso asignará a la evaluación los empleados que cumplen con los criterios.\\n\\n Asegurese de haber revisado la parametrización necesaria."));
                    cmdEliminar.Enabled = true;
                }
            }

            //Botón reversar
            LinkButton cmdReversar;
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                cmdReversar = (LinkButton)e.Item.Cells[3].FindControl("lnkbReversar");
                cmdReversar.Enabled = false;
                if ((e.Item.Cells[12].Text == "R" && e.Item.Cells[13].Text == "N"))
                {
                    cmdReversar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso eliminará TODOS los empleados asociados a la Evaluación.\\n ¿Esta seguro de realizar este proceso?"));
                    cmdReversar.Enabled = true;
                }
            }
        }



        /// <summary>
        /// DataGrid raises this event for every row command, including Edit, Delete and Cancel, so
        /// only "IniciarProceso" and "Reversar" act here. Paging commands are excluded before cell
        /// 5 is parsed. A non-numeric code raises an exception that the catch blocks turn into the
        /// message.
        /// </summary>
        protected void dgEvaluacionFlt_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                if (e.CommandName != "Page")
                {
                    decimal lnCodigoevaluacion = decimal.Parse(e.Item.Cells[5].Text);
                    //Iniciar proceso
                    if (e.CommandName == "IniciarProceso")
                    {
                        bool blCerrarConexion = true;
                        string valor = "";
                        valor = Motor.LeerConfiguracion(142, "N");
                        if (valor != "S")
                        { blCerrarConexion = true; }
                        else { blCerrarConexion = false; }

                        EvaluacionPrc prcCerrar = new EvaluacionPrc(Motor);

                        // InicializarAsignacion receives the evaluation code, and
                        // IniciarEvaluacion takes no arguments, so both calls run on the same
                        // instance in this order.
                        long Resultado = prcCerrar.InicializarAsignacion(lnCodigoevaluacion);

                        prcCerrar.IniciarEvaluacion();

                        // The success text is set only after both calls return, and an exception
                        // from either one jumps to the catch blocks instead.
                        lblMensajes.Text = "Asignación EXITOSA";

                    }
                    //Reversar proceso

                    if (e.CommandName == "Reversar")
                    {
                        using (EvaluacionPrc prcReversar = new EvaluacionPrc(Motor))
                        {
                            // The text returned by the reversal becomes the message, and the using
                            // block disposes the process object afterwards.
                            lblMensajes.Text = prcReversar.ReversarEvaluacion(lnCodigoevaluacion);
                        }
                    }

            }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text =EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch((EVROLIN.HG.BD.Motor)Motor, ex, "ED", "EvaluacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch((EVROLIN.HG.BD.Motor)Motor, ex, "ED", "EvaluacionFltUC");
            }
        }

        /// <summary>
        /// Fills the type list for the chosen class. Get_TiposEvaluacion returns a string for the
        /// class, and that string is passed to EvaluacionTipoLsSel to build the list. Any
        /// exception, such as a value that is not an integer, is written to the console, and the
        /// type list keeps its earlier items.
        /// </summary>
        protected void ddlEvaluacionClase_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlEvaluacionClase.SelectedItem.Text != "(Todos)")
                {

                    int lnEvaluacionClase = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());
                    //Llenar ddlEvaluacionTipo
                    EvaluacionDesempeno bsTipos = new EvaluacionDesempeno(Motor);
                    string lnEvaluacionTipos = bsTipos.Get_TiposEvaluacion(lnEvaluacionClase);
                    EvaluacionTipoLsSel bsTipo = new EvaluacionTipoLsSel(Motor, true, lnEvaluacionTipos);
                    bsTipo.CargarDatos();
                    ddlCodEvaluacionTipo.DataSource = bsTipo.DataSource;
                    ddlCodEvaluacionTipo.DataTextField = bsTipo.DataTextField;

                    ddlCodEvaluacionTipo.DataValueField = bsTipo.DataValueField;
                    ddlCodEvaluacionTipo.DataBind();
                }
            }
            catch(Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
            }
        }

        /// <summary>
        /// Handles the grid's Cancel command as closing an evaluation, with cell 5 as the code and
        /// cell 11 as the scheduled date. Closing is refused while today is before that date. On
        /// the date or after it, CierraEvaluacion runs and the grid reloads. Both dates go through
        /// Fecha.ParseFecha, so the parsed values are compared rather than the text. Example: a
        /// date of tomorrow in cell 11 shows the message and changes nothing.
        /// </summary>
        protected void dgEvaluacionFlt_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            string lCodEvaluacion, lFechainicial;
            string lsFechaActual = DateTime.Now.ToShortDateString();
                        lCodEvaluacion = e.Item.Cells[5].Text;
            lFechainicial = e.Item.Cells[11].Text;
            if (Fecha.ParseFecha(lsFechaActual) < Fecha.ParseFecha(lFechainicial))
            {
                lblMensajes.Text = "La evaluación no puede cerrarse antes de la fecha programada.";
            }
            else
            {
                using (EvaluacionBD eliminar = new EvaluacionBD(Motor))
                {
                    eliminar.CierraEvaluacion(decimal.Parse(lCodEvaluacion));
                    CargarDataGrid();
                }
            }
        }
    }
        #endregion


    }
