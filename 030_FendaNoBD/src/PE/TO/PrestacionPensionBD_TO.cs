/*
 * Reads and updates pension benefit records. It uses three Entity Framework contexts taken from
 * the Motor, plus an Oracle connection queried through Dapper, and opens short-lived
 * PEParticularContexto instances for connection strings that callers pass in. Lookups fetch one
 * row by key and return null when nothing matches. Two filter methods build the lists behind the
 * request screens, one by assembling SQL text for Dapper and one by composing LINQ over a view.
 * Each update loads a tracked row, changes its fields and calls SaveChanges on the same context
 * that loaded it.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Modelo.FM;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Motor.Certificado supplies the entity code and user name that scope the filter queries, so
    /// the certificate must be set before those methods are called.
    /// </summary>
    public class PrestacionPensionBD_TO : BaseBD
    {
        /// <summary>
        /// Holds the _MPE_TO entity sets, used by the private-fund inserts and deletes, the
        /// latest-info lookup, and the cuota parte and status-date updates.
        /// </summary>
        private readonly PEPrestacionContexto_TO _contexto;
        /// <summary>
        /// Holds the _MPE entity sets used by most lookups, both filter screens and the day-count
        /// updates.
        /// </summary>
        private readonly PEContexto _peContexto;
        /// <summary>
        /// Used only to look up affiliates by identity document.
        /// </summary>
        private readonly FMContexto _fmContexto;

        /// <summary>
        /// Built once in the constructor from the general connection string and used only by
        /// CargarFiltroValidacionDocumental; Dapper opens and closes a closed connection around
        /// each query.
        /// </summary>
        private readonly IDbConnection _dbConnection;
        public PrestacionPensionBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PEPrestacionContexto_TO;
            _dbConnection = new OracleConnection(motor.CadenaConexionGeneral);
            _peContexto = motor.PEContexto;
            _fmContexto = motor.FMContexto;
        }
        public TipoPension_MPE SeleccionarTipoPension(decimal codTipoPension)
        {
            return _peContexto.TipoPension_MPE.FirstOrDefault(x => x.CODTIPOPENSION == codTipoPension);
        }
        public PrestacionPension_MPE SeleccionarPrestacionPension(decimal codPrestacion)
        {
            return _peContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        /// <summary>
        /// Expects a row for codPrestacion to exist, because the loaded row is written without a
        /// null check. The desistance motive, observation, state code and local timestamp are saved
        /// together in one SaveChanges.
        /// </summary>
        public void ActualizarDesistimiento(decimal codPrestacion,
                                            decimal codMotivoDesistimiento,
                                            string obsDesistimiento)
        {

            var modelo = SeleccionarPrestacionPension(codPrestacion);
            modelo.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
            modelo.OBSDESISTIMIENTO = obsDesistimiento;
            modelo.CODESTADOPRESTACIONPENSION = 99;
            modelo.FECHAESTADO = DateTime.Now;
            _peContexto.SaveChanges();
        }
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _peContexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }
        public TipoTramitePension_MPE SeleccionarTipoTramite(decimal codTipoTramitePension)
        {
            return _peContexto.TipoTramitePension_MPE.FirstOrDefault(x => x.CODTIPOTRAMITEPENSION == codTipoTramitePension);
        }
        /// <summary>
        /// Builds SQL against FILTROPENSIONVALDOCUMENTOS_VPE and always restricts it to the
        /// certificate's entity. Each optional filter appends one AND clause and one bind
        /// parameter, so the text and the parameter set grow in step.
        /// </summary>
        public List<FiltroPensionItem_TO> CargarFiltroValidacionDocumental(FiltroPensionViewModel_TO filtro, bool validarUsuario, string estadosValidos)
        {
            var parametros = new DynamicParameters();

            var query = "SELECT * FROM FILTROPENSIONVALDOCUMENTOS_VPE FVD WHERE FVD.CODCONEXION = :codConexion";
            parametros.Add("codConexion", Motor.Certificado.Entidad);

            // When validarUsuario is true, only rows assigned to the current certificate user for
            // the documents stage are returned.
            if (validarUsuario)
            {
                query += " AND FVD.USUARIODOCUMENTOS = :usuarioDocumentos";
                parametros.Add("usuarioDocumentos", Motor.Certificado.Usuario);
            }

            if (filtro.CodSolicitante.HasValue)
            {
                query += " AND FVD.CODSOLICITANTE = :codSolicitante";
                parametros.Add("codSolicitante", filtro.CodSolicitante.Value);
            }

            if (filtro.CodEmpleado.HasValue)
            {
                query += " AND FVD.CODEMPLEADO = :codEmpleado";
                parametros.Add("codEmpleado", filtro.CodEmpleado.Value);
            }

            // estadosValidos is appended verbatim after the column name, so it must be text that
            // completes a predicate on the state column, such as "IN (1, 2)"; an empty or blank
            // value adds no state restriction.
            if (!string.IsNullOrWhiteSpace(estadosValidos))
                query += " AND FVD.CODESTADOPRESTACIONPENSION " + estadosValidos;

            // This can be combined with the estadosValidos clause, and then a row must satisfy
            // both conditions.
            if (filtro.CodEstadoSolicitud.HasValue)
            {
                query += " AND FVD.CODESTADOPRESTACIONPENSION = :codEstadoSolicitud";
                parametros.Add("codEstadoSolicitud", filtro.CodEstadoSolicitud.Value);
            }

            // A start date without an end date is given an end of the last day of next year. The
            // assignment writes back into filtro, so the caller sees the filled-in end date
            // afterwards.
            if (filtro.FechaIniSolicitud.HasValue)
            {

                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);

                query += " AND FVD.FECHASOLICITUD BETWEEN :fechaIniSolicitud AND :fechaFinSolicitud";
                parametros.Add("fechaIniSolicitud", filtro.FechaIniSolicitud.Value);
                parametros.Add("fechaFinSolicitud", filtro.FechaFinSolicitud.Value);
            }
            else if (filtro.FechaFinSolicitud.HasValue)
            {
                filtro.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);
                query += " AND FVD.FECHASOLICITUD BETWEEN :fechaIniSolicitud AND :fechaFinSolicitud";
                parametros.Add("fechaIniSolicitud", filtro.FechaIniSolicitud.Value);
                parametros.Add("fechaFinSolicitud", filtro.FechaFinSolicitud.Value);
            }

            if (filtro.CodTipoSolicitante.HasValue)
            {
                query += " AND FVD.CODTIPOSOLICITANTE = :codTipoSolicitante";
                parametros.Add("codTipoSolicitante", filtro.CodTipoSolicitante.Value);
            }

            if (filtro.CodTipoPension.HasValue)
            {
                query += " AND FVD.CODTIPOPENSION = :codTipoPension";
                parametros.Add("codTipoPension", filtro.CodTipoPension.Value);
            }

            // The sort column is unqualified; the view is the only table in the FROM clause, so it
            // resolves there.
            query += " ORDER BY FECHASOLICITUD";

            // Dapper maps result columns to FiltroPensionItem_TO properties by name; columns with
            // no matching property are ignored.
            var listado = _dbConnection.Query<FiltroPensionItem_TO>(query, parametros).ToList();

            return listado;
        }
        /// <summary>
        /// Composes filters over the PrestacionPension_MVPE view joined to Prestacion_MPE, which
        /// supplies the entity code. Every Where stays on IQueryable, so all the filters translate
        /// into one SQL query that runs at ToList.
        /// </summary>
        public List<FiltroPensionItem_TO> CargarFiltroGestionPension(FiltroPensionViewModel_TO filtro, bool validarUsuario, List<decimal> estadosValidos, decimal codEntidad)
        {
            var detalle = _peContexto.PrestacionPension_MVPE
                .Join(_peContexto.Prestacion_MPE, ce => ce.CODPRESTACION, p => p.CODPRESTACION,
                    (ce, p) => new
                    {
                        ce,
                        p
                    })
                .Where(x => x.p.CODENTIDAD == codEntidad)
                .Select(x => x.ce);

            // The cast to decimal? lets the column be compared directly with the nullable filter
            // value inside the expression tree.
            if (filtro.CodSolicitante.HasValue)
                detalle = detalle.Where(x => (decimal?)x.CODSOLICITANTE == filtro.CodSolicitante);

            // Restricts to rows whose substantiation user is the current certificate user.
            if (validarUsuario)
                detalle = detalle.Where(x => x.USUARIOSUSTANCIACION == Motor.Certificado.Usuario);

            // An empty list applies no state restriction; a non-empty list becomes an IN condition
            // on the state code.
            if (estadosValidos.Any())
                detalle = detalle.Where(x => estadosValidos.Contains(x.CODESTADOPRESTACIONPENSION));

            // Only this branch adds a date condition, so a filter that carries only an end date
            // adds no date restriction here. A missing end date is set to the last day of next
            // year and written back into filtro.
            if (filtro.FechaIniSolicitud.HasValue)
            {
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);

                detalle = detalle.Where(x => x.FECHASOLICITUD >= filtro.FechaIniSolicitud && x.FECHASOLICITUD <= filtro.FechaFinSolicitud);
            }

            if (filtro.CodEstadoSolicitud.HasValue)
                detalle = detalle.Where(x => (decimal?)x.CODESTADOPRESTACIONPENSION == filtro.CodEstadoSolicitud);

            if (filtro.CodTipoSolicitante.HasValue)
                detalle = detalle.Where(x => (decimal?)x.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante);

            if (filtro.CodTipoPension.HasValue)
                detalle = detalle.Where(x => (decimal?)x.CODTIPOPENSION == filtro.CodTipoPension);

            // The query runs here. Rows with a null request date are dropped in memory, and the
            // rest are sorted by ORDENTUTELA first and then by request date.
            var listado = detalle.ToList();

            listado = listado.Where(x => x.FECHASOLICITUD != null).ToList();

            listado = listado.OrderBy(x => x.ORDENTUTELA).ThenBy(x => x.FECHASOLICITUD).ToList();

            return listado.Select(p =>
            {
                // The item's request type is replaced by the fixed text "Trámite por Tutela" when
                // ORDENTUTELA is 1. A null CODCERTIFICACION becomes 0, and the date of the
                // radicado is exposed as FechaRespuesta.
                var item = new FiltroPensionItem_TO
                {
                    CodPrestacion = p.CODPRESTACION,
                    CodEstadoPrestacionPension = p.CODESTADOPRESTACIONPENSION,
                    CodTipoTramitePension = p.CODTIPOTRAMITEPENSION,
                    Estado = p.ESTADOPRESTACIONPENSION,
                    TipoTramite = p.ORDENTUTELA == 1 ? "Trámite por Tutela" : p.TIPOTRAMITEPENSION,
                    TipoPrestacion = p.TIPOPENSION,
                    SubTipoPension = p.SUBTIPOPENSION,
                    CodSolicitante = p.CODSOLICITANTE,
                    TipoSolicitante = p.TIPOSOLICITANTE,
                    Solicitante = p.SOLICITANTE,
                    FechaSolicitud = p.FECHASOLICITUD,
                    FechaRespuesta = p.FECHARADICADO,
                    NumeroRadicado = p.NUMERORADICADO,
                    SemanasCotizadas = p.SEMANASCOTIZADAS,
                    UsuarioDocumentos = p.USUARIODOCUMENTOS,
                    UsuarioSustanciacion = p.USUARIOSUSTANCIACION,
                    CodCertificacion = p.CODCERTIFICACION ?? 0,
                    Terminos = p.TERMINOS,
                    OrdenTramite = p.ORDENGESTION,
                    EsSolicitudSustanciacion = p.ESSOLICITUDSUSTITUCION,
                    OrdenTutela = p.ORDENTUTELA,
                    EstadoNotificacion = p.ESTADONOTIFICACION,
                    ActoFlujo = p.ACTOFLUJO
                };
                return item;

            }).ToList();
        }
        /// <summary>
        /// Opens a context on the given connection string just for this lookup. The returned entity
        /// is no longer tracked once the using block disposes the context, so changes to it are not
        /// saved by this class.
        /// </summary>
        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion, string cadenaConexion)
        {
            using (var pe = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return pe.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            }
        }

        public SubTipoPension_MPE SeleccionarSubTipoPension(decimal codSubTipoPension)
        {
            return _peContexto.SubTipoPension_MPE.FirstOrDefault(x => x.CODSUBTIPOPENSION == codSubTipoPension);
        }

        /// <summary>
        /// Returns every row of the table, with no filter.
        /// </summary>
        public List<PensionTipoCondicion_MPE> SeleccionarPensionTipoCondicion()
        {
            return _peContexto.PensionTipoCondicion_MPE.ToList();
        }

        /// <summary>
        /// Like SeleccionarVinculacion, this builds and disposes its own context for each call.
        /// </summary>
        public Empleado_M SeleccionarEmpleado(decimal codEmpleado, string cadenaConexion = "")
        {
            using (var pe = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return pe.Empleado_M.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
            }
        }

        /// <summary>
        /// Joins each fund period to its fund name. When fechaDesde is given, only periods ending
        /// after that date are kept; when it is null, every period for the prestacion is returned.
        /// </summary>
        public List<HistoriaFondoPrivado_M_TO> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            var listado = (from pf in _peContexto.PensionFondoPrivado_MPE
                           join f in _peContexto.FondoPrivado_MPE on pf.CODFONDOPRIVADO equals f.CODFONDOPRIVADO
                           where pf.CODPRESTACION == codPrestacion
                           && (!fechaDesde.HasValue || pf.FECHAFIN > fechaDesde)
                           select new HistoriaFondoPrivado_M_TO
                           {
                               CodPensionFondoPrivado = pf.CODPENSIONFONDOPRIVADO,
                               CodPrestacion = pf.CODPRESTACION,
                               CodFondoPrivado = pf.CODFONDOPRIVADO,
                               FechaIni = pf.FECHAINI,
                               FechaFin = pf.FECHAFIN,
                               Dias = pf.DIAS,
                               FondoPrivado = f.FONDOPRIVADO,
                               Semanas = pf.SEMANAS,
                               Salario = pf.SALARIO,
                               DiasDivididos = pf.DIASDIVIDIDOS
                           }).ToList();
            return listado;
        }
        /// <summary>
        /// Chooses the user to assign work to: active users holding the permission on the object,
        /// with the object name matched as given or in upper case. The query counts each user's
        /// prestaciones under codPensionAsignacion, sorts ascending by the count that passes the
        /// state filter, and returns the first user. It returns null when no user qualifies, and
        /// the order of users with equal counts is not fixed.
        /// </summary>
        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codPensionAsignacion, string cadenaConexion = "")
        {
            // A new connection is created for each call from the supplied connection string, and
            // the shared _dbConnection is not used.
            var conexion = new OracleConnection(cadenaConexion);


            var parametros = new DynamicParameters();
            parametros.Add("objeto", objeto);
            parametros.Add("objetoMayusculas", objeto.ToUpper());
            parametros.Add("permiso", permiso);
            parametros.Add("codPensionAsignacion", codPensionAsignacion);
            // The states are written inline as a comma-separated list, so the list [3, 5] gives "
            // AND PP.CODESTADOPRESTACIONPENSION IN (3,5)". With an empty list the occupied count
            // equals the total count.
            var filtroEstados = estadosValidos.Any() ? $" AND PP.CODESTADOPRESTACIONPENSION IN ({string.Join(",", estadosValidos)})" : "";

            var query = $@"SELECT T.USUARIO FROM (
                         SELECT
        		RU.USUARIO,
        		SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL{filtroEstados} THEN 1 ELSE 0 END) CANTIDADOCUPADAS,
                         SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDADTOTAL
                         FROM (
                             SELECT DISTINCT RU.USUARIO 
                             FROM ACCIONOBJETO_TH AO
                             INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                             INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                             INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                             WHERE (AO.OBJETO = :objeto OR AO.OBJETO = :objetoMayusculas)
                             AND AO.PERMISO = :permiso
                             AND U.INACTIVO = 'N'
                         ) RU
                         LEFT JOIN PENSIONASIGNACIONDET_TPE PD
                             ON RU.USUARIO = PD.USUARIO
        			AND PD.CODPENSIONASIGNACION = :codPensionAsignacion
                         LEFT JOIN PRESTACIONPENSION_TPE PP
                             ON PD.CODPRESTACION = PP.CODPRESTACION
                         GROUP BY RU.USUARIO
                     ) T
                     ORDER BY
        	T.CANTIDADOCUPADAS";

            // The query selects only the USUARIO column, which Dapper maps to a sequence of
            // strings.
            var listado = conexion.Query<string>(query, parametros);
            return listado.FirstOrDefault();
        }
        /// <summary>
        /// Returns the PrestacionPension rows for every prestacion whose parent Prestacion belongs
        /// to the employee, and an empty list when there are none.
        /// </summary>
        public List<PrestacionPension_MPE> SeleccionarPrestacionXEmpleado(decimal codEmpleado)
        {
            var listado = (from pe in _peContexto.Prestacion_MPE
                           join pp in _peContexto.PrestacionPension_MPE on pe.CODPRESTACION equals pp.CODPRESTACION
                           where pe.CODEMPLEADO == codEmpleado
                           select pp).ToList();
            return listado;
        }

        /// <summary>
        /// Expects the row to exist, because the loaded row is written without a null check.
        /// </summary>
        public void GuardarDiasTotal(decimal codprestacion, decimal dias)
        {
            var modelo = _peContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codprestacion);
            modelo.DIASCOTIZADOSTOTAL = dias;
            _peContexto.SaveChanges();
        }
        public PensionFondoPrivado_MPE SeleccionarPensionFondoPrivado(decimal codPensionFondoPrivado)
        {
            return _peContexto.PensionFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
        }

        /// <summary>
        /// Stores the remainder of the days rather than the given value: with DIAS 300 and
        /// diasDivididos 120, DIASDIVIDIDOS becomes 180. An unknown code saves nothing.
        /// </summary>
        public void ActualizarPensionFondoDiasDivididos(decimal codPensionFondoPrivado, int diasDivididos)
        {
            var modelo = _peContexto.PensionFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            if (modelo != null)
            {
                modelo.DIASDIVIDIDOS = modelo.DIAS - diasDivididos;
                _peContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Reads and saves through _peContexto, and expects the prestacion to exist. A null total
        /// is stored as null.
        /// </summary>
        public void ActualizarPensionDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados, PEPrestacionContexto_TO contexto = null)
        {
            var modelo = SeleccionarPrestacionPension(codPrestacion);
            modelo.TOTALDIASPRIVADOS = totalDiasPrivados;
            _peContexto.SaveChanges();
        }

        public Modelo.FM.Afiliado_MFM SeleccionarUltimaAfiliacion(decimal codTipoDocumento, string numeroDocumento)
        {
            // All matches are loaded, then the highest CODAFILIADO is returned, or null when there
            // is none.
            var resultado = _fmContexto.Afiliado_MFM
                .Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento)
                ?.OrderByDescending(x => x.CODAFILIADO)
                ?.ToList()?.FirstOrDefault();

            return resultado;
        }
        /// <summary>
        /// Among the employee's rows this returns the one with the highest CODPRESTACION, or null
        /// when the employee has none.
        /// </summary>
        public PrestacionInfo_MPE_TO SeleccionarPrestacionInfoXEmpleado(decimal codEmpleado)
        {
            return _contexto.PrestacionInfo_MPE.OrderByDescending(o => o.CODPRESTACION).FirstOrDefault(s => s.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// The key is the current maximum plus one, so a maximum of 41 gives 42, and an empty table
        /// gives 1. It is assigned before Add so that the inserted row carries it.
        /// </summary>
        public void GuardarPensionFondoPrivado(PensionFondoPrivado_MPE_TO modelo)
        {
            decimal consecutivo = 0;
            if (_contexto.PensionFondoPrivado_MPE.Any())
                consecutivo = _contexto.PensionFondoPrivado_MPE.Max(x => x.CODPENSIONFONDOPRIVADO);

            modelo.CODPENSIONFONDOPRIVADO = ++consecutivo;
            _contexto.PensionFondoPrivado_MPE.Add(modelo);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// An unknown code is a no-op, and nothing is saved.
        /// </summary>
        public void EliminarPensionFondoPrivado(decimal codPensionFondoPrivado)
        {
            var modelo = _contexto.PensionFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            if (modelo != null)
            {
                _contexto.PensionFondoPrivado_MPE.Remove(modelo);
                _contexto.SaveChanges();
            }

        }

        /// <summary>
        /// The filter runs in the database, and the second ToList returns a copy of the
        /// materialized list.
        /// </summary>
        public List<PensionFondoPrivado_MPE_TO> CargarPensionFondosPrivados(decimal codPrestacion)
        {
            var detalle = _contexto.PensionFondoPrivado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            return detalle.ToList();
        }

        /// <summary>
        /// Needs both codes to match and returns the first such row, or null when there is none.
        /// </summary>
        public SubTipoXTipoPension_MPE_TO ObtenerSubTipoXTipoPension(decimal codTipoPension, decimal codTipoPensionPensionado)
        {
            return _contexto.SubTipoXTipoPension_MPE
                .FirstOrDefault(x => x.CODTIPOPENSION == codTipoPension && x.CODPENSIONTIPOPENSIONADO == codTipoPensionPensionado);
        }

        public List<PensionSustitucion_TO> ObtenerPensionSustitucionPrevia(string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoprestacion = null)
        {
            var pensionessustitucion = new List<PensionSustitucion_TO>();
            return pensionessustitucion;
        }

        /// <summary>
        /// An unknown prestacion is ignored; otherwise the flag is stored as passed.
        /// </summary>
        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, string esCuotaParte)
        {
            var modelo = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (modelo != null)
            {
                modelo.ESCUOTAPARTE = esCuotaParte;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// FECHACORTE is set to the same value as FECHASTATUS. A null fechaPrescripcion clears the
        /// stored prescription date, and a missing row leaves everything unchanged.
        /// </summary>
        public void ActualizarFechaStatus(decimal codPrestacion, DateTime fechaStatus, DateTime fechaEfectividad, DateTime? fechaPrescripcion)
        {
            var modelo = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (modelo != null)
            {
                modelo.FECHASTATUS = fechaStatus;
                modelo.FECHACORTE = fechaStatus;
                modelo.FECHAEFECTIVIDAD = fechaEfectividad;
                modelo.FECHAPRESCRIPCION = fechaPrescripcion;
                _contexto.SaveChanges();
            }
        }
    }
}
