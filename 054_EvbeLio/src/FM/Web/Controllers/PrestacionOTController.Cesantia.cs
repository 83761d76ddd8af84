/*
 * Builds the drop-down options for the separation-payment (cesantía) forms and serves some of them
 * as JSON for cascading selects. Reason lists are narrowed by comma-separated code lists read from
 * configuration, with one setting per separation type, and by the phase of each reason row. Two
 * JSON endpoints wrap PrestacionOTPrc calls and report success or the exception message through
 * ExitoDto and ErrorDto.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.FM.Web.Controllers
{
    // Controlador para manejar la lógica de Prestaciones OT
    public partial class PrestacionOTController : PEBaseController
    {


        // Carga la lista de tipos de cesantía en el ViewBag
        private void CargarListaTipoCesantia()
        {
            var lstTipoCesantia = CargarListaPE<PresOTTipoCes_TPE>();
            ViewBag.ListaTipoCesantia = CargarSelectList(lstTipoCesantia, "CODTIPOCES", "TIPOCES", true);
        }

        [HttpGet]
        public ActionResult FiltrarListaMotivoCesantia(decimal codTipoCesantia)
        {

            CargarListaMotivoCesantia(codTipoCesantia);
            // The list is loaded into ViewBag first and then serialized from there, so the client
            // gets the same items a full view would render.
            return Json(ViewBag.ListaMotivoCesantia, JsonRequestBehavior.AllowGet);
        }

        // Filtra la lista de motivos de cesantía según el tipo de cesantía
        private void CargarListaMotivoCesantia(decimal codTipoCesantia)
        {

            // The setting name carries the type code, so type 3 reads PREOT_TXM_HL_3. With the
            // fallback "0" the list becomes [0], and "5,7" becomes [5, 7]. An entry that
            // decimal.Parse cannot read throws FormatException.
            var listaTipoCesantiaxMotivoCesantia = Motor.LeerConfiguracion2(string.Format("PREOT_TXM_HL_{0}", codTipoCesantia), "0").Split(',').Select(decimal.Parse).ToList();

            // Only phase 1 reasons whose code is in the configured list are offered.
            var command = CargarListaPE<PresOTCesMotivo_TPE>(x =>
            x.FASE == 1 && listaTipoCesantiaxMotivoCesantia.Contains(x.CODMOTIVOCES)

 );

            ViewBag.ListaMotivoCesantia = CargarSelectList(command, "CODMOTIVOCES", "MOTIVO", true);
        }


        [HttpGet]
        public ActionResult FiltrarListaMotivoCambioRegimen(decimal codTipoCesantia)
        {

            ViewBag.ListaMotivoCambioRegimen = ListaMotivoCambioRegimen(codTipoCesantia);
            return Json(ViewBag.ListaMotivoCambioRegimen, JsonRequestBehavior.AllowGet);
        }
        private void CargarListaMotivoCambioRegimen(decimal codTipoCesantia)
        {

            // Same pattern as the reason list above, but it reads the PREOT_TXM_HW_ setting and
            // keeps phase 2 reasons.
            var listaTipoCesantiaxMotivoCesantia = Motor.LeerConfiguracion2(string.Format("PREOT_TXM_HW_{0}", codTipoCesantia), "0").Split(',').Select(decimal.Parse).ToList();

            var command = CargarListaPE<PresOTCesMotivo_TPE>(x =>
            x.FASE == 2 && listaTipoCesantiaxMotivoCesantia.Contains(x.CODMOTIVOCES)

 );
            ViewBag.ListaMotivoCambioRegimen = CargarSelectList(command, "CODMOTIVOCES", "MOTIVO", true);
        }




        [HttpGet]
        public ActionResult FiltrarListaRegimenParcial(decimal codMotivoCambioRegimen)
        {
            ViewBag.ListaRegimenParcial = ListaRegimenParcial(codMotivoCambioRegimen);
            return Json(ViewBag.ListaRegimenParcial, JsonRequestBehavior.AllowGet);
        }

        // Filtra la lista de regímenes parciales según motivo de cambio
        public void CargarListaRegimenParcial(decimal codMotivoCambioRegimen)
        {
            // One setting covers every reason. The two regime options appear only when the chosen
            // reason code is in this list; otherwise the list holds just the placeholder.
            var tiposRegimenParcial = Motor.LeerConfiguracion2("PREOT_MXR_HW", "0").Split(',').Select(decimal.Parse).ToList();

            // Inicializar la lista
            var listaRegimenParcial = new List<SelectListItem>();

            // Agregar una opción predeterminada
            listaRegimenParcial.Add(new SelectListItem { Value = "", Text = "(seleccionar)", Selected = true });

            // Llenar la lista basándose en los motivos configurados
            if (tiposRegimenParcial.Contains(codMotivoCambioRegimen))
            {
                // Añadir las opciones a la lista
                listaRegimenParcial.Add(new SelectListItem { Value = "1", Text = "Anualizado" });
                // The option values 1 and 2 are fixed here and are not read from configuration.
                listaRegimenParcial.Add(new SelectListItem { Value = "2", Text = "Retroactivo" });
            }

            // Asignar la lista filtrada al ViewBag
            ViewBag.ListaRegimenParcial = listaRegimenParcial;
        }

        // Valida aprobación de solicitud de prestación OT
        public JsonResult ValidarAprobacion(decimal codPrestacion)
        {
            try
            {
                using (var comando = new PrestacionOTPrc(Motor))
                {
                    // Failure is signalled only by an exception, whose message is returned in
                    // ErrorDto with code 0.
                    comando.ValidarAprobacion(codPrestacion);
                }
                return Json(new ExitoDto<int>(1), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new ErrorDto<int, string>(0, ex.Message), JsonRequestBehavior.AllowGet);
            }
        }

        // Actualiza el campo NO_TIENE_DERECHO de un beneficiario
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarNoTieneDerecho(decimal codBeneficiario, string noTieneDerecho)
        {
            try
            {
                using (var comando = new PrestacionOTPrc(Motor))
                {
                    var beneficiario = comando.SeleccionarBeneficiario(codBeneficiario);
                    // The beneficiary is checked first so that an unknown code gets a readable
                    // message instead of reaching the update.
                    if (beneficiario == null)
                        throw new ApplicationException($"No se encontró el beneficiario con código {codBeneficiario}");
                    // The value is passed on as received, with no check on its text here.
                    comando.ActualizarNoTieneDerecho(codBeneficiario, noTieneDerecho);
                    return Json(new ExitoDto<int>(1), JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new ErrorDto<int, string>(0, ex.Message), JsonRequestBehavior.AllowGet);
            }
        }
        



    }
}
