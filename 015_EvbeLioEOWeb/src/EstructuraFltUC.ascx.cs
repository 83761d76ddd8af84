/*
 * Search screen for organizational structures. Buscar fills the standard filter grid with
 * structures matching the code and description text boxes, and each data row's custom button
 * becomes "Abrir". Clicking that button reads the code and name from the row's reserved columns
 * and redirects either to the tree control or to EstructurasUC. The choice depends on
 * configuration 1232, read on every Load. Init creates Motor from the session certificate before
 * any of this runs.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.BD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using IDataReader = System.Data.IDataReader;
using Modelos = EvbeLio.EO.Modelo; 

namespace EvbeLio.EO.Web
{
	/// <summary>
	/// Description: Clase de Presentación para el page que gestiona el modulo de Estructura Organigrama
	/// </summary>
	public class EstructuraFltUC : IUserControlFiltro
	{
		#region Metodos Generados

		protected Label lblMensajes;
		protected LinkButton lkbNuevo;
		protected Button btnBuscar;
		protected TextBox txtCodigo;
		protected TextBox txtDescripcion;
		protected FiltroEstandarUC FiltroEstandarUC1;

		//Conexion EVROLIN
		private Motor Motor;
        /// <summary>
        /// Load sets this flag before postback button events are handled, so it holds when Abrir is
        /// processed.
        /// </summary>
        private bool bActivarArbol; 
		
		private void Page_Load(object sender, EventArgs e)
		{
            // Configuration 1232 falls back to "N", and only "S" sends users to the tree control.
            bActivarArbol = Motor.LeerConfiguracion(1232, "N") == "S"; 
            Session["IntegracionDUE"] = "N";
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.EstructuraFltUc_Init);
			this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs, System.Web.UI.WebControls.GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
			this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
		}
		
		/// <summary>
		/// Finds the columns by reserved field name, so the result does not depend on column order.
		/// </summary>
		protected void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
		{
			//Guarda los datos en variables locales
			int vPosCodigoEstructura = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODESTRUCTURA");
			string sCodEstructura = gridViewRow.Cells[vPosCodigoEstructura].Text;

			int vPosNombreEstructura = FiltroEstandarUC1.ObtenerPosicionCamposReservados("DEPENDENCIA");
			string sNomEstructura = gridViewRow.Cells[vPosNombreEstructura].Text;
			// GridView renders an empty cell as "&nbsp;", so that text is treated as no name.
			if (sNomEstructura == "&nbsp;") sNomEstructura = string.Empty;
			// The cell text is HTML-decoded and then URL-encoded so the name travels as one
			// query-string value: "Ventas &amp; Mercadeo" becomes "Ventas+%26+Mercadeo".
			sNomEstructura = System.Web.HttpUtility.UrlEncode(System.Web.HttpUtility.HtmlDecode(sNomEstructura));

			//Realliza la navegacion
			try
			{
				using (EstructuraBD oEstructura = new EstructuraBD(Motor))
				{
					// Any exception from Seleccionar stops the navigation and is shown in
					// lblMensajes.
					oEstructura.Seleccionar(sCodEstructura);

                    // Both branches pass Nivel=1 and use the chosen code as both CodCarga and
                    // EsTotal, so the target opens with this structure as root.
                    if (bActivarArbol)
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + sNomEstructura + "&Nivel=1&EsTotal=" + sCodEstructura);
                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&Nivel=1&EsTotal=" + sCodEstructura + "&NomCarga=" + sNomEstructura);
                    }
                    else
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + sNomEstructura + "&Nivel=1&EsTotal=" + sCodEstructura);
                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + sCodEstructura + "&Nivel=1&EsTotal=" + sCodEstructura + "&NomCarga=" + sNomEstructura);
                    }
				}
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "EstructuraFltUC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "EstructuraFltUC");
			}
		}
		/// <summary>
		/// Only data rows hold the custom button; header and footer rows are skipped.
		/// </summary>
		private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				LinkButton btnAbrir = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
				btnAbrir.Enabled = true;
				btnAbrir.Visible = true;
				btnAbrir.Text = "Abrir";
			}
		}
		private void btnBuscar_Click(object sender, EventArgs e)
		{
			try
			{
				CargarDataGrid();
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "EstructuraFltUC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "EstructuraFltUC");
			}
		}
		private void CargarDataGrid()
		{
			try
			{
				using (EstructuraBD oEstructura = new EstructuraBD(Motor))
				{
					// CargarFiltro builds the query from the two text boxes, and the filter
					// control runs it and binds the grid.
					IDbCommand Comando = oEstructura.CargarFiltro(txtCodigo.Text, txtDescripcion.Text);
					FiltroEstandarUC1.CargarDatosCommand(Comando);

					GridView FiltroGrilla = (GridView)FiltroEstandarUC1.FiltroRegilla;

					//Cuando requiere configuracion especial en la grilla la hace aqui                    
					FiltroGrilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = true;
					// The delete column stays hidden, which matches Eliminar not being supported.
					FiltroGrilla.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
					FiltroGrilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
				}
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "EstructuraFltUC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "EstructuraFltUC");
			}
		}
		private void EstructuraFltUc_Init(object sender, EventArgs e)
		{
			Motor = new Motor((Certificado)Page.Session["Certificado"]);
		}
		#endregion

		public override void Configuracion()
		{
			ConfigurarBotones(true, true, true);		
		}

		public override void Exportar()
		{
			// Export is delegated to the embedded filter control.
			FiltroEstandarUC1.Exportar();
		}

		public override void Descargar(Dictionary<string, string> ParametrosReservados)
		{
			throw new NotSupportedException();
		}

		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
