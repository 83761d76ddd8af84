/*
 * Reads and updates economic-benefit claims and the records around them: catalogues, answers, FNA
 * severance records, severance payments, act notifications, and garnishments and novelties through
 * the FM context. Most methods build one LINQ query, narrow it only by the filter values that are
 * present, and run it with ToListAsync or FirstOrDefaultAsync. Write methods load tracked
 * entities, change them and call SaveChangesAsync; three of them do this inside an explicit
 * transaction that is rolled back and rethrown on any exception. The two prescription methods work
 * on lists already loaded into memory and combine payments, linkages and claims with LINQ to
 * Objects. Which contexts an instance holds depends on the constructor used, so callers must pick
 * the one that fills the context a method reads.
 */
using FendaNo.Modelo.PE.PEParticular;
using Dapper;
using FendaNo.BD.FM;
using FendaNo.Modelo;
using System.Data;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What the kept 002 callers (PrestacionEconomicaPrc, BuscarPrc, CertificacionPrc, ...) call on PrestacionEconomicaBD,
    /// written over the kept FendaNo.Modelo entities and the PE/AH/FM contexts (PrestacionEconomicaBD.cs and .3-.8, .10 are
    /// of another version and stay out of the build).
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// PE context used by nearly every query and write here, including the FNA,
        /// severance-payment, notification and catalogue sets; it is assigned only by the
        /// Motor-only constructor.
        /// </summary>
        private readonly PEContexto _contexto;
        private readonly AHContexto _AHContexto;
        private readonly FMContexto _FMContexto;
        public readonly PEContexto _PEContexto;
        /// <summary>
        /// Assigned only by the constructor that takes a connection string; it stays null when the
        /// Motor-only constructor is used.
        /// </summary>
        public readonly PEParticularContexto _PEParticularContexto;

        /// <summary>
        /// Reuses the PE, AH and FM contexts the Motor already holds instead of creating new ones;
        /// the PEParticular context is not set here.
        /// </summary>
        public PrestacionEconomicaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _AHContexto = motor.AHContexto;
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// Creates a new FMContexto over cadenaConexion and a PEParticularContexto over the Motor's
        /// FM connection string and settings; _contexto stays null, so only the methods that read
        /// _FMContexto (header, garnishments, novelties) can run on an instance built this way.
        /// </summary>
        public PrestacionEconomicaBD(Motor motor, string cadenaConexion) : base(motor)
        {
            _FMContexto = new FMContexto(motor, cadenaConexion);

            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
        }

        /// <summary>
        /// The claim row (PRESTACIONECONOMICA_TPE). Returns null when no claim has this code.
        /// </summary>
        public async Task<PrestacionEconomica_MPE> SeleccionarAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Counts non-migrated claims per state and gives each state's name, row count and
        /// whole-number percentage of the total.
        /// </summary>
        public async Task<List<PrestacionXEstado_M>> ObtenerPrestacionXEstadoAsync()
        {
            PEListaBD listaBD = new PEListaBD(Motor);
            IEnumerable<EstadoPrestacion_MPE> estadoPrestacionLista = await listaBD.ObtenerListaAsync<EstadoPrestacion_MPE>();
            // A claim counts as non-migrated when ESMIGRACION is null, blank or "N"; the same test
            // is repeated in the grouped query so the divisor and the group counts cover the same
            // rows.
            int total = await _contexto.PrestacionEconomica_MPE.Where((PrestacionEconomica_MPE x) => string.IsNullOrWhiteSpace(x.ESMIGRACION) || x.ESMIGRACION == "N").CountAsync();
            // With no non-migrated claims the grouped query is skipped and an empty list is
            // returned, which also keeps total from being used as a zero divisor.
            if (total > 0)
            {
                List<PrestacionXEstado_M> lista = await (from x in _contexto.PrestacionEconomica_MPE
                                                         where (string.IsNullOrWhiteSpace(x.ESMIGRACION) || x.ESMIGRACION == "N")
                                                         group x by x.CODESTADOPRESTACION into x
                                                         select new PrestacionXEstado_M
                                                         {
                                                             CodEstadoPrestacion = x.Key,
                                                             CantidadRegistros = x.Count()
                                                         }).ToListAsync();
                foreach (PrestacionXEstado_M item in lista)
                {
                    // The state name comes from the state catalogue loaded through PEListaBD,
                    // matched on the group's state code.
                    item.EstadoPrestacion = estadoPrestacionLista.FirstOrDefault((EstadoPrestacion_MPE y) => y.CODESTADOPRESTACION == item.CodEstadoPrestacion).ESTADOPRESTACION;
                    // Integer arithmetic truncates: 1 of 3 claims gives 1*100/3 = 33, so three
                    // states of one claim each report 33, 33 and 33, summing to 99 rather than
                    // 100.
                    item.Cantidad = item.CantidadRegistros * 100 / total;
                }
                return lista;
            }
            return new List<PrestacionXEstado_M>();
        }

        public async Task<List<TipoPrestacion_MPE>> SeleccionarTipoPrestacionListAsync()
        {
            return await _contexto.TipoPrestacion_MPE.ToListAsync();
        }

        public async Task<List<EstadoPrestacion_MPE>> SeleccionarEstadoPrestacionListAsync()
        {
            return await _contexto.EstadoPrestacion_MPE.ToListAsync();
        }

        public async Task<Conexion_MH> SeleccionarConexionAsync(string codConexion)
        {
            // Returns null when no connection has this code.
            return await _contexto.Conexion_MH.FirstOrDefaultAsync((Conexion_MH x) => x.CODCONEXION == codConexion);
        }

        public async Task<List<Conexion_MH>> SeleccionarConexionListaAsync()
        {
            return await _contexto.Conexion_MH.ToListAsync();
        }

        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            // FirstAsync throws InvalidOperationException when no entity has the code, unlike the
            // FirstOrDefault lookups in this class that return null.
            return await _contexto.Entidad_MH.FirstAsync((Entidad_MH x) => x.CODENTIDAD == codEntidad);
        }

        public async Task<List<Entidad_MH>> SeleccionarEntidadListaAsync()
        {
            return await _contexto.Entidad_MH.ToListAsync();
        }

        public async Task<List<TipoDocumento_MPE>> SeleccionarTipoArchivoListaAsync()
        {
            return await _contexto.TipoDocumento_MPE.ToListAsync();
        }

        public async Task<RespuestaPrestacion_MPE> SeleccionarRespuestaAsync(decimal codPrestacionEconomica)
        {
            return await _contexto.RespuestaPrestacion_MPE.FirstOrDefaultAsync((RespuestaPrestacion_MPE x) => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Builds a deferred query over the FM claim view: each filter value that is present adds
        /// one Where, nothing runs until the caller materialises it, and users who are not
        /// coordinators only see rows whose USUARIOFOMAG is their own.
        /// </summary>
        private IQueryable<PrestacionEconomica_MFM> CargarFiltroQuery(ExpedienteFiltroViewModel filtro, bool esCoordinador, string usuario)
        {
            IQueryable<PrestacionEconomica_MFM> query = _contexto.PrestacionEconomica_MFM.AsQueryable();
            if (!esCoordinador)
                query = query.Where((PrestacionEconomica_MFM x) => x.USUARIOFOMAG == usuario);
            if (filtro.CodEntidad.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => (decimal?)x.CODENTIDAD == filtro.CodEntidad);
            if (filtro.FechaIniSolicitud.HasValue)
            {
                // An open-ended range gets its end date written back into the caller's filter: run
                // during 2025, the end becomes 31 Dec 2026, and both bounds are inclusive.
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);
                query = query.Where((PrestacionEconomica_MFM x) => x.FECHASOLICITUD >= filtro.FechaIniSolicitud.Value && x.FECHASOLICITUD <= filtro.FechaFinSolicitud.Value);
            }
            else if (filtro.FechaFinSolicitud.HasValue)
            {
                // A range with only an end date gets its start written back into the filter as 1
                // Jan of the previous year, e.g. 1 Jan 2024 when run during 2025.
                filtro.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);
                query = query.Where((PrestacionEconomica_MFM x) => x.FECHASOLICITUD >= filtro.FechaIniSolicitud.Value && x.FECHASOLICITUD <= filtro.FechaFinSolicitud.Value);
            }
            if (filtro.FechaNURF.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.FECHANURF == filtro.FechaNURF.Value);
            if (!string.IsNullOrWhiteSpace(filtro.NumeroNURF))
                query = query.Where((PrestacionEconomica_MFM x) => x.NUMERONURF == filtro.NumeroNURF);
            if (filtro.CodTipoPrestacionPadre.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODTIPOPRESTACIONPADRE == filtro.CodTipoPrestacionPadre.Value);
            if (filtro.CodTipoPrestacion.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODTIPOPRESTACION == filtro.CodTipoPrestacion.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
            {
                // Coordinators also get claims in state 46 alongside the chosen state; other users
                // get only the chosen state.
                if (esCoordinador)
                    query = query.Where((PrestacionEconomica_MFM x) => x.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value || x.CODESTADOPRESTACION == 46m);
                else
                    query = query.Where((PrestacionEconomica_MFM x) => x.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value);
            }
            if (filtro.CodEmpleado.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODEMPLEADO == filtro.CodEmpleado.Value);
            if (filtro.CodTipoTramite.HasValue)
                query = query.Where((PrestacionEconomica_MFM x) => x.CODTIPOTRAMITE == filtro.CodTipoTramite.Value);
            // Sorted by ORDENFOMAG, then FECHAORDEN; the query is still not executed when
            // returned.
            query = from x in query
                    orderby x.ORDENFOMAG, x.FECHAORDEN
                    select x;
            return query;
        }

        public async Task<ResultadoPrestacion_MPE> SeleccionarResultadoPrestacionAsync(decimal codResultadoPrestacion)
        {

            return await _contexto.ResultadoPrestacion_MPE.FirstOrDefaultAsync(x => x.CODRESULTADOPRESTACION == codResultadoPrestacion);
        }

        public async Task<PrestacionEncabezado_MPE> SeleccionarPrestacionEncabezadoAsync(decimal codPrestacionEconomica)
        {
            // The header view PRESTACIONENCABEZADO_VPE that the FM context maps. Returns null when no row matches.
            return await _FMContexto.PrestacionEncabezado_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// The employee's claims with their type, state, answer and entity; an empty or null list leaves that field
        /// unfiltered. Newest request first.
        /// </summary>
        public async Task<List<PrestacionEconomica_M>> SeleccionarPrestacionLista(decimal codEmpleado, List<Decimal> tipoPrestacionLista = null, List<decimal> estadoLista = null, List<decimal> tipoTramiteLista = null)
        {
            // Filters are applied to the claim set before the joins, so the list values become SQL
            // IN conditions on the claim table.
            var consulta = _contexto.PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado);
            if (tipoPrestacionLista != null && tipoPrestacionLista.Any())
                consulta = consulta.Where(x => tipoPrestacionLista.Contains(x.CODTIPOPRESTACION));
            if (estadoLista != null && estadoLista.Any())
                consulta = consulta.Where(x => estadoLista.Contains(x.CODESTADOPRESTACION));
            if (tipoTramiteLista != null && tipoTramiteLista.Any())
                consulta = consulta.Where(x => tipoTramiteLista.Contains(x.CODTIPOTRAMITE));

            // Each join uses join-into plus DefaultIfEmpty, i.e. a left join: claims lacking a
            // type, state, answer or entity still come back with that member null, and a claim
            // with several answer rows appears once per answer.
            var lista = await (from pe in consulta
                               join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tps
                               from tp in tps.DefaultIfEmpty()
                               join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION into eps
                               from ep in eps.DefaultIfEmpty()
                               join rp in _contexto.RespuestaPrestacion_MPE on pe.CODPRESTACIONECONOMICA equals rp.CODPRESTACIONECONOMICA into rps
                               from rp in rps.DefaultIfEmpty()
                               join en in _contexto.Entidad_MH on pe.CODENTIDAD equals en.CODENTIDAD into ens
                               from en in ens.DefaultIfEmpty()
                               orderby pe.FECHASOLICITUD descending
                               select new PrestacionEconomica_M
                               {
                                   PrestacionEconomica = pe,
                                   TipoPrestacion = tp,
                                   EstadoPrestacion = ep,
                                   RespuestaPrestacion = rp,
                                   Entidad = en
                               }).ToListAsync();
            return lista;
        }

        public async Task<List<FNA_MCL>> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            // Matches on both document type and document number; an empty list is returned when
            // nothing matches.
            return await _contexto.FNA_MCL.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToListAsync();
        }

        // Obtener los registros del objeto FNADet cuyo campo NUMERODOCUMENTO = numeroDocumento
        public async Task<List<FNADet_MCL>> SeleccionarRegistrosFNADet(decimal numeroDocumento)
        {
            return await _contexto.FNADet_MCL.Where(x => x.NUMERODOCUMENTO == numeroDocumento).ToListAsync();
        }

        /// <summary>
        /// Every record gets numeroDoc as NUMERODOCUMENTO, overwriting any value it had. One
        /// SaveChangesAsync writes them all.
        /// </summary>
        public async Task InsertarFNADet(List<FNADet_MCL> registros, decimal numeroDoc)
        {
            // Entities are only added to the change tracker here; nothing reaches the database
            // until the single SaveChangesAsync below, and an empty list still calls it with
            // nothing to write.
            foreach (var registro in registros)
            {
                registro.NUMERODOCUMENTO = numeroDoc;
                _contexto.FNADet_MCL.Add(registro);
            }

            await _contexto.SaveChangesAsync();
        }

        public async Task EliminarFNADet(decimal numDocumento)
        {
            // Loads the matching rows synchronously so they are tracked, since RemoveRange marks
            // tracked entities for deletion; when none exist the save is skipped.
            var registros = _contexto.FNADet_MCL.Where(f => f.NUMERODOCUMENTO == numDocumento).ToList();
            if (registros.Count > 0)
            {
                _contexto.FNADet_MCL.RemoveRange(registros);
                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// The employee's other claims in states 36 ("Verificada Ok") and 37 ("Pendiente Corrección"), with their answer
        /// and type: the current claim is left out.
        /// </summary>
        public async Task<List<Anticipo>> SeleccionarAnticipos(decimal codEmpleado, decimal codPrestacionEconomicaActual)
        {
            // Type and answer are left-joined, so claims without them are still returned; a claim
            // with several answer rows yields one Anticipo per answer.
            var lista = await (from pe in _contexto.PrestacionEconomica_MPE
                               join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tps
                               from tp in tps.DefaultIfEmpty()
                               join rp in _contexto.RespuestaPrestacion_MPE on pe.CODPRESTACIONECONOMICA equals rp.CODPRESTACIONECONOMICA into rps
                               from rp in rps.DefaultIfEmpty()
                               where pe.CODEMPLEADO == codEmpleado && pe.CODPRESTACIONECONOMICA != codPrestacionEconomicaActual
                                   && (pe.CODESTADOPRESTACION == 36 || pe.CODESTADOPRESTACION == 37)
                               select new Anticipo
                               {
                                   PrestacionEconomica_MPE = pe,
                                   RespuestaPrestacion_MPE = rp,
                                   TIPOPRESTACION = tp.TIPOPRESTACION
                               }).ToListAsync();
            return lista;
        }

        /// <summary>
        /// The employee's claims held in the external claim table (PrestacionEconomicaExt) are not mapped by the kept
        /// contexts; the advances paid outside come from the external severance payments (PagoCesantiaExt_MCL).
        /// </summary>
        public async Task<List<Anticipo>> SeleccionarAnticiposExternos(decimal codEmpleado)
        {
            // Only value type 1 is read and the payment status is not filtered; each payment
            // becomes an Anticipo with a new, unsaved claim object holding just employee and
            // entity, no answer, and the type text "EXTERNO".
            var pagos = await _contexto.PagoCesantiaExt_MCL.Where(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOVALORCESANTIA == 1).ToListAsync();
            return pagos.Select(x => new Anticipo
            {
                PrestacionEconomica_MPE = new PrestacionEconomica_MPE { CODEMPLEADO = x.CODEMPLEADO, CODENTIDAD = x.CODENTIDAD },
                TIPOPRESTACION = "EXTERNO"
            }).ToList();
        }

        /// <summary>
        /// Obtiene los datos de una Prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns>Objeto Prestacion_MPE</returns>
        /// <fecha>16/04/2025</fecha>
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            // FindAsync looks the row up by primary key, returning an instance the context already
            // tracks without querying, and null when no row exists.
            var prestacion = await _contexto.Prestacion_MPE.FindAsync(codPrestacion);

            return prestacion;
        }

        /// <summary>
        /// Links the certification request to the claim within its own transaction.
        /// </summary>
        public async Task ActualizarCodPeticionCertificacion(decimal codPrestacionEconomica, decimal codPeticion)
        {
            // The update and save run in one transaction; any exception rolls it back and is
            // rethrown to the caller.
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                // When no claim has this code the lookup yields null, the assignment throws, and
                // the catch rolls back and rethrows.
                var prestacionEconomica = await _contexto.PrestacionEconomica_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
                prestacionEconomica.CODPETICIONCERTIFICACION = codPeticion;
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }

        public async Task ActualizarValorConfirmado(decimal codPrestacionEconomica, string valorConfirmado)
        {
            // Same transaction pattern as ActualizarCodPeticionCertificacion: a missing claim or a
            // failed save ends in rollback and rethrow.
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                var prestacionEconomica = await _contexto.PrestacionEconomica_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
                prestacionEconomica.VALORCONFIRMADO = valorConfirmado;
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Reverts the case to its approved administrative act: the newest notification of the claim's act is set back to
        /// the approved-act notification state and its notification date is cleared. The kept ACTONOTIFPENSION holds one
        /// row per act (no history rows, origin act or phase flag).
        /// </summary>
        public async Task RegresarActoAdministrativoAprobado(decimal codPrestacionEconomica)
        {
            // Opens the transaction synchronously, unlike the other transactional methods here;
            // commit and rollback are still awaited.
            using var transaccion = _contexto.Database.BeginTransaction();

            try
            {
                // Only the most recent notification by FECHACREACION is changed; a claim with no
                // notification makes the next assignment throw, which leads to rollback and
                // rethrow.
                var notificacion = await _contexto.ActoNotifPension_MPE.Where(x => x.CODPRESTACION == codPrestacionEconomica)
                    .OrderByDescending(x => x.FECHACREACION).FirstOrDefaultAsync();

                // The enum member is cast to decimal because CODACTONOTIFESTADO stores the state
                // code as a decimal.
                notificacion.CODACTONOTIFESTADO = (decimal)EnumActoNotifEstado.AAAprobado;
                notificacion.FECHANOTIFICACION = null;
                await _contexto.SaveChangesAsync();

                await transaccion.CommitAsync();
            }
            catch
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// The employee's severance payments of the entity (PAGOCESANTIA): same rule as the overload that receives them.
        /// </summary>
        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha)
        {
            // Loads every payment of the employee, for any entity, value type or status, and
            // leaves all filtering to the overload that receives the list.
            List<PagoCesantia_MCL> pagos = _contexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            return ObtenerEmpleadoPrescripcion(codEntidad, codEmpleado, fecha, pagos);
        }

        /// <summary>
        /// Once the answer of the claim is recorded, its FNA records still liquidated are confirmed.
        /// </summary>
        public async Task ActualizarEsatdoRegistrosFNA(decimal codPrestacion)
        {
            // Only the claim's FNA rows still in the Liquidado state are loaded, so rows in other
            // states are never changed.
            var registros = await _contexto.FNA_MCL.Where(x => x.CODPRESTACIONECONOMICA == codPrestacion
                && x.CODESTADOFNA == (decimal)EnumEstadoFNA.Liquidado).ToListAsync();
            if (registros.Count == 0)
                return;

            foreach (var registro in registros)
                registro.CODESTADOFNA = (decimal)EnumEstadoFNA.Confirmado;

            // A single save writes the state change of every loaded row.
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Garnishments of the affiliate with this document. Garnishments whose court is missing from TERCEROS_TFM are
        /// left out by the inner join. A null numeroDocumento is sent as an empty string parameter.
        /// </summary>
        public async Task<List<InformacionEmbargo>> CargarEmbargos(decimal codTipoDocumento, string numeroDocumento)
        {
            string documento = numeroDocumento ?? string.Empty;
            return await (from e in _FMContexto.Embargo_MFM
                          join af in _FMContexto.Afiliado_MFM on e.CODAFILIADO equals af.CODAFILIADO
                          join t in _FMContexto.Terceros_MFM on e.CODJUZGADO equals t.CODTERCERO
                          where af.CODTIPODOCUMENTO == codTipoDocumento && af.NUMERODOCUMENTO == documento
                          select new InformacionEmbargo
                          {
                              // NumeroOficio is filled from the garnishment's PROCESO field.
                              FechaEmbargo = e.FECHAEMBARGO,
                              Tercero = t.TERCERO,
                              NumeroOficio = e.PROCESO
                          }).ToListAsync();
        }

        /// <summary>
        /// Periodic novelties of the affiliate with this document. Novelties whose factor is missing from FACTOR_TFM are
        /// left out by the inner join. Secuencia carries CODNOVPERIODICA.
        /// </summary>
        public async Task<List<InformacionNovedades>> CargarNovedades(decimal codTipoDocumento, string numeroDocumento)
        {
            string documento = numeroDocumento ?? string.Empty;
            return await (from np in _FMContexto.NovPeriodica_MFM
                          join af in _FMContexto.Afiliado_MFM on np.CODAFILIADO equals af.CODAFILIADO
                          join fa in _FMContexto.Factor_MFM on np.CODFACTOR equals fa.CODFACTOR
                          where af.CODTIPODOCUMENTO == codTipoDocumento && af.NUMERODOCUMENTO == documento
                          select new InformacionNovedades
                          {
                              // CodConcepto repeats the factor code as text, while Concepto
                              // carries the factor's name from FACTOR_TFM.
                              Secuencia = np.CODNOVPERIODICA,
                              CodConcepto = np.CODFACTOR.ToString(),
                              Concepto = fa.FACTOR,
                              Valor = np.VALOR,
                              FechaIni = np.FECHAINICIAL,
                              FechaFin = np.FECHAFINAL,
                              Estado = np.ESTADO
                          }).ToListAsync();
        }

        public List<PagoCesantia_MCL> ObtenerPagoCesantia(decimal codEmpleado)
        {
            // Synchronous twin of SeleccionarPagosCesantias: value type 1 and no payment status
            // only.
            return _contexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOVALORCESANTIA == 1 && x.CODESTADOPAGOCESANTIA == null).ToList();
        }

        /// <summary>
        /// Produces prescription entries for confirmed retirements on or before 1 Jan 2000 by
        /// pairing the given linkages with the employee's claims of types 5 and 7, all in memory;
        /// FECHAPRESCRIPCION is the retirement date plus a configured number of months.
        /// </summary>
        public List<EmpleadoPrescripcion_MPE> ObtenerPrescripcionesXEntidad(decimal CodEmpleado, List<EmpleadoEntidadActiva> vinculaciones, List<PrestacionEconomica_MPE> prestacionesEconomicas)
        {
            List<decimal> tiposPrestacion = new List<decimal>
            {
                5
                ,7
            };
            int dias = int.Parse(Motor.LeerConfiguracion2("INTCES_DIASCONT", "15"));
            // Months added to the retirement date, read from configuration with "36" as the
            // default; a non-integer setting makes int.Parse throw FormatException.
            int meses = int.Parse(Motor.LeerConfiguracion2("PREECO_MESPRE", "36"));
            // Cut-off date: only linkages whose retirement date is on or before it are returned.
            DateTime fechaDefault = new DateTime(2000, 1, 1);
            // Keeps only claims of types 5 and 7, reduced to entity, employee and request date for
            // the joins below.
            var FNAPen = prestacionesEconomicas
                .Where(pe => tiposPrestacion.Contains(pe.CODTIPOPRESTACION))
                .Select(pe => new { pe.CODENTIDAD, pe.CODEMPLEADO, pe.FECHASOLICITUD }).ToList();

            // Left-joins every linkage to those claims by employee, producing one pair per
            // matching claim or one pair with no claim, then keeps only confirmed retirements
            // (RETIROCONFIRMADO "S") that have a date.
            var vinculacionesPen = vinculaciones
                         .GroupJoin(FNAPen,
                                    v => v.CODEMPLEADO,
                                    pe => pe.CODEMPLEADO,
                                    (v, peGroup) => new { v, peGroup })
                         .SelectMany(a => a.peGroup.DefaultIfEmpty(),
                                     (a, pe) => new { a, pe })
                       .Where(a => a.a.v.RETIROFECHA.HasValue && a.a.v.RETIROCONFIRMADO == "S")
                       .Select(a =>
                       {
                           var v = a.a.v;
                           var pe = a.pe;

                           // A pair's claim is kept only when it was requested strictly after
                           // retirement; a claim requested on or before that date, or a missing
                           // claim, is replaced in the next step by a placeholder with entity 0,
                           // employee 0 and the current time.
                           var isValidPe = pe == null || pe.FECHASOLICITUD > v.RETIROFECHA;
                           return new { Vinculacion = v, Pe = pe, IsValidPe = isValidPe };
                       })
                       .ToList()
                       .Select(result => new
                       {
                           Vinculacion = result.Vinculacion,
                           Pe = result.IsValidPe && result.Pe != null ? result.Pe : new { CODENTIDAD = decimal.Zero, CODEMPLEADO = decimal.Zero, FECHASOLICITUD = (DateTime?)DateTime.Now }
                       })
                       .ToList();

            // Each linkage, repeated once per pair, is left-joined again to all kept claims by
            // employee code; placeholders carry employee 0 and so match only linkages whose
            // employee code is 0. A row is returned when retirement is confirmed, dated on or
            // before the cut-off, and either no claim matches or a claim dated exactly on the
            // retirement date belongs to a different entity. Example: retirement 30 Jun 1998 with
            // 36 months gives FECHACORTE 30 Jun 1998 and FECHAPRESCRIPCION 30 Jun 2001; a null
            // entity becomes 0.
            return vinculacionesPen.Select(x => x.Vinculacion).ToList()
                     .GroupJoin(vinculacionesPen.Select(x => x.Pe).ToList(),
                                v => v.CODEMPLEADO,
                                pe2 => pe2.CODEMPLEADO,
                                    (v, pe2) => new { v, pe2 })
                     .SelectMany(a => a.pe2.DefaultIfEmpty(),
                                     (a, pe) => new { a, pe })
                       .Where(a => a.a.v.RETIROCONFIRMADO == "S"
                       && a.a.v.RETIROFECHA.HasValue && a.a.v.RETIROFECHA <= fechaDefault
                       && ((a.pe != null && a.pe.FECHASOLICITUD == a.a.v.RETIROFECHA
                            && (a.pe.CODENTIDAD != a.a.v.CODENTIDAD || a.pe.CODEMPLEADO != a.a.v.CODEMPLEADO)) || a.pe == null))
                       .Select(a => new EmpleadoPrescripcion_MPE
                       {
                           CODEMPLEADO = CodEmpleado,
                           CODENTIDAD = a.a.v.CODENTIDAD ?? 0,
                           NUMVINCULACION = a.a.v.NUMVINCULACION,
                           FECHACORTE = a.a.v.RETIROFECHA.Value,
                           FECHAPRESCRIPCION = a.a.v.RETIROFECHA.Value.AddMonths(meses)
                       })
                       .ToList();
        }

        /// <summary>
        /// The benefit row (PRESTACION) of this code. Returns null when none.
        /// </summary>
        public async Task<Prestacion_M> ObtenerPrestacionAsync(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .Select(x => new Prestacion_M
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodEmpleado = x.CODEMPLEADO,
                    UsuarioDesiste = x.USUARIODESISTE,
                    FechadDesiste = x.FECHADESISTE
                }).FirstOrDefaultAsync();
        }

        public async Task<List<PagoCesantia_MCL>> SeleccionarPagosCesantias(decimal codEmpleado)
        {
            // Only value type 1 payments with no payment status are returned.
            return await _contexto.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOVALORCESANTIA == 1 && x.CODESTADOPAGOCESANTIA == null).ToListAsync();
        }

        public async Task<List<PagoCesantiaExt_MCL>> SeleccionarPagosCesantiasExternas(decimal codEmpleado)
        {
            // Same rule as SeleccionarPagosCesantias, applied to the external payment table.
            return await _contexto.PagoCesantiaExt_MCL.Where(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOVALORCESANTIA == 1 && x.CODESTADOPAGOCESANTIA == null).ToListAsync();
        }

        /// <summary>
        /// The employee's latest fund affiliation. Returns null when none.
        /// </summary>
        public async Task<AfiliacionFondo_MFM> ObtenerAfiliacionFondo(decimal codEmpleado)
        {
            // Latest by FECHAAFILIACION; among affiliations sharing that date, which one is
            // returned is not defined by the query.
            return await _contexto.AfiliacionFondo_MFM.Where(x => x.CODEMPLEADO == codEmpleado)
                .OrderByDescending(x => x.FECHAAFILIACION).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns at most one entry, for codEmpleado, and only when some payment to codEntidad has
        /// value type 1 and payment status 2 in its latest period; otherwise the list is empty.
        /// </summary>
        public List<InfoEmpleadosMultiEntidad> ObtenerEmpleadoPrescripcion(decimal codEntidad, decimal codEmpleado, DateTime fecha, List<PagoCesantia_MCL> pagoCesantia) {
            // Only the given employee's payments are used, whatever list the caller passes.
            var pagos = pagoCesantia.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            // Keeps every payment in the employee's highest PERIODO, so several payments of that
            // same period all remain.
            var personasmaxpagos = pagos
                .GroupBy(pcs => pcs.CODEMPLEADO)
                .Select(g => new { Periodomaximo = g.Max(x => x.PERIODO), g})
                .SelectMany(a => a.g.Where(x => x.PERIODO == a.Periodomaximo), (a, pcMax) => pcMax); 
              // Each latest-period payment to codEntidad with value type 1 and status 2 yields an
              // item whose entity list is the distinct entities of all the employee's payments in
              // every period, in first-seen order. Example: periods 2023 entity 10, 2024 entity 10
              // type 1 status 2, 2024 entity 20 give max period 2024 and, for codEntidad 10,
              // entities [10, 20].
              var result = personasmaxpagos.Where(pc => 
                                          pc.CODENTIDAD == codEntidad &&
                                          pc.CODEMPLEADO == codEmpleado &&
                                          pc.CODTIPOVALORCESANTIA == 1 &&
                                          pc.CODESTADOPAGOCESANTIA == 2).Select(pc => new { codEmpleado, entidades = pagos.Where(pcsc => pcsc.CODEMPLEADO == codEmpleado).Select(pcsc => pcsc.CODENTIDAD).Distinct().ToList() }).ToList();
            // Grouping by employee collapses the identical items from several matching payments
            // into a single InfoEmpleadosMultiEntidad.
            var datos = result.GroupBy(x => x.codEmpleado).Select(g => new InfoEmpleadosMultiEntidad() { CodEmpleado = g.First().codEmpleado, Entidades = g.First().entidades }).ToList();
            return datos;
        }

        /// <summary>
        /// Garnishments of the affiliate with this document number, with their type and court.
        /// </summary>
        public async Task<List<InformacionEmbargos>> ObtenerEmbargosXNumDocumento(string numDocumento)
        {
            // Only the document number is compared, not the document type, so affiliates of any
            // type sharing the number are included; garnishment type and court are left-joined and
            // may be null.
            return await (from e in _FMContexto.Embargo_MFM
                          join af in _FMContexto.Afiliado_MFM on e.CODAFILIADO equals af.CODAFILIADO
                          join et in _FMContexto.EmbargoTipo_MFM on e.CODEMBARGOTIPO equals et.CODEMBARGOTIPO into ets
                          from et in ets.DefaultIfEmpty()
                          join t in _FMContexto.Terceros_MFM on e.CODJUZGADO equals t.CODTERCERO into ts
                          from t in ts.DefaultIfEmpty()
                          where af.NUMERODOCUMENTO == numDocumento
                          select new InformacionEmbargos
                          {
                              // Juzgado carries the whole third-party row of the court, or null
                              // when the court code has no match.
                              Embargo = e,
                              TipoEmbargo = et.EMBARGOTIPO,
                              Juzgado = t
                          }).ToListAsync();
        }
        /// <summary>
        /// Claims of the employee with this document (and, when given, of this claim, state and type), with the names of
        /// their entity, type and state. The other version's query (MPE_*/mti_empleadoempresa tables) is written over the
        /// kept PRESTACIONECONOMICA_TPE and its catalogues.
        /// </summary>
        public async Task<List<ConsultaPrestacionFiltroItem>> CargarConsultaFiltro(ConsultaPrestacionFiltro_M modelo)
        {
            // NumeroIdentificacionEmpleado is used first and NumeroDocumento only when it is null;
            // the employee join is inner, so claims without an employee row never appear.
            string numeroDocumento = modelo.NumeroIdentificacionEmpleado ?? modelo.NumeroDocumento;
            var consulta = from pe in _contexto.PrestacionEconomica_MPE
                           join em in _contexto.Empleado_MPE on pe.CODEMPLEADO equals em.CODEMPLEADO
                           join en in _contexto.Entidad_MH on pe.CODENTIDAD equals en.CODENTIDAD into ens
                           from en in ens.DefaultIfEmpty()
                           join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tps
                           from tp in tps.DefaultIfEmpty()
                           join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION into eps
                           from ep in eps.DefaultIfEmpty()
                           where em.NUMDOCUMENTO == numeroDocumento
                           select new { pe, em, en, tp, ep };

            // A null or zero value in any of these four filters leaves that field unfiltered.
            if (modelo.CodTipoDocumento.HasValue && modelo.CodTipoDocumento != 0)
                consulta = consulta.Where(x => x.em.CODTIPODOCUMENTO == modelo.CodTipoDocumento);
            if (modelo.CodPrestacionEconomica.HasValue && modelo.CodPrestacionEconomica != 0)
                consulta = consulta.Where(x => x.pe.CODPRESTACIONECONOMICA == modelo.CodPrestacionEconomica);
            if (modelo.codEstadoPrestacion.HasValue && modelo.codEstadoPrestacion != 0)
                consulta = consulta.Where(x => x.pe.CODESTADOPRESTACION == modelo.codEstadoPrestacion);
            if (modelo.CodTipoPrestacion.HasValue && modelo.CodTipoPrestacion != 0)
                consulta = consulta.Where(x => x.pe.CODTIPOPRESTACION == modelo.CodTipoPrestacion);

            // Names of entity, type and state come back null when their catalogue row is missing;
            // Nombres joins first and last names with a space, and a null request date becomes
            // DateTime.MinValue in FechaOrden.
            return await consulta.Select(x => new ConsultaPrestacionFiltroItem
            {
                CodPrestacionEconomica = x.pe.CODPRESTACIONECONOMICA,
                Entidad = x.en.ENTIDAD,
                TipoDocumento = x.em.TIPODOCUMENTO,
                NumeroDocumento = x.em.NUMDOCUMENTO,
                Nombres = x.em.NOMBRES + " " + x.em.APELLIDOS,
                TipoPrestacion = x.tp.TIPOPRESTACION,
                EstadoPrestacion = x.ep.ESTADOPRESTACION,
                NumeroRadicado = x.pe.NUMERONURF,
                FechaRadicado = x.pe.FECHANURF,
                FechaOrden = x.pe.FECHASOLICITUD ?? DateTime.MinValue
            }).ToListAsync();
        }
    }
}
