/*
 * Reads and updates the work-order acts of a prestación, their flow steps, assignments, documents
 * and report filter parameters. Most methods use the instance _contexto Entity Framework context.
 * SeleccionarOTActoDetLista uses a context passed in by the caller, and SeleccionarActoFlujoLista
 * opens and disposes its own. The two Dapper queries run on a separate connection from
 * AbrirConexion. InsertarGestionActo closes the current detail step and opens the next one, which
 * SeleccionarOTActoDetLista later reads back with a derived status text. ActualizarUsuarioAsignado
 * first confirms the assignment exists through Dapper, then loads and saves it through _contexto.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// The inner join drops any detail row whose CODPRESOTACTOFLUJO has no matching flow row.
        /// Results come in the flow's ORDENPASO order, not in detail-key order.
        /// </summary>
        public List<PresOTActoDet_M> SeleccionarOTActoDetLista(decimal codActo, PEParticularContexto contexto)
        {
            var entity = contexto.PresOTActoDet_MPE.Join(contexto.PresOTActoFlujo_MPE, p => p.CODPRESOTACTOFLUJO, f => f.CODPRESOTACTOFLUJO,
                (p, f) => new { p, f }).Where(x => x.p.CODPRESOTACTO == codActo).OrderBy(x => x.f.ORDENPASO)
                .Select(x => new PresOTActoDet_M
                {
                    PresOTActoDet = x.p,
                    PresOTActoFlujo = x.f
                });

            // The query runs here. Estado is not part of the projection, so it is filled in memory
            // on the loaded objects.
            var result = entity.ToList();

            foreach (var item in result)
            {
                // Order of the checks matters: an accepted step flagged both PASOFOMAG and
                // PASOFIRMA shows "Aceptado por GALBEDEX", because that test comes first. "D" gives
                // "Devuelto" whatever the flags are. Any other state gives an empty string.
                item.Estado = item.PresOTActoDet.ESTADO == "I" && item.PresOTActoFlujo.PASOFOMAG == "N" ? "Iniciado" :
                    item.PresOTActoDet.ESTADO == "I" && item.PresOTActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX" :
                    item.PresOTActoDet.ESTADO == "D" ? "Devuelto" :
                    item.PresOTActoDet.ESTADO == "A" && item.PresOTActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX" :
                    item.PresOTActoDet.ESTADO == "A" && item.PresOTActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas" :
                    item.PresOTActoDet.ESTADO == "A" ? "Aceptado" : "";
            }

            return result;
        }



        public void InsertarGestionActo(PresOTActoDet_MPE modelo, PresOTActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            // The update, the insert and the move of the act's pointer share one transaction. The
            // SaveChanges calls write inside it, and disposing it without reaching Commit rolls
            // them all back.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                var actoDet = _contexto.PresOTActoDet_MPE.FirstOrDefault(x => x.CODPRESOTACTODET == modelo.CODPRESOTACTODET);

                // If no detail row has the given key, nothing is updated. The next step is still
                // created when pasoSiguiente is given.
                if (actoDet != null)
                {
                    actoDet.ESTADO = modelo.ESTADO;
                    actoDet.FECHA = DateTime.Now;
                    actoDet.USUARIO = Motor.Usuario;
                    actoDet.OBSERVACIONES = modelo.OBSERVACIONES;
                    _contexto.SaveChanges();
                }


                // A null pasoSiguiente only records the outcome of the current step. The act keeps
                // pointing at its current flow step.
                if (pasoSiguiente != null)
                {
                    // The new key is the largest CODPRESOTACTODET in the whole table plus one: a
                    // table topped at 41 gives 42. The Any check makes an empty table start at 1.
                    var max = 0M;
                    if (_contexto.PresOTActoDet_MPE.Any()) max = _contexto.PresOTActoDet_MPE.Max(x => x.CODPRESOTACTODET);

                    // The new step starts in state "I" with the given assignee.
                    // SeleccionarOTActoDetLista shows it as "Iniciado", or as waiting when the
                    // flow step has PASOFOMAG "S". FECHA and USUARIO stay unset until the step is
                    // managed.
                    PresOTActoDet_MPE actoNuevo = new PresOTActoDet_MPE
                    {
                        CODPRESOTACTODET = ++max,
                        CODPRESOTACTO = modelo.CODPRESOTACTO,
                        CODPRESOTACTOFLUJO = pasoSiguiente.CODPRESOTACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = usuarioAsignado
                    };
                    _contexto.PresOTActoDet_MPE.Add(actoNuevo);
                    _contexto.SaveChanges();


                    // The act header's CODPRESOTACTOFLUJO is moved to the new step so it tracks
                    // the current position in the flow. This is skipped when the act is not found.
                    var acto = _contexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == modelo.CODPRESOTACTO);

                    if (acto != null)
                    {
                        acto.CODPRESOTACTOFLUJO = pasoSiguiente.CODPRESOTACTOFLUJO;
                        _contexto.SaveChanges();
                    }
                }

                // Commit is reached only after every save above has succeeded.
                transaction.Commit();
            }
        }

        public PresOTActo_MPE SeleccionarActo(decimal codPresOTActo)
        {
            // Returns null when no act has this key.
            var entity = _contexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == codPresOTActo);
            return entity;
        }

        /// <summary>
        /// The list is materialized before the context built from cadenaConexion and Motor.Settings
        /// is disposed. All flow rows are returned, unfiltered.
        /// </summary>
        public List<PresOTActoFlujo_MPE> SeleccionarActoFlujoLista(string cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.PresOTActoFlujo_MPE.ToList();
            }
        }

        public ActoNotificaPresOT_MPE ObtenerNotificacionActoOT(decimal codPrestacion, decimal codActo)
        {
            // Returns null when no notification matches both the prestación and the act.
            var entity = this._contexto.ActoNotificaPresOT_MPE.FirstOrDefault(x =>
                 x.CODPRESTACION == codPrestacion &&
                 x.CODPRESOTACTO == codActo
                 );
            return entity;
        }

        /// <summary>
        /// Builds filter definitions from two result sets. The first holds parameters of type 192
        /// from REPORTEPARAMSOSPARA for the macroprocess. The second holds type 194 rows from
        /// REPORTEPARAMSOTABLARESULTADO, limited to module 3 and the method coded PREST_ASIGNADAS.
        /// UNION drops rows that are identical across both.
        /// </summary>
        public async Task<List<PEFiltroRepartoItem>> CargarFiltroRepartoOTAsync(PEFiltroReparto filtro)
        {
            List<PEFiltroRepartoItem> listaFiltro = new List<PEFiltroRepartoItem>();

            DynamicParameters parameters = new DynamicParameters();
            parameters.Add("p_codMacroproceso", filtro.CODMACROPROCESO);
            parameters.Add("p_codMetodo", "PREST_ASIGNADAS");
            parameters.Add("p_codModulo", 3);
            parameters.Add("p_codTipoParamEntrada", 192);
            parameters.Add("p_codTipoParamSalida", 194);

            string query = @"
                SELECT CODREPORTEPARAMTIPO, CODREPORTETIPO, CODREPORTEPARAM, CODREPORTEMACROPROCESO, OPERADOR, TABLA_ASOCIADA, COLUMNA_ASOCIADA, CODMODULO, CODREPORTEMETODO, 
                    CODTIPOPARAM, ORDENPRESENTACION, MOSTRAREN, VALORPARAMSOLOREPORTE, CODTIPOPARAMNOMBRE, TAMANO, OBLIGATORIO, TABLAREF, CAMPOVALUEREF, CAMPOTEXTREF, 
                    REPORTECONDITIONS, FILTROSESTADO, VARIABLEHIJO, TIPFILTROSREF, REALIZALLAMADO, FUNCIONOBJECT, VARIABLEPADRE, VALORPARAMETRO, CODVALORPARAMETRO
                FROM REPORTEPARAMSOSPARA WHERE CODREPORTEMACROPROCESO = @p_codMacroproceso AND CODTIPOPARAM=@p_codTipoParamEntrada

                UNION 
                SELECT CODREPORTEPARAMTIPO, CODREPORTETIPO, CODREPORTEPARAM, parametros.CODREPORTEMACROPROCESO, OPERADOR, TABLA_ASOCIADA, COLUMNA_ASOCIADA, parametros.CODMODULO, 
                    CODREPORTEMETODO,  CODTIPOPARAM, ORDENPRESENTACION, MOSTRAREN,  VALORPARAMSOLOREPORTE, CODTIPOPARAMNOMBRE, TAMANO,  OBLIGATORIO, TABLAREF,  CAMPOVALUEREF, CAMPOTEXTREF, 
                    REPORTECONDITIONS,  FILTROSESTADO,  VARIABLEHIJO,  TIPFILTROSREF, REALIZALLAMADO, FUNCIONOBJECT, VARIABLEPADRE, VALORPARAMETRO,  CODVALORPARAMETRO
                FROM REPORTEPARAMSOTABLARESULTADO parametros
                INNER JOIN REPORTEMACROPROCESO reportes ON reportes.CODREPORTEMACROPROCESO = parametros.CODREPORTEMACROPROCESO AND reportes.CODMODULO=parametros.CODMODULO 
                INNER JOIN  REPORTEMETODO metodo on metodo.CODREPORTEMETODO = parametros.CODREPORTEMETODO 
                where parametros.codReporteMacroproceso = @p_codMacroproceso and metodo.CODigo = @p_codMetodo AND parametros.CODMODULO = @p_codModulo AND CODTIPOPARAM= @p_codTipoParamSalida ";


            // The connection is disposed when the block ends, after all rows are copied.
            using (IDbConnection cn = this.AbrirConexion())
            {
                // Rows come back as dynamic objects, so each column is copied by name and its type
                // is converted at runtime. With no ORDER BY, the row order is whatever the
                // database returns.
                var data = await cn.QueryAsync(query, parameters);
                foreach (var item in data)
                {
                    PEFiltroRepartoItem modelo = new PEFiltroRepartoItem()
                    {
                        CODREPORTEPARAMTIPO = item.CODREPORTEPARAMTIPO,
                        CODREPORTETIPO = item.CODREPORTETIPO,
                        CODREPORTEPARAM = item.CODREPORTEPARAM,
                        CODREPORTEMACROPROCESO = item.CODREPORTEMACROPROCESO,
                        OPERADOR = item.OPERADOR,
                        TABLA_ASOCIADA = item.TABLA_ASOCIADA,
                        COLUMNA_ASOCIADA = item.COLUMNA_ASOCIADA,
                        CODMODULO = item.CODMODULO,
                        CODREPORTEMETODO = item.CODREPORTEMETODO,
                        CODTIPOPARAM = item.CODTIPOPARAM,
                        ORDENPRESENTACION = item.ORDENPRESENTACION,
                        MOSTRAREN = item.MOSTRAREN,
                        VALORPARAMSOLOREPORTE = item.VALORPARAMSOLOREPORTE,
                        CODTIPOPARAMNOMBRE = item.CODTIPOPARAMNOMBRE,
                        TAMANO = item.TAMANO,
                        OBLIGATORIO = item.OBLIGATORIO,
                        TABLAREF = item.TABLAREF,
                        CAMPOVALUEREF = item.CAMPOVALUEREF,
                        CAMPOTEXTREF = item.CAMPOTEXTREF,
                        REPORTECONDITIONS = item.REPORTECONDITIONS,
                        FILTROSESTADO = item.FILTROSESTADO,
                        VARIABLEHIJO = item.VARIABLEHIJO,
                        FUNCIONOBJECT = item.FUNCIONOBJECT,
                        TIPFILTROSREF = item.TIPFILTROSREF,
                        REALIZALLAMADO = item.REALIZALLAMADO,
                        VARIABLEPADRE = item.VARIABLEPADRE,
                        VALORPARAMETRO = item.VALORPARAMETRO,
                        CODVALORPARAMETRO = item.CODVALORPARAMETRO
                    };

                    listaFiltro.Add(modelo);
                }
            }



            return listaFiltro;
        }


        /// <summary>
        /// codAsignacion must match CODPRESOTASIGNACIONDET for this prestación. The assignee is
        /// replaced, and the person making the change is recorded as Motor.Usuario.
        /// </summary>
        public async Task ActualizarUsuarioAsignado(decimal codPrestacion, int codAsignacion, string usuarioAsignado)
        {
            var existeData = await ExisteOTAsignacion(codPrestacion, codAsignacion);
            // Throws ApplicationException when no row matches both keys, before any entity is
            // loaded.
            if (!existeData) throw new ApplicationException(string.Format("No se encuentra asignación registrada", codPrestacion));

            FendaNo.Modelo.PE.PresOTAsignacionDet_MPE asignacion = SeleccionarAsignacionDet(codPrestacion, codAsignacion);
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = Motor.Usuario;

            // Only the entity tracked by _contexto is saved; the Dapper connection used for the
            // check is already closed.
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Runs on its own connection, not on _contexto. Only whether a first row exists is used.
        /// </summary>
        private async Task<bool> ExisteOTAsignacion(decimal codPrestacion, int codAsignacion)
        {
            string query = @"SELECT CODPRESTACION, CODPRESOTASIGNACIONDET, CODTIPOASIGNACION, IDASIGNACION, MOTIVO, USUARIO, FECHA, TIPOPROCESO, USUARIOASIGNA 
                                FROM PRESOTASIGNACIONDET WHERE CODPRESTACION = @codPrestacion AND CODPRESOTASIGNACIONDET=@codAsignacion";

            bool dataExiste = false;
            using (IDbConnection cn = this.AbrirConexion())
            {
                var items = await cn.QueryFirstOrDefaultAsync(query, new { codPrestacion, codAsignacion });
                // QueryFirstOrDefaultAsync yields null when no row matches, which gives false.
                dataExiste = items != null;
            }

            return dataExiste;
        }



        public PrestacionDocOT_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // If several documents share the type, the first one the database returns is used.
            // Returns null when none exists.
            var entity = _contexto.PrestacionDocOT_MPE.FirstOrDefault(x =>
                x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            return entity;
        }

        public List<PresDocOTCriterio_MPE> SeleccionarDocOTCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listaIdCriterios)
        {
            // Contains is sent to the database as an IN list. An empty listaIdCriterios gives an
            // empty result.
            return _contexto.PresDocOTCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion &&
                          x.CODTIPODOCUMENTOPRE == codTipoDocumento &&
                          listaIdCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
        }

    }
}
