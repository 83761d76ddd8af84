/*
 * Web Forms page that writes a data dictionary for one module straight into the response. On the
 * button click it queries the Oracle comment views, and for type D also the column view. It then
 * writes either COMMENT ON statements (type C) or one HTML table per table (type D), and ends the
 * response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;

namespace EvbeLio.Test
{
	/// <summary>
	/// Descripción breve de ManualTecnico.
	/// </summary>
	public partial class ManualTecnico : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList ddlModulo;
		protected System.Web.UI.WebControls.Button btnGenerar;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.DropDownList ddlTipo;

		private Motor Motor;

		private void Page_Load(object sender, System.EventArgs e)
		{ 
			// Built on every request, postbacks included. Load runs before the button's click
			// event, so btnGenerar_Click can use it.
			Motor = new Motor((Certificado)Session["Certificado"]);
		}

		#region Código generado por el Diseñador de Web Forms
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: llamada requerida por el Diseñador de Web Forms ASP.NET
			//
			InitializeComponent();
			// Handlers are wired before base.OnInit raises Init, so ManualTecnico_Init is attached
			// in time to run.
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.btnGenerar.Click += new System.EventHandler(this.btnGenerar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.ManualTecnico_Init);
		}
		#endregion

		private void ManualTecnico_Init(object sender, EventArgs e)
		{
		
		}

		private void btnGenerar_Click(object sender, System.EventArgs e)
		{
			string sAnterior = "";
			string sModulo = "";
			string sTipo = "";
			IDbConnection Conexion = Motor.CrearConnection();
			IDbCommand Comando = Motor.CrearCommand(Conexion);

			// Single quotes are doubled because the module text is spliced into quoted LIKE
			// patterns below.
			sModulo = ddlModulo.SelectedItem.Text.Replace("'", "''");
			sTipo = ddlTipo.SelectedValue;

			if (sTipo == "D")
				Response.Write("<LINK href=\"DicDatos.css\" type=\"text/css\" rel=\"stylesheet\">");

			// Both queries keep tables whose names end in T plus the module and drop those ending
			// in TT plus it. For module AB, XTAB is kept and XTTAB is dropped. Type D also joins
			// user_tab_columns for nullability and data type.
			if (sTipo == "C")
				Comando.CommandText = "select t.Table_Name,t.Comments TComments,c.Column_Name, c.Comments CComments from user_tab_comments t,user_col_comments c where t.Table_Name = c.Table_Name  and t.Table_name like '%T" + 
					sModulo + "' AND t.Table_name NOT like '%TT" +  sModulo + "'";
			else
				Comando.CommandText = "select t.Table_Name,t.Comments TComments,c.Column_Name, c.Comments CComments,cl.Nullable,cl.Data_Type from user_tab_comments t,user_col_comments c,user_tab_columns cl where t.Table_Name = c.Table_Name  and t.Table_Name = cl.Table_Name  and c.Column_Name = cl.Column_name and t.Table_name like '%T" + 
					sModulo + "' AND t.Table_name NOT like '%TT" +  sModulo + "'";
			
			Conexion.Open();
			IDataReader reader = Motor.EjecutarReader(Comando);
			
			// Rows are grouped by comparing each table name with the previous row's, held in
			// sAnterior, and a header is written whenever it changes.
			while (reader.Read())
			{
				if (sTipo == "C")
				{					
					if (sAnterior != reader["Table_name"].ToString())
					{
						Response.Write("<BR>-----------  " + HttpUtility.HtmlEncode(reader["Table_name"].ToString()) + " ---------<BR>");
						Response.Write(string.Format("COMMENT ON TABLE {0} IS '{1}';<BR><BR>", HttpUtility.HtmlEncode(reader["Table_name"].ToString()), HttpUtility.HtmlEncode(reader["TComments"].ToString())));
						sAnterior = reader["Table_name"].ToString();
					}

					Response.Write(string.Format("COMMENT ON COLUMN {0}.{1} IS '{2}';<BR>", HttpUtility.HtmlEncode(reader["Table_name"].ToString()), 
						HttpUtility.HtmlEncode(reader["Column_Name"].ToString()), HttpUtility.HtmlEncode(reader["CComments"].ToString())));
				}
				else
				{														
					if (sAnterior != reader["Table_name"].ToString())
					{
						// Closes the previous table before opening the next one. This is skipped
						// for the first table because sAnterior starts empty.
						if (sAnterior != "") Response.Write("</TABLE><BR><BR>");						
						Response.Write(string.Format("<TABLE style=\"WIDTH: 770px\"  class=\"Tabla\" ><TR class=\"NombreTab\"><TD style=\"WIDTH: 100%\"  colSpan=\"4\" >{0}</TD></TR><TR class=\"ComentarioTab\"><TD style=\"WIDTH: 100%\" colSpan=\"4\" >{1}</TD></TR><TR ><TD class=\"EncabezadoCol\">Columna</TD><TD class=\"EncabezadoCol\">Descripción</TD><TD class=\"EncabezadoCol\">Nulo</TD><TD class=\"EncabezadoCol\">Tipo dato</TD></TR>", HttpUtility.HtmlEncode(reader["Table_name"].ToString()), HttpUtility.HtmlEncode(reader["TComments"].ToString())));
						sAnterior = reader["Table_name"].ToString();
					}

					Response.Write(string.Format("<TR ><TD class=\"NombreCol\">{0}</TD><TD class=\"ComentCol\">{1}</TD><TD class=\"NullabCol\">{2}</TD><TD class=\"DatatyCol\">{3}</TD></TR>", 
						HttpUtility.HtmlEncode(reader["Column_Name"].ToString()), HttpUtility.HtmlEncode(reader["CComments"].ToString()), HttpUtility.HtmlEncode(reader["Nullable"].ToString()), HttpUtility.HtmlEncode(reader["Data_Type"].ToString())));
				}
			}

			// Closes the last table, but only if at least one row was written.
			if (sAnterior != "" && sTipo == "D") Response.Write("</TABLE><BR><BR>");

			reader.Close();
			reader.Dispose();
			Conexion.Close();
			Comando.Dispose();
			Conexion.Dispose();
			// Ends the response so the page markup is not rendered after the written output.
			Response.End();
		}
	}
}
