/*
 * Serves the MVC endpoints for the digital documents tied to a functionality code and a reference.
 * It reads a configuration flag, renders the document list and edit partials, stores uploaded
 * files and compliance marks, deletes entries, and reports whether a functionality has documents
 * enabled. Each action creates its own DatoDigitalPrc over the inherited Motor and disposes it
 * through a using block. The POST Editar reads two request flags and calls AddArchivo and/or
 * AddCumple, each of which opens a separate DatoDigitalPrc. Failures become JSON with code 0 and
 * the exception message, or ViewBag text while the partial still renders with an empty model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Runtime;
using System.Threading.Tasks;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;


namespace EVROLIN.HG.Web.Controllers
{
    public class DatoDigitalController: HGBaseController
    {

        #region DatoDigital

        /// <summary>
        /// Answers JSON with code 1 and rpta 1 or 0 from configuration entry 6280; if reading the
        /// configuration throws, it answers code 0, rpta 0 and the exception message.
        /// </summary>
        public JsonResult Validar()
        {
            try
            {
                // Only an exact uppercase "S" gives 1; "s", "N" or any other value gives 0.
                int rpta = Motor.LeerConfiguracion(6280, "N") == "S" ? 1 : 0;
                return Json(new { code = 1, rpta }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { code = 0, rpta = 0, msg = ex.Message}, JsonRequestBehavior.AllowGet);
            }
            
        }
        /// <summary>
        /// Ininicaliza la tabla lista de tipo de dato digital
        /// </summary>
        public async Task<ActionResult> Lista(decimal codFuncionalidad, string referencia)
        {
            // Starts as an empty list so that DocumentoLista still receives a model, not null,
            // when loading throws.
            List<DatoDigitalDocumento> lista = new List<DatoDigitalDocumento>();
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    lista = await datoDigitalPrc.CargarListaAsync(codFuncionalidad,referencia);
                }
            }
            catch (Exception ex)
            {
                // The error text goes to ViewBag.ListaError and the empty list is still rendered,
                // so the caller gets HTML either way.
                ViewBag.ListaError = "Error: " + ex.Message;
            }
            return PartialView("DocumentoLista",lista);
        }
        /// <summary>
        /// Works like Lista, but passes codMotivo to CargarLista3Async and renders the same
        /// DocumentoLista partial.
        /// </summary>
        public async Task<ActionResult> Lista3(decimal codFuncionalidad,decimal codMotivo, string referencia)
        {
            List<DatoDigitalDocumento> lista = new List<DatoDigitalDocumento>();
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    lista = await datoDigitalPrc.CargarLista3Async(codFuncionalidad, codMotivo, referencia);
                }
            }
            catch (Exception ex)
            {
                ViewBag.ListaError = "Error: " + ex.Message;
            }
            return PartialView("DocumentoLista", lista);
        }
        /// <summary>
        /// GET edit form: the five parameters are packed in order into one array, and any that are
        /// missing from the request are passed on as null entries.
        /// </summary>
        public async Task<ActionResult> Editar(decimal codFuncionalidad, string param1, string param2, string param3, string param4, string param5)
        {

            DatoDigitalViewModel datoDigital = new DatoDigitalViewModel();
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    datoDigital = await datoDigitalPrc.CargarDatoDigitalAsync(codFuncionalidad, new string[] { param1, param2, param3, param4, param5 });
                }
            }
            catch (Exception ex)
            {
                ViewBag.EditarError = "Error: " + ex.Message + ".";
            }
            // With no view name given, the partial is resolved by the action name, Editar.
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
                ViewBag.EditarError = "Error: " + ex.Message + ".";
            }
            // Reuses the Editar view, so this model must fit the same partial as the one built
            // from the five parameters.
            return PartialView("Editar", datoDigital);
        }

        [HttpPost]
        public async Task<JsonResult> Editar()
        {
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    // Convert.ToBoolean(null) gives false, so a missing flag counts as false; text
                    // other than "true"/"false" (case-insensitive) throws FormatException, which
                    // the catch returns as code 0.
                    bool addCumple = Convert.ToBoolean(this.Request["addCumple"]);
                    bool addArchivo = Convert.ToBoolean(this.Request["addArchivo"]);
                    // Files are stored before compliance data, so if AddArchivo throws, AddCumple
                    // is never run.
                    if (addArchivo && addCumple)
                    {
                        if (Request.Files.Count == 0) return Json(new { code = 0, msg = "No selecciono ningún archivo" });

                        await AddArchivo(Request);
                        await AddCumple(Request);
                    }
                    else if (addArchivo && !addCumple)
                    {
                        if (Request.Files.Count == 0) return Json(new { code = 0, msg = "No selecciono ningún archivo" });

                        await AddArchivo(Request);
                    }
                    else if (!addArchivo && addCumple)
                    {
                        await AddCumple(Request);
                    }
                    else
                    {
                        // Neither flag set: nothing is saved, and the same "no file" message is
                        // returned.
                        return Json(new { code = 0, msg = "No selecciono ningún archivo" });
                    }
                    return Json(new { code = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { code=0, msg = ex.Message});
            }

            
        }
        /// <summary>
        /// Requires a valid anti-forgery token with the POST; the result reports code 1, or code 0
        /// with the exception message.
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
                    return Json(new { code = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { code = 0 , msg = ex.Message}, JsonRequestBehavior.AllowGet);
            }
           
        }
        /// <summary>
        /// Builds one DatoDigitalItem per uploaded file and sends them all with the functionality
        /// and reference in a single EditarListaAsync call.
        /// </summary>
        private async Task AddArchivo(HttpRequestBase request)
        {
            using(DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
            {
                HttpFileCollectionBase files = request.Files;
                List<DatoDigitalItem> datoDigitalLista = new List<DatoDigitalItem>();
                string nombre = "";
                for (int i = 0; i < files.Count; i++)
                {
                    HttpPostedFileBase file = files[i];
                    // Internet Explorer can send the full client path, so only the part after the
                    // last backslash is kept, e.g. "C:\docs\a.pdf" becomes "a.pdf"; names from
                    // other browsers are used as sent.
                    if (request.Browser.Browser.ToUpper() == "IE" || request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] testfiles = file.FileName.Split(new char[] { '\\' });
                        nombre = testfiles[testfiles.Length - 1];
                    }
                    else
                    {
                        nombre = file.FileName;
                    }
                    // The form key carries both codes, e.g. "ddf-12-3" becomes "12-3", then
                    // ["12","3"], giving CodDatoDigital 12 and CodTipoDatoDigital 3; a missing or
                    // non-numeric part throws.
                    string[] datos = request.Files.Keys[i].Replace("ddf-","").Split(new char[] { '-' });

                    // The item holds the posted file's InputStream without reading it, so
                    // EditarListaAsync has to consume it while the request is still alive.
                    datoDigitalLista.Add
                        (
                            new DatoDigitalItem
                            {
                                CodDatoDigital = Convert.ToDecimal(datos[0]),
                                CodTipoDatoDigital = Convert.ToDecimal(datos[1]),
                                Nombre = nombre,
                                Archivo = file.InputStream
                            }
                        );
                }

                // A missing codFuncionalidad converts to 0 instead of throwing, because
                // Convert.ToDecimal(null) returns 0.
                DatoDigitalViewModel datoDigital = new DatoDigitalViewModel
                {
                    CodFuncionalidad = Convert.ToDecimal(request["codFuncionalidad"]),
                    Referencia = request["referencia"],
                };

                await datoDigitalPrc.EditarListaAsync(datoDigital,datoDigitalLista);
            }
        }
        /// <summary>
        /// Collects compliance values and observations from the posted form and saves them in one
        /// EditarListaCumpleAsync call.
        /// </summary>
        private async Task AddCumple(HttpRequestBase request)
        {
            using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
            {
                DatoDigitalViewModel datoDigital = new DatoDigitalViewModel
                {
                    CodFuncionalidad = Convert.ToDecimal(request["codFuncionalidad"]),
                    Referencia = request["referencia"],
                };

                Dictionary<string, string> listCumple = new Dictionary<string, string>();
                Dictionary<string, string> listObservacion = new Dictionary<string, string>();

                // A field such as "dds-5" with value "S" becomes listCumple["5"] = "S"; fields
                // without the prefix are ignored, and a name posted more than once arrives as
                // comma-joined values.
                request.Form.AllKeys.Where(n => n.StartsWith("dds-")).ToList().ForEach(x => listCumple.Add(x.Replace("dds-", ""), request.Form[x].ToString()));
                // Observations are keyed the same way, so a code can appear in either dictionary,
                // in both, or in neither.
                request.Form.AllKeys.Where(n => n.StartsWith("ddo-")).ToList().ForEach(x => listObservacion.Add(x.Replace("ddo-", ""), request.Form[x].ToString()));
                

                await datoDigitalPrc.EditarListaCumpleAsync(datoDigital, listCumple, listObservacion);
            }
        }



        /// <summary>
        /// Returns a bare JSON number, 1 only when ACTIVARDOCUMENTOS is exactly "S", rather than
        /// the code/msg object the other actions use.
        /// </summary>
        public async Task<ActionResult> ValidarActivaFuncionalidad(decimal codFuncionalidad)
        {
            Funcionalidad_MH dataFuncionalidad = new Funcionalidad_MH();
            try
            {
                using (DatoDigitalPrc datoDigitalPrc = new DatoDigitalPrc(Motor))
                {
                    dataFuncionalidad = await datoDigitalPrc.CargarDataFuncionalidadAsync(codFuncionalidad);
                    // Null or empty ACTIVARDOCUMENTOS, any other value, or an exception (including
                    // a null result from the load) all give 0.
                    if (!string.IsNullOrEmpty(dataFuncionalidad.ACTIVARDOCUMENTOS))
                    {
                        return dataFuncionalidad.ACTIVARDOCUMENTOS.Equals("S") ? Json(1, JsonRequestBehavior.AllowGet) : Json(0, JsonRequestBehavior.AllowGet);
                    }
                    return Json(0, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                return Json(0, JsonRequestBehavior.AllowGet);
            }
        }



        #endregion DatoDigital

    }
}
