/*
 * An MVC controller that lists, loads, uploads and deletes digital documents tied to a
 * functionality code and a reference. Each action builds a DatoDigitalPrc over the inherited Motor
 * and disposes it when the action ends. Read actions render partial views and put failures in
 * ViewBag messages, while still passing a usable model. JSON actions answer Respuesta = 1 on
 * success, or Respuesta = 0 with the exception message. Validar and ValidarActivaFuncionalidad
 * return 1 or 0 flags that tell the client whether document features apply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Mvc;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;

namespace EvbeLio.EL.Controllers
{
    public class DatoDigitalELController : HGBaseController
    {
        public JsonResult Validar()
        {
            try
            {
                // Configuration key 6280 is read with default "N". Only the exact value "S" turns
                // into 1, and any other value gives 0.
                int iValidar = Motor.LeerConfiguracion(6280, "N") == "S" ? 1 : 0;
                return Json(new { Respuesta = 1, Validar = iValidar }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // On failure the response still carries Validar = 0, so callers can read the flag
                // without first checking Respuesta.
                return Json(new { Respuesta = 0, Validar = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        public async Task<ActionResult> Lista(decimal codFuncionalidad, string referencia)
        {
            // Starting with an empty list means the partial view always gets a non-null model,
            // even when loading throws.
            List<DatoDigitalDocumento> lista = new List<DatoDigitalDocumento>();

            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    lista = await datoDigitalPrc.CargarListaAsync(codFuncionalidad, referencia);
                }
            }
            catch (Exception ex)
            {
                ViewBag.ListaError = $"Error: {ex.Message}";
            }

            // When loading fails, DocumentoLista renders the empty list and can show the text
            // stored in ViewBag.ListaError.
            return PartialView("DocumentoLista", lista);
        }

        /// <summary>
        /// Loads data the same way as Lista but renders the DocumentoLista2 partial.
        /// </summary>
        public async Task<ActionResult> Lista2(decimal codFuncionalidad, string referencia)
        {
            List<DatoDigitalDocumento> lista = new List<DatoDigitalDocumento>();

            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    lista = await datoDigitalPrc.CargarListaAsync(codFuncionalidad, referencia);
                }
            }
            catch (Exception ex)
            {
                ViewBag.ListaError = $"Error: {ex.Message}";
            }

            return PartialView("DocumentoLista2", lista);
        }

        public async Task<ActionResult> Lista3(decimal codFuncionalidad, decimal codMotivo, string referencia)
        {
            List<DatoDigitalDocumento> lista = new List<DatoDigitalDocumento>();

            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    // Uses CargarLista3Async, which takes codMotivo as an extra argument, and
                    // renders the same DocumentoLista2 view as Lista2.
                    lista = await datoDigitalPrc.CargarLista3Async(codFuncionalidad, codMotivo, referencia);
                }
            }
            catch (Exception ex)
            {
                ViewBag.ListaError = $"Error: {ex.Message}";
            }

            return PartialView("DocumentoLista2", lista);
        }

        /// <summary>
        /// Editar dato digital
        /// </summary>
        public async Task<ActionResult> Editar(decimal codFuncionalidad, string param1, string param2, string param3, string param4, string param5)
        {
            DatoDigitalViewModel datoDigital = new DatoDigitalViewModel();

            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    // The five parameters go in positionally as one array, param1 to param5. Any
                    // parameter not supplied is passed as null in its slot.
                    datoDigital = await datoDigitalPrc.CargarDatoDigitalAsync(codFuncionalidad, new string[] { param1, param2, param3, param4, param5 });
                }
            }
            catch (Exception ex)
            {
                ViewBag.EditarError = $"Error: {ex.Message}.";
            }

            return PartialView(datoDigital);
        }

        public async Task<ActionResult> EditarReferencia(decimal codFuncionalidad, string referencia)
        {
            DatoDigitalViewModel datoDigital = new DatoDigitalViewModel();

            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    datoDigital = await datoDigitalPrc.CargarDatoDigitalReferenciaAsync(codFuncionalidad, referencia);
                }
            }
            catch (Exception ex)
            {
                ViewBag.EditarError = $"Error: {ex.Message}.";
            }

            // The view is named explicitly because this action's name does not match the Editar
            // view.
            return PartialView("Editar",datoDigital);
        }

        /// <summary>
        /// Multipart upload. Each file's form key must look like
        /// "ddf-{CodDatoDigital}-{CodTipoDatoDigital}". A key that does not fit makes the
        /// conversions throw, and the action then returns Respuesta 0.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> Editar()
        {
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    if (Request.Files.Count == 0)
                    {
                        return Json(new { Respuesta = 0, ErrorMensaje = "No selecciono ningún archivo" });
                    }

                    var files = Request.Files;
                    List<DatoDigitalItem> datoDigitalLista = new List<DatoDigitalItem>();
                    string nombre = "";

                    for (int i = 0; i < files.Count; i++)
                    {
                        var file = files[i];
                        // These browser names send the full client path as FileName, so only the
                        // text after the last backslash is kept. For example, "C:\docs\a.pdf"
                        // becomes "a.pdf".
                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            string[] testfiles = file.FileName.Split(new char[] { '\\' });
                            nombre = testfiles[testfiles.Length - 1];
                        }
                        else
                        {
                            nombre = file.FileName;
                        }

                        // Worked example: key "ddf-15-3" becomes "15-3", then ["15","3"], giving
                        // CodDatoDigital 15 and CodTipoDatoDigital 3.
                        string[] datos = Request.Files.Keys[i].Replace("ddf-", "").Split('-');

                        datoDigitalLista.Add(new DatoDigitalItem
                        {
                            CodDatoDigital = Convert.ToDecimal(datos[0]),
                            CodTipoDatoDigital = Convert.ToDecimal(datos[1]),
                            Nombre = nombre,
                            Archivo = file.InputStream
                        });
                    }

                    // Request returns null for a missing codFuncionalidad, and Convert.ToDecimal
                    // turns a null string into 0 rather than throwing.
                    DatoDigitalViewModel datoDigital = new DatoDigitalViewModel
                    {
                        CodFuncionalidad = Convert.ToDecimal(Request["codFuncionalidad"]),
                        Referencia = Request["referencia"]
                    };

                    // All files are saved in one call after the loop. A bad key on any file
                    // therefore stops the whole batch before anything is saved.
                    await datoDigitalPrc.EditarListaAsync(datoDigital, datoDigitalLista);

                    return Json(new { Respuesta = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, ErrorMensaje = ex.Message });
            }

        }

        /// <summary>
        /// The request must include a valid anti-forgery token. Without one, the filter rejects it
        /// before the action runs.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> Eliminar(decimal codDatoDigital)
        {
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    await datoDigitalPrc.EliminarAsync(codDatoDigital);
                    return Json(new { Respuesta = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Respuesta = 0, ErrorMensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns a bare 1 only when ACTIVARDOCUMENTOS is exactly "S", compared case-sensitively.
        /// Null, empty, any other value, or any exception, including a null result from the load,
        /// give 0.
        /// </summary>
        public async Task<ActionResult> ValidarActivaFuncionalidad(decimal codFuncionalidad)
        {
            Funcionalidad_MH dataFuncionalidad = new Funcionalidad_MH();
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    dataFuncionalidad = await datoDigitalPrc.CargarDataFuncionalidadAsync(codFuncionalidad);

                    if (!string.IsNullOrEmpty(dataFuncionalidad.ACTIVARDOCUMENTOS))
                    {
                        return dataFuncionalidad.ACTIVARDOCUMENTOS.Equals("S") ? Json(1, JsonRequestBehavior.AllowGet) : Json(0, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        return Json(0, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception)
            {
                return Json(0, JsonRequestBehavior.AllowGet);
            }
        }

    }
}
