/*
 * Fills the controller's ViewBag with empty drop-down lists, each holding only a placeholder entry
 * and no real options.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController : PEBaseController
    {
        /// <summary>
        /// Any ViewBag key not set here reads as null from the dynamic ViewBag, so a view that
        /// expects one of these lists would get null instead of an empty list.
        /// </summary>
        private void InicializarListasOT()
        {

            // Each call builds a new SelectList, so no two keys share a list instance.
            ViewBag.ListaMotivoSolicitud = CargarSelectListVacio(true);
            ViewBag.ListaRadicacionPrevia = CargarSelectListVacio(true);
            ViewBag.ListaTipoCesantia = CargarSelectListVacio(true);
            ViewBag.ListaMotivoCesantia = CargarSelectListVacio(true);
            ViewBag.ListaCausalFallecimiento = CargarSelectListVacio(true);
            ViewBag.ListaBanco = CargarSelectListVacio(true);
            ViewBag.ListaTipoCuenta = CargarSelectListVacio(true);
            ViewBag.ListaTipoPersona = CargarSelectListVacio(true);
            ViewBag.ListaTipoDocumento = CargarSelectListVacio(true);
            ViewBag.ListaParentesco = CargarSelectListVacio(true);

            ViewBag.ListaTipoFallo = CargarSelectListVacio(true);
            ViewBag.ListaInstancia = CargarSelectListVacio(true);
            ViewBag.ListaMotivoCambioRegimen = CargarSelectListVacio(true);
            ViewBag.ListaRegimenParcial = CargarSelectListVacio(true);

            // The keys with Ben and Rpte suffixes get their own placeholder lists, apart from the
            // similarly named lists above.
            ViewBag.ListaSustitucion = CargarSelectListVacio(true);
            ViewBag.ListaTipoDocumentoBen = CargarSelectListVacio(true);
            ViewBag.ListaCiudad = CargarSelectListVacio(true);
            ViewBag.ListaParentescoBen = CargarSelectListVacio(true);

            ViewBag.ListaTipoPago = CargarSelectListVacio(true);
            ViewBag.ListaBancoBen = CargarSelectListVacio(true);
            ViewBag.ListaTipoCuentaBen = CargarSelectListVacio(true);

            ViewBag.ListaTipoDocumentoRpte = CargarSelectListVacio(true);
            ViewBag.ListaParentescoRpte = CargarSelectListVacio(true);
            ViewBag.ListaFondoPrivado = CargarSelectListVacio(true);
        }

        /// <summary>
        /// Cargar SelectList vacío, opcionalmente con un elemento por defecto
        /// </summary>
        /// <param name="agregarSeleccionar">Si es true agrega texto por defecto = "(seleccionar)"</param>
        /// <param name="texto">Texto del elemento por defecto</param>
        private SelectList CargarSelectListVacio(bool agregarSeleccionar = true, string texto = "(seleccionar)")
        {
            // When agregarSeleccionar is false this list stays empty and the result has zero
            // options.
            List<SelectListItem> items = new List<SelectListItem>();

            if (agregarSeleccionar)
            {
                // An empty Value means a form posted with the placeholder still chosen sends an
                // empty string for that field.
                items.Add(new SelectListItem
                {
                    Value = "",
                    Text = texto,
                    Selected = true
                });
            }
            // "Value" and "Text" name the SelectListItem properties that the SelectList reads for
            // each option's value and label.
            return new SelectList(items, "Value", "Text");
        }

    }
}
