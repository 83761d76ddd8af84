/*
 * Lists income and withholding certificate requests and creates new ones. The GET loads existing
 * requests and three dropdowns: person type, vigencia years and document type. The POST reloads
 * the dropdowns, checks the fields the chosen person type requires, asks the process object to
 * generate a request, and redirects to the GET. A validation failure throws ApplicationException
 * with a user-facing message, which the POST catches and shows; other exceptions propagate.
 */
using FendaNo.BD;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class CertificadoIngRetController : BaseController
    {
        private readonly CertificadoIngRetPrc _prc;
        
        public CertificadoIngRetController(BD.Motor motor) : base(motor)
        {
            _prc = new CertificadoIngRetPrc(motor);
        }

        [HttpGet]

        public async Task<IActionResult> Filtro()
        {
            CertificadoIngRetFiltroViewModel filtro = new CertificadoIngRetFiltroViewModel();
            try
            {
                filtro.Peticiones = await _prc.CargarPeticiones();
                await CargarListasFiltro();
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }            
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(CertificadoIngRetFiltroViewModel modelo)
        {
            // This call sits outside the try block, so a failure while loading the lists is not
            // turned into a message.
            await CargarListasFiltro();            
            try
            {
                decimal? codReporte = null;

                if (modelo.comando == "generar")
                {
                    // Validation runs before generation, so a request with missing required fields
                    // throws before GenerarPeticionReporte is reached.
                    ValidarDatos(modelo);
                    codReporte = await _prc.GenerarPeticionReporte(modelo);
                }

                if (codReporte.HasValue)
                {
                    AgregarMensaje("Certificado Generado", $"Se ha generado el reporte de petición de certificado de ingreso de retención con codigo {codReporte}.", "success");
                }

            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            return RedirectToAction("Filtro");
        }

        /// <summary>
        /// The required fields depend on TipoPersona, whose values 1 to 4 match the options built
        /// in CargarListaTipoPersona.
        /// </summary>
        private static void ValidarDatos(CertificadoIngRetFiltroViewModel modelo)
        {
            if (modelo == null || !modelo.TipoPersona.HasValue)
                throw new ApplicationException("Debe seleccionar el tipo de persona");            

            // A TipoPersona outside 1 to 4 matches no case and passes with no further checks.
            switch (modelo.TipoPersona)
            {
                case 1: //Docente, se exige entidad y empleado
                    if (!modelo.CodEntidad.HasValue)
                        throw new ApplicationException("Debe seleccionar una entidad");

                    if (!modelo.CodEmpleado.HasValue)
                        throw new ApplicationException("Debe seleccionar un empleado");

                    break;
                // Pensioners and representatives need a document number, vigencia and document
                // type. Entity and employee are not checked.
                case 2: //Pensionados, se exige vigencia
                case 3: //Representante, se exige vigencia
                    if (string.IsNullOrWhiteSpace(modelo.NumeroDocumento))
                        throw new ApplicationException("Debe ingresar el número de documento");

                    if (string.IsNullOrWhiteSpace(modelo.Vigencia))
                        throw new ApplicationException("Debe ingresar la vigencia");

                    if (!modelo.CodTipoDocumento.HasValue)
                        throw new ApplicationException("Debe seleccionar un tipo de documento");

                    break;
                // Beneficiaries need a document number, document type and entity. Vigencia is not
                // checked.
                case 4: //Beneficiario, se exige entidad
                    if (string.IsNullOrWhiteSpace(modelo.NumeroDocumento))
                        throw new ApplicationException("Debe ingresar el número de documento");

                    if (!modelo.CodTipoDocumento.HasValue)
                        throw new ApplicationException("Debe seleccionar un tipo de documento");

                    if (!modelo.CodEntidad.HasValue)
                        throw new ApplicationException("Debe seleccionar una entidad");

                    break;
            }
        }

        private async Task CargarListasFiltro()
        {
            CargarListaTipoPersona();
            CargarListaVigencia();
            await CargarTipoDocumentoLista();
        }

        private void CargarListaTipoPersona()
        {
            var lista = new List<SelectListItem>() 
            { 
                new SelectListItem(){Value = "1" , Text = "Docente"},
                new SelectListItem(){Value = "2" , Text = "Pensionado"},
                new SelectListItem(){Value = "3" , Text = "Representante"},
                new SelectListItem(){Value = "4" , Text = "Beneficiario MEN"},
            };

            ViewData["ListaTipoPersona"] = new SelectList(lista, "Value", "Text");
        }

        private void CargarListaVigencia()
        {
            // The newest year offered is the previous year, taken from the server's local clock.
            var anioActual = DateTime.Now.Year - 1;
            // FILTVIGATRAS sets how many years back to go, defaulting to "10". int.Parse throws
            // FormatException for a non-numeric value, and that exception is not an
            // ApplicationException.
            var aniosHaciraAtras = int.Parse(Motor.LeerConfiguracion2("FILTVIGATRAS", "10"));
            // Example: in 2025 with 10, anioActual is 2024 and Range(2014, 11) yields 2014 to
            // 2024, listed newest first. A setting below -1 gives a negative count, and Range
            // throws ArgumentOutOfRangeException.
            var listaItems = Enumerable.Range(anioActual - aniosHaciraAtras, aniosHaciraAtras + 1)
                .OrderByDescending(year => year)
                .Select(year => new SelectListItem
                {
                    Value = year.ToString(),
                    Text = year.ToString()
                });

            ViewData["ListaVigencia"] = new SelectList(listaItems, "Value", "Text");
        }

        private async Task CargarTipoDocumentoLista()
        {
            var lista = await CargarListaPE<TipoDocumento_MPP>();

            // Document types come from the PE catalogue, the same one the pensioner search uses.
            ViewData["TipoDocumentoLista"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }
    }
}
