/*
 * Serves a user's notes as a full page and as partial views. Each action that reads notes opens a
 * NotasUsuarioPrc over the shared Motor, calls Buscar with the fixed "2" argument, and puts the
 * resulting list in ViewBag.Notas for the named view. The POST actions require an anti-forgery
 * token. The try-wrapped actions store failures in ViewBag.ErrorMensaje and still return their
 * partial view.
 */
using EVROLIN.HG.Proceso;
using EVROLIN.NTS.MD;
using System;
using System.Threading.Tasks;
using System.Web.Mvc;


namespace EVROLIN.HG.Web.Controllers
{
    #region Notas

    /// <summary>
    /// Controlador que encapsula la lógica de acceso a los datos de las acciones. 
    /// </summary>
    public class NotasController : HGBaseController
    {
        #region Acciones basicas
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base hook runs before NoImplementaNavegacion, so base setup is in place when it
            // is called for every action here.
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        /// <remarks>
        ///     /// <NombreAccion>Index</NombreAccion>     
        ///     /// <Fecha>23/10/2021</Fecha> 
        ///     /// <Descripcion>Buscar la notas para el usuario conectado</Descripcion>  
        /// </remarks>
        public async Task<ActionResult> Index()
        {
            string Usuario = Motor.Certificado.Usuario;            

            // The using block disposes the process object once the search has finished.
            using (NotasUsuarioPrc Nota = new NotasUsuarioPrc(Motor))
            {
                // An empty Notas model is passed, so no filter values from the request reach the
                // search. Unlike the POST actions, a failure here is not caught.
                var lista = await Nota.Buscar("2", new Notas());
                this.ViewBag.Notas = lista;
            }

            return View();
        }

        /// <summary>
        ///     /// <NombreAccion>Lista</NombreAccion>     
        ///     /// <Fecha>23/10/2021</Fecha> 
        ///     /// <Descripcion>Buscar la notas para el usuario conectado</Descripcion>  
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<PartialViewResult> Lista(string Index, string Nuevo, string Origen, int Cantidad = 0)
        {
            try
            {

                using (NotasUsuarioPrc Nota = new NotasUsuarioPrc(Motor))
                {
                    var Modelo = new Notas();
                    var lista = await Nota.Buscar("2", Modelo);
                    this.ViewBag.Notas = lista;
                    // Origen, Nuevo and Index are echoed back unchanged for the _Notas view; Nuevo
                    // is exposed as PopUp.
                    this.ViewBag.Origen = Origen;
                    this.ViewBag.PopUp = Nuevo;
                    this.ViewBag.Index = Index;
                }
            }
            catch (Exception ex)
            {
                // The exception is handed to EventoCatch, and the message it returns is shown by
                // the same partial view instead of the list.
                this.ViewBag.ErrorMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "NotaController");
            }
            return PartialView("_Notas");

        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<PartialViewResult> ListaPop(string Index, string Nuevo, string Origen, int Cantidad = 0)
        {
            try
            {
                // Set before the search, so the view gets Cantidad even if the search throws; it
                // is 0 when the form omits it.
                this.ViewBag.Cantidad = Cantidad;
                using (NotasUsuarioPrc Nota = new NotasUsuarioPrc(Motor))
                {
                    var Modelo = new Notas();
                    var lista = await Nota.Buscar("2", Modelo);
                    this.ViewBag.Notas = lista;
                    this.ViewBag.Origen = Origen;
                    this.ViewBag.PopUp = Nuevo;
                    this.ViewBag.Index = Index;
                }
            }
            catch (Exception ex)
            {
                this.ViewBag.ErrorMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "NotaController");
            }
            return PartialView("_PopUpNotas");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public PartialViewResult Crear(string Origen, string Nuevo)
        {
            // No data is loaded; the create form only receives Origen and Nuevo, with Nuevo under
            // its own name rather than PopUp.
            this.ViewBag.Origen = Origen;
            this.ViewBag.Nuevo = Nuevo;
            return PartialView("_Crear");
        }

        #region Buscar

        /// <summary>
        ///     /// <NombreMetodo>Buscar</NombreMetodo>     
        ///     /// <Fecha>23/10/2021</Fecha> 
        ///     /// <Descripcion>Buscar la notas para el usuario conectado</Descripcion>  
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<PartialViewResult> Buscar(Notas datosForm)
        {
            try
            {
                using (NotasUsuarioPrc Nota = new NotasUsuarioPrc(Motor))
                {
                    // Truncation drops the fractional part toward zero before the search, e.g.
                    // 12.7 becomes 12 and -3.5 becomes -3.
                    datosForm.CODNOTA = Math.Truncate(datosForm.CODNOTA);
                    var lista = await Nota.Buscar("2", datosForm); ;
                    this.ViewBag.Notas = lista;
                }
            }
            catch (Exception ex)
            {
                this.ViewBag.ErrorMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "NotaController");
            }
            return PartialView("_Buscar");
        }

        #endregion
        #endregion
    }
    #endregion
}
