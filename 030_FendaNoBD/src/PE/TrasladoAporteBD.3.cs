/*
 * Updates and lists records for transferring pension contributions through the EF Core context
 * `_contexto`. Three write methods each change one entity and save at once with SaveChangesAsync:
 * a process step's state, a benefit's transfer state, and a new observation whose key follows the
 * current maximum. The list method narrows a view by the user's scope and by optional filter
 * fields. It then joins the result to a view of posterior steps and runs the query in the
 * database. Finally it groups the rows per benefit in memory and marks steps that a later step has
 * locked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using FendaNo.Modelo;

namespace FendaNo.BD.PE
{
    public partial class TrasladoAporteBD : BaseBD
    {
        /// <summary>
        /// Sets the step state of the process record with this key and stamps the date and
        /// `Motor.Usuario` as the modifier; when no record matches, nothing is changed or saved.
        /// </summary>
        public async Task ActualizarEstadoPasoAsync(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            ProcesoPrestacionTraslado_MPE ppt = await _contexto.ProcesoPrestacionTraslado_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONTRASLADO == codProcesoPrestacion);

            if (ppt != null)
            {
                ppt.CODESTADOPASO = codEstadoPaso;
                ppt.FECHAMODIFICACION = DateTime.Now;
                ppt.USUARIOMODIFICACION = this.Motor.Usuario;

                await _contexto.SaveChangesAsync();
            }
        }

        public async Task ActualizarEstadoPrestacionAsync(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // The caller must pass a codPrestacion that has a transfer record, because the result
            // is used below without a null check.
            PrestacionTraslado_MPE pt = await _contexto.PrestacionTraslado_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            pt.CODESTADOPRESTACIONTRASLADO = codEstadoPrestacion;
            pt.FECHAESTADO = DateTime.Now;
            await _contexto.SaveChangesAsync();
        }

        public async Task GuardarObsPrestacionAsync(decimal codPrestacion, string obs)
        {
            // Null, empty or whitespace-only observations are ignored and nothing is saved.
            if (!string.IsNullOrWhiteSpace(obs))
            {
                decimal consecutivo = 0;
                // The AnyAsync check is needed because MaxAsync over an empty table throws instead
                // of returning zero; with no rows the counter stays 0, so the first key is 1.
                if (await _contexto.PrestacionObs_MPE.AnyAsync())
                {
                    consecutivo = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
                }

                // The prefix increment stores the next key, for example a current maximum of 41
                // gives 42.
                PrestacionObs_MPE obsPrestacion = new PrestacionObs_MPE
                {
                    CODPRESTACIONOBS = ++consecutivo,
                    CODPRESTACION = codPrestacion,
                    OBSERVACION = obs,
                    FECHA = DateTime.Now,
                    USUARIO = this.Motor.Usuario
                };

                await _contexto.PrestacionObs_MPE.AddAsync(obsPrestacion);
                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Builds one item per benefit from the transfer view after applying the user scope and
        /// every filter field that is set; a coordinator skips the scope restriction.
        /// </summary>
        public async Task<List<ProcesoTrasladoFiltroItem>> ObtenerDatosFiltroProcesoTrasladosAportesPensionesAsync(TrasladoAporteFiltroViewModel filtro, bool usuarioCordinador)
        {
            // Only rows with a base process are kept, since that key is the join column used
            // below.
            IQueryable<PrestacionTrasladoGalbedex_VPE> pt = _contexto.PrestacionTrasladoGalbedex_VPE.Where(x => x.CODPROCESOBASE != null);

            if (!usuarioCordinador)
            {
                if (filtro.usuariosCanalesAsignados)
                {
                    string codigosCanal = ObtenerCodigoDeCanalesPorUsuario();
                    // If the user has no channel codes, the array is empty and no process is
                    // listed.
                    string[] arregloCodigoCanal = codigosCanal.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // The channel code is compared as text, so a row matches only when its code
                    // equals one of the split entries exactly.
                    pt = pt.Where(x => arregloCodigoCanal.Contains(x.CODCANAL.ToString()));

                }
                else
                {
                    // Without channel assignment, a non-coordinator sees only processes assigned
                    // to them as the working user.
                    pt = pt.Where(x => x.USUARIOTRASLADOAPORTE == this.Motor.Usuario);
                }
            }

            // --- Aplicamos la lógica de filtrado método Long Way ---
            if (filtro.fechaInicioRadicado != null)
            {
                pt = pt.Where(x => x.FECHAREGISTROSALIDA >= filtro.fechaInicioRadicado);
            }

            if (filtro.fechaFinRadicado != null)
            {
                // End dates are made inclusive by comparing against the following day: an end
                // value of day D at midnight admits every time on day D and excludes day D+1.
                pt = pt.Where(x => x.FECHAREGISTROSALIDA < Convert.ToDateTime(filtro.fechaFinRadicado).AddDays(1));
            }

            if (filtro.fechaInicioPasoPendiente != null)
            {
                pt = pt.Where(x => x.FECHAREGISTROESTADOPASO >= filtro.fechaInicioPasoPendiente);
            }

            if (filtro.fechaFinPasoPendiente != null)
            {
                pt = pt.Where(x => x.FECHAREGISTROESTADOPASO < Convert.ToDateTime(filtro.fechaFinPasoPendiente).AddDays(1));
            }

            if (filtro.fechaInicioPasoGenerado != null)
            {
                pt = pt.Where(x => x.FECHAMODIFICACION >= filtro.fechaInicioPasoGenerado);
            }

            if (filtro.fechaFinPasoGenerado != null)
            {
                pt = pt.Where(x => x.FECHAMODIFICACION < Convert.ToDateTime(filtro.fechaFinPasoGenerado).AddDays(1));
            }

            // Each remaining filter is an exact equality applied only when its field is set, and
            // all applied filters combine with AND.
            if (filtro.codTipoProceso != null)
            {
                pt = pt.Where(x => x.CODTIPOPROCESO == filtro.codTipoProceso);
            }

            if (filtro.codPrestacion != null)
            {
                pt = pt.Where(x => x.CODPRESTACION == filtro.codPrestacion);
            }

            if (filtro.rubro != null)
            {
                pt = pt.Where(x => x.CODRUBRO == filtro.rubro);
            }

            if (filtro.codTipoIdentificacion != null)
            {
                pt = pt.Where(x => x.CODIDENTIFICACION == filtro.codTipoIdentificacion);
            }

            if (filtro.docBeneficiario != null)
            {
                pt = pt.Where(x => x.DOCUMENTOBENEFICIARIO == filtro.docBeneficiario);
            }

            if (filtro.razonSocial != null)
            {
                pt = pt.Where(x => x.RAZONSOCIAL == filtro.razonSocial);
            }

            if (filtro.codCanal != null)
            {
                pt = pt.Where(x => x.CODCANAL == filtro.codCanal);
            }

            if (filtro.usuarioTrabajo != null)
            {
                pt = pt.Where(x => x.USUARIOTRASLADOAPORTE == filtro.usuarioTrabajo);
            }

            // The inner join drops processes that have no row in the posterior view and yields one
            // row per matching posterior step, so a benefit can appear several times here.
            var query = from p in pt
                        join v in _contexto.VW_PROCESO_TRASLADO_POSTERIOR on p.CODPROCESOBASE equals v.CODPROCESOBASE
                        select new
                        {
                            PrestacionVista = p,
                            EstadoPosterior = v.CODESTADOPASO
                        };

            // 4. Ejecución en Base de Datos (SQL)
            var datosBrutos = query.ToList();

            // 5. PROCESAMIENTO EN MEMORIA C#
            var resultadoFinal = datosBrutos
                .GroupBy(x => x.PrestacionVista.CODPRESTACION)
                .Select(g =>
                {
                    // The item's fields come from the group's first row, so if a benefit's rows
                    // differ, only that first row's values are shown.
                    var p = g.First().PrestacionVista;

                    // The step code is turned into a string so the lock marker can replace it
                    // below.
                    String codigoEstadoPaso = p.CODESTADOPASO.ToString();
                    // A missing step name is shown as "No establecido".
                    String nombreEstadoPaso = p.NOMESTADOPASO != null ? p.NOMESTADOPASO.ToString() : "No establecido";

                    // Every joined row's posterior state is checked; "-10" replaces the real
                    // step code so callers can tell the step is locked.
                    if (g.Any(t => t.EstadoPosterior == 2 || t.EstadoPosterior == 3))
                    {
                        // El proceso tiene un paso posterior, lo que significa que el paso actual está bloqueado
                        // para canal SEDE o regional no es posible modificarlo o asignarlo en Pendiente
                        codigoEstadoPaso = "-10";
                    }

                    // All other fields are copied unchanged from the view row.
                    return new ProcesoTrasladoFiltroItem
                    {
                        CODPROCESOBASE = p.CODPROCESOBASE,
                        CODPRESTACION = p.CODPRESTACION,
                        FECHAREGISTROSALIDA = p.FECHAREGISTROSALIDA,
                        FECHAREGISTROESTADOPASO = p.FECHAREGISTROESTADOPASO,
                        CODESTADOPASO = codigoEstadoPaso,
                        NOMESTADOPASO = nombreEstadoPaso,
                        NOMBREPASODESC = p.NOMBREPASODESC,
                        CODTIPOPROCESO = p.CODTIPOPROCESO,
                        NOMESTADOPROCESO = p.NOMESTADOPROCESO,
                        NOMBREPROCESO = p.NOMBREPROCESO,
                        CODRUBRO = p.CODRUBRO,
                        TIPOPENSION = p.TIPOPENSION,
                        CODIDENTIFICACION = p.CODIDENTIFICACION,
                        DOCUMENTOBENEFICIARIO = p.DOCUMENTOBENEFICIARIO,
                        RAZONSOCIAL = p.RAZONSOCIAL,
                        RADICADO = p.RADICADO,
                        USUARIOTRASLADOAPORTE = p.USUARIOTRASLADOAPORTE,
                        CODPROCESOPASO = p.CODPROCESOPASO,
                        CODESTADOPRESTACIONTRASLADO = p.CODESTADOPRESTACIONTRASLADO,
                        ESTADOPRESTACION = p.ESTADOPRESTACION,
                        USUARIOMODIFICACION = p.USUARIOMODIFICACION,
                        FECHAMODIFICACION = p.FECHAMODIFICACION,
                    };
                })
                .ToList();

            // The list is empty when no row passes the filters and the join.
            return resultadoFinal;
        }
    }
}
