/*
 * Serves the AH area's pages for query-manager records: list, create, edit, delete and file
 * generation. Each action hands the work to one GestorConsultaPrc, which is built from the
 * injected Motor. Page actions catch any exception, report it through AgregarMensaje and render a
 * view again, while a successful save redirects to Filtro. Eliminar and GenerarArchivo answer JSON
 * with success 1 or 0, plus the exception message on failure. Callers must therefore read the
 * body, because both outcomes come back as HTTP 200.
 */
using System;
using System.Collections.Generic;
using FendaNo.Modelo.AH;
using FendaNo.Proceso.AH;
using FendaNo.BD;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Comun;


namespace FendaNo.Web.Areas.AH.Controllers
{
    [Area("AH")]
    [Authorize(Policy = "GalbedexAuthorization")]

    public class GestorConsultaController : FendaNo.Web.Controllers.BaseController
    {
        /// <summary>
        /// Built in the constructor from the same Motor that goes to the base class, so this
        /// process object and the base controller share it.
        /// </summary>
        public readonly GestorConsultaPrc _gestorConsultaPrc;
        public GestorConsultaController(Motor motor) : base(motor)
        {
            _gestorConsultaPrc =  new GestorConsultaPrc(motor);
        }

       

        /// <summary>
        /// Loads the whole list with no filter values. PuedeCrear is set before the load, so the
        /// view still gets it if the load throws; in that case the view receives a null list.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            List<GestorConsulta_MFM> lista = null;

            try
            {
                ViewData["PuedeCrear"] = EstaEnRol("Administrador");
                lista = await _gestorConsultaPrc.CargarFiltro();
              
         
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(lista);
        }

        /// <summary>
        /// Create and edit share the Editar view. Modo "I" marks an insert and "U" marks an update,
        /// so the posted model tells the view which mode it is in.
        /// </summary>
        public IActionResult Crear()
        {
          
            var modelo = new GestorConsultaEditarViewModel
            {
                Modo = "I"
            };
            return View(nameof(Editar), modelo);
           
        }

        [HttpPost]
        public async Task<IActionResult> Crear(GestorConsultaEditarViewModel modelo)
        {
            try
            {                       
                
                await _gestorConsultaPrc.Insertar(modelo);
                AgregarMensaje(Modelo.AH.EnumModoMensaje.Insertar);
                return RedirectToAction(nameof(Filtro));
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Reached only after a failure, so the user sees the posted values again in the Editar
            // view.
            return View(nameof(Editar), modelo);
        }

        public async Task<IActionResult> Editar(decimal codGestorConsulta)
        {
            GestorConsultaEditarViewModel modeloView = null;

            try
            {
                // The lookup takes a model with only the key filled in, not the bare number.
                modeloView = await _gestorConsultaPrc.SeleccionarParaView(new GestorConsulta_MFM
                {
                    CODGESTORCONSULTA = codGestorConsulta
                });

         

                // Set after loading so that the form posts back as an update.
                modeloView.Modo = "U";

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modeloView);
        }
    
        [HttpPost]
        public async Task<IActionResult> Editar(GestorConsultaEditarViewModel modelo)
        {
            try
            {

                await _gestorConsultaPrc.Actualizar(modelo);
                AgregarMensaje(Modelo.AH.EnumModoMensaje.Actualizar);
                return RedirectToAction(nameof(Filtro));
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Renders the default Editar view with the posted model after a failed update, keeping
            // the user's input.
            return View(modelo);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Eliminar(decimal codGestorConsulta)
        {
            try
            {
                // Like the lookup in Editar, deletion takes a model that carries only the key.
                await _gestorConsultaPrc.Eliminar(new GestorConsulta_MFM {CODGESTORCONSULTA = codGestorConsulta});

                return Ok(new {success = 1});
            }
            catch (Exception ex)
            {
                return Ok(new {success = 0, message = ex.Message});
            }

        }

        
        /// <summary>
        /// Only starts generation by key; the response says nothing about the file except success
        /// or the error text.
        /// </summary>
        public async Task<IActionResult> GenerarArchivo(decimal codGestorConsulta)
        {
    

            try
            {
             
               await _gestorConsultaPrc.GenerarArchivo(codGestorConsulta);

               return Ok(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { success = 0, message = ex.Message });
            }

        }
    }
}
