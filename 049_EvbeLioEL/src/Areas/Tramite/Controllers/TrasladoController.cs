/*
 * Handles the web pages and AJAX calls for creating, editing and following up a transfer request.
 * Create and edit actions fill the ViewBag with lists and flags, load a TramiteXTrasladoGeneral
 * model through TramiteTrasladoPrc, and render the shared "Crear" view. Uploaded files are read
 * into byte arrays and attached to the posted model through TramitePrc.CargarArchivos before the
 * model is validated and saved. After a successful create, control is redirected to Editar; after
 * an update, it goes to one of two list pages chosen by Origen. Smaller JSON actions return swap
 * and spouse data, and separate actions download or delete stored attachments.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.TR.Proceso;
using EvbeLio.TR.BD;

namespace EvbeLio.EL.Areas.Tramite.Controllers
{
    /// <summary>
    /// Every action opens its own Prc objects on the Motor inherited from HGBaseController and
    /// disposes them with using blocks, so no process object outlives a single request.
    /// </summary>
    public class TrasladoController : HGBaseController
    {
        #region "Acciones del controlador(Action)"

        /// <summary>
        /// The model is created before the try so the view still gets a non-null model when loading
        /// fails and the error is only shown through MostrarMensajes.
        /// </summary>
        public ActionResult Crear(string TipoTramite, string Origen)
        {
            TramiteXTrasladoGeneral ModeloTraslado = new TramiteXTrasladoGeneral();
            try
            {
                ViewBag.Title = "Crear nuevo Traslado";
                // Origen 1 is the value the rest of the controller treats as the requester's own
                // entry point; Editar and its POST test for it with long.Parse(Origen).Equals(1).
                ViewBag.Origen = 1L;
                ViewBag.Boton = "Guardar";
                CargarTrasladoTipo();
                CargarEstado();
                // An empty model is passed because nothing exists yet, so the destination list is
                // queried with that model's default CodTramite.
                CargarEstablecimientosDestino(new TramiteXTrasladoGeneral());

                using (var Proceso = new TramiteTrasladoPrc(Motor))
                {
                    // The signed-in user's Certificado.Usuario is parsed as a decimal and used as
                    // the employee code, so a non-numeric user value raises a FormatException that
                    // lands in the catch.
                    ModeloTraslado = Proceso.CargarDatosGeneralesTraslado(decimal.Parse(Motor.Certificado.Usuario));
                    // The spouse document is copied into ViewBag separately from the model so the
                    // view can read it without going through TrasladoInfo.
                    ViewBag.NumDocConyuge = ModeloTraslado.TrasladoInfo.NumDocumentoConyuge;
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(ModeloTraslado);
        }

        [HttpPost]
        public ActionResult Crear(TramiteXTrasladoGeneral TramiteTraslado)
        {
            try
            {
                ViewBag.Title = "Crear nuevo Traslado";
                ViewBag.Origen = 1L;
                ViewBag.Boton = "Guardar";
                // Unlike the GET, no spouse document is reloaded here, so a re-rendered form after
                // an error shows this field blank.
                ViewBag.NumDocConyuge = "";
                CargarTrasladoTipo();
                CargarEstado();
                CargarEstablecimientosDestino(new TramiteXTrasladoGeneral());

                using (TramiteTrasladoPrc Proceso = new TramiteTrasladoPrc(Motor))
                {
                    // Cargar los archivos
                    if (this.Request.Files.Count > 0)
                    {
                        // Only the first file's length is tested here; if it is zero the whole
                        // upload loop is skipped and the request goes straight to validation and
                        // insertion with no attachments.
                        if (this.Request.Files[0].ContentLength > 0)
                        {
                            HttpFileCollectionBase files = this.Request.Files;
                            using (TramitePrc PPrc = new TramitePrc(Motor))
                            {
                                for (int i = 0; i < files.Count; i++)
                                {
                                    // Errors for each file are collected in Mensajes rather than
                                    // thrown, and Mensajes.Validar is called before any bytes are
                                    // read.
                                    if (!(files[i].ContentLength > 0))
                                        Mensajes.Agregar("Debe seleccionar un archivo ", null, ExcepcionTipo.Error);
                                    else if (files[i].ContentLength > 10000000)
                                        Mensajes.Agregar("El tamaño del archivo debe ser menor a 10Mb ", null, ExcepcionTipo.Error);

                                    // Example of the size rule: a file of 10,000,000 bytes passes,
                                    // one of 10,000,001 bytes gets the size message; 10,000,000
                                    // bytes is about 9.5 MiB, a little under the 10 MB the message
                                    // names.
                                    Mensajes.Validar();

                                    // The buffer is sized to the declared ContentLength and filled
                                    // from the request stream before being handed on.
                                    byte[] fileData = new byte[files[i].ContentLength];
                                    files[i].InputStream.Read(fileData, 0, fileData.Length);

                                    // The file name is split into a name without extension and an
                                    // extension, for example "acta.pdf" becomes "acta" and ".pdf".
                                    // The third argument equals ContentLength, and the model is
                                    // passed by ref so each call can add its attachment to the
                                    // same TramiteTraslado.
                                    PPrc.CargarArchivos(
                                        Path.GetFileNameWithoutExtension(files[i].FileName),
                                        fileData,
                                        (new byte[files[i].ContentLength]).Length,
                                        Path.GetExtension(files[i].FileName),
                                        "N",
                                        ref TramiteTraslado);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A POST with no file parts at all is rejected, so creating a transfer
                        // requires the form to submit at least one file input.
                        throw new ApplicationException("No hay archivos por cargar");
                    }

                    // Validation runs only after the files are attached, so any rule it checks on
                    // attachments sees them; Insertar then fills the model by ref, including the
                    // radicado number shown next.
                    Proceso.ValidarCampos(TramiteTraslado);
                    Proceso.Insertar(ref TramiteTraslado);

                    // The radicado message is added after the success message, and both are queued
                    // before the redirect so they can be shown on the Editar page.
                    Mensajes.AgregarExitoso(ViewBag.Modo);
                    Mensajes.Agregar($"El radicado de la solicitud es: {TramiteTraslado.TrasladoInfo.RadicadoNumero}", null, ExcepcionTipo.Informacion);
                    MostrarMensajes(Mensajes);

                    // The redirect carries the tipo and codigo that Insertar set on the model, and
                    // Origen 1, which matches the values Editar's GET expects.
                    return RedirectToAction("Editar", new
                    {
                        TipoTramite = TramiteTraslado.Tramite.CodTramiteTipo,
                        CodTramite = TramiteTraslado.Tramite.CodTramite,
                        Origen = 1,
                    }); ;
                }
            }
            catch (Exception ex)
            {
                // Browsers do not re-send file inputs when the form is re-rendered, so the user is
                // warned to attach the files again before the error itself is shown.
                Mensajes.Agregar("Debe cargar nuevamente los archivos.", null, ExcepcionTipo.Advertencia);
                MostrarMensajes(ex);
            }
            return View(TramiteTraslado);
        }

        /// <summary>
        /// All three parameters arrive as strings from the URL and are parsed inside the try, so a
        /// missing or non-numeric value ends in the "Error al cargar" message and an empty model.
        /// </summary>
        public ActionResult Editar(string TipoTramite, string CodTramite, string Origen)
        {
            TramiteXTrasladoGeneral ModeloTraslado = new TramiteXTrasladoGeneral();
            try
            {
                ViewBag.Title = "Editar Traslado";
                ViewBag.Origen = Origen; // variable que viene por url        
                ViewBag.Boton = "Enviar Solicitud";//variable para cambiar el texto en el boton de crearTraslado

                CargarTrasladoTipo();
                CargarEstado();

                using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
                {
                    // Cargue Inicial validación para los estables de origen
                    if (!(long.Parse(Origen).Equals(1) && PTraslado.HomologarPaso(long.Parse(Origen)).Equals(PTraslado.ObtenerPasoTramite(CodTramite))))
                    {
                        ViewBag.RestringeControles = "true";
                    }

                    // Validación de los establecimienos inicial es sobre los establecimientos de origen
                    if (PTraslado.HomologarPaso(long.Parse(Origen)).Equals(PTraslado.ObtenerPasoTramite(CodTramite))) //Origen equals EstadoTraslado
                    {
                        ViewBag.HabilitarIngresoConceptos = PTraslado.HomologarPaso(long.Parse(Origen));
                    }

                    using (TramitePrc PPrc = new TramitePrc(Motor))
                    {
                        // The model is loaded for the employee who owns the transfer, not for the
                        // signed-in user, so reviewers opening someone else's request see the
                        // requester's general data.
                        decimal CodEmpleado = PPrc.ObtenerEmpleadoXTramite(decimal.Parse(TipoTramite), decimal.Parse(CodTramite));

                        ModeloTraslado = PTraslado.CargarDatosGeneralesTraslado(CodEmpleado);

                        // CodTramite is set on TrasladoInfo before CargarDatosTraslado, which
                        // takes it as its first argument and then fills the rest of the model by
                        // ref.
                        ModeloTraslado.TrasladoInfo.CodTramite = decimal.Parse(CodTramite);
                        PTraslado.CargarDatosTraslado(ModeloTraslado.TrasladoInfo.CodTramite, ref ModeloTraslado, Origen);

                        // Unlike Crear, the destination list is loaded with the real model, so it
                        // is filtered by this transfer's CodTramite.
                        CargarEstablecimientosDestino(ModeloTraslado);
                        ViewBag.NumDocConyuge = ModeloTraslado.TrasladoInfo.NumDocumentoConyuge;
                    }
                }
            }
            catch (Exception ex)
            {
                Mensajes.Agregar("Error al cargar el traslado.", null, ExcepcionTipo.Error);
                MostrarMensajes(ex);
            }

            // Create and edit share the "Crear" view; the Title, Boton and Origen values set above
            // are what tell the view which mode it is in.
            return View("Crear", ModeloTraslado);
        }

        [HttpPost]
        public ActionResult Editar(TramiteXTrasladoGeneral ModeloTraslado, string Origen, string Archivos)
        {
            // Records whether any file reached CargarArchivos, so the catch only warns about
            // re-uploading when files were actually sent.
            bool CargarArchivo = false;

            try
            {
                ViewBag.Title = "Editar Traslado";
                ViewBag.Origen = Origen;           
                ViewBag.Boton = "Enviar Solicitud";
                ViewBag.Archivos = Archivos;
                ViewBag.NumDocConyuge = ModeloTraslado.TrasladoInfo.NumDocumentoConyuge;
                CargarTrasladoTipo();
                CargarEstado();
                // The destination list is reloaded with an empty model here, so a re-rendered edit
                // form lists destinations for the default CodTramite rather than this transfer's.
                CargarEstablecimientosDestino(new TramiteXTrasladoGeneral());

                // Here RestringeControles is set to a bool true, while the GET stores the string
                // "true"; this check depends only on Origen, not on the transfer's step.
                if (!(long.Parse(Origen).Equals(1)))
                {
                    ViewBag.RestringeControles = true;
                }

                using (TramiteTrasladoPrc Proceso = new TramiteTrasladoPrc(Motor))
                {
                    // The posted model's CodTramitePaso is used instead of querying the stored
                    // step, so the flag depends on the value sent back by the form.
                    if (Proceso.HomologarPaso(long.Parse(Origen)).Equals(Convert.ToInt64(ModeloTraslado.Tramite.CodTramitePaso)))
                    {
                        ViewBag.HabilitarIngresoConceptos = Proceso.HomologarPaso(long.Parse(Origen));
                    }
                }

                using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
                {
                    // Cargar los archivos
                    if (this.Request.Files.Count > 0)
                    {
                        // In contrast to Crear, attachments are optional when editing: with no
                        // files or an empty first file, the update still runs.
                        if (this.Request.Files[0].ContentLength > 0)
                        {
                            HttpFileCollectionBase files = this.Request.Files;
                            using (TramitePrc PPrc = new TramitePrc(Motor))
                            {
                                for (int i = 0; i < files.Count; i++)
                                {
                                    // Here a bad file throws at once and stops the loop, so
                                    // earlier files in the same request have already been passed
                                    // to CargarArchivos when a later one fails.
                                    if (!(files[i].ContentLength > 0))
                                        throw new ApplicationException("Debe seleccionar un archivo");
                                    else if (files[i].ContentLength > 10000000)
                                        throw new ApplicationException("El tamaño del archivo debe ser menor a 10Mb");

                                    byte[] fileData = new byte[files[i].ContentLength];
                                    files[i].InputStream.Read(fileData, 0, fileData.Length);

                                    PPrc.CargarArchivos(
                                        Path.GetFileNameWithoutExtension(files[i].FileName),
                                        fileData,
                                        (new byte[files[i].ContentLength]).Length,
                                        Path.GetExtension(files[i].FileName),
                                        "N",
                                        ref ModeloTraslado);

                                    CargarArchivo = true;
                                }
                            }
                        }
                    }

                    // Actualizar returns the model instead of updating it by ref, and it takes
                    // Origen as a decimal, so the stage making the change controls what gets
                    // updated.
                    ModeloTraslado = PTraslado.Actualizar(ModeloTraslado, decimal.Parse(Origen));

                    // reasignacion de valores
                    decimal CodTramite = ModeloTraslado.TrasladoInfo.CodTramite;
                    // CodTramite is saved first because CargarDatosGeneralesTraslado replaces the
                    // whole model; the employee code is converted through ToString and
                    // decimal.Parse.
                    ModeloTraslado = PTraslado.CargarDatosGeneralesTraslado(decimal.Parse(ModeloTraslado.TrasladoInfo.CodEmpleado.ToString()));
                    PTraslado.CargarDatosTraslado(CodTramite, ref ModeloTraslado, Origen);
                    // Requesters (Origen 1) go back to the request list page; every other Origen
                    // goes to the validation list page, both outside the MVC routes.
                    if (long.Parse(Origen).Equals(1))
                        return Redirect("~/Default.aspx?IdControl=TramiteFltUC");
                    else
                        return Redirect("~/Default.aspx?IdControl=TramiteValidaFltUC");
                }
            }
            catch (Exception ex)
            {
                // The re-upload warning is added only when at least one file was passed on before
                // the failure.
                if (CargarArchivo)
                {
                    Mensajes.Agregar("Debe cargar nuevamente los archivos.", null, ExcepcionTipo.Advertencia);
                }
                Mensajes.Agregar("Error al actualizar el traslado.", null, ExcepcionTipo.Error);
                MostrarMensajes(ex);

                // Volvemos a cargar para que se muestre en la UI los datos almacenados
                using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
                {
                    // The stored data is reloaded over the posted model so the form shows what the
                    // database holds. This reload is not inside its own try, so if it fails the
                    // exception leaves the action.
                    decimal CodTramite = ModeloTraslado.TrasladoInfo.CodTramite;
                    ModeloTraslado = PTraslado.CargarDatosGeneralesTraslado(decimal.Parse(ModeloTraslado.TrasladoInfo.CodEmpleado.ToString()));
                    PTraslado.CargarDatosTraslado(CodTramite, ref ModeloTraslado, Origen);
                }
            }
            return View("Crear", ModeloTraslado);
        }

        /// <summary>
        /// Returns the first row's fields as strings; when the query yields null or no rows, every
        /// field is an empty string, so the client always gets the same six keys.
        /// </summary>
        [HttpPost]
        public JsonResult CargarDatosPermuta(decimal CodEmpleado)
        {
            using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
            {
                DataTable Dt = PTraslado.ObtnereInfoPermuta(CodEmpleado);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    return Json(new
                    {
                        NumDoc = Dt.Rows[0]["SEXO"].ToString(),
                        CodCargo = Dt.Rows[0]["CODCARGOEMPRESA"].ToString(),
                        Cargo = Dt.Rows[0]["CARGOEMPRESA"].ToString(),
                        Grado = Dt.Rows[0]["GRADO"].ToString(),
                        CodCC = Dt.Rows[0]["CODCENTROCOSTO"].ToString(),
                        CentroCosto = Dt.Rows[0]["CENTROCOSTO"].ToString(),
                    });
                }
                else
                {
                    return Json(new
                    {
                        NumDoc = "",
                        CodCargo = "",
                        Cargo = "",
                        Grado = "",
                        CodCC = "",
                        CentroCosto = "",
                    });
                }
            }
        }

        /// <summary>
        /// Returns the spouse's data for the given document and employee. A null table, no rows, a
        /// blank NUMDOC or any exception all give the same object with empty strings, so the caller
        /// cannot tell "not found" from "failed".
        /// </summary>
        [HttpPost]
        public JsonResult CargarInformacionConyuge(decimal NumDocumento, decimal CodEmpleado)
        {
            try
            {
                using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
                {
                    DataTable Dt = PTraslado.ObtenerInformacionConyuge(NumDocumento, CodEmpleado);
                    if (Dt != null && Dt.Rows.Count > 0 && !string.IsNullOrWhiteSpace(Dt.Rows[0]["NUMDOC"].ToString()))
                    {
                        return Json(new
                        {
                            NumDoc = Dt.Rows[0]["NUMDOC"].ToString(),
                            Nombre = Dt.Rows[0]["NOMBRE"].ToString(),
                            CodCiudad = Dt.Rows[0]["CODCIUDAD"].ToString(),
                            Ciudad = Dt.Rows[0]["CIUDAD"].ToString(),
                            LaboraEntidad = Dt.Rows[0]["LABORAENENTIDAD"].ToString()
                        });
                    }
                    else
                    {
                        return Json(new
                        {
                            NumDoc = "",
                            Nombre = "",
                            CodCiudad = "",
                            Ciudad = "",
                            LaboraEntidad = "",
                        });
                    }
                }
            }
            catch (Exception)
            {
                return Json(new
                {
                    NumDoc = "",
                    Nombre = "",
                    CodCiudad = "",
                    Ciudad = "",
                    LaboraEntidad = "",
                });
            }
        }

        /// <summary>
        /// Streams a stored attachment as a generic binary download. The download name is NOMBRE
        /// followed by FORMATO, such as "acta" + ".pdf", which rejoins the name/extension split
        /// made when files are uploaded.
        /// </summary>
        public FileResult DescargarArchivo(decimal CodArchivo)
        {
            try
            {
                using (DatoDigitalXTramitePrc Prc = new DatoDigitalXTramitePrc(Motor))
                {
                    DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow odbjRow = DatoDigitalXTramitePrc.CrearModelo();
                    odbjRow.CODDATODIGITALXTRAMITE = CodArchivo;

                    odbjRow = Prc.Seleccionar(odbjRow);
                    return File(odbjRow.ARCHIVO, "application/octet-stream", odbjRow.NOMBRE + odbjRow.FORMATO);
                }
            }
            catch (Exception)
            {
                // The catch rethrows unchanged, so errors reach the MVC pipeline as if there were
                // no try.
                throw;
            }
        }

        /// <summary>
        /// Returns Resultado "1" after a delete and "0" when deletion is refused or anything fails;
        /// the request must carry an anti-forgery token.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarArchivo(decimal CodArchivo)
        {
            try
            {
                using (DatoDigitalXTramitePrc Prc = new DatoDigitalXTramitePrc(Motor))
                {
                    // seleccion del archivo
                    DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow odbjRow = DatoDigitalXTramitePrc.CrearModelo();
                    odbjRow.CODDATODIGITALXTRAMITE = CodArchivo;
                    // The record is selected first because its CODTRAMITE is needed to look up the
                    // owning transfer's current step.
                    odbjRow = Prc.Seleccionar(odbjRow);
                    using (TramitePrc PTramite = new TramitePrc(Motor))
                    {
                        // seleccion del tramite
                        TramiteDS.TRAMITE_TTRRow oTramite = PTramite.Seleccionar(odbjRow.CODTRAMITE);
                        // Step 5 is the only step in which deletion is allowed; at any other
                        // CODTRAMITEPASO the file is kept and "0" is returned.
                        if (long.Parse(oTramite.CODTRAMITEPASO.ToString()).Equals(5))// si el tramite ya empezó a ser validado no se podran eliminar los archivos
                        {
                            Prc.Eliminar(odbjRow);
                        }
                        else
                        {
                            return Json(new { Resultado = "0" });
                        }
                    }
                }
                return Json(new { Resultado = "1" });
            }
            catch (Exception)
            {
                return Json(new { Resultado = "0" });
            }
        }

        #endregion

        #region "Cargar Comobox"
        /// <summary>
        /// Fills the transfer-type list plus two configuration values the view uses: configuration
        /// 6164 with "1" as its second argument, and 6105, the extension setting, with ".pdf".
        /// </summary>
        private void CargarTrasladoTipo()
        {
            using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
            {
                ViewBag.TrasladoTipo = PTraslado.ObtenerTrasladoTipo();
                ViewBag.ConfiguracionPermuta = Motor.LeerConfiguracion(6164, "1");
                ViewBag.ConfiguracionExtensiones = Motor.LeerConfiguracion(6105, ".pdf");
            }
        }

        /// <summary>
        /// Builds a select list of cost centres from the CENTROCOSTO and CODCENTROCOSTO columns
        /// into ViewBag.CentroCosto.
        /// </summary>
        private void CargarCentrosCosto()
        {
            using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
            {
                DataTable Dt = PTraslado.ObtenerCentrosCosto();
                var DropDownCentroCosto = new List<SelectListItem>();

                for (int i = 0; i < Dt.Rows.Count; i++)
                    DropDownCentroCosto.Add(new SelectListItem
                    {
                        Text = Dt.Rows[i]["CENTROCOSTO"].ToString(),
                        Value = Dt.Rows[i]["CODCENTROCOSTO"].ToString()
                    });
                ViewBag.CentroCosto = DropDownCentroCosto;
            }
        }

        /// <summary>
        /// The destination list is filtered by ModeloTraslado.Tramite.CodTramite, so callers choose
        /// between an empty model and a loaded one depending on whether a transfer exists.
        /// </summary>
        private void CargarEstablecimientosDestino(TramiteXTrasladoGeneral ModeloTraslado)
        {
            using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
            {
                DataTable Dt = PTraslado.ObtenerEstablecimientosDefinitivos(ModeloTraslado.Tramite.CodTramite);
                var DropDownCentroCosto = new List<SelectListItem>();

                for (int i = 0; i < Dt.Rows.Count; i++)
                    DropDownCentroCosto.Add(new SelectListItem
                    {
                        Text = Dt.Rows[i]["CENTROCOSTO"].ToString(),
                        Value = Dt.Rows[i]["CODCENTROCOSTO"].ToString()
                    });
                ViewBag.EstablecimientosDisponibles = DropDownCentroCosto;
            }
        }

        /// <summary>
        /// Loads three separate state lists from ObtenerEstado for steps 2, 3 and 4, and stores
        /// them as EstadosJ1, EstadosJ2 and EstadosEn in that order.
        /// </summary>
        private void CargarEstado()
        {
            using (TramiteTrasladoPrc PTraslado = new TramiteTrasladoPrc(Motor))
            {
                // estados j1     CODTRAMITEPASO = 2
                DataTable Dt = PTraslado.ObtenerEstado(2);
                var Estados = new List<SelectListItem>();

                for (int i = 0; i < Dt.Rows.Count; i++)
                    Estados.Add(new SelectListItem
                    {
                        Text = Dt.Rows[i]["Descripcion"].ToString(),
                        Value = Dt.Rows[i]["Codigo"].ToString()
                    });
                ViewBag.EstadosJ1 = Estados;


                // estados j2
                var EstadosJ2 = new List<SelectListItem>();
                DataTable DtJ2 = PTraslado.ObtenerEstado(3);

                for (int i = 0; i < DtJ2.Rows.Count; i++)
                    EstadosJ2.Add(new SelectListItem
                    {
                        Text = DtJ2.Rows[i]["Descripcion"].ToString(),
                        Value = DtJ2.Rows[i]["Codigo"].ToString()
                    });
                ViewBag.EstadosJ2 = EstadosJ2;

                // estados EN
                var EstadoEn = new List<SelectListItem>();
                DataTable DtEn = PTraslado.ObtenerEstado(4);

                for (int i = 0; i < DtEn.Rows.Count; i++)
                    EstadoEn.Add(new SelectListItem
                    {
                        Text = DtEn.Rows[i]["Descripcion"].ToString(),
                        Value = DtEn.Rows[i]["Codigo"].ToString()
                    });
                ViewBag.EstadosEn = EstadoEn;
            }
        }

        /// <summary>
        /// Puts the transfer's stored attachments into ViewBag.Archivos.
        /// </summary>
        private void CargarArchivos(decimal CodTramite)
        {
            using (TramitePrc PTramite = new TramitePrc(Motor))
            {
                ViewBag.Archivos = PTramite.ObtenerArchivos(CodTramite);
            }
        }
        #endregion
    }
}
