using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        /// <summary>
        /// Metodo que fracciona la liquidacion para que en el mismo mes no se incluyan novedades/vacaciones de diferente salario
        /// </summary>
        private void FraccionarLiquidacion()
        {
            DateTime dtNuevaFechaIni = default(DateTime), dtNuevaFechaFin = default(DateTime), dtFechaIniTem = default(DateTime), dtFechaFinTem, dtFechaIniAuxTem, dtFechaFinAuxTem;
            bool bExiste = false;
            bool cambioSalario = false;
            System.Data.DataTable dtautTem;
            int iAusencia = default(int);
            DataRow drAusencia;

            bool nm = iCodProceso == enumProcesoL.NominaMensual;

            // Borrado informacion del proceso anterior
            bdLiq.TablaLiqFraccion.Rows.Clear();
            bdLiq.TablaLiqFraccion.AcceptChanges();

            // Evitando liquidar si solo una vinculacion inicio despues de la fecha final de liquidacion
            if (drVinculacion.FechaIngresoNomina > dtFechaFinLiq) return;

            // Si la fecha de ingreso a la nomina es superior a la fecha de
            // inicio de la liquidacion, se utiliza como nueva fecha de inicio
            if (drVinculacion.FechaIngresoNomina > dtFechaIniLiq)
                dtFechaIniLiq = drVinculacion.FechaIngresoNomina;

            // Colocando fechas de inicio y fin en la fraccion inicial
            if (iCodProceso == enumProcesoL.Vacaciones || iCodProceso == enumProcesoL.ApropiacionVacaciones)
            {
                // Vacations and their appropriation keep a single fraction even across month ends.
                dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
                // Solo vacaciones y apropiaciones de vacaciones se fracciona en el mismo mes
            }
            else
            {
                // Veficacion si esta liquidando un mes que no termina
                if (dtFechaIniLiq.Month != dtFechaFinLiq.Month)
                {
                    // Splits at the first month end only, so 16 Jan to 15 Feb gives [16 Jan, 31
                    // Jan] and [1 Feb, 15 Feb]. When the period spans more months, everything
                    // after the first month end stays in the second fraction.
                    DateTime dtFechaIni_LiqImporte_M = Fecha.UltimoDiaMes(dtFechaIniLiq);
                    DateTime dtFechaFin_LiqImporte_M = dtFechaIni_LiqImporte_M.AddDays(1);

                    dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaIni_LiqImporte_M);
                    dtLiqFraccion.AddLiqFraccionRow(dtFechaFin_LiqImporte_M, dtFechaFinLiq);
                }
                else
                {
                    // Monthly payroll adds no fraction here. Its whole-period fraction is added at
                    // the end, unless another fraction already starts or ends on the period
                    // bounds.
                    if (!nm)
                    {
                        // Determinando si se fracciona la liquidacion por Ausencias No Laboradas
                        if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.FraccionarAusencias) && Motor.LeerConfiguracion(6465, "N") == "S")
                        {
                            // Cargando las ausencias no laboradas
                            bdLiq.CargarAusencias(dtFechaIniLiq, dtFechaFinLiq);

                            if (bdLiq.Ausencias.Count > 0)
                            {
                                // Ordenando datatable por Fecha Fin
                                dtautTem = bdLiq.Ausencias;
                                // ToTable copies the rows in FechaFin order, so the loop walks
                                // absences by end date. After the loop, dtFechaFinAuxTem holds the
                                // latest end date.
                                dtautTem.DefaultView.Sort = "FechaFin";
                                dtautTem = dtautTem.DefaultView.ToTable();

                                dtFechaIniAuxTem = dtFechaIniLiq;
                                dtFechaFinAuxTem = dtFechaIniLiq;
                                bExiste = true;
                                cambioSalario = false;

                                for (iAusencia = 0; iAusencia < dtautTem.Rows.Count; iAusencia++)
                                {
                                    drAusencia = dtautTem.Rows[iAusencia];

                                    if (bExiste)
                                    {
                                        // For the first absence only, the days worked before it
                                        // become a fraction. A period 1–30 with an absence from 10
                                        // gives [1, 9].
                                        if (Convert.ToDateTime(drAusencia["FechaInicio"]) > dtFechaIniAuxTem)
                                            dtLiqFraccion.AddLiqFraccionRow(dtFechaIniAuxTem, Convert.ToDateTime(drAusencia["FechaInicio"]).AddDays(-1));

                                        bExiste = false;
                                    }
                                    else
                                    {
                                        // The worked stretch between the previous absence and this
                                        // one is added only when at least one day lies between
                                        // them. Previous end 12 and next start 14 give (14 - 13) =
                                        // 1 and the fraction [13, 13]; a start of 13 adds nothing.
                                        if ((Convert.ToDateTime(drAusencia["FechaInicio"]) - dtFechaFinAuxTem.AddDays(1)).Days >= 1)
                                            dtLiqFraccion.AddLiqFraccionRow(dtFechaFinAuxTem.AddDays(1), Convert.ToDateTime(drAusencia["FechaInicio"]).AddDays(-1));
                                    }

                                    dtFechaIniAuxTem = Convert.ToDateTime(drAusencia["FechaInicio"]);
                                    dtFechaFinAuxTem = Convert.ToDateTime(drAusencia["FechaFin"]);

                                    // Evitando repetidos
                                    cambioSalario = false;
                                    for (int j = 0; j < dtLiqFraccion.Rows.Count; j++)
                                    {
                                        LiquidacionDs.LiqFraccionRow rd = dtLiqFraccion.Rows[j] as LiquidacionDs.LiqFraccionRow;

                                        // The absence counts as already present when a fraction
                                        // starts on its start date and ends on or before its end
                                        // date.
                                        if (rd.FechaIni == dtFechaIniAuxTem && rd.FechaFin == (dtFechaFinAuxTem > rd.FechaFin ? rd.FechaFin : dtFechaFinAuxTem))
                                        {
                                            cambioSalario = true;
                                            break;
                                        }
                                    }
                                    // The absence itself becomes a fraction clamped to the period.
                                    // An absence from 25 Mar to 5 Apr in a period 1–30 Apr gives
                                    // [1 Apr, 5 Apr].
                                    if (!cambioSalario)
                                        dtLiqFraccion.AddLiqFraccionRow((dtFechaIniAuxTem < dtFechaIniLiq ? dtFechaIniLiq : dtFechaIniAuxTem),
                                            (dtFechaFinAuxTem > dtFechaFinLiq ? dtFechaFinLiq : dtFechaFinAuxTem));
                                }
                                // Adds the trailing worked days after the last absence. A last
                                // absence ending 20 in a period ending 30 gives [21, 30].
                                if (dtFechaFinAuxTem < dtFechaFinLiq)
                                    dtLiqFraccion.AddLiqFraccionRow(dtFechaFinAuxTem.AddDays(1), dtFechaFinLiq);
                            }
                            else
                            {
                                // Se setea a la fecha inicial y final del la liquidación
                                dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
                            }
                        }
                        else if (!drVinculacion.IsRetiroFechaNull() && EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                        {
                            if (EsProcesoReliquidaciones(ProcesoPrincipal.Proceso))
                                dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, drVinculacion.RetiroFecha);
                            else if (!drVinculacion.IsRetiroFechaNull() && dtFechaIniLiq < drVinculacion.RetiroFecha && drVinculacion.RetiroFecha < dtFechaFinLiq)
                                dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, drVinculacion.RetiroFecha);
                            else
                                dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
                        }
                        else
                        {
                            dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
                        }
                    }
                }
            }

            if (iCodProceso == enumProcesoL.LiquidacionDefinitiva || nm)
            {
                if (drVinculacion.FechaIngresoEmpresa < drVinculacion.FechaIngresoNomina)
                {
                    if (drVinculacion.FechaIngresoNomina <= dtFechaFinLiq && drVinculacion.FechaIngresoNomina >= dtFechaIniLiq)
                    {
                        dtNuevaFechaIni = new DateTime(drVinculacion.FechaIngresoEmpresa.Year, drVinculacion.FechaIngresoEmpresa.Month, 1);
                        dtNuevaFechaFin = new DateTime(drVinculacion.FechaIngresoNomina.Year, drVinculacion.FechaIngresoNomina.Month, 1);
                        // Adds one fraction per month from the company entry date to the day
                        // before payroll entry. Company entry 15 Jan 2024 and payroll entry 10 Mar
                        // 2024 give [15 Jan, 31 Jan], [1 Feb, 29 Feb] and [1 Mar, 9 Mar].
                        for (DateTime dtIni = dtNuevaFechaIni; dtIni < drVinculacion.FechaIngresoNomina; dtIni = dtIni.AddMonths(1))
                        {
                            dtFechaIniTem = dtIni < drVinculacion.FechaIngresoEmpresa ? drVinculacion.FechaIngresoEmpresa : dtIni;
                            dtFechaFinTem = dtIni >= dtNuevaFechaFin ? drVinculacion.FechaIngresoNomina.AddDays(-1) : new DateTime(dtIni.Year, dtIni.Month, DateTime.DaysInMonth(dtIni.Year, dtIni.Month));
                            dtLiqFraccion.AddLiqFraccionRow(dtFechaIniTem, dtFechaFinTem);
                        }

                        // Moves the lower bound back so the VinculacionDet load for monthly
                        // payroll covers these earlier months.
                        dtFechaMinLiq = drVinculacion.FechaIngresoEmpresa;

                        // Setting MesadaAtrasada also skips the suspension block below and selects
                        // MesadaAtrasadaPorEscolaridad for schooling fractions.
                        if (_infoGeneralPensionados.EsEsquemaPensionados)
                            _pensionLiquidacion.MesadaAtrasada = true;
                    }
                }

                #region SUSPENSIONES (LIC. NO REMUNERADAS)

                //Validar si la persona es pensionada y evaluar el perido del salario para loa liquidar DE LA MESADA la mesada. (Se tiene en cuenta que la suspension no puede traspasar del 1 de julio del año inicial al año siguiente.
                if (_infoGeneralPensionados.EsEsquemaPensionados && !_pensionLiquidacion.MesadaAtrasada)
                {
                    LiquidacionDs.VinculacionDetRow drVinculacionDet_Sit = null;
                    bool bExisteVinDet = true;
                    var CodSituacionActivacion = false;
                    var CodSituacionSuspension = false;
                    var VincDetCargada = false;
                    LiquidacionDs.VinculacionDetDataTable dtVincsDetTemp = null;

                    // CargarVinculacionDet below reloads TablaVinculacionDet. In a retroactive
                    // partial process, the rows already loaded are therefore copied first and put
                    // back after the loop.
                    if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso) && bdLiq.TablaVinculacionDet.Rows.Count > 0)
                    {
                        dtVincsDetTemp = new LiquidacionDs.VinculacionDetDataTable();
                        foreach (System.Data.DataRow dr_item in bdLiq.TablaVinculacionDet.Rows)
                            dtVincsDetTemp.ImportRow(dr_item);

                        VincDetCargada = true;
                    }

                    //Carga los datos de VinculacionDetalle de la vinculación seleccionada dependiendo de los criterios de fecha
                    bdLiq.CargarVinculacionDet(drVinculacion.FechaIngresoNomina, dtFechaIniLiq.AddDays(-1), iCodProceso);

                    for (int i = 0; i < bdLiq.TablaVinculacionDet.Rows.Count; i++)
                    {
                        drVinculacionDet_Sit = (LiquidacionDs.VinculacionDetRow)bdLiq.TablaVinculacionDet.Rows[i];

                        // The configured codes are matched as exact strings after splitting on
                        // commas. The code is formatted without decimals, so 5 must appear as "5",
                        // and a space after a comma prevents a match.
                        CodSituacionActivacion = _infoGeneralPensionados.SituacionLaboralActivacion.Split(',').Contains(drVinculacionDet_Sit.CodSituacionLaboral.ToString("#0"));
                        CodSituacionSuspension = _infoGeneralPensionados.SituacionLaboralSuspension.Split(',').Contains(drVinculacionDet_Sit.CodSituacionLaboral.ToString("#0"));

                        if (drVinculacionDet_Sit.FechaIni < drVinculacionDet_Sit.FechaIniLiq //la fecha de inicio de la vinculacion detalle menor que la fecha inicial de calculo de liquidacon.
                            && drVinculacionDet_Sit.FechaIniLiq >= dtFechaIniLiq && drVinculacionDet_Sit.FechaIniLiq <= dtFechaFinLiq //La fecha incial de calculo de la liquidacion se encuentre dentro del periodo de calculo de la mesada.
                            && ((CodSituacionActivacion && !_pensionLiquidacion.MesadaRecuperarXSuspension) || (CodSituacionSuspension && !_pensionLiquidacion.MesadaSuspendida)) //Que la situcacion laboral sea de activación y que todavía no se halla realizado la fraccion para el recupero por suspension anterior, o que la situacion laboral sea d suspensión y que aún no se haya realizado la fracción de suspensión.
                            )
                        {
                            dtNuevaFechaIni = new DateTime(drVinculacionDet_Sit.FechaIni.Year, drVinculacionDet_Sit.FechaIni.Month, 1);
                            // With no FechaFin, the last month is that of the day before
                            // FechaIniLiq.
                            dtNuevaFechaFin = new DateTime((!drVinculacionDet_Sit.IsFechaFinNull() ? drVinculacionDet_Sit.FechaFin : drVinculacionDet_Sit.FechaIniLiq.AddDays(-1)).Year, (!drVinculacionDet_Sit.IsFechaFinNull() ? drVinculacionDet_Sit.FechaFin : drVinculacionDet_Sit.FechaIniLiq.AddDays(-1)).Month, 1);

                            // Each month gets a fraction running to its last day, including the
                            // final month. FechaIni 10 Feb and FechaFin 5 Apr give [10 Feb, 29
                            // Feb], [1 Mar, 31 Mar] and [1 Apr, 30 Apr].
                            for (DateTime dtIni = dtNuevaFechaIni; dtIni <= dtNuevaFechaFin; dtIni = dtIni.AddMonths(1))
                            {
                                dtFechaIniTem = dtIni < drVinculacionDet_Sit.FechaIni ? drVinculacionDet_Sit.FechaIni : dtIni;
                                dtFechaFinTem = dtIni > dtNuevaFechaFin ? drVinculacionDet_Sit.FechaIniLiq.AddDays(-1) : new DateTime(dtIni.Year, dtIni.Month, DateTime.DaysInMonth(dtIni.Year, dtIni.Month));
                                dtLiqFraccion.AddLiqFraccionRow(dtFechaIniTem, dtFechaFinTem);
                            }
                            if (CodSituacionActivacion)
                                _pensionLiquidacion.MesadaSuspendida = true;
                            else
                                _pensionLiquidacion.MesadaRecuperarXSuspension = true;

                            // Only the first matching detail row sets dtFechaMinLiq.
                            if (bExisteVinDet)
                            {
                                // Solo se coloca fecha Min si hubo suspension
                                dtFechaMinLiq = drVinculacionDet_Sit.FechaIni;
                                bExisteVinDet = false;
                            }
                        }
                    }

                    if (VincDetCargada)
                    {
                        this.bdLiq.TablaVinculacionDet.Rows.Clear();
                        #region Reset tabla Vinculacion Detalle

                        foreach (System.Data.DataRow drVinDet in dtVincsDetTemp.Rows)
                            this.bdLiq.TablaVinculacionDet.ImportRow(drVinDet);

                        #endregion
                    }
                }

                #region ESCOLARIDADES

                //----------VALIDACIÓN PARA EITAR LIQUIDAR ESCOLARIDADES-----------
                if (_infoGeneralPensionados.EsEsquemaPensionados)
                {
                    var listaFechasEscolaridadesNoPagadas = _pensionLiquidacionPrc.PeriodosEscolaridadNoPagados(this.dNumVinculacion, dtFechaIniLiq);
                    // A null result is treated as no unpaid schooling periods.
                    foreach (var fechasEscolaridad in listaFechasEscolaridadesNoPagadas ?? new List<Tuple<DateTime, DateTime>>())
                    {
                        // Schooling periods are widened to whole months, so 15 Mar to 10 May
                        // becomes 1 Mar to 31 May.
                        var fechaIniEscolaridad = new DateTime(fechasEscolaridad.Item1.Year, fechasEscolaridad.Item1.Month, 1);
                        var fechaFinEscolaridad = new DateTime(fechasEscolaridad.Item2.Year, fechasEscolaridad.Item2.Month, DateTime.DaysInMonth(fechasEscolaridad.Item2.Year, fechasEscolaridad.Item2.Month));

                        // Skipped when an existing fraction contains either the first or the last
                        // day of the widened range.
                        if (!dtLiqFraccion.Any(x => (x.FechaIni <= fechaIniEscolaridad && x.FechaFin >= fechaIniEscolaridad) || (x.FechaIni <= fechaFinEscolaridad && x.FechaFin >= fechaFinEscolaridad)))
                        {
                            this.dtLiqFraccion.AddLiqFraccionRow(fechaIniEscolaridad, fechaFinEscolaridad);
                            if (_pensionLiquidacion.MesadaAtrasada)
                                _pensionLiquidacion.MesadaAtrasadaPorEscolaridad = true;
                            else
                                _pensionLiquidacion.MesadaSuspendidaPorEscolaridad = true;

                            if (fechaIniEscolaridad < dtFechaMinLiq)
                                dtFechaMinLiq = fechaIniEscolaridad;
                        }
                    }
                }

                #endregion ESCOLARIDADES

                #endregion SUSPENSIONES (LIC. NO REMUNERADAS)

                if (Configuracion.bVacacionesAnticiparPago)
                {
                    // Se carga las fecha de las vacaciones a tomar
                    bdLiq.CargarVacacionesTomarxFechaLiquidacion(dtFechaIniLiq, dtFechaFinLiq, nm, !drVinculacion.IsRetiroFechaNull() ? drVinculacion.RetiroFecha : new DateTime(), EsProcesoSimulacion);

                    // Si el proceso es nomina quincenal o mensual, se fracciona las fechas
                    using (var prc = new UtilCLBD(this.Motor))
                    {
                        // Se recorre cada una de las fechas de vacaciones a tomar
                        // para fraccionar las fechas en las que se toman vacaciones
                        LiquidacionDs.VacacionesTomarRow dr;

                        for (int i = 0; i < bdLiq.TablaVacacionesTomar.Rows.Count; i++)
                        {
                            // Se lee la fila
                            dr = (LiquidacionDs.VacacionesTomarRow)bdLiq.TablaVacacionesTomar.Rows[i];

                            // Se toma la fecha inicial
                            dtFechaIniTem = dr.FechaIni;
                            dtFechaFinTem = dr.FechaFin;

                            // Se valida que la fecha de vacaciones termine antes de la liquidacion
                            if (dtFechaFinTem < dtFechaFinFrec) continue;

                            //Se valida si la fecha de inicio viene de fechas anteriores a la frecuencia
                            if (dtFechaIniTem <= dtFechaFinFrec)
                                dtFechaIniTem = dtFechaFinFrec.AddDays(1);

                            DateTime? dtFechaIniInc = null;
                            DateTime? dtFechaFinInc = null;

                            // Only a retroactive partial process passes the frequency bounds to
                            // FraccionarPorFecha; otherwise both are null.
                            if ((EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
                            {
                                dtFechaIniInc = dtFechaIniFrec;
                                dtFechaFinInc = dtFechaFinFrec;
                            }

                            UtilCLDs.FraccionFechaDataTable dt = prc.FraccionarPorFecha(dNumVinculacion, dtFechaIniTem, dtFechaFinTem, dtFechaIniInc, dtFechaFinInc);

                            for (int x = 0; x < dt.Rows.Count; x++)
                            {
                                dtLiqFraccion.AddLiqFraccionRow(dt[x].FechaIni, dt[x].FechaFin);
                            }

                            // dtFechaMaxLiq takes the end of the last row processed, so row order
                            // decides its value, not the latest end date.
                            dtFechaMaxLiq = dr.FechaFin;
                        }
                    }
                }

                if (nm)
                {
                    LiquidacionDs.VinculacionDetRow rowVinculacionDet = null;

                    bdLiq.CargarVinculacionDet(dtFechaMinLiq, dtFechaMaxLiq, iCodProceso);

                    //Se recorren Vinculacio para obtener lo xCodSituacionLaboral de la nomina correcta.
                    for (int i = 0; i < bdLiq.TablaVinculacionDet.Rows.Count; i++)
                    {
                        rowVinculacionDet = (LiquidacionDs.VinculacionDetRow)bdLiq.TablaVinculacionDet.Rows[i];

                        // A detail with no FechaFin is treated as open through 1 Jan 2099.
                        DateTime dtTem = new DateTime(2099, 1, 1);

                        if (!rowVinculacionDet.IsFechaFinNull())
                            dtTem = rowVinculacionDet.FechaFin;

                        // Stops at the first detail covering the whole dtFechaMinLiq–dtFechaMaxLiq
                        // range. If none does, the last row read is used.
                        if (rowVinculacionDet.FechaIni <= dtFechaMinLiq && dtTem >= dtFechaMaxLiq)
                        {
                            break;
                        }
                    }

                    this.bdLiq.CargarVacacionesTomarDiasEfectivamenteLaborados(
                            rowVinculacionDet.FrecuenciaFechaIni,
                            rowVinculacionDet.FrecuenciaFechaFin,
                            nm,
                            "'R'"
                        );

                    /* 12.	Sí alguna de las fechas de liquidación uarda novedad de vacaciones, se
                        debe partir en 2 o 3 partes que operen así: 
                        * Antes de las vacaciones 
                        * Durante las vacaciones 
                        * Después de las vacaciones. */
                    for (int i = 0; i < bdLiq.TablaVacacionesTomar.Rows.Count; i++)
                    {
                        LiquidacionDs.VacacionesTomarRow dr2 = bdLiq.TablaVacacionesTomar.Rows[i] as LiquidacionDs.VacacionesTomarRow;
                        bool bEsta = false;
                        // Vacations are matched on their unclamped dates. New ones are clamped to
                        // the frequency of the selected detail.
                        for (int j = 0; j < dtLiqFraccion.Rows.Count; j++)
                        {
                            LiquidacionDs.LiqFraccionRow dr = dtLiqFraccion.Rows[j] as LiquidacionDs.LiqFraccionRow;
                            if (dr.FechaIni == dr2.FechaIni && dr.FechaFin == dr2.FechaFin)
                            {
                                bEsta = true;
                                break;
                            }
                        }
                        if (!bEsta)
                        {
                            dtLiqFraccion.AddLiqFraccionRow(dr2.FechaIni < rowVinculacionDet.FrecuenciaFechaIni ? rowVinculacionDet.FrecuenciaFechaIni : dr2.FechaIni, dr2.FechaFin > rowVinculacionDet.FrecuenciaFechaFin ? rowVinculacionDet.FrecuenciaFechaFin : dr2.FechaFin);
                        }
                    }
                }

                /* similar a paso 12 
                    * 13.	Para todas las fechas se debe validar con la fecha de ingreso de cada 
                    * vinculacioón al empleado en la empresa y dividir el rango en 2, una menor y una
                    * mayor a la fecha de ingreso. —1- si es posterior en todo el rango, no se debe 
                    * dividir—
                    */

                for (int i = 0; i < dtLiqFraccion.Rows.Count; i++)
                {
                    bdLiq.CargarVincFechasRompen(Convert.ToDateTime(dtLiqFraccion.Rows[i]["FechaIni"]), Convert.ToDateTime(dtLiqFraccion.Rows[i]["FechaFin"]));
                    int iCont;
                    DateTime dtAux;

                    for (int j = 0; j < bdLiq.dsLiquidacion.Fechas.Rows.Count; j++)
                    {
                        bool bEncontrado = false;
                        dtAux = (DateTime)bdLiq.dsLiquidacion.Fechas.Rows[j]["Fecha"];

                        for (iCont = 0; iCont < dtLiqFraccion.Rows.Count; iCont++)
                        {
                            // Only a break date strictly after a fraction's start splits it, since
                            // a date equal to the start already lies on a boundary. The search
                            // covers every fraction, not just the one whose dates were used to
                            // load the break dates.
                            if (this.dtLiqFraccion[iCont].FechaIni < dtAux && this.dtLiqFraccion[iCont].FechaFin >= dtAux)
                            {
                                bEncontrado = true;
                                break;
                            }
                        }

                        if (bEncontrado)
                        {
                            // The existing row keeps the part from the break date on, and the
                            // earlier part is appended. For example, [1 Mar, 31 Mar] with break 16
                            // Mar becomes [16 Mar, 31 Mar] and [1 Mar, 15 Mar]. The outer loop
                            // rereads Rows.Count, so appended rows also get their break dates
                            // checked.
                            DateTime dtFechaIni = this.dtLiqFraccion[iCont].FechaIni;
                            this.dtLiqFraccion[iCont].FechaIni = dtAux;
                            this.dtLiqFraccion.AddLiqFraccionRow(dtFechaIni, dtAux.AddDays(-1));
                        }
                    }
                }

                if (nm)
                {
                    bool bExistefecha = false;
                    for (int i = 0; i < this.dtLiqFraccion.Rows.Count; i++)
                    {
                        LiquidacionDs.LiqFraccionRow dr = this.dtLiqFraccion.Rows[i] as LiquidacionDs.LiqFraccionRow;

                        // Monthly payroll gets the whole period as a fraction only when no
                        // fraction begins on its start or ends on its end.
                        if (dr.FechaIni == dtFechaIniLiq || dr.FechaFin == dtFechaFinLiq)
                        {
                            bExistefecha = true;
                            break;
                        }
                    }

                    if (!bExistefecha)
                    {
                        this.dtLiqFraccion.AddLiqFraccionRow(dtFechaIniLiq, dtFechaFinLiq);
                    }
                }
            }
        }

        /// <summary>
        /// Trims or removes fractions that overlap vacations already paid in the current frequency.
        /// Fractions fully inside a paid vacation are collected and removed after the loop, so the
        /// index loop never loses its place.
        /// </summary>
        private void ExcluirVacacionesHistoricas()
        {
            List<DataRow> drFraccionRmv = new List<DataRow>();
            LiquidacionDs.LiqFraccionRow drFraccion_i;

            bdLiq.CargarVacacionesHistoricas(dtFechaIniFrec, dtFechaFinFrec);
            if (bdLiq.VacacionesHistoricas.Rows.Count == 0) return;

            for (int i = 0; i < this.dtLiqFraccion.Rows.Count; i++)
            {
                drFraccion_i = (LiquidacionDs.LiqFraccionRow)dtLiqFraccion.Rows[i];

                foreach (LiquidacionDs.VacacionesHistoricasRow dr in this.bdLiq.VacacionesHistoricas.Rows)
                {
                    if (dr.FechaIni <= drFraccion_i.FechaIni && dr.FechaFin >= drFraccion_i.FechaFin)
                    {
                        drFraccionRmv.Add(drFraccion_i);
                        break;
                    }
                    else
                    {
                        #region Buscando Cruces en las fechas

                        // A paid vacation strictly inside the fraction splits it. [1, 30] with
                        // paid 10–15 keeps [1, 9] in this row and appends [16, 30], which the
                        // outer loop visits later.
                        if (dr.FechaIni > drFraccion_i.FechaIni && dr.FechaFin < drFraccion_i.FechaFin)
                        {
                            //Se parte en dos el rango de fechas en el rango mayor
                            /* 35.	no se afecten vacaciones que se hayan pagado. Ejemplo: Proceso de vacaciones quincenal, 
                             * cuando se parte el rango, se debe afectar con la fecha final, pero antes de afectar se guarda 
                             * una fecha para validar si las vacaciones iniciarían en el segundo rango. Si es así, no se debe 
                             * crear el segundo rango. */

                            DateTime dtFechaAux = drFraccion_i.FechaFin;
                            drFraccion_i.FechaFin = dr.FechaIni.AddDays(-1);

                            this.dtLiqFraccion.AddLiqFraccionRow(dr.FechaFin.AddDays(1), dtFechaAux);
                        }
                        else
                        {
                            // A partial overlap at either end moves that end past the paid
                            // vacation. Paid 25 Feb–5 Mar on [1 Mar, 31 Mar] gives [6 Mar, 31
                            // Mar].
                            if (dr.FechaFin >= drFraccion_i.FechaIni && dr.FechaFin <= drFraccion_i.FechaFin)
                            {
                                drFraccion_i.FechaIni = dr.FechaFin.AddDays(1);
                            }

                            if (dr.FechaIni <= drFraccion_i.FechaFin && dr.FechaIni >= drFraccion_i.FechaIni)
                            {
                                drFraccion_i.FechaFin = dr.FechaIni.AddDays(-1);
                            }
                        }
                        #endregion
                    }
                }
            }

            //Se remueven las filas de la lista con las fechas de las vacaciones
            foreach (LiquidacionDs.LiqFraccionRow dr in drFraccionRmv)
            {
                this.dtLiqFraccion.Rows.Remove(dr);
            }

        }

        /// <summary>
        /// Deletes one settlement with its messages and base data. Errors are not rethrown: the
        /// transaction is rolled back if active and the process state is set to "E", carrying only
        /// the message for ApplicationException and the full text otherwise.
        /// </summary>
        private void BorrarLiquidacionIndividual(string CodNomina, decimal NumVinculacion)
        {
            try
            {
                using (var prc = new BorrarLiquidacionBD(this.Motor))
                {
                    // Leyendo la nomina en proceso
                    if (EsProcesoSimulacion)
                    {
                        // A simulation may only delete payroll that is in simulation, and other
                        // runs only payroll in process. Either refusal lands in the
                        // ApplicationException handler below.
                        if (!prc.EsNominaEnSimulacion(sCodNomina))
                            throw new ApplicationException("No se pueden borrar liquidaciones que no esten en simulación");
                    }
                    else
                    {
                        if (!prc.EsNominaEnProceso(sCodNomina))
                            throw new ApplicationException("No se pueden borrar liquidaciones que no esten en proceso");
                    }

                    //Si es proceso es Empleado Se realiza el borrado solo del Empleado que 
                    //se esté liquidando o que se requiere tenga la primera prioridad en la liquidacion en simulación

                    if ((sProcOpcion.Equals("Empleado") || sProcOpcion.Equals("Lista") || sProcOpcion.Equals("Retiro")) && bCodEmpleado != dCodEmpleado)
                    {
                        prc.BorrarLiquidacionEmpleado(CodNomina, dCodEmpleado, (int)iCodProceso);
                        if (EsProcesoSimulacion && _infoGeneralPensionados.EsEsquemaPensionados)
                            prc.BorrarLiquidacionProyectadaEmpleado(CodNomina, dCodEmpleado, (int)iCodProceso);

                        prc.BorrarLiquidacionMensajeEmpleado(CodNomina, dCodEmpleado, (int)iCodProceso);
                        prc.BorrarLiquidacionBaseProcesoEmpleado(CodNomina, dCodEmpleado, (int)iCodProceso);
                    }
                    else
                    {
                        prc.BorrarLiquidacion(CodNomina, NumVinculacion, (int)iCodProceso);
                        if (EsProcesoSimulacion && _infoGeneralPensionados.EsEsquemaPensionados)
                            prc.BorrarLiquidacionProyectada(CodNomina, NumVinculacion, (int)iCodProceso);
                        prc.BorrarLiquidacionMensaje(CodNomina, NumVinculacion, (int)iCodProceso);
                        prc.BorrarLiquidacionBaseProceso(CodNomina, NumVinculacion, (int)iCodProceso);
                    }

                    string codNominaPagoQuincenal = bdLiq.CodNominaOtroProcesoLiqdef(dNumVinculacion, enumProcesoL.LiquidacionQuincenal, dtFechaIniFrec);
                    bCodEmpleado = dCodEmpleado; //Si esta en una simulacion, para evitar borrar el empleado recien liquidado (si se requiere mantenerlo seleccionado)
                    // The condition holds for LiquidacionDefinitiva, LiquidacionQuincenal and
                    // ApropiacionPrestaciones.
                    if (!(iCodProceso != enumProcesoL.LiquidacionDefinitiva && iCodProceso != enumProcesoL.LiquidacionQuincenal) || iCodProceso == enumProcesoL.ApropiacionPrestaciones)
                    {
                        //Solo borrar vacaciones de la pre/liquidacion definitiva o vacaciones
                        //si en el proceso quincenal o actual se concedieron las vacaciones de tiempo completo.
                        if (iCodProceso != enumProcesoL.LiquidacionDefinitiva || String.IsNullOrEmpty(codNominaPagoQuincenal))
                        {
                            decimal dOrigenRecuperacion = 999;
                            decimal dOrigenApropiacion = 998;

                            using (VacacionesTomadas2BD prcVac = new VacacionesTomadas2BD(Motor))
                            {
                                using (NovOcasionalBD prcNov = new NovOcasionalBD(Motor))
                                {
                                    prcNov.BorrarNovedadesOrigen(
                                    NumVinculacion,
                                    "", //No se tiene en cuenta la fecha de vigencia de la novedad
                                    3, //CodTipoNovedad
                                    dOrigenRecuperacion //CodOrigen
                                    );

                                    prcNov.BorrarNovedadesOrigen(
                                        NumVinculacion,
                                        "DIDRLD", //VacaDisfrutadasRecuperarLaborDominical
                                            24, //CodTipoNovedad
                                            0 //CodOrigen
                                        );

                                    //Borrar las vacaciones disfrutadas que se hayan generado en el periodo para que puedan ser recuperadas
                                    //en el futuro
                                    prcNov.BorrarNovedadesOrigen(
                                    NumVinculacion,
                                    "", //No se tiene en cuenta la fecha de vigencia de la novedad
                                    3, //CodTipoNovedad
                                    dOrigenApropiacion //CodOrigen
                                    );

                                    // For each origin, details are deleted before the header rows.
                                    prcVac.BorrarDet(NumVinculacion, dOrigenRecuperacion);
                                    prcVac.Borrar(NumVinculacion, dOrigenRecuperacion);

                                    prcVac.BorrarDet(NumVinculacion, dOrigenApropiacion);
                                    prcVac.Borrar(NumVinculacion, dOrigenApropiacion);
                                }
                            }

                            // "E" in simulation, "P" otherwise.
                            prc.EliminarVacacionesDerechoPeriodo(NumVinculacion, (this.EsProcesoSimulacion) ? "E" : "P", 999);
                        }
                        //Elimina los detalles de las vinculaciones liquidadas
                        using (EvaluadorBD prc2 = new EvaluadorBD(Motor))
                        {
                            prc2.EliminarLiquidacionDet(NumVinculacion, CodNomina, (int)iCodProceso);
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                UtilHG.EventoCatch(ex);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + ex.Message, 0, false);
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                UtilHG.EventoCatch(ex);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + ex.ToString(), 0, false);
            }
        }

        /// <summary>
        /// The body has no await, so it runs synchronously on the caller's thread. Every exception
        /// is caught, counted in iErrorLiq and stored as an "E" message tagged with sCodConcepto
        /// and sToken, so nothing escapes the async void.
        /// </summary>
        public async void LiquidarVinculacion(decimal NumVinculacion, string CodNomina)
        {
            try
            {
                this.LiquidarVinculacionSimple(NumVinculacion, CodNomina);
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                this.iErrorLiq++;
                this.bdLiq.InsertarMensaje(iCodProceso, this.bdLiq.MaxSecuenciaMensaje(iCodProceso, this.sCodNomina), "E", string.Format("[{0}][{1}]{2}", this.sCodConcepto, sToken, ex.Message), sCodNomina);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.iErrorLiq++;
                this.bdLiq.InsertarMensaje(iCodProceso, this.bdLiq.MaxSecuenciaMensaje(iCodProceso, this.sCodNomina), "E", string.Format("[{0}][{1}]{2}", this.sCodConcepto, sToken, ex.ToString()), sCodNomina);
            }
        }
    }
}
