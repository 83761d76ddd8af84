/*
 * Carries out the database work of confirming a payroll run, identified by CodNomina, for each
 * NumVinculacion the run covers. The constructor builds one shared connection and many
 * parameterized commands whose SQL stays fixed for the object's life. Most public methods check a
 * permission through Motor.Seguridad, bind values, run one statement and write an audit entry
 * through Motor.Auditoria. The statements move liquidation, novelty, vacation, retroactive and
 * reliquidation rows to a caller-given Estado, add liquidated values into ValorAcumulado on
 * NovPeriodica_TCL and EMBARGO_TCL, close rows whose accumulated value reached ValorTotal, and
 * adjust VinculacionDet_TPP, FondoxEmpleado_TPP and ResultadoRetencion_TCL. The closing updates
 * compare ValorAcumulado with ValorTotal, so they only see amounts that the accumulating updates
 * have already added.
 */
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Everything here goes through the Motor supplied by BaseBD: connections, commands, parameter
    /// placeholders, permission checks and audit trail. dsConfirmacionNomina is public, so callers
    /// can read its loaded tables directly as well as through the DataSource properties.
    /// </summary>
    public class ConfirmacionNominaBD : BaseBD
    {
        #region Declaracion

        /// <summary>
        /// Shared by every command built with CrearCommand(cnBD), including the temporary ones in
        /// the query helpers. InfoLiqBaseFechas and NovedadesGalbedexLiquidadas open and close it
        /// themselves around a data reader.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Receives the VinculacionConfirmar, ProcesoLiquidacionDet and InformacionReteFuente
        /// tables filled by the select methods below.
        /// </summary>
        public ConfirmacionNominaDs dsConfirmacionNomina;
        /// <summary>
        /// Each prepared command gets its SQL once in the constructor and is then reused. A call
        /// only sets values with Motor.ValorParam, so every name passed there must match a
        /// parameter created with CrearParam in that command's text.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcSelVinculacion;
        private IDbCommand dcSelProcesoDet;
        private IDbCommand dcSelExisLiqDef;
        private IDbCommand dcSelInfoLiqBaseFechas;
        private IDbCommand dcUpdEstadoLiq;
        private IDbCommand dcUpdEstadoLiqBase;
        private IDbCommand dcUpdCerrarVinD;
        private IDbCommand dcUpdEstadoNovOcasional;
        private IDbCommand dcUpdEstadoNovOcasional_NPA;
        private IDbCommand dcUpdEstadoSimuladoNovPeriodica_NPA;
        private IDbCommand dcUpdBorrarTiempo;
        private IDbCommand dcUpdFechaFinNovPeriodica;
        private IDbCommand dcUpdEstadoNovPeriodica;
        private IDbCommand dcUpdValorAcumNovPeriodica;
        private IDbCommand dcUpdValorAcumEmbargo;
        private IDbCommand dcUpdValorAcumEmb;
        private IDbCommand dcUpdValorEstEmb;
        private IDbCommand dcUpdValorEstNovPer;
        private IDbCommand dcUpdVacacionesTomadas;
        private IDbCommand dcUpdVacacionesDerecho;
        private IDbCommand dcUpdFondoEmpxLiqDef;
        private IDbCommand dcUpdBorrarLiqDef;
        private IDbCommand dcUpdEstadoNovRetro;
        private IDbCommand dcUpdEstadoNovRetroActivo;
        private IDbCommand dcUpdEstadoNovReliq;
        private IDbCommand dcDelVinculacionDet;
        private IDbCommand dcUpdEstadoVinculacion;
        private IDbCommand dcUpdEstadoProcesoLiquidacion;
        private IDbCommand dcUpdEstadoNovPeriodicaEmb;
        private IDbCommand dcUpdEstadoNovPeriodicaRetiro;
        /// <summary>
        /// Adapters over dcSelVinculacion and dcSelProcesoDet. When they fill a table, they run
        /// with whatever parameter values were last bound to those commands.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatos2;
        /// <summary>
        /// Read once in the constructor and pasted as a literal into two UPDATE statements. There
        /// the text 'S' lifts the requirement that ValorTotal be non-null.
        /// </summary>
        private string Configuracion;
        /// <summary>
        /// These two commands get no SQL in the constructor. ActualizarEstadoPensionado and
        /// NovedadesGalbedexLiquidadas fill it in on first use.
        /// </summary>
        private IDbCommand dcEstadoPensionado;
        private IDbCommand dcCargarNovedadValorGalbedex;

        #endregion

        #region Constructores

        /// <summary>
        /// Everything is prepared up front, so each later call only binds values and executes. No
        /// statement runs during construction except the configuration read.
        /// </summary>
        public ConfirmacionNominaBD(Motor MotorBD) : base(MotorBD)
        {
            // This must run before the UPDATE texts are built, because they embed Configuracion
            // literally. Changing the setting later has no effect on an existing instance.
            this.Configuracion = Motor.LeerConfiguracionPrincipal(21, "N");
            this.dsConfirmacionNomina = new ConfirmacionNominaDs();
            // The connection is created before any command because nearly all commands are bound
            // to it.
            this.cnBD = Motor.CrearConnection();
            this.dcIns = Motor.CrearCommand(cnBD);
            this.dcUpdVacacionesDerecho = Motor.CrearCommand(cnBD);
            this.dcSelVinculacion = Motor.CrearCommand(cnBD);
            this.dcSelProcesoDet = Motor.CrearCommand(cnBD);
            this.dcSelExisLiqDef = Motor.CrearCommand(cnBD);
            this.dcSelInfoLiqBaseFechas = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoLiq = Motor.CrearCommand(cnBD);
            this.dcUpdCerrarVinD = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoLiqBase = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoNovOcasional = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoNovOcasional_NPA = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoSimuladoNovPeriodica_NPA = Motor.CrearCommand(cnBD);
            this.dcUpdFechaFinNovPeriodica = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoNovPeriodica = Motor.CrearCommand(cnBD);
            this.dcUpdValorAcumNovPeriodica = Motor.CrearCommand(cnBD);
            this.dcUpdValorAcumEmbargo = Motor.CrearCommand();
            this.dcUpdValorAcumEmb = Motor.CrearCommand(cnBD);
            this.dcUpdValorEstEmb = Motor.CrearCommand(cnBD);
            this.dcUpdValorEstNovPer = Motor.CrearCommand(cnBD);
            this.dcUpdVacacionesTomadas = Motor.CrearCommand(cnBD);
            this.dcUpdBorrarTiempo = Motor.CrearCommand(cnBD);
            this.dcUpdFondoEmpxLiqDef = Motor.CrearCommand(cnBD);
            this.dcUpdBorrarLiqDef = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoNovRetro = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoNovRetroActivo = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoNovReliq = Motor.CrearCommand(cnBD);
            this.dcDelVinculacionDet = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoVinculacion = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoProcesoLiquidacion = Motor.CrearCommand(cnBD);
            this.dcUpdVacacionesDerecho = Motor.CrearCommand(cnBD);
            // The adapters wrap commands created just above. Their SQL is assigned afterwards, and
            // the adapters pick it up when they are used.
            this.daDatos = Motor.CrearDataAdapter(dcSelVinculacion);
            this.daDatos2 = Motor.CrearDataAdapter(dcSelProcesoDet);
            this.dcUpdEstadoNovPeriodicaEmb = Motor.CrearCommand(cnBD);
            this.dcUpdEstadoNovPeriodicaRetiro = Motor.CrearCommand(cnBD);
            this.dcEstadoPensionado = Motor.CrearCommand(cnBD);
            this.dcCargarNovedadValorGalbedex = Motor.CrearCommand(cnBD);

            // Distinct returns each NumVinculacion once, even if it has several
            // LiquidacionBase_TCL rows. Rows whose Estado already equals the passed value are left
            // out, so confirmed vinculaciones do not reappear.
            this.dcSelVinculacion.CommandText = "Select Distinct(NumVinculacion) from LiquidacionBase_TCL where CodNomina=" + Motor.CrearParam(dcSelVinculacion, "CodNomina") + " and Estado<>" + Motor.CrearParam(dcSelVinculacion, "Estado");
            // Pl and Pld are joined in the WHERE clause on CodNomina. Frecuencia_TCL uses a left
            // join, so a detail row with no matching frequency still comes back, with a null
            // Frecuencia.
            this.dcSelProcesoDet.CommandText = " Select  Pl.Nomina,Pld.CodProceso,Pld.CodFrecuencia,Frecuencia ,Pld.FechaCorte,pld.CodConceptoGrupo  from ProcesoLiquidacion_TCL Pl , ProcesoLiquidacionDet_TCL Pld left join Frecuencia_TCL Fr on Pld.CodFrecuencia=Fr.CodFrecuencia  where Pl.CodNomina=Pld.CodNomina  and Pl.CodNomina=" + Motor.CrearParam(dcSelProcesoDet, "CodNomina");
            // The second Estado reference reuses the same parameter, so only rows not already in
            // the target state change. The returned count is therefore the number of real changes,
            // and a repeated call returns 0.
            this.dcUpdEstadoLiq.CommandText = "Update Liquidacion_TCL set Estado=" + Motor.CrearParam(dcUpdEstadoLiq, "Estado") + " where  NumVinculacion=" + Motor.CrearParam(dcUpdEstadoLiq, "NumVinculacion") + " and Estado<> " + Motor.NombreParam("Estado") + " and CodNomina=" + Motor.CrearParam(dcUpdEstadoLiq, "CodNomina");
            // Applies the same Estado <> Estado guard as dcUpdEstadoLiq, but to
            // LiquidacionBase_TCL for the same vinculacion and nomina.
            this.dcUpdEstadoLiqBase.CommandText = "Update LiquidacionBase_TCL set Estado=" + Motor.CrearParam(dcUpdEstadoLiqBase, "Estado") + " where  NumVinculacion=" + Motor.CrearParam(dcUpdEstadoLiqBase, "NumVinculacion") + " and Estado<> " + Motor.NombreParam("Estado") + " and CodNomina=" + Motor.CrearParam(dcUpdEstadoLiqBase, "CodNomina");
            // An occasional novelty matches if either branch holds. The first branch needs a taken
            // vacation with Estado 'R' and TipoDisfrute 'T', liquidated within the frequency
            // window, whose detail span covers the novelty's FechaLiquidacion. The second needs a
            // Liquidacion_TCL row of this nomina with the same concept, whose FechaIni to
            // FechaNomina range covers the novelty date.
            this.dcUpdEstadoNovOcasional.CommandText = " Update NovOcasional_TCL set Estado=" + Motor.CrearParam(dcUpdEstadoNovOcasional, "Estado") + " where NumVinculacion=" + Motor.CrearParam(dcUpdEstadoNovOcasional, "NumVinculacion") + " and ((exists(Select * from VacacionesTomadas_TCL VT,VacacionesTomadasDet_TCL VTD where VT.NumVinculacion = VTD.NumVinculacion and VT.Proceso = VTD.Proceso and Estado='R' and TipoDisfrute ='T' and VT.FechaLiquidacion between " + Motor.CrearParam(dcUpdEstadoNovOcasional, "FechaIniFrecuencia", DbType.Date, 0) + " and " + Motor.CrearParam(dcUpdEstadoNovOcasional, "FechaFinFrecuencia", DbType.Date, 0) + " and VT.NumVinculacion=NovOcasional_TCL.NumVinculacion and NovOcasional_TCL.FechaLiquidacion between Vtd.FechaIni and Vtd.FechaFin )) or( Exists ( Select * From Liquidacion_TCL Lq  where Lq.CodConcepto = NovOcasional_TCL.CodConcepto and lq.NumVinculacion = NovOcasional_TCL.NumVinculacion and Lq.CodNomina=" + Motor.CrearParam(dcUpdEstadoNovOcasional, "CodNomina") + " and NovOcasional_TCL.FechaLiquidacion between Lq.FechaIni and lq.FechaNomina)))";
            // Only the liquidation branch of dcUpdEstadoNovOcasional. No frequency window is
            // needed, and vacations are not considered.
            this.dcUpdEstadoNovOcasional_NPA.CommandText = " Update NovOcasional_TCL set Estado=" + Motor.CrearParam(dcUpdEstadoNovOcasional_NPA, "Estado") + " where NumVinculacion=" + Motor.CrearParam(dcUpdEstadoNovOcasional_NPA, "NumVinculacion") + " and Exists ( Select * From Liquidacion_TCL Lq  where Lq.CodConcepto = NovOcasional_TCL.CodConcepto and lq.NumVinculacion = NovOcasional_TCL.NumVinculacion and Lq.CodNomina=" + Motor.CrearParam(dcUpdEstadoNovOcasional_NPA, "CodNomina") + " and NovOcasional_TCL.FechaLiquidacion between Lq.FechaIni and lq.FechaNomina)";
            // Adds the nomina's summed Lq.Valor for the same concept to ValorAcumulado, treating
            // NULLs as 0. For example, a NULL ValorAcumulado with values 100 and 50 gives 0 + 150
            // = 150. Only novelties whose FechaIni..FechaFin overlaps a liquidation row are
            // touched, and only when ValorTotal is set or Configuracion is 'S'. The update is
            // additive, so running it twice for one nomina adds the sum twice.
            this.dcUpdValorAcumNovPeriodica.CommandText = " UPDATE\tNovPeriodica_TCL SET\tValorAcumulado = (Select  (CASE WHEN NovPeriodica_TCL.ValorAcumulado IS NOT NULL THEN NovPeriodica_TCL.ValorAcumulado ELSE 0 END) + \r\n                            (CASE WHEN SUM(CASE WHEN Lq.Valor IS NOT NULL THEN Lq.Valor ELSE 0 END) IS NOT NULL THEN SUM(CASE WHEN Lq.Valor IS NOT NULL THEN Lq.Valor ELSE 0 END) ELSE 0 END) From Liquidacion_TCL Lq where Lq.NumVinculacion = NovPeriodica_TCL.NumVinculacion and NovPeriodica_TCL.CodConcepto = Lq.CodConcepto and Lq.CodNomina=" + Motor.CrearParam(dcUpdValorAcumNovPeriodica, "CodNomina") + " ) where NumVinculacion=" + Motor.CrearParam(dcUpdValorAcumNovPeriodica, "NumVinculacion") + " and exists (Select * From Liquidacion_TCL  Lq where Lq.NumVinculacion = NovPeriodica_TCL.NumVinculacion and NovPeriodica_TCL.CodConcepto = Lq.CodConcepto and Lq.CodNomina=" + Motor.NombreParam("CodNomina") + " and NovPeriodica_TCL.FechaIni <= Lq.Fecha and (NovPeriodica_TCL.FechaFin is NULL or NovPeriodica_TCL.FechaFin >= Lq.FechaIni) and ('" + Configuracion + "' = 'S' OR NovPeriodica_TCL.ValorTotal is not null))";
            // The sum is taken over liquidation rows of NovPeriodica_TCL entries with origen 2
            // whose DetOrigen equals the NumEmbargo. It is added to the Embargo row's
            // ValorAcumulado, with NULL counted as 0. The IN filter applies the same date-overlap
            // and ValorTotal/Configuracion conditions as the NovPeriodica accumulation. Like that
            // one, the update is additive.
            this.dcUpdValorAcumEmb.CommandText = "\r\n                        UPDATE EMBARGO_TCL \r\n                        SET EMBARGO_TCL.ValorAcumulado = (CASE WHEN EMBARGO_TCL.ValorAcumulado IS NOT NULL THEN EMBARGO_TCL.ValorAcumulado ELSE 0 END) + \r\n                                                (Select (CASE WHEN SUM(CASE WHEN Lq.Valor IS NOT NULL THEN Lq.Valor ELSE 0 END) IS NOT NULL THEN SUM(CASE WHEN Lq.Valor IS NOT NULL THEN Lq.Valor ELSE 0 END) ELSE 0 END)\r\n                                                 From Liquidacion_TCL Lq\r\n                                                 INNER JOIN NovPeriodica_TCL NP ON NP.CodConcepto = Lq.CodConcepto\r\n                                                 where Lq.NumVinculacion = NP.NumVinculacion AND\r\n                                                       Lq.CodNomina = " + Motor.CrearParam(dcUpdValorAcumEmb, "CodNomina") + " AND\r\n                                                       NP.NumVinculacion = EMBARGO_TCL.NumVinculacion AND\r\n                                                       NP.DetOrigen = EMBARGO_TCL.NumEmbargo AND\r\n                                                       NP.origen = 2 \r\n                                                 )\r\n                        WHERE EMBARGO_TCL.NumVinculacion = " + Motor.CrearParam(dcUpdValorAcumEmb, "NumVinculacion") + " AND \r\n                              EMBARGO_TCL.NumEmbargo IN (\r\n                                  SELECT NP.DetOrigen \r\n                                  FROM NOVPERIODICA_TCL NP \r\n                                  INNER JOIN LIQUIDACION_TCL L ON L.NumVinculacion = NP.NumVinculacion AND\r\n                                                                  L.CodConcepto = NP.CodConcepto\r\n                                  WHERE NP.NumVinculacion = EMBARGO_TCL.NumVinculacion AND\r\n                                        NP.DetOrigen = EMBARGO_TCL.NumEmbargo AND\r\n                                        NP.origen = 2 AND\r\n                                        L.CodNomina = " + Motor.NombreParam("CodNomina") + " AND\r\n                                        NP.FechaIni <= L.Fecha AND \r\n                                        (NP.FechaFin IS NULL OR NP.FechaFin >= L.FechaIni) AND\r\n                                        ('" + Configuracion + "' = 'S' OR NP.ValorTotal IS NOT NULL))";
            // Rows with Estado 'R' whose positive ValorAcumulado reached a positive ValorTotal
            // become 'H'. FechaFin becomes the passed date if it was NULL or later than that date,
            // and is otherwise kept. So a row ending after the passed date is cut back to it,
            // while one already ending earlier keeps its own end.
            this.dcUpdValorEstNovPer.CommandText = "\r\n                UPDATE \r\n                    NOVPERIODICA_TCL\r\n                SET NOVPERIODICA_TCL.ESTADO = 'H',\r\n                    NOVPERIODICA_TCL.FECHAFIN = CASE WHEN FECHAFIN IS NULL OR FECHAFIN > " + Motor.CrearParam(dcUpdValorEstNovPer, "FechaFin") + " THEN " + Motor.NombreParam("FechaFin") + "\r\n                                                     WHEN FECHAFIN IS NOT NULL AND FECHAFIN <= " + Motor.NombreParam("FechaFin") + " THEN FECHAFIN\r\n                                                     ELSE FECHAFIN\r\n                                                END\r\n                    WHERE   \r\n                            NOVPERIODICA_TCL.NUMVINCULACION = " + Motor.CrearParam(dcUpdValorEstNovPer, "NumVinculacion") + "\r\n                            AND NOVPERIODICA_TCL.ESTADO = 'R'\r\n                            AND (NOVPERIODICA_TCL.ValorTotal IS NOT NULL AND NOVPERIODICA_TCL.ValorTotal > 0)\r\n                            AND (NOVPERIODICA_TCL.ValorAcumulado IS NOT NULL AND NOVPERIODICA_TCL.ValorAcumulado > 0)\r\n                            AND NOVPERIODICA_TCL.ValorAcumulado >= NOVPERIODICA_TCL.ValorTotal";
            // Marks an Embargo row 'H' once its positive ValorAcumulado is at least its positive
            // ValorTotal. For example, a ValorTotal of 300 with 300 accumulated qualifies, but 299
            // does not. Rows already 'H' are skipped.
            this.dcUpdValorEstEmb.CommandText = "UPDATE EMBARGO_TCL \r\n                                             SET Estado = 'H'\r\n                                             WHERE NumVinculacion = " + Motor.CrearParam(dcUpdValorEstEmb, "NumVinculacion") + " AND\r\n                                                   Estado <> 'H' AND\r\n                                                   ValorTotal IS NOT NULL AND\r\n                                                   ValorTotal > 0 AND\r\n                                                   ValorAcumulado IS NOT NULL AND\r\n                                                   ValorAcumulado > 0 AND\r\n                                                   ValorAcumulado >= ValorTotal";
            this.dcUpdFechaFinNovPeriodica.CommandText = "";
            // Closes 'R' novelties with ORIGEN 2 whose DETORIGEN points to an Embargo row of the
            // same vinculacion that is already 'H'. It only sees embargos closed by
            // dcUpdValorEstEmb before it runs. FechaFin is capped at the passed date, following
            // the same rule as dcUpdValorEstNovPer.
            this.dcUpdEstadoNovPeriodicaEmb.CommandText = "\r\n                    UPDATE NOVPERIODICA_TCL SET \r\n                        ESTADO = 'H', \r\n                        FECHAFIN =  CASE WHEN FECHAFIN IS NULL OR FECHAFIN > " + Motor.CrearParam(dcUpdEstadoNovPeriodicaEmb, "FechaFin") + " THEN " + Motor.NombreParam("FechaFin") + "\r\n                                        WHEN FECHAFIN IS NOT NULL AND FECHAFIN <= " + Motor.NombreParam("FechaFin") + " THEN FECHAFIN\r\n                                        ELSE FECHAFIN\r\n                                    END\r\n                    WHERE ESTADO = 'R'\r\n                          AND NUMVINCULACION = " + Motor.CrearParam(dcUpdEstadoNovPeriodicaEmb, "NumVinculacion") + "\r\n                          AND ORIGEN = " + 2m.ToString() + "\r\n                          AND DETORIGEN IN (SELECT EB.NUMEMBARGO\r\n                                            FROM EMBARGO_TCL EB\r\n                                            WHERE EB.NUMVINCULACION = " + Motor.NombreParam("NumVinculacion") + " AND \r\n                                                  EB.ESTADO = 'H')";
            // Closes every novelty of the vinculacion not yet 'H', whatever its origin. FechaFin
            // is capped at the passed date, and earlier end dates are kept.
            this.dcUpdEstadoNovPeriodicaRetiro.CommandText = "\r\n                UPDATE NOVPERIODICA_TCL \r\n                SET ESTADO = 'H', \r\n                    FECHAFIN = CASE WHEN FECHAFIN IS NULL OR FECHAFIN > " + Motor.CrearParam(dcUpdEstadoNovPeriodicaRetiro, "FechaFin") + " THEN " + Motor.NombreParam("FechaFin") + "\r\n                                    WHEN FECHAFIN IS NOT NULL AND FECHAFIN <= " + Motor.NombreParam("FechaFin") + " THEN FECHAFIN\r\n                                    ELSE FECHAFIN\r\n                                END\r\n                WHERE NUMVINCULACION = " + Motor.CrearParam(dcUpdEstadoNovPeriodicaRetiro, "NumVinculacion") + "\r\n                AND ESTADO <> 'H'";
            // Closes 'R' novelties whose non-null FECHAFIN falls before the latest
            // LiquidacionBase_TCL FECHAINI for this vinculacion and nomina. If no base row exists,
            // MAX gives NULL and the comparison matches nothing.
            this.dcUpdEstadoNovPeriodica.CommandText = "UPDATE \r\n                NOVPERIODICA_TCL \r\n                    SET ESTADO='H'\r\n                WHERE 1=1\r\n                AND NUMVINCULACION=" + Motor.CrearParam(dcUpdEstadoNovPeriodica, "NumVinculacion") + "\r\n                AND FECHAFIN IS NOT NULL\r\n                AND ESTADO='R'\r\n                AND FECHAFIN<(SELECT MAX(LQ.FECHAINI) FROM LIQUIDACIONBASE_TCL LQ WHERE LQ.NUMVINCULACION=" + Motor.NombreParam("NumVinculacion") + " AND LQ.CODNOMINA=" + Motor.CrearParam(dcUpdEstadoNovPeriodica, "CodNomina") + ")";
            // Only taken vacations still in 'R' with FechaLiquidacion inside the inclusive
            // FechaIni..FechaFin range change state.
            this.dcUpdVacacionesTomadas.CommandText = "UPDATE VacacionesTomadas_TCL set Estado=" + Motor.CrearParam(dcUpdVacacionesTomadas, "Estado") + " where NumVinculacion=" + Motor.CrearParam(dcUpdVacacionesTomadas, "NumVinculacion") + " and Estado='R' and FechaLiquidacion between " + Motor.CrearParam(dcUpdVacacionesTomadas, "FechaIni", DbType.Date, 0) + " and " + Motor.CrearParam(dcUpdVacacionesTomadas, "FechaFin", DbType.Date, 0);
            // Updates 'P' rights whose period has a taken-vacation detail liquidated within the
            // window. The right is skipped when a collective vacation in the window covers that
            // detail and the right's DIAS is below the detail's DIAS. It is also skipped when the
            // period appears in VacacionesDerecho2_VICL.
            this.dcUpdVacacionesDerecho.CommandText = "UPDATE VacacionesDerecho_TCL SET VacacionesDerecho_TCL.Estado = " + Motor.CrearParam(dcUpdVacacionesDerecho, "Estado") + " WHERE VacacionesDerecho_TCL.NumVinculacion = " + Motor.CrearParam(dcUpdVacacionesDerecho, "NumVinculacion") + " AND VacacionesDerecho_TCL.Estado = 'P' AND EXISTS(  SELECT 'X' FROM VacacionesTomadas_TCL vt, VacacionesTomadasDet_TCL vtd  WHERE  vtd.NumVinculacion = vt.NumVinculacion  AND vtd.Proceso = vt.Proceso  AND vtd.NumVinculacion = VacacionesDerecho_TCL.NumVinculacion  AND vtd.Periodo = VacacionesDerecho_TCL.Periodo  AND FechaLiquidacion BETWEEN " + Motor.CrearParam(dcUpdVacacionesDerecho, "FechaIni", DbType.DateTime, 0) + " AND " + Motor.CrearParam(dcUpdVacacionesDerecho, "FechaFin", DbType.DateTime, 0) + "  AND not EXISTS (select 'X' from VACACIONESCOLECTIVASDET_TCL vcd, VACACIONESCOLECTIVAS_TCL vc                WHERE vcd.CODVACACIONESCOLECTIVAS = vc.CODVACACIONESCOLECTIVAS                and vcd.NUMVINCULACION = vtd.NUMVINCULACION                and vcd.PROCESOTOMADAS = vt.PROCESO                and vc.FECHALIQUIDACION BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + "               and VacacionesDerecho_TCL.DIAS < vtd.DIAS)  ) AND NOT EXISTS(  SELECT 'X' FROM VacacionesDerecho2_VICL vd  WHERE  vd.NumVinculacion = VacacionesDerecho_TCL.NumVinculacion  AND vd.Periodo = VacacionesDerecho_TCL.Periodo )";
            // Sets the retiro date as FechaDesAfiliacion on each of the employee's fund rows that
            // still has no FechaDesAfiliacion. Rows already closed keep their date.
            this.dcUpdFondoEmpxLiqDef.CommandText = "Update  FondoxEmpleado_TPP set FechaDesAfiliacion =" + Motor.CrearParam(dcUpdFondoEmpxLiqDef, "FechaRetiro", DbType.Date, 0) + " where FechaDesAfiliacion is null and CodEmpleado=" + Motor.CrearParam(dcUpdFondoEmpxLiqDef, "CodEmpleado");
            // Clears every retiro field only while RetiroConfirmado is 'N' and RetiroFechaLiq lies
            // in the frequency window. A confirmed retiro, or one outside the window, is not
            // touched.
            this.dcUpdBorrarLiqDef.CommandText = "Update Vinculacion_TPP set RetiroFecha=null,RetiroFechaLiq=null,RetiroCodActoAdministrativo=null,RetiroFechaActoAdministrativo=null,RetironumeroActoAdministrativo=null,CodCausaRetiro=null,RetiroConfirmado=null,FechaModificacion=" + Motor.Sql.Now() + " where NumVinculacion=" + Motor.CrearParam(dcUpdBorrarLiqDef, "NumVinculacion") + " and RetiroConfirmado='N' and RetiroFechaLiq between " + Motor.CrearParam(dcUpdBorrarLiqDef, "FechaIniFrecuencia", DbType.Date, 0) + " and " + Motor.CrearParam(dcUpdBorrarLiqDef, "FechaFinFrecuencia", DbType.Date, 0);
            // Deletes TipoReg 4 rows whose FechaIniLiq..FechaFinLiq span overlaps the window,
            // counting a NULL FechaFinLiq as open-ended. For example, a row starting before the
            // window's end with no end date is deleted, but one that ended before the window began
            // is kept.
            this.dcDelVinculacionDet.CommandText = "Delete from VinculacionDet_TPP Where NumVinculacion=" + Motor.CrearParam(dcDelVinculacionDet, "NumVinculacion") + " and TipoReg =4 and FechaIniLiq<=" + Motor.CrearParam(dcDelVinculacionDet, "FechaFinFrecuencia", DbType.Date, 0) + " and (FechaFinLiq>=" + Motor.CrearParam(dcDelVinculacionDet, "FechaIniFrecuencia", DbType.Date, 0) + " or FechaFinLiq is null)";
            // Sets CodVinculacionEstado to 2 without checking the current value.
            this.dcUpdEstadoVinculacion.CommandText = " Update Vinculacion_TPP set CodVinculacionEstado=2,FechaModificacion=" + Motor.Sql.Now() + " Where NumVinculacion=" + Motor.CrearParam(dcUpdEstadoVinculacion, "NumVinculacion");
            // Uses the Estado <> Estado guard, so the returned count is zero when the run is
            // already in that state.
            this.dcUpdEstadoProcesoLiquidacion.CommandText = " Update ProcesoLiquidacion_TCL set Estado=" + Motor.CrearParam(dcUpdEstadoProcesoLiquidacion, "Estado") + " Where CodNomina=" + Motor.CrearParam(dcUpdEstadoProcesoLiquidacion, "CodNomina") + " and Estado<>" + Motor.NombreParam("Estado");
            // Touches retroactive novelties whose FechaLiquidacion equals the FechaCorte of the
            // nomina's process 13.
            this.dcUpdEstadoNovRetro.CommandText = "Update NovRetroActivo_TCL  set Estado=" + Motor.CrearParam(dcUpdEstadoNovRetro, "Estado") + " Where Exists(Select * from ProcesoLiquidacionDet_TCl Pld Where Pld.CodProceso=13 and pld.CodNomina=" + Motor.CrearParam(dcUpdEstadoNovRetro, "CodNomina") + " and NovRetroActivo_TCL.FechaLiquidacion=Pld.FechaCorte) and NovRetroActivo_TCL.NumVinculacion=" + Motor.CrearParam(dcUpdEstadoNovRetro, "NumVinculacion");
            // Like dcUpdEstadoNovRetro, but matches the FechaCorte of processes 13, 20 or 21.
            this.dcUpdEstadoNovRetroActivo.CommandText = "UPDATE NovRetroActivo_TCL SET Estado = " + Motor.CrearParam(dcUpdEstadoNovRetroActivo, "Estado") + " WHERE EXISTS (  SELECT 'X' FROM ProcesoLiquidacionDet_TCL pl  WHERE  pl.CodNomina = " + Motor.CrearParam(dcUpdEstadoNovRetroActivo, "CodNomina") + "  AND pl.CodProceso IN (13, 20, 21)  AND pl.FechaCorte = NovRetroActivo_TCL.FechaLiquidacion ) AND NumVinculacion = " + Motor.CrearParam(dcUpdEstadoNovRetroActivo, "NumVinculacion");
            // A reliquidation row matches when any Liquidacion_TCL row of the nomina has FECHA in
            // the same month at or after the row's FECHALIQUIDACION. The range runs from the first
            // day of l.FECHA's month through l.FECHA. The subquery does not filter by vinculacion;
            // the outer NUMVINCULACION condition does.
            this.dcUpdEstadoNovReliq.CommandText = "UPDATE NOVRELIQUIDACION_TCL SET NOVRELIQUIDACION_TCL.ESTADO = " + Motor.CrearParam(dcUpdEstadoNovReliq, "Estado") + " WHERE EXISTS(SELECT * from LIQUIDACION_TCL L\r\n                 WHERE \t\t\t\t \r\n                 L.CODNOMINA = " + Motor.CrearParam(dcUpdEstadoNovReliq, "CodNomina") + " AND NOVRELIQUIDACION_TCL.FECHALIQUIDACION BETWEEN " + Motor.Sql.PrimerDiaMes("l.FECHA") + " AND l.FECHA ) \r\n                 AND NOVRELIQUIDACION_TCL.NUMVINCULACION = " + Motor.CrearParam(dcUpdEstadoNovReliq, "NumVinculacion");
            // Returns a row only for a confirmed retiro ('S') with RetiroDesligar 'N' whose
            // RetiroFechaLiq falls inside the window.
            this.dcSelExisLiqDef.CommandText = " Select NumVinculacion from Vinculacion_TPP where RetiroConfirmado='S' and NumVinculacion=" + Motor.CrearParam(dcSelExisLiqDef, "NumVinculacion") + " and RetiroFechaLiq between " + Motor.CrearParam(dcSelExisLiqDef, "FechaIniFrecuencia", DbType.Date, 0) + " and " + Motor.CrearParam(dcSelExisLiqDef, "FechaFinFrecuencia", DbType.Date, 0) + " and RetiroDesligar = 'N'";
            // Read through a data reader in InfoLiqBaseFechas, which uses only the first row
            // returned.
            this.dcSelInfoLiqBaseFechas.CommandText = "Select FechaIni,FechaFin from LiquidacionBase_TCL where NumVinculacion =" + Motor.CrearParam(dcSelInfoLiqBaseFechas, "NumVinculacion") + " and CodNomina=" + Motor.CrearParam(dcSelInfoLiqBaseFechas, "CodNomina");
            // Turns every TipoReg 2 row of the vinculacion into TipoReg 1 and stamps FechaFin and
            // FechaModificacion.
            this.dcUpdCerrarVinD.CommandText = " Update VinculacionDet_TPP set TipoReg=1,FechaFin=" + Motor.CrearParam(dcUpdCerrarVinD, "FechaFin", DbType.Date, 0) + ",  FechaModificacion=" + Motor.Sql.Now() + " where NumVinculacion=" + Motor.CrearParam(dcUpdCerrarVinD, "NumVinculacion") + " and TipoReg=2";
            // Rows that start after the retiro date have both dates cleared and become TipoReg 1.
            // A row starting on the retiro date itself is kept.
            this.dcUpdBorrarTiempo.CommandText = " Update VinculacionDet_TPP set FechaIni=null,FechaFin=null,TipoReg=1, FechaModificacion=" + Motor.Sql.Now() + " where FechaIni >" + Motor.CrearParam(dcUpdBorrarTiempo, "RetiroFecha", DbType.Date, 0) + " and NumVinculacion=" + Motor.CrearParam(dcUpdBorrarTiempo, "NumVinculacion");
            // Writes a retention result row with zeros in every amount column and Procedimiento 2.
            // The lookups further down filter on Procedimiento=2, so they find the rows written
            // here.
            this.dcIns.CommandText = "Insert Into ResultadoRetencion_TCL (NumVinculacion,FechaIni,FechaFin,IngTotal,IngGravables,Deducibles,Promedio,Porcentaje,OtrosDesCts,Dias,Procedimiento) Values(" + Motor.CrearParam(dcIns, "NumVinculacion") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date, 0) + ",0,0,0,0," + Motor.CrearParam(dcIns, "Porcentaje") + ",0,0,2)";
            // Matches only novelties with Origen 1 and Estado 'E' whose FechaIni falls within a
            // liquidation row of the same concept and nomina.
            this.dcUpdEstadoSimuladoNovPeriodica_NPA.CommandText = " Update NovPeriodica_TCL set Estado=" + Motor.CrearParam(dcUpdEstadoSimuladoNovPeriodica_NPA, "Estado") + " where NumVinculacion=" + Motor.CrearParam(dcUpdEstadoSimuladoNovPeriodica_NPA, "NumVinculacion") + " and Origen = 1 and Estado = 'E' and Exists ( Select * From Liquidacion_TCL Lq  where Lq.CodConcepto = NovPeriodica_TCL.CodConcepto and lq.NumVinculacion = NovPeriodica_TCL.NumVinculacion and Lq.CodNomina=" + Motor.CrearParam(dcUpdEstadoSimuladoNovPeriodica_NPA, "CodNomina") + " and NovPeriodica_TCL.FechaIni between Lq.FechaIni and lq.FechaNomina)";
        }

        /// <summary>
        /// When disposing is true, releases the connection, the dataset and the listed commands.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcSelVinculacion.Dispose();
                dcSelProcesoDet.Dispose();
                dcUpdEstadoLiq.Dispose();
                dcUpdEstadoLiqBase.Dispose();
                dcUpdEstadoNovOcasional.Dispose();
                dcUpdFechaFinNovPeriodica.Dispose();
                dcUpdValorAcumNovPeriodica.Dispose();
                dcUpdValorAcumEmb.Dispose();
                dcUpdValorEstEmb.Dispose();
                dcUpdValorEstNovPer.Dispose();
                dcUpdVacacionesTomadas.Dispose();
                dcUpdVacacionesDerecho.Dispose();
                dcUpdFondoEmpxLiqDef.Dispose();
                dcUpdBorrarLiqDef.Dispose();
                dcDelVinculacionDet.Dispose();
                dcUpdEstadoVinculacion.Dispose();
                dcUpdEstadoProcesoLiquidacion.Dispose();
                dsConfirmacionNomina.Dispose();
                dcUpdEstadoNovRetro.Dispose();
                dcUpdEstadoNovRetroActivo.Dispose();
                dcUpdEstadoNovReliq.Dispose();
                dcSelExisLiqDef.Dispose();
                dcSelInfoLiqBaseFechas.Dispose();
                dcUpdBorrarTiempo.Dispose();
                dcUpdEstadoNovPeriodicaEmb.Dispose();
                dcUpdEstadoNovPeriodicaRetiro.Dispose();
                dcUpdEstadoNovPeriodica.Dispose();
                dcIns.Dispose();
                dcEstadoPensionado.Dispose();
                dcCargarNovedadValorGalbedex.Dispose();
            }
            // References are set to null whether or not disposing is true.
            this.cnBD = null;
            this.dcSelVinculacion = null;
            this.dcSelProcesoDet = null;
            this.dcUpdEstadoLiq = null;
            this.dcUpdEstadoLiqBase = null;
            this.dcUpdEstadoNovOcasional = null;
            this.dcUpdFechaFinNovPeriodica = null;
            this.dcUpdValorAcumNovPeriodica = null;
            this.dcUpdValorAcumEmb = null;
            this.dcUpdValorEstEmb = null;
            this.dcUpdValorEstNovPer = null;
            this.dsConfirmacionNomina = null;
            this.dcUpdVacacionesTomadas = null;
            this.dcUpdVacacionesDerecho = null;
            this.dcUpdFondoEmpxLiqDef = null;
            this.dcUpdBorrarLiqDef = null;
            this.dcDelVinculacionDet = null;
            this.dcUpdEstadoVinculacion = null;
            this.dcUpdEstadoProcesoLiquidacion = null;
            this.dcUpdEstadoNovRetro = null;
            this.dcUpdEstadoNovRetroActivo = null;
            this.dcUpdEstadoNovReliq = null;
            this.dcSelExisLiqDef = null;
            this.dcSelInfoLiqBaseFechas = null;
            this.dcUpdBorrarTiempo = null;
            this.dcIns = null;
            this.dcUpdEstadoNovPeriodicaEmb = null;
            this.dcUpdEstadoNovPeriodicaRetiro = null;
            this.dcUpdEstadoNovPeriodica = null;
            this.dcEstadoPensionado = null;
            this.dcCargarNovedadValorGalbedex = null;
            // The base class is disposed last, after this class's own resources.
            base.Dispose(disposing);
        }

        #endregion

        #region Insertar, Eliminar, Actualizar, Leer

        /// <summary>
        /// Fills dsConfirmacionNomina's VinculacionConfirmar table with the vinculaciones of the
        /// nomina whose base rows are not yet in Estado. Permission is checked before values are
        /// bound and the query runs. The audit entry is written after the load.
        /// </summary>
        public void SeleccionarVincuLiq(string CodNomina, string Estado)
        {
            string strAuditoria = " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso("Liquidacion", "S");
            Motor.ValorParam(this.dcSelVinculacion, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcSelVinculacion, "Estado", Estado);
            // CargarDatos goes through daDatos, so it runs dcSelVinculacion with the two values
            // just bound.
            Motor.CargarDatos((DataSet)this.dsConfirmacionNomina, this.daDatos, "VinculacionConfirmar");
            Motor.Auditoria.Pista("CL", "Liquidacion_TCL", "S", strAuditoria);
        }

        /// <summary>
        /// Loads the nomina's process details into the ProcesoLiquidacionDet table, which
        /// DataSourceProcesoDet exposes.
        /// </summary>
        public void SeleccionarProcesoLiquidacionDet(string CodNomina)
        {
            string strAuditoria = " CodNomina=" + CodNomina.ToString();
            Motor.Seguridad.Permiso("ProcesoLiquidacionDet", "S");
            Motor.ValorParam(this.dcSelProcesoDet, "CodNomina", CodNomina);
            Motor.CargarDatos((DataSet)this.dsConfirmacionNomina, this.daDatos2, "ProcesoLiquidacionDet");
            Motor.Auditoria.Pista("CL", "ProcesoLiquidacionDet_TCL", "S", strAuditoria);
        }

        /// <summary>
        /// Returns the number of Liquidacion_TCL rows that actually changed state; 0 means all were
        /// already in Estado or none exist.
        /// </summary>
        public int CambiarEstadoLiquidacion_TCL(decimal NumVinculacion, string CodNomina, string Estado)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
            int filasAfectadas = 0;
            Motor.Seguridad.Permiso("Liquidacion", "U");
            Motor.ValorParam(this.dcUpdEstadoLiq, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdEstadoLiq, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoLiq, "Estado", Estado);
            filasAfectadas = Motor.EjecutarNoQuery(this.dcUpdEstadoLiq);
            Motor.Auditoria.Pista("CL", "Liquidacion_TCL", "U", strAuditoria);
            return filasAfectadas;
        }

        /// <summary>
        /// Returns the count of LiquidacionBase_TCL rows moved to Estado, following the same rule
        /// as CambiarEstadoLiquidacion_TCL.
        /// </summary>
        public int CambiarEstadoLiquidacionBase_TCL(decimal NumVinculacion, string CodNomina, string Estado)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
            int filasAfectadas = 0;
            Motor.Seguridad.Permiso("LiquidacionBase", "U");
            Motor.ValorParam(this.dcUpdEstadoLiqBase, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdEstadoLiqBase, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoLiqBase, "Estado", Estado);
            filasAfectadas = Motor.EjecutarNoQuery(this.dcUpdEstadoLiqBase);
            Motor.Auditoria.Pista("CL", "LiquidacionBase_TCL", "U", strAuditoria);
            return filasAfectadas;
        }

        /// <summary>
        /// Runs the liquidation-only occasional-novelty update. No frequency dates are needed.
        /// </summary>
        public void CambiarEstadoNovOcasional_NPA(decimal NumVinculacion, string CodNomina, string Estado)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso("NovOcasional", "U");
            Motor.ValorParam(this.dcUpdEstadoNovOcasional_NPA, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdEstadoNovOcasional_NPA, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoNovOcasional_NPA, "Estado", Estado);
            Motor.EjecutarNoQuery(this.dcUpdEstadoNovOcasional_NPA);
            Motor.Auditoria.Pista("CL", "NovOcasional_TCl", "U", strAuditoria);
        }

        /// <summary>
        /// Changes state only on origin-1 novelties in state 'E' that were liquidated in this
        /// nomina.
        /// </summary>
        public void CambiarEstadoSimuladoNovPeriodica_NPA(decimal NumVinculacion, string CodNomina, string Estado)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.ValorParam(this.dcUpdEstadoSimuladoNovPeriodica_NPA, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdEstadoSimuladoNovPeriodica_NPA, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoSimuladoNovPeriodica_NPA, "Estado", Estado);
            Motor.EjecutarNoQuery(this.dcUpdEstadoSimuladoNovPeriodica_NPA);
            Motor.Auditoria.Pista("CL", "NovPeriodica_TCl", "U", strAuditoria);
        }

        /// <summary>
        /// Needs the frequency window because the vacation branch of dcUpdEstadoNovOcasional
        /// filters VT.FechaLiquidacion by it.
        /// </summary>
        public void CambiarEstadoNovOcasional_TCL(decimal NumVinculacion, string CodNomina, string Estado, System.DateTime FechaIniFrecuencia, System.DateTime FechaFinFrecuencia)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso("NovOcasional", "U");
            Motor.ValorParam(this.dcUpdEstadoNovOcasional, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdEstadoNovOcasional, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoNovOcasional, "Estado", Estado);
            Motor.ValorParam(this.dcUpdEstadoNovOcasional, "FechaIniFrecuencia", FechaIniFrecuencia);
            Motor.ValorParam(this.dcUpdEstadoNovOcasional, "FechaFinFrecuencia", FechaFinFrecuencia);
            Motor.EjecutarNoQuery(this.dcUpdEstadoNovOcasional);
            Motor.Auditoria.Pista("CL", "NovOcasional_TCl", "U", strAuditoria);
        }

        /// <summary>
        /// Adds this nomina's embargo-linked liquidation values to ValorAcumulado. Each call adds
        /// again, so it should run once per vinculacion and nomina, and before
        /// ActualizarEstadoEmbargo_TCL checks the totals.
        /// </summary>
        public void ActualizarValorAcumEmbargo_TCL(decimal NumVinculacion, string CodNomina)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString();
            Motor.Seguridad.Permiso("Embargo", "U");
            Motor.ValorParam(this.dcUpdValorAcumEmb, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdValorAcumEmb, "CodNomina", CodNomina);
            Motor.EjecutarNoQuery(this.dcUpdValorAcumEmb);
            Motor.Auditoria.Pista("CL", "Embargo_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Closes embargos whose accumulated value reached their total. It only sees values already
        /// added by an earlier accumulation call.
        /// </summary>
        public void ActualizarEstadoEmbargo_TCL(decimal NumVinculacion)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString();
            Motor.Seguridad.Permiso("Embargo", "U");
            Motor.ValorParam(this.dcUpdValorEstEmb, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(this.dcUpdValorEstEmb);
            Motor.Auditoria.Pista("CL", "Embargo_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Marks as 'H' the novelties that reached ValorTotal and caps their FechaFin at the passed
        /// date. It relies on ActualizarValorAcumNovPeriodica_TCL having already updated
        /// ValorAcumulado.
        /// </summary>
        public void ActualizarEstadoNovPeriodica_TCL(decimal NumVinculacion, System.DateTime FechaFin)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + ", FechaFin=" + FechaFin.ToShortDateString();
            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.ValorParam(this.dcUpdValorEstNovPer, "FechaFin", FechaFin);
            Motor.ValorParam(this.dcUpdValorEstNovPer, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(this.dcUpdValorEstNovPer);
            Motor.Auditoria.Pista("CL", "NovPeriodica_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Adds this nomina's liquidated values to each matching novelty. Like the embargo
        /// accumulation, it is not idempotent.
        /// </summary>
        public void ActualizarValorAcumNovPeriodica_TCL(decimal NumVinculacion, string CodNomina)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString();
            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.ValorParam(this.dcUpdValorAcumNovPeriodica, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdValorAcumNovPeriodica, "CodNomina", CodNomina);
            Motor.EjecutarNoQuery(this.dcUpdValorAcumNovPeriodica);
            Motor.Auditoria.Pista("CL", "NovPeriodica_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Runs the same dcUpdValorAcumEmb statement as ActualizarValorAcumEmbargo_TCL, but checks
        /// the NovPeriodica update permission. Calling both for one nomina adds the sums twice.
        /// </summary>
        public void ActualizarValorAcumuladoEmbargo_TCL(decimal NumVinculacion, string CodNomina)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString();
            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.ValorParam(this.dcUpdValorAcumEmb, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdValorAcumEmb, "CodNomina", CodNomina);
            Motor.EjecutarNoQuery(this.dcUpdValorAcumEmb);
            Motor.Auditoria.Pista("CL", "Embargo_TCL", "U", strAuditoria);
        }

        public void ActulizarFechaFinNovPeriodica_TCL(decimal NumVinculacion, string CodNomina)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString();
            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.ValorParam(this.dcUpdFechaFinNovPeriodica, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdFechaFinNovPeriodica, "CodNomina", CodNomina);
            Motor.EjecutarNoQuery(this.dcUpdFechaFinNovPeriodica);
            Motor.Auditoria.Pista("CL", "NovPeriodica_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Closes the vinculacion's remaining periodic novelties at the retiro date, but only when
        /// a confirmed retiro is liquidated on or before dtFechaFin. No audit entry is written
        /// here.
        /// </summary>
        public void ActulizarFechaFinNovPeriodicaRetiro(decimal NumVinculacion, string CodNomina, System.DateTime dtFechaFin)
        {
            Motor.Seguridad.Permiso("NovPeriodica", "U");
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                DateTime fechaRetiro = DateTime.MinValue;
                // RetiroFecha and RetiroFechaLiq must both be set and RetiroConfirmado must be
                // 'S'. The vinculacion number is written into the SQL as a quoted literal.
                comando.CommandText = " SELECT RETIROFECHA FROM VINCULACION_TPP WHERE NUMVINCULACION = '" + NumVinculacion.ToString() + "' AND RETIROFECHA IS NOT NULL AND RETIROFECHALIQ IS NOT NULL AND RETIROCONFIRMADO = 'S' AND RETIROFECHALIQ <= " + Motor.Sql.Fecha(dtFechaFin);
                fechaRetiro = (DateTime)Motor.LeerEscalar(comando, DateTime.MinValue);
                // DateTime.MinValue is the fallback when no row is found, so any later value means
                // a qualifying retiro exists.
                if (fechaRetiro > DateTime.MinValue)
                {
                    using (NovPeriodicaBD novPeriodicaBD = new NovPeriodicaBD(Motor))
                    {
                        novPeriodicaBD.Seleccionar(NumVinculacion);
                        NovPeriodicaDs.NovPeriodica_TCLDataTable dtNovPeriodica = (NovPeriodicaDs.NovPeriodica_TCLDataTable)novPeriodicaBD.DataSource;
                        // The novelties are loaded only to check whether any exist. The update
                        // itself selects rows by its own WHERE clause.
                        if (dtNovPeriodica.Rows.Count > 0)
                        {
                            // FechaFin comes from the retiro date, not from dtFechaFin. Open or
                            // later end dates are cut back to the retiro.
                            Motor.ValorParam(this.dcUpdEstadoNovPeriodicaRetiro, "FechaFin", fechaRetiro);
                            Motor.ValorParam(this.dcUpdEstadoNovPeriodicaRetiro, "NumVinculacion", NumVinculacion);
                            Motor.EjecutarNoQuery(this.dcUpdEstadoNovPeriodicaRetiro);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes 'R' novelties that ended before the latest base-liquidation start of this nomina.
        /// </summary>
        public void ActulizarEstadoNovPeriodicaCerradas(decimal NumVinculacion, string CodNomina)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " CodNomina=" + CodNomina.ToString();
            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.ValorParam(this.dcUpdEstadoNovPeriodica, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdEstadoNovPeriodica, "CodNomina", CodNomina);
            Motor.EjecutarNoQuery(this.dcUpdEstadoNovPeriodica);
            Motor.Auditoria.Pista("CL", "NovPeriodica_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Runs without a permission check and matches only process 13 cut-off dates.
        /// </summary>
        public void ActualizarEstadoNovRetroActivo_TCL(string CodNomina, string Estado, decimal NumVinculacion)
        {
            string strAuditoria = " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString() + " NumVinculacion=" + NumVinculacion.ToString();
            Motor.ValorParam(this.dcUpdEstadoNovRetro, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoNovRetro, "Estado", Estado);
            Motor.ValorParam(this.dcUpdEstadoNovRetro, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(this.dcUpdEstadoNovRetro);
            Motor.Auditoria.Pista("CL", "NovRetroActivo_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Closes origin-2 novelties whose embargo is already 'H'. It should follow
        /// ActualizarEstadoEmbargo_TCL, or it finds no closed embargos to match.
        /// </summary>
        public void ActualizarEstadoNovPeriodicaDeEstadoEmbargo(decimal NumVinculacion, System.DateTime FechaFin)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + ", FechaFin=" + FechaFin.ToShortDateString();
            Motor.ValorParam(this.dcUpdEstadoNovPeriodicaEmb, "FechaFin", FechaFin);
            Motor.ValorParam(this.dcUpdEstadoNovPeriodicaEmb, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(this.dcUpdEstadoNovPeriodicaEmb);
            Motor.Auditoria.Pista("CL", "NovPeriodica_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Matches cut-off dates of processes 13, 20 and 21, where
        /// ActualizarEstadoNovRetroActivo_TCL matches only 13.
        /// </summary>
        public void ActualizarEstadoNovRetroActivo(decimal NumVinculacion, string CodNomina, string Estado)
        {
            string strAuditoria = " NumVinculacion = " + NumVinculacion.ToString() + " CodNomina = " + CodNomina + " Estado = " + Estado;
            Motor.ValorParam(this.dcUpdEstadoNovRetroActivo, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdEstadoNovRetroActivo, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoNovRetroActivo, "Estado", Estado);
            Motor.EjecutarNoQuery(this.dcUpdEstadoNovRetroActivo);
            Motor.Auditoria.Pista("CL", "NovRetroActivo_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Changes reliquidation novelties whose date falls in the month, up to the day, of any
        /// liquidation row of the nomina.
        /// </summary>
        public void ActualizarEstadoNovReliq_TCL(string CodNomina, string Estado, decimal NumVinculacion)
        {
            string strAuditoria = " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString() + " NumVinculacion=" + NumVinculacion.ToString();
            Motor.ValorParam(this.dcUpdEstadoNovReliq, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoNovReliq, "Estado", Estado);
            Motor.ValorParam(this.dcUpdEstadoNovReliq, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(this.dcUpdEstadoNovReliq);
            Motor.Auditoria.Pista("CL", "NOVRELIQUIDACION_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// The date range is inclusive at both ends, and only 'R' rows are touched.
        /// </summary>
        public void CambiarEstadoVacacionesTomadas_TCL(decimal NumVinculacion, string Estado, System.DateTime FechaIni, System.DateTime FechaFin)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso("VacacionesTomadas", "U");
            Motor.ValorParam(this.dcUpdVacacionesTomadas, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdVacacionesTomadas, "Estado", Estado);
            Motor.ValorParam(this.dcUpdVacacionesTomadas, "FechaIni", FechaIni);
            Motor.ValorParam(this.dcUpdVacacionesTomadas, "FechaFin", FechaFin);
            Motor.EjecutarNoQuery(this.dcUpdVacacionesTomadas);
            Motor.Auditoria.Pista("CL", "VacacionesTomadas_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Updates pending vacation rights consumed by vacations liquidated within
        /// FechaIni..FechaFin, subject to the collective-vacation and VacacionesDerecho2_VICL
        /// exclusions in dcUpdVacacionesDerecho.
        /// </summary>
        public void CambiarEstadoVacacionesDerecho_TCL(decimal NumVinculacion, string Estado, System.DateTime FechaIni, System.DateTime FechaFin)
        {
            string strAuditoria = " NumVinculacion = " + NumVinculacion.ToString() + " Estado = " + Estado + " FechaIni = " + FechaIni.ToString() + " FechaFin.ToShortDateString() = " + FechaFin.ToShortDateString();
            Motor.Seguridad.Permiso("VacacionesDerecho", "U");
            Motor.ValorParam(this.dcUpdVacacionesDerecho, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdVacacionesDerecho, "Estado", Estado);
            Motor.ValorParam(this.dcUpdVacacionesDerecho, "FechaIni", FechaIni);
            Motor.ValorParam(this.dcUpdVacacionesDerecho, "FechaFin", FechaFin);
            Motor.EjecutarNoQuery(this.dcUpdVacacionesDerecho);
            Motor.Auditoria.Pista("CL", "VacacionesDerecho_TCL", "U", strAuditoria);
        }

        /// <summary>
        /// Closes the vinculacion's TipoReg 2 detail rows at FechaFin. Before doing so, it records
        /// them through VinculacionDetBD.
        /// </summary>
        public void CerrarRegistroVinculacionDetxLiqDefinitiva(string CodNomina, decimal NumVinculacion, System.DateTime FechaFin)
        {
            using (EvbeLio.PP.BD.VinculacionDetBD vinculacionDetBD = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                vinculacionDetBD.SeleccionarRegistroVinculacionDetxLiqDefinitiva(NumVinculacion);
                // The snapshot is serialized before the update runs, so the audit holds the values
                // as they were before the change.
                string strAuditoria = Motor.Auditoria.SerializarJson(vinculacionDetBD.dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                Motor.ValorParam(this.dcUpdCerrarVinD, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(this.dcUpdCerrarVinD, "FechaFin", FechaFin);
                Motor.EjecutarNoQuery(this.dcUpdCerrarVinD);
                // When the snapshot serializes to blank text, no audit entry is written.
                if (!string.IsNullOrWhiteSpace(strAuditoria))
                    Motor.Auditoria.Pista("PP", "VinculacionDet", "U", strAuditoria);
            }
        }

        /// <summary>
        /// Clears the dates of detail rows that start after the retiro. It audits a snapshot taken
        /// before the update, and skips the audit when that snapshot is blank.
        /// </summary>
        public void BorrarEntiempoVinculacionDetxLiqDefinitiva(decimal NumVinculacion, System.DateTime RetiroFecha)
        {
            using (EvbeLio.PP.BD.VinculacionDetBD vinculacionDetBD = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                vinculacionDetBD.SeleccionarEntiempoVinculacionDetxLiqDefinitiva(NumVinculacion, RetiroFecha);
                string strAuditoria = Motor.Auditoria.SerializarJson(vinculacionDetBD.dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                Motor.ValorParam(this.dcUpdBorrarTiempo, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(this.dcUpdBorrarTiempo, "RetiroFecha", RetiroFecha);
                Motor.EjecutarNoQuery(this.dcUpdBorrarTiempo);
                if (!string.IsNullOrWhiteSpace(strAuditoria))
                    Motor.Auditoria.Pista("PP", "VinculacionDet", "U", strAuditoria);
            }
        }

        /// <summary>
        /// Sets the disaffiliation date on the employee's still-open fund affiliations. Note that
        /// it is keyed by CodEmpleado, not NumVinculacion.
        /// </summary>
        public void CerrarRegistroFondoEmpleadoxLiqDefinitiva(decimal CodEmpleado, System.DateTime FechaRetiro)
        {
            string strAuditoria = " CodEmpleado=" + CodEmpleado.ToString() + " FechaDesAfiliacion=" + FechaRetiro.ToShortDateString();
            Motor.Seguridad.Permiso("FondoXEmpleado", "U");
            Motor.ValorParam(this.dcUpdFondoEmpxLiqDef, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(this.dcUpdFondoEmpxLiqDef, "FechaRetiro", FechaRetiro);
            Motor.EjecutarNoQuery(this.dcUpdFondoEmpxLiqDef);
            Motor.Auditoria.Pista("CL", "FondoXEmpleado_TPP", "U", strAuditoria);
        }

        /// <summary>
        /// Undoes an unconfirmed retiro liquidated inside the frequency window by clearing the
        /// retiro columns on Vinculacion_TPP.
        /// </summary>
        public void BorrarLiquidacionDefNoConfirmada(decimal NumVinculacion, System.DateTime FechaIniFrecuencia, System.DateTime FechaFinFrecuencia)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " FechaIniFrecuencia=" + FechaIniFrecuencia.ToString() + " FechaFinFrecuencia=" + FechaFinFrecuencia.ToString();
            Motor.Seguridad.Permiso("Vinculacion", "U");
            Motor.ValorParam(this.dcUpdBorrarLiqDef, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcUpdBorrarLiqDef, "FechaIniFrecuencia", FechaIniFrecuencia);
            Motor.ValorParam(this.dcUpdBorrarLiqDef, "FechaFinFrecuencia", FechaFinFrecuencia);
            Motor.EjecutarNoQuery(this.dcUpdBorrarLiqDef);
            Motor.Auditoria.Pista("PP", "Vinculacion_TPP", "U", strAuditoria);
        }

        /// <summary>
        /// Deletes the TipoReg 4 detail rows that overlap the frequency window. This needs the
        /// VinculacionDet delete permission.
        /// </summary>
        public void BorrarVinculacionDetfNoConfirmadaAndProyectadas(decimal NumVinculacion, System.DateTime FechaIniFrecuencia, System.DateTime FechaFinFrecuencia)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " FechaIniFrecuencia=" + FechaIniFrecuencia.ToString() + " FechaFinFrecuencia=" + FechaFinFrecuencia.ToString();
            Motor.Seguridad.Permiso("VinculacionDet", "D");
            Motor.ValorParam(this.dcDelVinculacionDet, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcDelVinculacionDet, "FechaIniFrecuencia", FechaIniFrecuencia);
            Motor.ValorParam(this.dcDelVinculacionDet, "FechaFinFrecuencia", FechaFinFrecuencia);
            Motor.EjecutarNoQuery(this.dcDelVinculacionDet);
            Motor.Auditoria.Pista("PP", "VinculacionDet_TPP", "D", strAuditoria);
        }

        /// <summary>
        /// Sets the vinculacion's CodVinculacionEstado to 2 and stamps FechaModificacion.
        /// </summary>
        public void CambiarEstadoVinculacion(decimal NumVinculacion)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString();
            Motor.Seguridad.Permiso("Vinculacion", "U");
            Motor.ValorParam(this.dcUpdEstadoVinculacion, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(this.dcUpdEstadoVinculacion);
            Motor.Auditoria.Pista("CL", "Vinculacion_TPP", "U", strAuditoria);
        }

        /// <summary>
        /// Returns how many ProcesoLiquidacion_TCL rows of the nomina changed. 0 means the run was
        /// already in Estado or has no row.
        /// </summary>
        public int CambiarEstadoProcesoLiquidacion(string CodNomina, string Estado)
        {
            string strAuditoria = " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
            int filasAfectadas = 0;
            Motor.Seguridad.Permiso("ProcesoLiquidacion", "U");
            Motor.ValorParam(this.dcUpdEstadoProcesoLiquidacion, "CodNomina", CodNomina);
            Motor.ValorParam(this.dcUpdEstadoProcesoLiquidacion, "Estado", Estado);
            filasAfectadas = Motor.EjecutarNoQuery(this.dcUpdEstadoProcesoLiquidacion);
            Motor.Auditoria.Pista("CL", "ProcesoLiquidacion_TCL", "U", strAuditoria);
            return filasAfectadas;
        }

        /// <summary>
        /// Returns true when LeerEscalar yields anything other than the "" fallback, that is, when
        /// the nomina has a detail row for CodProceso.
        /// </summary>
        public bool ExisteProcesoDet(string CodNomina, decimal CodProceso)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                string Resultado = "";
                comando.CommandText = " Select CodProceso from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(CodNomina) + " and CodProceso=" + CodProceso.ToString();
                Resultado = Motor.LeerEscalar(comando, "").ToString();
                if (Resultado == "") return false;
                return true;
            }
        }

        /// <summary>
        /// Counts reliquidation novelties of the vinculacion dated within the month, up to the day,
        /// of a liquidation row of the nomina. A count above 0 returns true.
        /// </summary>
        public bool ExisteNovReliquidacion(string CodNomina, decimal Numvinculacion)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                decimal cantidad;
                cantidad = 0;
                comando.CommandText = "SELECT \r\n                                        COUNT(*) \r\n                                     FROM LIQUIDACION_TCL L\r\n                                        INNER JOIN NOVRELIQUIDACION_TCL NR ON L.NUMVINCULACION = NR.NUMVINCULACION\r\n                                     WHERE\r\n                                        L.CODNOMINA = " + Motor.CrearParam(comando, "CodNomina", CodNomina) + " AND  NR.FECHALIQUIDACION BETWEEN  " + Motor.Sql.PrimerDiaMes("l.FECHA") + " AND l.FECHA AND \r\n                                        NR.NUMVINCULACION = " + Motor.CrearParam(comando, "Numvinculacion", Numvinculacion);
                cantidad = Convert.ToDecimal(Motor.LeerEscalar(comando, 0).ToString());
                if (cantidad > 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Returns the run's Estado as text, or "" when the nomina has no ProcesoLiquidacion_TCL
        /// row.
        /// </summary>
        public string ObtenerEstado(string CodNomina)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                string Resultado = "";
                comando.CommandText = " Select Estado from ProcesoLiquidacion_TCL where CodNomina=" + Motor.Sql.Cadena(CodNomina);
                Resultado = Motor.LeerEscalar(comando, "").ToString();
                return Resultado;
            }
        }

        /// <summary>
        /// The " " fallback signals no row. Any other value means the employee has another
        /// vinculacion with CodVinculacionEstado 1.
        /// </summary>
        public bool ExisteOtraVinculacionAbierta(decimal NumVinculacion, decimal CodEmpleado)
        {
            string strSql;
            string Resultado = "";
            strSql = " Select NumVinculacion from Vinculacion_TPP where CodVinculacionEstado=1 and NumVinculacion<>" + NumVinculacion.ToString() + " and CodEmpleado=" + CodEmpleado.ToString();
            Resultado = Motor.LeerEscalar(strSql, " ").ToString();
            if (Resultado == " ") return false;
            else return true;
        }

        /// <summary>
        /// First reads CodEsquema from the vinculacion's closed TipoReg 1 rows, sorted by latest
        /// FechaFin. Only when that value is "1" does it look further; otherwise, including when no
        /// row is found, it returns false.
        /// </summary>
        public bool ExisteVinculacionAbiertaConCambioEsquema(decimal NumVinculacion, decimal CodEmpleado)
        {
            string strSql;
            string Resultado = "";
            strSql = " Select CodEsquema from VinculacionDet_TPP where NumVinculacion=" + NumVinculacion.ToString() + " and TipoReg=1 and FechaFin is not null order by FechaFin desc";
            string codEsquema = Motor.LeerEscalar(strSql, " ").ToString();
            if (codEsquema != "1") return false;
            else
            {
                // Looks for another vinculacion of the same employee with CodVinculacionEstado 1
                // that has an open TipoReg 2 row on a CodEsquema other than 1.
                strSql = " Select vd.NumVinculacion from VinculacionDet_TPP vd inner join Vinculacion_TPP v on v.NumVinculacion = vd.NumVinculacion where v.CodVinculacionEstado = 1 and v.NumVinculacion <> " + NumVinculacion.ToString() + " and v.CodEmpleado = " + CodEmpleado.ToString() + " and TipoReg=2 and vd.FechaFin is null and vd.CodEsquema<> 1";
                Resultado = Motor.LeerEscalar(strSql, " ").ToString();
                if (Resultado == " ") return false;
                else return true;
            }
        }

        /// <summary>
        /// Selects the constant 1, so a "1" result means the process exists. The "0" fallback means
        /// it does not.
        /// </summary>
        public bool ExisteProceso(string CodNomina, decimal CodProceso)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                string Resultado = "0";
                comando.CommandText = " Select 1 from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(CodNomina) + " and CodProceso=" + CodProceso.ToString();
                Resultado = Motor.LeerEscalar(comando, "0").ToString();
                if (Resultado == "1") return true;
                return false;
            }
        }

        /// <summary>
        /// The process codes come from configuration and are pasted into an IN list. The configured
        /// value must therefore be valid SQL list text, and valorpordefecto is used when the
        /// setting is absent.
        /// </summary>
        public bool ExisteProceso(string CodNomina, int configuracion, string valorpordefecto)
        {
            string procesos = Motor.LeerConfiguracion(configuracion, valorpordefecto);
            IDbCommand comando = Motor.CrearCommand(cnBD);
            string Resultado = "0";
            comando.CommandText = " Select 1 from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(CodNomina) + " and CodProceso in (" + procesos + ")";
            Resultado = Motor.LeerEscalar(comando, "0").ToString();
            if (Resultado == "1") return true;
            else return false;
        }

        /// <summary>
        /// The " " fallback means no confirmed, non-desligada retiro was liquidated in the window.
        /// An audit entry is written in both outcomes, and CodNomina appears only in that entry.
        /// </summary>
        public bool ExisteLiquidacionDefConfirmada(string CodNomina, decimal NumVinculacion, System.DateTime FechaIniFrecuencia, System.DateTime FechaFinFrecuencia)
        {
            string Resultado = "";
            string strAuditoria = " CodNomina=" + CodNomina.ToString() + " NumVinculacion=" + NumVinculacion.ToString() + " FechaIniFrecuencia=" + FechaIniFrecuencia.ToShortDateString() + " FechaFinFrecuencia=" + FechaFinFrecuencia.ToShortDateString();
            Motor.ValorParam(this.dcSelExisLiqDef, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcSelExisLiqDef, "FechaIniFrecuencia", FechaIniFrecuencia);
            Motor.ValorParam(this.dcSelExisLiqDef, "FechaFinFrecuencia", FechaFinFrecuencia);
            Resultado = Motor.LeerEscalar(this.dcSelExisLiqDef, " ").ToString();
            if (Resultado == " ")
            {
                Motor.Auditoria.Pista("CL", "ExisteLiquidacionDef", "S", strAuditoria);
                return false;
            }
            else
            {
                Motor.Auditoria.Pista("CL", "ExisteLiquidacionDef", "S", strAuditoria);
                return true;
            }
        }

        /// <summary>
        /// Returns true when the vinculacion's RetiroFechaLiq equals the FechaCorte of process 4 in
        /// this nomina.
        /// </summary>
        public bool ExisteLiqDefDesligada(string CodNomina, decimal NumVinculacion)
        {
            string Resultado = "";
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = "SELECT 'X'  FROM vinculacion_tpp v, procesoliquidaciondet_tcl pl  WHERE pl.codnomina = " + Motor.CrearParam(comando, "CodNomina", CodNomina) + " AND pl.codproceso = 4 AND pl.fechacorte = v.retirofechaliq  AND v.numvinculacion = " + Motor.CrearParam(comando, "NumVinculacion", NumVinculacion);
                Resultado = Motor.LeerEscalar(comando, "").ToString();
            }
            if (Resultado == "X") return true;
            else return false;
        }

        /// <summary>
        /// Casts the scalar straight to DateTime. If LeerEscalar returns the "" fallback, the cast
        /// throws, so callers need a vinculacion that has a RetiroFecha.
        /// </summary>
        public System.DateTime ObtenerRetiroFecha(decimal NumVinculacion)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = " Select RetiroFecha from Vinculacion_TPP where NumVinculacion=" + NumVinculacion.ToString();
                DateTime retiroFecha = (DateTime)Motor.LeerEscalar(comando, "");
                return retiroFecha;
            }
        }

        /// <summary>
        /// Sets FechaIni and FechaFin from the first LiquidacionBase_TCL row of the vinculacion and
        /// nomina. It throws ApplicationException when there is no row, and a NULL in either column
        /// makes its cast throw.
        /// </summary>
        public void InfoLiqBaseFechas(decimal NumVinculacion, string CodNomina, ref System.DateTime FechaIni, ref System.DateTime FechaFin)
        {
            bool encontrado = false;
            Motor.ValorParam(this.dcSelInfoLiqBaseFechas, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcSelInfoLiqBaseFechas, "CodNomina", CodNomina);
            // The connection is opened here because a data reader needs it open. The finally block
            // closes it even when the read or a cast fails.
            cnBD.Open();
            try
            {
                using (IDataReader lector = Motor.CrearDataReader(this.dcSelInfoLiqBaseFechas))
                {
                    if (lector.Read())
                    {
                        FechaIni = (DateTime)lector["FechaIni"];
                        FechaFin = (DateTime)lector["FechaFin"];
                        encontrado = true;
                    }
                }
            }
            finally
            {
                cnBD.Close();
            }
            // The check comes after the connection is closed, so the exception never leaves the
            // connection open.
            if (!encontrado)
                throw new ApplicationException(string.Format("No se encuentran datos de FechaIni y FechaFin en Liquidacion Base para NumVinculacion={0} CodNomina={1}", NumVinculacion, CodNomina));
        }

        /// <summary>
        /// Returns the employee code as text, or "" when the vinculacion does not exist.
        /// </summary>
        public string CodEmpleadoxVinculacion(decimal NumVinculacion)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                string Resultado = "";
                comando.CommandText = " Select CodEmpleado from Vinculacion_TPP where NumVinculacion=" + NumVinculacion.ToString();
                Resultado = Motor.LeerEscalar(comando, "").ToString();
                return Resultado;
            }
        }

        /// <summary>
        /// Loads Fecha and Valor for concept P2PORFISEM with CodProcedencia 16. When that yields no
        /// rows, it falls back to P2DIAS360 rows, with Valor forced to 0, for vinculaciones without
        /// a P2PORFISEM row.
        /// </summary>
        public void CargarInformacionRetefuente(string CodNomina, decimal NumVinculacion)
        {
            IDbCommand comando;
            using (comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = " Select Fecha,Valor  from Liquidacion_TCL Where CodProcedencia=16 and CodConcepto='P2PORFISEM' and CodNomina=" + Motor.Sql.Cadena(CodNomina) + "and NumVinculacion=" + NumVinculacion.ToString();
                Motor.CargarDatos((DataTable)this.dsConfirmacionNomina.InformacionReteFuente, comando);
                // The fallback query runs only when the first query left InformacionReteFuente
                // empty.
                if (this.dsConfirmacionNomina.InformacionReteFuente.Rows.Count == 0)
                {
                    comando.CommandText = " Select Fecha,0 Valor  from Liquidacion_TCL L Where CodProcedencia=16 and CodConcepto='P2DIAS360' and CodNomina=" + Motor.Sql.Cadena(CodNomina) + " and NumVinculacion=" + NumVinculacion.ToString() + " and not exists(Select * from Liquidacion_TCL l2 Where L2.NumVinculacion=l.NumVinculacion and L2.CodNomina=L.CodNomina and L2.CodProcedencia=L2.CodProcedencia and L2.CodConcepto='P2PORFISEM' )";
                    Motor.CargarDatos((DataTable)this.dsConfirmacionNomina.InformacionReteFuente, comando);
                }
                comando.Dispose();
                comando = null;
            }
        }

        /// <summary>
        /// Writes one ResultadoRetencion_TCL row carrying only the dates and Porcentaje. The insert
        /// requires the ProcesoLiquidacion insert permission.
        /// </summary>
        public void InsertarReteFuente(decimal NumVinculacion, System.DateTime FechaIni, System.DateTime FechaFin, decimal Porcentaje)
        {
            string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Porcentaje=" + Porcentaje.ToString();
            Motor.Seguridad.Permiso("ProcesoLiquidacion", "I");
            Motor.ValorParam(this.dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(this.dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(this.dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(this.dcIns, "Porcentaje", Porcentaje);
            Motor.EjecutarNoQuery(this.dcIns);
            Motor.Auditoria.Pista("CL", "ResultadoRetencion", "I", strAuditoria);
        }

        /// <summary>
        /// True when a Procedimiento 2 retention row exists for the vinculacion with FechaIni equal
        /// to Fecha. The date is passed through its short-date text.
        /// </summary>
        public bool ExisteHistoricoRetefuente(decimal NumVinculacion, System.DateTime Fecha)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = " Select 1 from  ResultadoRetencion_TCl Where NumVinculacion=" + NumVinculacion.ToString() + " and FechaIni=" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " and Procedimiento=2";
                string Resultado = Motor.LeerEscalar(comando, "0").ToString();
                if (Resultado == "0") return false;
                return true;
            }
        }

        /// <summary>
        /// When the nomina has no detail row for CodProcesso, LeerEscalar's fallback supplies a
        /// fixed date built in the code; callers can compare against it to detect that case.
        /// </summary>
        public System.DateTime ObtenerFechaCorte(string CodNomina, decimal CodProceso)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = " Select FechaCorte from  ProcesoLiquidacionDet_TCL Where CodNomina=" + Motor.CrearParam(comando, "CodNomina", CodNomina) + " and CodProceso=" + CodProceso.ToString();
                DateTime fechaCorte = (DateTime)Motor.LeerEscalar(comando, new DateTime(1900, 1, 1));
                return fechaCorte;
            }
        }

        /// <summary>
        /// Exposes the table filled by SeleccionarProcesoLiquidacionDet.
        /// </summary>
        public DataTable DataSourceProcesoDet
        {
            get
            {
                return this.dsConfirmacionNomina.Tables["ProcesoLiquidacionDet"];
            }
        }

        /// <summary>
        /// Exposes the table filled by CargarInformacionRetefuente.
        /// </summary>
        public DataTable DataSourceReteFuente
        {
            get
            {
                return this.dsConfirmacionNomina.Tables["InformacionReteFuente"];
            }
        }

        /// <summary>
        /// Changes the state of novelties with Origen 3 or 14 whose DetOrigen matches a
        /// taken-vacation Proceso liquidated in the window. The command is built and disposed on
        /// each call, with no permission check or audit entry.
        /// </summary>
        public void ActualizarEstadoNovPeriodica(decimal NumVinculacion, string CodNomina, string Estado, System.DateTime FechaIni, System.DateTime FechaFin)
        {
            using (IDbCommand comando = Motor.CrearCommand(cnBD))
            {
                comando.CommandText = "UPDATE NovPeriodica_TCL SET NovPeriodica_TCL.Estado = " + Motor.CrearParam(comando, "Estado") + " WHERE NovPeriodica_TCL.NumVinculacion = " + Motor.CrearParam(comando, "NumVinculacion") + " AND NovPeriodica_TCL.Origen IN (" + 3m.ToString() + "," + 14m.ToString() + ")  AND EXISTS (  SELECT 'X' FROM VacacionesTomadas_TCL vt  WHERE  vt.NumVinculacion = NovPeriodica_TCL.NumVinculacion  AND vt.Proceso = NovPeriodica_TCL.DetOrigen  AND vt.FechaLiquidacion BETWEEN " + Motor.CrearParam(comando, "FechaIni", DbType.DateTime, 0) + " AND " + Motor.CrearParam(comando, "FechaFin", DbType.DateTime, 0) + " )";
                Motor.ValorParam(comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(comando, "Estado", Estado);
                Motor.ValorParam(comando, "FechaIni", FechaIni);
                Motor.ValorParam(comando, "FechaFin", FechaFin);
                Motor.EjecutarNoQuery(comando);
            }
        }

        /// <summary>
        /// Looks across all of the employee's vinculaciones for a Procedimiento 2 retention row
        /// with exactly this FechaIni and FechaFin.
        /// </summary>
        public bool ExisteValorRetencionEmpleadoPeriodo(decimal CodEmpleado, System.DateTime FechaIni, System.DateTime FechaFin)
        {
            IDbCommand comando = Motor.CrearCommand(cnBD);
            string Resultado = "0";
            comando.CommandText = "Select 1 from ResultadoRetencion_TCl RR INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = RR.NUMVINCULACION  Where v.CodEmpleado=" + CodEmpleado.ToString() + " and RR.FechaIni=" + Motor.Sql.Fecha(FechaIni.ToShortDateString()) + " and RR.FechaFin=" + Motor.Sql.Fecha(FechaFin.ToShortDateString()) + " and RR.Procedimiento=2";
            Resultado = Motor.LeerEscalar(comando, "0").ToString();
            if (Resultado == "1") return true;
            else return false;
        }

        /// <summary>
        /// Returns the Porcentaje of a matching retention row, or 0 through the "0" fallback when
        /// none exists.
        /// </summary>
        public decimal ObtenerUltimoValorRetencionEmpleadoPeriodo(decimal CodEmpleado, System.DateTime FechaIni, System.DateTime FechaFin)
        {
            IDbCommand comando = Motor.CrearCommand(cnBD);
            // Row limiting depends on the provider. SqlClient gets TOP 1, combined with the
            // descending NUMVINCULACION order; OracleClient gets a ROWNUM=1 condition.
            comando.CommandText = "Select " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? " TOP 1 " : string.Empty) + " PORCENTAJE from ResultadoRetencion_TCl RR INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = RR.NUMVINCULACION  Where v.CodEmpleado=" + CodEmpleado.ToString() + " and RR.FechaIni=" + Motor.Sql.Fecha(FechaIni.ToShortDateString()) + " and RR.FechaFin=" + Motor.Sql.Fecha(FechaFin.ToShortDateString()) + " and RR.Procedimiento=2" + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM=1 " : string.Empty) + " Order by RR.NUMVINCULACION desc";
            return decimal.Parse(Motor.LeerEscalar(comando, "0").ToString());
        }

        /// <summary>
        /// Moves the vinculacion's PENSIONADO_TPP row from CODESTADOPENSIONADO 1 to 2. Rows in any
        /// other state are left as they are.
        /// </summary>
        public void ActualizarEstadoPensionado(decimal numVinculacion)
        {
            // The SQL and its parameters are created only on the first call. Later calls reuse
            // them and only rebind the values.
            if (string.IsNullOrWhiteSpace(this.dcEstadoPensionado.CommandText))
            {
                this.dcEstadoPensionado.CommandText = "UPDATE PENSIONADO_TPP SET CODESTADOPENSIONADO = " + Motor.CrearParam(dcEstadoPensionado, "codEstadoConfirmado") + " WHERE NUMVINCULACION = " + Motor.CrearParam(dcEstadoPensionado, "numVinculacion") + " AND CODESTADOPENSIONADO = " + Motor.CrearParam(dcEstadoPensionado, "codEstadoNuevo");
            }
            Motor.ValorParam(this.dcEstadoPensionado, "codEstadoConfirmado", 2m);
            Motor.ValorParam(this.dcEstadoPensionado, "numVinculacion", numVinculacion);
            Motor.ValorParam(this.dcEstadoPensionado, "codEstadoNuevo", 1m);
            Motor.EjecutarNoQuery(this.dcEstadoPensionado);
        }

        /// <summary>
        /// Returns each SECUENCIANOVPERIODICA of the vinculacion in this nomina mapped to its net
        /// liquidated value, with 'RI' concepts subtracted. For example, VALOR 500 with class 'RI'
        /// and VALOR 200 otherwise gives -500 + 200 = -300.
        /// </summary>
        public Dictionary<decimal, decimal> NovedadesGalbedexLiquidadas(decimal numVinculacion, string codNomina)
        {
            // As in ActualizarEstadoPensionado, the SQL and its parameters are created only once.
            // Each call then rebinds numVinculacion and codNomina below.
            if (string.IsNullOrWhiteSpace(this.dcCargarNovedadValorGalbedex.CommandText))
            {
                this.dcCargarNovedadValorGalbedex.CommandText = "SELECT SECUENCIANOVPERIODICA, SUM(VALOR * (CASE CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)) VALOR FROM LIQUIDACION_TCL WHERE NUMVINCULACION = " + Motor.CrearParam(dcCargarNovedadValorGalbedex, "numVinculacion", numVinculacion) + " AND CODNOMINA = " + Motor.CrearParam(dcCargarNovedadValorGalbedex, "codNomina", codNomina) + " AND SECUENCIANOVPERIODICA IS NOT NULL GROUP BY SECUENCIANOVPERIODICA";
            }
            Dictionary<decimal, decimal> novedadValor = new Dictionary<decimal, decimal>();
            try
            {
                cnBD.Open();
                Motor.ValorParam(this.dcCargarNovedadValorGalbedex, "numVinculacion", numVinculacion);
                Motor.ValorParam(this.dcCargarNovedadValorGalbedex, "codNomina", codNomina);
                using (IDataReader lector = Motor.CrearDataReader(this.dcCargarNovedadValorGalbedex))
                {
                    while (lector.Read())
                    {
                        // GROUP BY SECUENCIANOVPERIODICA yields one row per key, so Add never
                        // meets a duplicate key. Rows with a NULL key are excluded by the WHERE
                        // clause.
                        novedadValor.Add(lector.GetDecimal(0), lector.GetDecimal(1));
                    }
                }
            }
            finally
            {
                cnBD.Close();
            }
            return novedadValor;
        }

        /// <summary>
        /// Pushes the per-novelty totals from NovedadesGalbedexLiquidadas, keyed by CODNOVPERIODICA,
        /// into the accumulated values on the motorGALBEDEX database.
        /// </summary>
        public void ActualizarEmbargoNovedadGALBEDEX(decimal numVinculacion, Dictionary<decimal, decimal> novedadValorDic, Motor motorGALBEDEX)
        {
            using (IDbConnection conexion = motorGALBEDEX.CrearConnection())
            {
                using (IDbCommand comando = motorGALBEDEX.CrearCommand(conexion))
                {
                    try
                    {
                        // All updates for every novelty in the dictionary share one transaction on
                        // motorGALBEDEX. A failure on any novelty rolls back all of them.
                        motorGALBEDEX.BeginTransaction();
                        string origen;
                        decimal codOrigen, detOrigen;
                        foreach (KeyValuePair<decimal, decimal> novedad in novedadValorDic)
                        {
                            // The same command object is reused for every statement. Clearing its
                            // parameters stops values from the previous statement from being sent
                            // with the new one.
                            comando.Parameters.Clear();
                            // Reads CODORIGEN and DETORIGEN joined by '|' into one value. For
                            // example, "2|15" splits into codOrigen 2 and detOrigen 15.
                            comando.CommandText = "SELECT CODORIGEN || '|' || DETORIGEN FROM NOVPERIODICA_TFM WHERE CODNOVPERIODICA = " + motorGALBEDEX.CrearParam(comando, "codNovedad", novedad.Key);
                            origen = motorGALBEDEX.LeerEscalar(comando, "").ToString();
                            // A novelty with no NOVPERIODICA_TFM row gives the "" fallback and is
                            // skipped without any update.
                            if (!string.IsNullOrWhiteSpace(origen))
                            {
                                codOrigen = Convert.ToDecimal(origen.Split('|')[0]);
                                detOrigen = Convert.ToDecimal(origen.Split('|')[1]);
                                comando.Parameters.Clear();
                                comando.CommandText = "UPDATE NOVPERIODICA_TFM SET VALORACUMULADO = (CASE WHEN VALORACUMULADO IS NOT NULL THEN VALORACUMULADO ELSE 0 END) + " + motorGALBEDEX.CrearParam(comando, "valor", novedad.Value) + " WHERE CODNOVPERIODICA = " + motorGALBEDEX.CrearParam(comando, "codNovedad", novedad.Key);
                                motorGALBEDEX.EjecutarNoQuery(comando);
                                comando.Parameters.Clear();
                                comando.CommandText = "UPDATE NOVEDADVINCULACIONPENSION_TFM SET VALORACUMULADO = (CASE WHEN VALORACUMULADO IS NOT NULL THEN VALORACUMULADO ELSE 0 END) + " + motorGALBEDEX.CrearParam(comando, "valor", novedad.Value) + " WHERE CODNOVPERIODICA = " + motorGALBEDEX.CrearParam(comando, "codNovedad", novedad.Key) + " AND NUMVINCULACIONPENSION = " + motorGALBEDEX.CrearParam(comando, "numVinculacion", numVinculacion);
                                motorGALBEDEX.EjecutarNoQuery(comando);
                                // Only origin 2 updates the embargo, with detOrigen used as
                                // CODEMBARGO. Other origins update just the two novelty tables.
                                if (codOrigen == 2m)
                                {
                                    comando.Parameters.Clear();
                                    comando.CommandText = "UPDATE EMBARGO_TFM SET VALORACUMULADO = (CASE WHEN VALORACUMULADO IS NOT NULL THEN VALORACUMULADO ELSE 0 END) + " + motorGALBEDEX.CrearParam(comando, "valor", novedad.Value) + " WHERE CODEMBARGO = " + motorGALBEDEX.CrearParam(comando, "codEmbargo", detOrigen);
                                    motorGALBEDEX.EjecutarNoQuery(comando);
                                }
                            }
                        }
                        motorGALBEDEX.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        // Rollback happens only if a transaction is still active, then the
                        // exception is rethrown to the caller.
                        if (motorGALBEDEX.TransaccionActiva)
                            motorGALBEDEX.RollbackTransaction();
                        throw ex;
                    }
                }
            }
        }

        #endregion
    }
}
