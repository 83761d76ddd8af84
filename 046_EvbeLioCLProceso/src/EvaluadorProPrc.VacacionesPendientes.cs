/*
 * Recalculates an employee's outstanding vacation at retirement and records it as vacation-taken
 * rows and occasional payroll novelties. It first deletes everything earlier runs wrote under
 * three fixed period keys, so repeated runs replace rather than add. Next it works out a
 * proportional entitlement for the open period, running from the end of the last recorded
 * entitlement (or from the company hire date) up to FechaRetiro. It then reads the pending,
 * postponed and interrupted tables and writes a header plus one detail per period for each. Along
 * the way it turns those days into compensation days according to the vacation method's
 * compensation code and finally inserts the totals as novelties.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;

#nullable disable
namespace EvbeLio.CL.Proceso
{
  public partial class EvaluadorProPrc : BasePrc
  {
    public void InsertaVacacionesPendientes2(DateTime FechaRetiro, DateTime FechaLiqNovOcasional)
    {
      int codCalendario;
      int cantidadPeriodos = 0;
      Decimal secuencia;
      Decimal diasFestivos = Decimal.Zero;
      Decimal diasPendientes = Decimal.Zero;
      Decimal diasAplazados = Decimal.Zero;
      Decimal diasInterrumpidos = Decimal.Zero;
      Decimal dias31 = Decimal.Zero;
      Decimal diasFebrero = Decimal.Zero;
      Decimal diasFijos = Decimal.Zero;
      Decimal diasLaborados = Decimal.Zero;
      Decimal diasProporcion = Decimal.Zero;
      DateTime fechaHabil;
      DateTime fechaHabilInicial;
      DateTime fechaFinHabiles = DateTime.Now;
      DateTime fechaFinDerecho = DateTime.Now;
      DateTime fechaIniDerecho = DateTime.Now;
      DateTime fechaInicioMeses = DateTime.Now;
      object objDiasDerecho = null;
      object objMetodoCalculo = null;
      string sMetodoCompensacion = "";
      bool errorFechaFin = false;
      bool finIgualRetiro = false;
      bool proporcionNegativa = false;
      // These three fixed period keys tag every record this method writes, so that the deletions
      // below can find and remove a previous run's output before anything is recalculated.
      Decimal periodoPendientes = new Decimal(999);
      Decimal periodoAplazadas = new Decimal(998);
      Decimal periodoInterrumpidas = new Decimal(997);
      using (VacacionesTomadas2BD vacacionesTomadas2Bd = new VacacionesTomadas2BD(this.Motor))
      {
        using (NovOcasionalBD novOcasionalBd = new NovOcasionalBD(this.Motor))
        {
          // Novelties and vacation-taken rows are cleared for all three keys before any rows are
          // inserted. Detail rows are deleted before their header for each key.
          novOcasionalBd.BorrarNovedadesOrigen(this.dNumVinculacion, this.sCodNomina, new Decimal(3), periodoPendientes);
          novOcasionalBd.BorrarNovedadesOrigen(this.dNumVinculacion, this.sCodNomina, new Decimal(3), periodoAplazadas);
          novOcasionalBd.BorrarNovedadesOrigen(this.dNumVinculacion, this.sCodNomina, new Decimal(3), periodoInterrumpidas);
          vacacionesTomadas2Bd.BorrarDet(this.dNumVinculacion, periodoPendientes);
          vacacionesTomadas2Bd.Borrar(this.dNumVinculacion, periodoPendientes);
          vacacionesTomadas2Bd.BorrarDet(this.dNumVinculacion, periodoAplazadas);
          vacacionesTomadas2Bd.Borrar(this.dNumVinculacion, periodoAplazadas);
          vacacionesTomadas2Bd.BorrarDet(this.dNumVinculacion, periodoInterrumpidas);
          vacacionesTomadas2Bd.Borrar(this.dNumVinculacion, periodoInterrumpidas);
        }
      }
      // The entitlement row stored under the pending key is always removed. When the configuration
      // flag is set, every "P" entitlement row of this payroll is removed as well.
      this.bdLiq.EliminarVacacionesDerechoPeriodo(this.dNumVinculacion, "P", periodoPendientes);
      if (this.Configuracion.bBorrarVacDerecho)
        this.bdLiq.EliminarVacacionesDerecho(this.dNumVinculacion, "P", this.sCodNomina);
      Decimal ultimoPeriodo = this.bdLiq.VacacionesUltimoPerido(this.dNumVinculacion);
      // The period length comes from the vacation method and is used later as the divisor of the
      // proportion. Returning here when it is zero or negative prevents a division by zero, but
      // the records deleted above are already gone and nothing replaces them.
      Decimal iPeriodo = this.VacacionesMetodoDiasPeriodo(this.drVinculacion.CodVacacionesMetodo);
      if (iPeriodo <= Decimal.Zero)
        return;
      using (NovPeriodicaBD novPeriodicaBd = new NovPeriodicaBD(this.Motor))
      {
        // Periodic novelties are cleared only once the period length is known to be positive.
        novPeriodicaBd.BorrarNovedadesOrigen(this.dNumVinculacion, new Decimal(3), periodoPendientes);
      }
      if (ultimoPeriodo != Decimal.Zero)
      {
        this.bdLiq.CargarVacacionesDerecho(this.dNumVinculacion, ultimoPeriodo);
        // Only the first loaded row is read, so this code expects the last period to have exactly
        // one entitlement row.
        LiquidacionDs.VacacionesDerechoRow vacacionesDerecho = (LiquidacionDs.VacacionesDerechoRow) this.bdLiq.TablaVacacionesDerecho.Rows[0];
        // For a "C" entitlement with no end date, the end is derived from its start date and the
        // period length and written back, so the read that follows finds a date.
        if (vacacionesDerecho.DiasTipo == "C" && vacacionesDerecho.IsFechaFinNull())
        {
          DateTime dtFechaFin = this.CalcularFechaFin(vacacionesDerecho.FechaIni, iPeriodo, new DateTime());
          vacacionesDerecho.FechaFin = dtFechaFin;
          this.bdLiq.ActualizarVacacionesDerecho(this.dNumVinculacion, ultimoPeriodo, (object) dtFechaFin, (object) this.sCodNomina);
        }
        fechaFinDerecho = this.bdLiq.ObtenerFechaFinVacDerecho(ultimoPeriodo);
        // A returned date of 1900-01-01 is treated as a missing end date. The error is logged and
        // the proportion is skipped, so diasProporcion stays zero, but the pending tables below
        // are still processed.
        if (fechaFinDerecho == new DateTime(1900, 1, 1))
        {
          this.Errores.Add((object) new ErrorEval("P", this.dCodEmpleado, this.sCodConcepto, this.dCodEsquema, this.iCodFormulaGrupo, "No se pudo calcular proporcion final de Vacaciones porque FechaFin es nula"));
          errorFechaFin = true;
        }
        else if (fechaFinDerecho > FechaRetiro)
        {
          // If the entitlement already runs past the retirement date, the new span starts on that
          // end date and the branch below counts days up to the day after retirement.
          fechaIniDerecho = fechaFinDerecho;
        }
        else
        {
          // Otherwise the new span starts the day after the entitlement ends. An end date equal to
          // FechaRetiro leaves no days to count, so finIgualRetiro forces zero worked days and
          // blocks the entitlement insert further on.
          fechaIniDerecho = fechaFinDerecho.AddDays(1.0);
          if (fechaFinDerecho.Equals(FechaRetiro))
            finIgualRetiro = true;
        }
      }
      else
      {
        // With no prior period on record, the span runs from the company hire date to the
        // retirement date.
        fechaIniDerecho = this.drVinculacion.FechaIngresoEmpresa;
        fechaFinDerecho = FechaRetiro;
      }
      if (!errorFechaFin)
      {
        // The next period number is the one whose days-of-right are looked up below.
        ++ultimoPeriodo;
        Decimal diasNoLaborados = Decimal.Zero;
        // Configuration key 6009 holds a comma-separated list of situation codes, defaulting to
        // "0". A match with the employee's current situation code, ignoring case, lets a
        // Liquidacion process count the days from the liquidation start as not worked.
        string[] situacionesLaborales = this.Motor.LeerConfiguracion(6009, "0").Split(',');
        if (fechaFinDerecho > FechaRetiro)
        {
          if (this.iCodProceso == enumProcesoL.Liquidacion && situacionesLaborales.Any<string>(x => x.Equals(this.drVinculacionDet.CodSituacionLaboral.ToString(), StringComparison.OrdinalIgnoreCase)))
            diasNoLaborados = (Decimal) Fecha.DiferenciaDias(this.dtFechaIniLiq, FechaRetiro.AddDays(1.0));
          // Worked days equal the day count of the span minus the CS_DNLAB total found in it. That
          // total is first reduced either by the days from retirement to the last CS_DNLAB payment
          // date (when CS_DNLAB has values after retirement) or by diasNoLaborados. Example: a
          // span of 100 days, a CS_DNLAB total of 10, nothing after retirement and diasNoLaborados
          // of 4 gives 100 - (10 - 4) = 94.
          diasLaborados = (Decimal) Fecha.DiferenciaDias(fechaIniDerecho, FechaRetiro.AddDays(1.0)) - (this.bdLiq.ValorFechas(CS_DNLAB, fechaIniDerecho, this.dtFechaFinLiq.AddDays(1.0)) - (this.bdLiq.ValorFechas(CS_DNLAB, FechaRetiro.AddDays(1.0), this.dtFechaFinLiq.AddDays(1.0)) > Decimal.Zero ? (Decimal) Fecha.DiferenciaDias(FechaRetiro.AddDays(1.0), this.bdLiq.FechaUltimoPago(CS_DNLAB, fechaIniDerecho, this.dtFechaFinLiq.AddDays(1.0), "%")) : diasNoLaborados));
        }
        else
        {
          // This is the same calculation as the branch above, but it measures up to FechaRetiro
          // and dtFechaFinLiq without adding the extra day.
          if (this.iCodProceso == enumProcesoL.Liquidacion && situacionesLaborales.Any<string>(x => x.Equals(this.drVinculacionDet.CodSituacionLaboral.ToString(), StringComparison.OrdinalIgnoreCase)))
            diasNoLaborados = (Decimal) Fecha.DiferenciaDias(this.dtFechaIniLiq, FechaRetiro);
          if (finIgualRetiro)
            diasLaborados = Decimal.Zero;
          else
            diasLaborados = (Decimal) Fecha.DiferenciaDias(fechaIniDerecho, FechaRetiro) - (this.bdLiq.ValorFechas(CS_DNLAB, fechaIniDerecho, this.dtFechaFinLiq) - (this.bdLiq.ValorFechas(CS_DNLAB, FechaRetiro.AddDays(1.0), this.dtFechaFinLiq) > Decimal.Zero ? (Decimal) Fecha.DiferenciaDias(FechaRetiro.AddDays(1.0), this.bdLiq.FechaUltimoPago(CS_DNLAB, fechaIniDerecho, this.dtFechaFinLiq, "%")) : diasNoLaborados));
        }
        // The entitlement days and the calculation method text are returned through the ref
        // objects for the next period number.
        this.bdLiq.VacacionesDiasDerecho(this.drVinculacion.CodVacacionesMetodo, ultimoPeriodo, ref objDiasDerecho, ref objMetodoCalculo);
        sMetodoCompensacion = this.bdLiq.MetodoCompensacionRetiro(this.drVinculacion.CodVacacionesMetodo);
        // Under compensation method "F" the entitlement days are replaced by the method's fixed
        // compensation days.
        if (sMetodoCompensacion == "F")
          objDiasDerecho = (object) this.bdLiq.ObtenerDiasFijosCompensacion(this.drVinculacion.CodVacacionesMetodo);
        // The proportion scales the entitlement by the fraction of the period that was worked. For
        // example, 180 worked days with 15 entitlement days and a period of 360 gives 180 * 15 /
        // 360 = 7.5.
        diasProporcion = diasLaborados * (Decimal) objDiasDerecho / iPeriodo;
        // The proportional entitlement is stored under key 999 from fechaIniDerecho to
        // FechaRetiro, unless the prior period ended exactly on the retirement date.
        if (!finIgualRetiro)
          this.bdLiq.InsertarVacacionesDerecho(this.dNumVinculacion, new Decimal(999), this.drVinculacion.CodVacacionesMetodo, diasProporcion, (string) objMetodoCalculo, fechaIniDerecho, (object) FechaRetiro, "P", Decimal.Zero, (object) this.sCodNomina);
        // A negative proportion is not inserted as its own novelty. Instead it is subtracted from
        // the first pending row in the loop below.
        if (diasProporcion < Decimal.Zero)
          proporcionNegativa = true;
      }
      VacacionesTomadas2BD vacacionesTomadasBd = new VacacionesTomadas2BD(this.Motor);
      try
      {
        NovOcasionalBD novOcasionalBd = new NovOcasionalBD(this.Motor);
        try
        {
          // Every insert that follows depends on the pending table having rows. With no pending
          // rows, no header, detail or novelty is written, including the DPRVA proportion.
          this.bdLiq.CargarVacacionesPendientes();
          if (this.bdLiq.TablaVacacionesPendientes.Rows.Count > 0)
          {
            // The header is marked "E" in a simulation run and "R" otherwise. All of its dates are
            // set to FechaRetiro.
            vacacionesTomadasBd.Insertar(this.dNumVinculacion, periodoPendientes, this.EsProcesoSimulacion ? "E" : "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro, "D", (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, DateTime.Now, (object) DBNull.Value, (object) this.Motor.Certificado.Usuario, (object) "N", (object) DBNull.Value);
            DateTime fechaFinVacaciones;
            using (UtilHGBD utilHgbd = new UtilHGBD(this.Motor))
            {
              // The proportion is posted as its own DPRVA novelty only when it is nonzero. Each
              // insert first obtains a fresh sequence for its concept.
              if (diasProporcion != Decimal.Zero)
              {
                secuencia = this.SecuenciaNovOcasional("DPRVA");
                novOcasionalBd.Insertar(this.dNumVinculacion, "DPRVA", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasProporcion, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              }
              codCalendario = (int) this.bdLiq.CodCalendarioVinculacion();
              // fechaHabil acts as a cursor: it starts at the next business day after retirement
              // and moves forward as each period's working days are consumed.
              fechaHabil = utilHgbd.FechaHabilSiguiente(codCalendario, FechaRetiro);
              // Holidays are counted from the day after the paid rest days following retirement up
              // to the first business day, and a negative result is clamped to zero. Example: with
              // diasDescansoRemunerado of 1, counting starts two days after FechaRetiro.
              DateTime fechaIniFestivos = FechaRetiro.AddDays((double) (this.diasDescansoRemunerado + 1));
              diasFestivos = utilHgbd.DiasFestivos(codCalendario, fechaIniFestivos, fechaHabil);
              if (diasFestivos < Decimal.Zero)
                diasFestivos = Decimal.Zero;
              // The starting business day is copied here so the postponed and interrupted loops,
              // and the month count at the end, can all begin from the same date.
              fechaHabilInicial = new DateTime(fechaHabil.Year, fechaHabil.Month, fechaHabil.Day);
              fechaInicioMeses = new DateTime(fechaHabil.Year, fechaHabil.Month, fechaHabil.Day);
              Decimal diasPeriodo;
              foreach (LiquidacionDs.VacacionesPendientesRow row in this.bdLiq.TablaVacacionesPendientes)
              {
                // Periods are counted for the CS_VNPD and CS_VNPT novelties, but rows with period
                // 999 are left out of that count.
                if (row.Periodo != new Decimal(999))
                  ++cantidadPeriodos;
                // The negative proportion is applied to the first row only and then cleared.
                // Example: a first row of 15 days with a proportion of -2 records 13 days.
                if (proporcionNegativa)
                {
                  proporcionNegativa = false;
                  diasPeriodo = row.Dias + diasProporcion;
                }
                else
                  diasPeriodo = row.Dias;
                vacacionesTomadasBd.InsertarDet(this.dNumVinculacion, periodoPendientes, row.Periodo, "D", FechaRetiro, FechaRetiro, diasPeriodo);
                switch (sMetodoCompensacion)
                {
                  case "H":
                    // Under "H", the whole part of the period's days is added as business days
                    // from the cursor, and the calendar span between the cursor and the resulting
                    // date is added to the total. Example: 15.5 days adds the calendar span of 15
                    // business days, then 0.5 for the fraction, and the cursor moves to the day
                    // after that span.
                    fechaFinHabiles = utilHgbd.SumaDiasHabilesVacaciones2(codCalendario, fechaHabil, (int) Math.Truncate(diasPeriodo));
                    if ((int) Math.Truncate(diasPeriodo) >= 1)
                      diasPendientes += (Decimal) Fecha.DiferenciaDiasCorrientes2(fechaHabil, fechaFinHabiles);
                    fechaHabil = fechaFinHabiles.AddDays(1.0);
                    if (diasPeriodo - (int) Math.Truncate(diasPeriodo) > Decimal.Zero)
                      diasPendientes += diasPeriodo - (int) Math.Truncate(diasPeriodo);
                    // The holidays found after retirement are added only once, together with the
                    // first period that passes through this case.
                    if (diasFestivos > Decimal.Zero)
                    {
                      diasPendientes += diasFestivos;
                      diasFestivos = Decimal.Zero;
                    }
                    break;
                  case "C":
                    // Under "C" the recorded days are added unchanged.
                    diasPendientes += diasPeriodo;
                    break;
                  case "F":
                    // Under "F" the entitlement is read again for period 1, which overwrites the
                    // value used for the proportion above. A row holding the full entitlement adds
                    // the fixed compensation days, and any other row adds diasProporcion.
                    diasFijos = this.bdLiq.ObtenerDiasFijosCompensacion(this.drVinculacion.CodVacacionesMetodo);
                    this.bdLiq.VacacionesDiasDerecho(this.drVinculacion.CodVacacionesMetodo, Decimal.One, ref objDiasDerecho, ref objMetodoCalculo);
                    if ((Decimal) objDiasDerecho == diasPeriodo)
                      diasPendientes += diasFijos;
                    else
                      diasPendientes += diasProporcion;
                    break;
                }
              }
            }
            // Only the date part of the last business-day end is kept. It is read only by the "H"
            // month count below, and in that case the loop above has set it.
            fechaFinVacaciones = new DateTime(fechaFinHabiles.Year, fechaFinHabiles.Month, fechaFinHabiles.Day);
            this.bdLiq.CargarVacacionesAplazadasDerecho();
            // Resetting the cursor means postponed days are counted from the first business day
            // after retirement, not from the date where the pending days ended.
            fechaHabil = fechaHabilInicial;
            if (this.bdLiq.TablaVacacionesAplazadasDer.Count > 0)
            {
              vacacionesTomadasBd.Insertar(this.dNumVinculacion, periodoAplazadas, this.EsProcesoSimulacion ? "E" : "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro, "D", (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, DateTime.Now, (object) DBNull.Value, (object) this.Motor.Certificado.Usuario, (object) "N", (object) DBNull.Value);
              foreach (LiquidacionDs.VacacionesAplazadasDerRow row in this.bdLiq.TablaVacacionesAplazadasDer)
              {
                vacacionesTomadasBd.InsertarDet(this.dNumVinculacion, periodoAplazadas, row.Periodo, "D", FechaRetiro, FechaRetiro, row.Dias);
                switch (sMetodoCompensacion)
                {
                  case "H":
                    using (UtilHGBD utilHgbdAplazadas = new UtilHGBD(this.Motor))
                    {
                      // The "H" case for postponed days uses the plain business-day helpers. The
                      // cursor moves to the next business day after the computed end, rather than
                      // simply to the following calendar day.
                      fechaFinHabiles = utilHgbdAplazadas.SumaDiasHabiles(codCalendario, fechaHabil, (int) Math.Truncate(row.Dias));
                      diasAplazados += (Decimal) Fecha.DiferenciaDiasCorrientes(fechaHabil, fechaFinHabiles);
                      fechaHabil = utilHgbdAplazadas.FechaHabilSiguiente(codCalendario, fechaFinHabiles);
                      if (row.Dias - (int) Math.Truncate(row.Dias) > Decimal.Zero)
                        diasAplazados += row.Dias - (int) Math.Truncate(row.Dias);
                    }
                    break;
                  case "C":
                    diasAplazados += row.Dias;
                    break;
                  case "F":
                    diasFijos = this.bdLiq.ObtenerDiasFijosCompensacion(this.drVinculacion.CodVacacionesMetodo);
                    this.bdLiq.VacacionesDiasDerecho(this.drVinculacion.CodVacacionesMetodo, Decimal.One, ref objDiasDerecho, ref objMetodoCalculo);
                    // When the days differ from the full entitlement, the fixed days are scaled
                    // down and truncated. For example, 10 days with 30 fixed days and an
                    // entitlement of 15 gives 10 * 30 / 15 = 20.
                    if ((Decimal) objDiasDerecho == row.Dias)
                    {
                      diasAplazados += diasFijos;
                    }
                    else
                    {
                      Decimal diasCalculados = row.Dias * diasFijos / (Decimal) objDiasDerecho;
                      diasAplazados += Decimal.Truncate(diasCalculados);
                    }
                    break;
                }
              }
            }
            // Interrupted days also start from the first business day after retirement,
            // independent of the pending and postponed loops.
            fechaHabil = fechaHabilInicial;
            this.bdLiq.CargarVacacionesInterrumpidasDerecho(Decimal.MinusOne);
            if (this.bdLiq.TablaVacacionesInterrumpidasDer.Count > 0)
            {
              vacacionesTomadasBd.Insertar(this.dNumVinculacion, periodoInterrumpidas, this.EsProcesoSimulacion ? "E" : "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro, "D", (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, DateTime.Now, (object) DBNull.Value, (object) this.Motor.Certificado.Usuario, (object) "N", (object) DBNull.Value);
              foreach (LiquidacionDs.VacacionesInterrumpidasDerRow row in this.bdLiq.TablaVacacionesInterrumpidasDer)
              {
                // Interrupted rows follow the same per-method rules as the postponed rows above
                // and accumulate into diasInterrumpidos.
                vacacionesTomadasBd.InsertarDet(this.dNumVinculacion, periodoInterrumpidas, row.Periodo, "D", FechaRetiro, FechaRetiro, row.Dias);
                switch (sMetodoCompensacion)
                {
                  case "H":
                    using (UtilHGBD utilHgbdInterrumpidas = new UtilHGBD(this.Motor))
                    {
                      fechaFinHabiles = utilHgbdInterrumpidas.SumaDiasHabiles(codCalendario, fechaHabil, (int) Math.Truncate(row.Dias));
                      diasInterrumpidos += (Decimal) Fecha.DiferenciaDiasCorrientes(fechaHabil, fechaFinHabiles);
                      fechaHabil = utilHgbdInterrumpidas.FechaHabilSiguiente(codCalendario, fechaFinHabiles);
                      if (row.Dias - (int) Math.Truncate(row.Dias) > Decimal.Zero)
                        diasInterrumpidos += row.Dias - (int) Math.Truncate(row.Dias);
                    }
                    break;
                  case "C":
                    diasInterrumpidos += row.Dias;
                    break;
                  case "F":
                    diasFijos = this.bdLiq.ObtenerDiasFijosCompensacion(this.drVinculacion.CodVacacionesMetodo);
                    this.bdLiq.VacacionesDiasDerecho(this.drVinculacion.CodVacacionesMetodo, Decimal.One, ref objDiasDerecho, ref objMetodoCalculo);
                    if ((Decimal) objDiasDerecho == row.Dias)
                    {
                      diasInterrumpidos += diasFijos;
                    }
                    else
                    {
                      Decimal diasCalculados = row.Dias * diasFijos / (Decimal) objDiasDerecho;
                      diasInterrumpidos += Decimal.Truncate(diasCalculados);
                    }
                    break;
                }
              }
            }
            // Under "H", every month end from the month of the first business day through the end
            // of the pending vacation is checked. Each 31-day month adds one to dias31, and
            // February adds 2 when it has 28 days or 1 when it has 29. Example: from January 10 to
            // March 5, the January 31 and February 28 month ends give dias31 = 1 and diasFebrero =
            // 2, and March 31 falls after the end date.
            if (sMetodoCompensacion == "H")
            {
              DateTime fechaMes = new DateTime(fechaInicioMeses.Year, fechaInicioMeses.Month, DateTime.DaysInMonth(fechaInicioMeses.Year, fechaInicioMeses.Month));
              while (fechaMes <= fechaFinVacaciones)
              {
                if (fechaMes.Day == 31)
                  ++dias31;
                if (fechaMes.Month == 2)
                {
                  if (fechaMes.Day == 28)
                    diasFebrero += new Decimal(2);
                  if (fechaMes.Day == 29)
                    diasFebrero += Decimal.One;
                }
                DateTime mesSiguiente = fechaMes.AddMonths(1);
                fechaMes = new DateTime(mesSiguiente.Year, mesSiguiente.Month, DateTime.DaysInMonth(mesSiguiente.Year, mesSiguiente.Month));
              }
            }
            // Both branches insert the period count under CS_VNPD and CS_VNPT and the VACLD and
            // VAPLD totals, all tagged with the pending key. The VAINLD total is inserted only
            // when interrupted days are nonzero.
            if (FechaRetiro >= this.dtFechaIniFrec)
            {
              secuencia = this.SecuenciaNovOcasional(CS_VNPD);
              novOcasionalBd.Insertar(this.dNumVinculacion, CS_VNPD, "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", (Decimal) cantidadPeriodos, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              secuencia = this.SecuenciaNovOcasional(CS_VNPT);
              novOcasionalBd.Insertar(this.dNumVinculacion, CS_VNPT, "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", (Decimal) cantidadPeriodos, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              secuencia = this.SecuenciaNovOcasional("VACLD");
              novOcasionalBd.Insertar(this.dNumVinculacion, "VACLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasPendientes, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              secuencia = this.SecuenciaNovOcasional("VAPLD");
              novOcasionalBd.Insertar(this.dNumVinculacion, "VAPLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasAplazados, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              if (diasInterrumpidos != Decimal.Zero)
              {
                secuencia = this.SecuenciaNovOcasional("VAINLD");
                novOcasionalBd.Insertar(this.dNumVinculacion, "VAINLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasInterrumpidos, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              }
            }
            else
            {
              // These inserts are written to novelties exactly as in the branch above.
              secuencia = this.SecuenciaNovOcasional(CS_VNPD);
              novOcasionalBd.Insertar(this.dNumVinculacion, CS_VNPD, "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", (Decimal) cantidadPeriodos, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              secuencia = this.SecuenciaNovOcasional(CS_VNPT);
              novOcasionalBd.Insertar(this.dNumVinculacion, CS_VNPT, "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", (Decimal) cantidadPeriodos, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              secuencia = this.SecuenciaNovOcasional("VACLD");
              novOcasionalBd.Insertar(this.dNumVinculacion, "VACLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasPendientes, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              secuencia = this.SecuenciaNovOcasional("VAPLD");
              novOcasionalBd.Insertar(this.dNumVinculacion, "VAPLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasAplazados, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              if (diasInterrumpidos != Decimal.Zero)
              {
                secuencia = this.SecuenciaNovOcasional("VAINLD");
                novOcasionalBd.Insertar(this.dNumVinculacion, "VAINLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasInterrumpidos, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
              }
            }
            // dias31 and diasFebrero can only be positive after the "H" month count, so these
            // extra novelties appear only under that method.
            if (dias31 > Decimal.Zero)
            {
              secuencia = this.SecuenciaNovOcasional("VAXLD");
              novOcasionalBd.Insertar(this.dNumVinculacion, "VAXLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", dias31, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
            }
            if (diasFebrero > Decimal.Zero)
            {
              secuencia = this.SecuenciaNovOcasional("VAFLD");
              novOcasionalBd.Insertar(this.dNumVinculacion, "VAFLD", "VN", FechaLiqNovOcasional, FechaRetiro, this.EsProcesoSimulacion ? "E" : "R", diasFebrero, new Decimal(3), periodoPendientes, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, (object) DBNull.Value, "ND", secuencia, (object) DBNull.Value, "N", (object) null, (object) null);
            }
          }
        }
        finally
        {
          // The novelty accessor is disposed before the vacation-taken accessor, even when an
          // insert throws.
          novOcasionalBd?.Dispose();
        }
      }
      finally
      {
        vacacionesTomadasBd?.Dispose();
      }
    }
  }
}
