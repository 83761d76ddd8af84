/*
 * Data access for certification processes on top of BaseBD, using two contexts created from the
 * same Motor: one for certification tables and one for shared tables such as entities, connections
 * and number aliases. Most methods run a single query and return entities or a list.
 * FinalizarProceso loads its row through Seleccionar so the change is tracked by the shared
 * context it then saves. The turn queue (ProcesarTurno, TurnoActual, BorrarTurno) opens a new
 * short-lived context per call instead of the shared one, so its saves are independent of pending
 * changes there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.GE.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using ProcesoAccionCert_MPP = FendaNo.Modelo.PE.ProcesoAccionCert_MPP;
using ProcesoCertificacion_MPP = FendaNo.Modelo.PE.ProcesoCertificacion_MPP;
using ProcesoPasoCert_MPP = FendaNo.Modelo.PE.ProcesoPasoCert_MPP;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PP.BD
{
    public class ProcesoCertificacionBD : BaseBD
    {
        /// <summary>
        /// Certification tables; shared by all query methods and by FinalizarProceso's save.
        /// </summary>
        private BDContextoCertificacion _contexto;
        /// <summary>
        /// Shared tables (entities, connections, aliases) reached through PPContexto.
        /// </summary>
        private PPContexto _contextoExterno;
        public ProcesoCertificacionBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoCertificacion(Motor);
            _contextoExterno = new PPContexto(Motor);
        }

        /// <summary>
        /// Both contexts are disposed only on the explicit path but set to null in every case, so
        /// the instance cannot be used after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
                _contextoExterno.Dispose();
            }
            _contexto = null;
            _contextoExterno = null;
            base.Dispose(disposing);
        }

        public List<ProcesoPasoCert_MPP> SeleccionarProcesoPasos(decimal codProcesoCert)
        {
            // Inner join of steps with the step-per-process link table, keeping only links of the
            // given process; a step linked twice to that process comes back twice.
            return _contexto.ProcesoPasoCert_MPP.Join(_contexto.PasoXProcesoCertificacion_MPP, PP => PP.CODPROCESOPASOCERT, PXP => PXP.CODPROCESOPASOCERT, (PP, PXP) => new { PP, PXP }).Where(w => w.PXP.CODPROCESOCERT == codProcesoCert).Select(s => s.PP).ToList();
        }

        public bool ExisteProcesoCesantias(decimal codEmpleado)
        {
            var parametros = new List<object>();
            // The employee code is never concatenated as a value: CrearParamEF adds it to
            // parametros and its result is placed in the SQL text; the step and state constants
            // are fixed filters.
            var consulta = @"SELECT 1 TIENEPROCESO FROM PROCESOPRESTACION_TPE
                WHERE CODPRESTACIONECONOMICA IN (SELECT CODPRESTACIONECONOMICA FROM PRESTACIONECONOMICA_TPE WHERE CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado) + @")
                AND CODPROCESOPASO = 1
                AND CODESTADOPASO IN (1, 3)";
            // FirstOrDefault yields null when no row matches, so the result is true only if at
            // least one matching row exists.
            return _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault().HasValue;
        }

        public List<ProcesoCertificacion_MPP> SeleccionarProcesoCertificacion(decimal codCertificacion)
        {
            // Ascending by FECHA, so the oldest process row comes first.
            return _contexto.ProcesoCertificacion_MPP.Where(x => x.CODCERTIFICACION == codCertificacion).OrderBy(x => x.FECHA).ToList();
        }

        /// <summary>
        /// Certificaciones del documento (y del motivo, si se da) con su motivo, su estado y el último paso de su proceso, las más recientes primero
        /// </summary>
        public List<FendaNo.Modelo.PP.TO.ProcesoCertificacion_TO> CargarProcesoCertificacionFiltro(decimal? codMotivoCertificacion, string numeroDocumento)
        {
            // Inner joins drop certifications missing an employee, motive or state row, and a
            // certification with several employee rows under the same document appears once per
            // row; a null motive disables that filter.
            var consulta = from c in _contexto.Certificacion_MPP
                           join ce in _contexto.CertificacionEmpleado_MPP on c.CODCERTIFICACION equals ce.CODCERTIFICACION
                           join m in _contexto.MotivoCertificacion_MPP on c.CODMOTIVOCERTIFICACION equals m.CODMOTIVOCERTIFICACION
                           join e in _contexto.EstadoCertificacion_MPP on c.CODESTADOCERTIFICACION equals e.CODESTADOCERTIFICACION
                           where ce.NUMERODOCUMENTO == numeroDocumento && (codMotivoCertificacion == null || c.CODMOTIVOCERTIFICACION == codMotivoCertificacion)
                           let ultimo = _contexto.ProcesoCertificacion_MPP.Where(p => p.CODCERTIFICACION == c.CODCERTIFICACION).OrderByDescending(p => p.CODPROCESOCERTIFICACION).FirstOrDefault()
                           let paso = _contexto.ProcesoPasoCert_MPP.FirstOrDefault(pp => pp.CODPROCESOPASOCERT == ultimo.CODPROCESOPASOCERT)
                           orderby c.FECHACREACION descending
                           select new { c, ce, m, e, ultimo, paso };

            // The query is materialized first, so the TO objects are built in memory; a
            // certification with no process rows gets CodProcesoCertificacion 0 and a null
            // ProcesoPasoCert.
            return consulta.ToList().Select(x => new FendaNo.Modelo.PP.TO.ProcesoCertificacion_TO
            {
                CodCertificacion = x.c.CODCERTIFICACION,
                MotivoCertificacion = x.m.MOTIVOCERTIFICACION,
                EstadoCertificacion = x.e.ESTADOCERTIFICACION,
                CodEstadoCertificacion = x.c.CODESTADOCERTIFICACION,
                Fecha = x.c.FECHACREACION,
                NumeroDocumento = x.ce.NUMERODOCUMENTO,
                CodProcesoCertificacion = x.ultimo != null ? x.ultimo.CODPROCESOCERTIFICACION : 0,
                CargarHistoria = x.c.CARGARHISTORIA,
                RadicadoPorOficio = x.c.RADICADOPOROFICIO,
                RadicadoPorOficioNit = x.c.RADICADOPOROFICIONIT,
                ProcesoPasoCert = x.paso == null ? null : new FendaNo.Modelo.PP.TO.ProcesoPasoCert_TO
                {
                    CodProcesoPasoCert = x.paso.CODPROCESOPASOCERT,
                    Descripcion = x.paso.DESCRIPCION,
                    CodResponsableCert = x.paso.CODRESPONSABLECERT,
                    Orden = x.paso.ORDEN
                }
            }).ToList();
        }

        public ProcesoCertificacion_MPP Seleccionar(decimal codProcesoCertificacion)
        {
            // Returns null when no row has that code.
            return _contexto.ProcesoCertificacion_MPP.FirstOrDefault(x => x.CODPROCESOCERTIFICACION == codProcesoCertificacion);
        }

        /// <summary>
        /// The action is chosen by the pair of step and step state; null if the pair has none.
        /// </summary>
        public ProcesoAccionCert_MPP SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            return _contexto.ProcesoAccionCert_MPP.FirstOrDefault(x => x.CODPROCESOPASOCERT == codProcesoPaso && x.CODESTADOPASOCERT == codEstadoPaso);
        }

        public decimal SeleccionarProceso(decimal codMotivoCert)
        {
            // The motive must have a mapping row: with none, FirstOrDefault yields null and
            // reading CODPROCESOCERT on it throws.
            return _contexto.ProcesoCertxMotivoCert_MPP.FirstOrDefault(x => x.CODMOTIVOCERTIFICACION == codMotivoCert).CODPROCESOCERT;
        }

        public List<Entidad_MH> SeleccionarEntidades()
        {
            // Leaves out entities whose IGNORARALCONSOLIDAR is "S".
            return _contextoExterno.Entidad_MH.Where(x => x.IGNORARALCONSOLIDAR != "S").ToList();
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _contextoExterno.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }

        public List<Conexion_MH> SeleccionarConexiones()
        {
            return _contextoExterno.Conexion_MH.ToList();
        }

        public void FinalizarProceso(decimal codProceso)
        {
            // The row comes from _contexto, so the state change below is tracked and written by
            // its SaveChanges; an unknown code gives null and the assignment throws.
            var entidad = Seleccionar(codProceso);
            entidad.CODESTADOPASOCERT = 2;
            _contexto.SaveChanges();
        }

        public CertificacionControl_MPP ProcesarTurno(decimal codEmpleado, decimal codEntidad, EnumCertificacionControlTipo tipo)
        {
            // Returns the existing turn for this employee, entity and type, or creates one;
            // calling again with the same key returns the stored row and adds nothing.
            using (var _context = new BDContextoCertificacion(Motor))
            {
                var registroTurno = _context.CertificacionControl_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado && x.CODENTIDAD == codEntidad && x.TIPO == (int)tipo);

                if (registroTurno == null)
                {

                    // Casting to decimal? makes Max return null on an empty table instead of
                    // throwing; the new turn is one above the highest across all keys, e.g. turns
                    // 4 and 7 give 8, and an empty table gives 1.
                    var turnoSiguiente = _context.CertificacionControl_MPP.Max(x => (decimal?)x.TURNO) ?? 0;

                    registroTurno = new CertificacionControl_MPP
                    {
                        CODEMPLEADO = codEmpleado,
                        CODENTIDAD = codEntidad,
                        TIPO = (int)tipo,
                        TURNO = ++turnoSiguiente,
                        FECHA = DateTime.Now
                    };
                    _context.CertificacionControl_MPP.Add(registroTurno);
                    _context.SaveChanges();
                }

                return registroTurno;
            }
        }

        public decimal TurnoActual()
        {
            using (var _context = new BDContextoCertificacion(Motor))
            {
                // The lowest stored turn is the current one; an empty table reports 1, the same
                // value the first ProcesarTurno call assigns.
                var turnoActual = _context.CertificacionControl_MPP.Min(x => (decimal?)x.TURNO) ?? 1;

                return turnoActual;
            }
        }

        public void BorrarTurno(decimal codEmpleado, decimal codEntidad, EnumCertificacionControlTipo tipo)
        {
            using (var _context = new BDContextoCertificacion(Motor))
            {
                // Removing the key's row lets TurnoActual advance to the next lowest turn; with no
                // match nothing is saved.
                var registroTurno = _context.CertificacionControl_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado && x.CODENTIDAD == codEntidad && x.TIPO == (int)tipo);

                if (registroTurno != null)
                {
                    _context.CertificacionControl_MPP.Remove(registroTurno);
                    _context.SaveChanges();
                }
            }
        }

        public AliasNumeroDet_MH SeleccionarAlias(String codAliasNumero, String codEntrada)
        {
            // Looks up an alias detail by both alias number and entry code; null when absent.
            return _contextoExterno.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
        }
    }
}
