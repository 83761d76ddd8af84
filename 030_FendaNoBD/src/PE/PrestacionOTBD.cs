/*
 * Reads and updates benefit-process records marked OT in the PE database. Reads go through Entity
 * Framework Core on the contexts taken from the shared Motor. A filtered, optionally paged listing
 * is assembled as raw SQL text and run through LoadStoredProc with named bind parameters. State
 * changes are chained raw SQL commands: MoverProcesoOT closes the current step, inserts a new
 * state row and records an observation, in that order. Liquidation data comes from a stored
 * procedure run either on the shared context or on a context opened from a given connection
 * string.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Main context: every query and write in this class goes through it, except the
        /// fund-affiliation lookup and the connection-string overloads.
        /// </summary>
        private readonly PEContexto _contexto;
        /// <summary>
        /// Used only by FechaAfiliacionFondo to read the private-fund affiliation view.
        /// </summary>
        private readonly PensionadoContexto _pensionadoContexto;
        private readonly FMContexto _FMContexto;

        /// <summary>
        /// Every context comes from the same Motor that is passed to the base class, so this
        /// repository shares that Motor's connections and change tracking with the other
        /// repositories built on it.
        /// </summary>
        public PrestacionOTBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _pensionadoContexto = motor.PensionadoContexto;
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// Returns every step row of one prestacion, with the highest CODPROCESOPRESTACION first.
        /// If the prestacion has no steps, the list is empty rather than null.
        /// </summary>
        public async Task<List<ProcesoPrestacionOT_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionOT_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .OrderByDescending(x => x.CODPROCESOPRESTACION)
                .ToListAsync();
        }

        /// <summary>
        /// Looks up one step by its own key and returns null when no row matches.
        /// </summary>
        public async Task<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacionOT(decimal codProcesoPrestacion)
        {
            return await _contexto.ProcesoPrestacionOT_MPE
                .FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION.Equals(codProcesoPrestacion));
        }

        /// <summary>
        /// Matches on all three keys at once; codEntidad is compared with CODFPPENSIONADO. The
        /// projection casts the date to DateTime? so the result can be null. With no matching row
        /// FirstOrDefaultAsync yields a null object, and the null-conditional access below turns
        /// that into a null date.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            var infoFondo = await _pensionadoContexto.InfoAfiliacionEmpFondoPrivado_VPE
                .Where(x => x.CODFPPENSIONADO.Equals(codEntidad) && x.CODEMPLEADO.Equals(codEmpleado) && x.NUMVINCULACION.Equals(numVinculacion))
                .Select(x => new {
                    FECHAAFILIACION = (DateTime?)x.FECHAAFILIACION,
                })
                .FirstOrDefaultAsync();
            return infoFondo?.FECHAAFILIACION;
        }

        /// <summary>
        /// Loads the private-fund history rows of one prestacion. With fechaDesde null, the whole
        /// history comes back. Otherwise only rows created on or after that instant are returned;
        /// the bound is inclusive.
        /// </summary>
        public async Task<System.Collections.Generic.List<HistoriaOTFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            var temp = _contexto.PresOtHistoriaFP_M
                .Where(_ => _.CODPRESTACION.Equals(codPrestacion))
                .AsQueryable();
            // The date predicate is added to the same IQueryable, so nothing runs against the
            // database until ToListAsync. Both conditions then go out as a single query.
            if (fechaDesde != null)
            {
                temp = temp.Where(x => x.FECHACREACION >= fechaDesde);
            }
            return await temp.ToListAsync();
        }

        /// <summary>
        /// Each of the following single-row lookups by CODPRESTACION returns the first match, or
        /// null when the prestacion has no row in that view or table.
        /// </summary>
        public async Task<PrestacionOT_VPE> SeleccionarPrestacionOT(decimal codPrestacion)
        {
            return await _contexto.PrestacionOT_VPE
                 .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTPen_MPE> SeleccionarPrestacionOTPen(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTPen_MPE
                 .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTAux_MPE> SeleccionarPrestacionOTAux(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTAux_MPE
                 .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTCes_MPE> SeleccionarPrestacionOTCes(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTCes_MPE
                 .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        /// <summary>
        /// Builds one SQL statement from optional fragments. A fragment is an empty string when its
        /// filter field is null, -1 or zero. The fragments placed right after a bare WHERE end in
        /// "and", so the last fixed predicate closes them. The fragments placed after "WHERE 1 = 1"
        /// start with "AND". Each named placeholder such as :anio gets a bind parameter in the
        /// command lambda below, under the same null test as its fragment.
        /// </summary>
        public async Task<IList<FiltroPensionOTReverso>> CargarFiltroOT(FiltroOTViewModel filtro, bool esCoordinador, List<decimal> estadosValidos)
        {
            // Turns the allowed step codes into a comma list for an IN clause. For example, [10,
            // 20] becomes "10,20". Only the non-coordinator footer uses it.
            var xxestadosValidos = String.Join(",", estadosValidos.Select(p => p.ToString()).ToArray());
            IList<FiltroPensionOTReverso> lista = null;
            // For example, EntidadesId [3, 7] gives "p.codMaestroEntidad in (3,7) and". It opens
            // the WHERE of the employee CTE, and the trailing "and" joins it to the next
            // predicate.
            var Entidad = filtro.EntidadesId != null ? $"p.codMaestroEntidad in ({System.String.Join(",", filtro.EntidadesId.ToArray())}) and" : "";

            // The process id and the state list are written into the SQL text as literals, not
            // bound. A null filter field leaves each fragment empty.
            var proceso = filtro.ProcesoId != null ? $" MP.CODMAESTROPROCESO = {filtro.ProcesoId} and" : "";
            var estadoProceso = filtro.CargarEstadosId != null ? $" MPE.CODMAESTROPRESTACIONESTADO in ({String.Join(",", filtro.CargarEstadosId.ToArray())}) and" : "";
            var footer = "";
            if (esCoordinador)
            {
                // Whatever the value of Footer, coordinators get the state exclusion on codes 2035
                // and 2036 and the suspension-reason exclusion. The explicit "is null" branch
                // keeps rows without a suspension reason, because NOT IN yields unknown for a null
                // column and would drop them.
                footer = filtro.Footer ? " and MPE.CODMAESTROPRESTACIONESTADO not in (2035,2036) and (D.MOTIVOSUSPENSION not in (2033,2034) OR (D.MOTIVOSUSPENSION is null)) " : " and MPE.CODMAESTROPRESTACIONESTADO not in (2035,2036) and (D.MOTIVOSUSPENSION not in (2033,2034) or (D.MOTIVOSUSPENSION is null)) ";
            }
            else
            {
                // Non-coordinators get the same exclusions plus a restriction of PP.CODDETALLEPASO
                // to the codes passed in estadosValidos.
                footer = filtro.Footer ? $" and PP.CODDETALLEPASO in ({xxestadosValidos}) and MPE.CODMAESTROPRESTACIONESTADO not in (2035,2036) and (D.MOTIVOSUSPENSION not in (2033,2034) OR (D.MOTIVOSUSPENSION is null)) " : $" and PP.CODDETALLEPASO in ({xxestadosValidos}) and MPE.CODMAESTROPRESTACIONESTADO not in (2035,2036) and (D.MOTIVOSUSPENSION not in (2033,2034) OR (D.MOTIVOSUSPENSION is null)) ";
            }
            var estadoPrestacion = filtro.CargarEstadosId != null ? $" MPE.CODMAESTROPRESTACIONESTADO IN ({System.String.Join(",", filtro.CargarEstadosId.ToArray())}) and " : "";
            // The two bounds select an inclusive row_num window in the paged query. For example,
            // 11 and 20 return rows 11 through 20 of the ROW_NUMBER ordering. When both are zero
            // or less, the unpaged query is used.
            var primeraPaginacion = filtro.PrimerRegistro;
            var ultimaPaginacion = filtro.UltimoRegistro;

            // With CodEmpleado set, both the employee code and the linkage number are matched
            // through :num and :numVinculacion. NumIdentificacion adds :numId on its own. Either,
            // both or neither may appear.
            var numeroIdentificacion = (filtro.CodEmpleado != null ? "p.CODEMPLEADO = :num and p.NUMVINCULACION=:numVinculacion and" : "") + (filtro.NumIdentificacion != null ? " p.NUMIDENTIFICACION = :numId and" : "");

            // When EstadoAut is set, the step-detail filter takes its codes from CargarEstadosId,
            // not from EstadoAut itself.
            var estadoAut = filtro.EstadoAut != null ? $"PP.CODDETALLEPASO in ({String.Join(",", filtro.CargarEstadosId.ToArray())}) and" : "";
            // The stage filter applies only when EstadoAut is null. Because estadoAut applies only
            // when it is set, at most one of these two fragments is ever present.
            var etapa = filtro.Etapas != null && filtro.EstadoAut == null ? $"PP.CODMAESTROETAPA in ({String.Join(",", filtro.Etapas.ToArray())}) and" : "";
            // The reviewed flag is filtered only when the estadoAut fragment is present. For a
            // footer request with ProcesoRevisado equal to 0, it also requires PP.is_activo = 0.
            var procesoRevisado = estadoAut != "" && filtro.ProcesoRevisado != null ? $"PP.PROCESOREVISADO = :procesoRevisado {(filtro.Footer && filtro.ProcesoRevisado == 0 ? "and PP.is_activo = 0" : "")} and" : "";

            // These fragments follow "WHERE 1 = 1" in PRESTA_PROCESOS, so they begin with AND. The
            // stage list is a literal, while year, number and the two creation dates are bound.
            // Both date bounds are inclusive.
            var etapaPrestacion = filtro.Etapas != null ? $"AND PRESTA_PROCESOS.CODMAESTROETAPA IN ({String.Join(",", filtro.Etapas.ToArray())})" : "";
            var anioPrestacion = filtro.PresAnio != null ? "AND PRESTA_PROCESOS.PRESTACIONANIO = :anio" : "";
            var numeroPrestacion = filtro.PresNumero != null ? "AND PRESTA_PROCESOS.NUMPRESTACIONPROCESO = :numero" : "";
            var fechaDesde = filtro.FechaDesde != null ? $"AND PRESTA_PROCESOS.FECHACREACION >= :fecDesCre" : "";
            var fechaHasta  = filtro.FechaHasta != null ? $"AND PRESTA_PROCESOS.FECHACREACION <= :fecHasta" : "";

            // Both officer fragments use the same :login placeholder, and so does the vbp
            // predicate in the outer WHERE of either query.
            var funcionario = filtro.LoginFuncionario != null ? " AND AF.LOGIN = :login" : "";
            var funcionarioRecibido = filtro.LoginFuncionarioRecibido != null ? " AND FR.LOGIN = :login" : "";
            // This text is placed between "FROM VP_PERSONAS p" and its WHERE in the employee CTE,
            // with the type id written in as a literal.
            var tipoDeca = filtro.TipoDecaId != null ? $"and td.codMaestrotipodeca = {filtro.TipoDecaId} " : "";
            var tipoId = filtro.TipoIdPrestamo != null ? $"p.codTipoIdentificacion = :tipoId and " : "";
            // A FondoPrivado of -1 means no fund filter. Any other value is bound as
            // :fondoPrivado.
            var fondoPrivado = filtro.FondoPrivado != -1 ? $"and PRESTA_PROCESOS.ESFONDOPRIVADO = :fondoPrivado " : "";
            // This is a complete WHERE clause because the OT_PRESTACION_TIPO CTE has none of its
            // own. It is emitted only for a type id greater than zero.
            var tipoPrestacion = filtro.TipoPrestacionId > 0 ? $" WHERE PRESTA_PROCESOS.codmaestrotipoprestacion = :tipoPrestacion" : "";

            // Extra join conditions supplied by the caller are chained with AND and then prefixed
            // once. For example, ["a.x = b.x", "b.y = c.y"] becomes "AND a.x = b.x AND b.y = c.y".
            // An empty list gives an empty string.
            var unionTablas = String.Join(" AND ", filtro.UnionTablas);
            var fromTablas = String.Join(",", filtro.Tablas.ToArray());
            unionTablas = unionTablas.Length > 0 ? $"AND {unionTablas}" : "";

            var sqlQuery = "";



            // A positive value in either bound selects the paged query, which numbers the rows
            // with ROW_NUMBER.
            if (primeraPaginacion > 0 || ultimaPaginacion > 0)
            {
                // OrderBy is written straight into the ROW_NUMBER ORDER BY, followed by ASC. It is
                // accepted only if it consists of word characters, dots, commas and whitespace. So
                // "FECHACREACION, CODPRESTACION" passes, while a value containing a quote,
                // parenthesis or semicolon throws ArgumentException. A null OrderBy skips the
                // check.
                if (filtro.OrderBy != null && !Regex.IsMatch(filtro.OrderBy, @"^[\w\.,\s]+$"))
                    throw new ArgumentException(nameof(filtro.OrderBy));
                // CTE chain: empleado filters people; ultimoProceso keeps, per prestacion, the
                // step whose code equals the MAX for that prestacion; PRESTA_PROCESOS and
                // OT_PRESTACION_TIPO select process rows and their OT type flags. Numbered adds
                // row_num, and the outer query joins the descriptive tables. The row_num window is
                // skipped when Footer is true, so footer requests get every matching row. The
                // final result is ordered by creation date, newest first.
                sqlQuery = $@"
                                WITH empleado AS (
                                    SELECT
                                        p.codEmpleado,
                                        p.numVinculacion,
                                        p.codTipoNomina,
                                        p.codEntidad,
                                        p.numIdentificacion,
                                        p.codTipoIdentificacion,
                                        p.denominacionCargo,
                                        p.codigoCargo
                                    FROM VP_PERSONAS p
                                    {tipoDeca}
                                    WHERE {Entidad}
                                        {numeroIdentificacion}
                                        {tipoId}
                                        p.afifec = 0
                                        AND p.FECVINMAESTRA IS NULL
                                ),
                                ultimoProceso AS (
                                    SELECT
                                        pp.codMaestroEtapa
                                        ,mpe.CODMAESTROPRESTACIONESTADO
                                        ,pp.codProcesoPrestacion
                                        ,pp.pasoFecha
                                        ,mep.DESESTADOPASO
                                        ,pp.esFechaRevision
                                        ,pp.CODDETALLEPASO
                                        ,pp.CODDETALLENIVELAUTORIZACION
                                    FROM PE_PROCESOPRESTACION_OT pp
                                    LEFT OUTER JOIN MPE_ESTADOPASO mep ON pp.CODDETALLEPASO = mep.CODMAESTROESTADOPASO
                                    INNER JOIN MP_PRESTACIONESTADO mpe ON mpe.CODPRESTACION = pp.CODPRESTACION
                                    WHERE {etapa}
                                        {estadoAut}
                                        {procesoRevisado}
                                            pp.codProcesoPrestacion = (SELECT MAX(c.codProcesoPrestacion)
                                                FROM PE_PROCESOPRESTACION_OT c
                                                WHERE c.codPrestacion = mpe.codPrestacion)
                                ),
                                PRESTA_PROCESOS AS (
                                    SELECT
                                        P.CODPRESTACION,
                                        MP.CODMAESTROPROCESO,
                                        MP.CODMAESTROTIPOPRESTACION,
                                        MP.PRESTACIONANIO,
                                        MP.NUMPRESTACIONPROCESO,
                                        MP.FECHACREACION,
                                        P.PROCESOREVISADO,
                                        MP.ESFONDOPRIVADO
                                    FROM MP_PRESTACIONPROCESO MP
                                    INNER JOIN PE_PRESTACION_OT p ON p.codMaestroPrestacionProceso = mp.codMaestroPrestacionProceso
                                    WHERE 1 = 1 {etapaPrestacion}
                                    {anioPrestacion}
                                    {numeroPrestacion}
                                    {proceso}
                                    {estadoProceso}
                                    {fechaDesde}
                                    {fechaHasta}
                                    {footer}
                                    {fondoPrivado}
                                    {procesoRevisado}
                                ),
                                OT_PRESTACION_TIPO AS (
                                    SELECT
                                             A.*,
                                             OT.ESPENSIONADO,
                                             OT.ESAUXILIOFUNERARIO,
                                             OT.ESSUSTITUCIONPENSIONAL
                                    FROM PRESTA_PROCESOS A
                                    INNER JOIN PE_PRESTACION_OT OT ON OT.CODPRESTACION = A.CODPRESTACION
                                    {tipoPrestacion}
                                )


                                SELECT * FROM (
                                        WITH Numbered AS (
                                          SELECT p.codEmpleado, p.numVinculacion
                                          , p.codTipoNomina, p.codEntidad
                                          , p.numIdentificacion, p.codTipoIdentificacion
                                          , p.denominacionCargo, p.codigoCargo, mp.codMaestroPrestacionProceso
                                          , mp.CODMAESTROPROCESO, mp.CODMAESTROTIPOPRESTACION, mp.PRESTACIONANIO, mp.NUMPRESTACIONPROCESO, mp.FECHACREACION, mp.PROCESOREVISADO, mp.ESFONDOPRIVADO, mp.CODPRESTACION
                                          , pp.codMaestroEtapa, pp.CODMAESTROPRESTACIONESTADO as codigoEstadoProceso, pp.codProcesoPrestacion, pp.pasoFecha
                                          , pp.DESESTADOPASO as DESCRIPCION, pp.esFechaRevision, pp.CODDETALLEPASO, pp.CODDETALLENIVELAUTORIZACION
                                          , p.codTipoIdentificacion || p.numIdentificacion || p.codTipoNomina idEmpleado
                                          , ROW_NUMBER() OVER (ORDER BY {filtro.OrderBy} ASC) as row_num
                                          FROM OT_PRESTACION_TIPO mp
                                          WHERE 1 = 1 {unionTablas}
                                          {funcionario}
                                          {funcionarioRecibido}
                                          {fondoPrivado}
                                        )
                                        SELECT nm.*
                                        , dc.ANIOLIQUIDACION, dc.NUMCONTILIQUIDACION, dc.CODTIPOCONTILIQUIDACION, cs.codMaestroTipoCese, cs.esCesantiaEmbarcador
                                        , dm.DESTIPODECA, dm.CODMAESTROTIPODECA, dm.TIPOENVIO
                                        , msi.DESPROCESO desProceso
                                        , mAct.NUMACTOADMINISTRATIVO numeroDelActo
                                        , pTar.CODCUBSIJUBILACION codCubsiJubilacion, TRUNC(pTar.totalIBL) valorSBA
                                        , pEmTar.NUMVINCULACION, pEmTar.CODENTIDAD, pEmTar.NUMIDENTIFICACION, pEmTar.CODTIPOIDENTIFICACION 
                                        , pEmTar.DENOMINACIONCARGO, pEmTar.CODIGOCARGO, pEmTar.USUARIORED, pEmTar.EMAIL 
                                        , pEmTar.DESTIPODOCUMENTO, pEmTar.CODTIPOIDENTIFICACION, pEmTar.NUMIDENTIFICACION 
                                        , pEmTar.CODPRESTACION, pEmTar.CODTIPOPRESTACION, pEmTar.NUMTARPROTEG, pEmTar.CODPRESTACION,
                                      dep.codMaestroPersona codMaestroPersonaD
                                        , af.LOGIN as loginFuncionario, af.NOMFUNCIONARIO as funcionario, afDetalle.loginsSecundarios loginsFuncDev
                                        , meBit.DESPROCESO NOMBREESTADOINTERNO, CP.DESCRIPCION as CDESCRIPCION
                                        , af.loginEstado LOGINFUNCIONARIOPROCESO, MBTEST.codMaestroBandejaTrabajoEstado
                                        , EMP.DESEMPRESA as DESCRIPCIONEMPRESA 
                                        ,( SELECT nvl(MPPOT.CODENTIDAD, MPA.CODENTIDAD) FROM PE_PRESTACION_AUXIONTRAS MPA 
                                                LEFT JOIN PE_PERSONA_OT MPPOT ON MPA.CODPRESTACION = MPPOT.CODPRESTACION 
                                                WHERE MPA.CODPRESTACION = nm.CODPRESTACION) AS CODENTIDAD, mAct.ngenerado
                                        , msug.DESPROCESO as DESPROCESOSUGERIDO, zn.afifec afiliacionOrigen
                                        , ( SELECT rd.DESRESOLUCION FROM PE_RESUELVEDELEGACION rd
                                                            WHERE rd.CODPRESTACION = nm.CODPRESTACION AND rd.IS_ACTIVO = n'1' 
                                                            ORDER BY 1DESC FETCH FIRST 1 ROWS ONLY) AS DESRESUELVEDELEGACION
                                        , rd.DESRESOLUCION DESRESOLUCIONDELEGA, rd.DESRESOLUCIONSUBSIDIO, rd.ESEXCLUSION, rd.FECHAAPROBACION, rd.CODRESUELVEDELEGACION
                                    FROM Numbered nm 
                                    LEFT JOIN PE_PRESTACION_PAGO pPrest ON pPrest.CODPRESTACION = nm.codPrestacion
                                    LEFT JOIN PE_ACTOADMINISTRATIVO_SGE mAct ON mAct.CODPRESTACION = nm.codPrestacion AND mAct.IS_ACTIVO = 1
                                    LEFT JOIN MPE_AUTORIZACIONACTOADMINISTRATIVO mpAutProc ON mpAutProc.CODACTOADMINISTRATIVO = mAct.CODACTOADMINISTRATIVO 
                                    LEFT JOIN PE_PRESTACION_SOL pSol ON pSol.CODPRESTACION = nm.codPrestacion 
                                    LEFT JOIN MPE_SOLICITUDACTO miSol ON miSol.CODSOLICITUD = pSol.CODSOLICITUDACTO 
                                    LEFT JOIN PE_PENSION pPen ON pPen.codPrestacion = pSol.codPrestacion  LEFT JOIN PE_AVPAGOTEMPRANO avtemp ON avtemp.codPrestacion = pPrest.CODPRESTACION and avtemp.IS_ACTIVO = 1
                                    LEFT JOIN PE_BENEFICIARIOPRESVIGENTE dep ON (dep.CODPRESTACION = nm.codPrestacion AND dep.IS_ACTIVO = 1 AND dep.afifec = 0) 
                                    LEFT JOIN MPE_MAESTROSOLICITUD msi ON msi.CODMAESTROSOLICITUD = mAct.CODMAESTROSOLICITUD
                                    LEFT JOIN MPE_MAESTROSOLICITUD msug ON msug.CODMAESTROSOLICITUD = mAct.CODMAESTROSUGERIDA 
                                    LEFT JOIN VW_CENTROEMPLEADOR empTar ON TO_CHAR(empTar.NUMINTERNO) = pPrest.CODENTIDAD AND empTar.FECHAFINAFILIACION = TRUNC(SYSDATE) 
                                    LEFT JOIN PE_DATOSCONTILIQUIDACION dc ON dc.CODPRESTACION = nm.codPrestacion and dc.IS_ACTIVO = 1 
                                    LEFT JOIN MP_TIPODECA md ON md.CODMAESTROTIPODECA = dc.CODMAESTROTIPODECA 
                                    LEFT JOIN PE_PRESTACION_CESANTIAS cs ON cs.codPrestacion = nm.codPrestacion
                                    
                                    LEFT JOIN MPE_ESTADOPASO_BITACORA bit on bit.codMaestroProcesoPrestacion = nm.CODPROCESOPRESTACION and bit.CODMAESTROPRESTACION = nm.CODPRESTACION
                                    LEFT JOIN MPE_ESTADOPASO meBit on ((nm.codProcesoPrestacion = bit.codMaestroProcesoPrestacion and nm.CODPRESTACION = bit.CODMAESTROPRESTACION) or (nm.codProcesoPrestacion = bit.codMaestroProcesoPrestacionOT and nm.CODPRESTACION = bit.CODMAESTROPRESTACION))
                                    LEFT JOIN VP_PERSONAS_1_VW pTar on pSol.NUMINTERNODRTRABDEPE = pTar.NUMINTERNODRTRABDEPE 
                                        AND pSol.TRABDEPE_NUMEROVINCULACION = pTar.NUMVINCULACION AND pSol.codEntidad = pTar.CODCENTROEMPLEADOR 
                                        AND pSol.codPrestacion = nm.codPrestacion 
                                    LEFT JOIN VP_PERSONAS_1_VW pEmTar ON pSol.NUMINTERNOPARENTEZCO = pEmTar.NUMINTERNOPARENTEZCO AND pSol.CODTIPOPRESTACION = 1 
                                        AND pSol.codPrestacion = nm.codPrestacion AND pSol.codTipoSolicitanteSol = 2 
                                        AND pSol.NUMINTERNOPARENTEZCO != '0' 
                                    LEFT JOIN AUT_FUNCIONARIO af ON af.USERRED = pPen.USERRED
                                    
                                    LEFT JOIN (SELECT loginEstado, usuarioProceso, codPrestacion from CALIDAD.VISTA_BANDEJA_PRESTACIONES where esActiva = 1) vbp on vbp.codPrestacion = nm.CODPRESTACION
                                    
                                    LEFT JOIN VP_PERSONAS_1_VW zn on zn.NUMVINCULACION = pPen.NUMVINCULACION AND zn.CODEMPLEADO = pPen.CODEMPLEADO 
                                        AND zn.CODTIPOIDENTIFICACION = pPen.CODTIPOIDENTIFICACION AND zn.NUMIDENTIFICACION = pPen.NUMIDENTIFICACION 
                                        AND zn.TIPOVINCULACION = pPen.CODTIPODOCUMENTONOMINA 
                                    LEFT JOIN CALIDAD.V_FUNCIONARIO_REVISION AP ON AP.IDENTIFICACIONFUNCIONARIO = pPen.IDENTIFICACIONFUNCIONARIO 
                                    LEFT JOIN MPE_ESTADOPASO CP ON nm.CODMAESTROPRESTACIONESTADO = CP.CODMAESTROESTADOPASO 
                                    LEFT JOIN MPE_EMPRESA EMP ON EMP.CODEMPRESA = (SELECT CODENTIDAD FROM PE_PRESTACION_AUXIONTRAS WHERE CODPRESTACION = nm.CODPRESTACION) 
                                    LEFT JOIN PE_RESUELVEDELEGACION rd ON rd.CODPRESTACION = nm.CODPRESTACION AND rd.IS_ACTIVO = 1 
                                    LEFT JOIN MPE_MAESTROBANTRABAJOESTADO MBTEST ON MBTEST.CODMAESTROPRESTACIONESTADO = nm.CODMAESTROPRESTACIONESTADO
    								
                                    --- 
                                    LEFT JOIN (
                                        SELECT 
                                            a.CODASIGNACION, 
                                            a.CODPROCESOPRESTACION, 
                                            b.LOGIN AS loginsSecundarios
                                        FROM PE_PRESOTASIGNACIONDET_MPE a
                                        INNER JOIN AUT_FUNCIONARIO b ON b.IDENTIFICACIONFUNCIONARIO = a.IDENTIFICACIONFUNCIONARIO
                                    ) afDetalle ON afDetalle.CODPROCESOPRESTACION = nm.codProcesoPrestacion AND afDetalle.CODASIGNACION = pTar.CODPRESTACION
                                    --- 
    								
    								
                                    WHERE  1 = 1 
                                    {(filtro.LoginFuncionario != null || filtro.LoginFuncionarioRecibido != null ? "and (vbp.loginEstado = :login or vbp.usuarioProceso = :login)" : "")}
                                    {(filtro.Footer ? "" : $" AND row_num >= {primeraPaginacion.ToString()}")}
                                    {(filtro.Footer ? "" : $" AND row_num <= {ultimaPaginacion.ToString()}")}
                                )
                                ORDER BY FECHACREACION DESC";
            }
            else
            {
                // Unpaged form of the same CTE chain. It selects and joins directly from
                // OT_PRESTACION_TIPO with no row numbering and orders by creation date, newest
                // first.
                sqlQuery = $@"
                            with EMPLEADO as (
                                SELECT p.codEmpleado, p.numVinculacion
                                , p.codTipoNomina, p.codEntidad
                                , p.numIdentificacion, p.codTipoIdentificacion
                                , p.denominacionCargo, p.codigoCargo
                                FROM VP_PERSONAS p
                                {tipoDeca}
                                WHERE {Entidad}
                                    {numeroIdentificacion}
                                    {tipoId}
                                    p.afifec = 0
                                AND p.FECVINMAESTRA IS NULL
                            )
                            , ULTIMO_PROCESO_PRESTACION as (
                                SELECT pp.codMaestroEtapa, mpe.CODMAESTROPRESTACIONESTADO, pp.codProcesoPrestacion, pp.pasoFecha
                                , mep.DESESTADOPASO, pp.esFechaRevision, pp.CODDETALLEPASO, pp.CODDETALLENIVELAUTORIZACION
                                FROM PE_PROCESOPRESTACION_OT pp 
                                LEFT OUTER JOIN MPE_ESTADOPASO mep ON pp.CODDETALLEPASO = mep.CODMAESTROESTADOPASO
                                INNER JOIN MP_PRESTACIONESTADO mpe ON mpe.CODPRESTACION = pp.CODPRESTACION  
                                WHERE {etapa} {estadoAut} {procesoRevisado}
                                pp.codProcesoPrestacion = (select max(c.codProcesoPrestacion)
                                    from PE_PROCESOPRESTACION_OT c 
                                    where c.codPrestacion = mpe.codPrestacion)
                            )
                            , PRESTA_PROCESOS AS (
                                SELECT P.CODPRESTACION, MP.CODMAESTROPROCESO, MP.CODMAESTROTIPOPRESTACION, MP.PRESTACIONANIO
                                , MP.NUMPRESTACIONPROCESO, MP.FECHACREACION, P.PROCESOREVISADO, MP.ESFONDOPRIVADO
                                FROM MP_PRESTACIONPROCESO MP 
                                INNER JOIN PE_PRESTACION_OT p ON p.codMaestroPrestacionProceso = mp.codMaestroPrestacionProceso 

                                WHERE 1 = 1 {etapaPrestacion} {anioPrestacion} {numeroPrestacion} {proceso} {estadoProceso} {fechaDesde} {fechaHasta} {footer} {fondoPrivado} {procesoRevisado}
                            )
                            ,OT_PRESTACION_TIPO AS (
                                SELECT A.*, OT.ESPENSIONADO, OT.ESAUXILIOFUNERARIO, OT.ESSUSTITUCIONPENSIONAL
                                FROM PRESTA_PROCESOS A
                                INNER JOIN PE_PRESTACION_OT OT ON OT.CODPRESTACION = A.CODPRESTACION
                                {tipoPrestacion}
                            )

                            SELECT p.codEmpleado, p.numVinculacion, p.codTipoNomina, p.codEntidad, p.numIdentificacion, p.codTipoIdentificacion, p.denominacionCargo, p.codigoCargo
                            , mp.codMaestroPrestacionProceso, mp.CODMAESTROPROCESO, mp.CODMAESTROTIPOPRESTACION, mp.PRESTACIONANIO, mp.NUMPRESTACIONPROCESO, mp.FECHACREACION, mp.PROCESOREVISADO, mp.ESFONDOPRIVADO, mp.CODPRESTACION
                            , pp.codMaestroEtapa, pp.CODMAESTROPRESTACIONESTADO AS codigoEstadoProceso , pp.codProcesoPrestacion, pp.pasoFecha
                            , pp.DESESTADOPASO AS DESCRIPCION, pp.esFechaRevision, pp.CODDETALLEPASO, pp.CODDETALLENIVELAUTORIZACION, mpe.CODMAESTROPRESTACIONESTADO
                            , dc.ANIOLIQUIDACION, dc.NUMCONTILIQUIDACION, dc.CODTIPOCONTILIQUIDACION, p.codTipoIdentificacion || p.numIdentificacion || p.codTipoNomina as idEmpleado
                            , mp.ESPENSIONADO, mp.ESAUXILIOFUNERARIO, mp.ESSUSTITUCIONPENSIONAL, dc.establiquidado, md.DESTIPODECA, md.CODMAESTROTIPODECA
                            , msi.DESPROCESO as desProceso
                            , mAct.NUMACTOADMINISTRATIVO as numeroDelActo, pTar.CODCUBSIJUBILACION as codCubsiJubilacion, trunc(pTar.totalIBL) as valorSBA, pEmTar.NUMVINCULACION
                            , pEmTar.CODENTIDAD, pEmTar.NUMIDENTIFICACION, pEmTar.CODTIPOIDENTIFICACION, pEmTar.DENOMINACIONCARGO, pEmTar.CODIGOCARGO, pEmTar.USUARIORED, pEmTar.EMAIL, pEmTar.DESTIPODOCUMENTO
                            , pEmTar.CODTIPOIDENTIFICACION, pEmTar.NUMIDENTIFICACION, pEmTar.CODPRESTACION, pEmTar.CODTIPOPRESTACION, pEmTar.NUMTARPROTEG, pEmTar.CODPRESTACION, cs.esCesantiaEmbarcador, cs.codMaestroTipoCese
                            , dep.codMaestroPersona codMaestroPersonaD, af.LOGIN as loginFuncionario, af.NOMFUNCIONARIO as funcionario, afDetalle.loginsSecundarios loginsFuncDev, md.TIPOENVIO
                            , meBit.DESPROCESO NOMBREESTADOINTERNO, CP.DESCRIPCION as CDESCRIPCION
                            ,af.loginEstado LOGINFUNCIONARIOPROCESO, MBTEST.codMaestroBandejaTrabajoEstado
                            ,EMP.DESEMPRESA as DESCRIPCIONEMPRESA
                            ,(SELECT nvl(MPPOT.CODENTIDAD, MPA.CODENTIDAD) 
                                    FROM PE_PRESTACION_AUXIONTRAS MPA 
                                    LEFT JOIN PE_PERSONA_OT MPPOT ON MPA.CODPRESTACION = MPPOT.CODPRESTACION 
                                    WHERE MPA.CODPRESTACION = MPP.CODPRESTACION) AS CODENTIDAD
                            , mAct.ngenerado, msug.DESPROCESO as DESPROCESOSUGERIDO, zn.afifec as afiliacionOrigen
                            ,( SELECT rd.DESRESOLUCION FROM PE_RESUELVEDELEGACION rd
                                                WHERE rd.CODPRESTACION = mpp.CODPRESTACION AND rd.IS_ACTIVO = n'1' 
                                                ORDER BY 1DESC FETCH FIRST 1 ROWS ONLY) as DESRESUELVEDELEGACION
                            , rd.DESRESOLUCION DESRESOLUCIONDELEGA, rd.DESRESOLUCIONSUBSIDIO, rd.ESEXCLUSION, rd.FECHAAPROBACION, rd.CODRESUELVEDELEGACION
                            
                            FROM OT_PRESTACION_TIPO mp
                            LEFT JOIN PE_PRESTACION_PAGO pPrest ON pPrest.CODPRESTACION = mp.CODPRESTACION
                            LEFT JOIN PE_ACTOADMINISTRATIVO_SGE mAct ON mAct.CODPRESTACION = mp.CODPRESTACION and mAct.IS_ACTIVO = 1
                            LEFT JOIN MPE_AUTORIZACIONACTOADMINISTRATIVO mpAutProc ON mpAutProc.CODACTOADMINISTRATIVO = mAct.CODACTOADMINISTRATIVO
                            LEFT JOIN PE_PRESTACION_SOL pSol ON pSol.CODPRESTACION = mp.CODPRESTACION 
                            LEFT JOIN MPE_SOLICITUDACTO miSol ON miSol.CODSOLICITUD = pSol.CODSOLICITUDACTO 
                            LEFT JOIN PE_PENSION pPen ON pPen.codPrestacion = pSol.codPrestacion 
                            LEFT JOIN PE_AVPAGOTEMPRANO avtemp ON avtemp.codPrestacion = pPrest.CODPRESTACION and avtemp.IS_ACTIVO = 1
                            LEFT JOIN PE_BENEFICIARIOPRESVIGENTE dep ON (dep.CODPRESTACION = mp.codPrestacion AND dep.IS_ACTIVO = 1 AND dep.afifec = 0)
                            LEFT JOIN MPE_MAESTROSOLICITUD msi ON msi.CODMAESTROSOLICITUD = mAct.CODMAESTROSOLICITUD
                            LEFT JOIN MPE_MAESTROSOLICITUD msug ON msug.CODMAESTROSOLICITUD = mAct.CODMAESTROSUGERIDA
                            LEFT JOIN VW_CENTROEMPLEADOR empTar ON TO_CHAR(empTar.NUMINTERNO) = pPrest.CODENTIDAD AND empTar.FECHAFINAFILIACION = TRUNC(SYSDATE)
                            LEFT JOIN PE_DATOSCONTILIQUIDACION dc ON dc.CODPRESTACION = mp.codPrestacion and dc.IS_ACTIVO = 1
                            LEFT JOIN MP_TIPODECA md ON md.CODMAESTROTIPODECA = dc.CODMAESTROTIPODECA
                            LEFT JOIN PE_PRESTACION_CESANTIAS cs ON cs.codPrestacion = mp.codPrestacion
                            LEFT JOIN (
                                SELECT 
                                    a.CODASIGNACION, 
                                    a.CODPROCESOPRESTACION, 
                                    b.LOGIN AS loginsSecundarios
                                FROM PE_PRESOTASIGNACIONDET_MPE a
                                INNER JOIN AUT_FUNCIONARIO b ON b.IDENTIFICACIONFUNCIONARIO = a.IDENTIFICACIONFUNCIONARIO
                            ) afDetalle ON afDetalle.CODPROCESOPRESTACION = pp.codProcesoPrestacion AND afDetalle.CODASIGNACION = pTar.CODPRESTACION
                            LEFT JOIN MPE_ESTADOPASO_BITACORA bit on (bit.codMaestroProcesoPrestacion = mp.CODPROCESOPRESTACION and bit.CODMAESTROPRESTACION = mp.CODPRESTACION) or (bit.codMaestroProcesoPrestacionOT = mp.CODPROCESOPRESTACION and bit.CODMAESTROPRESTACION = mp.CODPRESTACION)
                            LEFT JOIN MPE_ESTADOPASO meBit on meBit.CODMAESTROESTADOPASO = bit.CODMAESTROESTADOPASODEVOLVER
                            LEFT JOIN VP_PERSONAS_1_VW pTar on pSol.NUMINTERNODRTRABDEPE = pTar.NUMINTERNODRTRABDEPE AND pSol.TRABDEPE_NUMEROVINCULACION = pTar.NUMVINCULACION AND pSol.codEntidad = pTar.CODCENTROEMPLEADOR AND pSol.codPrestacion = mp.CODPRESTACION
                            LEFT JOIN VP_PERSONAS_1_VW pEmTar ON pSol.NUMINTERNOPARENTEZCO = pEmTar.NUMINTERNOPARENTEZCO AND pSol.CODTIPOPRESTACION = 1 AND pSol.codPrestacion = mp.CODPRESTACION AND pSol.codTipoSolicitanteSol = 2 AND pSol.NUMINTERNOPARENTEZCO != '0'
                            LEFT JOIN AUT_FUNCIONARIO af ON af.USERRED = pPen.USERRED
                            LEFT JOIN (SELECT loginEstado, usuarioProceso, codPrestacion from CALIDAD.VISTA_BANDEJA_PRESTACIONES where esActiva =1) vbp on vbp.codPrestacion = mp.CODPRESTACION
                            LEFT JOIN VP_PERSONAS_1_VW zn on zn.NUMVINCULACION = pPen.NUMVINCULACION AND zn.CODEMPLEADO = pPen.CODEMPLEADO AND zn.CODTIPOIDENTIFICACION = pPen.CODTIPOIDENTIFICACION AND zn.NUMIDENTIFICACION = pPen.NUMIDENTIFICACION AND zn.TIPOVINCULACION = pPen.CODTIPODOCUMENTONOMINA
                            LEFT JOIN CALIDAD.V_FUNCIONARIO_REVISION AP ON AP.IDENTIFICACIONFUNCIONARIO = pPen.IDENTIFICACIONFUNCIONARIO
                            LEFT JOIN MPE_ESTADOPASO CP ON mp.CODMAESTROPRESTACIONESTADO = CP.CODMAESTROESTADOPASO
                            LEFT JOIN MPE_EMPRESA EMP ON EMP.CODEMPRESA = ( SELECT CODENTIDAD FROM PE_PRESTACION_AUXIONTRAS WHERE CODPRESTACION = MP.CODPRESTACION )
                            LEFT JOIN PE_RESUELVEDELEGACION rd ON rd.CODPRESTACION = mp.CODPRESTACION AND rd.IS_ACTIVO = 1
                            LEFT JOIN MPE_MAESTROBANTRABAJOESTADO MBTEST ON MBTEST.CODMAESTROPRESTACIONESTADO = MP.CODMAESTROPRESTACIONESTADO

                            LEFT JOIN MPE_ESTADOPASO_BITACORA bit on ((pp.codProcesoPrestacion = bit.codMaestroProcesoPrestacion and pp.CODPRESTACION = bit.CODMAESTROPRESTACION) or (pp.codProcesoPrestacion = bit.codMaestroProcesoPrestacionOT and pp.CODPRESTACION = bit.CODMAESTROPRESTACION))

                            WHERE 1= 1 
                                {(filtro.LoginFuncionario != null || filtro.LoginFuncionarioRecibido != null ? "and (vbp.loginEstado = :login or vbp.usuarioProceso = :login)" : "")}
                            {unionTablas} {funcionario} {funcionarioRecibido} {fondoPrivado}
                            ORDER BY FECHACREACION DESC
                            ";
            }

            // Applied to the finished text, including interpolated values: every "==" becomes "_"
            // and every "}{" is removed.
            sqlQuery = sqlQuery
                .Replace("==", "_")
                .Replace("}{", "");
            
            // LoadStoredProc runs the text with the command's default type, since CommandType is
            // not changed here. It maps each result row onto FiltroPensionOTReverso.
            lista = await _contexto.LoadStoredProc<FiltroPensionOTReverso>(cmd =>
            {
                cmd.CommandText = sqlQuery;

                // Each block below adds a parameter only when its filter field is set. The names
                // omit the colon used in the SQL placeholders.
                if (filtro.PresAnio != null)
                {
                    var paramAnio = cmd.CreateParameter();
                    paramAnio.ParameterName = $"anio";
                    paramAnio.Value = filtro.PresAnio;
                    cmd.Parameters.Add(paramAnio);
                }
                if (filtro.PresNumero != null)
                {
                    var paramNumero = cmd.CreateParameter();
                    paramNumero.ParameterName = $"numero";
                    paramNumero.Value = filtro.PresNumero;
                    cmd.Parameters.Add(paramNumero);
                }

                if (filtro.FechaDesde != null)
                {
                    var paramFechaDesde = cmd.CreateParameter();
                    paramFechaDesde.ParameterName = $"fecDesCre";
                    paramFechaDesde.Value = filtro.FechaDesde;
                    cmd.Parameters.Add(paramFechaDesde);
                }
                if (filtro.FechaHasta != null)
                {
                    var paramFechaHasta = cmd.CreateParameter();
                    paramFechaHasta.ParameterName = $"fecHasta";
                    paramFechaHasta.Value = filtro.FechaHasta;
                    cmd.Parameters.Add(paramFechaHasta);
                }
                // LoginFuncionario and LoginFuncionarioRecibido each add a parameter named
                // "login", which feeds every :login placeholder in the text.
                if (filtro.LoginFuncionario != null)
                {
                    var paramFunc = cmd.CreateParameter();
                    paramFunc.ParameterName = $"login";
                    paramFunc.Value = filtro.LoginFuncionario;
                    cmd.Parameters.Add(paramFunc);
                }
                if (filtro.LoginFuncionarioRecibido != null)
                {
                   var paramFunc = cmd.CreateParameter();
                    paramFunc.ParameterName = $"login";
                    paramFunc.Value = filtro.LoginFuncionarioRecibido;
                    cmd.Parameters.Add(paramFunc);
                }
                if (filtro.TipoIdPrestamo != null)
                {
                    var paramTipoId = cmd.CreateParameter();
                    paramTipoId.ParameterName = $"tipoId";
                    paramTipoId.Value = filtro.TipoIdPrestamo;
                    cmd.Parameters.Add(paramTipoId);
                }
                // Uses the same -1 test as the fondoPrivado fragment, so the parameter exists
                // exactly when the placeholder does.
                if (filtro.FondoPrivado != -1)
                {
                    var paramFondoPrivado = cmd.CreateParameter();
                    paramFondoPrivado.ParameterName = $"fondoPrivado";
                    paramFondoPrivado.Value = filtro.FondoPrivado;
                    cmd.Parameters.Add(paramFondoPrivado);
                }
                // Uses the same greater-than-zero test as the tipoPrestacion fragment.
                if (filtro.TipoPrestacionId > 0)
                {
                    var paramTipoPrestacionId = cmd.CreateParameter();
                    paramTipoPrestacionId.ParameterName = $"tipoPrestacion";
                    paramTipoPrestacionId.Value = filtro.TipoPrestacionId;
                    cmd.Parameters.Add(paramTipoPrestacionId);
                }
                // Supplies :num for the employee predicate; :numVinculacion is bound separately
                // below, from NumVinculacion.
                if (filtro.CodEmpleado != null)
                {
                    var paramEmpleado = cmd.CreateParameter();
                    paramEmpleado.ParameterName = $"num";
                    paramEmpleado.Value = filtro.CodEmpleado;
                    cmd.Parameters.Add(paramEmpleado);
                }
                if (filtro.NumVinculacion != null)
                {
                    var paramNumVin = cmd.CreateParameter();
                    paramNumVin.ParameterName = $"numVinculacion";
                    paramNumVin.Value = filtro.NumVinculacion;
                    cmd.Parameters.Add(paramNumVin); 
                }
                // Bound whenever ProcesoRevisado is non-null, which is independent of whether the
                // procesoRevisado fragment was emitted.
                if (filtro.ProcesoRevisado != null)
                {
                    var procesoRev = cmd.CreateParameter();
                    procesoRev.ParameterName = $"procesoRevisado";
                    procesoRev.Value = filtro.ProcesoRevisado;
                    cmd.Parameters.Add(procesoRev);
                }
                if (filtro.NumIdentificacion != null)
                {
                    var paramNumId = cmd.CreateParameter();
                    paramNumId.ParameterName = $"numId";
                    paramNumId.Value = filtro.NumIdentificacion;
                    cmd.Parameters.Add(paramNumId);
                }
            });

            // Holds whatever LoadStoredProc returned for the executed query.
            return lista;
        }

        /// <summary>
        /// The {0} and {1} placeholders are turned into DbParameters by ExecuteSqlRawAsync, so the
        /// values are not written into the SQL text. The arguments follow placeholder order: the
        /// step state first, then the step key. The task is returned unawaited, so callers must
        /// await it.
        /// </summary>
        Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            var frase = "update PE_PROCESOPRESTACION_OT set CODDETALLEPASO={0} where CODPROCESOPRESTACION = {1}";

            return _contexto.Database.ExecuteSqlRawAsync(frase, codEstadoPaso, codProcesoPrestacion);
        }

        /// <summary>
        /// Appends a state row for the prestacion, dated with trunc(sysdate), which is the
        /// database's current day with the time cut off.
        /// </summary>
        Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            var frase = "INSERT INTO MP_ESTADOPASO ( CODPRESTACION, CODMAESTROESTADOPASO, CODMAESTROPRESTACIONESTADO, FECHAPASO ) VALUES  ({0},{1}, {2}, trunc(sysdate))";
            return _contexto.Database.ExecuteSqlRawAsync(frase, codPrestacion, codProcesoPaso, codEstadoPrestacion);
        }

        /// <summary>
        /// Records the observation text with the full database timestamp. The arguments are passed
        /// text first, then code, to match the column order of the INSERT.
        /// </summary>
        Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            var frase = "insert into PE_PRESTACIONDEVOLUCION_MPE (DESDEVOLUCION, FECHADEVOLUCION, CODPRESTACION) values({0}, sysdate ,{1})";
            return _contexto.Database.ExecuteSqlRawAsync(frase, obs, codPrestacion);
        }

        /// <summary>
        /// Synchronous lookup that needs both the prestacion code and the assignment code to match.
        /// It returns null when no row has that pair.
        /// </summary>
        public PresOTAsignacionDet_MPE SeleccionarAsignacionDet(decimal codPrestacion, decimal codAsignacion)
        {
            return _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
        }

        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE
                 .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionInfo_MPE> SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return await _contexto.PrestacionInfo_MPE
                 .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        /// <summary>
        /// Liquidation detail rows come back in ascending CONSECUTIVODOC order, and the list is
        /// empty when none exist.
        /// </summary>
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarPrestacionLiquidacionDetLista(decimal codPrestacion)
        {
            return await _contexto.PrestacionLiquidacionDet_MPE
                 .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                 .OrderBy(x => x.CONSECUTIVODOC)
                 .ToListAsync();
        }

        /// <summary>
        /// Synchronous lookup that returns the first legal-representative row of the prestacion, or
        /// null.
        /// </summary>
        public PrestacionOTRepresenta_MPE ObtenerRepresentanteLegal(decimal codPrestacion)
        {
            return _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Each step is awaited before the next begins, and each runs as its own command. An
        /// exception in one step stops the steps after it, while steps already finished stay
        /// executed.
        /// </summary>
        public async Task MoverProcesoOT(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo, decimal codPrestacionEstadoNuevo, string obs)
        {
            await ActualizarProcesoPrestacion(codProcesoPrestacionActual, codEstadoPasoActual);
            await CrearNuevoProcesoPrestacion(codPrestacion, codProcesoPasoNuevo, codPrestacionEstadoNuevo);
            await AgregarObservacion(codPrestacion, obs);
        }

        /// <summary>
        /// Builds an active step row for the new state, copying its step date and received date
        /// from the given step. The given step object supplies only those two dates; the row closed
        /// below is chosen by codProcesoPrestacion.
        /// </summary>
        public async Task MoverProcesoOT(decimal codPrestacion, decimal codEstadoPrestacionNuevo, decimal codProcesoPrestacion, ProcesoPrestacionOT_MPE procesoPrestacion, string obs)
        {
            var procesoPrestacionNuevo = new ProcesoPrestacionOT_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODMAESTROPRESTACIONESTADO = codEstadoPrestacionNuevo,
                PASOFECHA = procesoPrestacion.PASOFECHA,
                FECHARECIBIDO = procesoPrestacion.FECHARECIBIDO,
                IS_ACTIVO = 1
            };

            // Closes the current step with the fixed detail code 5536 before the new row is
            // written.
            await ActualizarProcesoPrestacion(codProcesoPrestacion,5536);

            await _contexto.ProcesoPrestacionOT_MPE.AddAsync(procesoPrestacionNuevo);
            // SaveChangesAsync writes the new step row, along with any other pending changes
            // tracked by the shared context.
            await _contexto.SaveChangesAsync();

            // The state row uses the same fixed code 5536, followed by the observation. Each step
            // again waits for the one before it.
            await CrearNuevoProcesoPrestacion(codPrestacion, 5536, codEstadoPrestacionNuevo);

            await AgregarObservacion(codPrestacion, obs);
        }

        /// <summary>
        /// The decimal is compared through its string form. For example, 3m matches "3", while 3.0m
        /// becomes "3.0" and matches only that exact text.
        /// </summary>
        public async Task<string> TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            var prestacion = await _contexto.TipoOT_VPE.FirstOrDefaultAsync(x => x.CODTIPOPRESTACION == codTipoPrestacion.ToString());

            // When no type row matches, an empty string is returned rather than null.
            if (prestacion != null)
                return prestacion.DESTIPOPRESTACION;
            else return "";
        }

        /// <summary>
        /// Log rows come back in ascending CODPROCESOPRESTACION order.
        /// </summary>
        public async Task<List<LogProcesoOT_MPE>> SeleccionarLogProceso(decimal codPrestacion)
        {
            return await _contexto.LogProcesoOT_MPE
                 .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                 .OrderBy(x => x.CODPROCESOPRESTACION)
                 .ToListAsync();
        }

        /// <summary>
        /// Runs SP_OT_PAGOS_GETLIQUIDACION as a stored procedure. FiltroParam adds the single
        /// codPrestacion parameter to the command, and each result row is mapped onto
        /// LiquidacionOTViewModel.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacion(decimal codPrestacion)
        {
            FiltroParam paramPrestacion = new FiltroParam("codPrestacion", codPrestacion);

            return  await _contexto.LoadStoredProc<LiquidacionOTViewModel>(_cmd =>
            {
                _cmd.CommandText = "SP_OT_PAGOS_GETLIQUIDACION";
                _cmd.CommandType = System.Data.CommandType.StoredProcedure;

                paramPrestacion.AgregarOracleParam(_cmd);
            });
        }

        /// <summary>
        /// Same procedure and parameter as ObtenerLiquidacion, but run on a new
        /// PEParticularContexto built from the given connection string and the Motor settings, not
        /// on the shared context.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacionRef(string cadenaConexionParticular, decimal codPrestacion)
        {
            FiltroParam paramPrestacion = new FiltroParam("codPrestacion", codPrestacion);
            var pEContexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);
            return await pEContexto.LoadStoredProc<LiquidacionOTViewModel>(_cmd =>
            {
                _cmd.CommandText = "SP_OT_PAGOS_GETLIQUIDACION";
                _cmd.CommandType = System.Data.CommandType.StoredProcedure;

                paramPrestacion.AgregarOracleParam(_cmd);
            });
        }

        /// <summary>
        /// The context opened from the given connection string lives only for this call: the using
        /// block disposes it after the context-based overload has returned its list.
        /// </summary>
        public List<PresOTActoDet_M> SeleccionarOTActoDetLista(decimal codActo, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return this.SeleccionarOTActoDetLista(codActo, contexto);
            }
        }
    }
}
