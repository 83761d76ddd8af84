/*
 * Loads a transfer request (traslado) for editing, saves posted changes and attachments, and
 * answers AJAX calls for swap (permuta) and spouse data and for downloading or deleting stored
 * attachments. Each action opens its own process objects over the shared Motor and disposes them
 * through using blocks. Both Editar actions render the "Crear" view, whose dropdowns and flags
 * come from ViewBag entries that the private Cargar helpers must fill first. The numeric Origen
 * string decides whether controls are restricted and whether concept entry is enabled.
 */
using EvbeLio.TR.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.Web.Areas.Tramite.Controllers
{
    public class TrasladoController : HGBaseController
    {
        /// <summary>
        /// Runs before every action of this controller: the base hook first, then
        /// NoImplementaNavegacion.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            base.NoImplementaNavegacion();
        }

        /// <summary>
        /// Builds the edit model by chaining lookups: tramite to employee, employee to general
        /// data, then tramite details. Any exception, including a non-numeric Origen, TipoTramite
        /// or CodTramite, adds an error message and renders "Crear" with whatever model was built
        /// so far, possibly the empty one created first.
        /// </summary>
        public ActionResult Editar(string TipoTramite, string CodTramite, string Origen)
        {
            TramiteXTrasladoGeneral ModeloTraslado = new TramiteXTrasladoGeneral();
            try
            {
                ViewBag.Title = "Editar Traslado";
                ViewBag.Origen = Origen;
                ViewBag.Boton = "Enviar Solicitud";
                CargarTrasladoTipo();
                CargarEstado();
                using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
                {
                    // Controls are restricted when Origen is not 1, or when the step mapped from
                    // Origen differs from the tramite's current step. Example: Origen "1" with a
                    // matching step leaves controls open; Origen "3" always restricts them.
                    if (!long.Parse(Origen).Equals(1) || !Prc.HomologarPaso(long.Parse(Origen)).Equals(Prc.ObtenerPasoTramite(CodTramite)))
                        this.ViewBag.RestringeControles = "true";
                    // Concept entry is enabled whenever the mapped step matches the current step,
                    // independent of the restriction above. ViewBag receives the mapped step
                    // value.
                    if (Prc.HomologarPaso(long.Parse(Origen)).Equals(Prc.ObtenerPasoTramite(CodTramite)))
                        this.ViewBag.HabilitarIngresoConceptos = Prc.HomologarPaso(long.Parse(Origen));
                    using (TramitePrc TramitePrc = new TramitePrc(Motor, true))
                    {
                        // The employee comes from the tramite itself, so general data is loaded
                        // for that employee before any transfer details.
                        decimal CodEmpleado = TramitePrc.ObtenerEmpleadoXTramite(decimal.Parse(TipoTramite), decimal.Parse(CodTramite));
                        ModeloTraslado = Prc.CargarDatosGeneralesTraslado(CodEmpleado);
                        // CodTramite must be set on TrasladoInfo before CargarDatosTraslado, which
                        // reads it as its first argument.
                        ModeloTraslado.TrasladoInfo.CodTramite = decimal.Parse(CodTramite);
                        Prc.CargarDatosTraslado(ModeloTraslado.TrasladoInfo.CodTramite, ref ModeloTraslado, Origen);
                        // Must run after the model is loaded, because the destination list is
                        // queried by ModeloTraslado.Tramite.CodTramite.
                        CargarEstablecimientosDestino(ModeloTraslado);
                        ViewBag.NumDocConyuge = ModeloTraslado.TrasladoInfo.NumDocumentoConyuge;
                    }
                }
            }
            catch (Exception Ex)
            {
                Mensajes.Agregar("Error al cargar el traslado.",null,EVROLIN.HG.Comun.ExcepcionTipo.Error, null);
                MostrarMensajes(Ex);
            }
            return View("Crear", ModeloTraslado);
        }

        [HttpPost]
        public ActionResult Editar(TramiteXTrasladoGeneral ModeloTraslado, string Origen, string Archivos)
        {
            bool ErrorArchivo = false;
            try
            {
                ViewBag.Title = "Editar Traslado";
                ViewBag.Origen = Origen;
                ViewBag.Boton = "Enviar Solicitud";
                ViewBag.Archivos = Archivos;
                ViewBag.NumDocConyuge = ModeloTraslado.TrasladoInfo.NumDocumentoConyuge;
                CargarTrasladoTipo();
                CargarEstado();
                // The destination list is filled from a freshly constructed model, not from the
                // posted one.
                CargarEstablecimientosDestino(new TramiteXTrasladoGeneral());
                // Unlike the GET action, only Origen decides the restriction here, and the flag is
                // a boolean rather than the string "true".
                if (!long.Parse(Origen).Equals(1))
                    this.ViewBag.RestringeControles = true;
                using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
                {
                    // Compares against the step carried in the posted model, not one re-read from
                    // storage.
                    if (Prc.HomologarPaso(long.Parse(Origen)).Equals(Convert.ToInt64(ModeloTraslado.Tramite.CodTramitePaso)))
                        this.ViewBag.HabilitarIngresoConceptos = Prc.HomologarPaso(long.Parse(Origen));
                }
                using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
                {
                    if (Request.Files.Count > 0)
                    {
                        // Files are processed only when the first upload has content. After that,
                        // every file in the collection must be non-empty and at most 10,000,000
                        // bytes; for example, a second file of 10,000,001 bytes throws and aborts
                        // the whole save.
                        if (Request.Files[0].ContentLength > 0)
                        {
                            HttpFileCollectionBase files = Request.Files;

                            using (TramitePrc TramitePrc = new TramitePrc(Motor, true))
                            {
                                for (int Contador = 0; Contador < files.Count; Contador++)
                                {
                                    if (files[Contador].ContentLength <= 0)
                                        throw new ApplicationException("Debe seleccionar un archivo");
                                    if (files[Contador].ContentLength > 10000000)
                                        throw new ApplicationException("El tamaño del archivo debe ser menor a 10Mb");

                                    byte[] Imagen = new byte[files[Contador].ContentLength];
                                    files[Contador].InputStream.Read(Imagen, 0, Imagen.Length);
                                    // Splits the upload name into base name and extension, for
                                    // example "informe.pdf" into "informe" and ".pdf". The size
                                    // argument equals ContentLength, because it is the length of a
                                    // new array of that size.
                                    TramitePrc.CargarArchivos(Path.GetFileNameWithoutExtension(files[Contador].FileName), Imagen, new byte[files[Contador].ContentLength].Length, Path.GetExtension(files[Contador].FileName), "N", ref ModeloTraslado);
                                    // Set once a file has been attached, so a later failure tells
                                    // the user the files must be uploaded again.
                                    ErrorArchivo = true;
                                }
                            }
                        }
                    }
                    // Actualizar receives Origen as a decimal and returns the model used
                    // afterwards; its CodTramite is captured before the model is replaced by the
                    // general data reload.
                    ModeloTraslado = Prc.Actualizar(ModeloTraslado, decimal.Parse(Origen));
                    decimal CodTramite = ModeloTraslado.TrasladoInfo.CodTramite;
                    ModeloTraslado = Prc.CargarDatosGeneralesTraslado(decimal.Parse(ModeloTraslado.TrasladoInfo.CodEmpleado.ToString()));
                    Prc.CargarDatosTraslado(CodTramite, ref ModeloTraslado, Origen);
                    // On success the reloaded model is not rendered; the browser is sent to the
                    // tramite filter page instead.
                    return Redirect("~/Default.aspx?IdMenu=TR&IdControl=TR/TramiteFltUC&IDMM=TRVT");
                }
            }
            catch (Exception Ex)
            {
                if (ErrorArchivo)
                {
                    Mensajes.Agregar("Debe cargar nuevamente los archivos.", null, EVROLIN.HG.Comun.ExcepcionTipo.Informacion, null);
                }
                Mensajes.Agregar("Error al actualizar el traslado.",null,EVROLIN.HG.Comun.ExcepcionTipo.Error, null);
                MostrarMensajes(Ex);
            }
            return View("Crear", ModeloTraslado);
        }

        [HttpPost]
        public JsonResult CargarDatosPermuta(decimal CodEmpleado)
        {
            using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
            {
                DataTable Tabla = Prc.ObtnereInfoPermuta(CodEmpleado);
                if (Tabla != null && Tabla.Rows.Count > 0)
                {
                    return Json(new
                    {
                        Sexo = Tabla.Rows[0]["SEXO"].ToString(),
                        CodCargoEmpresa = Tabla.Rows[0]["CODCARGOEMPRESA"].ToString(),
                        CargoEmpresa = Tabla.Rows[0]["CARGOEMPRESA"].ToString(),
                        Grado = Tabla.Rows[0]["GRADO"].ToString(),
                        CodCentroCosto = Tabla.Rows[0]["CODCENTROCOSTO"].ToString(),
                        CentroCosto = Tabla.Rows[0]["CENTROCOSTO"].ToString()
                    });
                }
                else
                {
                    return Json(new
                    {
                        Sexo = "",
                        CodCargoEmpresa = "",
                        CargoEmpresa = "",
                        Grado = "",
                        CodCentroCosto = "",
                        CentroCosto = ""
                    });
                }
            }
        }

        [HttpPost]
        public JsonResult CargarInformacionConyuge(decimal NumDocumento, decimal CodEmpleado)
        {
            try
            {
                using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
                {
                    DataTable Tabla = Prc.ObtenerInformacionConyuge(NumDocumento, CodEmpleado);
                    if (Tabla != null && Tabla.Rows.Count > 0 && !string.IsNullOrWhiteSpace(Tabla.Rows[0]["NUMDOC"].ToString()))
                    {
                        return Json(new
                        {
                            Id = Tabla.Rows[0]["NUMDOC"].ToString(),
                            Conyuge = Tabla.Rows[0]["NOMBRE"].ToString(),
                            CodCiudad = Tabla.Rows[0]["CODCIUDAD"].ToString(),
                            Ciudad = Tabla.Rows[0]["CIUDAD"].ToString(),
                            LaboraEnEntidad = Tabla.Rows[0]["LABORAENENTIDAD"].ToString()
                        });
                    }
                    else
                    {
                        return Json(new
                        {
                            Id = "",
                            Conyuge = "",
                            CodCiudad = "",
                            Ciudad = "",
                            LaboraEnEntidad = ""
                        });
                    }
                }
            }
            catch (Exception)
            {
                return Json(new
                {
                    Id = "",
                    Conyuge = "",
                    CodCiudad = "",
                    Ciudad = "",
                    LaboraEnEntidad = ""
                });
            }
        }

        /// <summary>
        /// Streams a stored attachment as a generic binary download. The file name is NOMBRE
        /// followed directly by FORMATO, so FORMATO must carry its own leading dot for a usual
        /// name. The catch rethrows unchanged.
        /// </summary>
        public FileResult DescargarArchivo(decimal CodArchivo)
        {
            try
            {
                using (TR.Proceso.DatoDigitalXTramitePrc Prc = new TR.Proceso.DatoDigitalXTramitePrc(Motor, true))
                {
                    TR.BD.DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow Modelo = TR.Proceso.DatoDigitalXTramitePrc.CrearModelo();
                    Modelo.CODDATODIGITALXTRAMITE = CodArchivo;
                    Modelo = Prc.Seleccionar(Modelo);
                    return File(Modelo.ARCHIVO, "application/octet-stream", Modelo.NOMBRE + Modelo.FORMATO);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarArchivo(decimal CodArchivo)
        {
            try
            {
                using (TR.Proceso.DatoDigitalXTramitePrc Prc = new TR.Proceso.DatoDigitalXTramitePrc(Motor, true))
                {
                    TR.BD.DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow Modelo = TR.Proceso.DatoDigitalXTramitePrc.CrearModelo();
                    Modelo.CODDATODIGITALXTRAMITE = CodArchivo;
                    Modelo = Prc.Seleccionar(Modelo);
                    using (TramitePrc TramitePrc = new TramitePrc(Motor, true))
                    {
                        TR.BD.TramiteDS.TRAMITE_TTRRow Tramite = TramitePrc.Seleccionar(Modelo.CODTRAMITE);
                        // The step is turned into text and parsed, so a non-numeric value lands in
                        // the catch and yields "0".
                        if (long.Parse(Tramite.CODTRAMITEPASO.ToString()).Equals(5L))
                            Prc.Eliminar(Modelo);
                        else
                            return Json(new { Resultado = "0" });
                    }
                    return Json(new { Resultado = "1" });
                }
            }
            catch (Exception)
            {
                return Json(new { Resultado = "0" });
            }
        }
        
        /// <summary>
        /// Fills the transfer-type list and two configuration values read from Motor with keys 6164
        /// and 6105, each passed with a second argument of "1" and ".pdf". The view reads these
        /// alongside the model.
        /// </summary>
        private void CargarTrasladoTipo()
        {
            using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
            {
                ViewBag.TrasladoTipo = Prc.ObtenerTrasladoTipo();
                ViewBag.ConfiguracionPermuta = Motor.LeerConfiguracion(6164, "1");
                ViewBag.ConfiguracionExtensiones = Motor.LeerConfiguracion(6105, ".pdf");
            }
        }
        
        /// <summary>
        /// Builds a dropdown of all cost centers, with CENTROCOSTO as text and CODCENTROCOSTO as
        /// value.
        /// </summary>
        private void CargarCentrosCosto()
        {
            using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
            {
                DataTable Tabla = Prc.ObtenerCentrosCosto();
                List<SelectListItem> listItems = new List<SelectListItem>();
                for (int i = 0; i < Tabla.Rows.Count; i++)
                {
                    listItems.Add(new SelectListItem
                    {
                        Text = Tabla.Rows[i]["CENTROCOSTO"].ToString(),
                        Value = Tabla.Rows[i]["CODCENTROCOSTO"].ToString()
                    });
                }
                ViewBag.CentroCosto = listItems;
            }
        }

        /// <summary>
        /// Builds the destination dropdown for the model's tramite with the same text/value columns
        /// as the cost-center list. It reads ModeloTraslado.Tramite.CodTramite, so Tramite must be
        /// set on the model passed in.
        /// </summary>
        private void CargarEstablecimientosDestino(TramiteXTrasladoGeneral ModeloTraslado)
        {
            using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
            {
                DataTable Tabla = Prc.ObtenerEstablecimientosDefinitivos(ModeloTraslado.Tramite.CodTramite);
                List<SelectListItem> listItems = new List<SelectListItem>();
                for (int i = 0; i < Tabla.Rows.Count; i++)
                {
                    listItems.Add(new SelectListItem
                    {
                        Text = Tabla.Rows[i]["CENTROCOSTO"].ToString(),
                        Value = Tabla.Rows[i]["CODCENTROCOSTO"].ToString()
                    });
                }
                ViewBag.EstablecimientosDisponibles = listItems;
            }
        }

        /// <summary>
        /// Builds three status dropdowns from ObtenerEstado with arguments 2, 3 and 4, stored as
        /// EstadosJ1, EstadosJ2 and EstadosEn respectively. Each row maps Descripcion to text and
        /// Codigo to value, and an empty table gives an empty list.
        /// </summary>
        private void CargarEstado()
        {
            using (TramiteTrasladoPrc Prc = new TramiteTrasladoPrc(Motor, true))
            {
                DataTable Tabla = Prc.ObtenerEstado(2);
                List<SelectListItem> listItems = new List<SelectListItem>();
                for (int i = 0; i < Tabla.Rows.Count; i++)
                {
                    listItems.Add(new SelectListItem
                    {
                        Text = Tabla.Rows[i]["Descripcion"].ToString(),
                        Value = Tabla.Rows[i]["Codigo"].ToString()
                    });
                }
                ViewBag.EstadosJ1 = listItems;

                List<SelectListItem> listItems2 = new List<SelectListItem>();
                DataTable Tabla2 = Prc.ObtenerEstado(3);
                for (int i = 0; i < Tabla2.Rows.Count; i++)
                {
                    listItems2.Add(new SelectListItem
                    {
                        Text = Tabla2.Rows[i]["Descripcion"].ToString(),
                        Value = Tabla2.Rows[i]["Codigo"].ToString()
                    });
                }
                ViewBag.EstadosJ2 = listItems2;

                List<SelectListItem> listItems3 = new List<SelectListItem>();
                DataTable Tabla3 = Prc.ObtenerEstado(4);
                for (int i = 0; i < Tabla3.Rows.Count; i++)
                {
                    listItems3.Add(new SelectListItem
                    {
                        Text = Tabla3.Rows[i]["Descripcion"].ToString(),
                        Value = Tabla3.Rows[i]["Codigo"].ToString()
                    });
                }
                ViewBag.EstadosEn = listItems3;
            }
        }

        /// <summary>
        /// Puts the tramite's attachments into ViewBag.Archivos, the same key the POST action sets
        /// from its Archivos parameter.
        /// </summary>
        private void CargarArchivos(decimal CodTramite)
        {
            using (TramitePrc Prc = new TramitePrc(Motor, true))
            {
                ViewBag.Archivos = Prc.ObtenerArchivos(CodTramite);
            }
        }
    }
}
