/*
 * Filters evaluations and lists them in a paged grid with per-row actions. Page_Load rebuilds the
 * Motor from the session certificate on every request and registers client scripts, and it fills
 * the class list only on first load; choosing a class then fills the type list. Search, paging,
 * delete and close all refill the grid through CargarDataGrid, which checks each filter field and
 * stops with a message at the first bad one. Row buttons are enabled from status codes in fixed
 * grid cells, and commands read the evaluation key from cell 5, so the grid's column layout and
 * these indexes must stay in step.
 */
namespace EvbeLio.ED.Web
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using EVROLIN.HG.BD;
	using EvbeLio.ED.BD;
	using EvbeLio.ED.Proceso;
	using EVROLIN.HG.Proceso;
	using EVROLIN.HG.Comun;
	using EvbeLio.EO.BD;
	using EVROLIN.HG.Web;
	using EvbeLio.PP.BD;

	/// <summary>
	///		Control de Usuario Evaluacion
	/// </summary>
	public class EvaluacionAdministrativosFltUC : System.Web.UI.UserControl
	{
		/// <summary>
		///		variable que almancea el Motor. 
		/// </summary>
		private Motor Motor;

		/// <summary>
		///		variable que almancea Buscar Evaluacion. 
		/// </summary>
		private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;

		protected TextBox txtCodEvaluacion;
		protected Button btnCodEvaluacion;
		protected TextBox txtEvaluacion;
		protected DropDownList ddlEvaluacionClase;
		/// <summary>
		/// The type list starts empty and is filled only when a class is selected, which is why
		/// CargarDataGrid checks its item count.
		/// </summary>
		protected DropDownList ddlCodEvaluacionTipo;
		protected TextBox txtDesde;
		protected TextBox txtHasta;
		protected Button btnBuscar;
		protected LinkButton lkbNuevo;
		protected Label lblMensajes;
		protected DataGrid dgEvaluacionFlt;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The Motor is rebuilt on every request from the session "Certificado", and every
			// handler below uses it.
			this.Motor = new Motor((Certificado) this.Page.Session["Certificado"]);
			this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			this.Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
			this.bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
			// The client search gets the client IDs of the code and description boxes so it can
			// fill both before posting back.
			this.btnCodEvaluacion.Attributes.Add("onclick", BuscarJs.BuscarEvaluacionConPostBackIl("", txtCodEvaluacion.ClientID, this.txtEvaluacion.ClientID));

			// On postbacks the class list keeps its items and selection from view state, so
			// binding it again would lose the user's choice.
			if (!this.Page.IsPostBack)
			{			
				EvaluacionClase evaluacionClase = new EvaluacionClase(this.Motor, true);
				evaluacionClase.CargarDatos();
				ddlEvaluacionClase.DataSource = evaluacionClase.DataSource;
				ddlEvaluacionClase.DataTextField = evaluacionClase.DataTextField;
				ddlEvaluacionClase.DataValueField = evaluacionClase.DataValueField;
				ddlEvaluacionClase.DataBind();
			}
		}

		protected void txtCodEvaluacion_TextChanged(object sender, System.EventArgs e)
		{
			string descripcionEvaluacion = "";
			// The description is looked up only for a non-empty numeric code. For "abc" it stays
			// empty, so the checks below show "La evaluación no existe."; an empty code clears the
			// description and shows no message.
			if (txtCodEvaluacion.Text !="" && Validar.EsNumero(txtCodEvaluacion.Text))
				descripcionEvaluacion = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
			lblMensajes.Text = "";
			this.txtEvaluacion.Text = "";
			string resultado = "";
			if ((txtCodEvaluacion.Text == "" || !Validar.EsNumero(txtCodEvaluacion.Text)) && txtEvaluacion.Text != "")
					resultado = "El código de la evaluación no es válido.";
			this.txtEvaluacion.Text = "";
			// Example: code "15" with a matching evaluation puts its description in the box; code
			// "15" with no match shows "La evaluación no existe."
			if (resultado == "" && txtCodEvaluacion.Text != "")
			{
				if (descripcionEvaluacion == "")
					resultado = "La evaluación no existe.";
				else
				{
					this.txtEvaluacion.Text = descripcionEvaluacion;
				}
			}
			this.lblMensajes.Text = resultado;
		}

		protected void dgEvaluacionFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			try
			{
				this.lblMensajes.Text = "";
				if (this.Page.IsPostBack)
				{
					// The new page index is set before rebinding so the grid shows the page that
					// was requested.
					this.dgEvaluacionFlt.CurrentPageIndex = e.NewPageIndex;
					this.CargarDataGrid();
				}
			}
			catch (System.AppDomainUnloadedException ex)
			{
				// Errors become a user message through UtilHGPrc.EventoCatch, which gets the
				// Motor, module "ED" and a control name.
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionMOdeloFltUC");
			}
		}

		/// <summary>
		///		Procedimiento para Carga los datos al DataGrid.
		/// </summary>
		private void CargarDataGrid()
		{
			using (EvaluacionBD evaluacionBD = new EvaluacionBD (Motor))
			{				
				// Seleccionar is called with zero on the data object before the filter is applied.
				evaluacionBD.Seleccionar(decimal.Zero);
				decimal codEvaluacion;
				// A blank code sends zero to CargarFiltro. A non-numeric code stops the load with
				// a message and leaves the grid as it was.
				if (txtCodEvaluacion.Text != "") 
				{
					if (Validar.EsNumero(txtCodEvaluacion.Text))
					{						
						codEvaluacion = decimal.Parse(txtCodEvaluacion.Text);
					}
					else
					{
						lblMensajes.Text = "No es válido el código de evaluación.";
						return;
					}				
				}
				else
				{
					codEvaluacion = 0;
				}
                decimal evaClaseid;
                if (ddlEvaluacionClase.SelectedItem.Text != "(todo)")
                {
                    if (Validar.EsNumero(ddlEvaluacionClase.SelectedItem.Value.ToString()))
                    {
                        evaClaseid = decimal.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());
                    }
                    else
                    {
                        lblMensajes.Text = "No es válido el código de evaluación.";
                        return;
                    }
                }
                else
                {
                    evaClaseid = 0;
                }
                decimal tipoEvaluacion;
                // While no class has been chosen, the type list has no items, and zero is sent.
                if (ddlCodEvaluacionTipo.Items.Count > 0)
                {
                    if (ddlCodEvaluacionTipo.SelectedItem.Text != "(todo)")
                    {
                        if (Validar.EsNumero(ddlCodEvaluacionTipo.SelectedItem.Value.ToString()))
                        {
                            tipoEvaluacion = decimal.Parse(ddlCodEvaluacionTipo.SelectedItem.Value.ToString());
                        }
                        else
                        {
                            lblMensajes.Text = "No es válido el código de evaluación.";
                            return;
                        }
                    }
                    else
                    {
                        tipoEvaluacion = 0;
                    }
                }
                else
                {
                    tipoEvaluacion = 0;
                }
                string fechaInicioDesde;
				// Dates are passed on as the typed text once Validar.EsFecha accepts them; a blank
				// box sends an empty string.
				if (txtDesde.Text != "")
				{
					if (Validar.EsFecha(txtDesde.Text))
					{						
						fechaInicioDesde = txtDesde.Text;
					}
					else
					{
						lblMensajes.Text = "La fecha de inicio no es valida.";
						return;
					}				
				}
				else
				{
					fechaInicioDesde = "";
				}
				string fechaInicioHasta;
				if (txtHasta.Text != "")
				{
					if (Validar.EsFecha(txtHasta.Text))
					{						
						fechaInicioHasta = txtHasta.Text;
					}
					else
					{
						lblMensajes.Text = "La fecha de fin no es valida.";
						return;
					}				
				}
				else
				{
					fechaInicioHasta = "";
				}
				// Only this point is reached when all five fields pass; the grid is bound to the
				// default view of the filtered table.
				evaluacionBD.CargarFiltro(codEvaluacion,evaClaseid,tipoEvaluacion,fechaInicioDesde,fechaInicioHasta);
				dgEvaluacionFlt.DataSource = evaluacionBD.DataSourceFiltro.DefaultView;
				dgEvaluacionFlt.DataBind();
			}
		}

		protected void btnBuscar_Click(object sender, System.EventArgs e)
		{
			string resultado = string.Empty;
			if (lblMensajes.Text != "") lblMensajes.Text = "";
			if (resultado == "") 
			{
				// Going back to the first page keeps a new, smaller result from leaving the grid
				// on a page index past its last page.
				dgEvaluacionFlt.CurrentPageIndex = 0;
				CargarDataGrid();
			}
			else
				lblMensajes.Text = resultado;
		}

		/// <summary>
		///		Boton para redireccionar a la página para adicionar un nuevo registro.
		/// </summary>
		protected void lkbNuevo_Click(object sender, System.EventArgs e)
		{
			// The navigation mode is stored in session before the redirect so the editor page,
			// opened with Modo=I, can read it.
			Session["Navegar"] = new Navegar(enumModoNavegar.masnuevo);
			this.Response.Redirect("Default.aspx?IdControl=EvaluacionUC&Modo=I");
		}

		protected void dgEvaluacionFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// Cell 5 holds the evaluation key. A non-numeric value makes decimal.Parse throw, and
			// the exception message is shown.
			string pkCodigo = e.Item.Cells[5].Text;
			try
			{
				using (EvaluacionBD evaluacionBD = new EvaluacionBD (Motor))
				{
					evaluacionBD.Borrar(decimal.Parse(pkCodigo));	
					// The grid is refilled with the current filters so the deleted row disappears.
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
			string pkCodigo = e.Item.Cells[5].Text;
			// Besides the mode, the current path and query are stored in the session object before
			// the editor is opened in update mode.
			Session["Navegar"] = new Navegar(enumModoNavegar.menutj, Request.Url.PathAndQuery);
			Response.Redirect("Default.aspx?IdControl=EvaluacionUC&Modo=U&Consecutivo=" + pkCodigo); 					
		}		
		
		protected void dgEvaluacionFlt_ItemDataBound(object sender, DataGridItemEventArgs e) 
		{
			
			// Only data rows have these link buttons, so header, footer and pager rows are skipped
			// here.
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				// Every button starts disabled and is enabled only for its status in cell 12:
				// delete only for "R".
				LinkButton cmdEliminar = (LinkButton)e.Item.Cells[4].FindControl("cmdEliminar");
				cmdEliminar.Enabled = false;
				if (e.Item.Cells[12].Text == "R")
				{
					cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
					cmdEliminar.Enabled = true;
				}
			}
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				LinkButton cmdCerrar = (LinkButton)e.Item.Cells[4].FindControl("cmdCerrar");
				cmdCerrar.Enabled = false;
				// Closing is enabled only for rows whose status in cell 12 is "A".
				if (e.Item.Cells[12].Text == "A")
				{
					cmdCerrar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Desea Cerrar la Evaluacion?"));
					cmdCerrar.Enabled = true;
				}
			}
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				LinkButton lnkbIniciarProceso = (LinkButton)e.Item.Cells[4].FindControl("lnkbIniciarProceso");
				lnkbIniciarProceso.Enabled = false;
				// Starting the assignment needs status "R" and "N" in cell 13, the same condition
				// that enables reversing.
				if (e.Item.Cells[12].Text == "R" && e.Item.Cells[13].Text == "N")
				{
					lnkbIniciarProceso.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso asignará a la evaluación los empleados que cumplen con los criterios.\\n\\n Asegurese de haber revisado la parametrización necesaria."));
					lnkbIniciarProceso.Enabled = true;
				}
			}

			//Activa el boton de reversar
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{					
				// The reverse button is looked up in cell 3, while the other three are in cell 4.
				LinkButton lsbReversar =(LinkButton)e.Item.Cells[3].FindControl("lnkbReversar");
				lsbReversar.Enabled = false;
				//Evalua las condiciones para mostrar la posibilidad de reversar
				if (e.Item.Cells[12].Text == "R" && e.Item.Cells[13].Text == "N")
				{
					lsbReversar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Este proceso eliminará TODOS los empleados asociados a la Evaluación.\\n ¿Esta seguro de realizar este proceso?"));
					lsbReversar.Enabled = true;
				}
			}
		}

		protected void dgEvaluacionFlt_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			try
			{
				// Pager clicks also raise ItemCommand and have no row key, so they are left out.
				if (e.CommandName != "Page")
				{
					// The key is parsed for every other command, including delete, edit and close,
					// which raise ItemCommand as well.
					decimal codigo = decimal.Parse(e.Item.Cells[5].Text);
					if (e.CommandName == "IniciarProceso")
					{

						bool blEjecutarHilo = true;
                        // Configuration 142 is read with default "N". Any value other than "S"
                        // runs the assignment in this request; "S" only queues a process record.
                        blEjecutarHilo = Motor.LeerConfiguracion(142, "N") != "S";

                        if (blEjecutarHilo)
                        {
                            EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor);

                            long prcId = evaluacionPrc.InicializarAsignacion(codigo);

                            // InicializarAsignacion runs on the request thread first, then
                            // IniciarEvaluacion runs on a new thread that the request does not
                            // wait for.
                            System.Threading.Thread thdAsigna = new System.Threading.Thread(
                                                                new System.Threading.ThreadStart(evaluacionPrc.IniciarEvaluacion));
                            thdAsigna.Start();
                        }
                        else
                        {

                            string sMensajeProceso = string.Format("Procesando asignacion a Evaluación {0}", codigo.ToString());
                            ParamAsignacion oParamAsignacion = new ParamAsignacion(codigo);
                            // The evaluation code is serialized to XML and saved with the message
                            // and type "AED" as a process-state record.
                            string sParametros = EVROLIN.HG.Comun.Xml.Serializar(oParamAsignacion);

                            using (ProcesoEstadoBD procesoEtadoBD = new ProcesoEstadoBD (Motor))
                            {

                                procesoEtadoBD.Insertar(sMensajeProceso, "AED", sParametros);

                            }
                        }

						// Both paths end on the process status page, keeping the current IdMenu in
						// the query string.
						Response.Redirect("Default.aspx?IdMenu=" + Page.Request.Params["IdMenu"] + "&IdControl=HG/ProcesoEstadoUC");  
					}
					if (e.CommandName == "Reversar")
					{
						using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
						{
							// The text returned by ReversarEvaluacion is shown as the message.
							lblMensajes.Text = evaluacionPrc.ReversarEvaluacion(codigo);
						}
					}
				} 
			}  
			catch (System.Threading.ThreadAbortException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionFltUC");
			}		
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionFltUC");
			}
		}

        protected void ddlEvaluacionClase_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlEvaluacionClase.SelectedItem.Text != "(Todos)")
                {
                    // The selected value must be an integer here, unlike the decimal parsing in
                    // CargarDataGrid.
                    int evaluacionClase = int.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString());

                    EvaluacionDesempeno evaluacionDesempeno = new EvaluacionDesempeno(Motor);

                    // The class's type codes come back as one string and are handed to
                    // EvaluacionTipoLsSel, which loads only those types.
                    string tiposEvaluacion = evaluacionDesempeno.Get_TiposEvaluacion(evaluacionClase);

                    EvaluacionTipoLsSel evaluacionTipo =
                        new EvaluacionTipoLsSel(Motor, true, tiposEvaluacion);
                    evaluacionTipo.CargarDatos();
                    ddlCodEvaluacionTipo.DataSource = evaluacionTipo.DataSource;
                    ddlCodEvaluacionTipo.DataTextField = evaluacionTipo.DataTextField;
                    ddlCodEvaluacionTipo.DataValueField = evaluacionTipo.DataValueField;
                    ddlCodEvaluacionTipo.DataBind();
                }

            }
            catch (Exception ex)
            {
                // Errors are only written to the console, so the type list keeps its earlier items
                // and the user sees no message.
                System.Console.WriteLine(ex.ToString());
            }
        }

        protected void dgEvaluacionFlt_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            string codigo, finalProgramada;

            // Today's date is turned into a short date string and parsed with Fecha.ParseFecha,
            // the same way as the planned end date in cell 11.
            string fechaActual = DateTime.Now.ToShortDateString();

            codigo = e.Item.Cells[5].Text;
            finalProgramada = e.Item.Cells[11].Text;

            // Example: if the planned end is later than today, closing is refused with a message;
            // on that day or after, the evaluation is closed.
            if (Fecha.ParseFecha(fechaActual) < Fecha.ParseFecha(finalProgramada))
                lblMensajes.Text = "La evaluación no puede cerrarse antes de la fecha programada.";
            else
            {
                using (EvaluacionBD evaluacionBD = new EvaluacionBD(Motor))
                    {
                        // After closing, the grid is refilled so the row shows its new status and
                        // buttons.
                        evaluacionBD.CierraEvaluacion(decimal.Parse(codigo));
                        CargarDataGrid();
                    }
            }
        }
	}
}
