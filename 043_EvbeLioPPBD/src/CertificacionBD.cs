/*
 * Data access for certification requests through Entity Framework contexts and raw SQL. It
 * creates, reads and updates the certification row, its employee row, its process steps, its
 * labor/salary assignment and the related Cetil requests and history. Two contexts are opened in
 * the constructor and kept for the object's life; most helpers take an optional context and fall
 * back to the shared one when given null. The transactional methods open their own short-lived
 * context and transaction and hand that context to every helper, so each helper's SaveChanges runs
 * inside one transaction. New keys are computed as the current maximum plus one.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using EVROLIN.HG.BD;
using System;
using CertificacionEmpleado_MPP = FendaNo.Modelo.PE.CertificacionEmpleado_MPP;
using CertificacionTiempo_MVPP = FendaNo.Modelo.PE.CertificacionTiempo_MVPP;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;
using MotivoCertificacion_MPP = FendaNo.Modelo.PP.TO.MotivoCertificacion_MPP_TO;
using ProcesoCertificacion_MPP = FendaNo.Modelo.PE.ProcesoCertificacion_MPP;
using InformacionGeneral = FendaNo.Modelo.PP.TO.InformacionGeneral_TO;
using FiltroRepartoItem = FendaNo.Modelo.PP.TO.FiltroRepartoItem_TO;
using FiltroRepartoViewModel = FendaNo.Modelo.PP.TO.FiltroRepartoViewModel_TO;
using FiltroItem = FendaNo.Modelo.PP.TO.FiltroItem_TO;
using FiltroViewModel = FendaNo.Modelo.PP.TO.FiltroViewModel_TO;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase que permite realizar las consultas a la base de datos
    /// </summary>
    public class CertificacionBD : BaseBD
    {


        #region Propiedades
        /// <summary>
        /// Contexto de la base de datos de certificacion
        /// </summary>
        private BDContextoCertificacion _contexto;
        /// <summary>
        /// Second long-lived context, over PPContexto, read by SeleccionarAlias and disposed
        /// together with _contexto.
        /// </summary>
        private PPContexto _contextoExterna;
        /// <summary>
        /// Transaction opened on the shared _contexto by IniciarTransaccion. ConfirmarTransaccion
        /// and CancelarTransaccion need it to be non-null and reset it to null. It covers only work
        /// done through the shared context, not the methods that create their own context.
        /// </summary>
        public DbContextTransaction Transaction { get; set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Constructor que inicializa el contexto y el motor de la aplicacion
        /// </summary>
        /// <param name="MotorBD"></param>
        public CertificacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            // Both contexts are built from the same Motor and serve every method that is called
            // without an explicit context.
            _contexto = new BDContextoCertificacion(Motor);
            _contextoExterna = new PPContexto(Motor);
        }
        #endregion

        #region Destructores

        /// <summary>
        /// The contexts are disposed only when disposing is true, but both fields are nulled in
        /// every case, so no method that falls back to the shared contexts can be used after this.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
                _contextoExterna.Dispose();
            }
            _contexto = null;
            _contextoExterna = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Transaccion nueva Certificacion

        /// <summary>
        /// Inserta una nueva solicitud de certificacion 
        /// </summary>
        /// <param name="certificacion"></param>
        /// <param name="certificacionEmpleado"></param>
        /// <param name="procesoCert"></param>
        public decimal CrearCertificacion(Certificacion_MPP certificacion, CertificacionEmpleado_MPP certificacionEmpleado, ProcesoCertificacion_MPP procesoCert)
        {
            // The local named _contexto hides the field, so Insertar, InsertarCertEmpleado and
            // InsertarProcesoCertificacion all get this new context and their SaveChanges calls
            // join trans. If anything throws before Commit, disposing the uncommitted transaction
            // rolls all three inserts back.
            using (var _contexto = new BDContextoCertificacion(Motor))
            {
                using (var trans = _contexto.Database.BeginTransaction())
                {
                    // Must run first: Insertar assigns CODCERTIFICACION, and the employee row and
                    // the process step copy that key just below.
                    Insertar(certificacion, _contexto);
                    //Datos del empleado a certificar
                    certificacionEmpleado.CODCERTIFICACION = certificacion.CODCERTIFICACION;
                    InsertarCertEmpleado(certificacionEmpleado, _contexto);
                    procesoCert.CODCERTIFICACION = certificacion.CODCERTIFICACION;
                    InsertarProcesoCertificacion(procesoCert, _contexto);

                    trans.Commit();
                    // The returned key is the one ObtenerConsecutivo produced inside Insertar.
                    return certificacion.CODCERTIFICACION;
                }
            }
        }

        /// <summary>
        /// Both the alias number and the entry code must match; null when no row does.
        /// </summary>
        public AliasNumeroDet_MH SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            return _contextoExterna.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
        }
        #endregion

        #region Transaccion editar certificacion

        /// <summary>
        /// Runs Actualizar in its own transaction, so only OBSSOLICITANTE changes.
        /// </summary>
        public void ActualizarCertificacion(Certificacion_MPP modelo)
        {
            using (var _contexto = new BDContextoCertificacion(Motor))
            {
                using (var trans = _contexto.Database.BeginTransaction())
                {
                    Actualizar(modelo, _contexto);
                    trans.Commit();
                }
            }
        }
        #endregion

        #region Seleccionar Certificacion
        /// <summary>
        /// Passing the transaction's context matters: the returned entity is tracked by that
        /// context, so the caller's later SaveChanges on the same context persists the edits. A
        /// null context reads through the shared field instead.
        /// </summary>
        public Certificacion_MPP Seleccionar(decimal codCert, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return contexto.Certificacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCert);
        }

        public CertificacionEmpleado_MPP SeleccionarCertificacionEmpleado(decimal codCert, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return contexto.CertificacionEmpleado_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCert);
        }

        /// <summary>
        /// Returns every certification of the employee, whatever its state, tracked by the shared
        /// context.
        /// </summary>
        public List<Certificacion_MPP> SeleccionarXEmpleado(decimal codEmpleado)
        {
            return _contexto.Certificacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        /// Only state 1 counts. Because TransaccionSiguientePaso resets FECHACREACION on each step,
        /// "latest" here means the most recently advanced request, not the first created. Returns
        /// null when none exists.
        /// </summary>
        public Certificacion_MPP SeleccionarUltimaCertificacion(decimal codEmpleado)
        {
            return _contexto.Certificacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.CODESTADOCERTIFICACION == 1).OrderByDescending(x => x.FECHACREACION).FirstOrDefault();
        }
        #endregion

        #region Informacion General
        /// <summary>
        /// Built as one query. Fecha ranks the step with CODPROCESOPASOCERT 2 ahead of all others,
        /// then the latest FECHA. Example: steps (paso 1, day 10), (paso 2, day 1), (paso 3, day
        /// 15) give day 1, because paso 2 outranks later dates; without a paso 2, day 15 would win.
        /// Returns null when the code does not exist.
        /// </summary>
        public InformacionGeneral CargarInformacionGeneral(decimal codCertificacion)
        {
            return _contexto.Certificacion_MPP
                    .Where(CR => CR.CODCERTIFICACION == codCertificacion)
                    .Select(CR => new InformacionGeneral
                    {
                        Fecha = (_contexto.ProcesoCertificacion_MPP
                                .Where(PC => PC.CODCERTIFICACION == CR.CODCERTIFICACION)
                                .OrderByDescending(PC => PC.CODPROCESOPASOCERT == 2 ? 1 : 0)
                                .ThenByDescending(PC => PC.FECHA)
                                .Select(PC => PC.FECHA)
                                .FirstOrDefault()),
                        CodEstadoCertificacion = CR.CODESTADOCERTIFICACION,
                        EstadoCertificacion = _contexto.EstadoCertificacion_MPP.Where(EC => EC.CODESTADOCERTIFICACION == CR.CODESTADOCERTIFICACION).Select(EC => EC.ESTADOCERTIFICACION).FirstOrDefault(),
                        MotivoCertificacion = _contexto.MotivoCertificacion_MPP.Where(MC => MC.CODMOTIVOCERTIFICACION == CR.CODMOTIVOCERTIFICACION).Select(MC => MC.MOTIVOCERTIFICACION).FirstOrDefault(),
                        FechaRespuesta = CR.FECHANURF,
                        CodigoRadicacion = CR.NUMERONURF,
                        RadicadoPorOficio = CR.RADICADOPOROFICIO
                    }).SingleOrDefault();
        }
        #endregion

        #region Consulta Reparto

        /// <summary>
        /// The view is limited to the current connection entity, and state 100 is always excluded.
        /// Each optional filter narrows the result further with AND. Rows are sorted by
        /// FECHACREACION, oldest first.
        /// </summary>
        public List<FiltroRepartoItem> CargarFiltroReparto(FiltroRepartoViewModel filtro)
        {


            var filtros = _contexto.FiltroCertificacion_VPP.Where(fc => fc.CODCONEXION == Motor.Certificado.Entidad);

            filtros = filtros.Where(fc => fc.CODESTADOCERTIFICACION != 100);

            // Contains is a substring match on USUARIOASIGNADO, which holds both assigned users
            // joined by '|', so a name matches whether it is the first or the second user.
            if (!string.IsNullOrEmpty(filtro.Certificador))
                filtros = filtros.Where(x => x.USUARIOASIGNADO.Contains(filtro.Certificador));
            if (filtro.CodEmpleado.HasValue)
                filtros = filtros.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.CodCertificacion.HasValue)
                filtros = filtros.Where(x => x.CODCERTIFICACION == filtro.CodCertificacion);
            if (filtro.CodEstadoSolicitud.HasValue)
                filtros = filtros.Where(x => x.CODESTADOCERTIFICACION == filtro.CodEstadoSolicitud);

            return filtros.Select(fc => new FiltroRepartoItem()
            {
                CodEmpleado = fc.CODEMPLEADO,
                Empleado = fc.EMPLEADO,
                CodCertificacion = fc.CODCERTIFICACION,
                UsuariosCertificado = fc.USUARIOASIGNADO,
                CodEstadoCertificacion = fc.CODESTADOCERTIFICACION,
                Estado = fc.ESTADOCERTIFICACION,
                FechaSolicitud = fc.FECHACREACION
            }).OrderBy(x => x.FechaSolicitud).ToList();
        }
        #endregion
        #region Filtro Validacion Certificacion
        /// <summary>
        /// An empty estadosValidos or estadosInternoValidos list applies no state restriction at
        /// all. Neither list may be null, since Any is called on it.
        /// </summary>
        public List<FiltroItem> CargarFiltroValidacionInformacion(FiltroViewModel filtro, bool validarUsuario,
                                                                    List<decimal> estadosValidos,
                                                                    List<decimal> estadosInternoValidos)
        {
            var filtros = _contexto.FiltroCertificacion_VPP.Where(fc => fc.CODCONEXION == Motor.Certificado.Entidad);

            // When set, only requests whose USUARIOASIGNADO contains the current user's name are
            // kept.
            if (validarUsuario)
                filtros = filtros.Where(x => x.USUARIOASIGNADO.Contains(Motor.Certificado.Usuario));

            if (filtro.CodEmpleado.HasValue)
                filtros = filtros.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.CodCertificacion.HasValue)
                filtros = filtros.Where(x => x.CODCERTIFICACION == filtro.CodCertificacion);

            if (estadosValidos.Any())
                filtros = filtros.Where(x => estadosValidos.Contains(x.CODESTADOCERTIFICACION));

            if (estadosInternoValidos.Any())
                filtros = filtros.Where(x => estadosInternoValidos.Contains(x.CODESTADOINTERNO));

            if (filtro.CodEstadoSolicitud.HasValue)
                filtros = filtros.Where(x => x.CODESTADOCERTIFICACION == filtro.CodEstadoSolicitud);

            // When only a start date is given, the end defaults to December 31 of the following
            // year (run in year Y, the end is Y+1-12-31), and the range tests FECHACREACION
            // inclusively. The defaulted date is written back into the caller's filter object.
            if (filtro.FechaIniSolicitud.HasValue)
            {
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);

                filtros = filtros.Where(x => x.FECHACREACION >= filtro.FechaIniSolicitud && x.FECHACREACION <= filtro.FechaFinSolicitud);
            }
            else if (filtro.FechaFinSolicitud.HasValue)
            {

                filtro.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);

                filtros = filtros.Where(x => x.FECHAFIN >= filtro.FechaIniSolicitud && x.FECHAFIN <= filtro.FechaFinSolicitud);
            }


            // RadicadoPor becomes "" when the view column is null or empty, so callers never get
            // null for it.
            return filtros.Select(fc => new FiltroItem()
            {
                CodEmpleado = fc.CODEMPLEADO,
                Empleado = fc.EMPLEADO,
                CodCertificacion = fc.CODCERTIFICACION,

                UsuariosCertificado = fc.USUARIOASIGNADO,
                CodEstadoCertificacion = fc.CODESTADOCERTIFICACION,
                Estado = fc.ESTADOCERTIFICACION,
                EstadoInterno = fc.ESTADOINTERNOCERTIFICACION,
                CodMotivoCertificaicion = fc.CODMOTIVOCERTIFICACION,
                MotivoCertificacion = fc.MOTIVOCERTIFICACION,
                FechaSolicitud = fc.FECHACREACION,
                FechaVencida = fc.FECHAFIN,
                NumeroRadicado = fc.NUMERONURF,
                FechaRadicado = fc.FECHANURF,
                Terminos = fc.TERMINOS,
                RadicadoPor = string.IsNullOrEmpty(fc.RADICADOPOROFICIO) ? "" : fc.RADICADOPOROFICIO,

            }).OrderBy(x => x.FechaSolicitud).ToList();
        }
        #endregion

        #region Re-asignar Usuario Certificacion

        /// <summary>
        /// Runs ActualizarUsuarioAsignado in its own transaction, so the certification's
        /// USUARIOASIGNADO and its assignment row are saved together or not at all.
        /// </summary>
        public void ReAsignarUsuarioCertificacion(Certificacion_MPP modelo)
        {
            using (var _contexto = new BDContextoCertificacion(Motor))
            {
                using (var trans = _contexto.Database.BeginTransaction())
                {
                    ActualizarUsuarioAsignado(modelo, _contexto);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Picks the least-loaded user. The inner set holds the distinct active users (INACTIVO
        /// 'N') whose roles grant permiso on objeto or objetoExtra; objetoExtra defaults to objeto,
        /// so the IN list then repeats one value. For each user it counts the assignments in the
        /// column named by campoUsuario whose certification is in estadosValidos, and users with
        /// none count 0. The first row after ascending order is returned, so the user with the
        /// fewest matching certifications wins; ties come in database order. Returns null when no
        /// user qualifies.
        /// </summary>
        public string BuscarUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, string campoUsuario, string objetoExtra = null)
        {
            // campoUsuario is placed into the SQL as a column name rather than as a parameter, so
            // any value other than a plain identifier of letters, digits and underscores is
            // rejected with ArgumentException before any SQL is built.
            if (!Regex.IsMatch(campoUsuario ?? string.Empty, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Campo de usuario no válido", nameof(campoUsuario));

            var query = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN CE.CODCERTIFICACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE AO.OBJETO in ({Motor.Sql.Cadena(objeto)}, {Motor.Sql.Cadena(objetoExtra ?? objeto)})
                        AND AO.PERMISO = {Motor.Sql.Cadena(permiso)}
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN CERTIFICACIONASIGNACION_TPP CA ON CA.{campoUsuario} = RU.USUARIO
                    LEFT JOIN CERTIFICACION_TPP CE ON CA.CODCERTIFICACION = CE.CODCERTIFICACION AND CE.CODESTADOCERTIFICACION IN ({string.Join(",", estadosValidos)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            // SqlQuery maps the single USUARIO column to a string.
            return _contexto.Database.SqlQuery<String>(query).FirstOrDefault();
        }

        #endregion
        #region Actualizar Cargar Historia

        /// <summary>
        /// Seleccionar returns an entity tracked by the shared context, so this SaveChanges
        /// persists the change outside any transaction.
        /// </summary>
        public void ActualizarCargarHistoria(decimal codCertificacion, string cargarHistoria)
        {
            var certificacion = Seleccionar(codCertificacion);
            certificacion.CARGARHISTORIA = cargarHistoria;

            _contexto.SaveChanges();
        }
        #endregion

        #region Obtener Consecutivo
        /// <summary>
        /// Next key = max(current maximum, configured floor) + 1. The floor is read from
        /// configuration 6305, with "1000" as the default. Examples: empty table with the default
        /// gives 1001; a maximum of 1500 gives 1501; a maximum of 800 with a floor of 1000 gives
        /// 1001. The Any check avoids calling Max on an empty set, which would throw.
        /// </summary>
        public decimal ObtenerConsecutivo(BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            var max = 0m;
            var codigoInicial = Convert.ToDecimal(Motor.LeerConfiguracion(6305, "1000"));
            if (contexto.Certificacion_MPP.Any())
                max = contexto.Certificacion_MPP.Max(x => x.CODCERTIFICACION);

            max = max >= codigoInicial ? max : codigoInicial;

            return max + 1;
        }
        #endregion

        #region Recargar Certificacion Empleado
        /// <summary>
        /// Inserts the employee row only when none exists for that certification; an existing row
        /// is left unchanged.
        /// </summary>
        public void RecargarCertificacionEmpleado(CertificacionEmpleado_MPP modelo)
        {
            var cert = SeleccionarCertificacionEmpleado(modelo.CODCERTIFICACION);
            if (cert != null)
                return;
            _contexto.CertificacionEmpleado_MPP.Add(modelo);
            _contexto.SaveChanges();
        }
        #endregion

        #region Insertar tabla de asociación empleado-certificación

        /// <summary>
        /// With the transaction's context this insert commits or rolls back with the rest of that
        /// transaction.
        /// </summary>
        public void InsertarCertEmpleado(CertificacionEmpleado_MPP modelo, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            contexto.CertificacionEmpleado_MPP.Add(modelo);
            contexto.SaveChanges();
        }
        #endregion

        #region Metodo Insertar 
        /// <summary>
        /// The company lookup goes through the shared field context even when a context is passed.
        /// When a company row exists, its NIT is stamped into RADICADOPOROFICIONIT.
        /// </summary>
        public void Insertar(Certificacion_MPP modelo, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            var empresa = _contexto.Empresa_MPP.FirstOrDefault();

            if (empresa != null)
                modelo.RADICADOPOROFICIONIT = empresa.NITEMPRESA;

            // The key is computed on the same context that saves the row, so rows already saved
            // earlier in that transaction count toward the maximum.
            modelo.CODCERTIFICACION = ObtenerConsecutivo(contexto);
            modelo.FECHAESTADO = DateTime.Now;
            modelo.FECHACREACION = DateTime.Now;
            modelo.FECHAMODIFICACION = DateTime.Now;
            contexto.Certificacion_MPP.Add(modelo);
            contexto.SaveChanges();
        }
        #endregion

        #region Obtener Empleado de la naturaleza
        /// <summary>
        /// Same lookup as SeleccionarCertificacionEmpleado, but always through the shared context.
        /// </summary>
        public CertificacionEmpleado_MPP ObtenerEmpleadoCertificacion(decimal codCertificacion)
        {
            return _contexto.CertificacionEmpleado_MPP.Where(e =>
                                    e.CODCERTIFICACION == codCertificacion).FirstOrDefault();
        }
        #endregion

        #region Seleccionar Certificacion Asignacion
        /// <summary>
        /// Same lookup as SeleccionarCertificacionAsignacion further down; null when the
        /// certification has no assignment row.
        /// </summary>
        public CertificacionAsignacion_MPP SeleccionarCertificionAsignacion(decimal codCertificacion, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return contexto.CertificacionAsignacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion);
        }
        #endregion
        #region Metodo Actualizar
        /// <summary>
        /// Only OBSSOLICITANTE is copied from modelo; every other stored field stays as it was.
        /// </summary>
        public void Actualizar(Certificacion_MPP modelo, BDContextoCertificacion contexto)
        {
            //comprobar que la entidad exista
            var certificacion = Seleccionar(modelo.CODCERTIFICACION, contexto);
            //actualizar
            certificacion.OBSSOLICITANTE = modelo.OBSSOLICITANTE;

            if (certificacion != null)
            {
                contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Only the document type and number are copied onto the stored employee row.
        /// </summary>
        public void ActualizarCertificacionEmpleado(CertificacionEmpleado_MPP modelo, BDContextoCertificacion contexto)
        {
            //comprobar que la entidad exista
            var certificacion = SeleccionarCertificacionEmpleado(modelo.CODCERTIFICACION, contexto);
            //actualizar
            certificacion.CODTIPODOCUMENTO = modelo.CODTIPODOCUMENTO;
            certificacion.NUMERODOCUMENTO = modelo.NUMERODOCUMENTO;

            contexto.SaveChanges();

        }

        /// <summary>
        /// Records the time of the state change in FECHAESTADO along with the new state.
        /// </summary>
        public void ActualizarEstado(BDContextoCertificacion contexto, decimal codCertificacion, decimal codEstadoCertificacion)
        {
            var certificacion = Seleccionar(codCertificacion, contexto);
            certificacion.CODESTADOCERTIFICACION = codEstadoCertificacion;
            certificacion.FECHAESTADO = DateTime.Now;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Overwrites FECHACREACION with the current time. Every step transition calls this, so the
        /// filters' sort order and SeleccionarUltimaCertificacion follow the last step, not the
        /// original request.
        /// </summary>
        public void ActualizarFechaSolicitud(BDContextoCertificacion contexto, decimal codCertificacion)
        {
            var certificacion = Seleccionar(codCertificacion, contexto);
            certificacion.FECHACREACION = DateTime.Now;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Copies only FECHAFIN and saves through the shared context.
        /// </summary>
        public void ActualizarFechaFin(Certificacion_MPP certificacion)
        {
            //consultar la certificacion
            var certificacionExiste = Seleccionar(certificacion.CODCERTIFICACION);
            //actualizar fecha fin
            certificacionExiste.FECHAFIN = certificacion.FECHAFIN;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets state 4 on the certification and on its most recent process step within one
        /// transaction.
        /// </summary>
        public void Cancelar(decimal codCertificacion)
        {
            using (var contexto = new BDContextoCertificacion(Motor))
            {
                using (var trans = contexto.Database.BeginTransaction())
                {
                    ActualizarEstado(contexto, codCertificacion, 4);

                    // Step keys come from max + 1, so the highest CODPROCESOCERTIFICACION is the
                    // step inserted last.
                    var procesoCert = contexto.ProcesoCertificacion_MPP.Where(x => x.CODCERTIFICACION == codCertificacion).OrderByDescending(x => x.CODPROCESOCERTIFICACION).FirstOrDefault();
                    ActualizarEstadoProcesoCertificacion(procesoCert.CODPROCESOCERTIFICACION, 4, contexto);
                    trans.Commit();
                }
            }


        }

        #endregion

        #region Metodo Seleccionar Proceso Certificacion
        /// <summary>
        /// Metodo para cargar el proceso de certificacion seleccionado
        /// </summary>
        /// <param name="codProcesoCertificacion"></param>
        /// <param name="contexto"></param>
        /// <returns>Proceso de certificacion</returns>
        public ProcesoCertificacion_MPP SeleccionarProcesoCertificacion(decimal codProcesoCertificacion, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return contexto.ProcesoCertificacion_MPP.FirstOrDefault(x => x.CODPROCESOCERTIFICACION == codProcesoCertificacion);
        }
        #endregion 
        #region Obtener Consecutivo Proceso Certificacion
        /// <summary>
        /// Método que se encarga de obtener el consecutivo del proceso de certificacion.
        /// </summary>
        /// <returns>Consecutivo</returns>
        public decimal ObtenerConsecutivoProcesoCertificacion(BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            decimal max = 0;

            if (contexto.ProcesoCertificacion_MPP.Any())
                max = contexto.ProcesoCertificacion_MPP.Max(x => x.CODPROCESOCERTIFICACION);

            return max + 1;
        }
        #endregion
        #region Insertar Proceso Certificacion
        /// <summary>
        /// Stamps the key, the current user and the current time before the insert, so caller
        /// values for those three are overwritten.
        /// </summary>
        public void InsertarProcesoCertificacion(ProcesoCertificacion_MPP procesoCertificacion, BDContextoCertificacion contexto)
        {
            if (contexto == null)
                contexto = _contexto;

            procesoCertificacion.CODPROCESOCERTIFICACION = ObtenerConsecutivoProcesoCertificacion(contexto);
            procesoCertificacion.USUARIO = Motor.Certificado.Usuario;
            procesoCertificacion.FECHA = DateTime.Now;
            contexto.ProcesoCertificacion_MPP.Add(procesoCertificacion);
            contexto.SaveChanges();
        }

        /// <summary>
        /// Also records who changed the step and when, taken from Motor.Certificado and the clock.
        /// </summary>
        public void ActualizarEstadoProcesoCertificacion(decimal codProcesocertificacion, decimal codEstadoPaso, BDContextoCertificacion contexto)
        {
            if (contexto == null)
                contexto = _contexto;

            var procesoCertificacion = SeleccionarProcesoCertificacion(codProcesocertificacion, contexto);
            procesoCertificacion.CODESTADOPASOCERT = codEstadoPaso;
            procesoCertificacion.FECHAMODIFICACION = DateTime.Now;
            procesoCertificacion.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Each CrearParamEF call adds its value to parametrosquery, and its return value is placed
        /// in the SQL text, so the array passed below matches those placeholders.
        /// situacionesLaboralesAusencias is a comma-separated list of numbers parsed with the
        /// invariant culture, each becoming its own parameter; "3, 7" gives two parameters. The
        /// list must hold at least one number, because an empty item cannot be converted to
        /// decimal. Only TIPOREG 1 or 2 rows are read, with FECHAINI inside the range inclusively.
        /// </summary>
        public List<VinculacionDetAusencia> CargarVinculacionDetAusencia(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin,
                                                                         string situacionesLaboralesAusencias)
        {
            var parametrosquery = new List<object>();
            var query = $@"
                SELECT FECHAINI, FECHAFIN
                FROM VINCULACIONDET_TPP
                WHERE NUMVINCULACION = {Motor.CrearParamEF(parametrosquery, numVinculacion)}
                AND FECHAINI IS NOT NULL
                AND TIPOREG IN (1, 2)
                AND FECHAINI BETWEEN {Motor.CrearParamEF(parametrosquery, fechaIni)} AND {Motor.CrearParamEF(parametrosquery, fechaFin)}
                AND CODSITUACIONLABORAL IN ({string.Join(", ", (situacionesLaboralesAusencias ?? string.Empty).Split(',').Select(s => Motor.CrearParamEF(parametrosquery, Convert.ToDecimal(s.Trim(), CultureInfo.InvariantCulture))))})";

            // Columns are mapped to VinculacionDetAusencia properties by name, so the aliases in
            // the SELECT must match them.
            var ausencias = _contexto.Database.SqlQuery<VinculacionDetAusencia>(query, parametrosquery.ToArray()).ToList();

            return ausencias;
        }

        #endregion

        #region Metodo/Transacccion Siguiente Paso
        /// <summary>
        /// Metodo que se encarga de realizar la transaccion de pasar a otro paso
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="codEstadoPaso"></param>
        /// <param name="procesoCertificacionNuevo"></param>
        /// <param name="modelo"></param>
        /// <param name="codEstadoCertificacion"></param>
        public void TransaccionSiguientePaso(decimal codProcesoNovedad, decimal codEstadoPaso, ProcesoCertificacion_MPP procesoCertificacionNuevo, Certificacion_MPP modelo, decimal? codEstadoCertificacion,
                                                bool actualizarUsuarioAsignado = false, bool actualizarNumeroRadicado = false)
        {

            // Every update below uses this one context and transaction. In order: observations,
            // requester observations, state together with the consolidated history, filing number,
            // assigned users, closing the current step, inserting the next step, and resetting the
            // request date. An exception anywhere before Commit saves none of them.
            using (var contexto = new BDContextoCertificacion(Motor))
            {
                using (var trans = contexto.Database.BeginTransaction())
                {
                    // Empty text fields in modelo are skipped, so they never blank out stored
                    // observations.
                    if (!string.IsNullOrEmpty(modelo.OBSERVACIONES))
                        ActulizarCertificacionObs(modelo, contexto);

                    if (!string.IsNullOrEmpty(modelo.OBSSOLICITANTE))
                        Actualizar(modelo, contexto);

                    // A null codEstadoCertificacion leaves both the state and the consolidated
                    // history untouched.
                    if (codEstadoCertificacion != null)
                    {
                        ActualizarEstado(contexto, modelo.CODCERTIFICACION, codEstadoCertificacion.Value);
                        // Uses modelo.CODEMPLEADO as supplied by the caller; it is not reloaded
                        // from the stored row.
                        ActualizarEstadoHistoriaSalConsolidada(contexto, modelo.CODEMPLEADO, codEstadoCertificacion.Value);
                    }

                    // The flag alone is not enough: an empty NUMERONURF skips the filing update.
                    if (actualizarNumeroRadicado && !string.IsNullOrEmpty(modelo.NUMERONURF))
                        ActualizarRadicadoYAsignacion(modelo, contexto);

                    // Also rewrites the assignment row and resets both approvals to "N".
                    if (actualizarUsuarioAsignado && !string.IsNullOrWhiteSpace(modelo.USUARIOASIGNADO))
                        ActualizarUsuarioAsignado(modelo, contexto);

                    // The current step is closed even when no next step is supplied.
                    ActualizarEstadoProcesoCertificacion(codProcesoNovedad, codEstadoPaso, contexto);

                    if (procesoCertificacionNuevo != null)
                        InsertarProcesoCertificacion(procesoCertificacionNuevo, contexto);

                    ActualizarFechaSolicitud(contexto, modelo.CODCERTIFICACION);
                    trans.Commit();

                }

            }

        }

        /// <summary>
        /// Copies only OBSERVACIONES onto the stored row.
        /// </summary>
        private void ActulizarCertificacionObs(Certificacion_MPP modelo, BDContextoCertificacion contexto)
        {
            if (contexto == null)
                contexto = _contexto;
            var certificacion = Seleccionar(modelo.CODCERTIFICACION, contexto);
            certificacion.OBSERVACIONES = modelo.OBSERVACIONES;
            contexto.SaveChanges();
        }

        /// <summary>
        /// Actualiza el estado interno
        /// </summary>
        /// <param name="codEstado"></param>
        /// <param name="codCertificacion"></param>
        public void ActualizarEstadoInterno(decimal codEstado, decimal codCertificacion, string muestraPosecionAfiliacion = "N")
        {
            // Saves through the shared context. Only the exact value "S" is stored for
            // muestraPosecionAfiliacion; any other value, "N" included, stores null.
            var certificacion = Seleccionar(codCertificacion);
            certificacion.CODESTADOINTERNO = (int)codEstado;
            certificacion.FECHAMODIFICACION = DateTime.Now;
            certificacion.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            certificacion.MUESTRAPOSECIONAFILIACION = muestraPosecionAfiliacion == "S" ? muestraPosecionAfiliacion : null;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// USUARIOASIGNADO holds two users joined by '|': the first goes to the labor certificate
        /// and the second to the salary certificate. For example, "userA|userB" assigns userA to
        /// labor and userB to salary. The value needs at least one '|' for index 1 to exist. Both
        /// approval flags are reset to "N" on every reassignment.
        /// </summary>
        public void ActualizarUsuarioAsignado(Certificacion_MPP certificacion, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            var certificacionDB = Seleccionar(certificacion.CODCERTIFICACION, contexto);
            certificacionDB.USUARIOASIGNADO = certificacion.USUARIOASIGNADO;
            contexto.SaveChanges();

            var certificacionAsignacion = new CertificacionAsignacion_MPP() { CODCERTIFICACION = certificacion.CODCERTIFICACION };

            var usuarios = certificacion.USUARIOASIGNADO.Split('|');
            certificacionAsignacion.USUARIOCERLABORAL = usuarios[0];
            certificacionAsignacion.APROBADOCERLABORAL = "N";
            certificacionAsignacion.USUARIOCERSALARIAL = usuarios[1];
            certificacionAsignacion.APROBADOCERSALARIAL = "N";
            EditarCertificacionAsignacion(certificacionAsignacion, contexto);

        }

        /// <summary>
        /// Inserts the assignment row when none exists for the certification; otherwise it
        /// overwrites its two users and two approval flags.
        /// </summary>
        public void EditarCertificacionAsignacion(CertificacionAsignacion_MPP certificacionAsignacion, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            var CertificacionAsignacion = SeleccionarCertificacionAsignacion(certificacionAsignacion.CODCERTIFICACION, contexto);
            if (CertificacionAsignacion == null)
            {
                contexto.CertificacionAsignacion_MPP.Add(certificacionAsignacion);
                contexto.SaveChanges();
            }
            else
            {
                //actualizar
                CertificacionAsignacion.USUARIOCERLABORAL = certificacionAsignacion.USUARIOCERLABORAL;
                CertificacionAsignacion.APROBADOCERLABORAL = certificacionAsignacion.APROBADOCERLABORAL;
                CertificacionAsignacion.USUARIOCERSALARIAL = certificacionAsignacion.USUARIOCERSALARIAL;
                CertificacionAsignacion.APROBADOCERSALARIAL = certificacionAsignacion.APROBADOCERSALARIAL;
                contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Copies the filing number and its date; other fields are untouched.
        /// </summary>
        public void ActualizarRadicadoYAsignacion(Certificacion_MPP certificacion, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            var certificacionDB = Seleccionar(certificacion.CODCERTIFICACION, contexto);
            certificacionDB.NUMERONURF = certificacion.NUMERONURF;
            certificacionDB.FECHANURF = certificacion.FECHANURF;            
            contexto.SaveChanges();

        }


        /// <summary>
        /// Returns the whole reason table, unfiltered.
        /// </summary>
        public List<MotivoCertificacion_MPP> CargarListaMotivoCertificacion()
        {
            var query = _contexto.MotivoCertificacion_MPP
                        .ToList();
            return query;
        }

        #endregion
        #region Seleccionar
        public CertificacionAsignacion_MPP SeleccionarCertificacionAsignacion(decimal codCertificacion, BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            return contexto.CertificacionAsignacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion);
        }

        /// <summary>
        /// Looks up by CODENTIDAD; null when the code does not exist.
        /// </summary>
        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        public MotivoCertificacion_MPP SeleccionarMotivo(decimal codMotivoCert)
        {
            return _contexto.MotivoCertificacion_MPP.FirstOrDefault(x => x.CODMOTIVOCERTIFICACION == codMotivoCert);
        }
        #endregion

        #region TransacciónInsertarActualizar
        /// <summary>
        /// Begins a transaction on the shared context; it must end with ConfirmarTransaccion or
        /// CancelarTransaccion before another can begin on the same context.
        /// </summary>
        public void IniciarTransaccion()
        {
            Transaction = _contexto.Database.BeginTransaction();
        }
        public void ConfirmarTransaccion()
        {
            Transaction.Commit();
            Transaction.Dispose();
            Transaction = null;
        }
        #endregion
        #region Cofiguracion
        /// <summary>
        /// The code is formatted into the SQL text; returns null when no configuration row matches.
        /// </summary>
        public string ObtenerConfiguracion(decimal codConfiguracion)
        {
            //Metodo:
            //Obtener las configuraciones de Humano
            //Parametros:
            //Resultado: El parámetro de configuración.

            string sentencia = string.Format("SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = {0}", codConfiguracion);

            string resultado = _contexto.Database.SqlQuery<string>(sentencia)
                                                 .FirstOrDefault();

            return resultado;
        }
        #endregion
        /// <summary>
        /// Rolls back everything saved through the shared context since IniciarTransaccion.
        /// </summary>
        public void CancelarTransaccion()
        {
            Transaction.Rollback();
            Transaction.Dispose();
            Transaction = null;
        }

        #region Forma Pago

        /// <summary>
        /// Saves the error with its time; an unknown certification code is ignored.
        /// </summary>
        public void ActualizarUltimoError(decimal codCertificacion, string error)
        {
            var cert = _contexto.Certificacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion);
            if (cert != null)
            {
                cert.ULTIMOERROR = error;
                cert.FECHAULTIMOERROR = DateTime.Now;
                _contexto.SaveChanges();
            }

        }

        #endregion

        #region Cetil

        /// <summary>
        /// Stores the Cetil request and its first history row together. The history row is linked
        /// through solicitud.NUMSOLICITUD, which the caller must set beforehand.
        /// </summary>
        public void InsertarSolicitudCetil(CetilSolicitud_TPP solicitud,
                                           CetilHistorialSolicitud_TPP historial)
        {
            using (var contexto = new BDContextoCertificacion(Motor))
            {
                using (var trans = contexto.Database.BeginTransaction())
                {
                    RegistrarSolicitudCetil(solicitud, contexto);
                    RegistrarHistorialCetil(solicitud.NUMSOLICITUD, historial, contexto);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Does nothing when no request has that number. When the history is recorded, the state
        /// change is saved by RegistrarHistorialCetil's SaveChanges, because the request is tracked
        /// by the same context.
        /// </summary>
        public void ActualizarSolicitudCetil(string numeroSolicitud,
                                            int estadoSolicitud,
                                            CetilHistorialSolicitud_TPP historial,
                                            bool actualizarHistorial = true)
        {
            using (var contexto = new BDContextoCertificacion(Motor))
            {
                var solicitud = contexto.CetilSolicitud_TPP.Where(x => x.NUMSOLICITUD == numeroSolicitud).FirstOrDefault();

                if (solicitud != null)
                {
                    using (var trans = contexto.Database.BeginTransaction())
                    {
                        solicitud.CODESTADO = estadoSolicitud;
                        if (actualizarHistorial)
                        {
                            //registrar historial
                            RegistrarHistorialCetil(solicitud.NUMSOLICITUD, historial, contexto);
                        }
                        else
                            contexto.SaveChanges();
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites both the history key and NUMSOLICITUD on data before the insert.
        /// </summary>
        public void RegistrarHistorialCetil(string numeroSolicitud,
                                            CetilHistorialSolicitud_TPP data,
                                            BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;
            data.CODHISTORIAL = ObtenerConsecutivoHistorailCetil();
            data.NUMSOLICITUD = numeroSolicitud;
            contexto.CetilHistorialSolicitud_TPP.Add(data);
            contexto.SaveChanges();

        }

        /// <summary>
        /// Empty input returns a fixed message; a code missing from the table returns null.
        /// </summary>
        public string ObtenerTipoRespuestaCetil(string codRespuesta)
        {
            if (string.IsNullOrEmpty(codRespuesta))
                return "Código de respuesta no identificado";

            return _contexto.CetilCodRespuesta_TPP.Where(x => x.CODRESPUESTA == codRespuesta)
                                                  .Select(x => x.DESCRIPCION)
                                                  .FirstOrDefault();
        }

        /// <summary>
        /// Non-positive codes return the fixed message; an unknown positive code returns null.
        /// </summary>
        public string ObtenerEstadoSolicitudCetil(int estadoSolicitud)
        {
            if (estadoSolicitud <= 0)
            {
                return "Código de respuesta no identificado";
            }

            return _contexto.CetilCodEstadoSolicitud_TPP.Where(x => x.CODESTADO == estadoSolicitud)
                                                        .Select(x => x.DESCRIPCION)
                                                        .FirstOrDefault();

        }

        /// <summary>
        /// Returns the stored MODELO bytes, or null when no request has that number.
        /// </summary>
        public byte[] ObtenerModeloSolicitudCetil(string numSolicitud)
        {
            return _contexto.CetilSolicitud_TPP.Where(x => x.NUMSOLICITUD == numSolicitud)
                                               .Select(x => x.MODELO)
                                               .FirstOrDefault();
        }

        public List<CetilSolicitud_TPP> ObtenerSolicitudesCetil(string numDocumento)
        {
            return _contexto.CetilSolicitud_TPP.Where(x => x.NUMDOCUMENTO == numDocumento)
                                               .ToList();
        }

        public List<CetilTipoDestinoCertificacion_TPP> ObtenerTipoDestinoCertificacionCetil()
        {
            return _contexto.CetilTipoDestinoCertificacion_TPP.ToList();
        }

        public CetilConfig_TPP ObtenerConfigCetil()
        {
            return _contexto.CetilConfig_TPP.FirstOrDefault();
        }


        public List<CetilEmpleadores_TPP> ObtenerEmpleadoresPorNit(string nit)
        {
            return _contexto.CetilEmpleadores_TPP.Where(x => x.NITEMPLEADOR == nit)
                                                 .ToList();
        }

        /// <summary>
        /// For each link of the destination type, the certificate type is fetched with First, which
        /// throws when the linked type is missing. Only types with HABILITADA "S" are returned, in
        /// the order of the links.
        /// </summary>
        public List<CetilTipoCertificacionLaboral_TPP> ObtenerCertLaboralPorDestinoCertificacion(int codTipoDestinoCertificacion)
        {
            var listaRetorno = new List<CetilTipoCertificacionLaboral_TPP>();

            CetilTipoCertificacionLaboral_TPP certificacion = null;

            var relacion = _contexto.CetilCertLaboralDestino.Where(x => x.CODTIPODESTINOCERT == codTipoDestinoCertificacion).ToList();

            foreach (var item in relacion)
            {
                certificacion = _contexto.CetilTipoCertificacionLaboral_TPP.Where(x => x.CODTIPOCERTLABORAL == item.CODTIPOCERTLABORAL).First();

                if (certificacion != null && certificacion.HABILITADA == "S")
                {
                    listaRetorno.Add(certificacion);
                }
            }

            return listaRetorno;
        }


        /// <summary>
        /// Translates a document type code into its Cetil counterpart; null when none is mapped.
        /// </summary>
        public CetilTipoDocumento_TPP ObtenerTipoDocumentoPorCodHomologacion(decimal codTipoDocumentoHomologado)
        {
            return _contexto.CetilTipoDocumento_TPP.Where(x => x.CODTIPODOCUMENTOHOMOLOGADO ==
                                                        codTipoDocumentoHomologado)
                                              .FirstOrDefault();
        }

        /// <summary>
        /// Assigns CODSOLICITUD before the insert, overwriting any caller value.
        /// </summary>
        private void RegistrarSolicitudCetil(CetilSolicitud_TPP data, BDContextoCertificacion contexto)
        {
            if (contexto == null)
                contexto = _contexto;
            data.CODSOLICITUD = ObtenerConsecutivoSolicitudCetil(contexto);
            contexto.CetilSolicitud_TPP.Add(data);
            contexto.SaveChanges();
        }

        /// <summary>
        /// Same max + 1 rule with a long key; an empty table gives 1.
        /// </summary>
        private long ObtenerConsecutivoSolicitudCetil(BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            long max = 0;
            if (contexto.CetilSolicitud_TPP.Any())
                max = contexto.CetilSolicitud_TPP.Max(x => x.CODSOLICITUD);

            return max + 1;
        }

        /// <summary>
        /// Same rule for history keys.
        /// </summary>
        private long ObtenerConsecutivoHistorailCetil(BDContextoCertificacion contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            long max = 0;

            if (contexto.CetilHistorialSolicitud_TPP.Any())
                max = contexto.CetilHistorialSolicitud_TPP.Max(x => x.CODHISTORIAL);

            return max + 1;
        }
        #endregion

        #region Tiempo
        /// <summary>
        /// fechaMaxima defaults to the time of the call; only rows whose FECHATIEMPOXESTADO is set
        /// and not after that moment are returned.
        /// </summary>
        public List<CertificacionTiempo_MVPP> SeleccionarCertificacionEstadoLista(decimal codEstadoTiempo, DateTime? fechaMaxima = null)
        {
            return _contexto.CertificacionTiempo_MVPP.Where(x => x.CODESTADOTIEMPO == codEstadoTiempo && x.FECHATIEMPOXESTADO != null && x.FECHATIEMPOXESTADO <= (fechaMaxima ?? DateTime.Now)).ToList();
        }
        #endregion

        #region CETIL
        /// <summary>
        /// Saves CODPETICION only when the certification exists.
        /// </summary>
        public void ActualizarPeticion(decimal codCertificacion, decimal codPeticion)
        {
            var certificacion = _contexto.Certificacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion);

            if (certificacion != null)
            {
                certificacion.CODPETICION = codPeticion;

                _contexto.SaveChanges();
            }

        }
        #endregion

        /// <summary>
        /// The retirement cause is read from configuration CAURET_FAL, with "5" as the default. The
        /// employee counts when any employment row has a confirmed retirement date with that cause.
        /// </summary>
        public bool EsFallecido(decimal codEmpleado)
        {
            using (var contexto = new PPContexto(Motor))
            {
                var codCausaRetiroFallecido = Convert.ToDecimal(Motor.LeerConfiguracion2("CAURET_FAL", "5"));

                var parametrosQuery = new List<object>();
                var query = $"SELECT 'X' VALOR FROM VINCULACION_TPP WHERE CODEMPLEADO = {Motor.CrearParamEF(parametrosQuery, codEmpleado)}" +
                            $" AND RETIROFECHA IS NOT NULL AND RETIROCONFIRMADO = 'S' AND CODCAUSARETIRO = {Motor.CrearParamEF(parametrosQuery, codCausaRetiroFallecido)}";

                var valor = _contexto.Database.SqlQuery<string>(query, parametrosQuery.ToArray()).FirstOrDefault();

                return valor == "X";
            }
        }

        

        /// <summary>
        /// Counts business days from fecha to now with DIASHABILES_FH, keeps the time thresholds
        /// (DIAS) already reached for the given state, and orders them by distance from that count,
        /// so the highest reached threshold comes first. Example: thresholds 5, 10 and 15 with 12
        /// business days give distances 7 and 2, so the state of threshold 10 is returned. With no
        /// threshold reached it returns "En términos". The Oracle branch and the other branch
        /// differ only in date and function syntax.
        /// </summary>
        public string CertificacionEstado(int codEstadoCertificacion, DateTime fecha)
        {
            string query = "";
            if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
            {
                query = $@"
                
                        SELECT ET.ESTADOTIEMPO
                        FROM CERTIFICACIONTIEMPO_TPP CT
                        INNER JOIN ESTADOTIEMPO_TPE ET ON CT.CODESTADOTIEMPO = ET.CODESTADOTIEMPO
                        WHERE CT.CODESTADOCERTIFICACION = {codEstadoCertificacion}
                        AND DIASHABILES_FH(TO_DATE('{fecha.ToString("dd/MM/yy")}', 'DD/MM/RRRR'), SYSDATE, 1) >= CT.DIAS
                        ORDER BY ABS(DIASHABILES_FH(TO_DATE('{fecha.ToString("dd/MM/yy")}', 'DD/MM/RRRR'), SYSDATE, 1) - CT.DIAS) ASC";
            }
            else
            {
                query = $@"SELECT ET.ESTADOTIEMPO
                        FROM CERTIFICACIONTIEMPO_TPP CT
                        INNER JOIN ESTADOTIEMPO_TPE ET ON CT.CODESTADOTIEMPO = ET.CODESTADOTIEMPO
                        WHERE CT.CODESTADOCERTIFICACION = {codEstadoCertificacion}
                        AND dbo.DIASHABILES_FH(CONVERT(DATETIME, '{fecha.ToString("dd/MM/yy")}', 103), GETDATE(), 1) >= CT.DIAS
                        ORDER BY ABS(dbo.DIASHABILES_FH(CONVERT(DATETIME, '{fecha.ToString("dd/MM/yy")}', 103), GETDATE(), 1) - CT.DIAS) ASC;";
            }

            // Only the first row is used; the rest of the ordered list is discarded.
            var estado = _contexto.Database.SqlQuery<string>(query).FirstOrDefault();

            return string.IsNullOrEmpty(estado) ? "En términos" : estado;    
        }

        /// <summary>
        /// Unlike ActualizarUltimoError, no error time is recorded.
        /// </summary>
        public void ActualizarUltimoErrorCetil(decimal codCertificacion, string errorCetil)
        {
            var cert = _contexto.Certificacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion);
            if (cert != null)
            {
                cert.ULTIMOERRORCETIL = errorCetil;
                _contexto.SaveChanges(); 
            } 
        }

        /// <summary>
        /// Acts only for state 1: every consolidated salary history row of the employee gets
        /// FECHACREACION set to now, through the caller's context and transaction. Any other state
        /// does nothing.
        /// </summary>
        public void ActualizarEstadoHistoriaSalConsolidada(BDContextoCertificacion contexto, decimal codEmpleado, decimal codEstadoCertificacion)
        {
            if (1 == codEstadoCertificacion)
            {
                var cert = contexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado);
              
                foreach(var item in cert)
                    item.FECHACREACION = DateTime.Now;
                contexto.SaveChanges();
            }
        }
       
    } 
}
