/*
 * Reads and writes the data behind vacation interruptions through two channels: raw ADO commands
 * built by Motor on the instance's own connection, and Entity Framework queries on either a
 * caller-supplied BDContextoVacaciones or a lazily created context of its own. Read methods on a
 * supplied context use AsNoTracking, and the matching Actualizar* methods attach those detached
 * entities as Modified so that SaveChanges writes them back. Seleccionar methods on the own
 * context return tracked entities that the Eliminar overloads and Actualizar can remove or change.
 * The header Insertar records its entity and context per thread, so EliminarUltimo can undo it
 * later on the same thread while that context is still open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using NovVinculacion_MPP = FendaNo.Modelo.PE.PEParticular.NovVinculacion_MPP;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Datos de las vacaciones interrumpidas (VacacionesInterrumpidas_TCL y su detalle), y de las novedades de
    /// vinculación, periódicas y de liquidación histórica que la interrupción parte. Los métodos que reciben el
    /// contexto trabajan dentro de la transacción que VacacionesInterrumpidasPrc abre sobre él; los demás usan el
    /// contexto propio de la instancia o comandos del Motor.
    /// </summary>
    public class VacacionesInterrumpidasBD : BaseBD
    {
        /// <summary>
        /// Origen de las novedades de reintegro de una interrupción (ausencia aplazada), el que
        /// VacacionesInterrumpidasPrc.ObtenerReintegros informa
        /// </summary>
        private const decimal OrigenReintegro = 16;

        /// <summary>
        /// Última cabecera insertada en este hilo y el contexto donde se insertó, para EliminarUltimo
        /// </summary>
        [ThreadStatic]
        private static VacacionesInterrumpidas_MCL UltimoInsertado;
        /// <summary>
        /// Paired with UltimoInsertado; both are set together by the header Insertar and cleared
        /// together by EliminarUltimo, and ThreadStatic gives each thread its own pair.
        /// </summary>
        [ThreadStatic]
        private static BDContextoVacaciones UltimoContexto;

        /// <summary>
        /// Connection created once in the constructor and handed to every Motor.CrearCommand in
        /// this class; it is disposed in Dispose.
        /// </summary>
        private IDbConnection cnBD;

        public VacacionesInterrumpidasBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// Backing store for BDContexto; it stays null until the first use, which lets Dispose tell
        /// whether a context was ever created.
        /// </summary>
        private BDContextoVacaciones _BDContexto { get; set; }

        /// <summary>
        /// Lazily creates this instance's own context on first access, so methods without a context
        /// argument all share one context and its change tracking.
        /// </summary>
        private BDContextoVacaciones BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new BDContextoVacaciones(Motor);
                return _BDContexto;
            }
        }

        /// <summary>
        /// Releases the connection and, only if it was created, the own context; the fields are
        /// nulled whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                if (_BDContexto != null)
                    _BDContexto.Dispose();
            }
            cnBD = null;
            _BDContexto = null;
            base.Dispose(disposing);
        }

        #region Filtro

        /// <summary>
        /// Interrupciones de la vista VACACIONESINTERRUMPIDAS_VUCL (la que exporta la pantalla), por vinculación y motivo
        /// </summary>
        public List<VacacionesInterrumpidasE> Filtro(VacacionesInterrumpidas_MCL Modelo)
        {
            // A value of zero or less in either filter field leaves it out, so a model with both
            // fields at zero returns every row of the view.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The always-true "1=1" lets each optional condition be appended with a leading "
                // AND" whatever was added before it.
                dcSel.CommandText = "SELECT * FROM VACACIONESINTERRUMPIDAS_VUCL WHERE 1=1";
                if (Modelo.NUMVINCULACION > 0)
                    dcSel.CommandText += " AND NUMVINCULACION = " + Motor.CrearParam(dcSel, "NumVinculacion", Modelo.NUMVINCULACION);
                if (Modelo.CODVACACIONESMOTIVO > 0)
                    dcSel.CommandText += " AND CODVACACIONESMOTIVO = " + Motor.CrearParam(dcSel, "CodVacacionesMotivo", Modelo.CODVACACIONESMOTIVO);

                // Columns are mapped to properties of VacacionesInterrumpidasE by upper-cased name
                // through ALista.
                return ALista<VacacionesInterrumpidasE>(Motor.CargarDatos(dcSel));
            }
        }

        #endregion

        #region Vacaciones tomadas

        /// <summary>
        /// Periodos tomados en tiempo de un proceso de vacaciones, con la interrupción que ya tengan
        /// (la del proceso de interrupción DetOrigen, si se da)
        /// </summary>
        public List<VacacionesTomadasE> CargarVacacionesTomadas(decimal NumVinculacion, decimal Proceso, decimal DetOrigen, decimal Dias)
        {
            // The query restricts to one process and vinculation and orders by period; the
            // parameters are created in the same left-to-right order in which their placeholders
            // appear in the text, because SelectVacacionesTomadas runs first.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = SelectVacacionesTomadas(dcSel, DetOrigen)
                                  + " AND vtd.Proceso = " + Motor.CrearParam(dcSel, "Proceso", Proceso)
                                  + " AND vtd.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                                  + " ORDER BY vtd.Periodo";
                // Dias is the fallback day count for periods that have no interruption detail
                // joined.
                return ListaVacacionesTomadas(Motor.CargarDatos(dcSel), Dias);
            }
        }

        /// <summary>
        /// Como CargarVacacionesTomadas, para un periodo en los procesos históricos o en liquidación (H, R)
        /// </summary>
        public List<VacacionesTomadasE> CargarVacacionesTomadasPeriodo(decimal NumVinculacion, decimal Periodo, decimal DetOrigen, decimal Dias)
        {
            // Same base query, but filtered by period across all processes whose header in
            // VacacionesTomadas_TCL has Estado H or R, ordered by process and then period.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = SelectVacacionesTomadas(dcSel, DetOrigen)
                                  + " AND vtd.Periodo = " + Motor.CrearParam(dcSel, "Periodo", Periodo)
                                  + " AND vtd.NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                                  + " AND EXISTS (SELECT 1 FROM VacacionesTomadas_TCL vt WHERE vt.NumVinculacion = vtd.NumVinculacion"
                                  + " AND vt.Proceso = vtd.Proceso AND vt.Estado IN ('H','R'))"
                                  + " ORDER BY vtd.Proceso, vtd.Periodo";
                return ListaVacacionesTomadas(Motor.CargarDatos(dcSel), Dias);
            }
        }

        /// <summary>
        /// Builds the shared SELECT and FROM clauses: only periods taken in time (TipoDisfrute
        /// 'T'), joined to their day totals, with a LEFT JOIN to interruption details for the same
        /// vinculation, period and referenced process. The DetOrigen condition goes in the join's
        /// ON clause rather than the WHERE, so a positive DetOrigen only narrows which interruption
        /// is attached; periods without one are still returned with null interruption columns. With
        /// DetOrigen at zero or less, every detail for that period and process joins, one row per
        /// detail.
        /// </summary>
        private string SelectVacacionesTomadas(IDbCommand dcSel, decimal DetOrigen)
        {
            return "SELECT vtd.Proceso, vtd.Periodo, vtd.FechaIni, vtd.FechaFin, vdi.DiasTomadosTiempo DiasTomados, vdi.DiasTipo,"
                 + " vid.FechaIni FechaIniInterrupcion, vid.FechaFin FechaFinInterrupcion, vid.Dias"
                 + " FROM VacacionesTomadasDet_TCL vtd"
                 + " INNER JOIN VacacionesDias_VICL vdi ON vdi.NumVinculacion = vtd.NumVinculacion AND vdi.Periodo = vtd.Periodo"
                 + " LEFT JOIN VacacionesInterrumpidasDet_TCL vid ON vid.NumVinculacion = vtd.NumVinculacion"
                 + " AND vid.Periodo = vtd.Periodo AND vid.ProcesoRef = vtd.Proceso"
                 + (DetOrigen > 0 ? " AND vid.ProcesoInterrupcion = " + Motor.CrearParam(dcSel, "DetOrigen", DetOrigen) : "")
                 + " WHERE vtd.TipoDisfrute = 'T'";
        }

        /// <summary>
        /// Turns the joined rows into VacacionesTomadasE objects and fills in defaults for the
        /// nullable columns coming from the LEFT JOIN.
        /// </summary>
        private List<VacacionesTomadasE> ListaVacacionesTomadas(DataTable dt, decimal Dias)
        {
            List<VacacionesTomadasE> Lista = new List<VacacionesTomadasE>();
            foreach (DataRow dr in dt.Rows)
            {
                VacacionesTomadasE item = new VacacionesTomadasE();
                item.PROCESO = Convert.ToDecimal(dr["Proceso"]);
                item.PERIODO = Convert.ToDecimal(dr["Periodo"]);
                item.FECHAINI = Convert.ToDateTime(dr["FechaIni"]);
                item.FECHAFIN = Convert.ToDateTime(dr["FechaFin"]);
                // A null day total becomes 0 rather than failing in Convert.ToDecimal.
                item.DIASTOMADOS = dr["DiasTomados"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["DiasTomados"]);
                item.DIASTIPO = dr["DiasTipo"].ToString();
                // The interruption dates stay at their defaults when no detail was joined.
                if (dr["FechaIniInterrupcion"] != DBNull.Value)
                    item.FECHAINIINTERRUPCION = Convert.ToDateTime(dr["FechaIniInterrupcion"]);
                if (dr["FechaFinInterrupcion"] != DBNull.Value)
                    item.FECHAFININTERRUPCION = Convert.ToDateTime(dr["FechaFinInterrupcion"]);
                // Days come from the joined detail when there is one, otherwise from the Dias
                // argument; for example, a period without an interruption and Dias = 15 gets DIAS
                // = 15.
                item.DIAS = dr["Dias"] == DBNull.Value ? Dias : Convert.ToDecimal(dr["Dias"]);
                Lista.Add(item);
            }
            return Lista;
        }

        /// <summary>
        /// Fecha final de un proceso de vacaciones tomadas
        /// </summary>
        public DateTime ObtenerFechaFinVacTomadas(decimal NumVinculacion, decimal? Proceso)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // A null Proceso is sent as 0.
                dcSel.CommandText = "SELECT FechaFin FROM VacacionesTomadas_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                                  + " AND Proceso = " + Motor.CrearParam(dcSel, "Proceso", Proceso ?? 0);
                // DBNull is passed as the default value for the scalar read, and it is then mapped
                // to DateTime.MinValue, which callers receive as "no end date".
                object oFecha = Motor.LeerEscalar(dcSel, DBNull.Value);
                return oFecha == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(oFecha);
            }
        }

        /// <summary>
        /// Vacaciones tomadas (vista VACACIONESTOMADAS2_VUCL) de un proceso y periodo
        /// </summary>
        public VacacionesTomadas2_MCL Seleccionar(decimal NumVinculacion, decimal Proceso, decimal Periodo, BDContextoVacaciones bdContexto)
        {
            // Read-only lookup on the caller's context; the entity is not tracked, so changing it
            // has no effect on SaveChanges.
            return bdContexto.VacacionesTomadas2_MCL.AsNoTracking()
                .FirstOrDefault(vt => vt.NUMVINCULACION == NumVinculacion && vt.PROCESO == Proceso && vt.PERIODO == Periodo);
        }

        #endregion

        #region Interrupción

        /// <summary>
        /// Saves immediately on the caller's context, then remembers the model and that context for
        /// this thread so EliminarUltimo can remove exactly this header.
        /// </summary>
        public void Insertar(VacacionesInterrumpidas_MCL Modelo, BDContextoVacaciones bdContexto)
        {
            bdContexto.VacacionesInterrumpidas_MCL.Add(Modelo);
            bdContexto.SaveChanges();
            UltimoInsertado = Modelo;
            UltimoContexto = bdContexto;
        }

        /// <summary>
        /// Quita la última cabecera de interrupción insertada en este hilo (la interrupción que no pudo partir sus novedades)
        /// </summary>
        public void EliminarUltimo()
        {
            // Does nothing when no header has been recorded on this thread, so a second call after
            // a successful one is harmless.
            if (UltimoInsertado == null || UltimoContexto == null)
                return;

            // Removes through the same context that added the entity, where it is still tracked;
            // that context must not have been disposed yet, or SaveChanges fails.
            UltimoContexto.VacacionesInterrumpidas_MCL.Remove(UltimoInsertado);
            UltimoContexto.SaveChanges();
            // Clearing both fields keeps a later call from removing the same header again.
            UltimoInsertado = null;
            UltimoContexto = null;
        }

        /// <summary>
        /// Detail rows are saved one at a time inside the caller's context.
        /// </summary>
        public void Insertar(VacacionesInterrumpidasDet_MCL Modelo, BDContextoVacaciones bdContexto)
        {
            bdContexto.VacacionesInterrumpidasDet_MCL.Add(Modelo);
            bdContexto.SaveChanges();
        }

        /// <summary>
        /// La interrupción pedida (PROCESOINTERRUPCION), o la última de la vinculación
        /// </summary>
        public VacacionesInterrumpidas_MCL Seleccionar(VacacionesInterrumpidas_MCL Modelo)
        {
            // A PROCESOINTERRUPCION of zero or less matches any interruption, and the descending
            // order picks the highest number; for example, with interruptions 1, 2 and 3 a model
            // with 0 gets 3, and one with 2 gets 2. The result is tracked by the own context and
            // can be passed to Eliminar.
            return BDContexto.VacacionesInterrumpidas_MCL
                .Where(vi => vi.NUMVINCULACION == Modelo.NUMVINCULACION
                    && (Modelo.PROCESOINTERRUPCION <= 0 || vi.PROCESOINTERRUPCION == Modelo.PROCESOINTERRUPCION))
                .OrderByDescending(vi => vi.PROCESOINTERRUPCION)
                .FirstOrDefault();
        }

        /// <summary>
        /// Actualiza los datos del acto administrativo, el motivo y las observaciones de la interrupción
        /// </summary>
        public void Actualizar(VacacionesInterrumpidas_MCL Modelo)
        {
            // Loads the tracked row from the own context and copies over only the five editable
            // fields; every other column keeps its stored value.
            VacacionesInterrumpidas_MCL Original = BDContexto.VacacionesInterrumpidas_MCL
                .FirstOrDefault(vi => vi.NUMVINCULACION == Modelo.NUMVINCULACION && vi.PROCESOINTERRUPCION == Modelo.PROCESOINTERRUPCION);
            // A missing interruption is skipped silently, with nothing saved.
            if (Original == null)
                return;

            Original.CODACTOADMINISTRATIVO = Modelo.CODACTOADMINISTRATIVO;
            Original.ACTOADMINISTRATIVOFECHA = Modelo.ACTOADMINISTRATIVOFECHA;
            Original.ACTOADMINISTRATIVONUMERO = Modelo.ACTOADMINISTRATIVONUMERO;
            Original.CODVACACIONESMOTIVO = Modelo.CODVACACIONESMOTIVO;
            Original.OBSERVACIONESINTERRUPCION = Modelo.OBSERVACIONESINTERRUPCION;
            BDContexto.SaveChanges();
        }

        /// <summary>
        /// Elimina la interrupción con su detalle
        /// </summary>
        public void Eliminar(VacacionesInterrumpidas_MCL Modelo)
        {
            // Details are removed before the header, and one SaveChanges sends both deletions.
            // Modelo must be tracked by this instance's context, for example obtained from
            // Seleccionar, because Remove rejects entities that the context is not tracking.
            BDContexto.VacacionesInterrumpidasDet_MCL.RemoveRange(BDContexto.VacacionesInterrumpidasDet_MCL
                .Where(d => d.NUMVINCULACION == Modelo.NUMVINCULACION && d.PROCESOINTERRUPCION == Modelo.PROCESOINTERRUPCION));
            BDContexto.VacacionesInterrumpidas_MCL.Remove(Modelo);
            BDContexto.SaveChanges();
        }

        /// <summary>
        /// Looks up one detail by vinculation, interruption process and period; the result is
        /// tracked for the matching Eliminar.
        /// </summary>
        public VacacionesInterrumpidasDet_MCL Seleccionar(VacacionesInterrumpidasDet_MCL Modelo)
        {
            return BDContexto.VacacionesInterrumpidasDet_MCL
                .FirstOrDefault(d => d.NUMVINCULACION == Modelo.NUMVINCULACION && d.PROCESOINTERRUPCION == Modelo.PROCESOINTERRUPCION
                    && d.PERIODO == Modelo.PERIODO);
        }

        public void Eliminar(VacacionesInterrumpidasDet_MCL Modelo)
        {
            BDContexto.VacacionesInterrumpidasDet_MCL.Remove(Modelo);
            BDContexto.SaveChanges();
        }

        /// <summary>
        /// Una interrupción de la vinculación que se cruce con las fechas dadas, o null
        /// </summary>
        public VacacionesInterrumpidasDet_MCL SeCruzaFechasInterrumpidas(DateTime FechaIni, DateTime FechaFin, decimal NumVinculacion)
        {
            // Inclusive overlap test: a detail running from the 10th to the 20th matches a range
            // from the 20th to the 25th, because 10 <= 25 and 20 >= 20.
            return BDContexto.VacacionesInterrumpidasDet_MCL.AsNoTracking()
                .FirstOrDefault(d => d.NUMVINCULACION == NumVinculacion && d.FECHAINI <= FechaFin && d.FECHAFIN >= FechaIni);
        }

        /// <summary>
        /// Si el periodo de la vinculación ya tiene una interrupción
        /// </summary>
        public bool ValidarProceso(VacacionesInterrumpidasDet_MCL Modelo)
        {
            // True when the period has a detail in any interruption process; the model's
            // PROCESOINTERRUPCION is not part of the test.
            return BDContexto.VacacionesInterrumpidasDet_MCL
                .Any(d => d.NUMVINCULACION == Modelo.NUMVINCULACION && d.PERIODO == Modelo.PERIODO);
        }

        /// <summary>
        /// Días calendario entre dos fechas, ambas incluidas
        /// </summary>
        public decimal TotalDiasCalendario(DateTime FechaIni, DateTime FechaFin)
        {
            // Times of day are dropped before subtracting, and 1 is added so both ends count: 1 to
            // 31 January gives 31, and the same day twice gives 1. An end one day before the start
            // gives 0.
            return (decimal)(FechaFin.Date - FechaIni.Date).TotalDays + 1;
        }

        #endregion

        #region Listas

        /// <summary>
        /// Motivos de interrupción; para una ausencia (CodAusenciaTipo), los subtipos de ese tipo hacen de motivo
        /// </summary>
        public List<VacacionesMotivo_MCL> ListaMotivo(decimal CodAusenciaTipo, decimal CodAusenciaSubtipo)
        {
            // With an absence type, its subtypes act as motives, optionally narrowed to one
            // subtype when CodAusenciaSubtipo is positive. The query projects to an anonymous type
            // and materialises it first, because Entity Framework 6 cannot build a mapped entity
            // type such as VacacionesMotivo_MCL inside a LINQ to Entities projection; the mapping
            // to VacacionesMotivo_MCL then runs in memory.
            if (CodAusenciaTipo > 0)
                return BDContexto.AusenciaSubtipo_MSS.AsNoTracking()
                    .Where(s => s.CODAUSENCIATIPO == CodAusenciaTipo && (CodAusenciaSubtipo <= 0 || s.CODAUSENCIASUBTIPO == CodAusenciaSubtipo))
                    .OrderBy(s => s.AUSENCIASUBTIPO)
                    .Select(s => new { s.CODAUSENCIASUBTIPO, s.AUSENCIASUBTIPO, s.ACTIVA })
                    .ToList()
                    .Select(s => new VacacionesMotivo_MCL { CODVACACIONESMOTIVO = s.CODAUSENCIASUBTIPO, MOTIVO = s.AUSENCIASUBTIPO, ESTADO = s.ACTIVA })
                    .ToList();

            // Without an absence type, returns all stored motives ordered by name.
            return BDContexto.VacacionesMotivo_MCL.AsNoTracking().OrderBy(m => m.MOTIVO).ToList();
        }

        public List<ActoAdministrativo_MTH> ListaActo()
        {
            return BDContexto.ActoAdministrativo_MTH.AsNoTracking().OrderBy(a => a.ACTOADMINISTRATIVO).ToList();
        }

        #endregion

        #region Novedades de vinculación

        /// <summary>
        /// Delegates to Motor.SecuenciaCodigo with the table, the key column, the sequence column
        /// and the vinculation value.
        /// </summary>
        public decimal SecuenciaNovVinculacion(decimal NumVinculacion)
        {
            return Motor.SecuenciaCodigo("NovVinculacion_TPP", "NumVinculacion", "SecuenciaNovVinculacion", NumVinculacion);
        }

        /// <summary>
        /// La novedad de vinculación de vacaciones (origen 4) o de una interrupción anterior (origen 14) que se cruza con
        /// las fechas de interrupción
        /// </summary>
        public NovVinculacion_MPP Seleccionar(DateTime FechaIniInterrupcion, DateTime FechaFinInterrupcion, decimal NumVinculacion, BDContextoVacaciones bdContexto)
        {
            // Matches origin 4 or 14 novelties that overlap the interruption, treating a null
            // FECHAFIN as open-ended; when several overlap, the one with the highest sequence is
            // returned. The result is untracked.
            return bdContexto.NovVinculacion_MPP.AsNoTracking()
                .Where(n => n.NUMVINCULACION == NumVinculacion && (n.ORIGEN == 4 || n.ORIGEN == 14)
                    && n.FECHAINI <= FechaFinInterrupcion && (n.FECHAFIN == null || n.FECHAFIN >= FechaIniInterrupcion))
                .OrderByDescending(n => n.SECUENCIANOVVINCULACION)
                .FirstOrDefault();
        }

        public void Insertar(NovVinculacion_MPP Modelo, BDContextoVacaciones bdContexto)
        {
            // Saved immediately within the caller's context.
            bdContexto.NovVinculacion_MPP.Add(Modelo);
            bdContexto.SaveChanges();
        }

        public void ActualizarNovVinculacion(NovVinculacion_MPP Modelo, DateTime FechaIniInterrupcion, DateTime FechaFinInterrupcion, decimal NumVinculacion, BDContextoVacaciones bdContexto)
        {
            // Attaches the detached novelty and marks the whole entity Modified, so every mapped
            // column is written from the object's current values.
            bdContexto.Entry(Modelo).State = EntityState.Modified;
            bdContexto.SaveChanges();
        }

        public decimal Codempleado(decimal NumVinculacion)
        {
            // Looks up the employee code of the vinculation.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                // Returns 0 when the lookup finds no value, because 0m is the default passed to
                // LeerEscalar.
                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0m));
            }
        }

        #endregion

        #region Novedades periódicas y ocasionales

        /// <summary>
        /// La novedad periódica de vacaciones (origen 3) o de una interrupción anterior (origen 14) que se cruza con las
        /// fechas de interrupción
        /// </summary>
        public NovPeriodica_MCL SeleccionarNovPeriodica(DateTime FechaIniInterrupcion, DateTime FechaFinInterrupcion, decimal NumVinculacion, BDContextoVacaciones bdContexto)
        {
            // Same overlap rule as for vinculation novelties, for origins 3 or 14, with the
            // concept VACINT excluded; the highest sequence wins.
            return bdContexto.NovPeriodica_MCL.AsNoTracking()
                .Where(n => n.NUMVINCULACION == NumVinculacion && (n.ORIGEN == 3 || n.ORIGEN == 14) && n.CODCONCEPTO != "VACINT"
                    && n.FECHAINI <= FechaFinInterrupcion && (n.FECHAFIN == null || n.FECHAFIN >= FechaIniInterrupcion))
                .OrderByDescending(n => n.SECUENCIANOVPERIODICA)
                .FirstOrDefault();
        }

        public void Insertar(NovPeriodica_MCL Modelo, BDContextoVacaciones bdContexto)
        {
            // Saved immediately within the caller's context.
            bdContexto.NovPeriodica_MCL.Add(Modelo);
            bdContexto.SaveChanges();
        }

        public void ActualizarNovPeriodica(NovPeriodica_MCL Modelo, DateTime FechaIniInterrupcion, DateTime FechaFinInterrupcion, decimal NumVinculacion, BDContextoVacaciones bdContexto)
        {
            // Whole-entity update of a detached periodic novelty, as in ActualizarNovVinculacion.
            bdContexto.Entry(Modelo).State = EntityState.Modified;
            bdContexto.SaveChanges();
        }

        public NovPeriodica_MCL Seleccionar(NovPeriodica_MCL Modelo)
        {
            // Key lookup by vinculation, DETORIGEN and sequence; the tracked result can be removed
            // with the matching Eliminar.
            return BDContexto.NovPeriodica_MCL
                .FirstOrDefault(n => n.NUMVINCULACION == Modelo.NUMVINCULACION && n.DETORIGEN == Modelo.DETORIGEN
                    && n.SECUENCIANOVPERIODICA == Modelo.SECUENCIANOVPERIODICA);
        }

        public void Eliminar(NovPeriodica_MCL Modelo)
        {
            // The entity must be tracked by the own context, as returned by the matching
            // Seleccionar.
            BDContexto.NovPeriodica_MCL.Remove(Modelo);
            BDContexto.SaveChanges();
        }

        public NovOcasional_MCL Seleccionar(NovOcasional_MCL Modelo)
        {
            // Key lookup by vinculation, DETORIGEN and sequence for occasional novelties; the
            // result is tracked.
            return BDContexto.NovOcasional_MCL
                .FirstOrDefault(n => n.NUMVINCULACION == Modelo.NUMVINCULACION && n.DETORIGEN == Modelo.DETORIGEN
                    && n.SECUENCIANOVOCASIONAL == Modelo.SECUENCIANOVOCASIONAL);
        }

        public void Eliminar(NovOcasional_MCL Modelo)
        {
            // The entity must be tracked by the own context, as returned by the matching
            // Seleccionar.
            BDContexto.NovOcasional_MCL.Remove(Modelo);
            BDContexto.SaveChanges();
        }

        #endregion

        #region Vacaciones derecho

        public VacacionesDerecho_MCL SeleccionarVacacionesDerecho(decimal NumVinculacion, decimal Periodo, BDContextoVacaciones bdContexto)
        {
            // Untracked read of the vacation entitlement for one period.
            return bdContexto.VacacionesDerecho_MCL.AsNoTracking()
                .FirstOrDefault(vd => vd.NUMVINCULACION == NumVinculacion && vd.PERIODO == Periodo);
        }

        public void ActualizarEstadoVacacionesDerecho(VacacionesDerecho_MCL Modelo, BDContextoVacaciones bdContexto)
        {
            // Attaches the entitlement and writes all of its columns, not only its state.
            bdContexto.Entry(Modelo).State = EntityState.Modified;
            bdContexto.SaveChanges();
        }

        #endregion

        #region Liquidación histórica

        /// <summary>
        /// Liquidación de un concepto de la vinculación en la fecha de liquidación de las vacaciones
        /// </summary>
        public List<Liquidacion_MCL> SeleccionarHistorico(decimal NumVinculacion, DateTime FechaLiquidacion, string CodConcepto, BDContextoVacaciones bdContexto)
        {
            // FechaLiquidacion is compared for exact equality, including any time of day, and the
            // rows come back ordered by date.
            return bdContexto.Liquidacion_MCL.AsNoTracking()
                .Where(l => l.NUMVINCULACION == NumVinculacion && l.FECHALIQUIDACION == FechaLiquidacion && l.CODCONCEPTO == CodConcepto)
                .OrderBy(l => l.FECHA)
                .ToList();
        }

        /// <summary>
        /// Suma con signo (RI resta) de los conceptos de la colección liquidados a la vinculación entre las fechas
        /// </summary>
        public decimal SumaConceptoFecha(decimal NumVinculacion, string Coleccion, DateTime FechaIni, DateTime FechaFin, BDContextoVacaciones bdContexto)
        {
            // Dates are inclusive on both ends. Each value is cast to decimal? so that an empty
            // set sums to null and becomes 0 instead of throwing. For example, a DE row of 100 and
            // an RI row of 30 in range give 70.
            return (from l in bdContexto.Liquidacion_MCL
                    where l.NUMVINCULACION == NumVinculacion && l.FECHA >= FechaIni && l.FECHA <= FechaFin
                        && bdContexto.ColeccionConcepto_MCL.Any(c => c.CODCOLECCION == Coleccion && c.CODCONCEPTO == l.CODCONCEPTO)
                    select (decimal?)(l.CLASECONCEPTO == "RI" ? -l.VALOR : l.VALOR)).Sum() ?? 0;
        }

        /// <summary>
        /// Lleva la fila de liquidación de la jornada FechaJornada a sus nuevas fechas y valor
        /// </summary>
        public void ActualizarLiquidacion(Liquidacion_MCL Modelo, DateTime FechaJornada, BDContextoVacaciones bdContexto)
        {
            // The raw UPDATE is needed because FECHA is changed and is also used to find the row:
            // the WHERE clause uses FechaJornada, the row's current date, while SET writes
            // Modelo.FECHA. CrearParamEF adds each value to the list in the order of its
            // placeholder.
            List<object> parametros = new List<object>();
            string sql = "UPDATE LIQUIDACION_TCL SET FECHA = " + Motor.CrearParamEF(parametros, Modelo.FECHA)
                       + ", FECHAINI = " + Motor.CrearParamEF(parametros, Modelo.FECHAINI)
                       + ", VALOR = " + Motor.CrearParamEF(parametros, Modelo.VALOR)
                       + ", VALORINI = " + Motor.CrearParamEF(parametros, Modelo.VALORINI)
                       + " WHERE NUMVINCULACION = " + Motor.CrearParamEF(parametros, Modelo.NUMVINCULACION)
                       + " AND CODCONCEPTO = " + Motor.CrearParamEF(parametros, Modelo.CODCONCEPTO)
                       + " AND CODPROCEDENCIA = " + Motor.CrearParamEF(parametros, Modelo.CODPROCEDENCIA)
                       + " AND CODNOMINA = " + Motor.CrearParamEF(parametros, Modelo.CODNOMINA)
                       + " AND SECUENCIA = " + Motor.CrearParamEF(parametros, Modelo.SECUENCIA)
                       + " AND FECHA = " + Motor.CrearParamEF(parametros, FechaJornada);
            // Runs outside change tracking, so any Liquidacion_MCL already loaded in this context
            // keeps its old values. A WHERE clause that matches nothing raises no error, and the
            // affected-row count is discarded.
            bdContexto.Database.ExecuteSqlCommand(sql, parametros.ToArray());
        }

        public decimal ObtenerSecuenciaLiquidacion(decimal NumVinculacion, decimal CodEmpleado, decimal CodProcedencia, string CodNomina, string CodConcepto, BDContextoVacaciones bdContexto)
        {
            // Highest existing sequence for that combination of vinculation, employee, procedence,
            // payroll and concept, or 0 when there is none; the nullable cast keeps Max over an
            // empty set from throwing.
            return bdContexto.Liquidacion_MCL
                .Where(l => l.NUMVINCULACION == NumVinculacion && l.CODEMPLEADO == CodEmpleado && l.CODPROCEDENCIA == CodProcedencia
                    && l.CODNOMINA == CodNomina && l.CODCONCEPTO == CodConcepto)
                .Select(l => (decimal?)l.SECUENCIA).Max() ?? 0;
        }

        public void Insertar(Liquidacion_MCL Modelo, BDContextoVacaciones bdContexto)
        {
            // Saved immediately within the caller's context.
            bdContexto.Liquidacion_MCL.Add(Modelo);
            bdContexto.SaveChanges();
        }

        public Liquidacion_MCL Seleccionar(Liquidacion_MCL Modelo)
        {
            // Tracked lookup by vinculation, payroll, process, concept and date, for use with the
            // matching Eliminar.
            return BDContexto.Liquidacion_MCL
                .FirstOrDefault(l => l.NUMVINCULACION == Modelo.NUMVINCULACION && l.CODNOMINA == Modelo.CODNOMINA && l.CODPROCESO == Modelo.CODPROCESO
                    && l.CODCONCEPTO == Modelo.CODCONCEPTO && l.FECHA == Modelo.FECHA);
        }

        public void Eliminar(Liquidacion_MCL Modelo)
        {
            // The entity must be tracked by the own context, as returned by the matching
            // Seleccionar.
            BDContexto.Liquidacion_MCL.Remove(Modelo);
            BDContexto.SaveChanges();
        }

        #endregion

        #region Reintegros

        /// <summary>
        /// Novedades periódicas de reintegro de la interrupción DetOrigen
        /// </summary>
        public List<ReintegroVacacionesNovPeriodica_MCLE> CargarNovPeriodicaOrigen(decimal NumVinculacion, decimal DetOrigen)
        {
            // Inner joins drop any novelty whose vinculation, employee or concept row is missing.
            // The anonymous rows are materialised first, and the wrapper objects are then built in
            // memory.
            return (from n in BDContexto.NovPeriodica_MCL.AsNoTracking()
                    join v in BDContexto.Vinculacion_MPP on n.NUMVINCULACION equals v.NUMVINCULACION
                    join e in BDContexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                    join c in BDContexto.Concepto_MCL on n.CODCONCEPTO equals c.CODCONCEPTO
                    where n.NUMVINCULACION == NumVinculacion && n.ORIGEN == OrigenReintegro && n.DETORIGEN == DetOrigen
                    select new { n, v, e, c }).ToList()
                    .Select(r => new ReintegroVacacionesNovPeriodica_MCLE { NovPeriodica = r.n, Vinculacion = r.v, Empleado = r.e, Concepto = r.c })
                    .ToList();
        }

        /// <summary>
        /// Novedades ocasionales de reintegro de la interrupción DetOrigen
        /// </summary>
        public List<ReintegroVacacionesNovOcasional_MCLE> CargarNovOcasionalOrigen(decimal NumVinculacion, decimal DetOrigen)
        {
            // Same shape as CargarNovPeriodicaOrigen, for occasional novelties of origin
            // OrigenReintegro.
            return (from n in BDContexto.NovOcasional_MCL.AsNoTracking()
                    join v in BDContexto.Vinculacion_MPP on n.NUMVINCULACION equals v.NUMVINCULACION
                    join e in BDContexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                    join c in BDContexto.Concepto_MCL on n.CODCONCEPTO equals c.CODCONCEPTO
                    where n.NUMVINCULACION == NumVinculacion && n.ORIGEN == OrigenReintegro && n.DETORIGEN == DetOrigen
                    select new { n, v, e, c }).ToList()
                    .Select(r => new ReintegroVacacionesNovOcasional_MCLE { NovOcasional = r.n, Vinculacion = r.v, Empleado = r.e, Concepto = r.c })
                    .ToList();
        }

        /// <summary>
        /// Liquidación de la vinculación en los conceptos que la interrupción redistribuye (colección CONLIQDISTINT)
        /// </summary>
        public List<ReintegroVacacionesHistoricoLiquidacion_MCLE> CargarHistoricoLiquidacion(decimal NumVinculacion)
        {
            // The employee is joined through the liquidation row's own CODEMPLEADO, and the
            // process-liquidation row through CODNOMINA. Only concepts in the CONLIQDISTINT
            // collection are included, ordered by date, and that order carries through the
            // in-memory projection.
            return (from l in BDContexto.Liquidacion_MCL.AsNoTracking()
                    join v in BDContexto.Vinculacion_MPP on l.NUMVINCULACION equals v.NUMVINCULACION
                    join e in BDContexto.Empleado_MPP on l.CODEMPLEADO equals e.CODEMPLEADO
                    join c in BDContexto.Concepto_MCL on l.CODCONCEPTO equals c.CODCONCEPTO
                    join p in BDContexto.Proceso_MCL on l.CODPROCESO equals p.CODPROCESO
                    join pl in BDContexto.ProcesoLiquidacion_MCL on l.CODNOMINA equals pl.CODNOMINA
                    where l.NUMVINCULACION == NumVinculacion
                        && BDContexto.ColeccionConcepto_MCL.Any(cc => cc.CODCOLECCION == "CONLIQDISTINT" && cc.CODCONCEPTO == l.CODCONCEPTO)
                    orderby l.FECHA
                    select new { l, v, e, c, p, pl }).ToList()
                    .Select(r => new ReintegroVacacionesHistoricoLiquidacion_MCLE
                    {
                        HistoricoLiquidacion = r.l, Vinculacion = r.v, Empleado = r.e, Concepto = r.c, Proceso = r.p, ProcesoLiquidacion_MCL = r.pl
                    })
                    .ToList();
        }

        #endregion

        /// <summary>
        /// Filas de la tabla como objetos de T, por nombre de columna (las columnas sin propiedad se ignoran)
        /// </summary>
        private static List<T> ALista<T>(DataTable dt) where T : new()
        {
            // Builds one T per row with the parameterless constructor.
            List<T> Lista = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T item = new T();
                foreach (DataColumn col in dt.Columns)
                {
                    // The property name is the column name in invariant upper case, and
                    // GetProperty matches it case-sensitively, so only upper-case property names
                    // are found; for example, column NumVinculacion fills NUMVINCULACION.
                    System.Reflection.PropertyInfo p = typeof(T).GetProperty(col.ColumnName.ToUpperInvariant());
                    // Columns without a matching property, and null values, are skipped, so those
                    // properties keep their defaults.
                    if (p == null || dr[col] == DBNull.Value)
                        continue;
                    // Convert.ChangeType cannot target Nullable<T>, so a property of type decimal?
                    // gets its value converted to decimal before assignment.
                    Type tipo = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(item, Convert.ChangeType(dr[col], tipo), null);
                }
                Lista.Add(item);
            }
            return Lista;
        }
    }
}
