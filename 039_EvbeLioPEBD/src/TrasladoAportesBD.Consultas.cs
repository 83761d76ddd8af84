/*
 * Read-only lookups for the pension-transfer data layer: most methods capture their arguments in
 * an anonymous object, filter one entity set of the shared `_contexto` with LINQ, and return
 * either a list or the first match, which is null when nothing matches. Labor history is read
 * through the separate `_historiaLabConsolidadaContexto`. The workload-based user pick instead
 * builds raw SQL with `Motor` helpers that add each value to one shared parameter list. No method
 * here writes data or needs another to be called first.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using FendaNo.Modelo.PE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;


namespace EvbeLio.PE.BD
{
    public partial class TrasladoAportesBD : EVROLIN.HG.BD.BaseBD
    {

        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion,
                                                                                       DateTime? fechaDesde = null)
        {
            var param = new
            {
                codPrestacion = codPrestacion,
                fechaDesde = fechaDesde
            };

            // The inner join drops pension periods whose CODFONDOPRIVADO has no FondoPrivado row.
            // A null fechaDesde returns every period of the prestación; otherwise only periods
            // ending strictly after it are kept, e.g. fechaDesde 2020-01-31 keeps a period ending
            // 2020-02-29 but drops one ending 2020-01-31.
            var query = _contexto.PensionFondoPrivado_MPE
                    .Join(_contexto.FondoPrivado_MPE,
                        pf => pf.CODFONDOPRIVADO,
                        f => f.CODFONDOPRIVADO,
                        (pf, f) => new
                        {
                            pf,
                            f,
                        })
                        .Where(h => (h.pf.CODPRESTACION == param.codPrestacion)
                                    && (param.fechaDesde == null || h.pf.FECHAFIN > param.fechaDesde))
            .Select(h => new HistoriaFondoPrivado_M
            {
                CodPensionFondoPrivado = h.pf.CODPENSIONFONDOPRIVADO,
                CodPrestacion = h.pf.CODPRESTACION,
                CodFondoPrivado = h.pf.CODFONDOPRIVADO,
                FechaIni = h.pf.FECHAINI,
                FechaFin = h.pf.FECHAFIN,
                Dias = h.pf.DIAS,
                FondoPrivado = h.f.FONDOPRIVADO,
                // Semanas: HistoriaFondoPrivado_M la deriva de Dias
                Salario = h.pf.SALARIO,
                DiasDivididos = h.pf.DIASDIVIDIDOS,
            });

            // No ordering is applied, so periods come back in whatever order the database yields.
            return query.ToList();
        }


        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
        {
            var param = new
            {
                codEmpleado = codEmpleado
            };

            // Returns every consolidated history row of the employee, or an empty list when there
            // are none.
            var query = _historiaLabConsolidadaContexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == param.codEmpleado);

            return query.ToList();

        }

        public Entidad_MH ObtenerInformacionEntidad(decimal codEntidad)
        {
            var param = new
            {
                codEntidad = codEntidad
            };

            var query = _contexto.Entidad_MH.Where(x => x.CODENTIDAD == param.codEntidad);

            // Without ordering, if several rows share CODENTIDAD any one of them may be returned.
            return query.FirstOrDefault();
        }

        public EvbeLio.PP.Modelo.VinculacionDet_MPP ObtenerVinculacionDet(decimal numVinculacion, decimal vinculacionDet)
        {
            var param = new
            {
                numVinculacion = numVinculacion,
                vinculacionDet = vinculacionDet
            };

            var query = _contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == param.numVinculacion
                                                        && x.VINCULACIONDET == param.vinculacionDet);
            return query.FirstOrDefault();
        }

        public EvbeLio.CL.Modelo.VariableEsquema_MCL ObtenerVinculacionDet(string variable, DateTime fechaCorte, decimal codEsquema)
        {
            var param = new
            {
                variable = variable,
                codEsquema = codEsquema,
                fechaCorte = fechaCorte
            };

            // A null CODESQUEMA makes a row apply to every esquema and a null FECHAFIN makes it
            // open-ended. FECHAINI is only used for ordering, not compared with fechaCorte, so the
            // earliest-starting row still valid at fechaCorte wins; e.g. with FECHAFIN 2019-12-31
            // and null rows and fechaCorte 2020-06-30, only the open row qualifies.
            var query = _contexto.VariableEsquema_MCL.Where(x => x.CODVARIABLE == param.variable
                                                        && (x.CODESQUEMA == null || x.CODESQUEMA == param.codEsquema)
                                                        && (x.FECHAFIN == null || x.FECHAFIN >= param.fechaCorte)
                                                        ).OrderBy(x => x.FECHAINI);
            return query.FirstOrDefault();
        }

        public FendaNo.Modelo.PE.TablaAjusteDet_MCL ObtenerIPC(DateTime fechaCorte)
        {
            var param = new
            {
                fechaCorte = fechaCorte
            };

            // Only the year of fechaCorte is matched against PERIODO, so 2021-03-15 and 2021-12-31
            // yield the same row.
            var query = _contexto.TablaAjusteDet_MCL.Where(x => x.PERIODO == param.fechaCorte.Year);

            return query.FirstOrDefault();
        }


        //OBTENEMOS EL USUARIO A ASIGNAR SEGUN CARGA DE TRABAJO
        public string ObtenerUsuarioAsignarGALBEDEX(string rol, List<decimal> estadosValidos, decimal codPensionAsignacion)
        {
            // Each CrearParamEF call appends its value here, so the SQL placeholders and this list
            // stay in the same order for SqlQuery.
            var parameters = new List<object>();

            // The inner query lists distinct active users holding the role, compared upper-cased
            // on both sides. The left joins count, per user, this assignment's details whose
            // prestación is in one of estadosValidos; users with none count 0. Ascending order
            // puts the least-loaded user first, e.g. counts A=3, B=0 pick B; ties have no defined
            // order.
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACIONTRASLADO IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TFM RU
                        INNER JOIN USUARIO_TFM U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("RU.ROL") + " = " + Motor.CrearParamEF(parameters, rol.ToUpperInvariant()) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN TRASLADOASIGNACIONDET_TPE PD
                        ON PD.USUARIO = RU.USUARIO AND PD.CODTRASLADOASIGNACION = " + Motor.CrearParamEF(parameters, codPensionAsignacion) + @"
                    LEFT JOIN PRESTACIONTRASLADO_TPE PP
                        ON PD.CODPRESTACION = PP.CODPRESTACION 
                    AND PP.CODESTADOPRESTACIONTRASLADO IN (" + string.Join(",", estadosValidos.Select(e => Motor.CrearParamEF(parameters, e))) + @")
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            // Returns null when no active user holds the role.
            return _contexto.Database.SqlQuery<string>(sql, parameters.ToArray()).FirstOrDefault();
        }

        public TipoDocumento_MPP SeleccionarTipoDocumento(decimal codTipoDocumento)
        {
            var param = new
            {
                codTipoDocumento = codTipoDocumento
            };

            // Returns null when the document type code does not exist.
            var query = _contexto.TipoDocumento_MPP.Where(x => x.CODTIPODOCUMENTO == param.codTipoDocumento);

            return query.FirstOrDefault();
        }

    }
}
