/*
 * Serves the screens where staff review beneficiary changes (novedades) in the FM area: filtering
 * them, opening each one in a view for its type, approving or rejecting it, and assigning a
 * handler (sustanciador). Most GET actions fill ViewData with dropdown lists and then load one
 * record through NovedadPrc. The matching POST action refills the lists, saves through
 * GuardarNovedadApi and redirects to Filtro. If the save fails, the posted model is shown again
 * with a message. Document checks, observations and file downloads are small AJAX endpoints that
 * return JSON or partial views. Per-request state moves only through ViewData and the messages
 * that AgregarMensaje records.
 */
using System.Security.Claims;
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Logging;

namespace FendaNo.Web.Areas.FM.Controllers
{

    [Area("FM")]
    [Authorize(Policy = nameof(EnumAccionCssPolicy.GalbedexAuthorization))]
    public class NovedadBeneficiarioController : BaseController
    {
        /// <summary>
        /// Built in the constructor over the same Motor as the base controller, so each request
        /// gets its own instance. Shared by every action that reads or saves a novedad.
        /// </summary>
        public readonly NovedadPrc _novedadPrc;
        /// <summary>
        /// Used for the document validity flag and for looking up a document's metadata before
        /// download. AgregarObservaciones and CargarObservaciones build their own
        /// NovedadDocumentoPrc over Motor instead of using this field.
        /// </summary>
        public readonly NovedadDocumentoPrc _novedadDocumentoPrc;

        public NovedadBeneficiarioController(FendaNo.BD.Motor motor, ILogger<NovedadBeneficiarioController> logger)
            : base(motor)
        {
            _novedadPrc = new NovedadPrc(motor);
            _novedadDocumentoPrc = new NovedadDocumentoPrc(motor);
        }
        
        /// <summary>
        /// Shows an empty search form. Only the three dropdowns the filter needs are loaded here,
        /// and the grid stays empty until the form is posted.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            NovedadBeneficiarioViewModel filtro = new NovedadBeneficiarioViewModel();

            // If a list fails to load, the error goes into the page message and the form is still
            // shown, with that dropdown missing from ViewData.
            try
            {
                await CargarListaEstadoNovedad();
                await CargarListaTipoNovedad();
                await CargarListaTipoSolicitante();
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(filtro);
        }

        /// <summary>
        /// Runs the search. ViewData does not carry over from the GET request, so all three lists
        /// must be loaded again before the same view is rendered.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(NovedadBeneficiarioViewModel filtro)
        {
            try
            {
                await CargarListaEstadoNovedad();
                await CargarListaTipoNovedad();
                await CargarListaTipoSolicitante();

                //obtiene los roles del usuario
                var identity = (ClaimsIdentity)User.Identity;
                IEnumerable<Claim> claims = identity.Claims;
                // Checks the value of every claim, not only role claims, for the substring. Any
                // value containing it counts, so a value with extra text before or after it also
                // sets the flag.
                var rolesUsuario = claims.Where(x => x.Value.Contains("CoordAfiliacion"));             
                // The view receives "S" when at least one matching claim exists and "N" otherwise.
                // It gets a flag string, not the claims themselves.
                ViewData["EsCoordAfiliacion"] = (rolesUsuario.Count() == 0) ? "N" : "S";

                //Carga el grid filtrado
                filtro.FiltroLista = await _novedadPrc.CargarFiltroApiAsync(filtro);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(filtro);
        }

        /// <summary>
        /// Sends the user from a grid row to the action that handles that type of novedad. The type
        /// code only picks the target and is not passed on; codNovedad and codEntidad go along as
        /// route values.
        /// </summary>
        [HttpGet]
        public  IActionResult Consulta(decimal codNovedad, decimal codTipoNovedad, decimal codEntidad)
        {
            try
            {
                // The decimal code is cast straight to the enum, so a code that matches no listed
                // case falls past the switch. One example is a code with no case here, such as one
                // meant for FalloJudicial. Such a request ends at the plain Consulta view with no
                // model.
                EnumFMTipoNovedad tipoNovedad = (EnumFMTipoNovedad)codTipoNovedad;

                switch (tipoNovedad)
                {
                    case EnumFMTipoNovedad.Afiliacion:
                        return RedirectToAction("Afiliacion", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Retiro:
                        return RedirectToAction("Retiro", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Actualizacion:
                        return RedirectToAction("Actualizar", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Escolaridad:
                        return RedirectToAction("Escolaridad", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.TrasladoIPS:
                        return RedirectToAction("TrasladoIPS", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Reintegro:
                        return RedirectToAction("Reintegro", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Cambio_Beneficiarios_Entre_Cotizantes:
                        return RedirectToAction("CambioBeneficiarios", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Cambio_Tipo_Afiliacion:
                        return RedirectToAction("CambioTipoAfiliacion", new { codNovedad, codEntidad });
                    case EnumFMTipoNovedad.Terminaicion_Proteccion_Laboral:
                        return RedirectToAction("TerminacionProteccionLaboral", new { codNovedad, codEntidad });
                }
               
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }
            return View();
        }

        /// <summary>
        /// Opens an affiliation novedad for review. The dropdowns, the document repository setting
        /// and the action list are loaded before the record, so a failure in any of them skips
        /// loading the record and renders an empty model.
        /// </summary>
        public async Task<IActionResult> Afiliacion(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
                // The age is worked out here instead of being read from the record. It is computed
                // against today's date each time the page opens.
                int edad = CalcularEdad(novedad.FECHANACIMIENTO, DateTime.Today);
                novedad.EDAD = edad;
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);
        }

        /// <summary>
        /// aprobar and negar are bound from the posted form and passed to GuardarNovedadApi
        /// unchanged, which decides what the save means. The lists are reloaded first so a failed
        /// save can render the form again.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Afiliacion(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                 ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                // On success the message is recorded and the user goes back to the search page.
                // Because this is a redirect, the message must survive into the next request for
                // the Filtro page to show it.
                AgregarMensaje(EnumModoMensaje.Insertar);
                return RedirectToAction("Filtro");
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            //carga la novedad con los datos ingresados
            novedadBeneficiario.EDAD = CalcularEdad(novedadBeneficiario.FECHANACIMIENTO, DateTime.Today);
   
            return View(novedadBeneficiario);
        }

        /// <summary>
        /// Same loading sequence as Afiliacion, including the age calculation. The record is shown
        /// in the Actualizar view.
        /// </summary>
        public async Task<IActionResult> Actualizar(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
                int edad = CalcularEdad(novedad.FECHANACIMIENTO, DateTime.Today);
                novedad.EDAD = edad;
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }
          
            return View(novedad);

        }
        [HttpPost]
        public async Task<IActionResult> Actualizar(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Insertar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            // The posted model is returned, so the user's entries stay on screen after a failed
            // save. Afiliacion does the same.
            return View(novedadBeneficiario);
        }


        /// <summary>
        /// Same review load as the other types, but without the age calculation. The lists loaded
        /// by CargarListas include the withdrawal reasons the Retiro view needs.
        /// </summary>
        public async Task<IActionResult> Retiro(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);

        }
        [HttpPost]
        public async Task<IActionResult> Retiro(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);
        }
        /// <summary>
        /// Takes codNovedad but does not use it, and no Consulta case leads here. The view is
        /// rendered with no model and no lists.
        /// </summary>
        public IActionResult FalloJudicial(decimal codNovedad)
        {

            return View();
        }


        /// <summary>
        /// Loads a TrasladoIPS novedad through the same CargarListas, CargarListaAccion and record
        /// load sequence as the other detail actions.
        /// </summary>
        public async Task<IActionResult> TrasladoIPS(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);                
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);

        }

        [HttpPost]
        public async Task<IActionResult> TrasladoIPS(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);
        }


        /// <summary>
        /// Loads a Reintegro novedad for review. No age is computed for this type.
        /// </summary>
        public async Task<IActionResult> Reintegro(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);

        }
        [HttpPost]
        public async Task<IActionResult> Reintegro(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);

        }

        /// <summary>
        /// Loads an Escolaridad novedad. The record comes from the same
        /// CargarNovedadBeneficiarioApiAsync call used for every type; only the view differs.
        /// </summary>
        public async Task<IActionResult> Escolaridad(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);

        }
        [HttpPost]
        public async Task<IActionResult> Escolaridad(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);

        }

        /// <summary>
        /// Loads a novedad of type Cambio_Beneficiarios_Entre_Cotizantes for review.
        /// </summary>
        public async Task<IActionResult> CambioBeneficiarios(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);

        }
        [HttpPost]
        public async Task<IActionResult> CambioBeneficiarios(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Insertar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);
        }

        /// <summary>
        /// Also loads the affiliate type list, which only this type's view uses. The list goes into
        /// ViewData["TipoAfiliadoLista"].
        /// </summary>
        public async Task<IActionResult> CambioTipoAfiliacion(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                await CargarListaTipoAfiliado();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }
            return View(novedad);
        }
        [HttpPost]
        public async Task<IActionResult> CambioTipoAfiliacion(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                await CargarListaTipoAfiliado();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                //modifica la novedad
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Insertar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);
        }

        /// <summary>
        /// Loads a TerminacionProteccionLaboral novedad for review with the standard list sequence.
        /// </summary>
        public async Task<IActionResult> TerminacionProteccionLaboral(decimal codNovedad, decimal codEntidad)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await CargarListaAccion();
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);

        }
        [HttpPost]
        public async Task<IActionResult> TerminacionProteccionLaboral(NovedadBeneficiarioViewModel novedadBeneficiario, string aprobar, string negar)
        {
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;      
                await _novedadPrc.GuardarNovedadApi(novedadBeneficiario, aprobar, negar);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                return RedirectToAction("Filtro");
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);
        }

        /// <summary>
        /// Opens the form for creating a new end-of-labour-protection novedad. It starts from an
        /// empty model with no record loaded, and the contributor's data is filled in later by
        /// CrearTerminacionProtLaboralDocente.
        /// </summary>
        public async Task<IActionResult> CrearTerminacionProtLaboral()
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);
        }

        [HttpGet]
        public async Task<IActionResult> CrearTerminacionProtLaboralDocente(string numeroDocumento)
        {
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                novedad = await _novedadPrc.CargarDatosCotizanteProteccion(numeroDocumento);

            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }
            return View("CrearTerminacionProtLaboral", novedad);
        }

        [HttpPost]
        public async Task<IActionResult> CrearTerminacionProtLaboral(NovedadBeneficiarioViewModel novedadBeneficiario)
        {
            // Never used; the failure path renders the posted model instead.
            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();
            try
            {
                await CargarListas();
                ViewData["repoDocumentos"] = Motor.Settings.RepoDocumentos;
                await _novedadPrc.GuardarNovedadCotizanteProt(novedadBeneficiario);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                return RedirectToAction("CrearTerminacionProtLaboral");
            }
            catch (ApplicationException appEx)
            {
                AgregarMensaje(appEx);
            }            
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedadBeneficiario);
        }


        /// <summary>
        /// Keeps only states flagged "S" in ESNOVEDADBENEFICIARIO, so the filter offers beneficiary
        /// states only. The property names given to SelectList are read by name when the list
        /// renders, so renaming a model property breaks this list at run time, not at compile time.
        /// </summary>
        private async Task CargarListaEstadoNovedad()
        {
            var lista = await CargarListaFM<EstadoNovedad_MFM>(x => x.ESNOVEDADBENEFICIARIO == "S");
            ViewData["EstadoNovedadLista"] = new SelectList(lista, "CODESTADONOVEDAD", "ESTADONOVEDAD");
        }
        /// <summary>
        /// Not called by any action in this controller.
        /// </summary>
        private async Task CargarListaEstadoTramite()
        {
            var lista = await CargarListaFM<EstadoTramite_MFM>();
            ViewData["EstadoTramiteLista"] = new SelectList(lista, "CODESTADOTRAMITE", "ESTADOTRAMITE");
        }
        private async Task CargarListaTipoSolicitante()
        {
            var lista = await CargarListaFM<TipoSolicitante_MFM>();
            ViewData["TipoSolicitanteLista"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }
        private async Task CargarListaParentesco()
        {
            var lista = await CargarListaFM<Parentesco_MFM>();
            ViewData["ListaParentesco"] = new SelectList(lista, "CODPARENTESCO", "PARENTESCO");
        }
        /// <summary>
        /// Document types, sex, civil status, blood group and disability lists below come from
        /// CargarListaPE, while the others use CargarListaFM. Each one fills its own ViewData key
        /// that the views read by name.
        /// </summary>
        private async Task CargarListaTipoDocumento()
        {
            var lista = await CargarListaPE<TipoDocumento_MPP>();
            ViewData["ListaTipoDocumento"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }
        private async Task CargarListaSexo()
        {
            var lista = await CargarListaPE<Sexo_MPP>();
            ViewData["ListaSexo"] = new SelectList(lista, "CODSEXO", "SEXO");
        }
        private async Task CargarListaEstadoCivil()
        {
            var lista = await CargarListaPE<EstadoCivil_MPP>();
            ViewData["ListaEstadoCivil"] = new SelectList(lista, "CODESTADOCIVIL", "ESTADOCIVIL");
        }
        private async Task CargarListaGrupoSanguineo()
        {
            var lista = await CargarListaPE<GrupoSanguineo_MPP>();
            ViewData["ListaGrupoSanguineo"] = new SelectList(lista, "CODGRUPOSANGUINEO", "GRUPOSANGUINEO");
        }
        private async Task CargarListaTipoDiscapacidad()
        {
            var lista = await CargarListaPE<TipoDiscapacidad_MPP>();
            ViewData["ListaTipoDiscapacidad"] = new SelectList(lista, "CODTIPODISCAPACIDAD", "TIPODISCAPACIDAD");
        }
        private async Task CargarListaGradoDiscapacidad()
        {
            var lista = await CargarListaPE<GradoDiscapacidad_MPP>();
            ViewData["ListaGradoDiscapacidad"] = new SelectList(lista, "CODGRADODISCAPACIDAD", "GRADODISCAPACIDAD");
        }
        //Require seleccionar solo los tipos aplicables para beneficiarios
        private async Task CargarListaTipoNovedad()
        {
            // Uses the same "S" flag as the state list, so only novedad types that apply to
            // beneficiaries are offered.
            var lista = await CargarListaFM<TipoNovedad_MFM>(x => x.ESNOVEDADBENEFICIARIO == "S");
            ViewData["TipoNovedadLista"] = new SelectList(lista, "CODTIPONOVEDAD", "TIPONOVEDAD");
        }

        //Cargar la lista para poder asignar sustanciador
        private async Task CargarListaUsuariosRolEspecifico()
        {
            // Keeps users whose ROL is exactly "GestorAfiliaciones". The user name serves as both
            // the value and the text of each option, so the chosen value posted back is the user
            // name.
            var lista = await CargarListaFM<RolUsuario_MH>(x => x.ROL == "GestorAfiliaciones");
            ViewData["RolUsuarioEspecifLista"] = new SelectList(lista, "USUARIO", "USUARIO");
        }
        //Lista tipo de afiliado para cargar los afiliados para cambio de tipo
        private async Task CargarListaTipoAfiliado()
        {
            var lista = await CargarListaFM<TipoAfiliado_MFM>();
            ViewData["TipoAfiliadoLista"] = new SelectList(lista, "CODTIPOAFILIADO", "TIPOAFILIADO");
        }
        //Lista de motivo de rechazo
        private async Task CargarListaMotivoRechazo()
        {
			// Rejection reasons for the detail views. The list is loaded on every detail and save
			// request through CargarListas.
			var lista = await CargarListaFM<MotivoRechazoNovedad_MFM>();
            ViewData["MotivoRechazoLista"] = new SelectList(lista, "CODMOTIVO", "MOTIVO");
        }
        //Lista de Tipo de fallo
        private async Task CargarListaTipoFallo()
        {
            var lista = await CargarListaFM<TipoFallo_MFM>();
            ViewData["TipoFalloLista"] = new SelectList(lista, "CODTIPOFALLO", "TIPOFALLO");
        }

        /// <summary>
        /// The body has no await, so it runs synchronously and stores whatever GetConfiguracion
        /// returns in ViewData["GetConfig"].
        /// </summary>
        private async Task getConfig()
        {
            ViewData["GetConfig"] = _novedadPrc.GetConfiguracion();
        }
        /// <summary>
        /// Fills every dropdown that the detail views share. The calls run one after another on the
        /// same ViewData, and an exception in any of them stops the rest, so the later lists are
        /// then missing.
        /// </summary>
        private async Task CargarListas()
        {
            await CargarListaParentesco();
            await CargarListaTipoDocumento();
            await CargarListaSexo();
            await CargarListaEstadoCivil();
            await CargarListaGrupoSanguineo();
            await CargarListaTipoDiscapacidad();
            await CargarListaGradoDiscapacidad();
            await CargarListaMotivoRechazo();
            await CargarListaTipoFallo();
            await CargarMotivoRetiroLista();
            getConfig();
        }

        /// <summary>
        /// AJAX endpoint for marking one document of a novedad as valid or not. The caller reads
        /// IND: 1 means saved, and 0 means failed, with the exception text in MEN.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> ActualizarDocumento(decimal codNovedad, decimal codTipoDocumento, string esValido, decimal codEntidad)
        {

            try
            {
                await _novedadDocumentoPrc.ActualizarEsValidoApi(codNovedad, codTipoDocumento, esValido, codEntidad);
                return Json(new { IND = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { IND = 0, MEN = ex.Message });
            }
        }

        /// <summary>
        /// Saves an observation on a document and answers with the same IND/MEN JSON shape as
        /// ActualizarDocumento.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AgregarObservaciones(DocumentoObservacionNovedad documentoObservacion)
        {
            try
            {
                var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor);
                
                await novedadDocumentoPrc.InsertarObservacionesApiAsync(documentoObservacion);

                return Json(new { IND = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { IND = 0, MEN = ex.Message });
            }
        }

        /// <summary>
        /// Returns the document observations partial. If loading fails, the partial still renders,
        /// with an empty model and the error in ViewBag.MensajeError, so the calling page always
        /// gets HTML back.
        /// </summary>
        public async Task<ActionResult> CargarObservaciones(decimal codNovedad, decimal codTipoDocumento, decimal codEntidad)
        {
            var novedadDocumentoObservaciones = new NovedadDocumentoObservaciones();
            try
            {
                var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor);
                novedadDocumentoObservaciones = await novedadDocumentoPrc.CargarDocumentoAsync(codNovedad, codTipoDocumento, codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_NovedadDocumentoObs", novedadDocumentoObservaciones);
        }

        /// <summary>
        /// Returns the observation history of a novedad as a partial view. It falls back to an
        /// empty list plus ViewBag.MensajeError when loading fails.
        /// </summary>
        public async Task<ActionResult> CargarNovedadObservacion(decimal codNovedad, decimal codEntidad)
        {
            var novedadObservacionLista = new List<NovedadObservacion_MFM>();
            try
            {
                novedadObservacionLista = await _novedadPrc.SeleccionarNovedadObservacionApiAsync(codNovedad, codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_NovedadObservacionDet", novedadObservacionLista);
        }
        /// <summary>
        /// Adds a general observation to a novedad and reports the result as IND/MEN JSON.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AgregarNovedadObservacion(decimal codNovedad, string observacion, decimal codEntidad)
        {
            try
            {
                await _novedadPrc.InsertarNovedadObservacionApiAsync(codNovedad, observacion, codEntidad);
                return Json(new { IND = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { IND = 0, MEN = ex.Message });
            }
        }

        /// <summary>
        /// Streams a stored document to the browser. The metadata is read first, because the stored
        /// NOMBRE locates the file under the Beneficiario folder and also sets the content type.
        /// NOMBREORIGINAL becomes the download file name.
        /// </summary>
        public async Task<IActionResult> CargarDocumento(decimal codNovedad, decimal codTipoDocumento, decimal codEntidad)
        {
            try {
                var novedadDocumento = await _novedadDocumentoPrc.SeleccionarApiAsync(codNovedad, codTipoDocumento, codEntidad);

                // A missing record becomes an ApplicationException. Like any download error, it is
                // caught below and returned as plain text instead of a file.
                if (novedadDocumento == null)
                    throw new ApplicationException($"Error cargando el documento. Noveda {codNovedad}, Tipo Documento {codTipoDocumento}");

                var novedadDocumentoNasPrc = new NovedadDocumentoNasPrc(Motor);

                var stream = novedadDocumentoNasPrc.DescargarDocumento(codNovedad, EnumNovedadCarpeta.Beneficiario, novedadDocumento.NOMBRE);
                var contentType = MimeTypes.GetContentType(novedadDocumento.NOMBRE);                
                return File(stream, contentType, novedadDocumento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        //Lista para asignar sustanciador
        public async Task<IActionResult> TraerNovedadeSustanciador()
        {
            // Shows the filter for picking novedades to assign. It loads the same lists as Filtro,
            // plus the users who can be assigned.
            NovedadBeneficiarioViewModel filtro = new NovedadBeneficiarioViewModel();

            try
            {
                await CargarListaEstadoNovedad();
                await CargarListaTipoNovedad();
                await CargarListaTipoSolicitante();
                await CargarListaUsuariosRolEspecifico();
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(filtro);
        }

        //Filtro de la candidata a sustanciador
        [HttpPost]
        public async Task<IActionResult> TraerNovedadeSustanciador(NovedadBeneficiarioViewModel filtro)
        {
            try
            {
                await CargarListaEstadoNovedad();
                await CargarListaTipoNovedad();
                await CargarListaTipoSolicitante();
                await CargarListaUsuariosRolEspecifico();

                //Carga el grid filtrado
                filtro.FiltroLista = await _novedadPrc.CargarFiltroAsync(filtro);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(filtro);
        }

        //Detalle de la novedad para poder asignar sustanciador
        [HttpGet]
        public async Task<IActionResult> AsignarNovSustanciador(decimal codNovedad, decimal codTipoNovedad, decimal codEntidad)
        {

            // These loads sit outside the try block. An exception here is not turned into a page
            // message and ends the request.
            await CargarListas();
            await CargarListaUsuariosRolEspecifico();

            NovedadBeneficiarioViewModel novedad = new NovedadBeneficiarioViewModel();

            EnumFMTipoNovedad tipoNovedad = (EnumFMTipoNovedad)codTipoNovedad;

            try
            {
                novedad = await _novedadPrc.CargarNovedadBeneficiarioApiAsync(codNovedad, codEntidad);
                // Stores the enum member name as the type text. A code that is not a defined
                // member gives its number as text, so code 99 becomes "99".
                novedad.TIPONOVEDAD = tipoNovedad.ToString();
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);
        }

        //Grabar sustanciador
        [HttpPost]
        public async Task<IActionResult> AsignarNovSustanciador(NovedadBeneficiarioViewModel novedad)
        {
            var sustanciador = novedad.USUARIOASIGNADO;

            try
            {
                await _novedadPrc.AsignarSustanciadorApiAsync(novedad.CODNOVEDAD, sustanciador);
                AgregarMensaje(EnumModoMensaje.Insertar);
            }
            catch (Exception x)
            {
                AgregarMensaje(x);
            }

            return View(novedad);
        }
        /// <summary>
        /// Counts whole years. It takes the difference of the years, then subtracts one if this
        /// year's birthday has not come yet. For example, with a year difference of 14, a birth
        /// month of 8 and day 15, and today in month 8 on day 14, the day check makes it 13. On day
        /// 15 it stays 14.
        /// </summary>
        public int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            int edad = hoy.Year - fechaNacimiento.Year;
            if (hoy.Month < fechaNacimiento.Month || (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
                edad--;

            return edad;
        }
        
        //Carga para motivo de retiro
        private async Task CargarMotivoRetiroLista()
        {
            var lista = await CargarListaFM<MotivoRetiroBeneficiario_MFM>();
            ViewData["MotivoRetiroLista"] = new SelectList(lista, "CODMOTIVORETIROBENEFICIARIO", "MOTIVORETIROBENEFICIARIO");
        }

        /// <summary>
        /// Builds a fixed action list instead of reading one from the database: a "(Seleccionar)"
        /// placeholder followed by Devolver and Rechazar with the codes the views post. Task.Run
        /// only wraps this synchronous work so it can be awaited like the other loaders.
        /// </summary>
        private async Task CargarListaAccion()
        {
            await Task.Run(() =>
            {
                List<SelectListItem> listItems = new List<SelectListItem>();
                listItems.Add(new SelectListItem()
                {
                    Text = "(Seleccionar)",
                    Value = ""
                });
                listItems.Add(new SelectListItem()
                {
                    Text = "Devolver",
                    Value = "3"
                });
                listItems.Add(new SelectListItem()
                {
                    Text = "Rechazar",
                    Value = "4"
                });

                ViewData["AccionesLista"] = listItems;
            });
        }
    }
}
