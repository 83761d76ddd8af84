/*
 * Lets a user insert or update one attribute score for an employee's evaluation, and in update
 * mode list and delete the element rows under that attribute. The record to show comes from
 * request parameters (Modo, Estado, CodEmpleado, CodEvaluacion, Secuencia, CodAtributo). The Init
 * handler builds the shared Motor and employee lookup first; every later database call depends on
 * them. On first load, Page_Load fills a cascade in order: employee name, the employee's
 * evaluations, attribute types, then attributes filtered by type and job position. Saving or grid
 * actions store a Navegar object in Session and redirect to another control.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.Web
{
    public class EvaluacionEmpleadoAtributoUC : IUserControl
    {
        protected DropDownList ddlCodAtributo;
        protected TextBox txtPuntaje;
        protected TextBox txtCalificacion;
        protected Button btnAceptar;
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlCodEvaluacion;
        protected DropDownList ddlCodAtributoTipo;
        protected Label lblMensajes;
        protected DataGrid dgEvaluacionEmpleadoElementoFlt;
        protected Button btnNuevo;
        protected Label lblTitulo;
        protected TextBox txtSecuencia;

        /// <summary>
        /// Mode from the request: "I" inserts and "U" updates in btnAceptar_Click. Any other value
        /// gets an error message instead of a save.
        /// </summary>
        string sModo;
        /// <summary>
        /// State from the request: "H" disables saving and adding, and "A" is the only value that
        /// enables the grid's delete links. It is also passed on to the element page.
        /// </summary>
        string sEstado;
        /// <summary>
        /// Created in the Init handler, before Page_Load runs, and passed to every database and
        /// list object in this control.
        /// </summary>
        Motor Motor;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set before rethrowing, so the rest of Page_Load does not run for
                // a post that fails validation.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            this.sModo = this.Page.Request.Params["Modo"];
            this.sEstado = this.Page.Request.Params["Estado"];
            if (this.sEstado == "H")
            {
                this.btnAceptar.Enabled = false;
                this.btnNuevo.Enabled = false;
            }
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // The client IDs let the client-side employee search write the chosen code and name
            // straight into both text boxes.
            this.btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            if (!this.Page.IsPostBack)
            {
                // Parsing and reprinting normalises the code (for example "007" becomes "7") and
                // requires CodEmpleado to be present and numeric on first load.
                this.txtCodEmpleado.Text = decimal.Parse(this.Page.Request.Params["CodEmpleado"]).ToString();
                this.txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
                // Evaluations must be bound before the next line selects one, because FindByValue
                // only searches items already in the list. An unmatched value gives IndexOf(null),
                // which is -1.
                this.CargaEvaluacionesEmpleado();
                this.ddlCodEvaluacion.SelectedIndex = this.ddlCodEvaluacion.Items.IndexOf(this.ddlCodEvaluacion.Items.FindByValue(this.Page.Request.Params["CodEvaluacion"]));
                this.txtSecuencia.Text = decimal.Parse(this.Page.Request.Params["Secuencia"]).ToString();
                // Attribute types are bound before CargaAtributos, which reads the selected type
                // to build its filter.
                EvbeLio.ED.BD.AtributoTipoLsSel AtributoTipo_LsSel = new AtributoTipoLsSel(this.Motor, false);
                AtributoTipo_LsSel.CargarDatos();
                this.ddlCodAtributoTipo.DataSource = AtributoTipo_LsSel.DataSource;
                this.ddlCodAtributoTipo.DataTextField = AtributoTipo_LsSel.DataTextField;
                this.ddlCodAtributoTipo.DataValueField = AtributoTipo_LsSel.DataValueField;
                this.ddlCodAtributoTipo.DataBind();
                this.CargaAtributos();
                if (this.sModo == "U")
                {
                    // In update mode the stored record overwrites the defaults just loaded and
                    // locks the key fields. The element grid is then bound with the attribute that
                    // CargarDatos selected.
                    this.CargarDatos(decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Secuencia"]), decimal.Parse(this.Page.Request.Params["CodAtributo"]));
                    this.CargarDataGrid();
                    this.dgEvaluacionEmpleadoElementoFlt.Visible = true;
                    this.lblTitulo.Visible = true;
                    // Runs after the grid so that btnNuevo's visibility reflects the record being
                    // shown.
                    this.ValidarElemento(decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Secuencia"]), decimal.Parse(this.Page.Request.Params["CodAtributo"]));
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must run before base.OnInit, because it attaches the Init
            // handler that base.OnInit raises. Without that order, Motor would still be null when
            // Page_Load runs.
            base.OnInit(e);
        }
		
		/// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodAtributoTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAtributoTipo_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.btnNuevo.Click += new System.EventHandler(this.btnNuevo_Click);
            this.dgEvaluacionEmpleadoElementoFlt.EditCommand += new DataGridCommandEventHandler(this.dgEvaluacionEmpleadoElementoFlt_EditCommand);
            this.dgEvaluacionEmpleadoElementoFlt.DeleteCommand += new DataGridCommandEventHandler(this.dgEvaluacionEmpleadoElementoFlt_DeleteCommand);
            this.dgEvaluacionEmpleadoElementoFlt.ItemDataBound += new DataGridItemEventHandler(this.dgEvaluacionEmpleadoElementoFlt_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.EvaluacionEmpleadoAtributoUC_Init);
        }

        /// <summary>
        /// Shows btnNuevo only when ExisteEvaluacionEmpleadoElemento returns false for this key. It
        /// never hides the button. Errors are shown in lblMensajes rather than thrown, and the data
        /// object is disposed in every case.
        /// </summary>
        private void ValidarElemento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo)
        {
            EvaluacionEmpleadoAtributoBD EvaluacionEmpleadoAtributo = null;
            
            try
            {
                EvaluacionEmpleadoAtributo = new EvaluacionEmpleadoAtributoBD(this.Motor);
                if (EvaluacionEmpleadoAtributo.ExisteEvaluacionEmpleadoElemento(CodEvaluacion, CodEmpleado, Secuencia, CodAtributo) == false)
                    this.btnNuevo.Visible = true;
                    
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
            finally
            {
                if (EvaluacionEmpleadoAtributo != null) EvaluacionEmpleadoAtributo.Dispose();
            }
        }

		/// <summary>
		/// Loads one attribute record by its four-part key into the form and disables the key
		/// controls so that only Puntaje and Calificacion can be edited. Zero rows, or more than
		/// one, leave the form as it was and report the row count. Exceptions are caught and shown,
		/// so callers carry on afterwards.
		/// </summary>
		private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodAtributo)
        {
			EvaluacionEmpleadoAtributoBD bdEvaluacionEmpleadoAtributo=null;

			try
			{
                bdEvaluacionEmpleadoAtributo = new EvaluacionEmpleadoAtributoBD(this.Motor);
                bdEvaluacionEmpleadoAtributo.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodAtributo);
                EvaluacionEmpleadoAtributoDs.EvaluacionEmpleadoAtributo_TEDDataTable dtDatos = (EvaluacionEmpleadoAtributoDs.EvaluacionEmpleadoAtributo_TEDDataTable)bdEvaluacionEmpleadoAtributo.DataSource;
				if( dtDatos.Rows.Count == 1 )
				{
                    EvaluacionEmpleadoAtributoDs.EvaluacionEmpleadoAtributo_TEDRow rowDatos = (EvaluacionEmpleadoAtributoDs.EvaluacionEmpleadoAtributo_TEDRow)dtDatos.Rows[0];
                    this.txtCodEmpleado.Text = dCodEmpleado.ToString();
                    this.txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
                    this.txtCodEmpleado.Enabled = false;
                    // Reloading evaluations for this employee comes before selecting
                    // dCodEvaluacion; the order matters for the same reason as in Page_Load.
                    this.CargaEvaluacionesEmpleado();
                    this.txtSecuencia.Text = dSecuencia.ToString();
                    this.ddlCodEvaluacion.SelectedIndex = this.ddlCodEvaluacion.Items.IndexOf(this.ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                    this.ddlCodEvaluacion.Enabled = false;
                    // The stored type must be selected before CargaAtributos. Otherwise the
                    // attribute list would be filtered by the previous type and dCodAtributo might
                    // not be found in it.
                    this.ddlCodAtributoTipo.SelectedIndex = this.ddlCodAtributoTipo.Items.IndexOf(this.ddlCodAtributoTipo.Items.FindByValue(rowDatos.CodAtributoTipo.ToString()));
                    this.ddlCodAtributoTipo.Enabled = false;
                    this.CargaAtributos();
                    this.ddlCodAtributo.SelectedIndex = this.ddlCodAtributo.Items.IndexOf(this.ddlCodAtributo.Items.FindByValue(dCodAtributo.ToString()));
                    this.ddlCodAtributo.Enabled = false;
                    
                    this.txtPuntaje.Text = rowDatos.Puntaje.ToString();
                    this.txtCalificacion.Text = rowDatos.Calificacion.ToString();
				}
				else
                    this.lblMensajes.Text = "No se puede editar. Registros leídos="  + dtDatos.Rows.Count.ToString();
				

			}
			catch( Exception ex )
			{
                this.lblMensajes.Text = ex.Message;
			}
			finally
			{
				if( bdEvaluacionEmpleadoAtributo != null )
					bdEvaluacionEmpleadoAtributo.Dispose();

			}
		}

        private void EvaluacionEmpleadoAtributoUC_Init(object sender, EventArgs e)
        {
            // Expects a Certificado in Session under "Certificado". Both objects are rebuilt on
            // every request because fields do not survive postbacks.
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);
        }

		/// <summary>
		/// Checks that at least one evaluation, a numeric employee code with a resolved name, and
		/// at least one attribute type and attribute exist. Only the first failing check is
		/// reported. On success it inserts or updates according to sModo, then redirects to the
		/// employee evaluation page.
		/// </summary>
		private void btnAceptar_Click(object sender, EventArgs e)
		{
			string sMensaje = "";
			decimal dPuntaje	= 0;
			decimal dCalificacion	= 0;
            if (this.ddlCodEvaluacion.Items.Count == 0)
                sMensaje = "Debe escoger una Evaluación";
            else if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";
            else if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text == "")
                sMensaje = "El Empleado no esta registrado";
            else if (this.ddlCodAtributoTipo.Items.Count == 0)
                sMensaje = "Debe escoger un Tipo de Atributo";
            else if (this.ddlCodAtributo.Items.Count == 0)
                sMensaje = "Debe escoger un Atributo";
			if( sMensaje == "" )
			{
				try
				{
					using(EvaluacionEmpleadoAtributoBD bdEvaluacionEmpleadoElemento=new EvaluacionEmpleadoAtributoBD(this.Motor))
					{
						// Blank Puntaje or Calificacion is saved as 0. Non-numeric text makes
						// decimal.Parse throw, and the catch below shows that message.
						if(this.txtPuntaje.Text != "")
							dPuntaje = decimal.Parse(this.txtPuntaje.Text);
						if(this.txtCalificacion.Text != "")
							dCalificacion = decimal.Parse(this.txtCalificacion.Text);

						if( this.sModo == "I" )
						{
                            // Insert also stores the attribute type; Actualizar below does not
                            // receive it. Secuencia comes from txtSecuencia, which on first load
                            // is filled only from the request.
                            bdEvaluacionEmpleadoElemento.Insertar(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), decimal.Parse(this.ddlCodAtributo.SelectedItem.Value), decimal.Parse(this.ddlCodAtributoTipo.SelectedItem.Value), dPuntaje, dCalificacion);
                            // The return URL is built from the original request parameters, not
                            // from the values edited on the form.
                            Session["Navegar"] = new Navegar(enumModoNavegar.Crear, "Default.aspx?IdMenu=EDV2EE&IdControl=ED/EvaluacionEmpleado2UC&Modo=U&CodEvaluacion=" + this.Page.Request.Params["CodEvaluacion"] + "&CodEmpleado=" + this.Page.Request.Params["CodEmpleado"] + "&Secuencia=" + this.Page.Request.Params["Secuencia"]);
							Response.Redirect(NavegarControl.Ejecutar(this, "Unidades de Evaluacion", this.sModo));
						}
						else if( this.sModo == "U" )
						{
							
							bdEvaluacionEmpleadoElemento.Actualizar(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), decimal.Parse(this.ddlCodAtributo.SelectedItem.Value), dPuntaje, dCalificacion);
                            
                            Session["Navegar"] = new Navegar(enumModoNavegar.Crear, "Default.aspx?IdMenu=EDV2EE&IdControl=ED/EvaluacionEmpleado2UC&Modo=U&CodEvaluacion=" + this.Page.Request.Params["CodEvaluacion"] + "&CodEmpleado=" + this.Page.Request.Params["CodEmpleado"] + "&Secuencia=" + this.Page.Request.Params["Secuencia"]);
							Response.Redirect(NavegarControl.Ejecutar(this, "Unidades de Evaluacion", this.sModo));
						}
						else
							this.lblMensajes.Text = "Falta párametro Modo. Consulte con su proveedor del programa";
						
					}
				}
				catch( Exception ex )
				{
					this.lblMensajes.Text = ex.Message;
				}
			}
			else
				this.lblMensajes.Text = sMensaje;
		}

        /// <summary>
        /// AutoPostBack on the type list is assumed by this handler: each change rebinds the
        /// attribute list for the new type.
        /// </summary>
        private void ddlCodAtributoTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CargaAtributos();
        }

        /// <summary>
        /// Clears the name and message, then validates the typed code. A numeric code with a found
        /// name refills the name and reloads the employee's evaluations. The attribute list is not
        /// rebuilt here.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string Empleado = "";

            // The lookup runs only for numeric text, so Valor never receives an empty or
            // non-numeric code.
            if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text))
                Empleado = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);

            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            string sMensaje = "";

            if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";

            if (sMensaje == "" && this.txtCodEmpleado.Text != "")
            {
                // An empty result from the lookup is treated as an unknown employee.
                if (Empleado == "")
                    sMensaje = "El Empleado no existe";
                else
                {
                    this.txtEmpleado.Text = Empleado;
                    this.CargaEvaluacionesEmpleado();
                }
            }
            this.lblMensajes.Text = sMensaje;

        }

        /// <summary>
        /// Binds the evaluation list to the employee in txtCodEmpleado. The text must parse as a
        /// decimal, and the value is reprinted so the condition gets a normalised number.
        /// </summary>
        private void CargaEvaluacionesEmpleado()
        {
            EvbeLio.ED.BD.EvaluacionLsSel Evaluacion_LsSel = new EvaluacionLsSel(this.Motor, false);
            Evaluacion_LsSel.Condicion = "CodEmpleado=" + decimal.Parse(this.txtCodEmpleado.Text).ToString();
            Evaluacion_LsSel.CargarDatos();
            this.ddlCodEvaluacion.DataSource = Evaluacion_LsSel.DataSource;
            this.ddlCodEvaluacion.DataTextField = Evaluacion_LsSel.DataTextField;
            this.ddlCodEvaluacion.DataValueField = Evaluacion_LsSel.DataValueField;
            this.ddlCodEvaluacion.DataBind();
        }
        
        /// <summary>
        /// Fills the attribute list with attributes of the selected type whose CodCargo matches
        /// either the employee's position for the selected evaluation or the code returned by
        /// LeeCodCargo. Both codes stay empty when the employee is unresolved or has no
        /// evaluations. The filter then compares CodCargo with two empty strings formatted by
        /// Motor.Sql.Cadena.
        /// </summary>
        private void CargaAtributos()
        {
            string CodCargoEvaluacion = "";
            string CodCargo = "";

            if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text != "")
            {
                if (this.ddlCodEvaluacion.Items.Count != 0)
                {
                    using (EvbeLio.ED.BD.EvaluacionEmpleado2BD bdEvaluacionEmpleado2 = new EvaluacionEmpleado2BD(this.Motor))
                    {
                        // LeeCodCargo takes the value from LeeCodCargoEmpresa, so these two calls
                        // must stay in this order.
                        CodCargoEvaluacion = bdEvaluacionEmpleado2.LeeCodCargoEmpresa(decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value));
                        CodCargo = bdEvaluacionEmpleado2.LeeCodCargo(CodCargoEvaluacion);
                    }
                }
            }
            AtributoLsSel Atributo_LsSel = new AtributoLsSel(this.Motor, false);
            // For type "3" with codes A and B, the condition reads CodAtributoTipo=3 and
            // (CodCargo=A or CodCargo=B), each code wrapped by Motor.Sql.Cadena. A type list with
            // no selected item fails here.
            Atributo_LsSel.Condicion = "CodAtributoTipo=" + decimal.Parse(this.ddlCodAtributoTipo.SelectedItem.Value).ToString() + " and (CodCargo=" + this.Motor.Sql.Cadena(CodCargo) + " or CodCargo=" + this.Motor.Sql.Cadena(CodCargoEvaluacion) + ")";
            Atributo_LsSel.CargarDatos();
            this.ddlCodAtributo.DataSource = Atributo_LsSel.DataSource;
            this.ddlCodAtributo.DataTextField = Atributo_LsSel.DataTextField;
            this.ddlCodAtributo.DataValueField = Atributo_LsSel.DataValueField;
            this.ddlCodAtributo.DataBind();
        }

        /// <summary>
        /// Deletes one element row, identified by the text of the row's third cell, under the
        /// currently selected evaluation, employee, sequence and attribute. It then refreshes the
        /// attribute totals, the form, the New button and the grid, and finally recalculates the
        /// evaluation results.
        /// </summary>
        private void dgEvaluacionEmpleadoElementoFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            String Consecutivo = e.Item.Cells[2].Text;

            try
            {
                using (EvbeLio.ED.BD.EvaluacionEmpleadoElementoBD bdEvaluacionEmpleadoElemento = new EvaluacionEmpleadoElementoBD(this.Motor))
                {
                    bdEvaluacionEmpleadoElemento.Borrar(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), decimal.Parse(this.ddlCodAtributo.SelectedItem.Value), decimal.Parse(Consecutivo));
                    // Runs after Borrar so the totals written back to the attribute no longer
                    // include the deleted row.
                    this.ActualizacionAutomatica();
                    // Reloads from the request parameters rather than from the form controls, so
                    // the page keeps showing the record it was opened with.
                    this.CargarDatos(decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Secuencia"]), decimal.Parse(this.Page.Request.Params["CodAtributo"]));
                    this.ValidarElemento(decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Secuencia"]), decimal.Parse(this.Page.Request.Params["CodAtributo"]));
                    this.CargarDataGrid();
                }
                using (EvaluarPrc evaluarPrc = new EvaluarPrc(this.Motor))
                {
                    // Recalculation comes after the attribute totals are updated, so it works from
                    // the new values. Any failure in this block only reaches lblMensajes.
                    evaluarPrc.CalcularResultadosEvaluacion2(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text));
                }
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = ex.Message;
            }

        }


        /// <summary>
        /// Reads the accumulated score and rating of the elements under the selected attribute and
        /// writes both back with ActualizaValoresUnidad. Each value is passed with the selected
        /// attribute type.
        /// </summary>
        private void ActualizacionAutomatica()
        {
            decimal Puntaje = 0;
            decimal Calificacion = 0;
            using (EvbeLio.ED.BD.EvaluacionEmpleadoElementoBD bdEvaluacionEmpleadoElemento = new EvaluacionEmpleadoElementoBD(this.Motor))
            {
                Puntaje = bdEvaluacionEmpleadoElemento.PuntajeAcumulado(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), decimal.Parse(this.ddlCodAtributo.SelectedItem.Value));
                Calificacion = bdEvaluacionEmpleadoElemento.CalificacionAcumulada(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), decimal.Parse(this.ddlCodAtributo.SelectedItem.Value));
                bdEvaluacionEmpleadoElemento.ActualizaValoresUnidad(decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), decimal.Parse(this.ddlCodAtributo.SelectedItem.Value), decimal.Parse(this.ddlCodAtributoTipo.SelectedItem.Value), Puntaje, Calificacion);
            }
        }

        private void dgEvaluacionEmpleadoElementoFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            String Consecutivo = e.Item.Cells[2].Text;

            // The current URL, including its query string, is stored so the element page can
            // navigate back to this exact record.
            Session["Navegar"] = new Navegar(enumModoNavegar.Crear, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDEEATEL" +
                                                "&IdControl=ED/EvaluacionEmpleadoElementoUC" +
                                                "&Modo=U" +
                                                "&Consecutivo=" + Consecutivo +
                                                "&AtributoTipo=" + decimal.Parse(this.ddlCodAtributoTipo.SelectedItem.Value).ToString() +
                                                "&CodEmpleado=" + this.txtCodEmpleado.Text +
                                                "&Secuencia=" + this.txtSecuencia.Text +
                                                "&CodEvaluacion=" + this.ddlCodEvaluacion.SelectedItem.Value.ToString() +
                                                "&CodAtributo=" + this.ddlCodAtributo.SelectedItem.Value.ToString() +
                                                "&Estado=" + this.sEstado
                                                );
        }

        /// <summary>
        /// Every data row's delete link starts disabled. It is enabled, with a confirmation script
        /// on click, only when sEstado is "A". Header and footer rows are skipped because they have
        /// no such link.
        /// </summary>
        private void dgEvaluacionEmpleadoElementoFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Enabled = false;

                if (sEstado == "A")
                {
                    cmdEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
                    cmdEliminar.Enabled = true;
                }
            }
        }

        private void CargarDataGrid()
        {
            using (EvbeLio.ED.BD.EvaluacionEmpleadoElementoBD bdEvaluacionEmpleadoElemento = new EvaluacionEmpleadoElementoBD(this.Motor))
            {
                bdEvaluacionEmpleadoElemento.CargarFiltro(this.ddlCodEvaluacion.SelectedItem.Text == "(todo)" ? 0 : decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(this.txtSecuencia.Text), decimal.Parse(this.ddlCodAtributo.SelectedItem.Value));
                this.dgEvaluacionEmpleadoElementoFlt.DataSource = bdEvaluacionEmpleadoElemento.DataSourceFiltro.DefaultView;
                this.dgEvaluacionEmpleadoElementoFlt.DataBind();
            }
        }

        /// <summary>
        /// Opens the element page in insert mode. The whole key, the attribute type and sEstado are
        /// passed so the new element belongs to the attribute shown here.
        /// </summary>
        private void btnNuevo_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Agregar);
            Response.Redirect("Default.aspx?IdMenu=EDEEATEL" +
                                                "&IdControl=ED/EvaluacionEmpleadoElementoUC" +
                                                "&Modo=I" +
                                                "&CodEmpleado=" + this.txtCodEmpleado.Text +
                                                "&Secuencia=" + this.txtSecuencia.Text +
                                                "&CodEvaluacion=" + this.ddlCodEvaluacion.SelectedItem.Value.ToString() +
                                                "&AtributoTipo=" + decimal.Parse(this.ddlCodAtributoTipo.SelectedItem.Value).ToString() +
                                                "&CodAtributo=" + this.ddlCodAtributo.SelectedItem.Value.ToString() +
                                                "&Estado=" + this.sEstado
                                                );
        }

        /// <summary>
        /// Passes fixed flags to the base class's navigation and button setup for this control.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarNavegacion(true, true, null, true, null);
            ConfigurarBotones(false, true, false, true);
        }

        /// <summary>
        /// Left empty: element rows are deleted through the grid's DeleteCommand instead.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
