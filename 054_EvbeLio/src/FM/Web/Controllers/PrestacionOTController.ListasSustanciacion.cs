using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using EvbeLio.PE.Web.Controllers;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController : PEBaseController
    {
        /// <summary>
        /// Obtiene listado de ciudades.
        /// </summary>
        /// <returns>Listado de ciudades.</returns>
        private IEnumerable<SelectListItem> ListaCiudad()
        {
            // Each list method opens its own ClasesGeneralesPrc over this.Motor and disposes it
            // before returning.
            using (ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor))
            {
                LsSel ldtSel = clasesGenerales.CargarListaCiudadColombia(false, true, false);
                var lista = DataSourceASelectList(ldtSel.DataSource);
                return lista;
            }
        }

        /// <summary>
        /// Obtiene listado de tipos de pago.
        /// </summary>
        /// <returns>Listado de tipos de pago.</returns>
        private IEnumerable<SelectListItem> ListaTipoPago()
        {
            using (ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor))
            {
                LsSel ldtSel = clasesGenerales.CargarListaTipoPago(false, true, false);
                var lista = DataSourceASelectList(ldtSel.DataSource);
                return lista;
            }
        }

        /// <summary>
        /// Obtiene listado de fondos privados.
        /// </summary>
        /// <returns>Listado de fondos privados.</returns>
        private IEnumerable<SelectListItem> ListaFondoPrivado()
        {
            using (ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor))
            {
                LsSel ldtSel = clasesGenerales.CargarListaFondoPrivado(false, true, false);
                var lista = DataSourceASelectList(ldtSel.DataSource);
                return lista;
            }
        }

        /// <summary>
        /// Obtiene listado de motivos de cambio de régimen según el tipo de cesantía.
        /// </summary>
        /// <returns>Listado de motivos de cambio de régimen.</returns>
        private IEnumerable<SelectListItem> ListaMotivoCambioRegimen(decimal? codTipoCesantia)
        {
            // With no severance type there is nothing to filter by, so an empty list is returned
            // without reading settings.
            if (codTipoCesantia == null) return CargarSelectListVacio(true);

            // Each severance type has its own setting, so a type code of 3 reads "PREOT_TXM_HW_3";
            // the setting holds a comma-separated list of motive codes.
            string nombreConfiguracion = $"PREOT_TXM_HW_{codTipoCesantia}";
            string textoNums = Motor.LeerConfiguracion2EF(nombreConfiguracion, "0");

            var listaTipoCesantiaxMotivoCesantia = UtilHG.TextoXListaDecimal(textoNums, ',');

            // Only phase 2 motives whose code appears in that setting are offered.
            var lista = CargarListaPE<PresOTCesMotivo_TPE>(x => x.FASE == 2 && listaTipoCesantiaxMotivoCesantia.Contains(x.CODMOTIVOCES));
            var listaCombo = CargarSelectList(lista, "CODMOTIVOCES", "MOTIVO", true, false, false, false);
            return listaCombo;
        }

        /// <summary>
        /// Builds the partial regime mode list for a regime-change motive, with "1" for annualized
        /// and "2" for retroactive.
        /// </summary>
        public IEnumerable<SelectListItem> ListaRegimenParcial(decimal? codMotivoCambioRegimen)
        {
            // With no motive, an empty list is returned without reading settings.
            if (codMotivoCambioRegimen == null) return CargarSelectListVacio(true);

            string nombreConfiguracion = "PREOT_MXR_HW";
            string textoNums = Motor.LeerConfiguracion2EF(nombreConfiguracion, "0");

            var listaTipoCesantiaxMotivoCesantia = UtilHG.TextoXListaDecimal(textoNums, ',');

            // The empty value marks that no mode has been chosen, and it starts selected.
            List<SelectListItem> lM = new List<SelectListItem>()
            {
                new SelectListItem { Value = "", Text = "(seleccionar)", Selected = true },
            };

            // The two partial regime modes are offered only for motives listed in "PREOT_MXR_HW";
            // any other motive leaves just the placeholder.
            if (listaTipoCesantiaxMotivoCesantia.Contains(codMotivoCambioRegimen.Value))
            {
                lM.Add(new SelectListItem { Value = "1", Text = "Anualizado" });
                lM.Add(new SelectListItem { Value = "2", Text = "Retroactivo" });
            }

            return new SelectList(lM, "Value", "Text");
        }

        /// <summary>
        /// Botón que se utiliza para cargar la vista parcial.
        /// </summary>
        /// <param name="CampoCodigo">Campo del código.</param>
        /// <param name="CampoDescripcion">Campo de la descripción.</param>
        /// <param name="CodCiudad">Código.</param>
        /// <param name="Ciudad">Descripción.</param>
        /// <param name="CampoEtiqueta">Campo de la etiqueta.</param>
        /// <param name="EsRequerido">Indica si el campo es obligatorio.</param>
        /// <param name="CampoDescripcionHabilitado">Indica si se habilita el campo de la descripción.</param>
        /// <param name="Disabled">Indica si se habilita el control.</param>
        /// <returns>Vista parcial con los parámetros de consulta de la ciudad.</returns>
        public PartialViewResult BuscarCiudadExt(
            string CampoCodigo = "CodCiudad", 
            string CampoDescripcion = "Ciudad",
            string CodCiudad = "",
            string Ciudad = "",
            string CampoEtiqueta = "Ciudad",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            bool Disabled = false
        )
        {
            ViewBag.JsBuscar = BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCiudad;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            // The partial view gets the URL of the action that turns a city code into its
            // description.
            ViewBag.NombreAccion = Url.Action("BuscarCiudadExtDescripcion");
            ViewBag.disabled = Disabled;
            return PartialView("Buscar");
        }

        /// <summary>
        /// Buscar la descripción de la ciudad de acuerdo al código.
        /// </summary>
        /// <param name="Codigo">Código de la ciudad.</param>
        /// <returns>Descripción de la ciudad.</returns>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            string Descripcion = string.Empty;
            try
            {
                // This is the PP.Proceso version of ClasesGeneralesPrc, named in full to tell it
                // apart from the one used by the list methods.
                EvbeLio.PP.Proceso.ClasesGeneralesPrc clasesGenerales = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                // A blank code skips the lookup and returns an empty description.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    Descripcion = clasesGenerales.ValidarCiudadColombiaExt(Codigo);
            }
            catch
            {
                // A failed lookup returns the same empty text as an unknown or blank code.
                Descripcion = string.Empty;
            }

            return Content(Descripcion);
        }

        /// <summary>
        /// Actualiza el beneficiario(dirección y telefono).
        /// </summary>
        /// <param name="model">Modelo con los datos a actualizar del beneficiario.</param>
        /// <returns>Resultados de la actualización.</returns>
        [HttpPost]
        public JsonResult ActualizarBeneficiarioHW(BeneficiarioOT_Update model)
        {
            // The first item is 1 on success and 0 on failure, and the second is the message for
            // the client.
            Tuple<int, string> result = new Tuple<int, string>(0, "Error inesperado.");
            try
            {
                // A request that cannot be bound to the model is rejected before any process
                // object is created.
                if (model == null)
                    return Json(new Tuple<int, string>(0, "Los datos enviados no son válidos."));

                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    prestacionOTPrc.ActualizarBeneficiarioHW(model);
                    result = new Tuple<int, string>(1, "Beneficiario actualizado correctamente.");
                }
            }
            catch (Exception ex)
            {
                // The exception's message is sent back as the response text.
                result = new Tuple<int, string>(0, ex.Message);
            }

            return Json(result);
        }


        /// <summary>
        /// Recarga los beneficiarios de la prestación.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación.</param>
        /// <returns>Listado de beneficiarios de la prestación.</returns>
        [HttpPost]
        public ActionResult RecargarFilaBeneficiario(decimal codPrestacion)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                List<OTBeneficiario_DTO> ld = prestacionOTPrc.CargarBeneficiariosOT(codPrestacion, false);

                // The leading 1 follows the same success code used by ActualizarBeneficiarioHW.
                return Json(new TuplaLS<int, List<OTBeneficiario_DTO>>(1, ld), JsonRequestBehavior.AllowGet);
            }
        }

    }
}
