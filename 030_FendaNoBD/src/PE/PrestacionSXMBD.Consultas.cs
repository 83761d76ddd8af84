/*
 * Data access for claims (prestaciones) and their related records. It reads claims, their
 * sub-records, their current and historical liquidations, documents and criteria, garnishments and
 * assignable users. Most members are EF Core LINQ queries over the PEContexto and FMContexto taken
 * from the Motor once in the constructor and shared by every call. Some members run raw SQL
 * through Dapper on the PE context's connection. Others call Oracle procedures that return a ref
 * cursor through LeerCursor. A few open their own PEParticularContexto on a caller-given
 * connection string and dispose it before returning. The two members that write, ActualizarProceso
 * and InsertarObservacionEmbargo, save through the shared PE context, so they also commit anything
 * else that context is tracking.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.PEParticular;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Members of PrestacionSXMBD that the kept PrestacionSXMPrc calls, over the kept model (PEContexto).
    /// PrestacionSXMBD.cs (another version: Oracle procedures, another filter model) stays out of the build;
    /// each member here follows the logic of its namesake there.
    /// </summary>
    public partial class PrestacionSXMBD : BaseBD
    {
        /// <summary>
        /// Shared PE context used by nearly every member; its tracked entities live as long as this
        /// instance.
        /// </summary>
        private readonly PEContexto _contexto;
        /// <summary>
        /// Context for roles, users, garnishments, affiliates and third parties. Its rows are never
        /// joined in one query with _contexto rows; results are combined in memory instead.
        /// </summary>
        private readonly FMContexto _FMContexto;

        /// <summary>
        /// Both contexts come from the same Motor, so this instance works inside whatever unit of
        /// work that Motor holds.
        /// </summary>
        public PrestacionSXMBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _FMContexto = motor.FMContexto;
        }

        public async Task<PrestacionOT_VPE> SeleccionarPrestacionOT(decimal codPrestacion)
        {
            // SingleOrDefaultAsync gives null when no row matches and throws when two rows share
            // the code. The other single-row readers below that use it behave the same way.
            return await _contexto.PrestacionOT_VPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTPen_MPE> SeleccionarPrestacionOTPen(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTPen_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTAux_MPE> SeleccionarPrestacionOTAux(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTAux_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTCes_MPE> SeleccionarPrestacionOTCes(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTCes_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        /// <summary>
        /// Every process step recorded for the claim, in the order the database returns them.
        /// </summary>
        public async Task<List<ProcesoPrestacionOT_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionOT_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .ToListAsync();
        }

        public async Task<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacionOT(decimal codProcesoPrestacion)
        {
            return await _contexto.ProcesoPrestacionOT_MPE.SingleOrDefaultAsync(x => x.CODPROCESOPRESTACION.Equals(codProcesoPrestacion));
        }

        public PrestacionOTRepresenta_MPE ObtenerRepresentanteLegal(decimal codPrestacion)
        {
            // Synchronous read that takes the first match, so if a claim has several
            // representatives, which one comes back is not fixed.
            return _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public List<FactorManualRef_M> SeleccionarFactorManualRefLista(decimal codPrestacion)
        {
            // This is an inner join, so a manual reference whose CODFACTOR has no row in
            // PrestacionFactor_MPE is left out of the result. The filter is on the manual
            // reference's claim code.
            return _contexto.FactorManualRef_MPE
                .Join(_contexto.PrestacionFactor_MPE,
                    fm => fm.CODFACTOR,
                    f => f.CODFACTOR,
                    (fm, f) => new { fm, f })
                .Where(x => x.fm.CODPRESTACION == codPrestacion)
                .Select(x => new FactorManualRef_M
                {
                    CodPrestacion = x.fm.CODPRESTACION,
                    CodFactor = x.fm.CODFACTOR,
                    Factor = x.f.FACTOR,
                    Valor = x.fm.VALOR
                })
                .ToList();
        }

        public async Task<List<LogProcesoOT_MPE>> SeleccionarLogProceso(decimal codPrestacion)
        {
            // Ordered by process code ascending, so entries come grouped by process step.
            return await _contexto.LogProcesoOT_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .OrderBy(x => x.CODPROCESOPRESTACION)
                .ToListAsync();
        }

        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<List<PresOTTipoCes_TPE>> ObtenerListaTipoCesantia()
        {
            // Whole catalogue, unfiltered; the same holds for the motive catalogue below.
            return await _contexto.PresOTTipoCes_TPE.ToListAsync();
        }

        public async Task<List<PresOTCesMotivo_TPE>> ObtenerListaMotivoCesantia()
        {
            return await _contexto.PresOTCesMotivo_TPE.ToListAsync();
        }

        public async Task<PrestacionLiquidacion_MPE> SeleccionarLiquidacionItemActual(decimal codPrestacion)
        {
            // Current liquidation header; the first row is taken if there are several.
            return await _contexto.PrestacionLiquidacion_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetActual(decimal codPrestacion, List<string> codFactorLista)
        {
            // codFactorLista becomes an IN list in SQL, so an empty list returns no rows.
            return await _contexto.PrestacionLiquidacionDet_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion) && codFactorLista.Contains(x.CODFACTOR))
                .ToListAsync();
        }

        public async Task<PreLiquidacion_H_MPE> SeleccionarLiquidacionItemAnterior(decimal codPrestacion)
        {
            // The latest history consecutive identifies the previous liquidation. With history
            // consecutives 1, 2 and 3 the header of 3 is read. With no history the value is 0 and
            // only a row stored with consecutive 0 would match.
            var consecutivo = await UltimoConsecutivoLiquidacion(codPrestacion);

            return await _contexto.PreLiquidacion_H_MPE
                .Where(l => l.CODPRESTACION == codPrestacion && l.CONSECUTIVO == consecutivo)
                .FirstOrDefaultAsync();
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetAnterior(decimal codPrestacion, List<string> codFactorLista)
        {
            // Uses the same consecutive as SeleccionarLiquidacionItemAnterior, so header and
            // detail describe the same historical liquidation.
            var consecutivo = await UltimoConsecutivoLiquidacion(codPrestacion);

            // History rows are projected into the current-detail type so callers can compare
            // previous and current values field by field. Only the four copied columns are filled.
            return await _contexto.PreLiquidacionDet_H_MPE
                .Where(d => d.CODPRESTACION == codPrestacion && d.CONSECUTIVO == consecutivo && codFactorLista.Contains(d.CODFACTOR))
                .Select(d => new PrestacionLiquidacionDet_MPE
                {
                    CODPRESTACION = d.CODPRESTACION,
                    CODFACTOR = d.CODFACTOR,
                    VALOR = d.VALOR,
                    CODTERCERO = d.CODTERCERO
                })
                .ToListAsync();
        }

        /// <summary>
        /// Highest consecutive of the benefit's liquidation history; 0 when it has none.
        /// </summary>
        public async Task<decimal> UltimoConsecutivoLiquidacion(decimal codPrestacion)
        {
            // The cast to decimal? makes MaxAsync return null on an empty set instead of throwing;
            // the next line turns that null into 0.
            var ultimo = await _contexto.PreLiquidacion_H_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .Select(x => (decimal?)x.CONSECUTIVO)
                .MaxAsync();

            return ultimo ?? 0;
        }

        public ProcesoLiqGalbedex_M SeleccionarProcesoLiqGalbedex(decimal codPrestacion)
        {
            // Inner join from the termination record's process code to Proceso_MH. The claim needs
            // both a non-null CODPROCESOLIQFOMAG and a matching process row, otherwise the result
            // is null.
            return _contexto.PrestacionOTCes_MPE
                .Join(_contexto.Proceso_MH, pot => pot.CODPROCESOLIQFOMAG, p => p.CODPROCESO, (pot, p) => new { pot, p })
                .Where(h => h.pot.CODPRESTACION == codPrestacion && h.pot.CODPROCESOLIQFOMAG != null)
                .Select(h => new ProcesoLiqGalbedex_M
                {
                    CodProceso = h.p.CODPROCESO,
                    Estado = h.p.ESTADO,
                    EstadoDescripcion = h.p.ESTADODESCRIPCION
                })
                .FirstOrDefault();
        }

        public ProcesoLiqSXM_M SeleccionarProcesoLiqSXM(decimal codPrestacion)
        {
            // Same join and filter as SeleccionarProcesoLiqGalbedex, projected into
            // ProcesoLiqSXM_M instead.
            return _contexto.PrestacionOTCes_MPE
                .Join(_contexto.Proceso_MH, f => f.CODPROCESOLIQFOMAG, p => p.CODPROCESO, (f, p) => new { f, p })
                .Where(h => h.f.CODPRESTACION == codPrestacion && h.f.CODPROCESOLIQFOMAG != null)
                .Select(h => new ProcesoLiqSXM_M
                {
                    CodProceso = h.p.CODPROCESO,
                    Estado = h.p.ESTADO,
                    EstadoDescripcion = h.p.ESTADODESCRIPCION
                })
                .FirstOrDefault();
        }

        public async Task ActualizarProceso(decimal codPrestacion, decimal codProceso)
        {
            // Loads the tracked termination record and sets its process code. The claim must have
            // that record for the assignment to succeed.
            var modelo = await SeleccionarPrestacionOTCes(codPrestacion);
            modelo.CODPROCESOLIQFOMAG = codProceso;
            // Synchronous save on the shared context, which also writes any other pending changes
            // it tracks.
            _contexto.SaveChanges();
        }

        public async Task<List<Banco_MH>> CargarBancos(string cadenaConexion)
        {
            // A context built only for this call on the given connection string; await using
            // disposes it after the list is read.
            await using var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);

            return await contexto.Banco_MH
                .ToListAsync();
        }

        /// <summary>
        /// The kept detail row has no CODDETALLE, so the rows come in the order the database gives.
        /// </summary>
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            return await _contexto.PrestacionLiquidacionDet_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .ToListAsync();
        }

        public PrestacionDocOT_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Loaded file of one document type for the claim; null when none is loaded, the first
            // one when several are.
            return _contexto.PrestacionDocOT_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                     && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        /// <summary>
        /// Last appointment of the employee in the entity's own database, by its end date.
        /// </summary>
        public async Task<VinculacionDet_MPP> ObtenerUltimaVinculacionDocente(decimal codEmpleado, string cadenaConexionParticular)
        {
            // Rows ordered by end date descending, so the latest appointment comes first. Rows
            // with equal end dates have no fixed order among themselves.
            using var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);

            return await contexto.VinculacionDet_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .OrderByDescending(x => x.FECHAFIN)
                .FirstOrDefaultAsync();
        }

        public async Task<List<ProcesoPrestacion_MPE>> ObtenerProcesoPrestacionXCod(decimal codPrestacion, string cadenaConexionParticular)
        {
            // Filters on CODPRESTACIONECONOMICA of the entity's own database, not on
            // CODPRESTACION.
            using var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);

            return await contexto.ProcesoPrestacion_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
                .ToListAsync();
        }

        /// <summary>
        /// Ruling of the claim, or null when it has none.
        /// </summary>
        public async Task<PrestacionOTFallo_M> SeleccionarOTFallo(decimal codPrestacion)
        {
            var fallo = await _contexto.PrestacionOTFallo_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
            // The ruling is wrapped only when found, so callers check the wrapper itself for null
            // rather than its property.
            return fallo == null ? null : new PrestacionOTFallo_M { PrestacionOTFallo = fallo };
        }

        public async Task<List<ObservacionEmbargoSXM_MPE>> CargarObservacionesEmbargo(decimal codPrestacion)
        {
            // A zero or negative code returns an empty list without querying.
            if (codPrestacion <= 0)
                return new List<ObservacionEmbargoSXM_MPE>();

            // Newest observation first.
            return await _contexto.ObservacionEmbargoSXM_MPE
                .Where(e => e.CODPRESTACIONECONOMICA == codPrestacion)
                .OrderByDescending(e => e.FECHA)
                .ToListAsync();
        }

        public async Task InsertarObservacionEmbargo(ObservacionEmbargoVM modelo)
        {
            // The code is the next number within this claim's observations, and FECHA is local
            // server time. The user comes from the Motor.
            var observacion = new ObservacionEmbargoSXM_MPE
            {
                CODOBSERVACION = await ObtenerConsecutivoObsEmbargo(modelo.CODPRESTACIONECONOMICA),
                CODPRESTACIONECONOMICA = modelo.CODPRESTACIONECONOMICA,
                OBSERVACION = modelo.OBSERVACION,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.ObservacionEmbargoSXM_MPE.AddAsync(observacion);
            // Saves right away on the shared context, so the number read just before is used at
            // once.
            await _contexto.SaveChangesAsync();
        }

        private async Task<decimal> ObtenerConsecutivoObsEmbargo(decimal codPrestacion)
        {
            // Observation codes run per claim. With existing codes 1 to 4 the next is 5, and with
            // none the nullable max gives 0, so the next is 1.
            var maximo = await _contexto.ObservacionEmbargoSXM_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
                .MaxAsync(x => (decimal?)x.CODOBSERVACION) ?? 0;

            return maximo + 1;
        }

        public async Task<bool> ValidarCertificacionReq(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // Calls a database function through DUAL, so exactly one row comes back with the
            // function's value.
            var sql = "SELECT PE.NBU.EDADCERTIFICACIONREQ(:pCodTipoPrestacion, :pCodTipoTramite) AS RESULTADO FROM DUAL";

            var valor = (await _contexto.Database.GetDbConnection().QueryAsync<decimal>(sql, new { pCodTipoPrestacion = codTipoPrestacion, pCodTipoTramite = codTipoTramite })).FirstOrDefault();
            // Any nonzero value means the certification is required; an empty result becomes 0
            // through FirstOrDefault and so gives false.
            return valor != 0;
        }

        public async Task<string> TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            // Null when the benefit type has no row. When it has several, the first one the
            // database returns is used.
            var consulta = @"SELECT TIPOSIMULACION FROM PRESTTIPOTRAMITE_MPE WHERE CODTIPOPRESTACION = :codigoPrestacion";
            var resultado = await _contexto.Database.GetDbConnection().QueryAsync<string>(consulta, new { codigoPrestacion = codTipoPrestacion });
            return resultado.FirstOrDefault();
        }

        public async Task<PrestacionPrevias_VPE> ObtenerDatosSolicitudPrestacion(decimal codPrestacionRef, string tipo)
        {
            var query = "SELECT * FROM PRESTACIONPREVIAS_VPE WHERE ID = :codPrestacionRef AND TIPO = :tipo";

            // The anonymous object's property names match the :codPrestacionRef and :tipo bind
            // names. Columns map by name onto PrestacionPrevias_VPE; null when there is no match.
            return await _contexto.Database.GetDbConnection().QueryFirstOrDefaultAsync<PrestacionPrevias_VPE>(query, new { codPrestacionRef, tipo });
        }

        public async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
            // The function is evaluated once against DUAL, so QueryFirstAsync always gets a row,
            // but the value in it can be null.
            var sql = @"SELECT PE.NBU.USUARIOASIGNADOPRESTACION(:codPrestacion) FROM DUAL";

            return await _contexto.Database.GetDbConnection().QueryFirstAsync<string>(sql, new { codPrestacion });
        }

        /// <summary>
        /// origen is not read by the query, as in the first version of this member.
        /// </summary>
        public async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacion, string origen)
        {
            // ID_PRESTACION is aliased to ID so Dapper can map it onto the model's ID property.
            var sql = @"
              SELECT ID_PRESTACION ID,  PORCENTAJE, DEVENGUE
              FROM PEREQSUS
              WHERE ID_PRESTACION = :pcodPrestacion";

            return await _contexto.Database.GetDbConnection().QueryFirstOrDefaultAsync<PensionSustitucion_MPE>(sql, new { pcodPrestacion = codPrestacion });
        }

        /// <summary>
        /// Same query as the other overload, differing only in the bind name.
        /// </summary>
        public async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacionRef)
        {
            var sql = @"
              SELECT ID_PRESTACION ID,  PORCENTAJE, DEVENGUE
              FROM PEREQSUS
              WHERE ID_PRESTACION = :pcodPrestacionRef";

            return await _contexto.Database.GetDbConnection().QueryFirstOrDefaultAsync<PensionSustitucion_MPE>(sql, new { pcodPrestacionRef = codPrestacionRef });
        }

        public async Task<List<PrestacionOTMotivo_VPE>> ObtenerListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var query = "SELECT * FROM PRESTACIONOTMOTIVO_VPE WHERE CODTIPOPRESTACIONPADRE = :codTipoPrestacionPadre AND CODTIPOPRESTACION = :codTipoPrestacion AND CODTIPOTRAMITE = :codTipoTramite";

            // Dapper maps SELECT * columns by name. The three codes must all match; no match gives
            // an empty list.
            return (await _contexto.Database.GetDbConnection().QueryAsync<PrestacionOTMotivo_VPE>(query, new { codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite })).ToList();
        }

        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacion(decimal codPrestacion)
        {
            // Reads through the shared PE context's connection.
            return await LeerCursor<LiquidacionOTViewModel>(_contexto, "SP_OBTENERLIQUIDACIONOTV", "pcodPrestacion", codPrestacion, "pcursor");
        }

        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacionRef(string cadenaConexionParticular, decimal codPrestacion)
        {
            await using var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);
            // Same procedure as ObtenerLiquidacion, run on a context opened for the given
            // connection string and disposed when the call ends.
            return await LeerCursor<LiquidacionOTViewModel>(contexto, "SP_OBTENERLIQUIDACIONOTV", "pcodPrestacion", codPrestacion, "pcursor");
        }

        public async Task<List<PrestacionOTBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {
            // This procedure uses the p_ prefixed parameter names, unlike the liquidation one.
            return await LeerCursor<PrestacionOTBeneficiario_L>(_contexto, "SP_LISTARBENEFICIARIOSOTV", "p_codPrestacion", codPrestacion, "p_cursor");
        }

        /// <summary>
        /// Runs an Oracle procedure that takes the claim code and returns its rows in an output cursor.
        /// </summary>
        private static async Task<List<T>> LeerCursor<T>(DbContext contexto, string procedimiento, string parametroPrestacion, decimal codPrestacion, string parametroCursor)
        {
            // The command is created on the context's own connection so it shares that context's
            // connection settings.
            var conexion = contexto.Database.GetDbConnection();
            using var comando = conexion.CreateCommand();
            comando.CommandText = procedimiento;
            comando.CommandType = CommandType.StoredProcedure;
            // Parameters are bound by name, so each caller passes the procedure's exact parameter
            // names.
            comando.Parameters.Add(new OracleParameter(parametroPrestacion, OracleDbType.Decimal, codPrestacion, ParameterDirection.Input));
            // The ref cursor is an output parameter; executing the reader gives the rows of that
            // cursor.
            comando.Parameters.Add(new OracleParameter(parametroCursor, OracleDbType.RefCursor, ParameterDirection.Output));
            // The connection is opened through the context so EF Core tracks its state, and it is
            // closed in finally even when the procedure fails.
            await contexto.Database.OpenConnectionAsync();
            try
            {
                using var lector = await comando.ExecuteReaderAsync();
                // Dapper's Parse maps columns to T by name and yields lazily, so ToList has to run
                // before the reader is disposed and the connection closed.
                return lector.Parse<T>().ToList();
            }
            finally
            {
                await contexto.Database.CloseConnectionAsync();
            }
        }

        /// <summary>
        /// Active user of the role with the fewest claims in the valid states assigned to them (PresOTAsignacionDet_MPE);
        /// Usuario is null when the role has no active user. codAsignacion is not read, as in the first version of this member.
        /// </summary>
        public UsuarioAsignaVM ObtenerUsuarioAsignarGALBEDEX(string rol, List<decimal> estadosValidos, decimal codAsignacion)
        {
            // Active users of the role, compared case-insensitively through ToUpper. Distinct
            // removes users listed twice for the role, and ToList runs this query before the
            // counting starts.
            var usuariosConEstado = _FMContexto.RolUsuario_MH.Join(_FMContexto.Usuario_MH, ru => ru.USUARIO, u => u.USUARIO, (ru, u) => new { ru, u })
                .Where(h => h.ru.ROL.ToUpper() == rol.ToUpper() && h.u.INACTIVO == "N").Select(h => h.ru.USUARIO)
                .Distinct().ToList();

            // Runs in memory over the user list, sending one count query per user. The count
            // covers assignment rows joined to claims whose state is in estadosValidos. For
            // example, if A has 3 such claims and B has 1, B is chosen. OrderBy keeps list order
            // among ties, so the earlier user wins.
            var usuario = usuariosConEstado
                .Select(usuario => new
                {
                    Usuario = usuario,
                    Cantidad = _contexto.PresOTAsignacionDet_MPE
                        .Join(_contexto.PrestacionOT_VPE, a => a.CODPRESTACION, p => p.CODPRESTACION, (a, p) => new { a, p })
                        .Where(h => h.a.USUARIO == usuario && estadosValidos.Contains(h.p.CODESTADOPRESTACION))
                        .Count()
                })
                .OrderBy(x => x.Cantidad)
                .Select(x => x.Usuario)
                .FirstOrDefault();

            // Always returns an object; only Usuario can be null.
            return new UsuarioAsignaVM
            {
                Usuario = usuario
            };
        }

        /// <summary>
        /// Garnishments of the member with that document number, with their application when there is one.
        /// </summary>
        public List<InformacionEmbargosSXM> ObtenerEmbargosXNumDocumento(string numDocumento)
        {
            // Left join on applications: a garnishment with two applications gives two rows, and
            // one with none gives one row whose EmbargoAplica is null. The first ToList runs the
            // query, and the wrapping into InformacionEmbargosSXM happens in memory.
            return (from e in _FMContexto.Embargo_MFM
                    join af in _FMContexto.Afiliado_MFM on e.CODAFILIADO equals af.CODAFILIADO
                    join ea in _FMContexto.EmbargoAplica_MFM on e.CODEMBARGO equals ea.CODEMBARGO into aplicas
                    from ea in aplicas.DefaultIfEmpty()
                    where af.NUMERODOCUMENTO == numDocumento
                    select new { e, ea }).ToList()
                    .Select(x => new InformacionEmbargosSXM { Embargo = x.e, EmbargoAplica = x.ea }).ToList();
        }

        /// <summary>
        /// Liquidation detail of the claim with the factor name and, when the row has a third party, its name.
        /// </summary>
        public List<LiquidacionSXMViewModel> SeleccionarLiquidacionSXM(decimal codPrestacion)
        {
            // Left join on factors keeps detail rows whose factor is not configured, leaving
            // Factor null for them.
            var detalle = (from l in _contexto.PrestacionLiquidacionDet_MPE
                           join f in _contexto.PrestacionFactor_MPE on l.CODFACTOR equals f.CODFACTOR into factores
                           from f in factores.DefaultIfEmpty()
                           where l.CODPRESTACION == codPrestacion
                           select new LiquidacionSXMViewModel
                           {
                               CodPrestacion = l.CODPRESTACION,
                               CodFactor = l.CODFACTOR,
                               Factor = f.FACTOR,
                               Valor = l.VALOR,
                               CodTercero = l.CODTERCERO
                           }).ToList();

            // Third-party names live in the FM context, so the distinct codes are collected first
            // and fetched in a single query.
            var codTerceros = detalle.Where(x => x.CodTercero.HasValue).Select(x => x.CodTercero.Value).Distinct().ToList();
            // The IN query gives one dictionary entry per third-party code found.
            var terceros = _FMContexto.Terceros_MFM.Where(t => codTerceros.Contains(t.CODTERCERO)).ToDictionary(t => t.CODTERCERO, t => t.TERCERO);
            // Rows with no code, or whose code has no third-party row, keep Tercero unset.
            foreach (var item in detalle.Where(x => x.CodTercero.HasValue && terceros.ContainsKey(x.CodTercero.Value)))
                item.Tercero = terceros[item.CodTercero.Value];

            return detalle;
        }

        /// <summary>
        /// Documents configured for the parent benefit type, benefit type and procedure (the given ones, or the claim's),
        /// with the loaded file (Existe 1) or not (Existe 0) and the criteria of every phase with what the claim meets.
        /// </summary>
        public List<PrestacionDocumentoOT> CargarDocumentos(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            // An explicit type wins over the claim's value, and 0 is used when neither exists. For
            // example, with codTipoTramite null and a claim procedure of 7, tipoTramite is 7; with
            // an unknown claim it becomes 0.
            var prestacion = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            decimal tipoPadre = codTipoPrestacionPadre ?? prestacion?.CODTIPOPRESTACIONPADRE ?? 0;
            decimal tipoPrestacion = codTipoPrestacion ?? prestacion?.CODTIPOPRESTACION ?? 0;
            decimal tipoTramite = codTipoTramite ?? prestacion?.CODTIPOTRAMITE ?? 0;

            // Configuration joined to document types, plus a left join to this claim's loaded
            // files. A type with two loaded files yields two rows, and one with none yields a row
            // whose pd is null.
            var lista = (from cf in _contexto.PrestacionOTConfigDoc_MPE
                         join td in _contexto.TipoDocumentoPre_MPE on cf.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in _contexto.PrestacionDocOT_MPE.Where(x => x.CODPRESTACION == codPrestacion) on cf.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where cf.CODTIPOPRESTACIONPADRE == tipoPadre && cf.CODTIPOPRESTACION == tipoPrestacion && cf.CODTIPOTRAMITE == tipoTramite
                         select new { cf, td, pd }).ToList();

            // Projection runs in memory, so Criterios issues one query per document row.
            return lista.Select(x => new PrestacionDocumentoOT
            {
                CodPrestacion = codPrestacion,
                CodTipoPrestacion = tipoPrestacion,
                CodTipoTramite = tipoTramite,
                CodTipoDocumento = x.cf.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                EsObligatorio = x.cf.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                CodPrestacionOTConfig = x.cf.CODPRESTACIONOTCONFIG,
                Criterios = (from c in _contexto.CriterioDocOT_MPE
                             join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODPRESTACIONOTCONFIG == x.cf.CODPRESTACIONOTCONFIG
                             select new CriterioDocumento_M
                             {
                                 // Cumple comes from the claim's recorded answer for that
                                 // document, criterion and phase; when there is no answer it is
                                 // the property type's default.
                                 CodPrestacion = codPrestacion,
                                 CodTipoDocumento = x.cf.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Fase = c.FASE,
                                 Cumple = _contexto.PresDocOTCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.cf.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == c.FASE).Select(y => y.CUMPLE).FirstOrDefault()
                             }).ToList()
            }).ToList();
        }
    }
}
