/*
 * Reads and updates benefit records through the `_contexto` database context. It lists a benefit's
 * private-fund periods and observations, and updates the result code and observation on a
 * benefit's response row. It also appends a process-step row whose key is the current maximum plus
 * one, retrying when Oracle reports a unique-key violation. Two search methods load every matching
 * request into memory, write the total count and page count back onto the filter object, and
 * return one page sorted by filing date, newest first.
 */
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.PE;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo;
using System.Security.Cryptography;
using System.Data.Common;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD: BaseBD
    {
        /// <summary>
        /// Inner-joins each period with its fund to take the fund name, so periods whose fund code
        /// has no match are dropped. With a null `fechaDesde` every period of the benefit is
        /// returned; otherwise only periods whose end date is strictly later than it.
        /// </summary>
        public async Task<List<HistoriaOTFondoPrivado_M>> ListarFondosPrivadosPrestacion(decimal codPrestacion, DateTime? fechaDesde)
        {
            var datos = await _contexto.PresOTFondoPrivado_MPE
               .Join(_contexto.FondoPrivado_MPE
                  , pf => pf.CODFONDOPRIVADO
                  , f => f.CODFONDOPRIVADO
                  , (pf, f) => new { pf, f })
               .Where(h => 
                   h.pf.CODPRESTACION == codPrestacion
                   && (!fechaDesde.HasValue || h.pf.FECHAFIN > fechaDesde)
                  )
               .Select(h => new HistoriaOTFondoPrivado_M
               {
                CodPensionFondoPrivado = h.pf.CODPENSIONFONDOPRIVADO
                , CodPrestacion = h.pf.CODPRESTACION
                , CodFondoPrivado = h.pf.CODFONDOPRIVADO
                , FondoPrivado=h.f.FONDOPRIVADO
                , FechaIni = h.pf.FECHAINI
                , FechaFin = h.pf.FECHAFIN
                , Dias = h.pf.DIAS
                , Semanas= h.pf.SEMANAS
                , Salario= h.pf.SALARIO
                , DiasDivididos = h.pf.DIASDIVIDIDOS
                , EsPrevio = h.pf.ESPREVIO
            })
            .ToListAsync();
        
            return datos;
             
        }
      
        
        /// <summary>
        /// Returns every observation row for the benefit, or an empty list when there is none.
        /// </summary>
        public async Task<List<ObservacionReversarNomina>> ObservacionesPrestacion(decimal codPrestacion)
        {

            List<ObservacionReversarNomina> listado = new List<ObservacionReversarNomina>();

            listado = await _contexto.ObservacionReversarNomina
                .Where(x => x.CODPRESTACION == codPrestacion)  
                .ToListAsync();

            return listado;
        }

                
        
        /// <summary>
        /// Adds one process-step row with step state 1, the local current time and `Motor.Usuario`.
        /// The key is computed as the table's current maximum plus one. On an empty table
        /// `MaxAsync` over a non-nullable decimal throws `InvalidOperationException`, so at least
        /// one row must already exist.
        /// </summary>
        public async Task IngresarPasoProceso(decimal codPrestacion, decimal codProcesoPaso,  decimal codEstadoPrestacion)
        {

            decimal _clave = await _contexto.ProcesoPrestacionOT_MPE.MaxAsync(x => x.CODPROCESOPRESTACION);

            ProcesoPrestacionOT_MPE proceso = new ProcesoPrestacionOT_MPE()
           {
               CODPROCESOPRESTACION = ++_clave,
               CODPRESTACION = codPrestacion,
               CODPROCESOPASO = codProcesoPaso,
               CODESTADOPASO = 1,
               CODESTADOPRESTACION = codEstadoPrestacion,
               
               FECHA = DateTime.Now,
               USUARIO= Motor.Usuario
               
           };

            // Adding only starts tracking the entity; nothing is sent until `SaveChangesAsync`
            // succeeds inside the loop.
            await _contexto.ProcesoPrestacionOT_MPE.AddAsync(proceso);


            // Only Oracle error 1 (unique constraint violated) is caught and retried; any other
            // failure propagates. Each retry reads the maximum again. Example: key 101 fails and
            // the maximum is now 103, so the row is retried with 104.
            while (true)
            {
                try
                {
                    await _contexto.SaveChangesAsync();
                    break;
                }
                catch (DbUpdateException ex) when (ex.InnerException is OracleException oex && oex.Number == 1)
                {
                    // The key was taken by another insert in the meantime: read the maximum again.
                    decimal _nueva = await _contexto.ProcesoPrestacionOT_MPE.MaxAsync(x => x.CODPROCESOPRESTACION) + 1;
                    // If the new maximum plus one equals the key that just failed, the clash did
                    // not come from a row inserted in the meantime, so the error is rethrown
                    // rather than looping forever.
                    if (_nueva == proceso.CODPROCESOPRESTACION)
                        throw;
                    // Detaching drops the tracked entry holding the failed key, so the same object
                    // can be added again under the new key.
                    _contexto.Entry(proceso).State = EntityState.Detached;
                    proceso.CODPROCESOPRESTACION = _nueva;
                    await _contexto.ProcesoPrestacionOT_MPE.AddAsync(proceso);
                }
            }

        }
         
        /// <summary>
        /// Copies the result code and observations from `respuesta` into the FOMAG columns of the
        /// first response row for that benefit. A matching row must exist: otherwise `datos` is
        /// null and the assignment throws `NullReferenceException` before anything is saved.
        /// </summary>
        public async Task AddPrestacionRespuesta(RespuestaOT respuesta )
        {
            var datos = await _contexto.PresOTRespuesta_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == respuesta.CodPrestacion);

            datos.CODRESULTADOFOMAG = respuesta.CodGalbedexResultado;
            datos.OBSERVACIONFOMAG = respuesta.ObservacionesGalbedex;
             
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Same update as `AddPrestacionRespuesta`, but with explicit values; a null `resultado`
        /// clears the result code. The response row must exist, or the assignment throws before
        /// saving.
        /// </summary>
        public async Task InactivarFormulario(decimal codprestacion, string observa, decimal? resultado)
        {
           var formulario = await _contexto.PresOTRespuesta_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codprestacion);
           formulario.CODRESULTADOFOMAG = resultado;
           formulario.OBSERVACIONFOMAG = observa;
 

            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Each matching combination of joined rows yields one item, so a request with several
        /// homologation rows of the class or item checked can appear more than once. A pensioner
        /// code of null or 0, a source or state of 0, or a null filing number means no filter on
        /// that field. Both date bounds are exclusive.
        /// </summary>
        public async Task<List<RespuestaOTFiltroItem>> ListarSolicitudesFiltrados(RespuestaOTFiltroViewModel filtro)
        {
            var datos = await (
                    from h in _contexto.H_RELACIONHOMOLOGACIONCAMPOS
                    join t in _contexto.TAREA on h.CODTABLAACTIVO equals t.CODTAREA
                    join fr in _contexto.FORMULARIO on t.CODFORMULARIO equals fr.CODFORMULARIO
                    join p in _contexto.PresentacionOT_M on fr.CODTAREA equals p.CODTAREA
                    join r in _contexto.PresOTRespuesta_MPE on p.CODPRESTACION equals r.CODPRESTACION
                    join it in _contexto.ITEM_TAREA on fr.CODITEM equals it.CODITEM
                    where (h.CLASE == M_CLASE_Comunes.FDatosSol || it.CODITEM == M_Item_Tarea.fPeriodoReconocido )
                    && ((filtro.CodPensionado == null || p.CODPENSIONADO == filtro.CodPensionado) || filtro.CodPensionado == 0)
                    && fr.CODTIPOFORMULARIO == Constantes.ctipForm_PRA 
                    && (filtro.CodFuenteOrigen ==0 || r.CODFUENTEORIGEN == filtro.CodFuenteOrigen)
                    && (filtro.NumeroRadicado == null || p.NUMEROSOLICITUD.Contains(filtro.NumeroRadicado)) 
                    && (filtro.CodEstado == 0 || r.CODRESULTADOFOMAG == filtro.CodEstado)
                    && (filtro.CodAgenteSecretariaSalud == null || p.CODAGENTESECRETARIASALUD == filtro.CodAgenteSecretariaSalud)
                    && (filtro.CodFondoReconocimiento == null || p.CODFONDORECONOCIMIENTO == filtro.CodFondoReconocimiento)
                    && ( !filtro.FechaDesde.HasValue || filtro.FechaDesde < p.FECHARADICACION)
                    && ( !filtro.FechaHasta.HasValue || filtro.FechaHasta > p.FECHARADICACION)
                    select new RespuestaOTFiltroItem()
                    {
                        // `RESUELTA` is true when the result code equals the constant compared
                        // here or is still null. The requester name comes from the homologation
                        // row's `CAMPONUEVO`.
                        CODTAREA = t.CODTAREA,
                        CODTAREATRAMITADA = r.CODTAREATRAMITADA,
                        CODPRESTACION = p.CODPRESTACION,
                        NOMBREFUENTE = r.FUENTEORIGEN.FUENTEORIGEN,
                        NUMEROPRESTACION = p.NUMEROSOLICITUD,
                        RESUELTA = ( r.CODRESULTADOFOMAG == 20666 || r.CODRESULTADOFOMAG == null),
                        SOLICITANTE=p.CODPENSIONADO,
                        NUMEROIDPENSIONADO = p.CODPENSIONADO,
                        COD_FUENTEORIGEN = r.CODFUENTEORIGEN,
                        FECHARADICACION = p.FECHARADICACION,
                        RADICADORSOLICITANTE = h.CAMPONUEVO
                    })
                   .ToListAsync();

            // Paging runs in memory after the full result is loaded. Example: 45 rows at 20 per
            // page gives 2 + 1 = 3 pages, and page 3 starts at 40 and takes 5. `IncidentesXPagina`
            // of 0 throws `DivideByZeroException`.
            int cont = datos.Count();
            int inicio = (filtro.PaginaActual - 1) * filtro.IncidentesXPagina;
            // The total count and page count are returned to the caller through the filter object,
            // not through the result list.
            filtro.CantidadRegistros = datos.Count();
            filtro.PaginasTotales = (cont / filtro.IncidentesXPagina)
                                    + (cont % filtro.IncidentesXPagina == 0 ? 0 : 1);

            // Sorting happens after counting and before skipping, so pages follow the filing date,
            // newest first. With page 0 or lower the skip value is negative, and `Skip` then
            // starts at the first row.
            return datos.OrderByDescending(y => y.FECHARADICACION).Skip(inicio).Take(filtro.IncidentesXPagina).ToList();
        }

        /// <summary>
        /// Same joins as `ListarSolicitudesFiltrados`. Here null and 0 both disable the source
        /// filter, and null or 0 disables the benefit-state filter. The benefit number is matched
        /// against the response's `NUMERO`, and empty strings count as no filter. It has no
        /// result-code, agent or fund filters, and it adds the benefit type and state description.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> ListarSolicitudesFiltradas(PEFiltroReparto filtro)
        {
            var datos = await(
                               from h in _contexto.H_RELACIONHOMOLOGACIONCAMPOS
                               join t in _contexto.TAREA on h.CODTABLAACTIVO equals t.CODTAREA
                               join fr in _contexto.FORMULARIO on t.CODFORMULARIO equals fr.CODFORMULARIO
                               join it in _contexto.ITEM_TAREA on fr.CODITEM equals it.CODITEM
                               join p in _contexto.PresentacionOT_M on fr.CODTAREA equals p.CODTAREA
                               join r in _contexto.PresOTRespuesta_MPE on p.CODPRESTACION equals r.CODPRESTACION
                               where (h.CLASE == M_CLASE_Comunes.FDatosSol || it.CODITEM == M_Item_Tarea.fPeriodoReconocido )
                                    && ((filtro.CodPensionado == null || p.CODPENSIONADO == filtro.CodPensionado) || filtro.CodPensionado == 0)
                                    && fr.CODTIPOFORMULARIO == Constantes.ctipForm_PRA
                                    && (filtro.CodFuenteOrigen == 0 || filtro.CodFuenteOrigen == null || r.CODFUENTEORIGEN == filtro.CodFuenteOrigen)
                                    && (filtro.CodEstadoPrestacion == null || filtro.CodEstadoPrestacion == 0 || p.CODESTADOPRESTACION == filtro.CodEstadoPrestacion)
                                    && (filtro.NumeroPrestacion == null || filtro.NumeroPrestacion == "" || r.NUMERO.Contains(filtro.NumeroPrestacion) )
                                    && (filtro.NumeroRadicado == null || filtro.NumeroRadicado == "" ||  p.NUMEROSOLICITUD.Contains(filtro.NumeroRadicado) )
                                    && (!filtro.FechaDesde.HasValue || filtro.FechaDesde < p.FECHARADICACION)
                                    && (!filtro.FechaHasta.HasValue || filtro.FechaHasta > p.FECHARADICACION)
                                    
                               select new PEFiltroRepartoItem()
                               {
                                   // Each item carries both the response's own number and the
                                   // request's filing number. The state description is read
                                   // through the navigation from the request to its state.
                                   CODTAREA = t.CODTAREA,
                                   CODTAREATRAMITADA = r.CODTAREATRAMITADA,
                                   CODPRESTACION = p.CODPRESTACION,
                                   NOMBREFUENTE = r.FUENTEORIGEN.FUENTEORIGEN,
                                   NUMERO = r.NUMERO,
                                   NUMEROPRESTACION = p.NUMEROSOLICITUD,

                                   SOLICITANTE = p.CODPENSIONADO,
                                   NUMEROIDPENSIONADO = p.CODPENSIONADO,
                                   RADICADORSOLICITANTE = h.CAMPONUEVO,

                                   COD_FUENTEORIGEN = r.CODFUENTEORIGEN,
                                   FECHARADICACION = p.FECHARADICACION,
                                   TIPOPRESTACION = p.TIPOPRESTACION,
                                   ESTADOPRESTACION = p.ESTADOPRESTACION.DESCRIPCION
                               })
                   .ToListAsync();

            // Same in-memory paging as the method above: the page count is rounded up, and a page
            // size of 0 throws before any slicing.
            int cont = datos.Count();
            int inicio = (filtro.PaginaActual - 1) * filtro.IncidentesXPagina;
            filtro.CantidadRegistros = datos.Count();
            filtro.PaginasTotales = (cont / filtro.IncidentesXPagina)
                                    + (cont % filtro.IncidentesXPagina == 0 ? 0 : 1);

            return datos.OrderByDescending(y => y.FECHARADICACION).Skip(inicio).Take(filtro.IncidentesXPagina).ToList();
        }
    }
}
