/*
 * Read-only lookups for one prestación económica, all run as EF Core queries through the class's
 * shared _contexto field. The lookups cover embargo observations, a fund affiliation date, a row
 * of PrestacionPrevias_VPE, and LiquidacionOTViewModel lists built from PrestacionEconomicaView.
 * The list builders add a text taken from the prestación's most recent history state. Each method
 * is independent, needs no particular call order and awaits its own query; none of them calls
 * SaveChanges or changes data.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {

        /// <summary>
        /// Returns 1 when the prestación has no observation rows. Otherwise it returns one more
        /// than the highest CODOBSERVACION in the ObservacionEmbargoSXM_MPE set; that MaxAsync has
        /// no filter, so it reads every row, not just this prestación's. Example: this prestación
        /// has a row and the set's codes are 3 and 7, so the result is 8. Nothing is inserted here.
        /// </summary>
        public async Task<decimal> AddObservaciones(decimal codPrestacion)
        {
            var maxCodObservacion = 0m;
            // The AnyAsync check runs first because MaxAsync over an empty sequence of a
            // non-nullable value throws.
            var any = await _contexto.ObservacionEmbargoSXM_MPE.AnyAsync(x => x.CODPRESTACIONECONOMICA == codPrestacion);
            if (any)
            {
                maxCodObservacion = await _contexto.ObservacionEmbargoSXM_MPE.MaxAsync(x => x.CODOBSERVACION);
            }
            var nextCodObservacion = maxCodObservacion + 1;
            return nextCodObservacion;
        }

        /// <summary>
        /// Returns an empty list when the prestación has no observations.
        /// </summary>
        public async Task<List<ObservacionEmbargoSXM_MPE>> GetAllObservacionesAsync(decimal codPrestacion)
        {
            // Projecting into new ObservacionEmbargoSXM_MPE objects gives instances the context
            // does not track, so edits to them are not saved by a later SaveChanges. Rows come
            // newest FECHA first.
            var data = await _contexto.ObservacionEmbargoSXM_MPE.Where(o => o.CODPRESTACIONECONOMICA == codPrestacion).Select(o => new ObservacionEmbargoSXM_MPE
            {
                CODOBSERVACION = o.CODOBSERVACION,
                CODPRESTACIONECONOMICA = o.CODPRESTACIONECONOMICA,
                OBSERVACION = o.OBSERVACION,
                USUARIO = o.USUARIO,
                FECHA = o.FECHA
            }).OrderByDescending(x => x.FECHA).ToListAsync();
            return data;
        }

        /// <summary>
        /// Matches on entity, employee and vinculación number together. With no ordering, any of
        /// several matching rows may be the one used.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondoAsync(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            var ffondo = await _contexto.AfiliacionFondo_MFM.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad
            && x.CODEMPLEADO == codEmpleado && x.NUMVINCULACION == numVinculacion);
            // The result is null when no affiliation row matches.
            return ffondo?.FECHAAFILIACION;
        }

        /// <summary>
        /// Returns the first PrestacionPrevias_VPE row whose prestación code and TIPO both match,
        /// or null when none does.
        /// </summary>
        public async Task<PrestacionPrevias_VPE> CrearObjetoViewModel(decimal codPrestacionRef, string tipo)
        {
            var data = await _contexto.PrestacionPrevias_VPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionRef && x.TIPO == tipo);
            return data;
        }

        /// <summary>
        /// Builds one view model per PrestacionEconomicaView row for the prestación, renaming
        /// NUMDIAS to NUMDIASOT, CONCEPTO to CONCEPTOPAGO and PREST_DESCRIPCION to DESCRIPCION. The
        /// returned list is empty when the view has no rows for it.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> CrearObjetoViewModelAsync(decimal codPrestacion)
        {
            var query = _contexto.PrestacionEconomicaView
                        .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
                        .Select(x => new LiquidacionOTViewModel
                        {
                            CODPRESTACIONECONOMICA = x.CODPRESTACIONECONOMICA,
                            CODSOLICITUD = x.CODSOLICITUD,
                            CODMANDAMIENTO = x.CODMANDAMIENTO,
                            CODCASO = x.CODCASO,
                            CODENTIDAD = x.CODENTIDAD,
                            CODEMPLEADO = x.CODEMPLEADO,
                            NUMVINCULACION = x.NUMVINCULACION,
                            CODTIPOPRESTACION = x.CODTIPOPRESTACION,
                            FECHAREGISTRO = x.FECHAREGISTRO,
                            ESTADO = x.ESTADO,
                            FECHAINICIO = x.FECHAINICIO,
                            FECHAFIN = x.FECHAFIN,
                            FECHAPAGO = x.FECHAPAGO,
                            NUMDIASOT = x.NUMDIAS,
                            CONCEPTOPAGO = x.CONCEPTO,
                            NUMLIQUIDACION = x.NUMLIQUIDACION,
                            DESCRIPCION = x.PREST_DESCRIPCION,
                            CODPERIODO = x.CODPERIODO,
                            PERIODOS_ADEUDADOS = x.PERIODOS_ADEUDADOS,
                            CODBANCO = x.CODBANCO,
                            NOMBREENTIDAD = x.NOMBREENTIDAD,
                            NOMBREAFP = x.NOMBREAFP,
                            NOMBRESTIPOPRESTACIONECONOMICA = x.NOMBRESTIPOPRESTACIONECONOMICA,
                            TEXTOS = (from p in _contexto.HIST_PREST_ECONOMICA_MPE
                                      join t in _contexto.TEXTO_PRESETSXM_MPE
                                      on p.CODDIAGNOSTICO equals t.CODIGO
                                      where p.CODPRESTACIONECONOMICA == codPrestacion && t.CODTIPOPRESTACION == x.CODTIPOPRESTACION
                                      && p.FECHAESTADO == (from h in _contexto.HIST_PREST_ECONOMICA_MPE
                                                           where h.CODPRESTACIONECONOMICA == codPrestacion
                                                           orderby h.FECHAESTADO descending
                                                           select h.FECHAESTADO).FirstOrDefault()
                                      select t.DESCRIPCION).FirstOrDefault(),
                            CODBANCO_BAJA = x.CODBANCO_BAJA,
                            CUOTAALIMENTARIA_BAJA = x.CUOTAALIMENTARIA_BAJA,
                            NUMCUENTA_BAJA = x.NUMCUENTA_BAJA
                        });


            // The whole projection, subqueries included, is sent to the database as one query only
            // at this point.
            var data = await query.ToListAsync();

            return data;
        }

        /// <summary>
        /// Produces the same projection as the single-argument overload, including the same rule
        /// for TEXTOS taken from the latest history state.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> CrearObjetoViewModelAsync(string cadenaConexionParticular, decimal codPrestacion)
        {
            var _context = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);
            var query = _contexto.PrestacionEconomicaView
                        .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
                        .Select(x => new LiquidacionOTViewModel
                        {
                            CODPRESTACIONECONOMICA = x.CODPRESTACIONECONOMICA,
                            CODSOLICITUD = x.CODSOLICITUD,
                            CODMANDAMIENTO = x.CODMANDAMIENTO,
                            CODCASO = x.CODCASO,
                            CODENTIDAD = x.CODENTIDAD,
                            CODEMPLEADO = x.CODEMPLEADO,
                            NUMVINCULACION = x.NUMVINCULACION,
                            CODTIPOPRESTACION = x.CODTIPOPRESTACION,
                            FECHAREGISTRO = x.FECHAREGISTRO,
                            ESTADO = x.ESTADO,
                            FECHAINICIO = x.FECHAINICIO,
                            FECHAFIN = x.FECHAFIN,
                            FECHAPAGO = x.FECHAPAGO,
                            NUMDIASOT = x.NUMDIAS,
                            CONCEPTOPAGO = x.CONCEPTO,
                            NUMLIQUIDACION = x.NUMLIQUIDACION,
                            DESCRIPCION = x.PREST_DESCRIPCION,
                            CODPERIODO = x.CODPERIODO,
                            PERIODOS_ADEUDADOS = x.PERIODOS_ADEUDADOS,
                            CODBANCO = x.CODBANCO,
                            NOMBREENTIDAD = x.NOMBREENTIDAD,
                            NOMBREAFP = x.NOMBREAFP,
                            NOMBRESTIPOPRESTACIONECONOMICA = x.NOMBRESTIPOPRESTACIONECONOMICA,
                            TEXTOS = (from p in _contexto.HIST_PREST_ECONOMICA_MPE
                                      join t in _contexto.TEXTO_PRESETSXM_MPE
                                      on p.CODDIAGNOSTICO equals t.CODIGO
                                      where p.CODPRESTACIONECONOMICA == codPrestacion && t.CODTIPOPRESTACION == x.CODTIPOPRESTACION
                                      && p.FECHAESTADO == (from h in _contexto.HIST_PREST_ECONOMICA_MPE
                                                           where h.CODPRESTACIONECONOMICA == codPrestacion
                                                           orderby h.FECHAESTADO descending
                                                           select h.FECHAESTADO).FirstOrDefault()
                                      select t.DESCRIPCION).FirstOrDefault(),
                            CODBANCO_BAJA = x.CODBANCO_BAJA,
                            CUOTAALIMENTARIA_BAJA = x.CUOTAALIMENTARIA_BAJA,
                            NUMCUENTA_BAJA = x.NUMCUENTA_BAJA
                        });

            // The query is executed here, and an empty list comes back when the view has no rows
            // for the prestación.
            var data = await query.ToListAsync();

            return data;
        }

    }
}
