/*
 * Fills the ViewBag with the dropdown option lists a request form's view needs. The request-motive
 * and prior-filing lists are loaded on every call. Every other list is loaded only when its
 * section's flag in the request's form control is "S".
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.WebPages;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web;
using EvbeLio.PE.Web.Controllers;
using System.Runtime.Serialization.Json;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController : PEBaseController
    {
        /// <summary>
        /// Reads the request and writes only ViewBag entries. A section whose flag is off leaves
        /// its ViewBag keys unset.
        /// </summary>
        private void CargarListasOT(OTSustanciacion_DTO solicitud)
        {
            var formCtrl = solicitud.FormCtrl.FormOnOff;

            // Desplegables
            ViewBag.ListaMotivoSolicitud        = ListaMotivoSolicitud(solicitud.CodTipoPrestacion ?? 0, solicitud.CodSubTipoPrestacion ?? 0, solicitud.CodTipoTramite ?? 0);

            ViewBag.ListaRadicacionPrevia       = ListaRadicacionPrevia(solicitud.CodEmpleado, solicitud.CodSubTipoPrestacion ?? 0);

            // A flag matches only the exact string "S". Null, "N", lowercase "s" or any other
            // value skips the section.
            if (formCtrl.SUSTITUCION == "S")
            {
                // The regime-change motives are looked up from the cesantía type already on the
                // request.
                ViewBag.ListaMotivoCambioRegimen    = ListaMotivoCambioRegimen(solicitud.Cesantia.CodTipoCesantia);
                // Built through CargarSelectListVacio with the "(seleccionar)" prompt instead of a
                // catalogue lookup.
                ViewBag.ListaSustitucion            = CargarSelectListVacio(true
                                                                    , "(seleccionar)");
            }

            if (formCtrl.CESANTIA == "S")
            {
                ViewBag.ListaTipoCesantia           = ListaTipoCesantia();
            }

            if (formCtrl.AUXILIO == "S")
            {
                ViewBag.ListaCausalFallecimiento    = ListaCausalFallecimiento();
            }


            if (formCtrl.INFOFINANCIERA == "S")
            {
                ViewBag.ListaBanco                  = ListaBanco(0);
                ViewBag.ListaTipoCuenta             = ListaTipoCuenta(0);
            }

            if (formCtrl.RPTEXAPODERADO == "S")
            {
                ViewBag.ListaTipoPersona            = ListaTipoPersona();
                // Each section passes its own key string, so representative, ruling and
                // beneficiary documents and kinships land in separate ViewBag entries.
                ViewBag.ListaTipoDocumento          = ListaTipoDocumento("PREOT_TDC_RPTE");
                ViewBag.ListaParentesco             = ListaParentesco("PREOT_PC_RPTE");
            }

            if (formCtrl.FALLO == "S")
            {
                ViewBag.ListaTipoDocumentoFallo     = ListaTipoDocumento("PREOT_TDC_FALLO");
                ViewBag.ListaTipoFallo              = ListaTipoFallo();
                ViewBag.ListaInstancia              = ListaInstancia();
            }

            if (formCtrl.BENEFICIARIOS == "S")
            {
                ViewBag.ListaTipoDocumentoBen       = ListaTipoDocumento("PREOT_TDC_BEN");
                ViewBag.ListaCiudad                 = ListaCiudad();
                ViewBag.ListaParentescoBen          = ListaParentesco("PREOT_PC_BEN");
                ViewBag.ListaTipoPago               = ListaTipoPago();
                ViewBag.ListaTipoDocumentoRpte      = ListaTipoDocumento("PREOT_TDC_BENRPTE");
                ViewBag.ListaParentescoRpte         = ListaParentesco("PREOT_PC_BENRPTE");
            }

            if (formCtrl.FONDOSPRIVADOS == "S")
            {
                ViewBag.ListaFondoPrivado           = ListaFondoPrivado();
            }

        }
    }
}
