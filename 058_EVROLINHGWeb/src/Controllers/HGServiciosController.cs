/*
 * Base MVC controller that lazily builds a Motor from the session's Certificado and lets derived
 * actions switch off navigation in the view.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Web;
using System.Web.Mvc;

namespace EVROLIN.HG.Web.Controllers
{
	public class HGServiciosController : Controller
	{
		private Motor motor;

		protected Motor Motor
		{
			get
			{
				// Returns null while the session holds no certificate; once built, the same Motor
				// is reused for this controller instance.
				if ((motor == null) && (Session["Certificado"] != null))
				{
					motor = new Motor((Certificado)Session["Certificado"]);
				}
				return motor;
			}
		}

		protected void NoImplementaNavegacion()
		{
			ViewBag.HG_ImplementaNavegacion = false;
		}
	}
}
