/*
 * Serves the pages and JSON calls for viewing and editing employee performance-evaluation
 * evidence, including uploading, downloading and deleting attached files. The page actions first
 * call ValidarEvaluado, which sets ViewBag.EsEvaluado by comparing the requested employee code
 * with the logged-in user's code. They then call CargarListasEvidencia, which reads that flag, so
 * the two calls must stay in this order. Loading and saving go through an
 * EvaluacionAdmProvisionalELPrc built on the shared Motor and disposed when each using block ends.
 * The JSON endpoints catch their own exceptions and return either an empty or partial list, or an
 * object whose valido field is 0.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    /// <summary>
    /// Page actions report ApplicationException messages as validation messages through Mensajes.
    /// Any other exception goes to MostrarMensajes(ex), and the view is still rendered with
    /// whatever model was built.
    /// </summary>
    public class ProvisionalEvidenciasController : HGBaseController
    {
        [HttpGet]
        public ActionResult EvidenciasEmpleado()
        {
            EvidenciaViewModel model = new EvidenciaViewModel();
            try
            {
                // If the user id is not numeric, Convert.ToDecimal throws a FormatException, which
                // the general catch reports; the empty model is then rendered.
                decimal codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
                ValidarEvaluado(codEmpleado);
                CargarListasEvidencia();
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    model = prc.CargarDatosEvidencia(codEmpleado);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Valid, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // The view name is given explicitly because this action's name differs from the shared
            // "Evidencias" view.
            return View("Evidencias", model);
        }

        [HttpGet]
        public ActionResult Evidencias(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvidenciaViewModel model = new EvidenciaViewModel();
            try
            {
                ValidarEvaluado(codEmpleado);
                CargarListasEvidencia();
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    model = prc.CargarDatosEvidencia(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Valid, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(model);
        }

        [HttpPost]
        public ActionResult Evidencias(EvidenciaViewModel evidenciaViewModel)
        {
            try
            {
                ValidarEvaluado(evidenciaViewModel.CodEmpleado);
                CargarListasEvidencia();
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    // Archivos is replaced with an empty list, so a save without uploads sends no
                    // files rather than anything bound from the form.
                    evidenciaViewModel.Archivos = new List<EvaEvidenciaArchivo_MED>();
                    if (Request.Files.Count > 0)
                    {
                        // Only the first file decides whether uploads are read at all. If it is
                        // empty, the loop is skipped and the evidence is saved without files. If
                        // it has content, any later empty file makes the loop throw.
                        if (Request.Files[0].ContentLength > 0)
                        {
                            HttpFileCollectionBase httpFileColections = Request.Files;
                            for (int i = 0; i < httpFileColections.Count; i++)
                            {
                                if (httpFileColections[i].ContentLength <= 0)
                                    throw new ApplicationException("Debe seleccionar un archivo");
                                // The limit is 10,000,000 bytes: a 10,000,000-byte file passes,
                                // while a 10,000,001-byte file is rejected and nothing is saved.
                                if (httpFileColections[i].ContentLength > 10000000)
                                    throw new ApplicationException("El tamaño del archivo debe ser menor a 10Mb");
                                // The buffer is sized to the declared ContentLength, which is also
                                // stored as KBYTES even though that value is a byte count.
                                byte[] data = new byte[httpFileColections[i].ContentLength];
                                httpFileColections[i].InputStream.Read(data, 0, data.Length);
                                // The file name is split so the download can rebuild it:
                                // "informe.pdf" is stored as NOMBRE "informe" and FORMATO ".pdf".
                                evidenciaViewModel.Archivos.Add(new EvaEvidenciaArchivo_MED
                                {
                                    CODEVALUACION = evidenciaViewModel.CodEvaluacion,
                                    CODEMPLEADO = evidenciaViewModel.CodEmpleado,
                                    SECUENCIA = evidenciaViewModel.Secuencia,
                                    NOMBRE = Path.GetFileNameWithoutExtension(httpFileColections[i].FileName),
                                    ARCHIVO = data,
                                    KBYTES = data.Length,
                                    FORMATO = Path.GetExtension(httpFileColections[i].FileName)
                                });
                            }
                        }
                    }
                    prc.EditarEvidencia(evidenciaViewModel);
                    // The success message is queued before the redirect, so it reaches the page
                    // that follows.
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    // After saving, the evaluee returns to their own evidence page. Anyone else
                    // returns to the GET Evidencias action with the same evaluation, employee and
                    // sequence keys.
                    if (ViewBag.EsEvaluado != null && ViewBag.EsEvaluado)
                        return RedirectToAction(nameof(EvidenciasEmpleado));
                    return RedirectToAction(nameof(Evidencias), new
                    {
                        codEvaluacion = evidenciaViewModel.CodEvaluacion,
                        codEmpleado = evidenciaViewModel.CodEmpleado,
                        secuencia = evidenciaViewModel.Secuencia
                    });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Valid, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached only after an exception. The posted model is redisplayed, with the dropdown
            // lists already loaded unless CargarListasEvidencia itself threw.
            return View(evidenciaViewModel);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codEvidencia, decimal codArchivo)
        {
            Resultado resultado = new Resultado();
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    prc.EliminarEvidenciaArchivo(codEvaluacion, codEmpleado, secuencia, codEvidencia, codArchivo);
                }
                resultado.Valido = 1;
                resultado.Mensaje = "Ok";
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                resultado.Valido = 0;
                resultado.Mensaje = ex.Message;
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public FileResult DescargarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codEvidencia, decimal codArchivo)
        {
            Resultado resultado = new Resultado();
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    EvaEvidenciaArchivo_MED evaEvidenciaArchivo = prc.SeleccionarEvidenciaArchivo(codEvaluacion, codEmpleado, secuencia, codEvidencia, codArchivo);
                    return File(evaEvidenciaArchivo.ARCHIVO, "application/octet-stream", evaEvidenciaArchivo.NOMBRE + evaEvidenciaArchivo.FORMATO);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the attribute types of a work component as value/text pairs. Each text comes
        /// from ClasesGeneralesPrc.ValidarAtributoTipo on the type code. On any exception, the
        /// items collected so far are returned, possibly none.
        /// </summary>
        public JsonResult ObtenerEntregableLista(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codComponenteLaboral)
        {
            List<TextoValor> lista = new List<TextoValor>();
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    List<EvaCalAtributoTipo_MED> evaCalAtributoTipos = prc.SeleccionarCalificacionAtributosTipo(codEvaluacion, codEmpleado, secuencia, codComponenteLaboral);
                    string texto;
                    ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(Motor);
                    foreach (EvaCalAtributoTipo_MED eatm in evaCalAtributoTipos)
                    {
                        texto = clasesGenerales.ValidarAtributoTipo(eatm.CODATRIBUTOTIPO.ToString(), false);
                        lista.Add(new TextoValor
                        {
                            Valor = eatm.CODATRIBUTOTIPO.ToString(),
                            Texto = texto
                        });
                    }
                }
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the activities of an attribute type as value/text pairs. On error, the items
        /// added so far are returned.
        /// </summary>
        public JsonResult ObtenerActividadLista(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            List<TextoValor> lista = new List<TextoValor>();
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    List<EvaCalAtributoTipoActividad_MED> evaa = prc.SeleccionarCalificacionActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
                    string texto;
                    foreach (EvaCalAtributoTipoActividad_MED eatam in evaa)
                    {
                        texto = eatam.ACTIVIDAD;
                        // Long activity texts are cut to fit the dropdown: a 300-character text
                        // becomes its first 250 characters plus "...", 253 in all.
                        if (texto.Length > 250) texto = texto.Substring(0, 250) + "...";
                        lista.Add(new TextoValor
                        {
                            Valor = eatam.CODACTIVIDAD.ToString(),
                            Texto = texto
                        });
                    }
                }
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the file list plus the evidence header fields for one evidence record. The
        /// record is chosen by attribute type and, optionally, activity, or otherwise by
        /// improvement plan.
        /// </summary>
        public JsonResult ObtenerEvidenciaArchivos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, 
            decimal codAtributoTipo, decimal codActividad, decimal codEvaluacionPlanMejora)
        {
            List<EvidenciaArchivoViewModel> lista = new List<EvidenciaArchivoViewModel>();
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    EvaluacionEvidencia_MED evaluacionEvidencia;
                    // A non-zero attribute type takes priority. An activity code of 0 is passed as
                    // null to both lookups, so the query is made by attribute type alone.
                    if (codAtributoTipo != 0)
                    {
                        if (codActividad != 0)
                        {
                            lista = prc.ObtenerEvidenciaArchivos(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, codActividad);
                            evaluacionEvidencia = prc.SeleccionarEvidencia(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, codActividad);
                        }
                        else
                        {
                            lista = prc.ObtenerEvidenciaArchivos(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, null);
                            evaluacionEvidencia = prc.SeleccionarEvidencia(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, null);
                        }
                    }
                    else if (codEvaluacionPlanMejora != 0)
                    {
                        // In the improvement-plan branch no files are loaded, so the list stays
                        // empty and the evidence header is added as its only item.
                        evaluacionEvidencia = prc.SeleccionarEvidenciaPlanMejora(codEvaluacion, codEmpleado, secuencia, codEvaluacionPlanMejora);
                    }
                    else
                    {
                        // With both codAtributoTipo and codEvaluacionPlanMejora at 0, this throws
                        // and the catch returns an empty list.
                        throw new ApplicationException("No fue posible cargar las evidencias");
                    }

                    // The header fields are copied onto the first item of the list, or a new item
                    // is added when there are no files. If FECHA is null, .Value throws and the
                    // catch returns the list as it stands at that point.
                    if (evaluacionEvidencia != null)
                    {
                        if (lista.Count > 0)
                        {
                            lista.FirstOrDefault().CodEvidencia = evaluacionEvidencia.CODEVIDENCIA;
                            lista.FirstOrDefault().Fecha = evaluacionEvidencia.FECHA.Value.ToShortDateString();
                            lista.FirstOrDefault().CodMotivoEvidencia = evaluacionEvidencia.CODMOTIVOEVIDENCIA.ToString();
                            lista.FirstOrDefault().Evidencia = evaluacionEvidencia.EVIDENCIA;
                            lista.FirstOrDefault().Observaciones = evaluacionEvidencia.OBSERVACIONES;
                            lista.FirstOrDefault().Evidencia2 = evaluacionEvidencia.EVIDENCIA2;
                        }
                        else
                        {
                            lista.Add(new EvidenciaArchivoViewModel
                            {
                                CodEvidencia = evaluacionEvidencia.CODEVIDENCIA,
                                Fecha = evaluacionEvidencia.FECHA.Value.ToShortDateString(),
                                CodMotivoEvidencia = evaluacionEvidencia.CODMOTIVOEVIDENCIA.ToString(),
                                Evidencia = evaluacionEvidencia.EVIDENCIA,
                                Observaciones = evaluacionEvidencia.OBSERVACIONES,
                                Evidencia2 = evaluacionEvidencia.EVIDENCIA2
                            });
                        }
                    }
                }
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Fills the ViewBag dropdowns for evidence reasons, evidence types and attribute groups.
        /// The evaluation list for the logged-in user is added only when ViewBag.EsEvaluado is
        /// already true, so ValidarEvaluado must run first.
        /// </summary>
        private void CargarListasEvidencia()
        {
            ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(Motor);
            LsSel lsSel;
            lsSel = clasesGenerales.CargarListaMotivoEvidencia(false, true, false);
            ViewBag.ListaMotivoEvidencia = DataSourceASelectList(lsSel.DataSource);
            lsSel = clasesGenerales.CargarListaTipoEvidencia(false, true, false);
            ViewBag.ListaTipoEvidencia = DataSourceASelectList(lsSel.DataSource);
            lsSel = clasesGenerales.CargarListaAtributoGrupo(false, true, false);
            ViewBag.ListaAtributoGrupoPM = DataSourceASelectList(lsSel.DataSource);
            if (ViewBag.EsEvaluado != null && ViewBag.EsEvaluado)
            {
                lsSel = clasesGenerales.CargarListaEvaluacionEmpleado(Convert.ToDecimal(Motor.Certificado.Usuario), false, true, false);
                ViewBag.ListaEvaluacion = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Returns an evaluation's dates, the employee's sequence and the caller's role as JSON, or
        /// valido 0 with the exception message.
        /// </summary>
        public JsonResult ObtenerInfoEvaluacion(decimal codEvaluacion, decimal codEmpleado)
        {
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    using (EvaluacionPrc prcEvaluacion = new EvaluacionPrc(Motor))
                    {
                        Evaluacion_MED evaluacion = prcEvaluacion.SeleccionarModelo(codEvaluacion);
                        EvaluacionEmpleado3_MED evaluacionEmpleado = prc.EvaluadoAdmProvisional(codEvaluacion, codEmpleado);
                        string esEvaluado;
                        // The role is "Evaluador" only when an evaluator is set and equals the
                        // logged-in user. With no evaluator, or with a different one, the role is
                        // "Evaluado".
                        if (evaluacionEmpleado.CODEVALUADOR.HasValue)
                            esEvaluado = Convert.ToDecimal(Motor.Certificado.Usuario) == evaluacionEmpleado.CODEVALUADOR.Value ? "Evaluador" : "Evaluado";
                        else
                            esEvaluado = "Evaluado";
                        var obj = new
                        {
                            valido = 1,
                            secuencia = evaluacionEmpleado.SECUENCIA,
                            fechaIni = evaluacion.FECHAINI.ToShortDateString(),
                            fechaFin = evaluacion.FECHAFIN.ToShortDateString(),
                            fecha = evaluacion.FECHAINI.ToShortDateString(),
                            esEvaluado
                        };
                        return Json(obj, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception ex)
            {
                var obj = new
                {
                    valido = 0,
                    mensaje = ex.Message
                };
                return Json(obj, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Turns a lookup table into dropdown items, reading the "Codigo" column as the value and
        /// "Descripcion" as the text. A null or empty table gives an empty list, and a missing
        /// column throws.
        /// </summary>
        private List<SelectListItem> DataSourceASelectList(System.Data.DataTable dataSource)
        {
            List<SelectListItem> lista = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    lista.Add(item);
                }
            }
            return lista;
        }

        /// <summary>
        /// Stores in ViewBag.EsEvaluado whether the given employee code is the logged-in user's own
        /// code. Later steps in the same request read this flag.
        /// </summary>
        private void ValidarEvaluado(decimal codEmpleado)
        {
            ViewBag.EsEvaluado = codEmpleado == Convert.ToDecimal(Motor.Certificado.Usuario);
        }
    }
}
