using System;

namespace EvbeLio.Web
{
	public class Ingresar : System.Web.UI.Page
	{
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Código generado por el Diseñador de Web Forms
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so Page_Load is subscribed before Init is
		/// raised and the page reaches Load.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: llamada requerida por el Diseñador de Web Forms ASP.NET.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
