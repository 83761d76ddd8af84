/*
 * Validates and stores occasional payroll novelties for an employment link. It wraps one
 * NovOcasionalBD data object, kept in the bdNovOcasional field for the life of the instance. The
 * Insertar and Actualizar overloads, InsertarNovedadCesantias and InsertarNovedad each first call
 * a ValidarNovOcasional overload. That overload checks the link, concept, duplicates, date order
 * against the hire date, the value rule, the novelty schedule and, for teaching links under
 * certain configuration flags, acts, shifts and overtime limits. It then returns the sequence
 * number to store, and the data layer is called only if it returns without throwing. Failures
 * surface as ApplicationException with a user-facing message. Helper methods derive liquidation
 * dates from the link's frequency and schedule, opening short-lived data objects on the shared
 * Motor engine inside using blocks.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;
using System.Linq;

using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD;

namespace EvbeLio.CL.Proceso
{
  /// <summary>
  /// Process class built on BasePrc, which supplies the Motor engine. Every helper data object
  /// created in this class (UtilHGBD, UtilCLBD, VinculacionDetBD, VinculacionBD and others) is
  /// constructed on that same engine and disposed at the end of its using block. The one long-lived
  /// object is the NovOcasionalBD held in bdNovOcasional.
  /// </summary>
  public class NovOcasionalPrc : EVROLIN.HG.Proceso.BasePrc
  {
    /// <summary>
    /// Public data object through which most reads and writes of the novelty table go. It is
    /// created in the constructor and disposed and set to null in Dispose. Any use of this instance
    /// after disposal therefore dereferences null.
    /// </summary>
    public NovOcasionalBD bdNovOcasional;

    public NovOcasionalPrc(Motor MotorBD)
      : base(MotorBD)
    {
      // Built on the same Motor instance passed to the base, so the field and the per-call helpers
      // share one engine.
      bdNovOcasional = new NovOcasionalBD(MotorBD);
    }

    /// <summary>
    /// On an explicit Dispose call (disposing true) the data object is disposed. On the finalizer
    /// path the reference is only dropped. In both cases the base then releases its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        bdNovOcasional.Dispose();
      }
      bdNovOcasional = null;
      base.Dispose(disposing);
    }

    //.............................................................................
    public void BorrarNovedadesOrigen(decimal NumVinculacion, string CodConcepto, decimal Origen, decimal DetOrigen)
    {
      // Deletes the novelties tied to an origin and detail origin for a link and concept. It runs
      // none of the link, schedule or date checks that the insert path applies.
      bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, CodConcepto, Origen, DetOrigen);
    }

    /// <summary>
    /// Valida la regla de la novedad
    /// </summary>
    /// <param name="Valor"></param>
    private void ValidarRegla(string CodConcepto, decimal Valor)
    {
      // A fresh evaluator is built on the shared engine for each call and disposed right after.
      // ValidarNovOcasional reaches this method only when the concept class is "VN".
      using (EvaluadorProPrc motor = new EvaluadorProPrc(Motor, null, null))
      {
        motor.ValidarReglaConcepto(CodConcepto, Valor);
      }
    }

    /// <summary>
    /// Inserts a novelty whose liquidation date is recomputed from the novelty schedule rather than
    /// taken from the caller. Validation runs against the caller's FechaLiquidacion, including the
    /// occurrence-before-liquidation and hire-date checks. The row is then stored with the
    /// recomputed date. EsTramite true lets the schedule verification inside the validator be
    /// skipped.
    /// </summary>
    public void InsertarNovedadCesantias(decimal NumVinculacion, string CodConcepto, string ClaseConcepto,
      DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen,
      object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj,
      string TmpCodNomina, object oObs, object CodTurnoLaboral, string sNumVinculacionReferencia = "", string sTieneReferencia = "",
      string sCodDependenciaRef = "", bool EsTramite = false)
    {
      // Passing CodTurnoLaboral both as input and as the out argument lets the validator replace
      // it with the shift code it settles on, possibly a homologated one. Null centre and area
      // mean "not given", so the both-set rule and the centre existence check do not trigger. Mode
      // "I" draws a new sequence for the link.
      decimal SecuenciaNovOcasional = ValidarNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sTieneReferencia, sCodDependenciaRef, 0, out CodTurnoLaboral, "I", CodCentroCosto: null, CodArea: null, EsTramite: EsTramite);

      //30/07/2018 NOV - para ausencias en fecha de ocurrencia hay q colocar la fecha de cronograma de novedades
      decimal dVinculacionDetCodigo = 0;
      decimal dCodFrecuencia = 0;
      // DateTime.MinValue is the sentinel for "the schedule gave no date"; it is tested after the
      // using blocks close.
      DateTime dtFechaLiqNovedad = DateTime.MinValue;
      // Both data objects are disposed when the block ends, including when the missing-detail
      // check below throws.
      using (UtilHGBD utilBD = new UtilHGBD(Motor))
      using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
      {
        // Latest detail record of the link; 0 means there is none, and the insert is aborted
        // before anything is written.
        dVinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(NumVinculacion);
        if (dVinculacionDetCodigo == 0) throw new System.ApplicationException("No existen registros de Vinculacion Detalle");

        // The frequency code depends on both the link and its latest detail record; it selects the
        // period the schedule lookup works in.
        dCodFrecuencia = utilBD.CodFrecuencia(NumVinculacion, dVinculacionDetCodigo);
        using (EVROLIN.HG.Proceso.UtilHGPrc utilHGPrc = new EVROLIN.HG.Proceso.UtilHGPrc(Motor))
        {
          // Asks the shared helper for the liquidation date the schedule assigns to an occurrence
          // on FechaOcurrencia in this frequency. The novelty type is always Ausencias here,
          // whatever concept is being inserted.
          dtFechaLiqNovedad = utilHGPrc.FechaLiqNovedad(NumVinculacion, FechaOcurrencia, dCodFrecuencia, Convert.ToDecimal(enumNovedadTipo.Ausencias));
        }
      }

      // Overrides the caller's date. When the helper returned a date, that date is used; otherwise
      // the occurrence date itself becomes the liquidation date. Example: occurrence on day X with
      // no schedule date found gives liquidation on day X.
      if (dtFechaLiqNovedad != DateTime.MinValue)
        FechaLiquidacion = dtFechaLiqNovedad;
      else
        FechaLiquidacion = FechaOcurrencia;

      // In this data-layer call sCodDependenciaRef comes before sTieneReferencia, the reverse of
      // this method's own parameter order. The sequence is the one returned by validation.
      bdNovOcasional.Insertar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, SecuenciaNovOcasional, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sCodDependenciaRef, sTieneReferencia, "N");

    }

    //.............................................................................

    public void Insertar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina, object oObs, object CodTurnoLaboral, string sNumVinculacionReferencia = "", string sTieneReferencia = "", string sCodDependenciaRef = "", object oCodCentroCosto = null, object oCodArea = null)
    {
      // Validates in insert mode with the caller's centre and area. Both given is rejected, and a
      // non-empty centre must exist. FechaLiquidacion is kept exactly as passed, unlike
      // InsertarNovedadCesantias.
      decimal SecuenciaNovOcasional = ValidarNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sTieneReferencia, sCodDependenciaRef, 0, out CodTurnoLaboral, "I", CodCentroCosto: oCodCentroCosto, CodArea: oCodArea);

      // Stores the centre and area alongside the possibly homologated shift code returned through
      // the out argument.
      bdNovOcasional.Insertar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, SecuenciaNovOcasional, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sCodDependenciaRef, sTieneReferencia, "N", oCodCentroCosto, oCodArea);
    }

    //.............................................................................
    public void Insertar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina, object oObs, object CodTurnoLaboral, enumNovedadTipo novedadTipo, string sNumVinculacionReferencia = "", string sTieneReferencia = "", string sCodDependenciaRef = "")
    {
      // Uses the second validator overload. That overload checks the schedule for novedadTipo
      // instead of always Ausencias and has no centre/area, reliquidation or trámite switches. It
      // returns no shift code, so the CodTurnoLaboral stored next is the caller's original value
      // even if the validator homologated it internally.
      decimal SecuenciaNovOcasional = ValidarNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sTieneReferencia, sCodDependenciaRef, 0, novedadTipo);

      bdNovOcasional.Insertar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, SecuenciaNovOcasional, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sCodDependenciaRef, sTieneReferencia, "N");
    }

    //.............................................................................
    /// <summary>
    /// Ingresa una novedad por reliquidacion(Se usa en el modulo de Reliquidacion, comparte el modulo de liquidacion e la Nomina)
    /// </summary>
    /// <param name="NumVinculacion"></param>
    /// <param name="CodConcepto"></param>
    /// <param name="ClaseConcepto"></param>
    /// <param name="FechaLiquidacion"></param>
    /// <param name="FechaOcurrencia"></param>
    /// <param name="Estado"></param>
    /// <param name="Valor"></param>
    /// <param name="Origen"></param>
    /// <param name="DetOrigen"></param>
    /// <param name="CodActoAdministrativo"></param>
    /// <param name="ActoAdministrativoFecha"></param>
    /// <param name="ActoAdministrativoNumero"></param>
    /// <param name="TmpFechaReaj"></param>
    /// <param name="TmpCodNomina"></param>
    /// <param name="oObs"></param>
    /// <param name="CodTurnoLaboral"></param>
    /// <param name="esEsquemaPensionado"></param>
    /// <param name="codActoAdminJuzgado"></param>
    /// <param name="codJuzgado"></param>
    /// <param name="EsReliq"></param>
    /// <param name="sNumVinculacionReferencia"></param>
    /// <param name="sTieneReferencia"></param>
    /// <param name="sCodDependenciaRef"></param>
    public void Insertar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina, object oObs, object CodTurnoLaboral, string esEsquemaPensionado, string codActoAdminJuzgado, string codJuzgado, string EsReliq, string sNumVinculacionReferencia = "", string sTieneReferencia = "", string sCodDependenciaRef = "", object oCodCentroCosto = null, object oCodArea = null)
    {
      // DBNull by default, so the court column is stored empty unless every condition below holds.
      object CodJuzgado = System.DBNull.Value;
      // The court code is kept only when the scheme flag is "S", the act code is in the
      // comma-separated list and codJuzgado is numeric. Example: list "3,7", act 7, court "12"
      // gives 12; act 5 gives DBNull. Items are not trimmed, so "3, 7" holds " 7", which does not
      // match act 7. With the flag "S", codActoAdminJuzgado and CodActoAdministrativo must be
      // non-null because both are dereferenced.
      if (esEsquemaPensionado == "S")
      {
        //esta es una sentencia de reincorporacion por tutela con un codigo de juzgado
        string[] codigosJuzgados = codActoAdminJuzgado.Split(',');
        if (codigosJuzgados.Contains(CodActoAdministrativo.ToString()))
        {
          if (EVROLIN.HG.Comun.Validar.EsNumero(codJuzgado))
          {
            CodJuzgado = Convert.ToDecimal(codJuzgado);
          }
        }
      }

      // EsReliq "S" switches the validator into reliquidation mode. That skips the active-link and
      // current-detail checks while all the remaining checks still apply.
      decimal SecuenciaNovOcasional = ValidarNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sTieneReferencia, sCodDependenciaRef, 0, out CodTurnoLaboral, "I", EsReliq == "S", CodCentroCosto: oCodCentroCosto, CodArea: oCodArea);

      // Stores the resolved court code and the EsReliq flag with the row, together with centre and
      // area.
      bdNovOcasional.Insertar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, SecuenciaNovOcasional, oObs, CodTurnoLaboral, sNumVinculacionReferencia, sCodDependenciaRef, sTieneReferencia, CodJuzgado, EsReliq, oCodCentroCosto, oCodArea);
    }

    #region Metodos para el calendario de novedades

    /// <summary>
    /// Verifica la fecha de ocurrencia frente al cronograma de novedades de ausencias.
    /// Devuelve 1 si esta dentro del cronograma, 2 si esta antes y 3 si no existe cronograma.
    /// </summary>
    /// <param name="NumVinculacion"></param>
    /// <param name="FechaIni"></param>
    /// <param name="_fecha"></param>
    /// <returns></returns>
    private int VerificaFechaOcurrenciaCronograma(decimal NumVinculacion, DateTime FechaIni, ref DateTime _fecha)
    {
      using (UtilHGBD utilBD = new UtilHGBD(Motor))
      {
        EstadoCronograma estadoCronograma = utilBD.FechaOcurrenciaDentroDeCronogramaNovedad(enumNovedadTipo.Ausencias, FechaIni, NumVinculacion);
        if (estadoCronograma.ObtenerEstado() == false)
        {
          // Seeded with the current time, so if the lookup leaves the ref value untouched, _fecha
          // falls back to now.
          object _fechaInicial = DateTime.Now;
          estadoCronograma = utilBD.FechaOcurrenciaAntesDeCronogramaNovedad(enumNovedadTipo.Ausencias, FechaIni, ref _fechaInicial, NumVinculacion);
          DateTime _frechaResultado;

          // Round-trips through ToString and TryParse, so any returned object that prints as a
          // date in the current culture is accepted; anything else, including null, yields
          // DateTime.Now.
          _fecha = (_fechaInicial != null && DateTime.TryParse(_fechaInicial.ToString(), out _frechaResultado)) ? _frechaResultado : DateTime.Now;

          if (estadoCronograma.ObtenerEstado() == false)
          {
            return 3; //que no existe un cronograma creado
          }

          return 2; //esta antes de la fecha actual del cronograma
        }

        return 1; //  esta dentro de la fecha actual del cronograma.
      }
    }

    /// <summary>
    /// Este método verifica que la fecha de ocurrencia este dentro de la frecuencia vigente.
    /// </summary>
    /// <param name="NumVinculacion"></param>
    /// <param name="FechaIni"></param>
    /// <returns></returns>
    private bool VerificarFechaOcurrenciaConFrecuencia(decimal NumVinculacion, DateTime FechaIni)
    {
      using (UtilHGBD utilBD = new UtilHGBD(Motor))
      {
        decimal dVinculacionDetCodigo;
        decimal dCodFrecuencia;
        DateTime dtFechaIni;
        DateTime dtFechaFin;
        using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
        {
          dVinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(NumVinculacion);

          dCodFrecuencia = utilBD.CodFrecuencia(NumVinculacion, dVinculacionDetCodigo);
          dtFechaIni = utilBD.FrecuenciaFechaIni(dCodFrecuencia);
          dtFechaFin = utilBD.FrecuenciaFechaFin(dCodFrecuencia);
        }

        if (FechaIni >= dtFechaIni && FechaIni <= dtFechaFin)
          return true; // se encuentra dentro de rango de novedades

        return false; // no se encuentra dentro de rango de novedades
      }
    }

    /// <summary>
    /// Este método verifica que la fecha de ocurrencia este dentro del cronograma de novedades.
    /// </summary>
    /// <param name="FechaIni"></param>
    /// <returns></returns>
    private bool VerificarFechaOcurrenciaConCronograma(DateTime FechaIni)
    {
      using (UtilHGBD utilBD = new UtilHGBD(Motor))
      {
        // The schedule is looked up for the Ausencias grouping with the fixed schedule code 1,
        // independent of any link. Both bounds are inclusive.
        decimal dAgrupadorID = Convert.ToDecimal(enumNovedadTipo.Ausencias);
        decimal dCronogramaCodigo = 1;
        DateTime dtFechaIni = utilBD.CronogramaFechaIni(dAgrupadorID, dCronogramaCodigo);
        DateTime dtFechaFin = utilBD.CronogramaFechaFin(dAgrupadorID, dCronogramaCodigo);
        if (FechaIni >= dtFechaIni && FechaIni <= dtFechaFin)
          return true; // se encuentra dentro de rango de novedades

        return false; // no se encuentra dentro de rango de novedades
      }
    }

    /// <summary>
    /// Computes the first date a novelty may be liquidated on. If VerificarCronograma accepts the
    /// date, the output is dtFechaLiquidacion unchanged. If it throws an ApplicationException with
    /// a non-empty message, the output becomes the day after the end of the link's current
    /// frequency. Example: frequency ending on day 30 gives the following day. Exceptions of other
    /// types propagate.
    /// </summary>
    public void ValidarCronograma(string Estado, decimal dNumVinculacion, DateTime dtFechaLiquidacion, out DateTime dtFechaIniLiquidacion)
    {
      decimal dCodFrecuencia;
      DateTime dFechaPeriodoLiquidacionFin;
      DateTime dFechaPeriodoLiquidacionIni = DateTime.MinValue;
      try
      {
        // MostrarVinculacion false makes the schedule lookup use no link number. Estado "N"
        // returns at once, so such novelties always keep their date.
        VerificarCronograma(Estado, dNumVinculacion, dtFechaLiquidacion, false);
      }
      catch (ApplicationException ex)
      {
        // An ApplicationException with an empty message is swallowed and leaves the date
        // unchanged. A missing detail record is raised once inside VerificarCronograma, caught,
        // and then raised again from this block, uncaught.
        if (ex.Message != "")
        {
          using (UtilHGBD utilBD = new UtilHGBD(Motor))
          {
            decimal dVinculacionDetCodigo;
            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
            {
              dVinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(dNumVinculacion);
              if (dVinculacionDetCodigo == 0) throw new System.ApplicationException("No existen registros de Vinculacion Detalle");

              dCodFrecuencia = utilBD.CodFrecuencia(dNumVinculacion, dVinculacionDetCodigo);
              dFechaPeriodoLiquidacionFin = utilBD.FrecuenciaFechaFin(dCodFrecuencia);
              // Starting the day after the frequency end pushes the novelty into the next period.
              // AddDays(1) keeps the time part of the end date.
              dFechaPeriodoLiquidacionIni = dFechaPeriodoLiquidacionFin.AddDays(1);
            }
          }
        }
      }

      // The MinValue sentinel marks "no shift needed" and is replaced by the caller's date.
      dtFechaIniLiquidacion = dFechaPeriodoLiquidacionIni == DateTime.MinValue ? dtFechaLiquidacion : dFechaPeriodoLiquidacionIni;
    }

    /// <summary>
    /// Same flow as the overload above, except the schedule is checked for the given novedadTipo
    /// instead of Ausencias.
    /// </summary>
    public void ValidarCronograma(string Estado, decimal dNumVinculacion, DateTime dtFechaLiquidacion, out DateTime dtFechaIniLiquidacion, enumNovedadTipo novedadTipo)
    {
      decimal dCodFrecuencia;
      DateTime dFechaPeriodoLiquidacionFin;
      DateTime dFechaPeriodoLiquidacionIni = DateTime.MinValue;
      try
      {
        VerificarCronograma(Estado, dNumVinculacion, dtFechaLiquidacion, false, novedadTipo);
      }
      catch (ApplicationException ex)
      {
        if (ex.Message != "")
        {
          using (UtilHGBD utilBD = new UtilHGBD(Motor))
          {
            decimal dVinculacionDetCodigo;
            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
            {
              dVinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(dNumVinculacion);
              if (dVinculacionDetCodigo == 0) throw new System.ApplicationException("No existen registros de Vinculacion Detalle");

              dCodFrecuencia = utilBD.CodFrecuencia(dNumVinculacion, dVinculacionDetCodigo);
              dFechaPeriodoLiquidacionFin = utilBD.FrecuenciaFechaFin(dCodFrecuencia);
              dFechaPeriodoLiquidacionIni = dFechaPeriodoLiquidacionFin.AddDays(1);
            }
          }
        }
      }

      dtFechaIniLiquidacion = dFechaPeriodoLiquidacionIni == DateTime.MinValue ? dtFechaLiquidacion : dFechaPeriodoLiquidacionIni;
    }

    /// <summary>
    /// verifica que la fecha se encuentre dentro del cronograma vigente
    /// </summary>
    /// <param name="Estado"></param>
    /// <param name="NumVinculacion"></param>
    /// <param name="FechaLiquidacion"></param>
    /// <param name="MostrarVinculacion"></param>
    public void VerificarCronograma(string Estado, decimal NumVinculacion, DateTime FechaLiquidacion, bool MostrarVinculacion)
    {
      // Throws an ApplicationException carrying the schedule's own message when the liquidation
      // date falls within or before the current frequency and the Ausencias schedule reports a
      // false state. The early return below still disposes the helper because it sits inside the
      // using block.
      using (UtilHGBD utilBD = new UtilHGBD(Motor))
      {
        if (Estado == "N") return; // las novedades normales no verifica el rango de frecuencia

        //evaluar si la Novedad es de ausencias y que esté en el cronograma de novedades
        decimal dVinculacionDetCodigo;
        decimal dCodFrecuencia;
        DateTime dtFechaLiq;

        using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
        {
          dVinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(NumVinculacion);
          // Unlike Estado "N", every other status requires a detail record; a missing one aborts
          // with its own message.
          if (dVinculacionDetCodigo == 0) throw new System.ApplicationException("No existen registros de Vinculacion Detalle");

          dCodFrecuencia = utilBD.CodFrecuencia(NumVinculacion, dVinculacionDetCodigo);
          dtFechaLiq = utilBD.FrecuenciaFechaFin(dCodFrecuencia);
        }

        // Dates after the end of the current frequency belong to a later period and pass without
        // consulting the schedule. Example: frequency ending on day 15, liquidation on day 16
        // returns here; day 15 goes on to the schedule check.
        if (FechaLiquidacion > dtFechaLiq) return;

        EstadoCronograma estadoCronograma;
        // MostrarVinculacion decides whether the link number or null is handed to the schedule
        // lookup. Both branches throw the same way when the returned state is false.
        if (MostrarVinculacion)
        {
          estadoCronograma = utilBD.CronogramaNovedad(enumNovedadTipo.Ausencias, NumVinculacion, dCodFrecuencia);
          if (estadoCronograma.ObtenerEstado() == false)
            throw new System.ApplicationException(estadoCronograma.ObtenerMensaje().ToString());
        }
        else
        {
          estadoCronograma = utilBD.CronogramaNovedad(enumNovedadTipo.Ausencias, null, dCodFrecuencia);
          if (estadoCronograma.ObtenerEstado() == false)
            throw new System.ApplicationException(estadoCronograma.ObtenerMensaje().ToString());
        }
      }
    }

    /// <summary>
    /// Same checks as the overload above, but the schedule is looked up for the given novedadTipo
    /// rather than Ausencias.
    /// </summary>
    public void VerificarCronograma(string Estado, decimal NumVinculacion, DateTime FechaLiquidacion, bool MostrarVinculacion, enumNovedadTipo novedadTipo)
    {
      using (UtilHGBD utilBD = new UtilHGBD(Motor))
      {
        if (Estado == "N") return; // las novedades normales no verifica el rango de frecuencia

        //evaluar si la Novedad es de ausencias y que esté en el cronograma de novedades
        decimal dVinculacionDetCodigo;
        decimal dCodFrecuencia;
        DateTime dtFechaLiq;

        using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
        {
          dVinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(NumVinculacion);
          if (dVinculacionDetCodigo == 0) throw new System.ApplicationException("No existen registros de Vinculacion Detalle");

          dCodFrecuencia = utilBD.CodFrecuencia(NumVinculacion, dVinculacionDetCodigo);
          dtFechaLiq = utilBD.FrecuenciaFechaFin(dCodFrecuencia);
        }

        if (FechaLiquidacion > dtFechaLiq) return;

        EstadoCronograma estadoCronograma;
        if (MostrarVinculacion)
        {
          estadoCronograma = utilBD.CronogramaNovedad(novedadTipo, NumVinculacion, dCodFrecuencia);
          if (estadoCronograma.ObtenerEstado() == false)
            throw new System.ApplicationException(estadoCronograma.ObtenerMensaje().ToString());
        }
        else
        {
          estadoCronograma = utilBD.CronogramaNovedad(novedadTipo, null, dCodFrecuencia);
          if (estadoCronograma.ObtenerEstado() == false)
            throw new System.ApplicationException(estadoCronograma.ObtenerMensaje().ToString());
        }
      }
    }
    #endregion Metodos para el calendario de novedades
    //.............................................................................

    public void Actualizar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia,
      string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha,
      object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina,
      decimal SecuenciaNovOcasional, object oObs, object oCodTurnoLaboral = null, object oNumVinculacionReferencia = null,
      object oTieneReferencia = null, object oCodDependenciaRef = null, object oCodCentroCosto = null, object CodArea = null)
    {
      // Update mode "U" reuses the caller's SecuenciaNovOcasional instead of drawing a new one and
      // skips the duplicate check. With status "R" it also checks the occurrence date against the
      // current frequency. esReliq false keeps the link checks active. Centre and area are not
      // passed, so the both-set rule and the centre existence check do not apply to updates.
      ValidarNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen,
        DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, oObs, oCodTurnoLaboral,
        oNumVinculacionReferencia, oTieneReferencia, oCodDependenciaRef, SecuenciaNovOcasional, out oCodTurnoLaboral, "U", false);
      // The shift stored is the one returned through the out argument, which the teacher branch of
      // the validator may have homologated. Note sCodDependenciaRef before sTieneReferencia in
      // this call.
      bdNovOcasional.Actualizar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen,
        DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj,
        TmpCodNomina, SecuenciaNovOcasional, oObs, oCodTurnoLaboral, oNumVinculacionReferencia, oCodDependenciaRef, oTieneReferencia, oCodCentroCosto, CodArea);
    }

    /// <summary>
    /// Actualizar para ser utilizado por el proceso de Nomina en la lista de Liquidacion
    /// </summary>
    /// <param name="NumVinculacion"></param>
    /// <param name="CodConcepto"></param>
    /// <param name="ClaseConcepto"></param>
    /// <param name="FechaLiquidacion"></param>
    /// <param name="FechaOcurrencia"></param>
    /// <param name="Estado"></param>
    /// <param name="Valor"></param>
    /// <param name="Origen"></param>
    /// <param name="DetOrigen"></param>
    /// <param name="CodActoAdministrativo"></param>
    /// <param name="ActoAdministrativoFecha"></param>
    /// <param name="ActoAdministrativoNumero"></param>
    /// <param name="TmpFechaReaj"></param>
    /// <param name="TmpCodNomina"></param>
    /// <param name="SecuenciaNovOcasional"></param>
    /// <param name="oObs"></param>
    /// <param name="esEsquemaPensionado"></param>
    /// <param name="codActoAdminJuzgado"></param>
    /// <param name="codJuzgado"></param>
    /// <param name="oCodTurnoLaboral"></param>
    /// <param name="oNumVinculacionReferencia"></param>
    /// <param name="oTieneReferencia"></param>
    /// <param name="oCodDependenciaRef"></param>
    public void Actualizar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina, decimal SecuenciaNovOcasional, object oObs, string esEsquemaPensionado, string codActoAdminJuzgado, string codJuzgado, string EsReliq = "N", object oCodTurnoLaboral = null, object oNumVinculacionReferencia = null, object oTieneReferencia = null, object oCodDependenciaRef = null, object oCodCentroCosto = null, object oCodArea = null)
    {
      // Court code resolved with the same rule as the reliquidation Insertar: scheme flag "S", act
      // code in the comma-separated list, numeric court code, otherwise DBNull.
      object CodJuzgado = System.DBNull.Value;

      if (esEsquemaPensionado == "S")
      {
        //esta es una sentencia de reincorporacion por tutela con un codigo de juzgado
        string[] codigosJuzgados = codActoAdminJuzgado.Split(',');
        if (codigosJuzgados.Contains(CodActoAdministrativo.ToString()))
        {
          if (EVROLIN.HG.Comun.Validar.EsNumero(codJuzgado))
          {
            CodJuzgado = Convert.ToDecimal(codJuzgado);
          }
        }
      }

      // EsReliq is stored but not passed to validation, which runs here with esReliq false. The
      // link must therefore be active and have a current detail record even when EsReliq is "S".
      ValidarNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen,
        DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj, TmpCodNomina, oObs, oCodTurnoLaboral,
        oNumVinculacionReferencia, oTieneReferencia, oCodDependenciaRef, SecuenciaNovOcasional, out oCodTurnoLaboral, "U", false);
      // Stores the resolved court code and EsReliq flag together with centre and area.
      bdNovOcasional.Actualizar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen,
        DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, TmpFechaReaj,
        TmpCodNomina, SecuenciaNovOcasional, oObs, oCodTurnoLaboral, oNumVinculacionReferencia, oCodDependenciaRef, oTieneReferencia, CodJuzgado, EsReliq, oCodCentroCosto, oCodArea);
    }

    //.............................................................................
    public void Borrar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, decimal SecuenciaNovOcasional)
    {
      string sEstado = bdNovOcasional.Estado(NumVinculacion, CodConcepto, SecuenciaNovOcasional);

      var FechaLiquidacion = bdNovOcasional.ObtenerFechaLiquidacion(NumVinculacion, CodConcepto, SecuenciaNovOcasional);

      // Deletes by link, concept, class and sequence without checking link state or schedule.
      bdNovOcasional.Borrar(NumVinculacion, CodConcepto, ClaseConcepto, SecuenciaNovOcasional);
    }

    //.............................................................................

    public void ActualizaObservacion(string NumVinculacion, string Observacion, string NuevaObservacion, decimal Origen, decimal DetOrigen, DateTime FechaLiquidacion, DateTime FechaOcurrencia)
    {
      // Takes the link number as a string, unlike the decimal used elsewhere. The old and new
      // observation text plus origin and date filters go straight to the data layer without
      // validation.
      bdNovOcasional.ActualizarCampoObservaciones(NumVinculacion, Observacion, NuevaObservacion, Origen, DetOrigen, FechaLiquidacion, FechaOcurrencia);
    }

    //.............................................................................

    public NovOcasionalDs.NovOcasional_TCLDataTable Seleccionar(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion, decimal CodSecuencia)
    {
      // Seleccionar loads the result into the data object's DataSource instead of returning it, so
      // the cast must follow the call. The table is accepted only when exactly one row matched;
      // for example 0 or 2 rows throw with the count in the message.
      bdNovOcasional.Seleccionar(NumVinculacion, CodConcepto, ClaseConcepto, FechaLiquidacion, CodSecuencia);
      NovOcasionalDs.NovOcasional_TCLDataTable dt = (NovOcasionalDs.NovOcasional_TCLDataTable)bdNovOcasional.DataSource;
      if (dt.Rows.Count != 1)
        throw new System.ApplicationException("No se puede editar. Registros leidos=" + dt.Rows.Count);
      return dt;
    }

    /// <summary>
    /// Runs the insert/update checks in a fixed order and throws an ApplicationException on the
    /// first failure. On success it returns the sequence to store: a new one in insert mode, the
    /// caller's one otherwise. CodTurnoLaboralHomologado receives the shift code to store, which
    /// the teacher branch may have replaced by a homologated code. Callers write only after this
    /// method returns.
    /// </summary>
    private decimal ValidarNovOcasional(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion,
      DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo,
      object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina,
      object oObs, object CodTurnoLaboral,
      object sNumVinculacionReferencia, object oTieneReferencia, object oCodDependenciaRef, decimal SecuenciaNovOcasional,
      out object CodTurnoLaboralHomologado, string sModo = "I", bool esReliq = false, object CodCentroCosto = null, object CodArea = null, bool EsTramite = false)
    {
      // Null and "" both count as not given; any other value, including whitespace, counts as
      // given.
      string strCentroCosto = CodCentroCosto != null ? CodCentroCosto.ToString() : "";
      string strArea = CodArea != null ? CodArea.ToString() : "";

      if (strCentroCosto != "" && strArea != "")
        throw new System.ApplicationException("Ingrese únicamente el Centro de Costo o el Área. La selección de ambos simultáneamente no está permitida");

      //Siempre se envia NULL el turno homologado del docente UPD
      CodTurnoLaboralHomologado = System.DBNull.Value;

      //No verificamos porque la vinculacion ahora tambien se puede ingresar 
      //si se encuentra de nomina.
      if (esReliq == false)
      {
        //validar la vinculacion
        using (UtilCLBD utilBD = new UtilCLBD(Motor))
        {
          // Both link checks here run only outside reliquidation mode.
          if (utilBD.VinculacionActiva(NumVinculacion) == false)
            throw new System.ApplicationException("La Vinculacion se encuentra inactiva o no existe");
        }

        //-------------------------------
        /*NOTA IMPORTANTE: El valor de la secuencia del detalle debe ir antes a la validacion
        anterior(las de CONSTRAINT), de lo contrario en la validacion de los triggers siempre devolvera 
        el valor de la última de detalle creada y el registro controlado.*/
        if (BuscarVinculacionDetActual(NumVinculacion) == 0)
          throw new System.ApplicationException("El detalle de Vinculacion se encuentra inactivo o no existe");

      }

      //validar el concepto
      if (bdNovOcasional.ValidaConceptoNovOcasional(CodConcepto) == "")
        throw new System.ApplicationException("El Concepto no existe, esta inactivo o no es novedad");

      //Revisar si la novedad tiene un origen (10-Acumulativas Ini & 11-Acumulativas Mensual)
      if (Origen != (decimal)EVROLIN.HG.BD.enumConceptoOrigen.AcumulativaIni && Origen != (decimal)EVROLIN.HG.BD.enumConceptoOrigen.AcumulativaMensual)
      {
        //consultar si existe la novedad para evitar duplicidad
        if (sModo.Equals("I") && bdNovOcasional.ExisteNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaOcurrencia, FechaLiquidacion, strCentroCosto, strArea))
          throw new System.ApplicationException("La Novedad ya existe");
      }

      //valida que la fecha de liquidacion seaigual o mayo que laFecha de OcurFechaRencia
      if (FechaOcurrencia > FechaLiquidacion)
        throw new System.ApplicationException("La Fecha de Ocurrencia no puede ser mayor que la Fecha de Liquidacion");

      //consulta la fecha de ingreso a empresa
      object FEINGEMP = null;
      // This first hire-date check tolerates a missing date (null or DBNull) and compares it with
      // the occurrence date. The block below requires the date and compares it with the
      // liquidation date. Example: hire on day 10 rejects an occurrence on day 9; occurrence day
      // 10 with liquidation day 12 passes both.
      using (VinculacionBD vinculacionBd = new VinculacionBD(Motor))
      {
        FEINGEMP = vinculacionBd.ObtenerFechaIngresoPorVinculacion(NumVinculacion);
        if (FEINGEMP != null && FEINGEMP != DBNull.Value && FechaOcurrencia < (DateTime)FEINGEMP)
          throw new System.ApplicationException("La Fecha de Ocurrencia NO puede ser menor a la Fecha de Ingreso a Empresa.");
      }

      //28/03/2018: Se adiciona validacion para la fecha de liquidacion para que no pueda ser menor a la fecha de ingreso de empresa.
      DateTime dtFechaIngresoEmpresa;
      using (VinculacionBD vinculacionBD = new VinculacionBD(Motor))
      {
        // A missing hire date is fatal here, so a link without one cannot receive a novelty
        // through either validator.
        object oFechaIngresoEmpresa = vinculacionBD.ObtenerFecha(NumVinculacion, "FechaIngresoEmpresa");
        if (oFechaIngresoEmpresa == null || oFechaIngresoEmpresa == DBNull.Value)
          throw new System.ApplicationException("No se puede Obtener fecha Ingreso Nomina");
        dtFechaIngresoEmpresa = (DateTime)oFechaIngresoEmpresa;

        if (dtFechaIngresoEmpresa > FechaLiquidacion)
          throw new System.ApplicationException("La Fecha Liquidación no puede ser menor que la Fecha Ingreso a Empresa");
      }

      //validar la regla del valor del concepto
      if (ClaseConcepto == "VN")
        ValidarRegla(CodConcepto, Valor);

      decimal iSecuenciaIdentity = default(decimal);
      // Insert mode draws the next sequence for this link from the NovOcasional_TCL sequence
      // columns; any other non-blank mode keeps the caller's SecuenciaNovOcasional.
      if (!string.IsNullOrWhiteSpace(sModo) && sModo.Equals("I", StringComparison.OrdinalIgnoreCase))
        iSecuenciaIdentity = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", NumVinculacion);
      else
        iSecuenciaIdentity = SecuenciaNovOcasional;

      // Trámite insertions skip the schedule check. For the rest, VerificarCronograma throws when
      // the liquidation date lies within or before the current frequency and the Ausencias
      // schedule reports a false state.
      if (!EsTramite)
        VerificarCronograma(Estado, NumVinculacion, FechaLiquidacion,false);

      // For updates in status "R", the occurrence date is compared with the current frequency.
      // When the start is not after the end, the second condition holds whenever the first does,
      // so the test amounts to occurrence before the frequency start. Example: frequency from day
      // 16 to 31 rejects day 10 and accepts day 20 or any later period.
      if (sModo == "U" && Estado == "R")
      {
        using (var utilBD = new UtilHGBD(Motor))
        {
          decimal vinculacionDetCodigo;
          decimal codFrecuencia;
          DateTime fechaInicio;
          DateTime fechaFin;
          using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
          {
            vinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(NumVinculacion);

            codFrecuencia = utilBD.CodFrecuencia(NumVinculacion, vinculacionDetCodigo);
            fechaInicio = utilBD.FrecuenciaFechaIni(codFrecuencia);
            fechaFin = utilBD.FrecuenciaFechaFin(codFrecuencia);
          }

          if (FechaOcurrencia < fechaInicio && FechaOcurrencia <= fechaFin)
            throw new System.ApplicationException("No es posible modificar la novedad. Solo se pueden editar novedades en estado 'R' dentro o después de la frecuencia de liquidación vigente.");
        }
      }

      // A centre is checked only when non-null and non-empty; ValidaCentroCosto returning "" means
      // it was not found.
      using (EvbeLio.PP.BD.ClasesGeneralesBD centrocostosBD = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
      {
        if (CodCentroCosto != null && CodCentroCosto.ToString() != "" && centrocostosBD.ValidaCentroCosto(CodCentroCosto.ToString()) == "")
          throw new System.ApplicationException("El Centro de Costo no existe");
      }
      // The teacher checks below run only when configuration 6008 is "S", the concept is flagged
      // for reference and EsDocente is true. Otherwise the method goes straight to setting the out
      // shift and returning.
      if (Motor.LeerConfiguracion(6008, "N") == "S")
      {
        if (bdNovOcasional.EsConceptoParaReferencia(CodConcepto))
        {
          if (EsDocente(NumVinculacion))
          {
            // With configuration 6134 "S", the act number and date become mandatory. A date that
            // is not already a DateTime is parsed first by the shared validator, then as
            // dd/MM/yyyy in the invariant culture. If neither works, validation fails. The parsed
            // value lives only in the local parameter.
            if (Motor.LeerConfiguracion(6134, "N") == "S")
            {
              if (ActoAdministrativoNumero == null || ActoAdministrativoNumero == DBNull.Value || string.IsNullOrWhiteSpace(ActoAdministrativoNumero.ToString())) throw new System.ApplicationException("Debe ingresar un número acto administrativo válido");
              DateTime dt = DateTime.MinValue;
              if (ActoAdministrativoFecha == null || ActoAdministrativoFecha == DBNull.Value || string.IsNullOrWhiteSpace(ActoAdministrativoFecha.ToString())) throw new System.ApplicationException("Debe ingresar una fecha acto administrativo válida");
              if (ActoAdministrativoFecha.GetType() != typeof(DateTime))
              {
                if (EVROLIN.HG.Comun.Validar.EsFecha(ActoAdministrativoFecha.ToString())) ActoAdministrativoFecha = EVROLIN.HG.Comun.Fecha.ParseFecha(ActoAdministrativoFecha.ToString());
                else if (DateTime.TryParseExact(ActoAdministrativoFecha.ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt)) ActoAdministrativoFecha = dt;
                else throw new System.ApplicationException("Debe ingresar una fecha acto administrativo válida");
                // This act-type presence check sits inside the text-date branch, so it is reached
                // only when the act date was not already a DateTime.
                if (CodActoAdministrativo == null || CodActoAdministrativo == DBNull.Value) throw new System.ApplicationException("Debe ingresar un Tipo Acto Administrativo válido");
              }

              // Rejects an act number already recorded for the link. The cast requires
              // ActoAdministrativoNumero to be a string; another boxed type would fail the cast.
              using (UtilCLBD utilCLBD = new UtilCLBD(Motor))
              {
                //Consulta y valida que el acto administrativo ingresado no se haya registrado previamente.
                bool ValidaNumSentencia = utilCLBD.ValidarActoAdmistrativoNumero(NumVinculacion, (string)ActoAdministrativoNumero);

                if (ValidaNumSentencia)
                  throw new System.ApplicationException("El numero acto administrativo ya fue generado con horas extras anteriormente.");
              }
            }


            // The CLTurnoLaboral parameter decides whether a shift code is mandatory. In this
            // overload nothing is checked about the shift when it is not.
            using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
            {
              String parametro = "CLTurnoLaboral";
              bool esObligatorio = utilHGBD.EsObligatorio(parametro);
              // The homologation lookup receives Origen on insert and 0 on update.
              decimal dCodTurnoExtraDoc = Origen;
              if (sModo.Equals("U")) dCodTurnoExtraDoc = 0;
              if (esObligatorio)
              {
                // A mandatory shift must be present, non-blank and parse as a decimal before any
                // comparison.
                if (CodTurnoLaboral == null || CodTurnoLaboral == DBNull.Value || string.IsNullOrWhiteSpace(CodTurnoLaboral.ToString())) throw new System.ApplicationException("El codigo del turno laboral es obligatorio.");
                decimal dCodTurnoLabora;
                dCodTurnoLabora = 0;
                if (!decimal.TryParse(CodTurnoLaboral.ToString(), out dCodTurnoLabora)) throw new System.ApplicationException("El codigo del turno laboral, debe ser numerico.");
                using (UtilCLBD utilCLBD = new UtilCLBD(Motor))
                {
                  // dCodTurnoDoc is the shift the link already has on the occurrence date, used to
                  // refuse overtime in the same shift.
                  decimal dCodTurnoDoc = bdNovOcasional.ObtenerCodTurnoPorFecha(NumVinculacion, FechaOcurrencia);
                  // With configuration 6907 "S", the entered shift is homologated and the result
                  // replaces CodTurnoLaboral. A result equal to the link's shift is rejected
                  // unless that shift is 1 or 6, a result of 0 is rejected, and -1 keeps the
                  // entered code if it exists as a shift. Example: entered 3 with homologation -1
                  // stores 3 if ValidarTurno(3) holds.
                  if (Motor.LeerConfiguracion(6907, "N") == "S")
                  {
                    decimal dCodHomologadoTurnoDocente = utilCLBD.HomologacionTurno(System.Convert.ToString(dCodTurnoLabora), dCodTurnoExtraDoc);
                    CodTurnoLaboral = dCodHomologadoTurnoDocente;

                    if (dCodTurnoDoc == dCodHomologadoTurnoDocente && dCodTurnoDoc != 1 && dCodTurnoDoc != 6)
                      throw new System.ApplicationException("El docente tiene turnos iguales.");

                    if (dCodHomologadoTurnoDocente == 0) throw new System.ApplicationException("El turno no es válido para docentes.");

                    if (dCodHomologadoTurnoDocente == -1)
                    {
                      using (EvbeLio.PP.BD.ClasesGeneralesBD clasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                      {
                        if (clasesGeneralesBD.ValidarTurno(dCodTurnoLabora))
                          CodTurnoLaboral = dCodTurnoLabora;
                        else
                          throw new System.ApplicationException("El turno del docente no existe.");
                      }
                    }
                  }
                  else
                  {
                    // Without homologation, only the equality test runs, comparing the entered
                    // code with the link's shift, with the same exemption for shifts 1 and 6.
                    if (dCodTurnoDoc == dCodTurnoLabora && dCodTurnoDoc != 1 && dCodTurnoDoc != 6)
                      throw new System.ApplicationException("El docente tiene turnos iguales.");
                  }
                }
              }
            }

            // Under configuration 6134 "S", the act type is looked up and must come back equal to
            // the entered code. The number and type pair must not have been used before.
            // ActoAdministrativoNumero is already known non-empty from the earlier check under the
            // same flag. CodActoAdministrativo must be non-null because ToString is called before
            // the numeric test.
            using (UtilCLBD utilCLBD = new UtilCLBD(Motor))
            {
              if (Motor.LeerConfiguracion(6134, "N") == "S")
              {

                decimal CodActoAdmin = utilCLBD.TipoActoAdministrativo(CodActoAdministrativo.ToString());

                if (!EVROLIN.HG.Comun.Validar.EsNumero(CodActoAdministrativo.ToString()))
                  throw new System.ApplicationException("El número de orden de servicio debe ser numérico.");

                if (Convert.ToDecimal(CodActoAdministrativo.ToString()) != CodActoAdmin)
                  throw new System.ApplicationException("El número de orden de servicio no existe o no es válido.");

                //Consulta y valida que el acto administrativo ingresado no se haya registrado previamente.
                bool ValidaNumSentencia = utilCLBD.ValidarTipoActoAdministrativo(CodActoAdministrativo.ToString(), ActoAdministrativoNumero.ToString());

                if (ValidaNumSentencia)
                  throw new System.ApplicationException("El número de orden de servicio ya fue generado con horas extras anteriormente.");
              }
            }
            // A teacher with an incapacity, or a labour-situation novelty crossing the occurrence
            // day, cannot receive this concept.
            if (bdNovOcasional.ExisteNovedadIncapacidad2(NumVinculacion, FechaOcurrencia) || bdNovOcasional.ExisteNovSituacionLaboralQueCruza(NumVinculacion, FechaOcurrencia, FechaOcurrencia))
              throw new System.ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en una novedad de Ausencias");

            // Reference type "S" validates against a reference employee and "D" against a
            // dependency's monthly overtime budget; null, DBNull or any other value skips both.
            if (oTieneReferencia != null && oTieneReferencia != DBNull.Value)
            {
              if (oTieneReferencia.ToString().Equals("S"))
                ValidarHoraExtraParaReferencia(sNumVinculacionReferencia, NumVinculacion, FechaOcurrencia, Valor, CodTurnoLaboral);
              else if (oTieneReferencia.ToString().Equals("D"))
                ValidarHoraExtraXDependencia(oCodDependenciaRef, NumVinculacion, FechaOcurrencia, Valor);
            }

            decimal dCodTurno;
            dCodTurno = default(decimal);
            // Shift code for the overtime check: null or DBNull becomes "0", and an unparsable
            // value also leaves 0. ValidarHoraExtraXConcpeto ignores codes of 0 or less.
            decimal.TryParse(CodTurnoLaboral == null || CodTurnoLaboral == DBNull.Value ? "0" : CodTurnoLaboral.ToString(), out dCodTurno);
            // The entry type is always "I", so from here the insert total query is used and
            // TotalHorasExtrasXConceptoUpd is not reached, even in update mode.
            ValidarHoraExtraXConcpeto(CodConcepto, FechaOcurrencia, Valor, "I", NumVinculacion, iSecuenciaIdentity, dCodTurno);
          }
        }
      }
      // Hands back the shift to store: DBNull until here, then CodTurnoLaboral as possibly
      // replaced above.
      CodTurnoLaboralHomologado = CodTurnoLaboral;

      return iSecuenciaIdentity;
    }

    /// <summary>
    /// Variant used by the novelty-type Insertar, whose only call in this class uses the default
    /// insert mode. It has no centre/area, reliquidation or trámite switches, runs the duplicate
    /// check with empty centre and area, checks the schedule for novedadTipo, and has no "R"
    /// frequency check or centre check. In the teacher branch homologation needs no configuration
    /// flag, the equal-shift test has no exemption, and the resulting shift is not handed back.
    /// </summary>
    private decimal ValidarNovOcasional(decimal NumVinculacion, string CodConcepto, string ClaseConcepto, DateTime FechaLiquidacion,
      DateTime FechaOcurrencia, string Estado, decimal Valor, decimal Origen, decimal DetOrigen, object CodActoAdministrativo,
      object ActoAdministrativoFecha, object ActoAdministrativoNumero, object TmpFechaReaj, string TmpCodNomina,
      object oObs, object CodTurnoLaboral,
      object sNumVinculacionReferencia, object oTieneReferencia, object oCodDependenciaRef, decimal SecuenciaNovOcasional, enumNovedadTipo novedadTipo,
      string sModo = "I")
    {

      //validar la vinculacion
      using (UtilCLBD utilBD = new UtilCLBD(Motor))
      {
        // Unlike the first overload, the active-link and current-detail checks here always run.
        if (utilBD.VinculacionActiva(NumVinculacion) == false)
          throw new System.ApplicationException("La Vinculacion se encuentra inactiva o no existe");
      }

      //-------------------------------
      /*NOTA IMPORTANTE: El valor de la secuencia del detalle debe ir antes a la validacion
      anterior(las de CONSTRAINT), de lo contrario en la validacion de los triggers siempre devolvera 
      el valor de la última de detalle creada y el registro controlado.*/
      if (BuscarVinculacionDetActual(NumVinculacion) == 0)
        throw new System.ApplicationException("El detalle de Vinculacion se encuentra inactivo o no existe");

      //validar el concepto
      if (bdNovOcasional.ValidaConceptoNovOcasional(CodConcepto) == "")
        throw new System.ApplicationException("El Concepto no existe, esta inactivo o no es novedad");

      //Revisar si la novedad tiene un origen (10-Acumulativas Ini & 11-Acumulativas Mensual)
      if (Origen != (decimal)EVROLIN.HG.BD.enumConceptoOrigen.AcumulativaIni && Origen != (decimal)EVROLIN.HG.BD.enumConceptoOrigen.AcumulativaMensual)
      {
        //consultar si existe la novedad para evitar duplicidad
        if (sModo.Equals("I") && bdNovOcasional.ExisteNovOcasional(NumVinculacion, CodConcepto, ClaseConcepto, FechaOcurrencia, FechaLiquidacion, "", ""))
          throw new System.ApplicationException("La Novedad ya existe");
      }

      //valida que la fecha de liquidacion seaigual o mayo que laFecha de OcurFechaRencia
      if (FechaOcurrencia > FechaLiquidacion)
        throw new System.ApplicationException("La Fecha de Ocurrencia no puede ser mayor que la Fecha de Liquidacion");

      //consulta la fecha de ingreso a empresa
      object FEINGEMP = null;
      using (VinculacionBD vinculacionBd = new VinculacionBD(Motor))
      {
        FEINGEMP = vinculacionBd.ObtenerFechaIngresoPorVinculacion(NumVinculacion);
        if (FEINGEMP != null && FEINGEMP != DBNull.Value && FechaOcurrencia < (DateTime)FEINGEMP)
          throw new System.ApplicationException("La Fecha de Ocurrencia NO puede ser menor a la Fecha de Ingreso a Empresa.");
      }

      //28/03/2018: Se adiciona validacion para la fecha de liquidacion para que no pueda ser menor a la fecha de ingreso de empresa.
      DateTime dtFechaIngresoEmpresa;
      using (VinculacionBD vinculacionBD = new VinculacionBD(Motor))
      {
        object oFechaIngresoEmpresa = vinculacionBD.ObtenerFecha(NumVinculacion, "FechaIngresoEmpresa");
        if (oFechaIngresoEmpresa == null || oFechaIngresoEmpresa == System.DBNull.Value)
          throw new System.ApplicationException("No se puede Obtener fecha Ingreso Nomina");
        dtFechaIngresoEmpresa = (DateTime)oFechaIngresoEmpresa;

        if (dtFechaIngresoEmpresa > FechaLiquidacion)
          throw new System.ApplicationException("La Fecha Liquidación no puede ser menor que la Fecha Ingreso a Empresa");
      }

      //validar la regla del valor del concepto
      if (ClaseConcepto == "VN")
        ValidarRegla(CodConcepto, Valor);

      decimal iSecuenciaIdentity = default(decimal);
      if (!string.IsNullOrWhiteSpace(sModo) && sModo.Equals("I", StringComparison.OrdinalIgnoreCase))
        iSecuenciaIdentity = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", NumVinculacion);
      else
        iSecuenciaIdentity = SecuenciaNovOcasional;

      // The schedule is verified for the caller's novedadTipo, with no trámite bypass.
      VerificarCronograma(Estado, NumVinculacion, FechaLiquidacion, false, novedadTipo);

      if (Motor.LeerConfiguracion(6008, "N") == "S")
      {
        if (bdNovOcasional.EsConceptoParaReferencia(CodConcepto))
        {
          if (EsDocente(NumVinculacion))
          {
            if (Motor.LeerConfiguracion(6134, "N") == "S")
            {
              if (ActoAdministrativoNumero == null || ActoAdministrativoNumero == DBNull.Value || string.IsNullOrWhiteSpace(ActoAdministrativoNumero.ToString())) throw new System.ApplicationException("Debe ingresar un número acto administrativo válido");
              DateTime dt = DateTime.MinValue;
              if (ActoAdministrativoFecha == null || ActoAdministrativoFecha == DBNull.Value || string.IsNullOrWhiteSpace(ActoAdministrativoFecha.ToString())) throw new System.ApplicationException("Debe ingresar una fecha acto administrativo válida");
              if (ActoAdministrativoFecha.GetType() != typeof(DateTime))
              {
                if (EVROLIN.HG.Comun.Validar.EsFecha(ActoAdministrativoFecha.ToString())) ActoAdministrativoFecha = EVROLIN.HG.Comun.Fecha.ParseFecha(ActoAdministrativoFecha.ToString());
                else if (DateTime.TryParseExact(ActoAdministrativoFecha.ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt)) ActoAdministrativoFecha = dt;
                else throw new System.ApplicationException("Debe ingresar una fecha acto administrativo válida");
                if (CodActoAdministrativo == null || CodActoAdministrativo == DBNull.Value) throw new System.ApplicationException("Debe ingresar un Tipo Acto Administrativo válido");
              }

              using (UtilCLBD utilCLBD = new UtilCLBD(Motor))
              {
                //Consulta y valida que el acto administrativo ingresado no se haya registrado previamente.
                bool ValidaNumSentencia = utilCLBD.ValidarActoAdmistrativoNumero(NumVinculacion, (string)ActoAdministrativoNumero);

                if (ValidaNumSentencia)
                  throw new System.ApplicationException("El numero acto administrativo ya fue generado con horas extras anteriormente.");
              }
            }


            using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
            {
              String parametro = "CLTurnoLaboral";
              bool esObligatorio = utilHGBD.EsObligatorio(parametro);
              decimal dCodTurnoExtraDoc = Origen;
              if (sModo.Equals("U")) dCodTurnoExtraDoc = 0;
              if (esObligatorio)
              {
                if (CodTurnoLaboral == null || CodTurnoLaboral == DBNull.Value || string.IsNullOrWhiteSpace(CodTurnoLaboral.ToString())) throw new System.ApplicationException("El codigo del turno laboral es obligatorio.");
                decimal dCodTurnoLabora;
                dCodTurnoLabora = 0;
                if (!decimal.TryParse(CodTurnoLaboral.ToString(), out dCodTurnoLabora)) throw new System.ApplicationException("El codigo del turno laboral, debe ser numerico.");
                using (UtilCLBD utilCLBD = new UtilCLBD(Motor))
                {
                  decimal dCodTurnoDoc = bdNovOcasional.ObtenerCodTurnoPorFecha(NumVinculacion, FechaOcurrencia);
                  // Homologation runs for every mandatory shift here. A result equal to the link's
                  // current shift is rejected without the 1/6 exemption of the other overload.
                  decimal dCodHomologadoTurnoDocente = utilCLBD.HomologacionTurno(System.Convert.ToString(dCodTurnoLabora), dCodTurnoExtraDoc);
                  CodTurnoLaboral = dCodHomologadoTurnoDocente;

                  if (dCodTurnoDoc == dCodHomologadoTurnoDocente)
                    throw new System.ApplicationException("El docente tiene turnos iguales.");

                  if (dCodHomologadoTurnoDocente == 0) throw new System.ApplicationException("El turno no es válido para docentes.");

                  if (dCodHomologadoTurnoDocente == -1)
                  {
                    using (EvbeLio.PP.BD.ClasesGeneralesBD clasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                    {
                      if (clasesGeneralesBD.ValidarTurno(dCodTurnoLabora))
                        CodTurnoLaboral = dCodTurnoLabora;
                      else
                        throw new System.ApplicationException("El turno del docente no existe.");
                    }
                  }
                }
              }
              else
              {
                // Optional shift: the -1 seed is overwritten by TryParse. If the value is null or
                // not numeric, homologation is skipped and the shift passes unchanged.
                decimal dCodTurnoLabora = -1;
                if (CodTurnoLaboral != null && decimal.TryParse(CodTurnoLaboral.ToString(), out dCodTurnoLabora))
                {
                  using (UtilCLBD utilCLBD = new UtilCLBD(Motor))
                  {
                    decimal dCodTurnoDoc = bdNovOcasional.ObtenerCodTurnoPorFecha(NumVinculacion, FechaOcurrencia);
                    decimal dCodHomologadoTurnoDocente = utilCLBD.HomologacionTurno(System.Convert.ToString(dCodTurnoLabora), dCodTurnoExtraDoc);
                    CodTurnoLaboral = dCodHomologadoTurnoDocente;

                    if (dCodTurnoDoc == dCodHomologadoTurnoDocente)
                      throw new System.ApplicationException("El docente tiene turnos iguales.");

                    if (dCodHomologadoTurnoDocente == 0) throw new System.ApplicationException("El turno no es válido para docentes.");

                    if (dCodHomologadoTurnoDocente == -1)
                    {
                      using (EvbeLio.PP.BD.ClasesGeneralesBD clasesGeneralesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                      {
                        if (clasesGeneralesBD.ValidarTurno(dCodTurnoLabora))
                          CodTurnoLaboral = dCodTurnoLabora;
                        else
                          throw new System.ApplicationException("El turno del docente no existe.");
                      }
                    }
                  }
                }
              }
            }

            using (UtilCLBD utilCLBD = new UtilCLBD(Motor))
            {
              if (Motor.LeerConfiguracion(6134, "N") == "S")
              {
                decimal CodActoAdmin = utilCLBD.TipoActoAdministrativo(CodActoAdministrativo.ToString());

                if (!EVROLIN.HG.Comun.Validar.EsNumero(CodActoAdministrativo.ToString()))
                  throw new System.ApplicationException("El número de orden de servicio debe ser numérico.");

                if (Convert.ToDecimal(CodActoAdministrativo.ToString()) != CodActoAdmin)
                  throw new System.ApplicationException("El número de orden de servicio no existe o no es válido.");

                //Consulta y valida que el acto administrativo ingresado no se haya registrado previamente.
                bool ValidaNumSentencia = utilCLBD.ValidarTipoActoAdministrativo(CodActoAdministrativo.ToString(), ActoAdministrativoNumero.ToString());

                if (ValidaNumSentencia)
                  throw new System.ApplicationException("El número de orden de servicio ya fue generado con horas extras anteriormente.");
              }
            }

            if (bdNovOcasional.ExisteNovedadIncapacidad2(NumVinculacion, FechaOcurrencia) || bdNovOcasional.ExisteNovSituacionLaboralQueCruza(NumVinculacion, FechaOcurrencia, FechaOcurrencia))
              throw new System.ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en una novedad de Ausencias");

            if (oTieneReferencia != null && oTieneReferencia != DBNull.Value)
            {
              if (oTieneReferencia.ToString().Equals("S"))
                ValidarHoraExtraParaReferencia(sNumVinculacionReferencia, NumVinculacion, FechaOcurrencia, Valor, CodTurnoLaboral);
              else if (oTieneReferencia.ToString().Equals("D"))
                ValidarHoraExtraXDependencia(oCodDependenciaRef, NumVinculacion, FechaOcurrencia, Valor);
            }

            decimal dCodTurno;
            dCodTurno = default(decimal);
            decimal.TryParse(CodTurnoLaboral == null || CodTurnoLaboral == DBNull.Value ? "0" : CodTurnoLaboral.ToString(), out dCodTurno);
            ValidarHoraExtraXConcpeto(CodConcepto, FechaOcurrencia, Valor, "I", NumVinculacion, iSecuenciaIdentity, dCodTurno);
          }
        }
      }
      // The sequence is the only result; any homologated shift computed above stays local.
      return iSecuenciaIdentity;
    }

    /// <summary>
    /// Only the link's active state is checked before the act fields are rewritten for the rows
    /// identified by link, concept, origin and detail origin. None of the act number or type rules
    /// from ValidarNovOcasional run here.
    /// </summary>
    public void ActualizarActoAdministrativo(decimal NumVinculacion, string CodConcepto, decimal Origen, decimal DetOrigen, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
    {
      //validar la vinculacion
      using (UtilCLBD utilBD = new UtilCLBD(Motor))
      {
        if (utilBD.VinculacionActiva(NumVinculacion) == false)
          throw new System.ApplicationException("Vinculacion esta inactivo o no existe");
      }

      bdNovOcasional.ActualizarActoAdministrativo(NumVinculacion, CodConcepto, Origen, DetOrigen, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);
    }

    //---------------------------- metodos nuevos validacion de horas extra.

    public decimal ObtenerCodTurno(decimal numVinculacion)
    {
      // Pass-through to the data object with no checks of its own.
      return bdNovOcasional.ObtenerCodTurno(numVinculacion);
    }

    public string ObtenerCodDependencia(decimal numVinculacion)
    {
      return bdNovOcasional.ObtenerCodDependencia(numVinculacion);
    }

    public string ObtenerDependencia(decimal codDependencia)
    {
      return bdNovOcasional.ObtenerDependencia(codDependencia);
    }

    /// <summary>
    /// Enforces per-period overtime caps for a link. With a positive shift code it picks jornada
    /// "N" for code 4 and "D" otherwise, and refuses overtime when the data object reports hours in
    /// the contrary jornada on that date. It then subtracts the hours already recorded in the
    /// period from the period limit and rejects larger values. Example: limit 40, recorded 35,
    /// value 6 is rejected with 5 in the message; recorded 42 shows 0.
    /// </summary>
    public void ValidarHoraExtraXConcpeto(string sCodConcepto, DateTime dtFechaOcurrencia, decimal dValor, string sTipoEntrada, decimal dNumVinculacion, decimal dSecuenciaNovOcasional, object oCodTurno)
    {
      decimal dValorLimite;
      dValorLimite = default(decimal);
      // dValorLimite holds the parsed shift code here. A null, DBNull, unparsable or non-positive
      // code skips every check.
      if (oCodTurno != null && oCodTurno != DBNull.Value && decimal.TryParse(oCodTurno.ToString(), out dValorLimite) && dValorLimite > 0)
      {
        string sTipoJonrada = dValorLimite.Equals(4) ? "N" : "D";

        bool bExisteJornadaContraria = bdNovOcasional.TieneHorasExtraEnJornadaContraria(dtFechaOcurrencia, sTipoJonrada, dNumVinculacion);
        if (bExisteJornadaContraria)
          throw new System.ApplicationException("No es posible registrar horas extras en más de una jornada. El empleado ya cuenta con horas " + (sTipoJonrada.Equals("D", StringComparison.CurrentCulture) ? "Nocturnas" : "Diurnas") + " registradas");

        EvbeLio.AH.BD.PeriodoHorasExtrasDs.PERIODOHORASEXTRAS_THRow setPeriodoHorasExtrasTH = null;
        using (EvbeLio.AH.BD.PeriodoHorasExtrasBD periodoHorasExtrasBD = new EvbeLio.AH.BD.PeriodoHorasExtrasBD(Motor))
        {
          setPeriodoHorasExtrasTH = periodoHorasExtrasBD.ObtenerPeriodoLimite(dtFechaOcurrencia, sTipoJonrada);
        }

        // With no matching period row there is no cap, and any value passes.
        if (setPeriodoHorasExtrasTH != null)
        {
          decimal dValorHoras;
          // Entry type "I" totals all hours in the period. Any other type uses the Upd query,
          // which also receives this novelty's sequence.
          if (sTipoEntrada == "I")
            dValorHoras = bdNovOcasional.TotalHorasExtrasXConcepto(setPeriodoHorasExtrasTH.FECHAINICIAL, setPeriodoHorasExtrasTH.FECHAFINAL, setPeriodoHorasExtrasTH.TIPOJORNADA, dNumVinculacion);
          else
            dValorHoras = bdNovOcasional.TotalHorasExtrasXConceptoUpd(dNumVinculacion, dSecuenciaNovOcasional, setPeriodoHorasExtrasTH.FECHAINICIAL, setPeriodoHorasExtrasTH.FECHAFINAL, setPeriodoHorasExtrasTH.TIPOJORNADA);

          decimal dValorTope = setPeriodoHorasExtrasTH.LIMITEDEHORAS - dValorHoras;

          if (dValor > dValorTope)
            throw new System.ApplicationException("El valor excede el tiempo de horas maxima, debe ingresar un valor menor o igual a " + (dValorTope < 0 ? "0" : dValorTope.ToString()));
        }

      }
    }

    /// <summary>
    /// Caps a link's overtime in a dependency per calendar month. The remaining allowance is the
    /// dependency limit minus the hours already recorded for the link there in the occurrence
    /// month. Year and month go as plain strings, for example "2" rather than "02". Example: limit
    /// 20 with 20 recorded throws "No existen"; with 15 recorded a value of 6 exceeds the remaining
    /// 5.
    /// </summary>
    public void ValidarHoraExtraXDependencia(object oCodDependenciaRef, decimal dNumVinculacion, DateTime dtFechaOcurrencia, decimal dValor)
    {
      if (oCodDependenciaRef == null || oCodDependenciaRef == DBNull.Value || string.IsNullOrWhiteSpace(oCodDependenciaRef.ToString())) throw new System.ApplicationException("La dependencia de referencia no es válida");

      string sCodDependencia = oCodDependenciaRef.ToString();

      decimal dLimiteHoraExtraXDependencia = bdNovOcasional.LimiteHorasExtrasXDependencia(sCodDependencia);
      decimal dTotalHoras = bdNovOcasional.TotalHorasExtrasXDependencia(dNumVinculacion, sCodDependencia, dtFechaOcurrencia.Year.ToString(), dtFechaOcurrencia.Month.ToString());

      decimal dLimite = dLimiteHoraExtraXDependencia - dTotalHoras;

      if (dLimite <= 0)
        throw new System.ApplicationException("No existen horas extras para esta dependencia.");

      if (dValor > dLimite)
        throw new System.ApplicationException("El valor excede el tiempo de horas maxima de su dependencia, debe ingresar un valor menor o igual a " + (dLimite < 0 ? "0" : dLimite.ToString()));
    }

    /// <summary>
    /// Checks that the reference employee's absence justifies the overtime. The reference number
    /// must parse. Under configuration 6906 "S" the reference link must be active. Under 6152 "S"
    /// with a positive shift and a matching period, the reference must have an incapacity or
    /// labour-situation novelty in that period, and the day-level checks are skipped. Otherwise the
    /// reference must be absent on the occurrence day, within the 6905 day limit when positive.
    /// </summary>
    public void ValidarHoraExtraParaReferencia(object oNumVinculacionReferencia, decimal dNumVinculacion, DateTime dtFechaOcurrencia, decimal dValor, object oCodTurno)
    {
      decimal dNumVinculacionReferencia;
      dNumVinculacionReferencia = default(decimal);
      if (oNumVinculacionReferencia == null || oNumVinculacionReferencia == DBNull.Value || !decimal.TryParse(oNumVinculacionReferencia.ToString(), out dNumVinculacionReferencia)) throw new System.ApplicationException("Codigo empleado referencia no valido");

      if (Motor.LeerConfiguracion(6906, "N").ToString().Equals("S"))
      {
        //validar la vinculacion
        using (UtilCLBD utilBD = new UtilCLBD(Motor))
        {
          if (utilBD.VinculacionActiva(dNumVinculacionReferencia) == false)
            throw new System.ApplicationException("Vinculacion de la referencia esta inactivo o no existe");
        }
      }

      String parevaasi = Motor.LeerConfiguracion(6152, "N");

      // Starts true so the day-level checks run unless a period-level check replaces them.
      bool bProcesarDatosSiguientes = true;

      if (parevaasi.Equals("S"))
      {
        //obtenemos la jornada en el periodo de horas extras para saber el periodo del sistema
        EvbeLio.AH.BD.PeriodoHorasExtrasDs.PERIODOHORASEXTRAS_THRow setPeriodoHorasExtrasTH = null;

        decimal dValorLimite;
        dValorLimite = default(decimal);
        if (oCodTurno != null && oCodTurno != DBNull.Value && decimal.TryParse(oCodTurno.ToString(), out dValorLimite) && dValorLimite > 0)
        {
          // Same jornada choice as the per-concept check: code 4 gives "N", any other positive
          // code "D".
          string sTipoJonrada = dValorLimite.Equals(4) ? "N" : "D";

          using (EvbeLio.AH.BD.PeriodoHorasExtrasBD periodoHorasExtrasBD = new EvbeLio.AH.BD.PeriodoHorasExtrasBD(Motor))
          {
            setPeriodoHorasExtrasTH = periodoHorasExtrasBD.ObtenerPeriodoLimite(dtFechaOcurrencia, sTipoJonrada);
          }
        }

        if (setPeriodoHorasExtrasTH != null)
        {
          bProcesarDatosSiguientes = false;

          if (!bdNovOcasional.ExisteNovedadIncapacidad(dNumVinculacionReferencia, setPeriodoHorasExtrasTH.FECHAINICIAL, setPeriodoHorasExtrasTH.FECHAFINAL) && !bdNovOcasional.ExisteNovSituacionLaboralQueCruza(dNumVinculacionReferencia, setPeriodoHorasExtrasTH.FECHAINICIAL, setPeriodoHorasExtrasTH.FECHAFINAL))
            throw new System.ApplicationException("El empleado de referencia no cuenta con ausencias en el periodo de horas extra");
        }
        else
        {
          bProcesarDatosSiguientes = true;
        }
      }

      if (bProcesarDatosSiguientes)
      {
        if (!bdNovOcasional.ExisteNovedadIncapacidad2(dNumVinculacionReferencia, dtFechaOcurrencia) && !bdNovOcasional.ExisteNovSituacionLaboralQueCruza(dNumVinculacionReferencia, dtFechaOcurrencia, dtFechaOcurrencia))
          throw new System.ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario de referencia no se encuentra en una novedad de Ausencias");

        // decimal.Parse of the setting means a non-numeric configured value throws
        // FormatException. The default "0" disables the day-count limit.
        decimal dDiasInca = decimal.Parse(Motor.LeerConfiguracion(6905, "0").ToString());

        if (dDiasInca > 0)
          if (bdNovOcasional.NumeroDiasIncapacidad(dNumVinculacionReferencia, dtFechaOcurrencia) > dDiasInca)
            throw new System.ApplicationException("La ausencia supera los días permitidos para generar horas extras revise la información");
      }
    }

    /// <summary>
    /// Looks up both links' shift codes and lets the data object decide whether they are
    /// compatible; the codes are passed in string form.
    /// </summary>
    public bool PuedeRelizarTurno(decimal dNumVinculacion, decimal dNumVinculacionReferencia)
    {
      bool bresult;

      string sCodTurno = bdNovOcasional.ObtenerCodTurno(dNumVinculacion).ToString();
      string sCodTurnoRF = bdNovOcasional.ObtenerCodTurno(dNumVinculacionReferencia).ToString();

      bresult = bdNovOcasional.PuedeRelizarTurno(sCodTurno, sCodTurnoRF);

      return bresult;
    }

    /// <summary>
    /// Limit of the link's own dependency, found through its dependency code.
    /// </summary>
    public decimal LimiteHorasExtrasXDependencia(decimal dNumVinculacion)
    {
      decimal dLimiteHoraExtraXDependencia;
      string sCodDependencia = bdNovOcasional.ObtenerCodDependencia(dNumVinculacion);
      dLimiteHoraExtraXDependencia = bdNovOcasional.LimiteHorasExtrasXDependencia(sCodDependencia);
      return dLimiteHoraExtraXDependencia;
    }

    /// <summary>
    /// The current detail code arrives as a string and is parsed with decimal.Parse, so a
    /// non-numeric result throws FormatException. Any non-zero ValidaEducador result for the
    /// detail's scheme counts as teaching.
    /// </summary>
    public bool EsDocente(decimal dNumvinculacion)
    {
      using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
      {
        decimal vinculacionDetCodigo = decimal.Parse(vinculacionDetBD.BuscarVinculacionDetActual(dNumvinculacion));
        decimal codigoEsquema = vinculacionDetBD.ObtenerCodEsquema(dNumvinculacion, vinculacionDetCodigo);
        if (vinculacionDetBD.ValidaEducador(codigoEsquema) != 0)
          return true;
        return false;
      }
    }

    /// <summary>
    /// Uses the PP-namespace VinculacionDetBD explicitly. The validators treat a returned 0 as no
    /// current detail, and a non-numeric result throws from decimal.Parse.
    /// </summary>
    public decimal BuscarVinculacionDetActual(decimal dNumVinculacion)
    {
      using (EvbeLio.PP.BD.VinculacionDetBD vinculacionDetBD = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
      {
        decimal dVinculacionDetCodigo = decimal.Parse(vinculacionDetBD.BuscarVinculacionDetActual(dNumVinculacion));
        return dVinculacionDetCodigo;
      }
    }

    public bool EsConceptoParaReferencia(string sCodConcepto)
    {
      return bdNovOcasional.EsConceptoParaReferencia(sCodConcepto);
    }

    public IDbCommand CargarFiltro(object NumVinculacion, object CodConcepto, object FechaLiquidacion, object FechaOcurrencia, object Estado)
    {
      // Builds a separate NovOcasionalBD on the same engine instead of using the field, and hands
      // back the command it builds.
      EvbeLio.CL.BD.NovOcasionalBD novO = new NovOcasionalBD(Motor);
      return novO.CargarFiltro(NumVinculacion, CodConcepto, FechaLiquidacion, FechaOcurrencia, Estado);
    }

    /// <summary>
    /// No validation: draws the next sequence for the link from NOVRELIQUIDACION_TCL. It writes
    /// that sequence and status "P" into the caller's model object, then inserts it.
    /// </summary>
    public void InsertarNovedadReliq(NovReliquidacion_MCL Modelo)
    {
      decimal SecuenciaNovReliquidacion = Motor.SecuenciaCodigo("NOVRELIQUIDACION_TCL", "NUMVINCULACION", "SECUENCIANOVRELIQUIDACION", Modelo.NUMVINCULACION);
      Modelo.SECUENCIANOVRELIQUIDACION = SecuenciaNovReliquidacion;
      Modelo.ESTADO = "P";
      bdNovOcasional.InsertarNovedadReliq(Modelo);
    }

    public void BorrarNovReliquidacion(NovReliquidacion_MCL Modelo)
    {
      // Pass-through delete of a reliquidation novelty with no checks.
      bdNovOcasional.borarrNovReliquidacion(Modelo);
    }

    public bool ExisteLiquidacion(decimal Numvinculacion)
    {
      // True when the reliquidation data object counts more than zero for the link with the fixed
      // argument 1.
      using (LiquidarReliquidacionBD auxLiqReliq = new LiquidarReliquidacionBD(Motor))
      {
        if (auxLiqReliq.NovLiquidadaReliq(Numvinculacion, 1) > 0)
          return true;
        return false;
      }
    }

    /// <summary>
    /// Model-based insert: validates in insert mode with the model's centre and area, then
    /// overwrites the model's sequence, TIENEREFERENCIA and ESRELIQUIDACION before inserting. The
    /// reference fields are validated as given, but the row is stored with TIENEREFERENCIA "N".
    /// </summary>
    public void InsertarNovedad(NovOcasional_MCL Modelo)
    {
      using (EvbeLio.CL.BD.NovOcasionalBD novModelo = new EvbeLio.CL.BD.NovOcasionalBD(Motor))
      {
        decimal SecuenciaNovOcasional = ValidarNovOcasional(Modelo.NUMVINCULACION, Modelo.CODCONCEPTO, Modelo.CLASECONCEPTO, Modelo.FECHALIQUIDACION, Modelo.FECHAOCURRENCIA, Modelo.ESTADO, Modelo.VALOR, Modelo.ORIGEN, Modelo.DETORIGEN, Modelo.CODACTOADMINISTRATIVO, Modelo.ACTOADMINISTRATIVOFECHA, Modelo.ACTOADMINISTRATIVONUMERO, Modelo.TMPFECHAREAJ, Modelo.TMPCODNOMINA, Modelo.OBS, Modelo.CODTURNOLABORAL, Modelo.NUMVINCULACIONREFERENCIA, Modelo.TIENEREFERENCIA, Modelo.CODDEPENDENCIAREF, 0, out object _CodTurnoLaboral, CodCentroCosto: Modelo.CODCENTROCOSTO, CodArea: Modelo.CODAREA);
        Modelo.SECUENCIANOVOCASIONAL = SecuenciaNovOcasional;
        Modelo.TIENEREFERENCIA = "N";
        Modelo.ESRELIQUIDACION = "N";
        novModelo.InsertarNovedad(Modelo);
      }
    }

    //Metodos de actualizacion de novedades
    public bool RestaurarNovOcasionalSimuladas(decimal NumVinculacion, DateTime FechaOcurrencia, DateTime FechaLiquidacion, string CodConcepto)
    {
      // Any exception is reported through the shared EventoCatch handler and turned into false, so
      // callers see failure only through the return value.
      try
      {
        using (EvbeLio.CL.BD.NovOcasionalBD novModelo = new EvbeLio.CL.BD.NovOcasionalBD(Motor))
        {
          return novModelo.BorrarNovedadesSimuladas(NumVinculacion, FechaOcurrencia, CodConcepto, FechaLiquidacion);
        }
      }
      catch (System.Exception ex)
      {
        EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
        return false;
      }
    }

    /// <summary>
    /// Ojo esta regla de negocio debe de existir dentro de liquidacion normal
    /// Obtiene la fecha de liquidacion dependiendo de la fecha de inicio periodo de la frecuencia, si la fecha 
    /// de ocurrencia es mayor o igual a esta, se asigna la fecha de liquidacion 
    /// si no la fecha de liquidacion sera la fecha de la frecuencia anterior
    /// Aplica para cualquier novedad
    /// </summary>
    /// <param name="Numvinculacion"></param>
    /// <param name="FechaOcurrencia"></param>
    /// <returns></returns>
    public DateTime FeclaLiquidacion(decimal Numvinculacion, DateTime FechaOcurrencia)
    {
      decimal dVinculacionDetCodigo;
      dVinculacionDetCodigo = default(decimal);
      decimal dCodFrecuencia;
      dCodFrecuencia = default(decimal);
      // MinValue is returned unchanged when the helper finds no schedule date. Unlike
      // InsertarNovedadCesantias there is no fallback to the occurrence date, so callers must
      // handle this sentinel.
      DateTime dtFechaLiqNovedad = DateTime.MinValue;

      using (UtilHGBD utilBD = new UtilHGBD(this.Motor))
      {
        using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(this.Motor))
        {
          dVinculacionDetCodigo = vinculacionDetBD.ObtenerVinculacionDetUltima(Numvinculacion);
          // Missing detail records abort with an ApplicationException before any date lookup.
          if (dVinculacionDetCodigo == 0) throw new System.ApplicationException("No existen registros de Vinculacion Detalle");

          dCodFrecuencia = utilBD.CodFrecuencia(Numvinculacion, dVinculacionDetCodigo);
          using (EVROLIN.HG.Proceso.UtilHGPrc utilHGPrc = new EVROLIN.HG.Proceso.UtilHGPrc(this.Motor))
          {
            // The Ausencias novelty type is passed whatever kind of novelty the date is being
            // derived for.
            dtFechaLiqNovedad = utilHGPrc.FechaLiqNovedad(Numvinculacion, FechaOcurrencia, dCodFrecuencia, Convert.ToDecimal(enumNovedadTipo.Ausencias));
          }
        }
      }

      return dtFechaLiqNovedad;
    }
  }
}
