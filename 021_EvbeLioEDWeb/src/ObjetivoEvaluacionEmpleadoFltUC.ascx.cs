/*
 * Filter screen for employee objectives within an evaluation. Entering or picking an employee code
 * resolves the name and fills the evaluation drop-down. Buscar validates the code and binds the
 * grid through ObjetivoEvaluacionEmpleadoBD.CargarFiltro. Grid rows can be edited, which redirects
 * to the edit control with the three keys in the query string, or deleted in place. Motor and the
 * name lookup are built in Init from the session certificate, so they exist before Load and the
 * postback handlers use them.
 */
namespace EvbeLio.ED.Web
{
	using System;
	using System.Web;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI;

	using EVROLIN.HG.BD;
	using EVROLIN.HG.Comun;
	using EVROLIN.HG.Web;
	using EvbeLio.ED.BD;

	using ObjetivoEvaluacionEmpleadoDs = EvbeLio.ED.BD.ObjetivoEvaluacionEmpleadoDs;

	public class ObjetivoEvaluacionEmpleadoFltUC : UserControl
	{
		protected System.Web.UI.WebControls.Label lblMensajes;
		protected System.Web.UI.WebControls.LinkButton lkbNuevo;
		protected System.Web.UI.WebControls.Button btnBuscar;
		protected System.Web.UI.WebControls.TextBox txtEmpleado;
		protected System.Web.UI.WebControls.Button btnCodEmpleado;
		protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
		protected System.Web.UI.WebControls.DataGrid dgObjetivoEvaluacionEmpleadoFlt;
		protected System.Web.UI.WebControls.TextBox txtCodEmpleado;

		/// <summary>
		/// Created per request in the Init handler; every data object in this control shares it.
		/// </summary>
		Motor Motor;
		BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			// The lookup opens with a postback and writes its results into txtCodEmpleado and
			// txtEmpleado.
			btnCodEmpleado.Attributes.Add("onclick" ,BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			if (!Page.IsPostBack)
			{
			}
		}

		#region Código generado por el Diseñador de Web Forms
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: esta llamada es requerida por el Diseñador de Web Forms
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Método necesario para admitir el Diseñador. No se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{    
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
			this.dgObjetivoEvaluacionEmpleadoFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgObjetivoEvaluacionEmpleadoFlt_EditCommand);
			this.dgObjetivoEvaluacionEmpleadoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgObjetivoEvaluacionEmpleadoFlt_DeleteCommand);
            this.dgObjetivoEvaluacionEmpleadoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgObjetivoEvaluacionEmpleadoFlt_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ObjetivoEvaluacionEmpleadoFltUC_Init);

		}
		#endregion

		private void btnBuscar_Click(object sender, System.EventArgs e)
		{
            string sError = "";
            // An empty txtEmpleado means the code was never resolved to a name, so a numeric but
            // unknown code is rejected here as well.
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sError = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") sError = "El Empleado no esta registrado";
            if (sError == "")
            {
                // Resets to the first page so a new filter never asks for a page past the end of a
                // shorter result.
                dgObjetivoEvaluacionEmpleadoFlt.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            else lblMensajes.Text = sError;
		}

		private void CargarDataGrid()
		{
			var ObjetivoEvaluacionEmpleado = new ObjetivoEvaluacionEmpleadoBD(Motor);
			ObjetivoEvaluacionEmpleado.CargarFiltro(decimal.Parse(txtCodEmpleado.Text),
									ddlCodEvaluacion.SelectedItem.Text == "(todo)" ? 0 : decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
			dgObjetivoEvaluacionEmpleadoFlt.DataSource = ObjetivoEvaluacionEmpleado.DataSourceFiltro;
			dgObjetivoEvaluacionEmpleadoFlt.DataBind();
		}

		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
		{
			var sError = "";
			if (!Validar.EsNumero(txtCodEmpleado.Text))
				sError = "El Codigo del Empleado no es válido";
			else
			{
				// Null means no employee has that code; the name box is cleared so btnBuscar_Click
				// will reject the code.
				var sBuscarDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
				if (sBuscarDescripcion == null)
				{
					sError = "El Empleado no esta registrado";
					txtEmpleado.Text = "";
				}
				else
				{
					txtEmpleado.Text = sBuscarDescripcion;
					// The condition is built from the text only after EsNumero has accepted it.
					var evaluacionLsSel = new EvaluacionLsSel(Motor, true) {Condicion = "CodEmpleado=" + txtCodEmpleado.Text};
					evaluacionLsSel.CargarDatos();
					ddlCodEvaluacion.DataSource = evaluacionLsSel.DataSource;
					ddlCodEvaluacion.DataTextField = evaluacionLsSel.DataTextField;
					ddlCodEvaluacion.DataValueField = evaluacionLsSel.DataValueField;
					ddlCodEvaluacion.DataBind();
				}
			}
			lblMensajes.Text = sError;
		}

		private void lkbNuevo_Click(object sender, System.EventArgs e)
		{
			// The Navegar object is stored in the session before the redirect to the edit control
			// in insert mode.
			Session["Navegar"] = new Navegar(enumModoNavegar.FrameImagenes, "Default.aspx?IdMenu=EDEECO&IdControl=ED/ObjetivoEvaluacionEmpleadoUC&Modo=I");
            Response.Redirect("Default.aspx?IdMenu=EDEECO&IdControl=ED/ObjetivoEvaluacionEmpleadoUC&Modo=I");
		}

		private void dgObjetivoEvaluacionEmpleadoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			var ObjetivoEvaluacionEmpleado = new ObjetivoEvaluacionEmpleadoBD(Motor);
			// Cells 2, 3 and 4 must hold the employee, evaluation and objective keys, so the
			// grid's column order is relied on here. If Borrar fails, its message is shown and the
			// grid is not reloaded.
			string sCodEmpleado = e.Item.Cells[2].Text;
			string sCodEvaluacion = e.Item.Cells[3].Text;
			string sCodObjetivo = e.Item.Cells[4].Text;
			try 
			{
				ObjetivoEvaluacionEmpleado.Borrar(decimal.Parse(sCodEmpleado),  decimal.Parse(sCodEvaluacion), decimal.Parse(sCodObjetivo));
				CargarDataGrid();
			}
			catch (Exception ex) 
			{ 
				lblMensajes.Text = ex.Message;
			}
		}

		private void dgObjetivoEvaluacionEmpleadoFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string sCodEmpleado = e.Item.Cells[2].Text;
			string sCodEvaluacion = e.Item.Cells[3].Text;
			string sCodObjetivo = e.Item.Cells[4].Text;
			// Navegar points back to this filter control, and the edit URL carries the three keys
			// with Modo=U.
			Session["Navegar"] = new Navegar(enumModoNavegar.FrameImagenes, "Default.aspx?IdMenu=EDEECO&IdControl=ED/ObjetivoEvaluacionEmpleadoFltUC");
			Response.Redirect("Default.aspx?IdMenu=EDEECO&IdControl=ED/ObjetivoEvaluacionEmpleadoUC&Modo=U&CodEmpleado=" + sCodEmpleado + " &CodEvaluacion=" + sCodEvaluacion + " &CodObjetivo=" + sCodObjetivo);
		}

        private void ObjetivoEvaluacionEmpleadoFltUC_Init(object sender, System.EventArgs e)
		{
			// InitializeComponent attaches this handler before base.OnInit raises Init, so it runs
			// ahead of Load and every postback event.
			Motor = new Motor((Certificado) Page.Session["Certificado"]);
			bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
		}

        private void dgObjetivoEvaluacionEmpleadoFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows contain cmdEliminar; header, footer and pager rows are skipped.
            if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        private void btnCodEmpleado_Click(object sender, System.EventArgs e)
        {
            decimal dCodEmpleado;
            // If the text does not parse, dCodEmpleado stays 0 and the list loads evaluations for
            // CodEmpleado=0. InvariantCulture keeps a '.' separator in the SQL text.
            decimal.TryParse(txtCodEmpleado.Text, out dCodEmpleado);
            var beEvaluacionLsSel = new EvaluacionLsSel(Motor, true) { Condicion = "CodEmpleado=" + dCodEmpleado.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            beEvaluacionLsSel.CargarDatos();
            ddlCodEvaluacion.DataSource = beEvaluacionLsSel.DataSource;
            ddlCodEvaluacion.DataTextField = beEvaluacionLsSel.DataTextField;
            ddlCodEvaluacion.DataValueField = beEvaluacionLsSel.DataValueField;
            ddlCodEvaluacion.DataBind();
        }
	}
}
