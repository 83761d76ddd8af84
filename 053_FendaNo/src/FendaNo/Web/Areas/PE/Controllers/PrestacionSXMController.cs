/*
 * Serves the screens and AJAX endpoints for one kind of benefit case ("prestación"): filtering the
 * case list, opening a case file, downloading its stored documents, reading and adding
 * observations, checking document criteria, and moving the case through approve, return or reject.
 * Each action delegates to process classes built from the shared Motor, mostly the
 * _prestacionSXMPrc field, and only shapes the result into a view, partial view, file or JSON.
 * Drop-down lists are loaded into ViewData before a view is rendered. Feature switches such as the
 * registry lookup and editable employee fields come from configuration keys read on each request,
 * with "S" meaning on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Authorization;
using FendaNo.Web.Controllers;
using FendaNo.BD;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.FM;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Comun;
using FendaNo.Modelo;

using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{

 [Area("PE")]
 [Authorize(Policy = "GalbedexAuthorization")]
 public class PrestacionSXMController : BaseController
  {
   /// <summary>
   /// Both process objects are built once per controller instance from the same Motor the base
   /// class receives, so they act for the same user and configuration.
   /// </summary>
   private readonly PrestacionSXMPrc  _prestacionSXMPrc;
     
     private readonly RegistraduriaServicioPrc _registraduriaPrc;

   public PrestacionSXMController(Motor motor) : base(motor) {
      _prestacionSXMPrc = new PrestacionSXMPrc(motor);
      _registraduriaPrc = new RegistraduriaServicioPrc(motor);
   } 

  /// <summary>
  /// Initial filter screen: sets the role and registry flags, fills the three drop-downs the view
  /// binds to, and renders an empty filter model.
  /// </summary>
  [HttpGet]
  public async Task<IActionResult> Filtro()
  {

    ViewBag.EsCoordinador = await _prestacionSXMPrc.EsCoordinador();
    // The registry lookup is enabled only when the configuration value is exactly "S"; a missing
    // key falls back to "N" and disables it.
    ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_PSXMH", "N") == "S";

    await CargarTipoPrestacionPadre();
    await CargarEstadoPrestacion();
    await CargarTipoSolicitante();

    return await Task.Run(() => View(new FiltroOTViewModel()));
   }

    /// <summary>
    /// Runs the search with the posted filter. The drop-downs are reloaded first so the view can
    /// still render them if the search throws.
    /// </summary>
    [HttpPost]
  public async Task<IActionResult> Filtro(FiltroOTViewModel modelo)
  {
   try
     {

        await CargarTipoPrestacionPadre();             
        await CargarEstadoPrestacion();
        await CargarTipoSolicitante();

        // Fills modelo.FiltroLista in place; the counts below read that list after this call.
        await _prestacionSXMPrc.CargarFiltroSXMApi(modelo);

        ViewBag.Total = modelo.FiltroLista.Count();
        ViewBag.Cantidad = modelo.FiltroLista.Count();
        ViewBag.EsCoordinador = await _prestacionSXMPrc.EsCoordinador();
        ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_PSXMH", "N") == "S";


     } catch (ApplicationException ex) {
       AgregarMensaje(ex);
     } catch (Exception ex) {
       AgregarMensaje(ex);
     }
    return View(modelo);
  }

   /// <summary>
   /// Opens one case file. The ViewBag defaults set before loading are what the view sees if the
   /// load throws, because the catch still returns the view with the empty model.
   /// </summary>
   [HttpGet]
   public async Task<IActionResult> DetalleExpediente(decimal codPrestacion, decimal codEntidad, string seccion = "")
   {
    SolicitudPrestacionOTViewModel modelo = new SolicitudPrestacionOTViewModel();
    try  { 
      // A code of zero or below is rejected before any remote call; the message is shown on an
      // empty model.
      if (codPrestacion <= 0)
      {
         throw new Exception("El codigo de prestación no es válido. Por favor, intente nuevamente.");
      } 

       ViewBag.EsConsultor = false;
       ViewBag.EstadoNotificacion = "ND";
       ViewBag.Seccion = seccion;

       modelo = await _prestacionSXMPrc.CargarExpedienteOTApi(codPrestacion, codEntidad);

         bool esCoordinador = await _prestacionSXMPrc.EsCoordinador();                

        // Coordinators always count as assigned. Otherwise the logged-in user must match the
        // case's assigned user; for example, assigned "abc" and current "xyz" gives EsConsultor
        // true, a read-only view.
        bool esUsuarioAsignado = esCoordinador || modelo.UsuarioAsignado == Motor.Usuario;

        ViewBag.EsCoordinador = esCoordinador;    
        ViewBag.EsConsultor = !esUsuarioAsignado;                    
        ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_PSXMH", "N") == "S";
        // Whether employee fields are editable is set on the loaded model itself, so it only
        // applies when the load succeeded.
        modelo.Empleado.HABILITARCAMPOS = Motor.LeerConfiguracion2("PRESXMHABCAMP", "N") == "S";

      } catch (ApplicationException ex) {
        AgregarMensaje(ex);
      } catch (Exception ex)  {
        AgregarMensaje(ex);
      }  
     return View(modelo);     
   }

      /// <summary>
      /// Streams a stored document. It is looked up by case, document type and entity, then read
      /// from network storage under a folder named from the case code.
      /// </summary>
      [HttpGet]
   public async Task<ActionResult> VerDocumento(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad) {
     try {
        var documento = await _prestacionSXMPrc.BuscarDocumentoApi(codPrestacion, codTipoDocumento, codEntidad);
        if (documento == null) throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");         
        RepositorioNAS serviceNas = new RepositorioNAS(Motor);         
         // The "#0" format writes the decimal code without decimals, so 1234 gives the folder
         // "OtrosTramites\1234\" followed by the CDP folder name.
         string ruta = $"OtrosTramites\\{codPrestacion:#0}\\{EnumPECarpeta.CDP}";
         Stream stream = serviceNas.DescargarDocumento(ruta, documento.NOMBRE);         
         // The MIME type comes from the stored file name's extension, while the browser is offered
         // the original upload name.
         string contentType = MimeTypes.GetContentType(documento.NOMBRE);
         return File(stream, contentType, documento.NOMBREORIGINAL);
       } catch (Exception ex) {
          // Any failure, including a missing document, returns plain text instead of a file, so
          // callers must check the response type.
          return Content("Error: " + ex.Message);
       }
  }

     /// <summary>
     /// Returns the case-level observations partial; on failure the partial gets an empty list and
     /// the error text in ViewBag.MensajeError.
     /// </summary>
     public async Task<ActionResult> CargarObservacionPE(decimal codPrestacion) {
     List<ObservacionPE> observaciones = new List<ObservacionPE>();
         try {
            PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(Motor);        
            observaciones = await prestacionAuxilioPrc.CargarObservacionPE(codPrestacion);
         } catch (Exception ex) {
             ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
         }
         return PartialView("_PrestacionObservacionDet", observaciones); 
     }

    /// <summary>
    /// Same as above but loads the observations through the pension process for a given entity.
    /// </summary>
    public async Task<ActionResult> CargarObservacionPEEntidad(decimal codPrestacion, decimal codEntidad) {
     List<ObservacionPE> observaciones = new List<ObservacionPE>();
         try {
            PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);        
            observaciones = await prestacionPensionPrc.CargarObservacionPEApi(codPrestacion, codEntidad);
         } catch (Exception ex) {
             ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
         }
         return PartialView("_PrestacionObservacionDet", observaciones); 
     }

    /// <summary>
    /// Loads the observations attached to one document type of the case into the pension document
    /// observations partial.
    /// </summary>
    public async Task<ActionResult> CargarObservacionesEntidad(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad) {
        PensionDocumentoObservacion observaciones = new PensionDocumentoObservacion();
         try {
            PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);        
            observaciones = await prestacionPensionPrc.CargarObservacionesApi(codPrestacion, codTipoDocumento, codEntidad);
         } catch (Exception ex) {
             ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
         }
         return PartialView("_PensionDocumentoObs", observaciones); 
     } 

     /// <summary>
     /// JSON result uses Success 1 for saved and 0 with the exception message for failure.
     /// </summary>
     [HttpPost]
   public async Task<JsonResult> AgregarObservacionPEEntidad(ObservacionPE modelo) {
     try {
           PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);        
           await prestacionPensionPrc.InsertarObservacionPEApi(modelo);
           return Json(new { Success = 1 });

     } catch (Exception ex) {
           return Json(new { Success = 0, Message = ex.Message});
     }     
   } 

   [HttpPost]
   public async Task<JsonResult> AgregarObservacionesEntidad(ObservacionDocumento modelo) {
     try {
       PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);                
       await prestacionPensionPrc.InsertarObservacionesApi(modelo);
       return Json(new { Success = 1 });

     } catch (Exception ex) {
       return Json(new { Success = 0, Message = ex.Message });
     }     
   } 

     /// <summary>
     /// Same body and partial as CargarObservacionesEntidad.
     /// </summary>
     public async Task<ActionResult> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad) {
        PensionDocumentoObservacion observaciones = new PensionDocumentoObservacion();
         try {
            PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);        
            observaciones = await prestacionPensionPrc.CargarObservacionesApi(codPrestacion, codTipoDocumento, codEntidad);
         } catch (Exception ex) {
             ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
         }
         return PartialView("_PensionDocumentoObs", observaciones); 
     }

   /// <summary>
   /// Saves one criterion check for a document, then reports two flags: whether every document of
   /// the case is valid, and whether every criterion of this document type is met. Here Success is
   /// 0 on success and 1 on error, the reverse of most JSON actions in this controller.
   /// </summary>
   [HttpPost]
   public async Task<JsonResult> ActualizarCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool valor, decimal codEntidad) {
    try {
      PrestacionOTPrc _prestacionOTPrc = new PrestacionOTPrc(Motor);
      await _prestacionOTPrc.GuardarDocumentoCriterioApi(codPrestacion, codTipoDocumento, codCriterio, fase, valor ? "S" : "N", codEntidad); 
       // All documents are reloaded after saving, so both flags reflect the value just written.
       List<PrestacionDocumentoOT> documentos = await _prestacionOTPrc.CargarDocumentosOTApi(codPrestacion, codEntidad, null, null, null); 
       // Computed on the full list before it is narrowed below. An empty list yields true, because
       // All is true on no elements.
       bool todosCumplen = documentos.All(x => x.EsValido.Equals("S"));
       documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion) && x.CodTipoDocumento.Equals(codTipoDocumento)).ToList(); 
       // A criterion with a null Cumple counts as not met. For example, criteria "S", null gives
       // false, and "S", "S" gives true.
       bool itemsCumplen = documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S") ));
       return Json(new { Success = 0, ItemsValido = itemsCumplen, TodosValido = todosCumplen });      
       } catch (Exception ex) {
          string mensaje = Util.ObtenerCadenaMensajeException(ex);
          return Json(new { Success = 1, Message = mensaje});
       }  
   }  

   /// <summary>
   /// Approve, return and reject share one liquidation step and differ only in the step state
   /// passed. These three report Success as a boolean rather than 1 or 0.
   /// </summary>
   [HttpPost]
   public async Task<JsonResult> AprobarProceso(decimal codPrestacion, string obs, decimal codEntidad) {
     try {
           await _prestacionSXMPrc.GestionarLiquidacion(codPrestacion, obs, EnumEstadoPaso.Aprobado);           
           return Json(new { Success = true});
       } catch (Exception ex) {
          return Json(new { Success = false, Message = ex.Message});
       }     
   } 

   [HttpPost]
   public async Task<JsonResult> DevolverProceso(decimal codPrestacion, string obs, decimal codEntidad) {
     try {
           await _prestacionSXMPrc.GestionarLiquidacion(codPrestacion, obs, EnumEstadoPaso.Devuelto);
           return Json(new { Success = true});
       } catch (Exception ex) {
          return Json(new { Success = false, Message = ex.Message});
       }     
   } 

   [HttpPost]
   public async Task<JsonResult> RechazarProceso(decimal codPrestacion, string obs, decimal codEntidad) {
     try {
           await _prestacionSXMPrc.GestionarLiquidacion(codPrestacion, obs, EnumEstadoPaso.Rechazado);
           return Json(new { Success = true});
       } catch (Exception ex) {
          return Json(new { Success = false, Message = ex.Message});
       }     
   } 

   /// <summary>
   /// Queries the national registry through the process class and returns only its status, date of
   /// death and deceased flag.
   /// </summary>
   [HttpPost]
   public async Task<JsonResult> InteroperarRegistraduria(string numDocumento) {
     try {    
          var datosRegistraduria = await _prestacionSXMPrc.InteroperacionRegistraduria(numDocumento);
           return Json(new {Success = 1, datosRegistraduria.Estado, datosRegistraduria.FechaDefuncion, datosRegistraduria.DocenteFallecido});
       } catch (Exception ex) {
          return Json(new {Success = false, Message = ex.Message});
       }     
   }   

   /// <summary>
   /// Runs the factor liquidation for the case and entity and reports Success 1 or 0 with the
   /// message.
   /// </summary>
   [HttpPost]
   public async Task<JsonResult> LiquidarFactores(decimal codPrestacion, decimal codEntidad) {
     try {    
           await _prestacionSXMPrc.LiquidarFactores(codPrestacion, codEntidad);
           return Json(new { Success = 1});
       } catch (Exception ex) {
          return Json(new { Success = 0, Message = ex.Message});
       }     
   }   

   /// <summary>
   /// Keeps only the states whose codes appear in the configured list (default "9,16"), so the
   /// filter offers a fixed subset of states.
   /// </summary>
   private async Task CargarEstadoPrestacion() {
   IEnumerable<EstadoPrestacionOT_MPE> lista = await CargarListaPE<EstadoPrestacionOT_MPE>();    
   List<decimal> filtroEstado = PrestacionSXMPrc.ObtenerListaDecimal(Motor, "ESTADOOTFILTRO", "9,16");    
   List<EstadoPrestacionOT_MPE> listaEstado = lista.Where(x => filtroEstado.Contains(x.CODESTADOPRESTACION)).ToList();
   ViewData["ListaEstadoOT"] = new SelectList(listaEstado, "CODESTADOPRESTACION", "ESTADOPRESTACION");
   }

   /// <summary>
   /// Same filtering with a different configuration key; its default "0" yields only a state with
   /// code 0, if one exists.
   /// </summary>
   private async Task CargarEstadoPrestacionReparto() {
   IEnumerable<EstadoPrestacionOT_MPE> lista = await CargarListaPE<EstadoPrestacionOT_MPE>();    
   List<decimal> filtroEstado = PrestacionSXMPrc.ObtenerListaDecimal(Motor, "PREOTLIFIESRE", "0");
   List<EstadoPrestacionOT_MPE> listaEstado = lista.Where(x => filtroEstado.Contains(x.CODESTADOPRESTACION)).ToList();
   ViewData["EstadoPrestacionRepartoLista"] = new SelectList(listaEstado, "CODESTADOPRESTACION", "ESTADOPRESTACION");
   }
   
   
   /// <summary>
   /// Parent benefit types are limited to rows with OPCIONES equal to 2 whose parent code is in the
   /// configured list, sorted by name for the drop-down.
   /// </summary>
   private async Task CargarTipoPrestacionPadre() {
    var tipoTram = PrestacionSXMPrc.ObtenerListaDecimal(Motor, "TIPTRAPADSXM", "0");
    IEnumerable<TipoPrestacionOT_MPE> lista = await CargarListaPE<TipoPrestacionOT_MPE>(filtro: x => x.OPCIONES == 2 && tipoTram.Contains((decimal)x.CODTIPOPRESTACIONPADRE));    
    var listaTipoPrestacionPadre = lista.OrderBy(o => o.TIPOPRESTACION);
    ViewData["ListaTipoPrestacionPadre"] = new SelectList(listaTipoPrestacionPadre, "CODTIPOPRESTACION", "TIPOPRESTACION");
  }
   
   /// <summary>
   /// AJAX cascade: child types for the chosen parent type. The list goes into ViewData and is also
   /// sent back as JSON.
   /// </summary>
   public async Task<IActionResult> CargarTipoPrestacion(decimal codTipoPrestacionPadre)
   {        
     try {                 
      IEnumerable<TipoPrestacionOT_MPE> lista = await CargarListaPE<TipoPrestacionOT_MPE>(filtro: x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);    
       ViewData["ListaTipoPrestacion"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
      return Ok(new { Success = 1, Lista = ViewData["ListaTipoPrestacion"] });
     } catch (Exception ex) {
            // Errors still return HTTP 200, so the client must test Success rather than the
            // status.
            return Ok(new { Success = 0, Message = ex.Message});     
    }
    }

       /// <summary>
       /// Two-step lookup. Links for the chosen type are filtered to the configured trámite codes,
       /// then their names are loaded. For example, config "3,5" and links to 3, 4 and 5 return
       /// trámites 3 and 5.
       /// </summary>
       public async Task<IActionResult> CargarTipoTramite(decimal codTipoPrestacion)
   {        
     try {   
       var tipoTram = PrestacionSXMPrc.ObtenerListaDecimal(Motor, "TIPOTRAMSXM", "0").Select(t => (decimal)t).ToArray();
       var lista = await CargarListaPE<TipoOTXTipoTramite_MPE>(filtro: x => x.CODTIPOPRESTACION == codTipoPrestacion && tipoTram.Contains(x.CODTIPOTRAMITE));
       var listId = lista.Select(c => c.CODTIPOTRAMITE).ToList();
       IEnumerable<TipoTramiteOT_MPE> listaTipoTramite = await CargarListaPE<TipoTramiteOT_MPE>(x => listId.Contains(x.CODTIPOTRAMITE));    
       ViewData["ListaTipoTramite"] = new SelectList(listaTipoTramite, "CODTIPOTRAMITE", "TIPOTRAMITE");
      return Ok(new { Success = 1, Lista = ViewData["ListaTipoTramite"] });
     } catch (Exception ex) {
            return Ok(new { Success = 0, Message = ex.Message});     
    }
    }

    /// <summary>
    /// Loads every applicant type, unfiltered, into the "TipoSolicitante" drop-down.
    /// </summary>
    private async Task CargarTipoSolicitante() {
     IEnumerable<TipoSolicitante_MPE> lista = await CargarListaPE<TipoSolicitante_MPE>();    
     ViewData["TipoSolicitante"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
   }
   
    /// <summary>
    /// Any type with a parent is offered. This writes the same ViewData key as
    /// CargarTipoPrestacion, so whichever runs last wins.
    /// </summary>
    private async Task CargarTipoPension() {
    IEnumerable<TipoPrestacionOT_MPE> lista = await CargarListaPE<TipoPrestacionOT_MPE>(filtro: x => x.CODTIPOPRESTACIONPADRE != null);    
    ViewData["ListaTipoPrestacion"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
    }

    /// <summary>
    /// Unfiltered list of all trámite types, under the same ViewData key the AJAX overload writes.
    /// </summary>
    private async Task CargarTipoTramite() {
    IEnumerable<TipoTramiteOT_MPE> lista = await CargarListaPE<TipoTramiteOT_MPE>();    
    ViewData["ListaTipoTramite"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
    }

    /// <summary>
    /// Uses a fresh process instance instead of the field. On failure the partial receives an empty
    /// list plus ViewBag.MensajeError.
    /// </summary>
    public async Task<ActionResult> CargarObservacionEmbargo(decimal codPrestacion, decimal codEntidad) {
     List<ObservacionEmbargoSXM_MPE> observaciones = new List<ObservacionEmbargoSXM_MPE>();
         try {
            PrestacionSXMPrc prestacionSXMPrc = new PrestacionSXMPrc(Motor);        
            observaciones = await prestacionSXMPrc.CargarObservacionEmbargoApi(codPrestacion, codEntidad);
         } catch (Exception ex) {
             ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
         }
         return PartialView("_ObservacionEmbargoDetEntidad", observaciones); 
     }     
       /// <summary>
       /// Saves an attachment-order observation and returns Success 1, or 0 with the exception
       /// message.
       /// </summary>
       [HttpPost]
   public async Task<JsonResult> AgregarObservacionEmbargo(ObservacionEmbargoVM modelo) {
     try {
           PrestacionSXMPrc prestacionSXMPrc = new PrestacionSXMPrc(Motor);        
           await prestacionSXMPrc.InsertarObservacionEmbargoApi(modelo);
           return Json(new { Success = 1});

     } catch (Exception ex) {
           return Json(new { Success = 0, Message = ex.Message});
     }     
   }     
  }
 }
