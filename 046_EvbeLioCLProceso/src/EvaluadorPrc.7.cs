/*
 * Prepares what a payroll liquidation run evaluates for one vinculación. It loads functions,
 * variables and formula tables through bdLiq, fills the shared Simbolos hashtable with day counts,
 * dates and position data, and splits the liquidation window into date fractions in dtLiqFraccion.
 * Several methods also write back into shared fields: CargarSimbolosVinculacion may shorten
 * dtFechaFinLiq, and FraccionarLiquidacion may move dtFechaIniLiq and set dtFechaMinLiq and
 * dtFechaMaxLiq. ExcluirVacacionesHistoricas trims whatever fractions are already in
 * dtLiqFraccion. The file also deletes one vinculación's liquidation and works out a paid-rest
 * period on retirement.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;

using EvbeLio.CL.BD;
using static EvbeLio.CL.BD.LiquidacionDs;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
  public partial class EvaluadorPrc : BasePrc
  {
    /// <summary>
    /// Reads the function's parameter, body and domain from bdLiq through ref arguments and
    /// registers a Funcion under its code in Funciones.
    /// </summary>
    void CargarFuncion(string CodFuncion)
    {
      // The strings start empty because ref arguments must be definitely assigned before the call.
      // FuncionCargar then fills them.
      string sParametro = "",
        sFuncion = "",
        sDominio = "";
      bdLiq.FuncionCargar(CodFuncion, ref sParametro, ref sFuncion, ref sDominio);
      Funciones.Add(CodFuncion, new Funcion(CodFuncion, sFuncion, sParametro, sDominio));
    }
    /// <summary>
    /// Loads the variables valid at Fecha for the current schema dCodEsquema straight into
    /// Simbolos.
    /// </summary>
    void CargarVariables(DateTime Fecha)
    {
      bdLiq.CargarVariables(Simbolos, Fecha, dCodEsquema);
    }
    /// <summary>
    /// Insert-or-replace helper. Hashtable.Add throws on a duplicate key, so any existing entry is
    /// removed first. The last write to a key therefore wins. For example, CARGO, GRADO and BASICO
    /// written by CargarSimbolosCargo are overwritten if CargarSimbolosVinculacion runs afterwards.
    /// </summary>
    void TablaAgregar(Hashtable Tabla, string Clave, object Valor)
    {
      if (Tabla.Contains(Clave))
        Tabla.Remove(Clave);
      Tabla.Add(Clave, Valor);
    }
    /// <summary>
    /// Public way for callers to set or overwrite a single symbol with the same replace semantics.
    /// </summary>
    public void AgregarSimbolo(string Simbolo, object Valor)
    {
      TablaAgregar(Simbolos, Simbolo, Valor);
    }
    /// <summary>
    /// Publishes position, grade and basic salary for the given date. BASICO is scaled by
    /// dMultiplicador, so a basic of 1,000,000 with a multiplier of 0.5 is stored as 500,000.
    /// </summary>
    void CargarSimbolosCargo(string CodCargo, string Grado, DateTime Fecha)
    {
      decimal dPorJornada;
      dPorJornada = 0;
      decimal dBasico = bdLiq.InfoCargoValor(CodCargo, Grado, Fecha, ref dPorJornada);
      TablaAgregar(Simbolos, "CARGO", CodCargo);
      TablaAgregar(Simbolos, "GRADO", Grado);
      TablaAgregar(Simbolos, "BASICO", dBasico * dMultiplicador);
    }
    /// <summary>
    /// Computes the day counts for the liquidation window and publishes them with contract,
    /// frequency and position data as symbols for the formulas. The counts are TDIAS (working
    /// days), CDIAS (inclusive calendar days), VHDIAS (vacation days) and FDIAS (frequency days).
    /// TDIAS and CDIAS have vacation days subtracted.
    /// </summary>
    private void CargarSimbolosVinculacion()
    {
      int iVacDias, iDias, iCalDias, iFrecDias;
      string CodNomina = "";
      // Keeps the first six characters of sCodNomina. Substring throws if the code is shorter than
      // six characters.
      CodNomina = sCodNomina.Substring(0, 6);
      // The retirement date keeps this fixed early date unless the run is a definitive
      // liquidation, which takes it from the vinculación row.
      dtFechaRetiro = new DateTime(1900, 1, 1);
      if (bLiqDef)
        dtFechaRetiro = drVinculacion.RetiroFecha;
      // Vacation days inside the window. The normal branch below subtracts them from TDIAS and
      // CDIAS.
      iVacDias = (int)bdLiq.ValorFechas(CS_VACNS, dtFechaIniLiq, dtFechaFinLiq, "H");
      // A late definitive liquidation does not count the window normally. Its day counts are
      // either zero or, when bLiqDefDiasNeg is set, the negated differences without the +1 used in
      // the normal branch.
      if (bLiqDefAtrasada)
      {
        if (bLiqDefDiasNeg)
        {
          iDias = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq) * -1;
          iCalDias = Fecha.DateDiff("d", dtFechaIniLiq, dtFechaFinLiq) * -1;
          iFrecDias = 0;
        }
        else
        {
          iDias = 0;
          iCalDias = 0;
          iFrecDias = 0;
        }
      }
      else
      {
        // Outside ENCARGO, a non-definitive run with a confirmed retirement on or before the
        // window end shrinks the shared dtFechaFinLiq to the retirement date. The FECHAFINLIQ
        // symbol and later steps then see the shorter window.
        if (iCodProceso != enumProcesoL.ENCARGO)
        {
          if (!bLiqDef && !drVinculacion.IsRetiroConfirmadoNull()
              && drVinculacion.RetiroConfirmado == "S"
              && !drVinculacion.IsRetiroFechaNull()
              && drVinculacion.RetiroFecha <= dtFechaFinLiq)
            dtFechaFinLiq = drVinculacion.RetiroFecha;
        }
        iDias = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq) - iVacDias;
        // The +1 makes the count inclusive of both ends. A DateDiff of 30 with 5 vacation days
        // gives CDIAS 26.
        iCalDias = Fecha.DateDiff("d", dtFechaIniLiq, dtFechaFinLiq) + 1 - iVacDias;
        // FDIAS counts the window only when the frequency period has not already ended before the
        // window starts; otherwise it is 0.
        if (drVinculacionDet.FrecuenciaFechaFin >= dtFechaIniLiq)
          iFrecDias = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq);
        else
          iFrecDias = 0;
      }
      //Caso especial de 1 solo día queda en 0 días
      if (iCodProceso == enumProcesoL.SOLOVACACIONESPORFECHA && iDias == 1 && dtFechaIniLiq == dtFechaFinLiq)
      {
        iDias = 0;
        iCalDias = 0;
      }
      // Counts and the definitive flag are stored as Decimal. LIQDEFINITIVA is 1 or 0.
      TablaAgregar(Simbolos, "TDIAS", (Decimal)iDias);
      TablaAgregar(Simbolos, "CDIAS", (Decimal)iCalDias);
      TablaAgregar(Simbolos, "VHDIAS", (Decimal)iVacDias);
      TablaAgregar(Simbolos, "FDIAS", (Decimal)iFrecDias);
      TablaAgregar(Simbolos, "CONTRATO", drVinculacionDet.CodNivelContratacion);
      TablaAgregar(Simbolos, "FECHAINILIQ", dtFechaIniLiq);
      TablaAgregar(Simbolos, "FECHAFINLIQ", dtFechaFinLiq);
      TablaAgregar(Simbolos, "FECHAINIFREC", drVinculacionDet.FrecuenciaFechaIni);
      TablaAgregar(Simbolos, "FECHAFINFREC", drVinculacionDet.FrecuenciaFechaFin);
      TablaAgregar(Simbolos, "LIQDEFINITIVA", (Decimal)(bLiqDef ? 1 : 0));
      TablaAgregar(Simbolos, "FECHAINGRESO", dtFechaIngreso);
      TablaAgregar(Simbolos, "HORASTRAB", drVinculacionDet.HorasTrab);
      TablaAgregar(Simbolos, "CARGOEMPRESA", drVinculacionDet.CodCargoEmpresa);
      // These overwrite any CARGO, GRADO and BASICO set by CargarSimbolosCargo. Here BASICO is the
      // detail row's own value, without dMultiplicador.
      TablaAgregar(Simbolos, "CARGO", drVinculacionDet.CodCargo);
      TablaAgregar(Simbolos, "GRADO", drVinculacionDet.Grado);
      TablaAgregar(Simbolos, "BASICO", drVinculacionDet.Basico);
      TablaAgregar(Simbolos, "DIASTOMADOSVAC", VacacionesDiasTomados());
      TablaAgregar(Simbolos, "VACTOMDIASHABILES", VacacionesTomadasDiasMes(true));
      TablaAgregar(Simbolos, "VACTOMDIASNOHABILES", VacacionesTomadasDiasMes(false));
      TablaAgregar(Simbolos, "NOMINA", CodNomina);
      // An encargo counts only when both its code and its basic are non-null. Otherwise the three
      // ENCARGO symbols fall back to the holder's own position, so they are defined in both
      // branches.
      bEncargo = false;
      if (!drVinculacionDet.IsCodEncargoNull() && !drVinculacionDet.IsBasicoEncargoNull())
        bEncargo = true;
      if (bEncargo)
      {
        // In the encargo branch, ENCARGO holds what DatosCargo returns for the encargo code, not
        // the raw code used in the else branch.
        TablaAgregar(Simbolos, "ENCARGO", bdLiq.DatosCargo(drVinculacionDet.CodEncargo));
        TablaAgregar(Simbolos, "BASICOENCARGO", drVinculacionDet.BasicoEncargo);
        TablaAgregar(Simbolos, "GRADOENCARGO", drVinculacionDet.GradoEncargo);
      }
      else
      {
        TablaAgregar(Simbolos, "ENCARGO", drVinculacionDet.CodCargo);
        TablaAgregar(Simbolos, "BASICOENCARGO", drVinculacionDet.Basico);
        TablaAgregar(Simbolos, "GRADOENCARGO", drVinculacionDet.Grado);
      }
    }
    /// <summary>
    /// Uncached load by concept group only.
    /// </summary>
    private void CargarFormulacion(string CodConceptoGrupo)
    {
      bdLiq.CargarFormulacion(CodConceptoGrupo);
    }
    /// <summary>
    /// Caches one copy of the formulation table per schema, concept group and process. With schema
    /// 12, group ABC and process LIQUIDACION the key is "12-ABC-LIQUIDACION", because the enum
    /// formats as its name.
    /// </summary>
    private void CargarFormulacion(Decimal CodEsquema, string CodConceptoGrupo)
    {
      string sClave = string.Format("{0}-{1}-{2}", CodEsquema, CodConceptoGrupo, iCodProceso);
      if (HGCacheFormulacion.ContainsKey(sClave))
      {
        // On a cache hit, the stored table is handed back to bdLiq instead of querying again.
        bdLiq.CargarFormulacion(HGCacheFormulacion[sClave], "");
      }
      else
      {
        // BeginLoadData/EndLoadData suspend notifications, index upkeep and constraints while rows
        // are loaded. A Copy is cached so later changes to TablaFormulacion leave the cached table
        // unchanged.
        bdLiq.TablaFormulacion.BeginLoadData();
        bdLiq.CargarFormulacion(CodEsquema, CodConceptoGrupo);
        bdLiq.TablaFormulacion.EndLoadData();
        HGCacheFormulacion.Add(sClave, (EvbeLio.CL.BD.FormulaLiqDs.FormulacionDataTable)bdLiq.TablaFormulacion.Copy());
      }
    }
    /// <summary>
    /// Schema-only variant. Its key, for example "SoloEsquema 12 LIQUIDACION", starts with text, so
    /// it cannot match the numeric-first keys of the group variant. A null cached entry counts as a
    /// miss and is replaced through the indexer rather than Add.
    /// </summary>
    private void CargarFormulacion(Decimal CodEsquema)
    {
      string sClave = string.Format("SoloEsquema {0} {1}", CodEsquema, iCodProceso);
      if (HGCacheFormulacion.ContainsKey(sClave) && HGCacheFormulacion[sClave] != null)
      {
        bdLiq.CargarFormulacion(HGCacheFormulacion[sClave], "");
      }
      else
      {
        bdLiq.TablaFormulacion.BeginLoadData();
        // Restricts the load to formulas whose TipoRetAct is not 'N'.
        bdLiq.CargarFormulacion(" and TipoRetAct<>'N'", CodEsquema);
        bdLiq.TablaFormulacion.EndLoadData();
        HGCacheFormulacion[sClave] = (EvbeLio.CL.BD.FormulaLiqDs.FormulacionDataTable)bdLiq.TablaFormulacion.Copy();
      }
    }

    /// <summary>
    /// Rebuilds dtLiqFraccion, the list of [FechaIni, FechaFin] sub-periods the liquidation is
    /// computed over. The base window is split by month change, by absences when configured, and by
    /// break dates. LIQUIDACION and SOLOVACACIONESPORFECHA runs get extra fractions before payroll
    /// entry and for vacations.
    /// </summary>
    private void FraccionarLiquidacion()
    {
      DateTime dtFechaDummy, dtIni, dtFin;
      Boolean bFechaLiqMax = iCodProceso == enumProcesoL.SOLOVACACIONESPORFECHA;
      // Rows are cleared and the changes accepted, so no earlier rows remain pending as deleted.
      bdLiq.TablaLiqFraccion.Rows.Clear();
      bdLiq.TablaLiqFraccion.AcceptChanges();
      // A payroll entry after the window end leaves the run with no fractions at all.
      if (drVinculacion.FechaIngresoNomina > dtFechaFinLiq)
        return;
      // The shared window start is moved forward to the payroll entry date when the entry falls
      // inside the window.
      if (drVinculacion.FechaIngresoNomina > dtFechaIniLiq)
        dtFechaIniLiq = drVinculacion.FechaIngresoNomina;
      if ((iCodProceso != enumProcesoL.ENCARGO) && (iCodProceso != enumProcesoL.VACACIONES))
      {
        // A window whose start and end months differ is cut at the start month's last day into
        // exactly two fractions. For example, 20 Jan to 10 Feb becomes 20–31 Jan and 1–10 Feb.
        if (dtFechaIniLiq.Month != dtFechaFinLiq.Month)
        {
          dtFechaDummy = EVROLIN.HG.Comun.Fecha.UltimoDiaMes(dtFechaIniLiq);
          // Despite its name, this is the first day after the month end and starts the second
          // fraction.
          DateTime dtIniLiqMenosUnMS = dtFechaDummy.AddDays(1);
          dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaDummy);
          dtLiqFraccion.AddLiqFraccionRow(dtIniLiqMenosUnMS, dtFechaFinLiq);
        }
        else
        {
          // When this configuration entry is "S", a single-month window is split around the
          // absences loaded for it.
          if (Motor.LeerConfiguracion(6465, "N") == "S")
          {
            bdLiq.CargarAusencias(dtFechaIniLiq, dtFechaFinLiq);
            if (bdLiq.Ausencias.Count > 0)
            {
              DataTable Tabla = bdLiq.Ausencias;
              // Absences are sorted by end date into a new table through DefaultView.ToTable. The
              // tail step after the loop relies on the last row having the latest end.
              Tabla.DefaultView.Sort = "FechaFin";
              Tabla = Tabla.DefaultView.ToTable();
              DateTime dtFechaNMenosUno = dtFechaIniLiq;
              DateTime dtFechaNMasFin = dtFechaIniLiq;
              Boolean bAdd = true;
              Boolean bInsertar = false;
              // Each absence adds the gap before it and then the absence itself, clamped to the
              // window. In window 1–30 with absences 10–12 and 20–22, the fractions become 1–9,
              // 10–12, 13–19 and 20–22, and the tail adds 23–30.
              for (int i = 0; i < Tabla.Rows.Count; i++)
              {
                DataRow dr = Tabla.Rows[i];
                if (bAdd)
                {
                  if (Convert.ToDateTime(dr["FechaInicio"]) > dtFechaNMenosUno)
                    dtLiqFraccion.AddLiqFraccionRow(dtFechaNMenosUno, Convert.ToDateTime(dr["FechaInicio"]).AddDays(-1));
                  bAdd = false;
                }
                else
                {
                  // A gap is added only when at least one day lies between the previous absence
                  // end and this start. After an end on the 10th, a start on the 12th adds 11–11,
                  // while a start on the 11th adds nothing.
                  if ((Convert.ToDateTime(dr["FechaInicio"]) - dtFechaNMasFin.AddDays(1)).Days > 0)
                    dtLiqFraccion.AddLiqFraccionRow(dtFechaNMasFin.AddDays(1), Convert.ToDateTime(dr["FechaInicio"]).AddDays(-1));
                }
                dtFechaNMenosUno = Convert.ToDateTime(dr["FechaInicio"]);
                dtFechaNMasFin = Convert.ToDateTime(dr["FechaFin"]);
                bInsertar = false;
                // Skips the absence when a fraction already starts on its start date and ends no
                // later than the absence end.
                for (int dds = 0; dds < dtLiqFraccion.Rows.Count; dds++)
                {
                  LiqFraccionRow row = dtLiqFraccion.Rows[dds] as LiqFraccionRow;
                  if (row.FechaIni == dtFechaNMenosUno && row.FechaFin == ((dtFechaNMasFin > row.FechaFin) ? row.FechaFin : dtFechaNMasFin))
                  {
                    bInsertar = true;
                    break;
                  }
                }
                if (!bInsertar)
                  dtLiqFraccion.AddLiqFraccionRow(
                    (dtFechaNMenosUno < dtFechaIniLiq) ? dtFechaIniLiq : dtFechaNMenosUno,
                    (dtFechaNMasFin > dtFechaFinLiq) ? dtFechaFinLiq : dtFechaNMasFin
                    );
              }
              // Adds the tail from the day after the last absence to the window end. An absence
              // ending on or after the window end adds no tail.
              if (dtFechaNMasFin < dtFechaFinLiq)
                dtLiqFraccion.AddLiqFraccionRow(dtFechaNMasFin.AddDays(1), dtFechaFinLiq);
            }
            else
              dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
          }
          else
            dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
        }
      }
      else
      {
        // ENCARGO and VACACIONES runs use the whole window as one fraction.
        dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
      }
      // The non-short-circuit | on two bools gives the same result as ||.
      if ((iCodProceso == enumProcesoL.LIQUIDACION) | bFechaLiqMax)
      {
        // When company entry precedes payroll entry inside the window, one fraction is added per
        // month back to the company entry. With company entry on 15 Mar and payroll entry on 10
        // May this gives 15–31 Mar, 1–30 Apr and 1–9 May. dtFechaMinLiq is then moved to the
        // company entry.
        if (drVinculacion.FechaIngresoEmpresa < drVinculacion.FechaIngresoNomina)
        {
          if ((drVinculacion.FechaIngresoNomina <= dtFechaFinLiq) &&
              (drVinculacion.FechaIngresoNomina >= dtFechaIniLiq))
          {
            DateTime dtIniMes = new DateTime(drVinculacion.FechaIngresoEmpresa.Year, drVinculacion.FechaIngresoEmpresa.Month, 1);
            DateTime dtFinMes = new DateTime(drVinculacion.FechaIngresoNomina.Year, drVinculacion.FechaIngresoNomina.Month, 1);
            while (dtIniMes < drVinculacion.FechaIngresoNomina)
            {
              dtIni = dtIniMes < drVinculacion.FechaIngresoEmpresa ? drVinculacion.FechaIngresoEmpresa : dtIniMes;
              dtFin = dtIniMes < dtFinMes ? new DateTime(dtIniMes.Year, dtIniMes.Month, DateTime.DaysInMonth(dtIniMes.Year, dtIniMes.Month)) : drVinculacion.FechaIngresoNomina.AddDays(-1);
              dtLiqFraccion.AddLiqFraccionRow(dtIni, dtFin);
              dtIniMes = dtIniMes.AddMonths(1);
            }
            dtFechaMinLiq = drVinculacion.FechaIngresoEmpresa;
          }
        }
        // For anticipated vacation payment, each vacation to take is split by FraccionarPorFecha
        // into its own fractions. The utility object is disposed in finally even if a row fails.
        if (bVacacionesAnticiparPago)
        {
          bdLiq.CargarVacacionesTomarxFechaLiquidacion(
              dtFechaIniLiq,
              dtFechaFinLiq,
              bFechaLiqMax,
              (drVinculacion.IsRetiroFechaNull() ? default(DateTime) : drVinculacion.RetiroFecha),
              false);
          UtilCLBD octUtilCLBD = new UtilCLBD(Motor);
          try
          {
            for (int i = 0; i < bdLiq.TablaVacacionesTomar.Rows.Count; i++)
            {
              VacacionesTomarRow row = bdLiq.TablaVacacionesTomar.Rows[i] as VacacionesTomarRow;
              DateTime dtFechaR = row.FechaFin;
              // Vacations ending before the frequency end are skipped.
              if (dtFechaR < dtFechaFinFrec)
                continue;
              DateTime dtFechaI = row.FechaIni;
              // A vacation that starts within the frequency period is moved to start after it.
              // Frequency end 31 May with a vacation of 25 May–14 Jun yields 1–14 Jun.
              if (dtFechaI <= dtFechaFinFrec)
                dtFechaI = dtFechaFinFrec.AddDays(1);
              UtilCLDs.FraccionFechaDataTable tblFecha = (UtilCLDs.FraccionFechaDataTable)octUtilCLBD.FraccionarPorFecha(dNumVinculacion, dtFechaI, dtFechaR, null, null);
              for (int j = 0; j < tblFecha.Rows.Count; j++)
              {
                 dtLiqFraccion.AddLiqFraccionRow(tblFecha[j].FechaIni, tblFecha[j].FechaFin);
              }
              // Overwritten on every processed row, so the last row's end is kept.
              dtFechaMaxLiq = row.FechaFin;
            }
          }
          finally
          {
            if (octUtilCLBD != null)
              ((IDisposable)(octUtilCLBD)).Dispose();
          }
        }
        // Finds the detail row whose validity covers dtFechaMinLiq to dtFechaMaxLiq, treating a
        // null FechaFin as open by using a late fixed date. If no row covers it, drVinDet keeps
        // the last row read.
        if (bFechaLiqMax)
        {
          VinculacionDetRow drVinDet = null;
          bdLiq.CargarVinculacionDet(dtFechaMinLiq, dtFechaMaxLiq, iCodProceso, false);
          for (int i = 0; i < bdLiq.TablaVinculacionDet.Rows.Count; i++)
          {
            drVinDet = bdLiq.TablaVinculacionDet.Rows[i]
                as VinculacionDetRow;
            DateTime dtFechaFinDummy = new DateTime(2099, 1, 1);
            if (!drVinDet.IsFechaFinNull())
              dtFechaFinDummy = drVinDet.FechaFin;
            if ((drVinDet.FechaIni <= dtFechaMinLiq) && (dtFechaFinDummy >= dtFechaMaxLiq))
            {
              break;
            }
          }
          // Each vacation from this load that is not already an exact fraction is added, clamped
          // to that detail row's frequency period.
          bdLiq.CargarVacacionesTomarDiasEfectivamenteLaborados(
              drVinDet.FrecuenciaFechaIni, drVinDet.FrecuenciaFechaFin, bFechaLiqMax, "'R'");
          for (int i = 0; i < bdLiq.TablaVacacionesTomar.Rows.Count; i++)
          {
            VacacionesTomarRow row = bdLiq.TablaVacacionesTomar.Rows[i] as VacacionesTomarRow;
            Boolean bEncontrado = false;
            for (int dds = 0; dds < dtLiqFraccion.Rows.Count; dds++)
            {
              LiqFraccionRow frow = dtLiqFraccion.Rows[dds] as LiqFraccionRow;
              if (frow.FechaIni == row.FechaIni && frow.FechaFin == row.FechaFin)
              {
                bEncontrado = true;
                break;
              }
            }
            if (!bEncontrado)
            {
              dtLiqFraccion.AddLiqFraccionRow(
                  (row.FechaIni < drVinDet.FrecuenciaFechaIni) ? drVinDet.FrecuenciaFechaIni : row.FechaIni,
                  (row.FechaFin > drVinDet.FrecuenciaFechaFin) ? drVinDet.FrecuenciaFechaFin : row.FechaFin
                  );
            }
          }
        }
        // Each break date cuts the first fraction with FechaIni < date <= FechaFin. The row keeps
        // [date, end] and a new row takes [start, date-1], so fraction 1–30 with date 15 becomes
        // 15–30 and 1–14. A date equal to a fraction's start causes no cut.
        bdLiq.CargarVincFechasRompen(dtFechaIniLiq, dtFechaFinLiq);
        for (int i = 0; i < bdLiq.dsLiquidacion.Fechas.Rows.Count; i++)
        {
          Boolean bCortar = false;
          DateTime FechaRomper = (DateTime)bdLiq.dsLiquidacion.Fechas.Rows[i]["Fecha"];
          int dds;
          for (dds = 0; dds < dtLiqFraccion.Rows.Count; dds++)
          {
            if (dtLiqFraccion[dds].FechaIni < FechaRomper && dtLiqFraccion[dds].FechaFin >= FechaRomper)
            {
              bCortar = true;
              break;
            }
          }
          if (bCortar)
          {
            DateTime dtIniFraccion = dtLiqFraccion[dds].FechaIni;
            dtLiqFraccion[dds].FechaIni = FechaRomper;
            dtLiqFraccion.AddLiqFraccionRow(dtIniFraccion, FechaRomper.AddDays(-1));
          }
        }
      }
    }
    /// <summary>
    /// Removes from the fractions every day covered by a historic vacation in the frequency period.
    /// With no historic vacations, the fractions are left unchanged.
    /// </summary>
    private void ExcluirVacacionesHistoricas()
    {
      bdLiq.CargarVacacionesHistoricas(dtFechaIniFrec, dtFechaFinFrec);
      DateTime dtFechaFin = default(DateTime);
      List<LiqFraccionRow> lsFraccionRowDelete = new List<LiqFraccionRow>();
      if (bdLiq.VacacionesHistoricas.Rows.Count == 0)
        return;
      LiqFraccionRow fraccion;
      // Rows.Count is re-read on each pass, so rows appended by a split are examined too.
      for (int m = 0; m < dtLiqFraccion.Rows.Count; m++)
      {
        fraccion = (LiqFraccionRow)dtLiqFraccion.Rows[m];
        foreach (VacacionesHistoricasRow vacacion in bdLiq.VacacionesHistoricas.Rows)
        {
          // A vacation covering the whole fraction marks it for deletion. Deletion waits until
          // after the loop so that indexing over Rows stays valid.
          if (vacacion.FechaIni <= fraccion.FechaIni && vacacion.FechaFin >= fraccion.FechaFin)
          {
            lsFraccionRowDelete.Add(fraccion);
            break;
          }
          else if (vacacion.FechaIni > fraccion.FechaIni && vacacion.FechaFin < fraccion.FechaFin)
          {
            dtFechaFin = fraccion.FechaFin;
            fraccion.FechaFin = vacacion.FechaIni.AddDays(-1);
            dtLiqFraccion.AddLiqFraccionRow(vacacion.FechaFin.AddDays(1), dtFechaFin);
          }
          else
          {
            // Partial overlaps trim an edge. Fraction 1–30 with a vacation ending on the 5th
            // becomes 6–30, and with a vacation starting on the 25th it becomes 1–24.
            if (vacacion.FechaFin >= fraccion.FechaIni && vacacion.FechaFin <= fraccion.FechaFin)
            {
              fraccion.FechaIni = vacacion.FechaFin.AddDays(1);
            }
            if (vacacion.FechaIni <= fraccion.FechaFin && vacacion.FechaIni >= fraccion.FechaIni)
            {
              fraccion.FechaFin = vacacion.FechaIni.AddDays(-1);
            }
          }
        }
      }
      foreach (LiqFraccionRow row in lsFraccionRowDelete)
      {
        dtLiqFraccion.Rows.Remove(row);
      }
    }
    /// <summary>
    /// Deletes one vinculación's liquidation results for the current process, its messages, its
    /// base records, the novelties and vacations it generated under sequences 999 and 998, and its
    /// period vacation right. Any failure rolls back an active transaction and marks the process
    /// state "E" instead of propagating.
    /// </summary>
    private void BorrarLiquidacionIndividual(string CodNomina, decimal NumVinculacion)
    {
      try
      {
        using (BorrarLiquidacionBD ltBorrarLiquidacionBD = new BorrarLiquidacionBD(Motor))
        {
          // The in-process check uses the field sCodNomina, while the deletions below use the
          // CodNomina argument.
          if (!ltBorrarLiquidacionBD.EsNominaEnProceso(sCodNomina))
            throw new ApplicationException("No se pueden borrar liquidaciones que no esten en proceso");
          int liBorradas = 0;
          ltBorrarLiquidacionBD.BorrarLiquidacion(CodNomina, NumVinculacion, (decimal)(int)iCodProceso);
          ltBorrarLiquidacionBD.BorrarLiquidacionMensaje(CodNomina, NumVinculacion, (decimal)(int)iCodProceso);
          ltBorrarLiquidacionBD.BorrarLiquidacionBaseProceso(CodNomina, NumVinculacion, (decimal)(int)iCodProceso);
          Decimal ldSecuenciaLiqVac = new decimal(999),
              ldSecuenciaLiqVacNoRem = new decimal(998);
          using (VacacionesTomadas2BD ltVacacionesTomadasBD = new VacacionesTomadas2BD(Motor))
          {
            using (NovOcasionalBD ltNovedadesOcasionalesBD = new NovOcasionalBD(Motor))
            {
              ltNovedadesOcasionalesBD.BorrarNovedadesOrigen(NumVinculacion, "", new decimal(3), ldSecuenciaLiqVac);
              ltNovedadesOcasionalesBD.BorrarNovedadesOrigen(NumVinculacion, "DIDRLD", new decimal(24), decimal.Zero);
              ltNovedadesOcasionalesBD.BorrarNovedadesOrigen(NumVinculacion, "", new decimal(3), ldSecuenciaLiqVacNoRem);
              // For each sequence, detail rows are removed before the header rows.
              ltVacacionesTomadasBD.BorrarDet(NumVinculacion, ldSecuenciaLiqVac);
              ltVacacionesTomadasBD.Borrar(NumVinculacion, ldSecuenciaLiqVac);
              ltVacacionesTomadasBD.BorrarDet(NumVinculacion, ldSecuenciaLiqVacNoRem);
              ltVacacionesTomadasBD.Borrar(NumVinculacion, ldSecuenciaLiqVacNoRem);
            }
          }
          ltBorrarLiquidacionBD.EliminarVacacionesDerechoPeriodo(NumVinculacion, "P", 999);
          liBorradas++;
        }
      }
      catch (ApplicationException exc)
      {
        // Application exceptions report only their message, while other exceptions report ToString
        // with the stack trace.
        if (Motor.TransaccionActiva)
          Motor.RollbackTransaction();
        UtilHG.EventoCatch(exc);
        prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "E", " " + exc.Message, 0, false);
      }
      catch (Exception exc)
      {
        if (Motor.TransaccionActiva)
          Motor.RollbackTransaction();
        UtilHG.EventoCatch(exc);
        prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "E", " " + exc.ToString(), 0, false);
      }
    }
    /// <summary>
    /// Returns the paid-rest period (1 or 2) for a retirement, or 0 when it does not apply.
    /// Calendar 1 accepts Friday, Wednesday with 4 rest days, Thursday with 3, and Saturday;
    /// calendar 2 accepts only Saturday. Each offset lands on the Monday of the retirement week, so
    /// a Saturday retirement is counted from the Monday five days before.
    /// </summary>
    public int CalculaFechaDescansoRemunerado()
    {
      try
      {
        DateTime fechaDescansoRemunerado = DateTime.MinValue;
        // A null RetiroFecha makes the typed row throw, which the general catch turns into a
        // return of 0.
        DateTime fechaRetiro = drVinculacion.RetiroFecha;
        int periodo = 0;
        DayOfWeek day = fechaRetiro.DayOfWeek;
        using (LiquidacionBD ltBD = new LiquidacionBD(Motor))
        {
          if (drVinculacion.CodCalendario == 1)
          {
            if (day == System.DayOfWeek.Friday)
            {
              fechaDescansoRemunerado = fechaRetiro.AddDays(-4);
              periodo = 2;
            }
            else if (day == System.DayOfWeek.Wednesday)
            {
              int dd = ltBD.DiasDescansoRemunerado(drVinculacion.RetiroFecha);
              if (dd == 4)
              {
                fechaDescansoRemunerado = fechaRetiro.AddDays(-2);
                periodo = 2;
              }
              else
                return 0;
            }
            else if (day == System.DayOfWeek.Thursday)
            {
              int dd = ltBD.DiasDescansoRemunerado(drVinculacion.RetiroFecha);
              if (dd == 3)
              {
                fechaDescansoRemunerado = fechaRetiro.AddDays(-3);
                periodo = 2;
              }
              else
                return 0;
            }
            else if (day == System.DayOfWeek.Saturday)
            {
              fechaDescansoRemunerado = fechaRetiro.AddDays(-5);
              periodo = 1;
            }
            else
              return 0;
          }
          else if (drVinculacion.CodCalendario == 2)
          {
            if (day == System.DayOfWeek.Saturday)
            {
              fechaDescansoRemunerado = fechaRetiro.AddDays(-5);
              periodo = 1;
            }
            else
              return 0;
          }
          else
            return 0;
          // Absence days from that Monday to the retirement date must stay below
          // NumDiasNoJustificados to keep the period.
          int diasNovAusentismo = ltBD.DiasAusenciaNovVinculacion(fechaDescansoRemunerado, fechaRetiro, dNumVinculacion);
          if (diasNovAusentismo < NumDiasNoJustificados)
            return periodo;
          else
            return 0;
        }
      }
      catch (ApplicationException excGn)
      {
        UtilHG.EventoCatch(excGn);
        iErrorLiq++;
        // Errors are logged as liquidation messages tagged "DIDRLD" at the next sequence,
        // iErrorLiq is incremented, and the method returns 0.
        bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E",
            string.Format("[{0}][{1}]{2}", "DIDRLD", sToken, excGn.Message), sCodNomina, "");
        return 0;
      }
      catch (Exception excGn)
      {
        UtilHG.EventoCatch(excGn);
        iErrorLiq++;
        Decimal lli = bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina);
        bdLiq.InsertarMensaje(iCodProceso, lli, "E",
            string.Format("[{0}][{1}]{2}", "DIDRLD", sToken, excGn.ToString()), sCodNomina, "");
        return 0;
      }
    }

  }
}
