/*
 * Reads and writes pension bond request data through the shared EF Core context `_contexto`: an
 * inbox of bond requests fixed to state 9, private fund periods, document observations, and a
 * request detail model built from four tables. The two step methods share one pattern. They look
 * up the state's code and find an existing process-step row for the request and state. If none
 * exists they insert a row whose consecutive number counts the request's other steps, then save.
 * Every query is awaited one after another on the same context, so a method never has two
 * operations running on it at once.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class BonoPensionalBD : BaseBD
    {
        /// <summary>
        /// Builds one query over the bond view, adds the optional filters, then the fixed state
        /// filter, and copies each row into a flat list item. A null filter object throws before
        /// any query runs. No matches give an empty list, never null.
        /// </summary>
        public async Task<List<BonosFiltroItem>> MostrarBandejaEntrada(BonoRepartoFiltroViewModel filtro)
        {
            var result = _contexto.PrestacionBonoGalbedex_VPE.AsQueryable();

            // The connection-code filter applies only when Entidad has text, so null and "" both
            // return rows from every connection.
            if (!string.IsNullOrEmpty(filtro.Entidad))
                result = result.Where(x => x.CODCONEXION.Equals(filtro.Entidad));

            // A null CodEmpleado skips the employee filter. A value adds an equality test that EF
            // Core translates into the SQL WHERE clause.
            if (filtro.CodEmpleado.HasValue)
                result = result.Where(x => x.CODEMPLEADO.Equals(filtro.CodEmpleado));

            // The state filter is added on every call, whatever the caller passes, so only rows in
            // state 9 can come back.
            result = result.Where(x => x.CODESTADOPRESTACIONBONO.Equals(9));

            // Sorting by request date runs in the database before the rows are loaded, and the
            // loop keeps that order, so the oldest request is first.
            var items = await result.OrderBy(x => x.FECHASOLICITUD).ToListAsync();
            List<BonosFiltroItem> datos = new List<BonosFiltroItem>();

            foreach (var item in items)
            {
                // Each item gets CodEntidad 0 rather than a value from the row, even when the
                // Entidad filter selected a specific connection.
                datos.Add(new BonosFiltroItem()
                {
                    CodPrestacion = item.CODPRESTACION,
                    CodEmpleado = item.CODEMPLEADO,
                    Empleado = item.EMPLEADO,
                    CodSolicitante = item.CODSOLICITANTE,
                    Solicitante = item.SOLICITANTE,
                    TipoBono = item.TIPOBONO,
                    SubTipoBono = item.SUBTIPOBONO,
                    TipoTramite = item.TIPOTRAMITEBONO,
                    CodEstadoPrestacion = item.CODESTADOPRESTACIONBONO,
                    EstadoPrestacion = item.ESTADOPRESTACIONBONO,
                    Termino = item.TERMINOS,
                    UsuarioAsignado = item.USUARIOFOMAG,
                    CodEntidad = 0
                });
            }

            return datos;
        }

        /// <summary>
        /// Inner-joins each fund period of the benefit with the fund catalog to add the fund name,
        /// so a period whose fund code has no catalog row is dropped. With a null fechaDesde all
        /// periods of the benefit come back. With a value, only periods whose end date is strictly
        /// later are kept: a period ending exactly on fechaDesde is excluded, and one ending the
        /// day after is included.
        /// </summary>
        public async Task<List<HistoriaFondoPrivado_M>> GetFondoPrivadoByIdPrestacionIdFechaCorteAsync(decimal codPrestacion, DateTime? fechaDesde)
        {
            var result = _contexto.PensionFondoPrivado_MPE
                                  .Join(
                                      _contexto.FondoPrivado_MPE,
                                      pf => pf.CODFONDOPRIVADO,
                                      f => f.CODFONDOPRIVADO,
                                      (pf, f) => new
                                      {
                                          pf,
                                          f
                                      }
                                  )
                                  .Where(h =>
                                      h.pf.CODPRESTACION == codPrestacion &&
                                      (
                                          !fechaDesde.HasValue ||
                                          h.pf.FECHAFIN > fechaDesde
                                      )
                                  )
                                  .Select(h => new HistoriaFondoPrivado_M
                                  {
                                      CodPensionFondoPrivado = h.pf.CODPENSIONFONDOPRIVADO,
                                      CodPrestacion = h.pf.CODPRESTACION,
                                      CodFondoPrivado = h.pf.CODFONDOPRIVADO,
                                      FechaIni = h.pf.FECHAINI,
                                      FechaFin = h.pf.FECHAFIN,
                                      Dias = h.pf.DIAS,
                                      FondoPrivado = h.f.FONDOPRIVADO
                                  });

            // The projection into HistoriaFondoPrivado_M runs in SQL, so only the listed columns
            // are fetched. The order is whatever the database returns, because no ordering is
            // applied.
            return await result.ToListAsync();
        }

        /// <summary>
        /// The returned wrapper always carries the two requested keys, even when no observation
        /// matches. In that case Observaciones is an empty list, not null.
        /// </summary>
        public async Task<BonoDocumentoObservacion> GetObservacionesDocumentoPrestacionByIdAsync(decimal codBono, decimal codTipoDocumento)
        {
            BonoDocumentoObservacion model = new BonoDocumentoObservacion()
            {
                CodPrestacion = codBono,
                CodTipoDocumento = codTipoDocumento
            };

            // Filters on both the benefit code and the document type, projects into the
            // observation model, and orders by observation code, highest first.
            var result = _contexto.PrestacionDocObs_MPE
                                  .Where(o => o.CODPRESTACION == codBono
                                         && o.CODTIPODOCUMENTOPRE == codTipoDocumento)
                                  .Select(o => new ObservacionDocumentoBono()
                                  {
                                      CodBonoDocObs = o.CODPRESTACIONDOCOBS,
                                      CodBono = o.CODPRESTACION,
                                      CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                                      Observacion = o.OBSERVACIONES,
                                      Fecha = o.FECHA,
                                      Usuario = o.USUARIO
                                  })
                                  .OrderByDescending(x => x.CodBonoDocObs);

            model.Observaciones = await result.ToListAsync();
            return model;
        }


        /// <summary>
        /// Runs four independent first-or-default lookups keyed by the same code, including
        /// Bono_MPE matched on CODBONO. All four run even if the benefit row is missing. Fields are
        /// copied only when the benefit row exists. Otherwise the caller gets a new SolicitudBono_M
        /// with every property at its default, so callers cannot tell "not found" from "empty" by a
        /// null check.
        /// </summary>
        public async Task<SolicitudBono_M> GetDatosSolicitudBonoByPrestacionIdAsync(decimal codPrestacion)
        {
            var model = new SolicitudBono_M();

            // If several rows share the code, FirstOrDefaultAsync takes whichever one the database
            // returns first, because no ordering is given.
            var datosPrestacion = await this._contexto.PrestacionBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            var datosBono = await this._contexto.Bono_MPE.Where(p => p.CODBONO == codPrestacion).FirstOrDefaultAsync();
            var datosBonoInfo = await this._contexto.PrestacionInfoBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            var datosCalculoBono = await this._contexto.CalculoPrestacionBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();


            if (datosPrestacion != null)
            {
                model.CodPrestacionBono = datosPrestacion.CODPRESTACION;
                model.FechaSolicitud = datosPrestacion.FECHASOLICITUD;
                model.FechaRadicacion = datosPrestacion.FECHARADICACION;
                model.CodMotivoAnulacion = datosPrestacion.CODMOTIVOANULACION;
                model.ObservacionAnulacion = datosPrestacion.OBSERVACIONANULACION;
                model.CodPresolicitud = datosPrestacion.CODPRESOLICITUD;
                model.EsNuevo = datosPrestacion.ESNUEVO;
                model.Usuario = datosPrestacion.USUARIO;
                model.TipoTiempo = datosPrestacion.TIPOTIEMPO;
                model.CodApoyoRespuesta = datosPrestacion.CODAPOYORESPUESTA;
                model.CodEvento = datosPrestacion.CODEVENTO;
                model.TratamientoEspecial = datosPrestacion.TRATAMIENTOESPECIAL;
                model.CodEmpresaPension = datosPrestacion.CODEMPRESAPENSION;
                model.CodRegion = datosPrestacion.CODREGION;
                model.CorreoNotificaicon = datosPrestacion.CORREONOTIFICACION;
                model.CelularNotificacion = datosPrestacion.CELULARNOTIFICACION;
                model.CodTipoNotificacion = datosPrestacion.CODTIPONOTIFICACION;
                model.Ruteo = datosPrestacion.RUTEO;
                model.CodTipoDocSolicitante = datosPrestacion.CODTIPODOCSOLICITANTE;
                model.IdentificacionSolicitante = datosPrestacion.IDENTIFICACIONSOLICITANTE;
                model.CodEstadoPrestacion = datosPrestacion.CODESTADOPRESTACION;
                // AprabloSUV is filled here, but the sibling method below does not set it.
                model.AprabloSUV = datosPrestacion.APROBSUV;

                // The bond, info and calculation rows are each optional. A missing one just leaves
                // its fields at their defaults, and the other blocks are still copied.
                if (datosBono is not null)
                {
                    model.TipoBono = datosBono.TIPO;
                    model.SubTipoBono = datosBono.SUBTIPO;
                    model.CodTipoTramiteBono = datosBono.TIPOTRAMITE;
                    model.ModalidadPago = datosBono.MODALIDADPAGO;
                    model.Bodega = datosBono.BODEGA;
                    model.TiempoBono = datosBono.TIEMPOBONO;
                    model.CodGruan = datosBono.CODGRUAN;
                    model.FechaExp = datosBono.FECHAEXP;
                    model.DiasTrabajados = datosBono.DIAS_HISTORIA_LABORAL;
                }

                if (datosBonoInfo is not null)
                {
                    model.TiempoAportes = datosBonoInfo.TIEMPOAPORTES;
                    model.FechaFinAportes = datosBonoInfo.FECHAFINAPORTES;
                    model.FechaCorte = datosBonoInfo.FECHACORTE;
                    model.Dias = datosBonoInfo.DIAS;
                    model.SemanasCotizadas = datosBonoInfo.SEMANASCOTIZADAS;
                    model.IBL = datosBonoInfo.IBL;                                      
                }

                if (datosCalculoBono is not null)
                {                    
                    // Weeks and days from the calculation table go into the separate "Variable"
                    // properties, so they do not overwrite SemanasCotizadas and Dias from the info
                    // table.
                    model.SemanasCotizadasVariable = datosCalculoBono.SEMANASCOTIZADAS;
                    model.SemanasCotizadasVariableDias = datosCalculoBono.DIAS;
                }
            }


            return model;
        }

        /// <summary>
        /// Same four lookups and base mapping as GetDatosSolicitudBonoByPrestacionIdAsync. It also
        /// copies the certificate number and date, the validator, approval and labour-history
        /// flags, and a state taken from the info table. It does not set AprabloSUV.
        /// </summary>
        public async Task<SolicitudBono_M> getAllSolicitudesBonoByPrestacionIdAsync(decimal codPrestacion)
        {
            var model = new SolicitudBono_M();

            var datosPrestacion = await this._contexto.PrestacionBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            var datosBono = await this._contexto.Bono_MPE.Where(p => p.CODBONO == codPrestacion).FirstOrDefaultAsync();
            var datosBonoInfo = await this._contexto.PrestacionInfoBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            var datosCalculoBono = await this._contexto.CalculoPrestacionBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();


            if (datosPrestacion != null)
            {
                model.CodPrestacionBono = datosPrestacion.CODPRESTACION;
                model.FechaSolicitud = datosPrestacion.FECHASOLICITUD;
                model.FechaRadicacion = datosPrestacion.FECHARADICACION;
                model.CodMotivoAnulacion = datosPrestacion.CODMOTIVOANULACION;
                model.ObservacionAnulacion = datosPrestacion.OBSERVACIONANULACION;
                model.CodPresolicitud = datosPrestacion.CODPRESOLICITUD;
                model.EsNuevo = datosPrestacion.ESNUEVO;
                model.Usuario = datosPrestacion.USUARIO;
                model.TipoTiempo = datosPrestacion.TIPOTIEMPO;
                model.CodApoyoRespuesta = datosPrestacion.CODAPOYORESPUESTA;
                model.CodEvento = datosPrestacion.CODEVENTO;
                model.TratamientoEspecial = datosPrestacion.TRATAMIENTOESPECIAL;
                model.CodEmpresaPension = datosPrestacion.CODEMPRESAPENSION;
                model.CodRegion = datosPrestacion.CODREGION;
                model.CorreoNotificaicon = datosPrestacion.CORREONOTIFICACION;
                model.CelularNotificacion = datosPrestacion.CELULARNOTIFICACION;
                model.CodTipoNotificacion = datosPrestacion.CODTIPONOTIFICACION;
                model.Ruteo = datosPrestacion.RUTEO;
                model.CodTipoDocSolicitante = datosPrestacion.CODTIPODOCSOLICITANTE;
                model.IdentificacionSolicitante = datosPrestacion.IDENTIFICACIONSOLICITANTE;
                model.CodEstadoPrestacion = datosPrestacion.CODESTADOPRESTACION;                

                if (datosBono is not null)
                {
                    model.TipoBono = datosBono.TIPO;
                    model.SubTipoBono = datosBono.SUBTIPO;
                    model.CodTipoTramiteBono = datosBono.TIPOTRAMITE;
                    model.ModalidadPago = datosBono.MODALIDADPAGO;
                    model.Bodega = datosBono.BODEGA;
                    model.TiempoBono = datosBono.TIEMPOBONO;
                    model.CodGruan = datosBono.CODGRUAN;
                    model.FechaExp = datosBono.FECHAEXP;
                    model.DiasTrabajados = datosBono.DIAS_HISTORIA_LABORAL;
                    // GetValueOrDefault turns a null certificate number into 0 and a null
                    // certificate date into DateTime.MinValue, so a missing certificate shows up
                    // as these defaults rather than null.
                    model.NroCertificadoBono = datosBono.NROCERTIFICADOBONO.GetValueOrDefault();
                    model.FechaCertificadoBono = datosBono.FECHACERTIFICADOBONO.GetValueOrDefault();
                }

                if (datosBonoInfo is not null)
                {
                    model.TiempoAportes = datosBonoInfo.TIEMPOAPORTES;
                    model.FechaFinAportes = datosBonoInfo.FECHAFINAPORTES;
                    model.FechaCorte = datosBonoInfo.FECHACORTE;
                    model.Dias = datosBonoInfo.DIAS;
                    model.SemanasCotizadas = datosBonoInfo.SEMANASCOTIZADAS;
                    // This overwrites the state copied from the benefit row. When the info row
                    // exists but CODESTADOBONO is null, the result is 0 even if the benefit row
                    // had a state, for example 9 becomes 0.
                    model.CodEstadoPrestacion = datosBonoInfo.CODESTADOBONO.GetValueOrDefault();
                    model.Validador45 = datosBonoInfo.VALIDADOR45.GetValueOrDefault();
                    model.IBL = datosBonoInfo.IBL;
                    model.BonoAprobado = datosBonoInfo.ESBONOAPROBADO.GetValueOrDefault();
                    model.HistoriaLaboralValida = datosBonoInfo.HISTORIALABORALVALIDA.GetValueOrDefault();
                }

                if (datosCalculoBono is not null)
                {
                    model.SemanasCotizadasVariable = datosCalculoBono.SEMANASCOTIZADAS;
                    model.SemanasCotizadasVariableDias = datosCalculoBono.DIAS;
                }
            }


            return model;
        }

        /// <summary>
        /// Records that a benefit reached a state. It reuses the latest step row for that benefit
        /// and state, or inserts a new one. codProcesoPaso plays no part in the lookup.
        /// </summary>
        public async Task CambiarEstadoPasoPrestacionAsync(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {            
            // FirstOrDefaultAsync yields the default value when the state has no catalog row. That
            // default is still written into CODIGOESTADO on a new step.
            var codigo = await this._contexto.EstadoProes_MPE.Where(p => p.CODESTADO == codEstadoPrestacion).Select(p => p.CODIGO).FirstOrDefaultAsync();

            // When the benefit has several rows in the same state, ordering by
            // CODPROCESOPRESTACION descending picks the one with the highest key.
            ProcesoPrestacionBono_MPE procesoPaso = await this._contexto.ProcesoPrestacionesBono_MPE.Where(p => p.CODPRESTACION == codPrestacion && p.CODESTADOPRESTACION == codEstadoPrestacion).OrderByDescending(q => q.CODPROCESOPRESTACION).FirstOrDefaultAsync();

            if (procesoPaso is null)
            {
                // The consecutive number is the count of the benefit's existing steps, excluding
                // those in state 50, plus one. For example, 4 rows with one in state 50 give 3 + 1
                // = 4. Steps in state 50 therefore never push the numbering forward.
                decimal consecutivo = await this._contexto.ProcesoPrestacionesBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).CountAsync(q => q.CODESTADOPRESTACION != 50) + 1;

                procesoPaso = new ProcesoPrestacionBono_MPE
                {
                    CODESTADOPRESTACION = codEstadoPrestacion,
                    CODPRESTACION = codPrestacion,
                    FECHAESTADO = DateTime.Now,
                    CODIGOESTADO = codigo,
                    CONSECUTIVO = consecutivo
                };
                // Marking the entry Added makes the single SaveChangesAsync below insert the new
                // row.
                this._contexto.Entry(procesoPaso).State = EntityState.Added;
            }
            else
            {                
                // No property is changed before the row is marked Modified. SaveChangesAsync then
                // updates the row with the values as loaded, and FECHAESTADO keeps its earlier
                // value.
                this._contexto.Entry(procesoPaso).State = EntityState.Modified;
            }
            var retorno = await this._contexto.SaveChangesAsync();                                                                        
        }

        /// <summary>
        /// Works like CambiarEstadoPasoPrestacionAsync but returns the step key. A positive
        /// codProcesoPaso targets that exact row, which must also match the benefit and state. Zero
        /// or a negative value falls back to the latest row for the benefit and state.
        /// </summary>
        public async Task<decimal> ActualizarEstadoPasoPrestacionAsync(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            var codigo = await this._contexto.EstadoProes_MPE.Where(p => p.CODESTADO == codEstadoPrestacion).Select(p => p.CODIGO).FirstOrDefaultAsync();
            // If the exact lookup misses, for example because the key belongs to another state,
            // procesoPaso is null. The method then inserts a new step rather than failing.
            var procesoPaso = codProcesoPaso > 0 ? await this._contexto.ProcesoPrestacionesBono_MPE.Where(p => p.CODPRESTACION == codPrestacion && p.CODESTADOPRESTACION == codEstadoPrestacion && p.CODPROCESOPRESTACION == codProcesoPaso).FirstOrDefaultAsync()
                                                : await this._contexto.ProcesoPrestacionesBono_MPE.Where(p => p.CODPRESTACION == codPrestacion && p.CODESTADOPRESTACION == codEstadoPrestacion).OrderByDescending(q => q.CODPROCESOPRESTACION).FirstOrDefaultAsync();

            if (procesoPaso is null)
            {
                // Consecutive numbering matches the other method: non-50 steps plus one. Both
                // writers therefore number a benefit's steps the same way.
                decimal consecutivo = await this._contexto.ProcesoPrestacionesBono_MPE.Where(p => p.CODPRESTACION == codPrestacion).CountAsync(q => q.CODESTADOPRESTACION != 50) + 1;

                procesoPaso = new ProcesoPrestacionBono_MPE
                {
                    CODESTADOPRESTACION = codEstadoPrestacion,
                    CODPRESTACION = codPrestacion,
                    FECHAESTADO = DateTime.Now,
                    CODIGOESTADO = codigo,
                    CONSECUTIVO = consecutivo
                };
                this._contexto.Entry(procesoPaso).State = EntityState.Added;
            }
            else
            {
                this._contexto.Entry(procesoPaso).State = EntityState.Modified;
            }
            // The save must happen before the key is read, because a newly added entity gets its
            // CODPROCESOPRESTACION only during the save.
            await this._contexto.SaveChangesAsync();
            // The schema name from GetSchema is placed in the SQL text. The three values are bound
            // as positional parameters :p0, :p1 and :p2 in argument order, so they are not spliced
            // into the text.
            var query = @$"select CODPROCESOPRESTACION from {_contexto.GetSchema()}.PROCESOPRESTACIONBONOS WHERE CODPRESTACION = :p0 and CODESTADOPRESTACION = :p1 and CODPROCESOPRESTACION = :p2";
            // ExecuteSqlRawAsync returns an affected-row count, not query rows. The method's
            // return value comes from the entity instead.
            var retorno = await this._contexto.Database.ExecuteSqlRawAsync(query, codPrestacion, codEstadoPrestacion, procesoPaso.CODPROCESOPRESTACION);

            // The key is read from the tracked entity. For an updated row it is the key that was
            // loaded. For an inserted row it is the value the context set during the save.
            return procesoPaso.CODPROCESOPRESTACION;
        }
    }
}
