/*
 * Reads pension benefit (prestación) data from Oracle in two ways: EF Core queries over three
 * contexts taken from the Motor, and Dapper calls through GetDAO to stored procedures, database
 * functions, tables and views. Most methods look up one record or list by a prestación code and
 * return null or an empty list when nothing matches. CargarFiltroSXM is the one method that does
 * more than fetch: it runs a search procedure and then filters the rows in memory by the caller's
 * role and a set of allowed states. The class only reads the contexts it receives, and none of the
 * shown methods depends on another having run first.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {
        /// <summary>
        /// EF Core context for the PE entities, used by most lookups in this class.
        /// </summary>
        private readonly PEContexto _contexto;
        /// <summary>
        /// Context used for the pensioner data and the pension management row of a prestación.
        /// </summary>
        private readonly PensionadoContexto _pensionadoContexto;
        /// <summary>
        /// Context used only by FechaAfiliacionFondo to read VinculacionVP.
        /// </summary>
        private readonly FMContexto _FMContexto;

        /// <summary>
        /// Takes the three contexts from the same Motor that is handed to the base class, so the EF
        /// queries here and the Dapper calls through GetDAO come from one Motor.
        /// </summary>
        public PrestacionSXMBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _pensionadoContexto = motor.PensionadoContexto;
            _FMContexto = motor.FMContexto;
        }

        #region Lista Filtro Otorgamiento        
        /// <summary>
        /// Runs SP_FILTROOTRV with the search fields and returns its cursor rows, then keeps only
        /// those allowed for the caller's role and the estadosValidos list.
        /// </summary>
        public async Task<IList<FiltroPensionOTReverso>> CargarFiltroSXM(FiltroOTViewModel filtro,
            bool esCoordinador, List<decimal> estadosValidos)
        {
            // Each value travels with an explicit OracleDbType, and pCursor is the output
            // RefCursor whose rows Dapper maps to FiltroPensionOTReverso.
            var parameters = new
            {
                pTipoPension = new { Value = filtro.tipoPension, OracleDbType = (int)OracleDbType.NVarchar2 },
                pDocIdentidad = new { Value = filtro.nroIdentificacion, OracleDbType = (int)OracleDbType.NVarchar2 },
                pNumeroRadicacion = new { Value = filtro.numRadicado, OracleDbType = (int)OracleDbType.NVarchar2 },
                pApPaterno = new { Value = filtro.apPaterno, OracleDbType = (int)OracleDbType.NVarchar2 },
                pApMaterno = new { Value = filtro.apMaterno, OracleDbType = (int)OracleDbType.NVarchar2 },
                pNombre = new { Value = filtro.nombre, OracleDbType = (int)OracleDbType.NVarchar2 },
                pCheckRechazado = new { Value = filtro.checkRechazado, OracleDbType = (int)OracleDbType.Int32 },
                pUsuario = new { Value = filtro.usuarioRegistro, OracleDbType = (int)OracleDbType.NVarchar2 },
                pEstado = new { Value = filtro.estadoPrestacion, OracleDbType = (int)OracleDbType.NVarchar2 },
                pFiltrado = new { Value = filtro.filtrado, OracleDbType = (int)OracleDbType.Int32 },
                pValidaContexto = new { Value = filtro.validaContexto, OracleDbType = (int)OracleDbType.Int32 },
                pTipoTiempo = new { Value = filtro.tipotiempo, OracleDbType = (int)OracleDbType.NVarchar2 },  // Req. 16 Trámites Vencidos
                pEsCoordinador = new { Value = esCoordinador ? 1 : 0, OracleDbType = (int)OracleDbType.Int32 },
                pCodEntidad = new { Value = filtro.codEntidad, OracleDbType = (int)OracleDbType.Decimal },
                pCodFondo = new { Value = filtro.codFondo, OracleDbType = (int)OracleDbType.Decimal },
                pFecPresentacionIni = new { Value = filtro.fecPresentacionIni, OracleDbType = (int)OracleDbType.Date },
                pFecPresentacionFin = new { Value = filtro.fecPresentacionFin, OracleDbType = (int)OracleDbType.Date },
                pTipoLiquidacion = new { Value = filtro.tipoLiquidacion ?? null, OracleDbType = (int)OracleDbType.NVarchar2 },
                pCursor = new { OracleDbType = (int)OracleDbType.RefCursor, Direction = ParameterDirection.Output }
            };

            // The placeholders in this anonymous PL/SQL block are listed in the same order as the
            // members of parameters, ending with the output cursor, so a new argument has to be
            // added in both places.
            var sql = string.Concat(@"BEGIN SP_FILTROOTRV(",
                                                 ":pTipoPension," +
                                                 ":pDocIdentidad," +
                                                 ":pNumeroRadicacion," +
                                                 ":pApPaterno," +
                                                 ":pApMaterno," +
                                                 ":pNombre," +
                                                 ":pCheckRechazado," +
                                                 ":pUsuario," +
                                                 ":pEstado," +
                                                 ":pFiltrado," +
                                                 ":pValidaContexto," +
                                                 ":pTipoTiempo," +
                                                 ":pEsCoordinador," +
                                                 ":pCodEntidad," +
                                                 ":pCodFondo," +
                                                 ":pFecPresentacionIni," +
                                                 ":pFecPresentacionFin," +
                                                 ":pTipoLiquidacion," +
                                                 ":pCursor); END;");
            var items = await GetDAO().QueryAsync<FiltroPensionOTReverso>(
                            sql, parameters);

            // The state filter is applied in memory after the procedure returns, so every matching
            // row is first read from the database.
            return items.Where(item => {
                // A coordinator keeps only rows whose ESTADO is in estadosValidos. Anyone else
                // keeps rows whose ESTADO is outside the list and not 150, plus rows with state
                // 150 when the list contains 150 and CONTEXTO is "PE". With estadosValidos {100,
                // 150}, a coordinator sees states 100 and 150 but not 120. A non-coordinator sees
                // 120, does not see 100, and sees 150 only with context "PE".
                return (esCoordinador && estadosValidos.Contains(Convert.ToDecimal(item.ESTADO))) 
                    || (!esCoordinador && !estadosValidos.Contains(Convert.ToDecimal(item.ESTADO)) && item.ESTADO != 150) 
                    || (!esCoordinador && estadosValidos.Contains(150) && item.ESTADO == 150 && item.CONTEXTO == "PE");
            }).ToList();
        }
        #endregion

        #region Otorgamiento
		
		/// <summary>
        /// Obtiene la prestación de otorgamiento
        /// </summary>
        /// <param name="codPrestacion">Id de la prestación</param>
        public async Task<PrestacionOT_VPE> SeleccionarPrestacionOT(decimal codPrestacion)
        {
            // SingleOrDefaultAsync returns null when no row matches and throws when more than one
            // row has this code.
            return await _contexto.PrestacionOT_VPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        /// <summary>
        /// FirstOrDefaultAsync does not fail when several rows share the identifier; it returns one
        /// of them, or null.
        /// </summary>
        public async Task<PensionadoOTDatos> ObtenerPensionadoSXMDatos(decimal identificador)
        {
            return await _pensionadoContexto.PensionadoOTDatos
                .FirstOrDefaultAsync(x => x.IDENTIFICADOR == identificador);
        }

		/// <summary>
        /// Obtiene la gestion de una prestación
        /// </summary>
        /// <param name="codPrestacion">Id de la prestación</param>
        public async Task<PrestacionOTPen_MPE> SeleccionarPrestacionOTPen(decimal codPrestacion)
        {
            // Reads from the pensioner context rather than _contexto; null if absent, and an
            // exception if the code is duplicated.
            return await _pensionadoContexto.PrestacionOTPen_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));

        }

        public async Task<PrestacionOTAux_MPE> SeleccionarPrestacionOTAux(decimal codPrestacion)
        {
            // Same single-row lookup as the other SeleccionarPrestacionOT* methods, here for the
            // auxiliary record.
            return await _contexto.PrestacionOTAux_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTCes_MPE> SeleccionarPrestacionOTCes(decimal codPrestacion)
        {
            // Single-row lookup of the cesantía record for the prestación, or null.
            return await _contexto.PrestacionOTCes_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

		/// <summary>
        /// Selecciona la lista de pasos de un procesos
        /// </summary>
        /// <param name="codPrestacion">Id de la prestación</param>
        /// <returns>Lista de procesos</returns>
        public async Task<List<ProcesoPrestacionOT_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            // Returns every process step of the prestación in the order the database yields them,
            // because no ordering is applied here.
            return await _contexto.ProcesoPrestacionOT_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .ToListAsync();
        }

		/// <summary>
        /// Selecciona un paso del proceso
        /// </summary>
        /// <param name="codProcesoPrestacion">Id del paso del proceso</param>
        /// <returns>Paso del proceso</returns>
        public async Task<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacionOT(decimal codProcesoPrestacion)
        {
            // Looks up by the step's own key rather than the prestación code; null if not found.
            return await _contexto.ProcesoPrestacionOT_MPE.SingleOrDefaultAsync(x => x.CODPROCESOPRESTACION.Equals(codProcesoPrestacion));
        }

        /// <summary>
        /// Matches entity, employer and link number together and returns that link's affiliation
        /// date. The result is null when no row matches.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            // Projecting to FECAFILIACION before FirstOrDefaultAsync reads only that column.
            return await _FMContexto.VinculacionVP
                .Where(x => x.CODENTIDAD == codEntidad && x.CODEMPLEADOR == codEmpleado && x.NUMVINCULACION == numVinculacion)
                .Select(x => x.FECAFILIACION)
                .FirstOrDefaultAsync();
        }

        #region Otorgamiento / DevolverMobile / Calificar

        /// <summary>
        /// Runs synchronously, unlike most methods here, and returns the first matching
        /// representative or null.
        /// </summary>
        public PrestacionOTRepresenta_MPE ObtenerRepresentanteLegal(decimal codPrestacion)
        {
            // FirstOrDefault means several representatives for one prestación do not raise an
            // error.
            return _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        public async Task<PrestacionOTFallo_M> SeleccionarOTFallo(decimal codPrestacion)
        {
            // Null when the prestación has no ruling row; more than one row throws.
            return await _contexto.PrestacionOTFallo_M.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        /// <summary>
        /// Asks the database function EDADCERTIFICACIONREQ whether certification is required for
        /// this benefit type and procedure type, and turns its numeric answer into a bool.
        /// </summary>
        public async Task<bool> ValidarCertificacionReq(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var param = new
            {
                pCodTipoPrestacion = new
                {
                    Value = codTipoPrestacion,
                    OracleDbType = (int)OracleDbType.Decimal,
                    Direction = ParameterDirection.Input
                },
                pCodTipoTramite = new
                {
                    Value = codTipoTramite,
                    OracleDbType = (int)OracleDbType.Decimal,
                    Direction = ParameterDirection.Input
                }
            };

            // Selecting from DUAL yields one row holding the function's result.
            var sql = "SELECT PE.NBU.EDADCERTIFICACIONREQ(:pCodTipoPrestacion, :pCodTipoTramite) AS RESULTADO FROM DUAL";

            // FirstOrDefault gives 0 if no row comes back, which the next line reads as false.
            var valor = (await GetDAO().QueryAsync<decimal>(sql, param)).FirstOrDefault();
            // Any non-zero value counts as required; for example 1 gives true and 0 gives false.
            return valor != 0;
        }

        /// <summary>
        /// Synchronous inner join of manual factor values with the factor catalog on CODFACTOR, so
        /// each row carries both the factor name and its manual value.
        /// </summary>
        public List<FactorManualRef_M> SeleccionarFactorManualRefLista(decimal codPrestacion)
        {
            // Because this is an inner join, a manual value whose CODFACTOR has no catalog row is
            // left out, and a CODFACTOR appearing twice in the catalog yields two rows.
            var datos = _contexto.FactorManualRef_MPE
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

            return datos;
        }

        public async Task<string> TipoPresXCodTipoPrestacion(decimal codTipoPrestacion)
        {
            // The parameter name codigoPrestacion must match the :codigoPrestacion placeholder in
            // the query.
            var parametros = new { codigoPrestacion = new { Value = codTipoPrestacion, OracleDbType = (int)OracleDbType.Decimal, Direction = ParameterDirection.Input } };
            var consulta = @"SELECT TIPOSIMULACION FROM PRESTTIPOTRAMITE_MPE WHERE CODTIPOPRESTACION = :codigoPrestacion";
            var resultado = await GetDAO().QueryAsync<string>(consulta, parametros);
            // Returns null when the benefit type has no row. The query has no ORDER BY, so if
            // several rows match, which TIPOSIMULACION comes back is not fixed.
            return resultado.FirstOrDefault();
        }

		/// <summary>
        /// Selecciona el log del proceso de una prestación
        /// </summary>
        /// <param name="codPrestacion">Id de la prestación</param>
        /// <returns>Lista de registros del log</returns>
        public async Task<List<LogProcesoOT_MPE>> SeleccionarLogProceso(decimal codPrestacion)
        {
            // Sorting by CODPROCESOPRESTACION keeps the log in process-step order.
            return await _contexto.LogProcesoOT_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .OrderBy(x => x.CODPROCESOPRESTACION)
                .ToListAsync();
        }

        /// <summary>
        /// Reads a previous-request row from the PRESTACIONPREVIAS_VPE view by ID and TIPO, or
        /// null.
        /// </summary>
        public async Task<PrestacionPrevias_VPE> ObtenerDatosSolicitudPrestacion(decimal codPrestacionRef, string tipo)
        {
            var query = "SELECT * FROM PRESTACIONPREVIAS_VPE WHERE ID = :codPrestacionRef AND TIPO = :tipo";
            
            // codPrestacionRef uses the Value/OracleDbType wrapper, while tipo is passed as a
            // plain string and its database type is left to inference.
            var parameters = new
            {
                codPrestacionRef = new
                {
                    Value = codPrestacionRef,
                    OracleDbType = (int)OracleDbType.Decimal
                },
                tipo = tipo
            };

			return await GetDAO().QueryFirstOrDefaultAsync<PrestacionPrevias_VPE>(query, parameters);
        }

		/// <summary>
        /// Selecciona el usuario/rol asignado
        /// </summary>
        /// <param name="codPrestacion">Id de la prestación</param>
        /// <returns>Cadena</returns>
        public async Task<string> SelecionarUsuarioAsignado(decimal codPrestacion)
        {
            // Delegates the choice of assigned user or role to the database function
            // USUARIOASIGNADOPRESTACION.
            var sql = @"SELECT PE.NBU.USUARIOASIGNADOPRESTACION(:codPrestacion) FROM DUAL";
            var parametros = new { codPrestacion = new { Value = codPrestacion, OracleDbType = (int)OracleDbType.Decimal, Direction = ParameterDirection.Input } };

            // QueryFirstAsync needs at least one row, which selecting from DUAL supplies; the
            // string is null if the function returns NULL.
            var resultado = await GetDAO().QueryFirstAsync<string>(sql, parametros);
            return resultado;
        }

        #endregion

		/// <summary>
        /// Obtiene la prestación
		/// </summary>
        /// <param name="codPrestacion">Id de la prestación cualquiera sea su estado</param>
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            // Reads the base prestación row whatever its state; null if absent, and an exception
            // if the code is duplicated.
            return await _contexto.Prestacion_MPE.SingleOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));
        }

        /// <summary>
        /// Reads ID, PORCENTAJE and DEVENGUE from PEREQSUS for the given prestación, mapping
        /// ID_PRESTACION to ID.
        /// </summary>
        public async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacion, string origen)
        {
            var param = new
            {
                pcodPrestacion = new { Value = codPrestacion, OracleDbType = (int)OracleDbType.Decimal, Direction = System.Data.ParameterDirection.Input },
                porigen = new { Value = origen, OracleDbType = (int)OracleDbType.NVarchar2, Direction = System.Data.ParameterDirection.Input },
                p_cursor = new OracleDynamicParameters("p_cursor", null, OracleDbType.RefCursor, System.Data.ParameterDirection.Output)
            };

            // Only :pcodPrestacion appears in this query, so the row is found by the prestación
            // code alone.
            var sql = @"
              SELECT ID_PRESTACION ID,  PORCENTAJE, DEVENGUE
              FROM PEREQSUS
              WHERE ID_PRESTACION = :pcodPrestacion";

            // Null when PEREQSUS has no row for the code; with several rows, the first one
            // returned is used.
            return await GetDAO().QueryFirstOrDefaultAsync<PensionSustitucion_MPE>(sql, param);

        }

        /// <summary>
        /// Overload that takes only the reference code and runs the same PEREQSUS query with it.
        /// </summary>
        public async Task<PensionSustitucion_MPE> ObtenerSustitucion(decimal codPrestacionRef)
        {
            var param = new
            {
                pcodPrestacionRef = new { Value = codPrestacionRef, OracleDbType = (int)OracleDbType.Decimal, Direction = System.Data.ParameterDirection.Input },
                p_cursor = new OracleDynamicParameters("p_cursor", null, OracleDbType.RefCursor, System.Data.ParameterDirection.Output)
            };

            var sql = @"
              SELECT ID_PRESTACION ID,  PORCENTAJE, DEVENGUE
              FROM PEREQSUS
              WHERE ID_PRESTACION = :pcodPrestacionRef";

            // Same mapping and null-on-missing result as the other overload.
            return await GetDAO().QueryFirstOrDefaultAsync<PensionSustitucion_MPE>(sql, param);

        }

		/// <summary>
        /// Obtiene la lista de motivos
        /// </summary>
        /// <param name="codTipoPrestacionPadre">Código del tipo de prestación padre</param>
        /// <param name="codTipoPrestacion">Código del tipo de prestación</param>
        /// <param name="codTipoTramite">Código del tipo de trámite</param>
        /// <returns>Lista de motivos</returns>
        public async Task<List<PrestacionOTMotivo_VPE>> ObtenerListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // All three type codes must match at once, so the list holds only motives for that
            // exact parent, child and procedure type.
            var query = "SELECT * FROM PRESTACIONOTMOTIVO_VPE WHERE CODTIPOPRESTACIONPADRE = :codTipoPrestacionPadre AND CODTIPOPRESTACION = :codTipoPrestacion AND CODTIPOTRAMITE = :codTipoTramite";

            var parameters = new
            {
                codTipoPrestacionPadre = new
                {
                    Value = codTipoPrestacionPadre,
                    OracleDbType = (int)OracleDbType.Decimal
                },
                codTipoPrestacion = new
                {
                    Value = codTipoPrestacion,
                    OracleDbType = (int)OracleDbType.Decimal
                },
                codTipoTramite = new
                {
                    Value = codTipoTramite,
                    OracleDbType = (int)OracleDbType.Decimal
                }
            };

            // The enumerable from Dapper is turned into a List, and an empty result gives an empty
            // list rather than null.
            return (await GetDAO().QueryAsync<PrestacionOTMotivo_VPE>(query, parameters)).ToList();
        }

        public async Task<List<PresOTTipoCes_TPE>> ObtenerListaTipoCesantia()
        {
            // Loads the whole cesantía type catalog without filtering.
            return await _contexto.PresOTTipoCes_TPE.ToListAsync();
        }

        public async Task<List<PresOTCesMotivo_TPE>> ObtenerListaMotivoCesantia()
        {
            // Loads the whole cesantía motive catalog without filtering.
            return await _contexto.PresOTCesMotivo_TPE.ToListAsync();
        }

        /// <summary>
        /// Gets the settlement rows of a prestación from SP_OBTENERLIQUIDACIONOTV, whose results
        /// come through the output cursor pcursor.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacion(decimal codPrestacion)
        {
            var param = new
            {
                pcodPrestacion = new { Value = codPrestacion, OracleDbType = (int)OracleDbType.Decimal, Direction = ParameterDirection.Input },
                pcursor = new { Value = 0, OracleDbType = (int)OracleDbType.RefCursor, Direction = ParameterDirection.Output }
            };

            // Only the procedure name is sent as command text; the input code and the output
            // cursor go in param.
            var sql = "SP_OBTENERLIQUIDACIONOTV";

            return (await GetDAO().QueryAsync<LiquidacionOTViewModel>(sql, param)).ToList();
        }

        /// <summary>
        /// Same procedure and parameters as ObtenerLiquidacion, except that the DAO is obtained
        /// with true and the connection string given by the caller.
        /// </summary>
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacionRef(string cadenaConexionParticular, decimal codPrestacion)
        {
            var param = new
            {
                pcodPrestacion = new { Value = codPrestacion, OracleDbType = (int)OracleDbType.Decimal, Direction = ParameterDirection.Input },
                pcursor = new { Value = 0, OracleDbType = (int)OracleDbType.RefCursor, Direction = ParameterDirection.Output }
            };
            var sql = "SP_OBTENERLIQUIDACIONOTV";

            // The connection string is passed straight to GetDAO, so the caller decides which
            // database this query reaches.
            return (await GetDAO(true, cadenaConexionParticular).QueryAsync<LiquidacionOTViewModel>(sql, param)).ToList();
        }

		/// <summary>
        /// Lista beneficiarios de la solicitud de pensión
        /// </summary>
        /// <param name="codPrestacion">Id de la prestación</param>
        /// <returns>Lista de beneficiarios</returns>
        public async Task<List<PrestacionOTBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {
            // p_codPrestacion is the input key and p_cursor the output RefCursor whose rows become
            // PrestacionOTBeneficiario_L items.
            var parameters = new
            {
                p_codPrestacion = new
                {
                    Value = codPrestacion,
                    OracleDbType = (int)OracleDbType.Decimal,
                    Direction = System.Data.ParameterDirection.Input
                },
                p_cursor = new
                {
                    OracleDbType = (int)OracleDbType.RefCursor,
                    Direction = System.Data.ParameterDirection.Output
                }
            };

            var sql = "SP_LISTARBENEFICIARIOSOTV";

            // The result is a List; a prestación with no beneficiaries gives an empty list.
            return (await GetDAO().QueryAsync<PrestacionOTBeneficiario_L>(sql, parameters)).ToList();
        }

        public async Task<PrestacionLiquidacion_MPE> SeleccionarLiquidacionItemActual(decimal codPrestacion)
        {
            // FirstOrDefaultAsync picks one settlement row when several share the code; which one
            // is not fixed, since no ordering is applied.
            return await _contexto.PrestacionLiquidacion_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion)  );
        }

        /// <summary>
        /// Returns the settlement detail rows of the prestación whose CODFACTOR is in
        /// codFactorLista.
        /// </summary>
        public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetActual(decimal codPrestacion, List<string> codFactorLista)
        {
            // The Contains call filters by the given factor codes, so an empty codFactorLista
            // returns no rows.
            return await _contexto.PrestacionLiquidacionDet_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion) && codFactorLista.Contains(x.CODFACTOR))
                .ToListAsync();
        }
        #endregion
    }

}
