/*
 * Serves a general validation page and an affiliate synchronisation page that compares schemas.
 * Each action first checks membership in the "ValidacionGeneral" role and turns a missing role
 * into an exception shown through AgregarMensaje. ValidacionGeneralPrc also receives the
 * configuration, while SincronizarAfiliadoPrc gets only the motor. The synchronisation GET fills
 * its model in place. The POST syncs only for the "Sincronizar" value and then redirects back to
 * the GET, which reloads the comparison.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.AH;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;


namespace FendaNo.Web.Areas.AH.Controllers
{
    [Area("AH")]
    public class ValidacionGeneralController : BaseController
    {
        private readonly ValidacionGeneralPrc _validacionGeneralPrc;
        private readonly SincronizarAfiliadoPrc _sincronizacionAfiliado;
        public ValidacionGeneralController(BD.Motor motor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(motor)
        {
            _validacionGeneralPrc = new ValidacionGeneralPrc(motor, configuration);
            _sincronizacionAfiliado = new SincronizarAfiliadoPrc(motor);
        }
        public async Task<IActionResult> Validar()
        {
            ValidacionGeneral_M modelo = new ValidacionGeneral_M();

            try
            {
                // When the role check fails, the view still renders, with the empty model created
                // above.
                if (!EstaEnRol("ValidacionGeneral"))
                    throw new ApplicationException("No tiene permisos para acceder a esta funcionalidad.");

                // Traemos el modelo con la carga para la página
                modelo = await _validacionGeneralPrc.CargarValidacionGeneral();                  
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        //Validacion Entre Esquemas AFILIADOS
        [HttpGet]
        public async Task<IActionResult> SincronizarAfiliadoTFM()
        {
            ValidarAfiliacion_M modelo = new ValidarAfiliacion_M();

            try
            {
                if (!EstaEnRol("ValidacionGeneral"))
                    throw new ApplicationException("No tiene permisos para acceder a esta funcionalidad.");


                // Traemos el modelo con la carga para la página
                await _sincronizacionAfiliado.TraerAfiliadosEsquemas(modelo);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }


            return View(modelo);
        }
        [HttpPost]
        public async Task<IActionResult> SincronizarAfiliadoTFM(ValidarAfiliacion_M modelo, string sincronizar)
        {
            try
            {
                if (!EstaEnRol("ValidacionGeneral"))
                    throw new ApplicationException("No tiene permisos para acceder a esta funcionalidad.");

                // Any other submit value, or a null model, skips the sync but still redirects.
                if (sincronizar == "Sincronizar" && modelo != null)
                    await _sincronizacionAfiliado.SincronizarAfiliados(modelo);

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }


            // Relative redirect back to the GET action. Messages added by AgregarMensaje are shown
            // after it only if the base controller keeps them across requests.
            return Redirect("SincronizarAfiliadoTFM");
        }
    
    }




}
