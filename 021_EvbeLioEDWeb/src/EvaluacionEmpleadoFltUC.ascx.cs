/*
 * A search-and-list control for employee evaluations. Typing an employee code looks up the
 * employee's name and reloads the evaluation drop-down with that employee's evaluations. The
 * search button validates the code and binds the grid through CargarDataGrid. Each grid row can be
 * deleted in place, with the grid reloaded afterwards, or sent to the edit control; the "new" link
 * opens the edit control in insert mode. All data access goes through the Motor and the name
 * lookup that the Init handler creates before Load and the postback events run.
 */
using System;
using System.IO; using System.Web; using System.Web.Security; using System.Web.Services; using System.Xml; using System.Xml.Serialization; using System.Collections; using System.Collections.Generic; using System.ComponentModel; using System.Text; using System.Globalization; using System.Resources; using System.Data; using System.Data.SqlClient; using System.Drawing; using System.Drawing.Imaging; using System.Web.UI; using System.Web.UI.WebControls; using System.Web.UI.HtmlControls; using EVROLIN.HG.Comun; using EVROLIN.HG.Web; using EVROLIN.HG.BD; using EvbeLio; using EvbeLio.ED.BD;
using EvbeLio.ED.Web;

namespace EvbeLio.ED.Web
{
	public class EvaluacionEmpleadoFltUC: UserControl
	{
		protected Button btnCodEmpleado;
		protected TextBox txtEmpleado;
		protected DropDownList ddlCodIndicador;
		protected Button btnBuscar;
		protected LinkButton lkbNuevo;
		protected Label lblMensajes;
		protected DataGrid dgEvaluacionEmpleadoFlt;
		protected DropDownList ddlCodEvaluacion;
		protected TextBox txtCodEmpleado;
		/// <summary>
		/// Built once per request in EvaluacionEmpleadoFltUC_Init from the session "Certificado"
		/// and passed to every data and list object in this control.
		/// </summary>
		private Motor Motor;
		/// <summary>
		/// Employee name lookup; its Valor method returns null when the code is not found, which
		/// the handlers turn into a "not registered" message.
		/// </summary>
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

		void Page_Load(object sender, System.EventArgs e)
		{
			// Registered on every request, postbacks included, so the client script is always
			// available on the rendered page.
			this.Page.RegisterStartupScript("Buscar",EVROLIN.HG.Web.BuscarJs.Buscar());
			this.Page.RegisterStartupScript("ConfirmarEliminar",EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

			btnCodEmpleado.Attributes.Add("onclick"
				,EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl("",txtCodEmpleado.ClientID,txtEmpleado.ClientID));			
			// The indicator list is bound only on the first request; postbacks leave the current
			// items alone.
			if(!this.Page.IsPostBack)
			{
				IndicadorLsSel bsIndicador=new IndicadorLsSel(Motor,true);
				// Limits the list to top-level indicators, those whose CodPadre is empty or null.
				bsIndicador.Condicion="CodPadre ='' or CodPadre is null";
				bsIndicador.CargarDatos();
				ddlCodIndicador.DataSource=bsIndicador.DataSource;
				ddlCodIndicador.DataTextField=bsIndicador.DataTextField;
				ddlCodIndicador.DataValueField=bsIndicador.DataValueField;
				ddlCodIndicador.DataBind();
			}
		}
		
		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent subscribes EvaluacionEmpleadoFltUC_Init to Init before
			// base.OnInit raises that event; in the other order the handler would miss it, and
			// Motor would stay null for Load and every later handler.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
			this.dgEvaluacionEmpleadoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoFlt_EditCommand);
			this.dgEvaluacionEmpleadoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoFlt_DeleteCommand);
			this.dgEvaluacionEmpleadoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvaluacionEmpleadoFlt_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.EvaluacionEmpleadoFltUC_Init);
		}

		/// <summary>
		/// A numeric code with a blank name box means the last lookup did not find the employee,
		/// for example code 15 with an empty txtEmpleado. The grid is reset to page 0 so a new
		/// result set starts from its first page.
		/// </summary>
		private void btnBuscar_Click(object sender, System.EventArgs e)
		{
			string sMensaje="";

			if(txtCodEmpleado.Text=="" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensaje="El Codigo del Empleado no es válido"; 
			else if(txtCodEmpleado.Text!="" && txtEmpleado.Text=="") sMensaje="El Empleado no esta registrado";
			
			if(sMensaje=="")
			{
				dgEvaluacionEmpleadoFlt.CurrentPageIndex=0;
				CargarDataGrid();
			}
			else lblMensajes.Text=sMensaje;
		}

		private void CargarDataGrid()
		{
			EvaluacionEmpleadoBD bdEvaluacionEmpleado=new EvaluacionEmpleadoBD(Motor);
			bdEvaluacionEmpleado.CargarFiltro(decimal.Parse(txtCodEmpleado.Text)
				,ddlCodEvaluacion.SelectedItem.Text=="(todo)"? 0:decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
			dgEvaluacionEmpleadoFlt.DataSource=bdEvaluacionEmpleado.DataSourceFiltro;
			dgEvaluacionEmpleadoFlt.DataBind();
		}

		private void lkbNuevo_Click(object sender, System.EventArgs e)
		{
            // Stores the same insert-mode URL in the session "Navegar" entry before redirecting to
            // it.
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar, "Default.aspx?IdMenu=EDEE&IdControl=ED/EvaluacionEmpleadoUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=EDEE&IdControl=ED/EvaluacionEmpleadoUC&Modo=I");
		}

		/// <summary>
		/// Runs on a postback when the code text has changed. It validates the code, fills the name
		/// box, and rebinds ddlCodEvaluacion with that employee's evaluations.
		/// </summary>
		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
		{
			string sMensaje="";
			if(!Validar.EsNumero(txtCodEmpleado.Text)) sMensaje="El Codigo del Empleado no es válido"; 
			else
			{
				string sEmpleado=bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
				if(sEmpleado==null)
				{
					sMensaje="El Empleado no esta registrado"; 
					txtEmpleado.Text="";
				}
				else
				{
					txtEmpleado.Text=sEmpleado;
					decimal dCodEmpleado;
					// The condition is built from the parsed decimal and not from the raw text.
					// Invariant culture keeps '.' as the separator, so 1234.5 becomes
					// "CodEmpleado=1234.5".
					if(decimal.TryParse(txtCodEmpleado.Text,out dCodEmpleado))
					{
						EvaluacionLsSel bsEvaluaciones=new EvaluacionLsSel(Motor,true);
						bsEvaluaciones.Condicion="CodEmpleado=" + dCodEmpleado.ToString(CultureInfo.InvariantCulture);
						bsEvaluaciones.CargarDatos();
						ddlCodEvaluacion.DataSource=bsEvaluaciones.DataSource;
						ddlCodEvaluacion.DataTextField=bsEvaluaciones.DataTextField;
						ddlCodEvaluacion.DataValueField=bsEvaluaciones.DataValueField;
						ddlCodEvaluacion.DataBind();
					}
					else sMensaje="El Codigo del Empleado no es válido";
				}
			}
			// Assigned even when empty, so a successful lookup clears any earlier message.
			lblMensajes.Text=sMensaje;
		}
		/// <summary>
		/// Takes the employee and evaluation keys from cells 2 and 3 of the clicked row. Parse
		/// errors and Borrar errors are both caught and shown in lblMensajes, and the grid is
		/// reloaded only when the delete succeeds.
		/// </summary>
		private void dgEvaluacionEmpleadoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			EvaluacionEmpleadoBD bdEvaluacionEmpleado=new EvaluacionEmpleadoBD(Motor);
			string sCodEmpleado=e.Item.Cells[2].Text;
			string sCodEvaluacion=e.Item.Cells[3].Text;
			
			try
			{
				bdEvaluacionEmpleado.Borrar(decimal.Parse(sCodEmpleado),decimal.Parse(sCodEvaluacion));
				CargarDataGrid();
			}
			catch(Exception err)
			{
				lblMensajes.Text=err.Message;
			}
		}

		private void dgEvaluacionEmpleadoFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string sCodEmpleado=e.Item.Cells[2].Text;
			string sCodEvaluacion=e.Item.Cells[3].Text;
			// Keeps this filter control's URL in the session "Navegar" entry, then opens the edit
			// control in mode U with both keys in the query string.
			Session["Navegar"] = new Navegar(enumModoNavegar.Insertar, "Default.aspx?IdMenu=EDEE&IdControl=ED/EvaluacionEmpleadoFltUC");
			Response.Redirect("Default.aspx?IdMenu=EDEE&IdControl=ED/EvaluacionEmpleadoUC&Modo=U&CodEmpleado=" + sCodEmpleado + " &CodEvaluacion=" + sCodEvaluacion);
		}

		private void EvaluacionEmpleadoFltUC_Init(object sender, System.EventArgs e)
		{
			// The session value is cast to Certificado. A missing entry passes null to Motor, and
			// an entry of another type throws InvalidCastException.
			Motor=new Motor((Certificado)Page.Session["Certificado"]);
			bsBuscarDescripcionEmpleado=new BuscarDescripcionEmpleado(Motor);
		}

		private void dgEvaluacionEmpleadoFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Only data rows carry cmdEliminar; header, footer and pager items are skipped.
			if (e.Item.ItemType==ListItemType.Item || e.Item.ItemType==ListItemType.AlternatingItem)
			{
				LinkButton cmdEliminar=(LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
				cmdEliminar.Attributes.Add("onclick",EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
			}
		}

		/// <summary>
		/// Rebinds the evaluation list only when the code parses as a decimal; otherwise it returns
		/// and leaves the current items unchanged.
		/// </summary>
		private void btnCodEmpleado_Click(object sender, System.EventArgs e)
		{
			decimal dCodEmpleado;
			if(!decimal.TryParse(txtCodEmpleado.Text,out dCodEmpleado)) return;
			EvaluacionLsSel bsEvaluaciones=new EvaluacionLsSel(Motor,true);
			bsEvaluaciones.Condicion="CodEmpleado=" + dCodEmpleado.ToString(CultureInfo.InvariantCulture);
			bsEvaluaciones.CargarDatos();
			ddlCodEvaluacion.DataSource=bsEvaluaciones.DataSource;
			ddlCodEvaluacion.DataTextField=bsEvaluaciones.DataTextField;
			ddlCodEvaluacion.DataValueField=bsEvaluaciones.DataValueField;
			ddlCodEvaluacion.DataBind();
		}

	}
}
