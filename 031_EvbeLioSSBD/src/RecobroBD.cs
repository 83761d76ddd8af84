/*
 * Reads and writes absence and recovery records for a payroll database through an Entity Framework
 * context built from the shared Motor. Absence lookups join the absence with its type, subtype
 * and, for the full view, employee, work situation, area, city and paying entity, then attach
 * those rows to the absence's navigation properties. Payroll amounts for an absence are computed
 * with raw SQL that excludes a configurable list of concepts and counts only liquidation processes
 * in state 'H'. Payments, evolution steps and documents are saved with an insert-or-update pattern
 * that numbers new rows within their parent keys. All methods share one context per instance, so a
 * SaveChangesAsync call commits whatever any earlier call left pending.
 */
using EVROLIN.HG.BD;
using EvbeLio.SS.BD.Contexto;
using EvbeLio.SS.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using EVROLIN.HG.Proceso;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// Gets Motor from BaseBD, which supplies the connection factory, SQL literal helpers,
    /// certificate data such as company and database type, and scalar reads.
    /// </summary>
    public class RecobroBD : BaseBD
    {
        /// <summary>
        /// Connection opened by the constructors and released in Dispose; FechaLiquidacionMora
        /// opens its own connection instead.
        /// </summary>
        private IDbConnection _connection;
        /// <summary>
        /// Single context shared by every query and save in this instance, so tracked entities and
        /// pending changes carry over between calls.
        /// </summary>
        private BDContextoRecobro _contexto;
        /// <summary>
        /// Flag stored at construction: false from the first constructor, the caller's value from
        /// the second.
        /// </summary>
        private bool _esHumanoEl;

        /// <summary>
        /// Builds a fresh connection and context bound to the given Motor, with the flag set to
        /// false.
        /// </summary>
        public RecobroBD(Motor motorBd) : base(motorBd)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoRecobro(Motor);
            _esHumanoEl = false;
        }

        /// <summary>
        /// Same setup as the first constructor, but stores the caller's flag.
        /// </summary>
        public RecobroBD(Motor motorBd, bool esHumanoEl) : base(motorBd)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoRecobro(Motor);
            _esHumanoEl = esHumanoEl;
        }

        protected override void Dispose(bool disposing)
        {
            // Limpie todos los recursos
            // administrados si se dispone
            if (disposing)
            {
                // Connection and context are disposed only on an explicit Dispose; a finalizer
                // call merely drops the references.
                _connection.Dispose();
                _contexto.Dispose();
            }

            // References are cleared in both paths, so any call after Dispose finds a null
            // context.
            _connection = null;
            _contexto = null;

            // Transmite la eliminación a la clase base.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns every type row linked to one recovery state, with an exact match on
        /// CODESTADORECOBRO.
        /// </summary>
        public async Task<IEnumerable<EstadoRecobroTipo_MSS>> ObtenerTodosPorEstadoRecobro(decimal codEstadoRecobro)
        {
            // ToListAsync runs the query once, so the caller gets a materialized list rather than
            // a deferred query.
            var list = await _contexto.EstadoRecobroTipo_MSS.Where((EstadoRecobroTipo_MSS x) => x.CODESTADORECOBRO == codEstadoRecobro).ToListAsync();

            return list;
        }

        /// <summary>
        /// Each null argument switches off its filter, so passing only numVinculacion returns every
        /// absence of that link. The two liquidation dates keep absences whose span overlaps the
        /// liquidation window, and a missing FECHAINICIO or FECHAFIN counts as open-ended.
        /// </summary>
        public async Task<IEnumerable<Ausencia_MSS>> ObtenerAusencias(decimal? numVinculacion, DateTime? fechaInicial, DateTime? fechaFinal, DateTime? fechaInicialLiquidacion, DateTime? fechaFinalLiquidacion)
        {
            // Cross-joining three sets and then matching codes in the where clauses behaves as an
            // inner join, so an absence whose type or subtype code has no row is dropped.
            var list = await (from ausencia in _contexto.Ausencia_MSS
                              from ausenciaTipo in _contexto.AusenciaTipo_MSS
                              from ausenciaSubTipo in _contexto.AusenciaSubTipo_MSS
                              where ausencia.NUMVINCULACION == numVinculacion || numVinculacion == null
                              where ausencia.FECHAOCURRENCIA >= fechaInicial || fechaInicial == null
                              where ausencia.FECHAOCURRENCIA <= fechaFinal || fechaFinal == null
                              where ausencia.FECHAINICIO == null || ausencia.FECHAINICIO <= fechaFinalLiquidacion || fechaFinalLiquidacion == null
                              where ausencia.FECHAFIN == null || ausencia.FECHAFIN >= fechaInicialLiquidacion || fechaInicialLiquidacion == null
                              where ausencia.CODAUSENCIATIPO == ausenciaTipo.CODAUSENCIATIPO
                              where ausencia.CODAUSENCIASUBTIPO == ausenciaSubTipo.CODAUSENCIASUBTIPO
                              select new
                              {
                                  a = ausencia,
                                  t = ausenciaTipo,
                                  s = ausenciaSubTipo
                              }).ToListAsync();
            // The anonymous rows are materialized first, and the type and subtype are then
            // attached in memory so callers can read the descriptions without another query.
            return list.Select(x =>
            {
                x.a.AusenciaTipo = x.t; x.a.AusenciaSubTipo = x.s; return x.a;
            }).ToList();
        }

        /// <summary>
        /// Builds a SQL WHERE fragment, not a query. Every condition starts with " AND", so the
        /// caller appends it after an existing condition. It mirrors the filters of
        /// ObtenerAusencias and adds the company code from the certificate.
        /// </summary>
        public string ObtenerAusenciasParaExportar(decimal? numVinculacion, DateTime? fechaInicial, DateTime? fechaFinal, DateTime? fechaInicialLiquidacion, DateTime? fechaFinalLiquidacion)
        {

            StringBuilder sb = new StringBuilder();
            // The company filter is always present, even when every other argument is null.
            sb.Append(" AND CODEMPRESA = " + Motor.Sql.Numero(Motor.Certificado.CodEmpresa));
            if (numVinculacion != null)
            {
                // With numVinculacion 15 and no dates, the result is the company condition
                // followed by " AND NUMVINCULACION = 15".
                sb.Append(" AND NUMVINCULACION = " + numVinculacion);
            }

            if (fechaInicial != null)
            {
                sb.Append(" AND FECHAOCURRENCIA >= " + Motor.Sql.Fecha(fechaInicial.Value));
            }

            if (fechaFinal != null)
            {
                sb.Append(" AND FECHAOCURRENCIA <= " + Motor.Sql.Fecha(fechaFinal.Value));
            }

            if (fechaFinalLiquidacion != null)
            {
                // Same open-ended overlap rule as ObtenerAusencias, written in SQL: a NULL
                // FECHAINICIO passes.
                sb.Append(" AND (FECHAINICIO IS NULL OR FECHAINICIO <= " + Motor.Sql.Fecha(fechaFinalLiquidacion.Value) + ")");
            }

            if (fechaInicialLiquidacion != null)
            {
                sb.Append(" AND (FECHAFIN IS NULL OR FECHAFIN >= " + Motor.Sql.Fecha(fechaInicialLiquidacion.Value) + ")");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Loads one absence with its full context through a twelve-way join. The result is the
        /// first matching row with related entities attached, or null when no row matches.
        /// </summary>
        public async Task<Ausencia_MSS> ObtenerAusenciaPorIdentificadorFull(decimal numVinculacion, decimal secuenciaAusencia)
        {
            var AusenciaConDescripcion = await (from ausencia in _contexto.Ausencia_MSS
                                                from ausenciaTipo in _contexto.AusenciaTipo_MSS
                                                from ausenciaSubTipo in _contexto.AusenciaSubTipo_MSS
                                                from empleado in _contexto.Empleado_MSS
                                                from situacionLaboral in _contexto.SituacionLaboral_MSS
                                                from vinculacion in _contexto.Vinculacion_MSS
                                                from vinculacionDetalle in _contexto.VinculacionDetalle_MSS
                                                from area in _contexto.Area_MSS
                                                from sucursal in _contexto.Sucursal_MSS
                                                from ciudad in _contexto.Ciudad_MTH
                                                from eps in _contexto.EntidadSalud_MSS
                                                from cajaExpide in _contexto.TipoEntidadExpide_MSS
                                                where ausencia.NUMVINCULACION == numVinculacion
                                                where ausencia.SECUENCIAAUSENCIA == secuenciaAusencia
                                                where ausencia.CODAUSENCIATIPO == ausenciaTipo.CODAUSENCIATIPO
                                                where ausencia.CODAUSENCIASUBTIPO == ausenciaSubTipo.CODAUSENCIASUBTIPO
                                                where vinculacion.NUMVINCULACION == ausencia.NUMVINCULACION
                                                where empleado.CODEMPLEADO == vinculacion.CODEMPLEADO
                                                where vinculacionDetalle.NUMVINCULACION == ausencia.NUMVINCULACION && vinculacionDetalle.SECUENCIA == 0
                                                where situacionLaboral.CODSITUACIONLABORAL == vinculacionDetalle.CODSITUACIONLABORAL
                                                where area.CODAREA == situacionLaboral.CODAREA
                                                where sucursal.CODSUCURSAL == situacionLaboral.CODSUCURSAL
                                                where ciudad.CODPAIS == sucursal.CODPAIS && ciudad.CODDEPARTAMENTO == sucursal.CODDEPARTAMENTO && ciudad.CODCIUDAD == sucursal.CODCIUDAD
                                                where eps.CODENTIDADSALUD == ausencia.CODENTIDADPAGADORA
                                                where cajaExpide.CODTIPOENTIDADEXPIDE == ausencia.CODTIPOENTIDADEXPIDE || cajaExpide.CODTIPOENTIDADEXPIDE == eps.CODTIPOENTIDADEXPIDE
                                                select new
                                                {
                                                    a = ausencia,
                                                    t = ausenciaTipo,
                                                    s = ausenciaSubTipo,
                                                    l = empleado,
                                                    i = situacionLaboral,
                                                    j = vinculacion,
                                                    v = vinculacionDetalle,
                                                    h = area,
                                                    u = sucursal,
                                                    c = ciudad,
                                                    e = eps,
                                                    p = cajaExpide
                                                }).ToListAsync();
            return AusenciaConDescripcion.Select(x =>
            {
                // The situation, area and city are set on the absence's existing Vinculacion
                // object, so this line expects that object to be non-null after materialization.
                x.a.AusenciaTipo = x.t; x.a.AusenciaSubTipo = x.s; x.a.Empleado = x.l; x.a.Vinculacion.SituacionLaboralActual = x.i; x.a.Vinculacion.Area = x.h; x.a.Vinculacion.Ciudad = x.c; x.a.EntidadSalud = x.e;
                // Issuer text comes from the joined issuer row when present, then from the health
                // entity's own navigation, and is the empty string when neither exists.
                x.a.CajaExpide = x.p != null ? x.p.TIPOENTIDADEXPIDE : x.e != null && x.e.TIPOENTIDADEXPIDE1 != null ? x.e.TIPOENTIDADEXPIDE1.TIPOENTIDADEXPIDE : "";
                return x.a;
            }).FirstOrDefault();
        }

        /// <summary>
        /// Wraps the full lookup so that a missing absence raises InvalidOperationException instead
        /// of returning null; the message names both keys.
        /// </summary>
        public async Task<Ausencia_MSS> ObtenerAusenciaRecobroPorIdentificadorFull(decimal numVinculacion, decimal secuenciaAusencia)
        {
            var ausencia = await ObtenerAusenciaPorIdentificadorFull(numVinculacion, secuenciaAusencia);

            if (ausencia == null)
                throw new InvalidOperationException("Se espera una fila en \"AUSENCIA_TSS\" con \"SECUENCIAAUSENCIA\": \"" + secuenciaAusencia + "\" y \"NUMVINCULACION\": \"" + numVinculacion + "\".");

            return ausencia;
        }

        /// <summary>
        /// Returns one RecobroDatos per payroll run that liquidated this absence. Each entry
        /// carries that run's liquidated days, its payments, and the days still pending, which is
        /// the absence's total liquidated days minus that run's days.
        /// </summary>
        public async Task<List<RecobroDatos>> ObtenerTodosAusenciaValor(decimal numVinculacion, decimal secuenciaAusencia)
        {
            string conceptosExentos = string.Empty;
            using (UtilHGPrc Proceso = new UtilHGPrc(this.Motor))
            {
                // The exempt-concept list is read from a configurable collection. It is pasted
                // as-is inside NOT IN (...), so it must be a comma-separated list of quoted codes.
                var coleccionConceptos = Proceso.CargarColeccion("CONCEPT_EXCENTOS");
                // A blank or missing collection falls back to the built-in list.
                conceptosExentos = !string.IsNullOrWhiteSpace(coleccionConceptos) ? coleccionConceptos : "'DINCA','DINCA29','DINCA30','DINCA31','DACCT1','DACCT129','DACCT130','DACCT131','DIENF1','DIENF129','DIENF130','DIENF131'";
            }

            // Grand total of liquidated values for the absence's periodic novelties (ORIGEN 4,
            // DETORIGEN equal to the absence sequence) in processes with ESTADO 'H', excluding the
            // exempt concepts.
            string query = string.Format(@"
               SELECT SUM(LD.VALOR) VALORDIAS FROM AUSENCIA_TSS A
                INNER JOIN NOVPERIODICA_TCL NP ON A.NUMVINCULACION = NP.NUMVINCULACION AND A.SECUENCIAAUSENCIA = NP.DETORIGEN AND NP.ORIGEN = 4
				INNER JOIN LIQUIDACIONDET_TCL LD ON NP.NUMVINCULACION = LD.NUMVINCULACION AND NP.CODCONCEPTO = LD.CODCONCEPTO AND NP.SECUENCIANOVPERIODICA = LD.SECUENCIANOVPERIODICA
                INNER JOIN PROCESOLIQUIDACION_TCL PLD ON LD.CODNOMINA = PLD.CODNOMINA AND PLD.ESTADO = 'H'
                WHERE A.NUMVINCULACION = {0} AND A.SECUENCIAAUSENCIA = {1} AND NP.CODCONCEPTO NOT IN ({2})", numVinculacion, secuenciaAusencia, conceptosExentos);

            var ausenciaValorDias = await _contexto.Database.SqlQuery<AusenciaValor>(query).ToListAsync();
            query = "";
            // For Postgres only, the second statement is sent with a leading semicolon before
            // WITH.
            if (Motor.Certificado.ProveedorBD == EnumProveedorBD.Postgres) { query += ";"; }
            // t1 sums per concept and payroll run over detail rows whose concept equals the
            // novelty concept, and t2 does the same over rows whose base concept equals it. A full
            // outer join keeps runs found in only one side. Rows present only in t2 have a null
            // t1.CODNOMINA, so they group together under a null run code.
            query += string.Format(@"with t1 as (SELECT NP.CODCONCEPTO, SUM(LD.VALOR) as VALORDIAS,NULL AS VALORPAGOS,LD.CODNOMINA FROM AUSENCIA_TSS A
                    INNER JOIN NOVPERIODICA_TCL NP ON A.NUMVINCULACION = NP.NUMVINCULACION AND A.SECUENCIAAUSENCIA = NP.DETORIGEN AND NP.ORIGEN = 4
                    INNER JOIN LIQUIDACIONDET_TCL LD ON NP.NUMVINCULACION = LD.NUMVINCULACION AND NP.CODCONCEPTO = LD.CODCONCEPTO AND NP.SECUENCIANOVPERIODICA = LD.SECUENCIANOVPERIODICA
                    INNER JOIN PROCESOLIQUIDACION_TCL PLD ON LD.CODNOMINA = PLD.CODNOMINA AND PLD.ESTADO = 'H'
                    WHERE A.NUMVINCULACION = {0} AND A.SECUENCIAAUSENCIA = {1} AND NP.CODCONCEPTO NOT IN ({2})
                    GROUP BY NP.CODCONCEPTO,LD.CODNOMINA),
                    t2 as (SELECT NP.CODCONCEPTO,NULL AS VALORDIAS, SUM(LD.VALOR) AS VALORPAGOS,LD.CODNOMINA FROM AUSENCIA_TSS A
                    INNER JOIN NOVPERIODICA_TCL NP ON A.NUMVINCULACION = NP.NUMVINCULACION AND A.SECUENCIAAUSENCIA = NP.DETORIGEN AND NP.ORIGEN = 4
                    INNER JOIN LIQUIDACIONDET_TCL LD ON NP.NUMVINCULACION = LD.NUMVINCULACION AND NP.CODCONCEPTO = LD.CODCONCEPTOBASE AND NP.SECUENCIANOVPERIODICA = LD.SECUENCIANOVPERIODICA
                    INNER JOIN PROCESOLIQUIDACION_TCL PLD ON LD.CODNOMINA = PLD.CODNOMINA AND PLD.ESTADO = 'H'
                    WHERE A.NUMVINCULACION = {3} AND A.SECUENCIAAUSENCIA = {4} AND NP.CODCONCEPTO NOT IN({5})
                    GROUP BY NP.CODCONCEPTO,LD.CODNOMINA)
                    select SUM(t1.VALORDIAS) VALORDIAS,sum(t2.VALORPAGOS) VALORPAGOS,t1.CODNOMINA
                    from t2 full outer join t1 on t1.CODNOMINA = t2.CODNOMINA and t1.CODCONCEPTO = t2.CODCONCEPTO
					GROUP BY t1.CODNOMINA", numVinculacion, secuenciaAusencia, conceptosExentos, numVinculacion, secuenciaAusencia, conceptosExentos);
            var ausenciaValorDiasPagos = await _contexto.Database.SqlQuery<AusenciaValor>(query).ToListAsync();

            List<RecobroDatos> recobroListaDatos = new List<RecobroDatos>();

            foreach (var valorPago in ausenciaValorDiasPagos)
            {
                var recobroDatos = new RecobroDatos()
                {
                    DiasIncapacidadNomina = valorPago.ValorDias.GetValueOrDefault(),
                };
                // Example: the grand total is 30 and two runs show 10 and 20, so the pending
                // values are 20 and 10. Each entry is measured against the whole total, not a
                // running balance.
                recobroDatos.DiasPendientesNomina = (ausenciaValorDias?.Sum(x => x.ValorDias.GetValueOrDefault()) ?? 0) - recobroDatos.DiasIncapacidadNomina;
                recobroDatos.ValorLiquidadoNomina = valorPago.ValorPagos.GetValueOrDefault();
                recobroDatos.CodNomina = valorPago.CodNomina;

                recobroListaDatos.Add(recobroDatos);
            }
            return recobroListaDatos;
        }

        /// <summary>
        /// Aggregate version of ObtenerTodosAusenciaValor. It compares the values recorded on the
        /// absence's novelties with what processes in state 'H' actually liquidated, and returns
        /// the liquidated days and payments along with the difference as pending days.
        /// </summary>
        public async Task<RecobroDatos> ObtenerAusenciaValor(decimal numVinculacion, decimal secuenciaAusencia)
        {
            string conceptosExentos = string.Empty;
            using (UtilHGPrc Proceso = new UtilHGPrc(this.Motor))
            {
                var coleccionConceptos = Proceso.CargarColeccion("CONCEPT_EXCENTOS");
                conceptosExentos = !string.IsNullOrWhiteSpace(coleccionConceptos) ? coleccionConceptos : "'DINCA','DINCA29','DINCA30','DINCA31','DACCT1','DACCT129','DACCT130','DACCT131','DIENF1','DIENF129','DIENF130','DIENF131'";
            }

            // Sums VALOR over the novelties themselves, grouped by concept, with no join to
            // liquidation detail. This is the planned amount the pending days are measured
            // against.
            string query = string.Format(@"
                SELECT NP.CODCONCEPTO, SUM(VALOR) VALORDIAS FROM AUSENCIA_TSS A
                INNER JOIN NOVPERIODICA_TCL NP ON A.NUMVINCULACION = NP.NUMVINCULACION AND A.SECUENCIAAUSENCIA = NP.DETORIGEN AND NP.ORIGEN = 4
                WHERE A.NUMVINCULACION = {0} AND A.SECUENCIAAUSENCIA = {1} AND NP.CODCONCEPTO NOT IN ({2})
                GROUP BY NP.CODCONCEPTO", numVinculacion, secuenciaAusencia, conceptosExentos);

            var ausenciaValorDias = await _contexto.Database.SqlQuery<AusenciaValor>(query).ToListAsync();

            // One row per novelty, with two correlated subqueries. VALORDIAS sums detail on the
            // same concept and VALORPAGOS sums detail whose base concept is the novelty's concept,
            // both only in processes with ESTADO 'H'. A novelty with no detail yields NULL, which
            // the sums below treat as 0.
            query = string.Format(@"
                SELECT NP.CODCONCEPTO,
                ( SELECT SUM(LD.VALOR) VALOR FROM LIQUIDACIONDET_TCL LD
                  INNER JOIN PROCESOLIQUIDACION_TCL PLD ON LD.CODNOMINA = PLD.CODNOMINA AND PLD.ESTADO = 'H'
                  WHERE NP.NUMVINCULACION = LD.NUMVINCULACION AND NP.CODCONCEPTO = LD.CODCONCEPTO AND NP.SECUENCIANOVPERIODICA = LD.SECUENCIANOVPERIODICA
                ) VALORDIAS,
                ( SELECT SUM(LD.VALOR) VALOR FROM LIQUIDACIONDET_TCL LD
                  INNER JOIN PROCESOLIQUIDACION_TCL PLD ON LD.CODNOMINA = PLD.CODNOMINA AND PLD.ESTADO = 'H'
                  WHERE NP.NUMVINCULACION = LD.NUMVINCULACION AND NP.CODCONCEPTO = LD.CODCONCEPTOBASE AND NP.SECUENCIANOVPERIODICA = LD.SECUENCIANOVPERIODICA
                ) VALORPAGOS
                FROM AUSENCIA_TSS A
                INNER JOIN NOVPERIODICA_TCL NP ON A.NUMVINCULACION = NP.NUMVINCULACION AND A.SECUENCIAAUSENCIA = NP.DETORIGEN AND NP.ORIGEN = 4
                WHERE A.NUMVINCULACION = {0} AND A.SECUENCIAAUSENCIA = {1} AND NP.CODCONCEPTO NOT IN ({2})", numVinculacion, secuenciaAusencia, conceptosExentos);

            var ausenciaValorDiasPagos = await _contexto.Database.SqlQuery<AusenciaValor>(query).ToListAsync();

            RecobroDatos recobroDatos = new RecobroDatos()
            {
                DiasIncapacidadNomina = ausenciaValorDiasPagos?.Sum(x => x.ValorDias.GetValueOrDefault()) ?? 0,
            };
            // Example: the novelties total 30 and liquidation covered 12, so DiasPendientesNomina
            // is 18. Over-liquidation gives a negative value.
            recobroDatos.DiasPendientesNomina = (ausenciaValorDias?.Sum(x => x.ValorDias.GetValueOrDefault()) ?? 0) - recobroDatos.DiasIncapacidadNomina;
            recobroDatos.ValorLiquidadoNomina = ausenciaValorDiasPagos?.Sum(x => x.ValorPagos.GetValueOrDefault()) ?? 0;

            return recobroDatos;
        }

        /// <summary>
        /// Total liquidated value for the absence's novelties in processes with ESTADO 'H',
        /// excluding exempt concepts. Grouping by payroll run and then summing in memory gives the
        /// same total as summing directly.
        /// </summary>
        public async Task<RecobroTotalDias> ObtenerTodosDiasAusencia(decimal numVinculacion, decimal secuenciaAusencia)
        {
            string conceptosExentos = string.Empty;
            using (UtilHGPrc Proceso = new UtilHGPrc(this.Motor))
            {
                var coleccionConceptos = Proceso.CargarColeccion("CONCEPT_EXCENTOS");
                conceptosExentos = !string.IsNullOrWhiteSpace(coleccionConceptos) ? coleccionConceptos : "'DINCA','DINCA29','DINCA30','DINCA31','DACCT1','DACCT129','DACCT130','DACCT131','DIENF1','DIENF129','DIENF130','DIENF131'";
            }

            string query = string.Format(@"
                SELECT LD.CODNOMINA, SUM(LD.VALOR) VALORDIAS FROM AUSENCIA_TSS A
                INNER JOIN NOVPERIODICA_TCL NP ON A.NUMVINCULACION = NP.NUMVINCULACION AND A.SECUENCIAAUSENCIA = NP.DETORIGEN AND NP.ORIGEN = 4
				INNER JOIN LIQUIDACIONDET_TCL LD ON NP.NUMVINCULACION = LD.NUMVINCULACION AND NP.CODCONCEPTO = LD.CODCONCEPTO AND NP.SECUENCIANOVPERIODICA = LD.SECUENCIANOVPERIODICA
                INNER JOIN PROCESOLIQUIDACION_TCL PLD ON LD.CODNOMINA = PLD.CODNOMINA AND PLD.ESTADO = 'H'
                WHERE A.NUMVINCULACION = {0} AND A.SECUENCIAAUSENCIA = {1} AND NP.CODCONCEPTO NOT IN ({2})
                GROUP BY LD.CODNOMINA", numVinculacion, secuenciaAusencia, conceptosExentos);

            var ausenciaValorDias = await _contexto.Database.SqlQuery<AusenciaValor>(query).ToListAsync();

            var valores = new RecobroTotalDias
            {
                Dias = ausenciaValorDias?.Sum(x => x.ValorDias.GetValueOrDefault()) ?? 0,
            };

            return valores;
        }

        /// <summary>
        /// Deletes one payment of an absence. A secuenciaPago of 0 skips the lookup, but
        /// SaveChangesAsync still runs, so the result is true if any earlier pending change on the
        /// shared context was written.
        /// </summary>
        public async Task<bool> Eliminar(decimal secuenciaAusencia, decimal numVinculacion, decimal secuenciaPago)
        {
            RecobroPago_MSS form = null;
            if (secuenciaPago != 0)
            {
                form = await (from x in _contexto.RecobroPago_MSS
                              where x.SECUENCIAAUSENCIA == secuenciaAusencia
                              where x.NUMVINCULACION == numVinculacion
                              where x.SECUENCIAPAGO == secuenciaPago
                              select x).FirstOrDefaultAsync();
            }

            if (form != null)
            {
                // Remove only marks the row; the delete reaches the database in the
                // SaveChangesAsync below.
                _contexto.RecobroPago_MSS.Remove(form);
            }

            int num = await _contexto.SaveChangesAsync();
            return num > 0;
        }

        /// <summary>
        /// Projects a single payment into its view model, or returns null when the three keys match
        /// nothing.
        /// </summary>
        public async Task<RecobroPagoModelView> ObtenerRecobroPago(decimal secuenciaAusencia, decimal numVinculacion, decimal secuenciaPago)
        {
            var listaPagos = await _contexto.RecobroPago_MSS.Where(a => a.SECUENCIAAUSENCIA == secuenciaAusencia && a.NUMVINCULACION == numVinculacion && a.SECUENCIAPAGO == secuenciaPago).Select(a => new RecobroPagoModelView()
            {
                FechaPagoEPS = a.FECHAPAGOARLEPS,
                FechaLiquidacionMora = a.FECHALIQUIDACIONMORA.HasValue && a.FECHALIQUIDACIONMORA.Value == DateTime.MinValue ? null : a.FECHALIQUIDACIONMORA,
                FechaDocumentoAjuste = a.FECHADOCUMENTOAJUSTE,
                FechaDocumentoReintegro = a.FECHADOCUMENTOREINTEGRO,
                FechaOficioDescuento = a.FECHAOFICIODESCUENTO,
                Diferencia = a.DIFERENCIA,
                DiferenciaMora = a.DIFERENCIAMORA,
                DiasIncapacidadNomina = a.DIASINCAPACIDADNOMINA,
                ValorPagadoFondo = a.VALORPAGADOFONDO,
                ValorPagadoCapital = a.VALORPAGADOCAPITAL,
                ValorPagadoInteres = a.VALORPAGADOINTERES,
                ValorLiquidadoMora = a.VALORLIQUIDADOMORA,
                ValorLiquidadoNomina = a.VALORLIQUIDADONOMINA,
                ValorAjusteDiferencia = a.VALORAJUSTEDIFERENCIA,
                ValorReintegroEmpleado = a.VALORREINTEGROEMPLEADO,
                NoDocumentoAjuste = a.NODOCUMENTOAJUSTE,
                NoDocumentoReintegro = a.NODOCUMENTOREINTEGRO,
                NoOficioDescuento = a.NOOFICIODESCUENTO,
                SecuenciaAusencia = a.SECUENCIAAUSENCIA,
                SecuenciaPago = a.SECUENCIAPAGO,
                NumVinculacion = a.NUMVINCULACION,
                ValorReintegradoEpsPension = a.VALORREINTEGRADOEPSPENSION,
                CodNomina = a.CODNOMINA,
                EsPagoTotal = a.ESPAGOTOTAL.Equals("S")?true:false,
                ValorPagoTotal = a.VALORPAGADOTOTAL
            }).FirstOrDefaultAsync();
            return listaPagos;
        }
        /// <summary>
        /// Lists every payment of an absence with the same field mapping as ObtenerRecobroPago,
        /// plus the user. The MinValue late-interest date is passed through here rather than
        /// converted to null.
        /// </summary>
        public async Task<List<RecobroPagoModelView>> ObtenerTodosPorAusenciayVinculacion(decimal secuenciaAusencia, decimal numVinculacion)
        {
            var listaPagos = await _contexto.RecobroPago_MSS.Where(a => a.SECUENCIAAUSENCIA == secuenciaAusencia && a.NUMVINCULACION == numVinculacion).Select(a => new RecobroPagoModelView()
            {
                SecuenciaAusencia = a.SECUENCIAAUSENCIA,
                SecuenciaPago = a.SECUENCIAPAGO,
                NumVinculacion = a.NUMVINCULACION,
                Usuario = a.USUARIO,
                FechaPagoEPS = a.FECHAPAGOARLEPS,
                FechaLiquidacionMora = a.FECHALIQUIDACIONMORA,
                FechaDocumentoAjuste = a.FECHADOCUMENTOAJUSTE,
                FechaDocumentoReintegro = a.FECHADOCUMENTOREINTEGRO,
                FechaOficioDescuento = a.FECHAOFICIODESCUENTO,
                Diferencia = a.DIFERENCIA,
                DiferenciaMora = a.DIFERENCIAMORA,
                DiasIncapacidadNomina = a.DIASINCAPACIDADNOMINA,
                ValorPagadoFondo = a.VALORPAGADOFONDO,
                ValorPagadoCapital = a.VALORPAGADOCAPITAL,
                ValorPagadoInteres = a.VALORPAGADOINTERES,
                ValorLiquidadoMora = a.VALORLIQUIDADOMORA,
                ValorLiquidadoNomina = a.VALORLIQUIDADONOMINA,
                ValorAjusteDiferencia = a.VALORAJUSTEDIFERENCIA,
                ValorReintegroEmpleado = a.VALORREINTEGROEMPLEADO,
                NoDocumentoAjuste = a.NODOCUMENTOAJUSTE,
                NoDocumentoReintegro = a.NODOCUMENTOREINTEGRO,
                NoOficioDescuento = a.NOOFICIODESCUENTO,
                ValorReintegradoEpsPension = a.VALORREINTEGRADOEPSPENSION,
                CodNomina=a.CODNOMINA,
                EsPagoTotal = a.ESPAGOTOTAL.Equals("S") ? true : false,
                ValorPagoTotal =a.VALORPAGADOTOTAL
            }).ToListAsync();
            return listaPagos;
        }
        /// <summary>
        /// Insert-or-update for a payment. A SECUENCIAPAGO of 0 means new: the number comes from
        /// Consecutivo over payments of the same absence and link. A non-zero number updates the
        /// matching row, and if that row does not exist, the payment is inserted with number 1.
        /// </summary>
        public async Task<RecobroPago_MSS> Guardar(RecobroPago_MSS form)
        {
            var entity = form.SECUENCIAPAGO == 0 ? null : await _contexto.RecobroPago_MSS.Where(x => x.SECUENCIAAUSENCIA == form.SECUENCIAAUSENCIA && x.NUMVINCULACION == form.NUMVINCULACION && x.SECUENCIAPAGO == form.SECUENCIAPAGO).FirstOrDefaultAsync();
            // When SECUENCIAPAGO is non-zero the fallback is 1, and it is used only when the
            // lookup above found no row.
            decimal num = form.SECUENCIAPAGO == 0 ? await _contexto.RecobroPago_MSS.Consecutivo((RecobroPago_MSS x) => x.SECUENCIAPAGO, (RecobroPago_MSS x) => x.SECUENCIAAUSENCIA == form.SECUENCIAAUSENCIA && x.NUMVINCULACION == form.NUMVINCULACION) : 1m;
            if (entity == null)
            {
                form.SECUENCIAPAGO = num;
                // Marking the caller's object as Added makes the context track it, and the
                // assigned number stays visible on the returned form.
                _contexto.Entry(form).State = EntityState.Added;
            }
            else
            {
                // On update, every column is copied field by field onto the tracked row, including
                // FECHAPAGO, which the view-model readers do not expose.
                entity.SECUENCIAAUSENCIA = form.SECUENCIAAUSENCIA;
                entity.SECUENCIAPAGO = form.SECUENCIAPAGO;
                entity.NUMVINCULACION = form.NUMVINCULACION;
                entity.USUARIO = form.USUARIO;
                entity.FECHAPAGO = form.FECHAPAGO;
                entity.FECHAPAGOARLEPS = form.FECHAPAGOARLEPS;
                entity.FECHALIQUIDACIONMORA = form.FECHALIQUIDACIONMORA;
                entity.FECHADOCUMENTOAJUSTE = form.FECHADOCUMENTOAJUSTE;
                entity.FECHADOCUMENTOREINTEGRO = form.FECHADOCUMENTOREINTEGRO;
                entity.FECHAOFICIODESCUENTO = form.FECHAOFICIODESCUENTO;
                entity.DIFERENCIA = form.DIFERENCIA;
                entity.DIFERENCIAMORA = form.DIFERENCIAMORA;
                entity.DIASINCAPACIDADNOMINA = form.DIASINCAPACIDADNOMINA;
                entity.VALORPAGADOFONDO = form.VALORPAGADOFONDO;
                entity.VALORPAGADOCAPITAL = form.VALORPAGADOCAPITAL;
                entity.VALORPAGADOINTERES = form.VALORPAGADOINTERES;
                entity.VALORLIQUIDADOMORA = form.VALORLIQUIDADOMORA;
                entity.VALORLIQUIDADONOMINA = form.VALORLIQUIDADONOMINA;
                entity.VALORAJUSTEDIFERENCIA = form.VALORAJUSTEDIFERENCIA;
                entity.VALORREINTEGROEMPLEADO = form.VALORREINTEGROEMPLEADO;
                entity.NODOCUMENTOAJUSTE = form.NODOCUMENTOAJUSTE;
                entity.NODOCUMENTOREINTEGRO = form.NODOCUMENTOREINTEGRO;
                entity.NOOFICIODESCUENTO = form.NOOFICIODESCUENTO;
                entity.VALORREINTEGRADOEPSPENSION = form.VALORREINTEGRADOEPSPENSION;
                entity.CODNOMINA = form.CODNOMINA;
                entity.ESPAGOTOTAL = form.ESPAGOTOTAL;
                entity.VALORPAGADOTOTAL=form.VALORPAGADOTOTAL;
            }
            await _contexto.SaveChangesAsync();
            // The caller's form is returned in both paths; on update it is not the tracked entity.
            return form;
        }



        /// <summary>
        /// Lists every evolution step of an absence, projected to the view model, with each column
        /// mapped one to one.
        /// </summary>
        public async Task<List<RecobroEvolucionModelView>> ObtenerTodosPorAusenciayVinculacionEvolucion(decimal secuenciaAusencia, decimal numVinculacion)
        {
            var listaRecobroEvolucion = await _contexto.RecobroEvolucion_MSS.Where(a => a.SECUENCIAAUSENCIA == secuenciaAusencia && a.NUMVINCULACION == numVinculacion).Select(a => new RecobroEvolucionModelView()
            {
                SecuenciaAusencia = a.SECUENCIAAUSENCIA,
                SecuenciaEvolucion = a.SECUENCIAEVOLUCION,
                FechaDiagnostico = a.FECHADIAGNOSTICO,
                FechaInicio = a.FECHAINICIO,
                FechaFin = a.FECHAFIN,
                NumVinculacion = a.NUMVINCULACION,
                ObservacionDiagnostico = a.OBSERVACIONDIAGNOSTICO,
                CodEntidadSalud = a.CODENTIDADSALUD,
                CodTipoRecomendacionMedica = a.CODTIPORECOMENDACIONMEDICA,
                Usuario = a.USUARIO,
                Diferencia = a.DIFERENCIA,
                DiasIncapacidadNomina = a.DIASINCAPACIDADNOMINA,
                DiasReprogramadosIncapacidad = a.DIASREPROGRAMADOSINCAPACIDAD,
                DiasReprogramadosPago = a.DIASREPROGRAMADOSPAGO,
                FechaPagoDiferencia = a.FECHAPAGODIFERENCIA,
                FechaPagoIncapacidadCubierta = a.FECHAPAGOINCAPACIDADCUBIERTA,
                NoDocuemntoDiferencia = a.NODOCUMENTODIFERENCIA,
                NoOficioDescuento = a.NOOFICIODESCUENTO,
                ObservacionDescuento = a.OBSERVACIONDESCUENTO,
                ObservacionEvolucion = a.OBSERVACIONEVOLUCION,
                ValorIncapacidadCubiertaNomina = a.VALORINCAPACIDADCUBIERTANOMINA,
                ValorIncapacidadDiferenciaPagada = a.VALORINCAPACIDADDIFERENCIAPAGADA,
                ValorIncapacidadReconocidaNomina = a.VALORINCAPACIDADRECONOCIDANOMINA,
                CodEstadoRecobro = a.CODESTADORECOBRO

            }).ToListAsync();
            return listaRecobroEvolucion;
        }

       

        /// <summary>
        /// Same insert-or-update numbering as the payment overload, scoped to evolution steps of
        /// one absence and link. Updates use SetValues, which copies every matching scalar property
        /// from the form onto the tracked row.
        /// </summary>
        public async Task<RecobroEvolucion_MSS> Guardar(RecobroEvolucion_MSS form)
        {
            var entity = form.SECUENCIAEVOLUCION == 0 ? null : await _contexto.RecobroEvolucion_MSS.Where(x => x.SECUENCIAAUSENCIA == form.SECUENCIAAUSENCIA && x.NUMVINCULACION == form.NUMVINCULACION && x.SECUENCIAEVOLUCION == form.SECUENCIAEVOLUCION).FirstOrDefaultAsync();
            decimal num = form.SECUENCIAEVOLUCION == 0 ? await _contexto.RecobroEvolucion_MSS.Consecutivo((RecobroEvolucion_MSS x) => x.SECUENCIAEVOLUCION, (RecobroEvolucion_MSS x) => x.SECUENCIAAUSENCIA == form.SECUENCIAAUSENCIA && x.NUMVINCULACION == form.NUMVINCULACION) : 1m;
            if (entity == null)
            {
                form.SECUENCIAEVOLUCION = num;
                _contexto.Entry(form).State = EntityState.Added;
            }
            else
            {
                // Because SetValues copies all mapped properties, any value left unset on the form
                // overwrites the stored value.
                _contexto.Entry(entity).CurrentValues.SetValues(form);
            }

            await _contexto.SaveChangesAsync();

            return form;
        }

        /// <summary>
        /// The step and all of its documents are removed in a single SaveChangesAsync call.
        /// A sequence of 0 removes nothing, and the method returns false unless other changes were
        /// pending.
        /// </summary>
        public async Task<bool> EliminarRecobroEvolucion(decimal secuenciaAusencia, decimal numVinculacion, decimal secuencialEvolucion)
        {
            RecobroEvolucion_MSS form = null;
            List<RecobroDocumento_MSS> RecobroDocumento = null;

            if (secuencialEvolucion != 0)
            {
                form = await _contexto.RecobroEvolucion_MSS.Where(x => x.SECUENCIAAUSENCIA == secuenciaAusencia && x.NUMVINCULACION == numVinculacion && x.SECUENCIAEVOLUCION == secuencialEvolucion).FirstOrDefaultAsync();
                // Documents are matched on the same three keys as the step, so only documents
                // belonging to this step are removed.
                RecobroDocumento = await _contexto.RecobroDocumento_MSS.Where(x => x.SECUENCIAAUSENCIA == secuenciaAusencia && x.NUMVINCULACION == numVinculacion && x.SECUENCIAEVOLUCION == secuencialEvolucion).ToListAsync();
            }
            if (form != null)
            {
                _contexto.RecobroEvolucion_MSS.Remove(form);
            }
            if (RecobroDocumento != null)
            {
                // RemoveRange on an empty list marks nothing; the step can still be removed on its
                // own.
                _contexto.RecobroDocumento_MSS.RemoveRange(RecobroDocumento);
            }
            int num = await _contexto.SaveChangesAsync();
            return num > 0;
        }

        /// <summary>
        /// Returns the documents of every evolution step of the absence, not just one step.
        /// </summary>
        public async Task<List<RecobroDocumento_MSS>> ObtenerTodosPorAusenciayVinculacionDocumento(decimal secuenciaAusencia, decimal numVinculacion)
        {
            var listaDocumentos = await _contexto.RecobroDocumento_MSS.Where(a => a.SECUENCIAAUSENCIA == secuenciaAusencia && a.NUMVINCULACION == numVinculacion).ToListAsync();
            return listaDocumentos;
        }

        /// <summary>
        /// Insert-or-update for a document, as in the other Guardar overloads. Lookup and numbering
        /// include SECUENCIAEVOLUCION, so document numbers restart within each evolution step.
        /// </summary>
        public async Task<RecobroDocumento_MSS> Guardar(RecobroDocumento_MSS form)
        {
            var entity = form.SECUENCIADOCUMENTO == 0 ? null : await _contexto.RecobroDocumento_MSS.Where(x => x.SECUENCIAAUSENCIA == form.SECUENCIAAUSENCIA && x.NUMVINCULACION == form.NUMVINCULACION && x.SECUENCIAEVOLUCION == form.SECUENCIAEVOLUCION && x.SECUENCIADOCUMENTO == form.SECUENCIADOCUMENTO).FirstOrDefaultAsync();
            decimal num = form.SECUENCIADOCUMENTO == 0 ? await _contexto.RecobroDocumento_MSS.Consecutivo((RecobroDocumento_MSS x) => x.SECUENCIADOCUMENTO, (RecobroDocumento_MSS x) => x.SECUENCIAAUSENCIA == form.SECUENCIAAUSENCIA && x.NUMVINCULACION == form.NUMVINCULACION && x.SECUENCIAEVOLUCION == form.SECUENCIAEVOLUCION) : 1m;
            if (entity == null)
            {
                form.SECUENCIADOCUMENTO = num;
                _contexto.Entry(form).State = EntityState.Added;
            }
            else
            {
                _contexto.Entry(entity).CurrentValues.SetValues(form);
            }

            await _contexto.SaveChangesAsync();

            return form;
        }

        /// <summary>
        /// Asks a database function for the date a given number of business days after
        /// FechaInicial, formats it in the database, and parses it back. The same formatoFecha
        /// string serves as the database format and as the .NET ParseExact format, so it must
        /// describe the same ten-character layout in both.
        /// </summary>
        public DateTime FechaLiquidacionMora(DateTime FechaInicial, int DiasHabiles, string formatoFecha)
        {
            DateTime Resultado;
            // Uses a short-lived connection of its own, disposed on exit, rather than the instance
            // connection.
            using (IDbConnection connection = Motor.CrearConnection())
            {
                using (IDbCommand command = Motor.CrearCommand(connection))
                {
                    // Rebuilding the date from zero-padded day, month and year drops the time of
                    // day. Day 5 of month 3 becomes "05-03-" followed by the year.
                    string DatoFecha = string.Format("{0}-{1}-{2}", FechaInicial.Day.ToString().PadLeft(2,'0'), FechaInicial.Month.ToString().PadLeft(2,'0'), FechaInicial.Year.ToString());
                    CultureInfo culture = new CultureInfo("es-CO");
                    DateTime fecha = DateTime.ParseExact(DatoFecha, "dd-MM-yyyy", culture);
                    // Single quotes are doubled because the format is placed inside a SQL string
                    // literal.
                    string formatoSql = (formatoFecha ?? string.Empty).Replace("'", "''");
                    if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))
                    {
                        // On Oracle, TO_CHAR formats the function result and FROM dual supplies
                        // the required table.
                        command.CommandText = "SELECT TO_CHAR(FECHAMASDIASHABILES(" + Motor.CrearParam(command, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(command, "DiasHabiles", DbType.Int32) + "),'" + formatoSql + "')" +
                            (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FROM dual" : "");

                    }
                    else
                    {
                        // On any other database type, the schema-qualified function result is
                        // formatted with FORMAT.
                        command.CommandText = "SELECT FORMAT([dbo].[FECHAMASDIASHABILES](" + Motor.CrearParam(command, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(command, "DiasHabiles", DbType.Int32) + ")" + ",'" + formatoSql + "')";
                    }

                    Motor.ValorParam(command, "FechaIni", fecha);
                    Motor.ValorParam(command, "DiasHabiles", DiasHabiles);
                    string FechaResultado = Motor.LeerEscalar(command).ToString();
                    // Only the first ten characters of the returned text are parsed, using the
                    // es-CO culture.
                    Resultado = DateTime.ParseExact(FechaResultado.Substring(0, 10), formatoFecha, culture);
                    
                }
            }
            
            return Resultado;
        }

        /// <summary>
        /// Reads the issuer description for one code as a single scalar, with the code appended
        /// directly into the SQL text.
        /// </summary>
        public string TipoEntidadExpide(decimal CodTipoEntidadExpide)
        {
            string query = "SELECT TIPOENTIDADEXPIDE FROM TIPOENTIDADEXPIDE_TSS WHERE CodTipoEntidadExpide =" + CodTipoEntidadExpide.ToString();
            string resultado = Motor.LeerEscalar(query).ToString();
            return resultado;
        }

        /// <summary>
        /// Returns every recovery state row, with no filter or ordering.
        /// </summary>
        public async Task<IEnumerable<EstadoRecobro_MSS>> ObtenerTodos()
        {
            return await _contexto.EstadoRecobro_MSS.ToListAsync();
        }

        /// <summary>
        /// Employee search for pickers, returning at most limite rows ordered by name parts.
        /// Numeric input matches only CODEMPLEADO. Other input requires every space-separated word
        /// to appear in the trimmed, lowercased concatenation of the four name parts, and empty
        /// input returns the first rows unfiltered.
        /// </summary>
        public async Task<List<EmpleadoModelView>> ObtenerEmpleadoPorCodigoNombre(int limite, string valor)
        {
            // A failed parse leaves the code at zero, but that branch is only used when esNumero
            // is true.
            var esNumero = decimal.TryParse(valor, out var codEmpleado); if (!esNumero) codEmpleado = default;
            // Runs of two or more whitespace characters are removed entirely rather than collapsed
            // to one space. "ana  lopez" becomes one word, "analopez", which still matches because
            // the full name has no separators.
            var listValor = string.IsNullOrWhiteSpace(valor) ? new List<string>() : Regex.Replace(valor, @"\s{2,}", "").Split(' ').ToList();
            var data = await (from x in _contexto.Empleado_MSS
                              let nombreCompleto =
                                  x.NOMBRE1.Trim().ToLower() +
                                  x.NOMBRE2.Trim().ToLower() +
                                  x.APELLIDO1.Trim().ToLower() +
                                  x.APELLIDO2.Trim().ToLower()
                              where (esNumero && x.CODEMPLEADO == codEmpleado)
                                  || (!esNumero && (!listValor.Any() || listValor.Count(y => nombreCompleto.Contains(y)) == listValor.Count))
                              orderby x.NOMBRE1, x.NOMBRE2, x.APELLIDO1, x.APELLIDO2
                              select new EmpleadoModelView
                              {
                                  CODEMPLEADO = x.CODEMPLEADO,
                                  NOMBRE1 = x.NOMBRE1,
                                  NOMBRE2 = x.NOMBRE2,
                                  APELLIDO1 = x.APELLIDO1,
                                  APELLIDO2 = x.APELLIDO2
                              })
                .Take(limite)
                .ToListAsync();
            return data;
        }
    }
}
