/*
 * Reads and writes the detail rows of a novelty report, each keyed by the pair (CODREPORTENOVEDAD,
 * REPORTENOVEDADDET). Most methods go through Entity Framework contexts that each call creates and
 * disposes. Filtro, FiltroVista and ValidarCruceFechas instead share one context that the class
 * creates lazily. Detail numbers come from ObternerSecuenciaReporteNovedadDet, which returns the
 * highest number in the report plus one; Insertar and InsertarLaboroNormalmente both use it. The
 * bulk fill and the bulk delete run raw SQL through the Motor helpers rather than through EF.
 * Seleccionar and Actualizar write an audit entry through Motor.Auditoria before they return or
 * change data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Data access class for report detail rows. It depends on the Motor passed to the base class
    /// for connections, commands, parameters, contexts and auditing.
    /// </summary>
    public class ReporteNovedadDetBD : BaseBD
    {
        /// <summary>
        /// Connection created once in the constructor. Only VaciarReporte uses it;
        /// InsertarLaboroNormalmente declares its own local cnBD and dcSel, which hide these fields
        /// inside that method.
        /// </summary>
        IDbConnection cnBD;
        IDbCommand dcSel;
        const string sAplicacion = "HumanoEL";
        const string sModulo = "Detalle Reporte Novedades de Planta";
        DataTable dtDatos = null;

        public ReporteNovedadDetBD(Motor MotorBD) : base(MotorBD)
        {
            // Creating the connection here ties this field to the Motor given at construction, so
            // VaciarReporte uses that same engine.
            cnBD = MotorBD.CrearConnection();
        }

        /// <summary>
        /// Backing store for BDContexto. It stays null until the first read through the property.
        /// </summary>
        private BDContextoReporteNovedad _BDContexto { get; set; }
        /// <summary>
        /// Lazily created context that lives as long as this instance. Filtro, FiltroVista and
        /// ValidarCruceFechas all query through it, so they share its tracking state, unlike the
        /// methods that open a context inside a using block.
        /// </summary>
        private BDContextoReporteNovedad BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new BDContextoReporteNovedad(Motor);

                return _BDContexto;
            }
        }

        /// <summary>
        /// Retorna lista de registros filtrados
        /// </summary>
        /// <returns>Lista modelo ReporteNovedadDet_MPP</returns>
        public List<ReporteNovedadDet_MPP> Filtro(ReporteNovedadDetFiltro Modelo)
        {
            // Projects to an anonymous type first. LINQ to Entities in EF6 cannot build a mapped
            // entity type inside a query, so the method materialises the anonymous rows and maps
            // them to ReporteNovedadDet_MPP in memory.
            var Query = BDContexto.ReporteNovedadDet_MPP
                .Select(RN => new
                {
                    RN.CODREPORTENOVEDAD,
                    RN.REPORTENOVEDADDET,
                    RN.NUMVINCULACION,
                    RN.VINCULACIONDET,
                    RN.CODTIPONOVEDADRENO,
                    RN.CODSITUACIONLABORAL,
                    RN.CODAUSENCIASUBTIPO,
                    RN.CODCAUSARETIRO,
                    RN.CODNOVADICIONAL,
                    RN.FECHAINI,
                    RN.FECHAFIN,
                    RN.FECHARETIRO,
                    RN.DIAS,
                    RN.CODDEPENDENCIACAMBIO
                });

            // Each numeric filter applies only when its value is above zero, so a zero (or
            // negative) value means "no filter" for that column. Filters combine with AND.
            if (Modelo.CodReporteNovedad > 0)
                Query = Query.Where(m => m.CODREPORTENOVEDAD == Modelo.CodReporteNovedad);

            if (Modelo.ReporteNovedadDet > 0)
                Query = Query.Where(m => m.REPORTENOVEDADDET == Modelo.ReporteNovedadDet);

            if (Modelo.NumVinculacion > 0)
                Query = Query.Where(m => m.NUMVINCULACION == Modelo.NumVinculacion);

            if (Modelo.VinculacionDet > 0)
                Query = Query.Where(m => m.VINCULACIONDET == Modelo.VinculacionDet);

            // The novelty type code is a reference value, so this filter applies whenever it is
            // not null rather than when it is positive.
            if (Modelo.CodTipoNovedadReNo != null)
                Query = Query.Where(m => m.CODTIPONOVEDADRENO == Modelo.CodTipoNovedadReNo);

            if (Modelo.CodSituacionLaboral > 0)
                Query = Query.Where(m => m.CODSITUACIONLABORAL == Modelo.CodSituacionLaboral);

            if (Modelo.CodAusenciaSubTipo > 0)
                Query = Query.Where(m => m.CODAUSENCIASUBTIPO == Modelo.CodAusenciaSubTipo);

            if (Modelo.CodCausaRetiro > 0)
                Query = Query.Where(m => m.CODCAUSARETIRO == Modelo.CodCausaRetiro);

            if (Modelo.CodNovAdicional > 0)
                Query = Query.Where(m => m.CODNOVADICIONAL == Modelo.CodNovAdicional);

            // Convert.ToDateTime parses with the current culture and throws FormatException on
            // text it cannot read. Blank or whitespace text skips the filter.
            if (!string.IsNullOrWhiteSpace(Modelo.FechaIni))
            {
                var fechaIniFiltro = Convert.ToDateTime(Modelo.FechaIni);
                // Lower bound on the start date: only rows whose FECHAINI is on or after the given
                // date remain.
                Query = Query.Where(m => m.FECHAINI >= fechaIniFiltro);
            }

            if (!string.IsNullOrWhiteSpace(Modelo.FechaFin))
            {
                var fechaFinFiltro = Convert.ToDateTime(Modelo.FechaFin);
                // Upper bound on the end date. Combined with the start filter, a row must lie
                // fully inside the range: for 01–31, a row running 05–10 is kept and a row running
                // 25 to the next month's 03 is dropped.
                Query = Query.Where(m => m.FECHAFIN <= fechaFinFiltro);
            }

            // The first ToList runs the SQL with every filter chosen so far; the Select that
            // follows only copies columns into new, untracked ReporteNovedadDet_MPP objects.
            return Query
                .ToList().Select(x => new ReporteNovedadDet_MPP
                {
                    CODREPORTENOVEDAD = x.CODREPORTENOVEDAD,
                    REPORTENOVEDADDET = x.REPORTENOVEDADDET,
                    NUMVINCULACION = x.NUMVINCULACION,
                    VINCULACIONDET = x.VINCULACIONDET,
                    CODTIPONOVEDADRENO = x.CODTIPONOVEDADRENO,
                    CODSITUACIONLABORAL = x.CODSITUACIONLABORAL,
                    CODAUSENCIASUBTIPO = x.CODAUSENCIASUBTIPO,
                    CODCAUSARETIRO = x.CODCAUSARETIRO,
                    CODNOVADICIONAL = x.CODNOVADICIONAL,
                    FECHAINI = x.FECHAINI,
                    FECHAFIN = x.FECHAFIN,
                    FECHARETIRO = x.FECHARETIRO,
                    DIAS = x.DIAS,
                    CODDEPENDENCIACAMBIO = x.CODDEPENDENCIACAMBIO
                }).ToList();  
        }

        /// <summary>
        /// Retorna un modelo ReporteNovedadDetFiltro según criterios de búsqueda
        /// </summary>
        /// <returns>Modelo ReporteNovedadDetFiltro</returns>
        public ReporteNovedadDetFiltro Seleccionar(ReporteNovedadDetFiltro Modelo)
        {
            // Looks up one row by its full key and returns it as a filter model with dates turned
            // into text.
            using (BDContextoReporteNovedad ctx = new BDContextoReporteNovedad(Motor))
            {
                // Filters on both key parts. FirstOrDefault returns null when nothing matches, and
                // the mapping below reads consulta without a check, so the caller must pass an
                // existing key.
                var consulta = ctx.ReporteNovedadDet_MPP
                    .Where(cc => cc.CODREPORTENOVEDAD == Modelo.CodReporteNovedad && cc.REPORTENOVEDADDET == Modelo.ReporteNovedadDet)
                    .FirstOrDefault();

                // Records a read audit entry with the serialized row, tagged with the
                // "REPORTENOVEDAD_TPP" name and "S". The entry is written before the result is
                // built.
                Motor.Auditoria.Pista("PP", "REPORTENOVEDAD_TPP", "S", Motor.Auditoria.SerializarObjetoJson(consulta));

                return new ReporteNovedadDetFiltro
                {
                    CodReporteNovedad = consulta.CODREPORTENOVEDAD,
                    ReporteNovedadDet = consulta.REPORTENOVEDADDET,
                    NumVinculacion = consulta.NUMVINCULACION,
                    VinculacionDet = consulta.VINCULACIONDET,
                    CodTipoNovedadReNo = consulta.CODTIPONOVEDADRENO,
                    CodSituacionLaboral = consulta.CODSITUACIONLABORAL,
                    CodAusenciaSubTipo = consulta.CODAUSENCIASUBTIPO,
                    CodCausaRetiro = consulta.CODCAUSARETIRO,
                    CodNovAdicional = consulta.CODNOVADICIONAL,
                    FechaIni = consulta.FECHAINI == null ? null : Convert.ToDateTime(consulta.FECHAINI).ToShortDateString(),
                    FechaFin = consulta.FECHAFIN == null ? null : Convert.ToDateTime(consulta.FECHAFIN).ToShortDateString(),
                    FechaRetiro = consulta.FECHARETIRO == null ? null : Convert.ToDateTime(consulta.FECHARETIRO).ToShortDateString(),
                    Dias = consulta.DIAS,
                    CodDependenciaCambio = consulta.CODDEPENDENCIACAMBIO,
                };
            }
        }

        /// <summary>
        /// Inserta un Modelo ReporteNovedadDet_MPP
        /// </summary>
        public void Insertar(ReporteNovedadDet_MPP modelo)
        {
            using (BDContextoReporteNovedad ctx = new BDContextoReporteNovedad(Motor))
            {
                // The detail number is taken in a separate context before the transaction opens.
                // Whatever REPORTENOVEDADDET the caller set is overwritten. Example: with details
                // 1, 2 and 5 already present in the report, the new row gets 6.
                decimal secuencia = ObternerSecuenciaReporteNovedadDet(modelo.CODREPORTENOVEDAD);
                modelo.REPORTENOVEDADDET = secuencia;

                // The Add and SaveChanges run inside an explicit transaction that is committed
                // only after SaveChanges succeeds. If SaveChanges throws, disposing the
                // uncommitted transaction leaves nothing written.
                using (System.Data.Entity.DbContextTransaction transaccion = ctx.Database.BeginTransaction())
                {
                    ctx.ReporteNovedadDet_MPP.Add(modelo);
                    ctx.SaveChanges();
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Actualiza un Modelo ReporteNovedadDet_MPP
        /// </summary>
        /// <returns>un Modelo ReporteNovedadDet_MPP</returns>
        public ReporteNovedadDet_MPP Actualizar(ReporteNovedadDet_MPP Modelo)
        {
            using (BDContextoReporteNovedad ctx = new BDContextoReporteNovedad(Motor))
            {
                // Loads the tracked row by its key. The row must exist: a null result would fail
                // at the first assignment below.
                var consulta = ctx.ReporteNovedadDet_MPP.FirstOrDefault(x => x.CODREPORTENOVEDAD == Modelo.CODREPORTENOVEDAD && x.REPORTENOVEDADDET == Modelo.REPORTENOVEDADDET);

                // Audits an update ("U") with the new model first and the stored row second,
                // captured before any field changes, so the entry holds both the new values and
                // the old ones.
                Motor.Auditoria.Pista("PP", "REPORTENOVEDAD_TPP", "U", Motor.Auditoria.SerializarObjetoJson(Modelo), Motor.Auditoria.SerializarObjetoJson(consulta));

                // Every column is copied from the model, including the key columns, which are set
                // to the values they were looked up by. A null in the model overwrites the stored
                // value.
                consulta.CODREPORTENOVEDAD = Modelo.CODREPORTENOVEDAD;
                consulta.REPORTENOVEDADDET = Modelo.REPORTENOVEDADDET;
                consulta.NUMVINCULACION = Modelo.NUMVINCULACION;
                consulta.VINCULACIONDET = Modelo.VINCULACIONDET;
                consulta.CODTIPONOVEDADRENO = Modelo.CODTIPONOVEDADRENO;
                consulta.CODSITUACIONLABORAL = Modelo.CODSITUACIONLABORAL;
                consulta.CODAUSENCIASUBTIPO = Modelo.CODAUSENCIASUBTIPO;
                consulta.CODCAUSARETIRO = Modelo.CODCAUSARETIRO;
                consulta.CODNOVADICIONAL = Modelo.CODNOVADICIONAL;
                consulta.FECHAINI = Modelo.FECHAINI;
                consulta.FECHAFIN = Modelo.FECHAFIN;
                consulta.FECHARETIRO = Modelo.FECHARETIRO;
                consulta.DIAS = Modelo.DIAS;
                consulta.CODDEPENDENCIACAMBIO = Modelo.CODDEPENDENCIACAMBIO;

                // Saves without an explicit transaction; EF wraps this single SaveChanges on its
                // own.
                ctx.SaveChanges();
            }
            // Returns the caller's object, not the tracked entity.
            return Modelo;
        }

        /// <summary>
        /// Elimina un modelo según filtros de búsqueda
        /// </summary>
        /// <returns>True o False dependiendo el resultado</returns>
        public bool Eliminar(ReporteNovedadDet_MPP Modelo)
        {
            // Starts false but is only returned as true. Any failure in the lookup, remove or save
            // leaves the method through an exception instead of returning false.
            bool resultado = false;
            using (BDContextoReporteNovedad ctx = new BDContextoReporteNovedad(Motor))
            {
                using (System.Data.Entity.DbContextTransaction transaccion = ctx.Database.BeginTransaction())
                {
                    // Looks up the row by its full key inside the transaction. If no row matches,
                    // consulta is null and is passed to Remove as is.
                    var consulta = ctx.ReporteNovedadDet_MPP.Where(x => x.CODREPORTENOVEDAD == Modelo.CODREPORTENOVEDAD && x.REPORTENOVEDADDET == Modelo.REPORTENOVEDADDET).FirstOrDefault();
                    ctx.ReporteNovedadDet_MPP.Remove(consulta);
                    ctx.SaveChanges();
                    transaccion.Commit();
                    // Set only after Commit, so true means the delete was committed.
                    resultado = true;
                }
            }
            return resultado;
        }

        /// <summary>
        /// Obtiene un ID de secuencia para el modelo ReporteNovedadDet_MPP según código de cabecera ReporteNovedad
        /// </summary>
        /// <returns>el ID de secuencia obtenido</returns>
        public decimal ObternerSecuenciaReporteNovedadDet(decimal CodReporteNovedad)
        {
            // Computes the next detail number within one report: 1 when the report has no details,
            // otherwise the highest existing number plus one.
            decimal secuencia;
            using (BDContextoReporteNovedad ctx = new BDContextoReporteNovedad(Motor))
            {
                // Checks the count first so that Max is only asked for on a non-empty set. Max
                // over no rows of a non-nullable decimal would throw instead of returning zero.
                int conteo = ctx.ReporteNovedadDet_MPP.Where(x => x.CODREPORTENOVEDAD == CodReporteNovedad).Count();

                if (conteo > 0)
                {
                    // Uses the highest number, not the row count, so gaps left by deletes are not
                    // reused. With details 1 and 3, the count is 2 but the next number is 4.
                    decimal maximaSecuencia = ctx.ReporteNovedadDet_MPP.Where(x => x.CODREPORTENOVEDAD == CodReporteNovedad).Max(x => x.REPORTENOVEDADDET);

                    secuencia = maximaSecuencia + 1;
                }
                else
                {
                    secuencia = 1;
                }
            }
            return secuencia;
        }

        /// <summary>
        /// Cuenta los registros de la tabla ReporteNovedadDet_MPP
        /// </summary>
        /// <returns>Conteo decimal</returns>
        public decimal CountDetallesReporte(decimal CodReporteNovedad)
        {
            // Counts every detail row of the report. The int result of Count is widened to decimal
            // on return.
            decimal conteo;
            using (BDContextoReporteNovedad ctx = new BDContextoReporteNovedad(Motor))
            {
                conteo = ctx.ReporteNovedadDet_MPP.Where(x => x.CODREPORTENOVEDAD == CodReporteNovedad).Count();
            }
            return conteo;
        }

        /// <summary>
        /// Obtiene un modelo ReporteNovedadDet_VPP con filtro en búsqueda
        /// </summary>
        /// <returns>Lista Modelo ReporteNovedadDet_VPP</returns>
        public List<ReporteNovedadDet_VPP> FiltroVista(ReporteNovedadFiltro Modelo)
        {
            // Queries the detail view for a report together with names, dependencies, positions
            // and status, applying each filter that is given.
            using (BDContextoReporteNovedad ctx = new BDContextoReporteNovedad(Motor))
            {
                // Builds the query on the shared BDContexto, not on the ctx opened just above. It
                // projects into ReporteNovedadDet_VPPFiltro inside the query and copies into
                // ReporteNovedadDet_VPP after materialising.
                var Query = BDContexto.ReporteNovedadDet_VPP.Select(RND => new ReporteNovedadDet_VPPFiltro
                {
                    CODREPORTENOVEDAD = RND.CODREPORTENOVEDAD,
                    REPORTENOVEDADDET = RND.REPORTENOVEDADDET,
                    PERIODO = RND.PERIODO,
                    CODEMPLEADO = RND.CODEMPLEADO,
                    CODEMPLEADORESPONSABLE = RND.CODEMPLEADORESPONSABLE,
                    NUMVINCULACION = RND.NUMVINCULACION,
                    VINCULACIONDET = RND.VINCULACIONDET,
                    APELLIDO1 = RND.APELLIDO1,
                    APELLIDO2 = RND.APELLIDO2,
                    NOMBRE1 = RND.NOMBRE1,
                    NOMBRE2 = RND.NOMBRE2,
                    CODDEPENDENCIA = RND.CODDEPENDENCIA,
                    DEPENDENCIA = RND.DEPENDENCIA,
                    CODDEPENDENCIAGOBIERNA = RND.CODDEPENDENCIAGOBIERNA,
                    DEPENDENCIAGOBIERNA = RND.DEPENDENCIAGOBIERNA,
                    CODCARGOEMPRESA = RND.CODCARGOEMPRESA,
                    CARGOEMPRESA = RND.CARGOEMPRESA,
                    CODENCARGO = RND.CODENCARGO,
                    CARGOENCARGO = RND.CARGOENCARGO,
                    CODTIPONOVEDADRENO = RND.CODTIPONOVEDADRENO,
                    TIPONOVEDADRENO = RND.TIPONOVEDADRENO,
                    CODAUSENCIASUBTIPO = RND.CODAUSENCIASUBTIPO,
                    AUSENCIASUBTIPO = RND.AUSENCIASUBTIPO,
                    CODSITUACIONLABORAL = RND.CODSITUACIONLABORAL,
                    SITUACIONLABORAL = RND.SITUACIONLABORAL,
                    CODCAUSARETIRO = RND.CODCAUSARETIRO,
                    CAUSARETIRO = RND.CAUSARETIRO,
                    CODNOVADICIONAL = RND.CODNOVADICIONAL,
                    NOVADICIONAL = RND.NOVADICIONAL,
                    FECHAINI = RND.FECHAINI,
                    FECHAFIN = RND.FECHAFIN,
                    FECHARETIRO = RND.FECHARETIRO,
                    DIAS = RND.DIAS,
                    CODESTADOREPNOV = RND.CODESTADOREPNOV,
                    ESTADOREPNOV = RND.ESTADOREPNOV
                });

                // Limits rows to employees whose responsible employee matches, and leaves out the
                // responsible employee's own rows.
                if (Modelo.CodEmpleadoResponsable != null)
                    Query = Query.Where(m => m.CODEMPLEADORESPONSABLE == Modelo.CodEmpleadoResponsable && m.CODEMPLEADO != Modelo.CodEmpleadoResponsable);

                // Unlike Filtro, these filters use null rather than zero to mean "not given", so a
                // value of 0 does filter for rows equal to 0.
                if (Modelo.CodEmpleado != null)
                    Query = Query.Where(m => m.CODEMPLEADO == Modelo.CodEmpleado);

                if (Modelo.CodReporteNovedad != null)
                    Query = Query.Where(m => m.CODREPORTENOVEDAD == Modelo.CodReporteNovedad);


                // String filters are skipped when null, empty or whitespace.
                if (!string.IsNullOrWhiteSpace(Modelo.Periodo))
                    Query = Query.Where(m => m.PERIODO == Modelo.Periodo);

                if (!string.IsNullOrWhiteSpace(Modelo.CodTipoNovedadReNo))
                    Query = Query.Where(m => m.CODTIPONOVEDADRENO == Modelo.CodTipoNovedadReNo);

                if (Modelo.CodSituacionLaboral != null)
                    Query = Query.Where(m => m.CODSITUACIONLABORAL == Modelo.CodSituacionLaboral);

                if (Modelo.CodAusenciaSubTipo != null)
                    Query = Query.Where(m => m.CODAUSENCIASUBTIPO == Modelo.CodAusenciaSubTipo);

                if (Modelo.CodCausaRetiro != null)
                    Query = Query.Where(m => m.CODCAUSARETIRO == Modelo.CodCausaRetiro);

                if (Modelo.CodNovAdicional != null)
                    Query = Query.Where(m => m.CODNOVADICIONAL == Modelo.CodNovAdicional);

                if (!string.IsNullOrWhiteSpace(Modelo.CodEstadoRepNov))
                    Query = Query.Where(m => m.CODESTADOREPNOV == Modelo.CodEstadoRepNov);


                // The three dependency filters are prefix matches on CODDEPENDENCIA, which LINQ to
                // Entities turns into a LIKE prefix. They stack with AND, so when all three are
                // given and nested (for example "A", "AB", "ABC"), only rows starting with the
                // longest prefix remain.
                if (!string.IsNullOrWhiteSpace(Modelo.CodDependenciaMunicipio))
                    Query = Query.Where(m => m.CODDEPENDENCIA.StartsWith(Modelo.CodDependenciaMunicipio));

                if (!string.IsNullOrWhiteSpace(Modelo.CodDependenciaInstitucion))
                    Query = Query.Where(m => m.CODDEPENDENCIA.StartsWith(Modelo.CodDependenciaInstitucion));

                if (!string.IsNullOrWhiteSpace(Modelo.CodDependenciaSede))
                    Query = Query.Where(m => m.CODDEPENDENCIA.StartsWith(Modelo.CodDependenciaSede));

                // ToList runs the filtered query once; the Select that follows copies each row
                // into the view model in memory.
                return Query.ToList()
                    .Select(x => new ReporteNovedadDet_VPP
                    {
                        CODREPORTENOVEDAD = x.CODREPORTENOVEDAD,
                        REPORTENOVEDADDET = x.REPORTENOVEDADDET,
                        PERIODO = x.PERIODO,
                        CODEMPLEADO = x.CODEMPLEADO,
                        CODEMPLEADORESPONSABLE = x.CODEMPLEADORESPONSABLE,
                        NUMVINCULACION = x.NUMVINCULACION,
                        VINCULACIONDET = x.VINCULACIONDET,
                        APELLIDO1 = x.APELLIDO1,
                        APELLIDO2 = x.APELLIDO2,
                        NOMBRE1 = x.NOMBRE1,
                        NOMBRE2 = x.NOMBRE2,
                        CODDEPENDENCIA = x.CODDEPENDENCIA,
                        DEPENDENCIA = x.DEPENDENCIA,
                        CODDEPENDENCIAGOBIERNA = x.CODDEPENDENCIAGOBIERNA,
                        DEPENDENCIAGOBIERNA = x.DEPENDENCIAGOBIERNA,
                        CODCARGOEMPRESA = x.CODCARGOEMPRESA,
                        CARGOEMPRESA = x.CARGOEMPRESA,
                        CODENCARGO = x.CODENCARGO,
                        CARGOENCARGO = x.CARGOENCARGO,
                        CODTIPONOVEDADRENO = x.CODTIPONOVEDADRENO,
                        TIPONOVEDADRENO = x.TIPONOVEDADRENO,
                        CODAUSENCIASUBTIPO = x.CODAUSENCIASUBTIPO,
                        AUSENCIASUBTIPO = x.AUSENCIASUBTIPO,
                        CODSITUACIONLABORAL = x.CODSITUACIONLABORAL,
                        SITUACIONLABORAL = x.SITUACIONLABORAL,
                        CODCAUSARETIRO = x.CODCAUSARETIRO,
                        CAUSARETIRO = x.CAUSARETIRO,
                        CODNOVADICIONAL = x.CODNOVADICIONAL,
                        NOVADICIONAL = x.NOVADICIONAL,
                        FECHAINI = x.FECHAINI,
                        FECHAFIN = x.FECHAFIN,
                        FECHARETIRO = x.FECHARETIRO,
                        DIAS = x.DIAS,
                        CODESTADOREPNOV = x.CODESTADOREPNOV,
                        ESTADOREPNOV = x.ESTADOREPNOV,
                    }).ToList();
            }
        }

        /// <summary>
        /// Cuenta el total de empleados a cargo del responsable
        /// </summary>
        /// <returns>Conteo decimal</returns>
        public decimal CountEmpleadosTotal(ReporteNovedadDetFiltro Modelo)
        {
            // Counts the distinct (NUMVINCULACION, VINCULACIONDET) pairs that the responsible
            // employee oversees. It picks one of two sources depending on EsSupervisor and returns
            // 0 only when no pair matches.
            decimal conteo = 0;

            // Supervisors are counted through the view's parent-employee column. Everyone else is
            // counted by dependency prefix in a different context. These are the same two rules
            // InsertarLaboroNormalmente uses to find pending people.
            if (Modelo.EsSupervisor)
            {
                using (BDContextoReporteNovedad CTX = new BDContextoReporteNovedad(Motor))
                {
                    var consulta = CTX.EmpleadoVinDetReNo_VPP.Where(x => x.CODEMPLEADOPADRE == Modelo.CodEmpleadoResponsable && x.CODEMPLEADO != Modelo.CodEmpleadoResponsable);
                    // Grouping by the pair and counting the groups counts each pair once, even
                    // when the view holds several rows for it.
                    conteo = consulta.GroupBy(x => new { x.NUMVINCULACION, x.VINCULACIONDET }).Count();
                }
            }
            else
            {
                using (BDContextoProgramacionHoras CTX = new BDContextoProgramacionHoras(Motor))
                {
                    // StartsWith on CodDependenciaResponsable matches the responsible's dependency
                    // and every code under it. The responsible's own employee rows are left out.
                    var consulta = CTX.EmpleadoVinculacionDet_MPP.Where(x => x.CODDEPENDENCIA.StartsWith(Modelo.CodDependenciaResponsable) && x.CODEMPLEADO != Modelo.CodEmpleadoResponsable);
                    conteo = consulta.GroupBy(x => new { x.NUMVINCULACION, x.VINCULACIONDET }).Count();
                }
            }
            return conteo;
        }

        /// <summary>
        /// Cuenta los empleados registrados en el modelo ReporteNovedadDet_MPP según filtro
        /// </summary>
        /// <returns>Conteo decimal</returns>
        public decimal CountEmpleadosRegistrados(ReporteNovedadDetFiltro Modelo)
        {
            // Counts distinct (NUMVINCULACION, VINCULACIONDET) pairs already present in the
            // report, using the same pair key as CountEmpleadosTotal.
            using (BDContextoReporteNovedad CTX = new BDContextoReporteNovedad(Motor))
            {
                var consulta = CTX.ReporteNovedadDet_MPP.Where(x => x.CODREPORTENOVEDAD == Modelo.CodReporteNovedad);
                decimal conteo = consulta.GroupBy(x => new { x.NUMVINCULACION, x.VINCULACIONDET }).Count();
                return conteo;
            }
        }

        /// <summary>
        /// Inserta todos los registros que no están ingresados en ReporteNovedadDet_MPP
        /// </summary>
        public void InsertarLaboroNormalmente(ReporteNovedadDetFiltro Modelo)
        {
            // Finds every person in scope who has no detail row in this report yet. It then
            // inserts one row per such person with the report period's dates, DIAS of 30 and type
            // code "S", all in one transaction.
            DataSet dsTablas = new DataSet();
            IDbDataAdapter da;

            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                if (Modelo.EsSupervisor)
                {
                    // The Motor.CrearParam calls run on dcSel while the format arguments are
                    // evaluated, and the text each call returns fills the {0}, {1} and {2} slots.
                    // Both branches use the same order: report, then scope value, then responsible
                    // employee.
                    dcSel.CommandText = String.Format(@"
                            SELECT EVD.NUMVINCULACION, EVD.VINCULACIONDET
                            FROM EMPLEADOVINDETRENO_VPP EVD
                            LEFT JOIN (SELECT NUMVINCULACION, VINCULACIONDET,REPORTENOVEDADDET FROM REPORTENOVEDADDET_TPP WHERE CODREPORTENOVEDAD = {0}) RND ON(EVD.NUMVINCULACION = RND.NUMVINCULACION AND EVD.VINCULACIONDET = RND.VINCULACIONDET) 
                            WHERE EVD.CODEMPLEADOPADRE = {1} AND RND.REPORTENOVEDADDET IS NULL AND EVD.CODEMPLEADO != {2}
                            GROUP BY EVD.NUMVINCULACION, EVD.VINCULACIONDET",
                            Motor.CrearParam(dcSel, "CodReporteNovedad", Modelo.CodReporteNovedad),
                            Motor.CrearParam(dcSel, "CodEmpleadoPadre", Modelo.CodEmpleadoResponsable),
                            Motor.CrearParam(dcSel, "CodEmpleadoResponsable", Modelo.CodEmpleadoResponsable));
                }
                else
                {
                    dcSel.CommandText = String.Format(@"
                            SELECT EVD.NUMVINCULACION, EVD.VINCULACIONDET
                            FROM EMPLEADOVINCULACIONDET_VPP EVD
                            LEFT JOIN (SELECT NUMVINCULACION, VINCULACIONDET,REPORTENOVEDADDET FROM REPORTENOVEDADDET_TPP WHERE CODREPORTENOVEDAD = {0}) RND ON(EVD.NUMVINCULACION = RND.NUMVINCULACION AND EVD.VINCULACIONDET = RND.VINCULACIONDET) 
                            WHERE EVD.CODDEPENDENCIA LIKE {1} || '%' AND RND.REPORTENOVEDADDET IS NULL AND EVD.CODEMPLEADO != {2}
                            GROUP BY EVD.NUMVINCULACION, EVD.VINCULACIONDET",
                            Motor.CrearParam(dcSel, "CodReporteNovedad", Modelo.CodReporteNovedad),
                            Motor.CrearParam(dcSel, "CodDependenciaResponsable", Modelo.CodDependenciaResponsable),
                            Motor.CrearParam(dcSel, "CodEmpleadoResponsable", Modelo.CodEmpleadoResponsable));
                }

                // The connection is opened explicitly before the adapter fills the DataSet under
                // the table name "ConsultaDatos", which is read back below by that same name.
                cnBD.Open();
                da = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(dsTablas, da, "ConsultaDatos");
                dcSel.Dispose();
                cnBD.Close();
            }

            DataTable dtVinculacionDet = dsTablas.Tables["ConsultaDatos"];
            DataTable dtFechasReporte;

            using (ReporteNovedadBD RNBD = new ReporteNovedadBD(Motor))
            {
                // Loads the report schedule; only the first row's FECHAINI and FECHAFIN are used,
                // for every inserted row.
                dtFechasReporte = RNBD.ObtenerCronogramaReporteNovedad();
            }

            // With no pending pairs, the method throws ApplicationException with a user-facing
            // message rather than returning silently. The schedule has already been loaded by this
            // point.
            if (dtVinculacionDet.Rows.Count == 0)
                throw new ApplicationException("No hay personas pendientes por ingresar al reporte");

            // Gets the starting detail number once and increments it per row. Example: with
            // existing details up to 4 and three pending pairs, the new rows are 5, 6 and 7.
            decimal secuencia = ObternerSecuenciaReporteNovedadDet(Modelo.CodReporteNovedad.Value);
            using (BDContextoReporteNovedad CTX = new BDContextoReporteNovedad(Motor))
            {
                // All inserts are saved by one SaveChanges inside one transaction, so either every
                // pending person is added or none is.
                using (System.Data.Entity.DbContextTransaction transaccion = CTX.Database.BeginTransaction())
                {

                    foreach (DataRow item in dtVinculacionDet.Rows)
                    {
                        // Every inserted row gets the same defaults: the first schedule row's
                        // dates, DIAS of 30 and CODTIPONOVEDADRENO "S". Other columns stay at
                        // their model defaults.
                        CTX.ReporteNovedadDet_MPP.Add(new ReporteNovedadDet_MPP
                        {
                            CODREPORTENOVEDAD = Modelo.CodReporteNovedad.Value,
                            REPORTENOVEDADDET = secuencia,
                            NUMVINCULACION = Convert.ToDecimal(item["NUMVINCULACION"]),
                            VINCULACIONDET = Convert.ToDecimal(item["VINCULACIONDET"]),
                            FECHAINI = Convert.ToDateTime(dtFechasReporte.Rows[0]["FECHAINI"]),
                            FECHAFIN = Convert.ToDateTime(dtFechasReporte.Rows[0]["FECHAFIN"]),
                            DIAS = 30,
                            CODTIPONOVEDADRENO = "S"
                        });
                        secuencia++;

                    }

                    CTX.SaveChanges();
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Valida si un empleado cruza fechas con otra novedad
        /// </summary>
        /// <returns>True o False según el resultado</returns>
        public bool ValidarCruceFechas(ReporteNovedadDetFiltro Modelo)
        {
            // Both dates are parsed with Convert.ToDateTime. A null string becomes
            // DateTime.MinValue, and unreadable text throws.
            var fechaHoraInicial = Convert.ToDateTime(Modelo.FechaIni);
            var fechaHoraFinal = Convert.ToDateTime(Modelo.FechaFin);
            // Counts rows with the same NUMVINCULACION, in any report and with any detail number,
            // whose range overlaps the given one. VINCULACIONDET is not part of the match.
            var validar = BDContexto.ReporteNovedadDet_MPP
                .Where(x =>
                    (x.NUMVINCULACION == Modelo.NumVinculacion) && 
                    ((fechaHoraInicial >= x.FECHAINI && fechaHoraInicial <= x.FECHAFIN) ||
                    (fechaHoraFinal >= x.FECHAINI && fechaHoraFinal <= x.FECHAFIN) ||
                    (fechaHoraInicial <= x.FECHAINI && fechaHoraFinal >= x.FECHAFIN))
                ).Count();

            // True means at least one overlapping row exists.
            return validar > 0;
        }

        /// <summary>
        /// Elimina los datos de la consulta filtrada
        /// </summary>
        public void VaciarReporte(ReporteNovedadDetFiltro Modelo)
        {
            // Removes every detail row of the report in one statement, using the connection
            // created in the constructor.
            using (IDbCommand CmdConsulta = Motor.CrearCommand(cnBD))
            {
                // The text returned by CrearParam is joined into the statement while CrearParam is
                // called on CmdConsulta, the same command that Motor.EjecutarNoQuery then runs.
                CmdConsulta.CommandText = "DELETE FROM REPORTENOVEDADDET_TPP WHERE CODREPORTENOVEDAD = " + Motor.CrearParam(CmdConsulta, "CodReporteNovedad", Modelo.CodReporteNovedad);
                Motor.EjecutarNoQuery(CmdConsulta);
            }
        }
    }
}
