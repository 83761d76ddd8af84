using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using EVROLIN.HG.BD;

namespace EvbeLio.Web
{
	/// <summary>
	/// Descripción breve de AjaxWS.
	/// </summary>
	public class AjaxWS : System.Web.Services.WebService
	{
		private Motor Motor;

		public AjaxWS()
		{			
			//CODEGEN: llamada requerida por el Diseñador de servicios web ASP.NET
			InitializeComponent();
		}

		#region Código generado por el Diseñador de componentes 
		
		//El Diseñador de servicios Web requiere la siguiente declaración.
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
		}

		/// <summary> 
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		
		#endregion
		
		/// <summary>
		/// Session is enabled so the Certificado stored there can build the Motor, and the field is
		/// reassigned on every call.
		/// </summary>
		[WebMethod(EnableSession=true)]
		public string SelDescripcion(string CodBusqueda, string Codigo)		
		{
			Motor = new Motor((Certificado)Session["Certificado"]);   			
			BusquedaBD BusqBD = new BusquedaBD(Motor);

            return BusqBD.Descripcion(CodBusqueda, Codigo);

		}

		/// <summary>
		/// Returns the list data set for a search code and value, built with the caller's session
		/// certificate.
		/// </summary>
		[WebMethod(EnableSession=true)]
		public DataSet SelLista(string CodBusqueda, string Codigo)		
		{			
			Motor = new Motor((Certificado)Session["Certificado"]);   			
			BusquedaBD BusqBD = new BusquedaBD(Motor);

			return BusqBD.CargarLista(CodBusqueda, Codigo);
		}
	}
}
