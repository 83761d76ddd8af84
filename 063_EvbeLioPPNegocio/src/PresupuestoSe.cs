/*
 * Runs create, update, fetch and search operations against a DotacionPrc built from the context's
 * Motor, and reports each outcome through one shared IResponseService. Every method opens its own
 * DotacionPrc in a using block and calls it synchronously, with Task.FromResult only wrapping the
 * result. Each method fills the shared response and returns that same object on success and on
 * failure. On an exception, the handler's message is appended to Errores and Estado is set to
 * false. Errores is cleared only in the constructor, so messages from earlier calls on the same
 * instance stay in the list.
 */
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
   public class PresupuestoSe : IPresupuestoSe
   {
       /// <summary>
       /// Supplies Motor, from which every method builds its DotacionPrc.
       /// </summary>
       private HumanoDbContext _contexto;
       /// <summary>
       /// One instance is written by every method and returned as the result, so callers receive
       /// the same object each time.
       /// </summary>
       private readonly IResponseService _responseService;
       private readonly IExceptionHandler _exceptionHandler;

       public PresupuestoSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
       {
           _contexto = contexto;
           _responseService = responseService;
           _exceptionHandler = exceptionHandler;
           // Starts each new service with an empty error list, because the injected response
           // object may already hold entries.
           _responseService.Errores.Clear();
       }

       #region Public Methods

       public async Task<IResponseService> Insertar(PresupuestoDotacion_MPP param)
       {

           try
           {
               using (DotacionPrc prcDotacion = new DotacionPrc(this._contexto.Motor))
               {
                   // Success with the inserted record and a fixed count of 1.
                   _responseService.EstablecerRespuesta(true, await Task.FromResult(prcDotacion.Insertar(param)), 1);
                   return _responseService;
               }
           }
           catch (Exception e)
           {

               _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
               _responseService.Estado = false;
               return _responseService;
           }
       }

       public async Task<IResponseService> Actualizar(PresupuestoDotacion_MPP param, List<PresupuestoElementoE> list)
       {

           try
           {
               using (DotacionPrc prcDotacion = new DotacionPrc(this._contexto.Motor))
               {
                   // The budget header is updated before its elements, so an exception in the
                   // element step leaves the header update already issued.
                   PresupuestoDotacion_MPP response = await Task.FromResult(prcDotacion.Actualizar(param));
                   // Only entries marked EsSeleccionado are sent. Reading .Value on a null
                   // VALORUNITARIO, CANTIDAD or VALORTOTAL throws, and the catch below turns that
                   // into an error response.
                   List<PresupuestoElemento_MPP> param1 = list.Where(x => x.EsSeleccionado == true).Select(x =>new PresupuestoElemento_MPP { 
                       CODPRESUPUESTO=param.CODPRESUPUESTO, 
                       CODELEMENTODOTACION=x.CODELEMENTODOTACION, 
                       VALORUNITARIO = x.VALORUNITARIO.Value,
                       CANTIDAD = x.CANTIDAD.Value,
                       VALORTOTAL = x.VALORTOTAL.Value 
                   }).ToList();
                   // The return value of this call is not used; seActualizoElementoT below is true
                   // whenever this line finishes without throwing.
                   prcDotacion.Actualizar(param1);
                   _responseService.EstablecerRespuesta(true, new { Resultado = new { PresupuestoDotacion_MPP=response ,seActualizoElementoT= true} }, 1);
                   return _responseService;
               }
           }
           catch (Exception e)
           {

               _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
               _responseService.Estado = false;
               return _responseService;
           }
       }

       public async Task<IResponseService> Obtener(decimal id)
       {

           try
           {
               using (DotacionPrc prcDotacion = new DotacionPrc(this._contexto.Motor))
               {
                   // Loads the header by id. The element rows are then fetched separately with the
                   // same id.
                   PresupuestoDotacion_MPP modelo = await Task.FromResult(prcDotacion.Seleccionar(new PresupuestoDotacion_MPP { CODPRESUPUESTO = id }));
                   List<DotacionPresupuesto_MVIPP> elementos = await Task.FromResult(prcDotacion.Filtrar(new DotacionPresupuesto_MVIPP { CODPRESUPUESTO = id }));
                   List<PresupuestoElementoE> elementosFiltro = new List<PresupuestoElementoE>();
                   decimal dValorTotalPresupuesto = 0M;
                   decimal dValorTotalEjecutado = 0M;
                   decimal dCantidadPresupuestada = 0M;
                   decimal dCantidadEntregada = 0M;
                   for (int i = 0; i < elementos.Count; i++)
                   {
                       PresupuestoElementoE elementoFiltro = new PresupuestoElementoE();
                       // A row counts as selected when its own CODPRESUPUESTO equals the loaded
                       // header's. Every row is still added to the list, selected or not.
                       elementoFiltro.EsSeleccionado = (elementos[i].CODPRESUPUESTO == modelo.CODPRESUPUESTO);
                       elementoFiltro.CODELEMENTODOTACION = elementos[i].CODELEMENTODOTACION;
                       elementoFiltro.ELEMENTODOTACION = elementos[i].ELEMENTODOTACION;
                       elementoFiltro.CODPRESUPUESTO = modelo.CODPRESUPUESTO;
                       elementoFiltro.VALORUNITARIO = elementos[i].VALORUNITARIO;
                       elementoFiltro.CANTIDAD = elementos[i].CANTIDAD;
                       elementoFiltro.VALORTOTAL = elementos[i].VALORTOTAL;
                       elementoFiltro.CANTIDADENTREGADA = elementos[i].CANTIDADENTREGADA;
                       elementoFiltro.VALORENTREGADO = elementos[i].VALORENTREGADO;
                       if (elementoFiltro.EsSeleccionado)
                       {
                           // VALORTOTAL must be non-null for selected rows, while the three
                           // following fields treat null as 0. For example, two selected rows with
                           // VALORTOTAL 10 and 5 give 15.
                           dValorTotalPresupuesto += elementoFiltro.VALORTOTAL.Value;
                           dValorTotalEjecutado += (elementoFiltro.VALORENTREGADO == null) ? 0 : elementoFiltro.VALORENTREGADO.Value;
                           dCantidadPresupuestada += (elementoFiltro.CANTIDAD == null) ? 0 : elementoFiltro.CANTIDAD.Value;
                           dCantidadEntregada += (elementoFiltro.CANTIDADENTREGADA == null) ? 0 : elementoFiltro.CANTIDADENTREGADA.Value;
                       }
                       elementosFiltro.Add(elementoFiltro);
                   }

                   // The count is the number of element rows returned, including unselected ones.
                   _responseService.EstablecerRespuesta(true, new { Resultado = new { PresupuestoDotacion_MPP = modelo, DotacionPresupuesto_MVIPP = elementosFiltro } },elementosFiltro.Count);
                   return _responseService;
               }
           }
           catch (Exception e)
           {

               _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
               _responseService.Estado = false;
               return _responseService;
           }
       }

       public async Task<IResponseService> Obtener(string pPresupuesto, DateTime pFechaIni,DateTime pFechaFin)
       {

           List<PresupuestoDotacionE> filtro;
           try
           {
               using (DotacionPrc prcDotacion = new DotacionPrc(this._contexto.Motor))
               {
                   
                   // Builds the filter object from the budget text and the start and end dates,
                   // then passes it to Filtrar.
                   var PresupuestoDotacion = new PresupuestoDotacionE();
                   PresupuestoDotacion.PRESUPUESTO = pPresupuesto;
                   PresupuestoDotacion.FECHAINI = pFechaIni;
                   PresupuestoDotacion.FECHAFIN = pFechaFin;
                   
                   
                   filtro = await Task.FromResult(prcDotacion.Filtrar(PresupuestoDotacion));
               }
               // Built after the using block has disposed the process. Procesable is true only
               // when at least one budget matched.
               _responseService.EstablecerRespuesta(true, new { Resultado = new { PresupuestoDotacionE = filtro, Procesable = (filtro.Count > 0) } }, filtro.Count);
               return _responseService;
           }
           catch (Exception e)
           {

               _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
               _responseService.Estado = false;
               return _responseService;
           }
       }


       #endregion
   }
}
