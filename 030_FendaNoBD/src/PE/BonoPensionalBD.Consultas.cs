/*
 * Reads and writes pension bond claims: the filter lists, the request and liquidation views,
 * document checks with their criteria, step moves, assignments and the act workflow. Most work
 * goes through the shared PE context as LINQ that EF Core turns into SQL. A few lookups run raw
 * SQL through Dapper on that context's connection, the role check uses the AH context, and act
 * reads open a short-lived entity context from a given connection string. New keys for
 * observations, steps and act details are the table maximum plus one. A step move runs its writes
 * in one transaction on the PE context and commits only after the last one.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Lo que BonoPensionalPrc llama de BonoPensionalBD, sobre el modelo de bonos que se construye (PRESTACIONBONO_TPE y sus
    /// tablas). BonoPensionalBD.cs, .2, .3, .4 y .5 son de otra versión (ver 030.props); lo que aquí no cambia se toma de ellos,
    /// lo demás sigue a las consultas gemelas de EvbeLio (039 BonoPensionalBD, BonoPensionalBD_Proceso, BonoActoBD).
    /// </summary>
    public partial class BonoPensionalBD : BaseBD
    {
        /// <summary>
        /// Shared PE context for every query and write except the role check and the act reads.
        /// Helpers save through it, so entities they load stay tracked, and a later load of the
        /// same key returns that tracked instance.
        /// </summary>
        private readonly PEContexto _contexto;
        /// <summary>
        /// Used only by ValidarUsuarioRolxPrestacionEstado.
        /// </summary>
        private readonly AHContexto _ahContexto;

        /// <summary>
        /// The base constructor keeps the motor, which supplies Motor.Usuario for audit columns and
        /// Motor.Settings for the entity contexts; both contexts are read once here.
        /// </summary>
        public BonoPensionalBD(Motor motor) : base(motor) {
            _contexto = motor.PEContexto;
            _ahContexto = motor.AHContexto;
        }

        #region Filtro

        /// <summary>
        /// Bonos de la entidad filtrada, sin los de la primera fase (estado 1). Quien no coordina ve sólo los bonos en que
        /// está asignado a la validación de documentos (1) o a la sustanciación (2).
        /// </summary>
        public async Task<List<ProcesoBonoFiltroItem>> CargarFiltroAsync(BonoPensionalFiltroViewModel filtro, bool usuarioCordinador)
        {
            // The inner join with the prestacion supplies CODENTIDAD, so a bond without a
            // prestacion row never appears; state 1 is excluded before any filter.
            var consulta = from pb in _contexto.PrestacionBono_MPE
                           join p in _contexto.Prestacion_MPE on pb.CODPRESTACION equals p.CODPRESTACION
                           where pb.CODESTADOPRESTACIONBONO != 1
                           select new { pb, p.CODENTIDAD };

            // Each filter applies only when set, and all of them are ANDed. The query stays an
            // IQueryable, so EF Core sends them as one SQL WHERE. Example: with CodEntidad 5 and
            // FechaIniSolicitud set, two conditions are added and the rest add none.
            if (filtro.CodEntidad != null)
                consulta = consulta.Where(x => x.CODENTIDAD == filtro.CodEntidad);
            if (filtro.CodSolicitante != null)
                consulta = consulta.Where(x => x.pb.CODSOLICITANTE == filtro.CodSolicitante);
            if (filtro.CodEmpleado != null)
                consulta = consulta.Where(x => x.pb.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.CodTipoPrestacion != null)
                consulta = consulta.Where(x => x.pb.CODTIPOBONO == filtro.CodTipoPrestacion);
            if (filtro.CodSubTipoPrestacion != null)
                consulta = consulta.Where(x => x.pb.CODSUBTIPOBONO == filtro.CodSubTipoPrestacion);
            if (filtro.CodTipoTramite != null)
                consulta = consulta.Where(x => x.pb.CODTIPOTRAMITEBONO == filtro.CodTipoTramite);
            if (filtro.CodEstadoSolicitud != null)
                consulta = consulta.Where(x => x.pb.CODESTADOPRESTACIONBONO == filtro.CodEstadoSolicitud);
            // Both date bounds are inclusive and compare full date-time values.
            if (filtro.FechaIniSolicitud != null)
                consulta = consulta.Where(x => x.pb.FECHASOLICITUD >= filtro.FechaIniSolicitud);
            if (filtro.FechaFinSolicitud != null)
                consulta = consulta.Where(x => x.pb.FECHASOLICITUD <= filtro.FechaFinSolicitud);

            // The user is copied to a local so EF Core binds it as a parameter. The Any becomes an
            // EXISTS over assignment details, keeping a bond only when assignment 1 or 2 for its
            // prestacion names this user. Coordinators skip this and see every bond the other
            // filters leave.
            if (!usuarioCordinador)
            {
                string usuario = Motor.Usuario;
                consulta = consulta.Where(x => _contexto.BonoAsignacionDet_MPE.Any(a => a.CODPRESTACION == x.pb.CODPRESTACION
                    && (a.CODBONOASIGNACION == 1 || a.CODBONOASIGNACION == 2) && a.USUARIO == usuario));
            }

            // Catalog joins use DefaultIfEmpty as left joins, so a bond with a missing type,
            // subtype, process or state row still appears with that name null. Rows come out
            // oldest request first.
            var lista = await (from x in consulta
                               join tb in _contexto.TipoPrestacionBono_TPE on x.pb.CODTIPOBONO equals tb.CODTIPOPRESTACION into tbs
                               from tb in tbs.DefaultIfEmpty()
                               join stb in _contexto.TipoPrestacionBono_TPE on x.pb.CODSUBTIPOBONO equals stb.CODTIPOPRESTACION into stbs
                               from stb in stbs.DefaultIfEmpty()
                               join tt in _contexto.TipoTramiteBono_TPE on x.pb.CODTIPOTRAMITEBONO equals tt.CODTIPOTRAMITE into tts
                               from tt in tts.DefaultIfEmpty()
                               join e in _contexto.EstadoPrestacionBono_MPE on x.pb.CODESTADOPRESTACIONBONO equals e.CODESTADOPRESTACIONBONO into es
                               from e in es.DefaultIfEmpty()
                               orderby x.pb.FECHASOLICITUD
                               select new ProcesoBonoFiltroItem
                               {
                                   // FechaRespuesta is taken from the filing date, and Entidad
                                   // from the pension fund name rather than from the entity code.
                                   CodPrestacion = x.pb.CODPRESTACION,
                                   CodEstadoPrestacion = x.pb.CODESTADOPRESTACIONBONO,
                                   EstadoPrestacion = e.ESTADOPRESTACIONBONO,
                                   CodTipoPrestacion = x.pb.CODTIPOBONO,
                                   TipoPrestacion = tb.TIPOPRESTACION,
                                   CodSubTipoPrestacion = x.pb.CODSUBTIPOBONO,
                                   SubTipoPrestacion = stb.TIPOPRESTACION,
                                   CodTipoTramite = x.pb.CODTIPOTRAMITEBONO,
                                   TipoTramite = tt.TIPOTRAMITE,
                                   CodSolicitante = x.pb.CODSOLICITANTE,
                                   Solicitante = x.pb.SOLICITANTE,
                                   CodEmpleado = x.pb.CODEMPLEADO,
                                   Empleado = x.pb.EMPLEADO,
                                   FechaEstado = x.pb.FECHAESTADO,
                                   FechaSolicitud = x.pb.FECHASOLICITUD,
                                   FechaRespuesta = x.pb.FECHARADICADO,
                                   NumeroRadicado = x.pb.NUMERORADICADO,
                                   UsuarioAsignado = x.pb.USUARIOASIGNADO,
                                   CodCertificado = x.pb.CODCERTIFICADO,
                                   FechaEntradaVigenciaEntidad = x.pb.FECHAENTRADAVIGENCIAENTIDAD,
                                   SemanasBono = x.pb.SEMANASBONO,
                                   FechaInicioEmpleado = x.pb.FECHAINICIOEMPLEADO,
                                   Entidad = x.pb.FONDOPENSION
                               }).ToListAsync();
            // An empty result is an empty list, not null.
            return lista;
        }

        /// <summary>
        /// Bandeja de reparto: los bonos de la vista de bonos en el GALBEDEX (PRESTACIONBONOFOMAG_VPE), como
        /// BonoPensionalBD.4.ObtenerBonosFiltro, con la entidad de la prestación; filtra por entidad y empleado.
        /// </summary>
        public async Task<List<BonosFiltroItem>> CargarFiltroRepartoBonoAsync(BonoRepartoFiltroViewModel filtro)
        {
            // The inner join to the prestacion supplies the entity code; view rows without a
            // prestacion are dropped.
            var consulta = from v in _contexto.PrestacionBonoGalbedex_VPE
                           join p in _contexto.Prestacion_MPE on v.CODPRESTACION equals p.CODPRESTACION
                           select new { v, p.CODENTIDAD };
            // Only entity and employee are applied; no other filter field is read.
            if (filtro.CodEntidad.HasValue)
                consulta = consulta.Where(x => x.CODENTIDAD == filtro.CodEntidad);
            if (filtro.CodEmpleado.HasValue)
                consulta = consulta.Where(x => x.v.CODEMPLEADO == filtro.CodEmpleado);

            // No ordering is applied, so row order is whatever the database returns;
            // UsuarioAsignado comes from the view's USUARIOFOMAG column.
            return await consulta.Select(x => new BonosFiltroItem
            {
                CodPrestacion = x.v.CODPRESTACION,
                CodEmpleado = x.v.CODEMPLEADO,
                Empleado = x.v.EMPLEADO,
                CodSolicitante = x.v.CODSOLICITANTE,
                Solicitante = x.v.SOLICITANTE,
                TipoBono = x.v.TIPOBONO,
                SubTipoBono = x.v.SUBTIPOBONO,
                TipoTramite = x.v.TIPOTRAMITEBONO,
                CodEstadoPrestacion = x.v.CODESTADOPRESTACIONBONO,
                EstadoPrestacion = x.v.ESTADOPRESTACIONBONO,
                Termino = x.v.TERMINOS,
                UsuarioAsignado = x.v.USUARIOFOMAG,
                CodEntidad = x.CODENTIDAD
            }).ToListAsync();
        }

        #endregion

        #region Solicitud

        /// <summary>
        /// Solicitud de bono: la prestación con su paso actual, el bono con sus nombres, la información del empleado y el
        /// cálculo activo; null si la prestación no es un bono.
        /// </summary>
        public async Task<SolicitudBono_M> CargarSolicitudBono(decimal codPrestacion)
        {
            // One shared loader builds all four parts; a missing bond row gives null instead of an
            // empty model.
            var datos = await CargarDatosSolicitudBono(codPrestacion);
            if (datos == null) return null;
            return new SolicitudBono_M
            {
                Prestacion = datos.Item1,
                Bono = datos.Item2,
                PrestacionInfo = datos.Item3,
                CalculoBono = datos.Item4
            };
        }

        /// <summary>
        /// Las mismas partes de la solicitud para la liquidación del bono; null si la prestación no es un bono.
        /// </summary>
        public LiquidacionBono_M CargarLiquidacionBono(decimal codPrestacion)
        {
            // Blocks on the async loader; GetAwaiter().GetResult() rethrows the loader's own
            // exception instead of wrapping it in AggregateException.
            var datos = CargarDatosSolicitudBono(codPrestacion).GetAwaiter().GetResult();
            if (datos == null) return null;
            return new LiquidacionBono_M
            {
                Prestacion = datos.Item1,
                Bono = datos.Item2,
                PrestacionInfo = datos.Item3,
                CalculoBono = datos.Item4
            };
        }

        /// <summary>
        /// Item1 is the prestacion with its latest step and Item2 the bond with its catalog names.
        /// Item3 is the employee data, or null when no info row exists, and Item4 is the active
        /// calculation, or null.
        /// </summary>
        private async Task<Tuple<PrestacionBono_M, Bono_M, PrestacionInfoBono_M, CalculoPrestacionBono_M>> CargarDatosSolicitudBono(decimal codPrestacion)
        {
            // Only the bond-to-prestacion join is inner; info and catalogs are left joins. If
            // several info rows share the prestacion, rows multiply and FirstOrDefaultAsync keeps
            // one with no defined order.
            var datos = await (from pb in _contexto.PrestacionBono_MPE
                               join p in _contexto.Prestacion_MPE on pb.CODPRESTACION equals p.CODPRESTACION
                               join pi in _contexto.PrestacionInfo_MPE on pb.CODPRESTACION equals pi.CODPRESTACION into pis
                               from pi in pis.DefaultIfEmpty()
                               join tb in _contexto.TipoPrestacionBono_TPE on pb.CODTIPOBONO equals tb.CODTIPOPRESTACION into tbs
                               from tb in tbs.DefaultIfEmpty()
                               join stb in _contexto.TipoPrestacionBono_TPE on pb.CODSUBTIPOBONO equals stb.CODTIPOPRESTACION into stbs
                               from stb in stbs.DefaultIfEmpty()
                               join tt in _contexto.TipoTramiteBono_TPE on pb.CODTIPOTRAMITEBONO equals tt.CODTIPOTRAMITE into tts
                               from tt in tts.DefaultIfEmpty()
                               join e in _contexto.EstadoPrestacionBono_MPE on pb.CODESTADOPRESTACIONBONO equals e.CODESTADOPRESTACIONBONO into es
                               from e in es.DefaultIfEmpty()
                               where pb.CODPRESTACION == codPrestacion
                               select new
                               {
                                   pb,
                                   p.CODENTIDAD,
                                   pi,
                                   TipoBono = tb.TIPOPRESTACION,
                                   SubTipoBono = stb.TIPOPRESTACION,
                                   TipoTramite = tt.TIPOTRAMITE,
                                   Estado = e.ESTADOPRESTACIONBONO
                               }).FirstOrDefaultAsync();
            // This is the loader's only null result, and it means no bond joined to a prestacion
            // for this code.
            if (datos == null) return null;

            var pbo = datos.pb;
            // The current step is the one with the highest key, not the latest FECHA as in
            // SeleccionarProcesoPrestacion. With no steps, the decimal default 0 is used; a 0
            // passed to ActualizarProcesoPrestacion matches no row, so closing is skipped.
            var codProcesoPrestacion = await _contexto.ProcesoPrestacionBono_MPE.Where(x => x.CODPRESTACION == pbo.CODPRESTACION)
                .OrderByDescending(x => x.CODPROCESOPRESTACIONBONO).Select(x => x.CODPROCESOPRESTACIONBONO).FirstOrDefaultAsync();
            var prestacion = new PrestacionBono_M
            {
                CodPrestacion = pbo.CODPRESTACION,
                CodProcesoPrestacion = codProcesoPrestacion,
                CodEmpleado = pbo.CODEMPLEADO
            };
            // FechaStatus uses GetValueOrDefault, so a null status date becomes DateTime.MinValue;
            // the entity code comes from the prestacion, not the bond.
            var bono = new Bono_M
            {
                CodEmpleado = pbo.CODEMPLEADO,
                CodTipoPrestacion = pbo.CODTIPOBONO,
                TipoPrestacion = datos.TipoBono,
                CodSubTipoPrestacion = pbo.CODSUBTIPOBONO,
                SubTipoPrestacion = datos.SubTipoBono,
                CodTipoTramite = pbo.CODTIPOTRAMITEBONO,
                TipoTramite = datos.TipoTramite,
                CodPrestacion = pbo.CODPRESTACION,
                CodEstadoPrestacionBono = pbo.CODESTADOPRESTACIONBONO,
                EstadoPrestacionBono = datos.Estado,
                CodSolicitante = pbo.CODSOLICITANTE,
                Solicitante = pbo.SOLICITANTE,
                FechaStatus = pbo.FECHASTATUS.GetValueOrDefault(),
                FechaSolicitud = pbo.FECHASOLICITUD,
                FechaEstado = pbo.FECHAESTADO,
                Fecharadicado = pbo.FECHARADICADO,
                NumeroRadicado = pbo.NUMERORADICADO,
                UsuarioAsignado = pbo.USUARIOASIGNADO,
                FondoPension = pbo.FONDOPENSION,
                CodFondoPension = pbo.CODFONDOPENSION,
                Empleado = pbo.EMPLEADO,
                NumeroCuenta = pbo.NUMEROCUENTA,
                codBanco = pbo.CODBANCO,
                CodCuentaTipo = pbo.CODCUENTATIPO,
                CodCertificado = pbo.CODCERTIFICADO,
                FechaEntradaVigenciaEntidad = pbo.FECHAENTRADAVIGENCIAENTIDAD,
                SemanasBono = pbo.SEMANASBONO,
                FechaInicioEmpleado = pbo.FECHAINICIOEMPLEADO,
                CodEntidad = datos.CODENTIDAD
            };
            var info = datos.pi;
            // Null when the left join found no info row.
            var prestacionInfo = info == null ? null : new PrestacionInfoBono_M
            {
                Nombre1 = info.NOMBRE1,
                Nombre2 = info.NOMBRE2,
                Apellido1 = info.APELLIDO1,
                Apellido2 = info.APELLIDO2,
                CodTipoDocumento = info.CODTIPODOCUMENTO,
                NumDocumento = info.NUMDOCUMENTO,
                FechaNacimiento = info.FECHANACIMIENTO,
                Edad = info.EDAD,
                Direccion = info.DIRECCION,
                CodCiudadResidencia = info.CODCIUDADRESIDENCIA,
                Email = info.EMAIL,
                Telefono = info.TELEFONO,
                CodCargoEmpresa = info.CODCARGOEMPRESA,
                CargoEmpresa = info.CARGOEMPRESA,
                CodCargoNivel = info.CODCARGONIVEL,
                CargoNivel = info.CARGONIVEL,
                CodDependencia = info.CODDEPENDENCIA,
                Dependencia = info.DEPENDENCIA,
                CodCiudadUbicacionLaboral = info.CODCIUDADUBICACIONLABORAL,
                CodBanco = info.CODBANCO,
                CodCuentaTipo = info.CODCUENTATIPO,
                NumeroCuenta = info.NUMEROCUENTA,
                NumVinculacion = info.NUMVINCULACION
            };
            // Runs a synchronous query after the awaited ones on the same context;
            // ValorCuotaIxdedor is filled from VALORCUOTAFNPSM.
            var c = SeleccionarCalculoBono(codPrestacion);
            var calculo = c == null ? null : new CalculoPrestacionBono_M
            {
                CodCalculoPrestacionBono = c.CODCALCULOPRESTACIONBONO,
                CodPrestacion = c.CODPRESTACION,
                PorcentajePR = c.PORCENTAJEPR,
                ValorPR = c.VALORPR,
                ValorFac1 = c.VALORFAC1,
                ValorAR = c.VALORAR,
                ValorFac2 = c.VALORFAC2,
                ValorFac3 = c.VALORFAC3,
                ValorCuotaParte = c.VALORCUOTAPARTE,
                Estado = c.ESTADO,
                FechaCorte = c.FECHACORTE,
                ValorBonoFechaCorte = c.VALORBONOFECHACORTE,
                ValorCuotaIxdedor = c.VALORCUOTAFNPSM,
                FechaRedencion = c.FECHAREDENCION,
                TasaInteres = c.TASAINTERES,
                ValorFechaRedencion = c.VALORFECHAREDENCION,
                FechaPago = c.FECHAPAGO,
                IpcpUtilizado = c.IPCPUTILIZADO,
                ValorAFechaPago = c.VALORAFECHAPAGO,
                SalarioBase = c.SALARIOBASE,
                FechaSalarioBase = c.FECHASALARIOBASE,
                FechaCorteSalario = c.FECHACORTESALARIO,
                FechaReferencia = c.FECHAREFERENCIA
            };
            // The tuple order must match the Item1 to Item4 reads in both public callers.
            return Tuple.Create(prestacion, bono, prestacionInfo, calculo);
        }

        /// <summary>
        /// Active means ESTADO "A". With several active rows, the first one the database returns is
        /// used; null when there is none.
        /// </summary>
        public CalculoPrestacionBono_MPE SeleccionarCalculoBono(decimal codPrestacion)
        {
            return _contexto.CalculoPrestacionBono_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.ESTADO == "A");
        }

        #endregion

        #region Documentos

        /// <summary>
        /// Documentos configurados para los bonos (TDOCUMENTOXBONO_TPE) con el archivo que la prestación tenga de cada uno;
        /// con una fase distinta de 0, sólo los que tienen criterios en esa fase.
        /// </summary>
        public List<BonoDocumento> CargarDocumentos(decimal codPrestacion, decimal fase = 0)
        {
            // Each configured document type appears once per matching file: the left join to this
            // prestacion's files gives one row with nulls when there is no file, and two rows if
            // two files share the type. With fase 0 the criteria check is skipped; otherwise
            // EXISTS keeps only types with a criterion in that phase.
            var lista = (from tt in _contexto.TDocumentoXBono_MPE
                         join td in _contexto.TipoDocumentoPre_MPE on tt.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join bd in _contexto.BonoDocumento_MPE.Where(x => x.CODPRESTACION == codPrestacion) on tt.CODTIPODOCUMENTOPRE equals bd.CODTIPODOCUMENTOPRE into bds
                         from bd in bds.DefaultIfEmpty()
                         where fase == 0 || _contexto.CriterioDocBono_MPE.Any(c => c.CODTDOCXBONO == tt.CODTDOCXBONO && c.FASE == fase)
                         select new BonoDocumento
                         {
                             // Existe is 1 with a file and 0 without; in that case file fields
                             // such as Ruta and EsValido are null.
                             CodPrestacion = codPrestacion,
                             CodTipoDocumento = td.CODTIPODOCUMENTOPRE,
                             TipoDocumento = td.TIPODOCUMENTOPRE,
                             CodTDocumentoBono = tt.CODTDOCXBONO,
                             EsObligatorio = tt.ESOBLIGATORIO,
                             NombreOriginal = bd.NOMBREORIGINAL,
                             Ruta = bd.RUTA,
                             EsValido = bd.ESVALIDO,
                             Existe = bd == null ? 0 : 1,
                             Observaciones = td.OBSERVACIONES
                         }).ToList();
            return lista;
        }

        /// <summary>
        /// Los documentos del bono en la fase dada, cada uno con sus criterios de esa fase y lo que se marcó de cada uno.
        /// </summary>
        public List<BonoDocumento> CargarDocumentosBono(decimal codBono, decimal fase)
        {
            // codBono is passed as the prestacion key. One criteria query then runs per document,
            // so N documents cost N+1 queries.
            var lista = CargarDocumentos(codBono, fase);
            foreach (var documento in lista)
            {
                // Criteria of this document configuration in the phase, left-joined with this
                // bond's marks for the same type and phase; Cumple is null for a criterion not yet
                // marked.
                documento.Criterios = (from c in _contexto.CriterioDocBono_MPE
                                       join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                                       join bc in _contexto.BonoDocCriterio_MPE.Where(x => x.CODPRESTACION == codBono && x.CODTIPODOCUMENTOPRE == documento.CodTipoDocumento && x.FASE == fase)
                                           on c.CODCRITERIODOCUMENTO equals bc.CODCRITERIODOCUMENTO into bcs
                                       from bc in bcs.DefaultIfEmpty()
                                       where c.CODTDOCXBONO == documento.CodTDocumentoBono && c.FASE == fase
                                       select new BonoDocumentoCriterio
                                       {
                                           CodPrestacion = codBono,
                                           CodTipoDocumento = documento.CodTipoDocumento,
                                           CodCriterio = c.CODCRITERIODOCUMENTO,
                                           Criterio = cd.CRITERIODOCUMENTO,
                                           Cumple = bc.CUMPLE,
                                           Fase = c.FASE
                                       }).ToList();
            }
            return lista;
        }

        /// <summary>
        /// Filters by document type and phase across all document configurations and returns the
        /// configured criteria, not what a bond marked.
        /// </summary>
        public List<CriterioDocBono_MPE> SeleccionarCriteriosDocumento(decimal codBono, decimal codTipoDocumento, decimal fase)
        {
            var prestaciones = from tt in _contexto.TDocumentoXBono_MPE
                               join c in _contexto.CriterioDocBono_MPE on tt.CODTDOCXBONO equals c.CODTDOCXBONO
                               where tt.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento) && c.FASE.Equals(fase)
                               select c;
            return prestaciones.ToList();
        }

        /// <summary>
        /// Contains becomes a SQL IN, so an empty list returns no rows. No phase is compared, so
        /// marks from every phase of the listed criteria come back.
        /// </summary>
        public List<BonoDocCriterio_MPE> SeleccionarBonoDocumentoCriterio(decimal codBono, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            return _contexto.BonoDocCriterio_MPE
                .Where(x => x.CODPRESTACION.Equals(codBono) && x.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento)
                    && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO))
                .ToList();
        }

        /// <summary>
        /// Updates the first matching file. With none, setting ESVALIDO on null throws
        /// NullReferenceException and nothing is saved.
        /// </summary>
        public void ActualizarDocumentoEsValido(decimal codBono, decimal codTipoDocumento, string esValido)
        {
            BonoDocumento_MPE documento = _contexto.BonoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codBono) && x.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento));
            documento.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Raw SQL through Dapper on the PE connection with colon-prefixed bind parameters. The
        /// interpolated string has no holes, so values travel only as parameters. The aliases
        /// CodBono and CodTipoDocumento map to the model by name.
        /// </summary>
        public async Task<BonoDocumentoObservacion> CargarObservaciones(decimal codBono, decimal codTipoDocumento)
        {
            string strSql = $"select pre.codprestacion CodBono, PreDocObs.CODTIPODOCUMENTOPRE CodTipoDocumento, PreDocObs.observaciones , " +
                $"   PreDocObs.usuario, PreDocObs.fecha from prestaciondocobs_mpe PreDocObs " +
                $"           inner join prestacion_mpe pre on pre.codprestacion = PreDocObs.codprestacion " +
                $" where pre.codprestacion =:CodBono " +
                $" and PreDocObs.CODTIPODOCUMENTOPRE = :CodTipoDocumento " +
                $" order by PreDocObs.codprestaciondocobs";
            var query = await _contexto.Database.GetDbConnection().QueryAsync<BonoDocumentoObservacion>(strSql, new { CodBono = codBono, CodTipoDocumento = codTipoDocumento });
            // Rows are sorted by observation key ascending, so this returns the earliest
            // observation for the document, or null if there is none.
            return query.FirstOrDefault();
        }

        public async Task InsertarObservaciones(ObservacionDocumentoBono modelo)
        {
            // The key is the table maximum plus one across all prestaciones: a maximum of 41 gives
            // 42, and an empty table gives 1. Any and Max run synchronously before the async
            // insert.
            decimal consecutivoObservacion = 0;
            if (_contexto.PrestacionDocObs_MPE.Any())
                consecutivoObservacion = _contexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS);
            var observacion = new PrestacionDocObs_MPE
            {
                CODPRESTACIONDOCOBS = consecutivoObservacion + 1,
                CODPRESTACION = modelo.CodBono,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            await _contexto.PrestacionDocObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Null when the bond has no file of this type.
        /// </summary>
        public BonoDocumento_MPE SeleccionarDocumento(decimal codBono, decimal codTipoDocumento)
        {
            return _contexto.BonoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION.Equals(codBono)
                     && x.CODTIPODOCUMENTOPRE.Equals(codTipoDocumento));
        }

        /// <summary>
        /// Lets a caller choose between ActualizarDocumentoCriterio and InsertarDocumentoCriterio
        /// for one criterion in one phase.
        /// </summary>
        public bool ExisteDocumentoCriterio(decimal codBono, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.BonoDocCriterio_MPE.Any(x => x.CODPRESTACION == codBono && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                           && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        /// <summary>
        /// Matches the same four keys as ExisteDocumentoCriterio; with no row, setting CUMPLE
        /// throws NullReferenceException.
        /// </summary>
        public void ActualizarDocumentoCriterio(decimal codBono, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            var registro = _contexto.BonoDocCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codBono && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                           && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
            registro.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserts the row as given. No key is generated here, so the caller fills prestacion,
        /// document type, criterion and phase.
        /// </summary>
        public void InsertarDocumentoCriterio(BonoDocCriterio_MPE modelo)
        {
            _contexto.BonoDocCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        #endregion

        #region Tiempos

        /// <summary>
        /// All consolidated salary history rows of the employee, in no set order.
        /// </summary>
        public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return await _contexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToListAsync();
        }

        /// <summary>
        /// Returns the whole state catalog.
        /// </summary>
        public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
        {
            return await _contexto.EstadoHistoriaSal_MPP.ToListAsync();
        }

        /// <summary>
        /// Fecha de afiliación al fondo de pensiones de la vinculación, con la consulta de BonoPensionalBD.cs sobre la conexión
        /// del contexto PE; null sin fila o sin fecha.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            // Reads a HUMANO schema table directly through the PE connection; the three keys are
            // bound as parameters.
            string consulta = $@"
                    SELECT 
                    DA_FECHAAFILIAC_FONDO_PEN AS FECHA
                    FROM HUMANO.TAB_PPP_SALUD WHERE CO_ENTIDAD = :CODENTIDAD 
                            AND CO_EMPLEADO = :CODEMPLEADO
                            AND CO_NUMVINCULA = :NUMVINCULACION
                ";
            // QueryFirstOrDefaultAsync<DateTime?> returns the first column of the first row. No
            // row and a NULL date both give null, and with several rows the first one returned
            // wins.
            return await _contexto.Database.GetDbConnection().QueryFirstOrDefaultAsync<DateTime?>(consulta,
                new { CODENTIDAD = codEntidad, CODEMPLEADO = codEmpleado, NUMVINCULACION = numVinculacion });
        }

        /// <summary>
        /// Historia de fondos privados de la prestación; con fechaDesde, sólo los periodos que terminan después de ella.
        /// </summary>
        public async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            // The inner join to the fund catalog drops periods whose fund is not in it. The date
            // filter is strict: with fechaDesde 30 Jun, a period ending 30 Jun is left out. The
            // newest start date comes first.
            return await _contexto.PensionFondoPrivado_MPE
                .Join(_contexto.FondoPrivado_MPE, pf => pf.CODFONDOPRIVADO, f => f.CODFONDOPRIVADO, (pf, f) => new { pf, f })
                .Where(x => x.pf.CODPRESTACION == codPrestacion && (!fechaDesde.HasValue || x.pf.FECHAFIN > fechaDesde))
                .OrderByDescending(x => x.pf.FECHAINI)
                .Select(x => new HistoriaFondoPrivado_M
                {
                    CodPensionFondoPrivado = x.pf.CODPENSIONFONDOPRIVADO,
                    CodPrestacion = x.pf.CODPRESTACION,
                    CodFondoPrivado = x.pf.CODFONDOPRIVADO,
                    FechaIni = x.pf.FECHAINI,
                    FechaFin = x.pf.FECHAFIN,
                    Dias = x.pf.DIAS,
                    FondoPrivado = x.f.FONDOPRIVADO,
                    Salario = x.pf.SALARIO,
                    DiasDivididos = x.pf.DIASDIVIDIDOS
                }).ToListAsync();
        }

        #endregion

        #region Proceso

        /// <summary>
        /// All steps of the prestacion in no set order; SeleccionarProcesoPrestacion gives them
        /// newest first.
        /// </summary>
        public async Task<List<ProcesoPrestacionBono_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionBono_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }

        /// <summary>
        /// The tracked bond row, or null; changes to it are saved by the next SaveChanges on the
        /// shared context.
        /// </summary>
        public async Task<PrestacionBono_MPE> SeleccionarPrestacionBono(decimal codPrestacion)
        {
            return await _contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Pasos de la prestación del bono, el más reciente primero.
        /// </summary>
        public async Task<List<ProcesoPrestacionBono_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionBono_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.FECHA).ToListAsync();
        }

        /// <summary>
        /// Mueve el bono al paso nuevo con el estado nuevo: cierra el paso actual con el estado dado, abre el nuevo y deja la
        /// observación (lo que BonoPensionalBD.2 hacía sobre las columnas de conductor de otra versión).
        /// </summary>
        public async Task MoverProcesoBono(decimal codPrestacion, decimal codProcesoPrestacionActual, decimal codEstadoPasoActual, decimal codProcesoPasoNuevo,
            decimal codPrestacionEstadoNuevo, string obs)
        {
            // Setting the state on the tracked row here is repeated by ActualizarBono, which
            // reloads the same tracked instance.
            var bono = await SeleccionarPrestacionBono(codPrestacion);
            if (bono == null)
                throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");
            bono.CODESTADOPRESTACIONBONO = codPrestacionEstadoNuevo;
            // The template carries the new step and bond state, while CODESTADOPASO holds the
            // state that closes the current step; the new step itself always starts at 1.
            await MoverProcesoBono(bono, codProcesoPrestacionActual, new ProcesoPrestacionBono_MPE
            {
                CODPROCESOPASOBONO = codProcesoPasoNuevo,
                CODESTADOPRESTACIONBONO = codPrestacionEstadoNuevo,
                CODESTADOPASO = codEstadoPasoActual
            }, obs);
        }

        /// <summary>
        /// One transaction spans all the writes. Each helper saves on its own, yet nothing commits
        /// until CommitAsync. If a helper throws, await using disposes the uncommitted transaction
        /// and EF Core rolls it back, so the database never keeps a new bond state without the new
        /// step.
        /// </summary>
        public async Task MoverProcesoBono(PrestacionBono_MPE bono, decimal codProcesoPrestacion, ProcesoPrestacionBono_MPE procesoPrestacion, string obs)
        {
            await using IDbContextTransaction transaccion = await this._contexto.Database.BeginTransactionAsync();

            // Reloads the bond by key and stamps FECHAESTADO; a missing bond throws
            // NullReferenceException inside the transaction.
            await this.ActualizarBono(bono.CODPRESTACION, bono.CODESTADOPRESTACIONBONO);
            // Closes the current step; an unknown key, including 0, is skipped silently while the
            // rest still runs.
            await this.ActualizarProcesoPrestacion(codProcesoPrestacion, procesoPrestacion.CODESTADOPASO);
            await this.CrearNuevoProcesoPrestacion(bono.CODPRESTACION, procesoPrestacion.CODPROCESOPASOBONO, procesoPrestacion.CODESTADOPRESTACIONBONO);
            // Blank or whitespace observations add no row.
            if (!string.IsNullOrWhiteSpace(obs))
                await this.AgregarObservacion(bono.CODPRESTACION, obs);

            await transaccion.CommitAsync();
        }

        /// <summary>
        /// Each helper saves at once, so the next one sees its change inside the same transaction.
        /// </summary>
        private async Task ActualizarBono(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            PrestacionBono_MPE bono = await this._contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            bono.CODESTADOPRESTACIONBONO = codEstadoPrestacion;
            bono.FECHAESTADO = DateTime.Now;
            await this._contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Stamps the modification time and the motor's user, leaving the step's own FECHA and
        /// USUARIO untouched.
        /// </summary>
        private async Task ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            ProcesoPrestacionBono_MPE procesoPrestacion = await this._contexto.ProcesoPrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACIONBONO == codProcesoPrestacion);
            if (procesoPrestacion != null)
            {
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacion.USUARIOMODIFICACION = this.Motor.Usuario;
                await this._contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// El paso nuevo empieza en proceso (1), como los que abre CronogramaBonoBD.
        /// </summary>
        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The key is the maximum over all bonds' steps plus one: with a maximum of 120 the new
            // step is 121, and on an empty table it is 1.
            decimal codProcesoPrestacionBono = 0;
            if (this._contexto.ProcesoPrestacionBono_MPE.Any())
                codProcesoPrestacionBono = this._contexto.ProcesoPrestacionBono_MPE.Max(x => x.CODPROCESOPRESTACIONBONO);

            _contexto.ProcesoPrestacionBono_MPE.Add(new ProcesoPrestacionBono_MPE
            {
                CODPROCESOPRESTACIONBONO = ++codProcesoPrestacionBono,
                CODESTADOPRESTACIONBONO = codEstadoPrestacion,
                CODPROCESOPASOBONO = codProcesoPaso,
                CODPRESTACION = codPrestacion,
                CODESTADOPASO = 1,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            });
            await this._contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Uses the same maximum-plus-one key as the steps, here with async Any and Max; the
        /// observation is tied to the prestacion, not to a step.
        /// </summary>
        private async Task AgregarObservacion(decimal codPrestacion, string obs)
        {
            decimal codPrestacionObs = 0;
            if (await this._contexto.PrestacionObs_MPE.AnyAsync())
                codPrestacionObs = await this._contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);

            await _contexto.PrestacionObs_MPE.AddAsync(new PrestacionObs_MPE
            {
                CODPRESTACIONOBS = ++codPrestacionObs,
                CODPRESTACION = codPrestacion,
                OBSERVACION = obs,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            });
            await this._contexto.SaveChangesAsync();
        }

        #endregion

        #region Asignacion

        /// <summary>
        /// Compares only role and user in the AH context; no prestacion or state is checked.
        /// </summary>
        public async Task<bool> ValidarUsuarioRolxPrestacionEstado(string rolUsuario, string usuarioAsignado)
        {
            return await _ahContexto.RolUsuario_MH.AnyAsync(x => x.ROL == rolUsuario && x.USUARIO == usuarioAsignado);
        }

        /// <summary>
        /// Cambia el usuario de la asignación dada del bono; sin asignación registrada, ApplicationException.
        /// </summary>
        public async Task ActualizarUsuarioAsignadoBono(decimal codPrestacion, int codBonoAsignacion, string usuarioAsignado)
        {
            // Finds the detail by prestacion and assignment number; 1 and 2 are the numbers
            // CargarFiltroAsync treats as personal assignments.
            var asignacion = await _contexto.BonoAsignacionDet_MPE.FirstOrDefaultAsync(p => p.CODPRESTACION == codPrestacion
                    && p.CODBONOASIGNACION == codBonoAsignacion);
            if (asignacion == null)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));
            // Stores the new user and records who reassigned it and when.
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = Motor.Usuario;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Synchronous; null when the assignment does not exist.
        /// </summary>
        public BonoAsignacionDet_MPE SeleccionarBonoAsignacionDet(decimal codPrestacion, decimal codBonoAsignacion)
        {
            return _contexto.BonoAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                    && x.CODBONOASIGNACION == codBonoAsignacion);
        }

        #endregion

        #region Acto

        /// <summary>
        /// Pasos de los actos del bono en la base de la entidad: cada acto con cada detalle y el paso de flujo de éste, y la
        /// notificación del acto si la tiene.
        /// </summary>
        public List<BonoActo_M> SeleccionarBonoActoLista(decimal codPrestacion, string cadenaConexion)
        {
            // Opens a fresh entity context from the connection string and the motor settings,
            // disposed at the end of the using; results are materialized with ToList before
            // disposal.
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                // Inner joins drop acts without a detail or flow row. An act with three details
                // yields three items, each holding one detail.
                var lista = (from aa in contexto.BonoActo_MPE
                             join pad in contexto.BonoActoDet_MPE on aa.CODBONOACTO equals pad.CODBONOACTO
                             join paf in contexto.BonoActoFlujo_MPE on pad.CODBONOACTOFLUJO equals paf.CODBONOACTOFLUJO
                             where aa.CODPRESTACION == codPrestacion
                             select new { aa, pad, paf }).ToList()
                             .Select(x => new BonoActo_M
                             {
                                 BonoActo = x.aa,
                                 BonoActoDet = new BonoActoDet_M { BonoActoDet = x.pad, BonoActoFlujo = x.paf }
                             }).ToList();
                // One notification query runs per item, so an act repeated for its details is
                // looked up again each time; the notification is null when there is none.
                foreach (var item in lista)
                    item.ActoNotificacion = contexto.ActoNotifiBono_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBONOACTO == item.BonoActo.CODBONOACTO);
                return lista;
            }
        }

        /// <summary>
        /// The details of one act with their flow step, plus an Estado label computed in memory
        /// after loading.
        /// </summary>
        public List<BonoActoDet_M> SeleccionarBononActoDetLista(decimal codActo, String cadenaConexion)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                var lista = (from pad in contexto.BonoActoDet_MPE
                             join paf in contexto.BonoActoFlujo_MPE
                                   on pad.CODBONOACTOFLUJO equals paf.CODBONOACTOFLUJO
                             where pad.CODBONOACTO == codActo
                             select new BonoActoDet_M
                             {
                                 BonoActoDet = pad,
                                 BonoActoFlujo = paf
                             }).ToList();

                foreach (BonoActoDet_M bonoActDet in lista)
                {
                    // The order of the checks decides the label: "A" with PASOFOMAG "S" wins over
                    // PASOFIRMA, so A/S/S reads "Aceptado por GALBEDEX". Any other mix, such as
                    // "I" with PASOFOMAG neither "N" nor "S", gives an empty label.
                    bonoActDet.Estado =
                        (bonoActDet.BonoActoDet.ESTADO == "I" && bonoActDet.BonoActoFlujo.PASOFOMAG == "N") ? "Iniciado" :
                        (bonoActDet.BonoActoDet.ESTADO == "I" && bonoActDet.BonoActoFlujo.PASOFOMAG == "S") ? "Esperando respuesta del GALBEDEX" :
                        (bonoActDet.BonoActoDet.ESTADO == "D") ? "Devuelto" :
                        (bonoActDet.BonoActoDet.ESTADO == "A" && bonoActDet.BonoActoFlujo.PASOFOMAG == "S") ? "Aceptado por GALBEDEX" :
                        (bonoActDet.BonoActoDet.ESTADO == "A" && bonoActDet.BonoActoFlujo.PASOFIRMA == "S") ? "En proceso de firmas" :
                        (bonoActDet.BonoActoDet.ESTADO == "A") ? "Aceptado" :
                        "";
                }
                return lista;
            }
        }

        public void InsertarGestionBonoActo(BonoActoDet_MPE modelo, BonoActoFlujo_MPE pasoSiguiente, string usuarioAsignado)
        {
            // Uses the shared PE context, not an entity context as the act reads do. An exception
            // before Commit leaves the transaction uncommitted, and disposal rolls it back.
            using (IDbContextTransaction transaction = this._contexto.Database.BeginTransaction())
            {
                // A detail key with no row skips the update, and the next step is still opened.
                BonoActoDet_MPE item = this._contexto.BonoActoDet_MPE.FirstOrDefault(x => x.CODBONOACTODET == modelo.CODBONOACTODET);

                //Modificar la actividad actual
                if (item != null)
                {
                    item.ESTADO = modelo.ESTADO;
                    item.FECHA = DateTime.Now;
                    item.USUARIO = this.Motor.Usuario;
                    item.OBSERVACIONES = modelo.OBSERVACIONES;
                    this._contexto.SaveChanges();
                }

                //Inicializar la siguiente actvidad
                if (pasoSiguiente != null)
                {
                    // Maximum-plus-one key over all act details. The new detail starts as "I", and
                    // only its key, act, flow step, state and assignee are set.
                    decimal codBonoActoDet = 0;
                    if (this._contexto.BonoActoDet_MPE.Any()) codBonoActoDet = this._contexto.BonoActoDet_MPE.Max(x => x.CODBONOACTODET);

                    BonoActoDet_MPE nuevaActividad = new BonoActoDet_MPE
                    {
                        CODBONOACTODET = ++codBonoActoDet,
                        CODBONOACTO = modelo.CODBONOACTO,
                        CODBONOACTOFLUJO = pasoSiguiente.CODBONOACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = usuarioAsignado
                    };

                    this._contexto.BonoActoDet_MPE.Add(nuevaActividad);
                    this._contexto.SaveChanges();

                    //Modificar la siguiente actividad del Acto
                    BonoActo_MPE acto = this._contexto.BonoActo_MPE.FirstOrDefault(x => x.CODBONOACTO == modelo.CODBONOACTO);
                    // Moves the act's current flow pointer to the new step; a missing act leaves
                    // the pointer as it was while the new detail stays inserted.
                    if (acto != null)
                    {
                        acto.CODBONOACTOFLUJO = pasoSiguiente.CODBONOACTOFLUJO;
                        this._contexto.SaveChanges();
                    }

                }

                // Commits the update, the new detail and the pointer move together.
                transaction.Commit();
            }
        }

        /// <summary>
        /// The whole flow catalog of the entity database, loaded before the context is disposed.
        /// </summary>
        public List<BonoActoFlujo_MPE> SeleccionarBonoActoFlujoLista(string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.BonoActoFlujo_MPE.ToList();
            }
        }

        #endregion
    }
}
