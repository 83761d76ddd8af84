/*
 * Loads into dsFia's Empleado table the employee linkages (vinculaciones) whose latest detail row
 * in a scheme group falls in a date window. It builds a single SQL SELECT as text and runs it
 * through Motor. CargarEmpleado first builds optional WHERE fragments from the payroll type, the
 * origin group, the base group, configuration entries and the additional-payroll flag. It then
 * picks one of five query shapes by Modo and appends those fragments in a fixed order. When
 * GrupoProcedencia is 32, modes 1 to 4 and the novelty fragment compare dates against each
 * linkage's own retirofecha instead of the FechaIni/FechaFin parameters. Placeholders are created
 * by Motor.CrearParam while the text is built, reused through Motor.NombreParam, and given values
 * only after the text is complete.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class FiaBD : BaseBD
    {
        /// <summary>
        /// Realiza la consulta de todos los empleados con vinculaciones vigentes
        /// a el esquema del grupo de los fondos (Colpensiones=5,Dallara=6,etc.) al cual pertenece.
        /// </summary>
        public void CargarEmpleado(Int32 Modo, Int32 GrupoEsquema, DateTime FechaIni, DateTime FechaFin, String Parametro
            , Int32 BaseGrupo, Int32 CodPlanillaTipo, String Periodo, String PeriodoProceso, Boolean PlanillaAdicional, decimal GrupoProcedencia, object SecFormulario)
        {
            // Every placeholder created below through Motor.CrearParam is attached to this one
            // command, which runs on the class connection cnBD and is disposed after the load at
            // the end.
            IDbCommand Cmd = Motor.CrearCommand(cnBD);
            // Holds the 'CASO' novelty / transfer-scheme filter. It stays empty when BaseGrupo is
            // not 0, 2 or 3, so no novelty condition is appended for other base groups.
            String A = "";
            // Holds the filter that requires a matching Liquidacion_TCL line. It stays empty
            // unless CodPlanillaTipo is 2, or CodPlanillaTipo is 3 with GrupoProcedencia 13, 4 or
            // 32.
            String strClaseCambio = "";
            String Procedencia;
            String strCodEsquemaTraslado;
            String Concatenar = "";
            // Holds the filter on the linkage state. It is set by configuration entry 1040 and
            // then overridden when GrupoProcedencia is 32.
            String strVinculacionVigente = "";
            // Holds the filter that excludes linkages already reported on a matching form. It is
            // only set when PlanillaAdicional is true.
            String strPlanillaAdicional = "";

            // Configuration entry 141, with default "1", supplies the scheme codes used by the
            // novelty filters. The value is pasted unquoted inside IN (...), so it must be a list
            // the database accepts as it stands; the default gives "vd.CodEsquema IN (1)".
            strCodEsquemaTraslado = Motor.LeerConfiguracion(141, "1").ToString();
            // A Parametro of "ND" ends the call before any query text is built, so nothing is
            // loaded into dsFia.Empleado. The check runs for every Modo, including modes 1 and 5,
            // which otherwise never read Parametro.
            if (Parametro == "ND") return;

            // Vacaciones
            if (CodPlanillaTipo == 2)
            {
                // The origin code is inlined into the IN list of the fragment below rather than
                // bound as a parameter.
                Procedencia = "15"; //vac
                // For vacation payroll, only linkages with a 'VN' liquidation line of origin 15
                // dated inside FechaIni..FechaFin, whose CodNomina starts with Periodo, are kept.
                // The LIKE pattern is Periodo joined to '%' with the engine token from
                // Motor.Sql.Concat(), so Periodo "P1" matches nominas "P1" and "P1X" but not
                // "XP1". The dates are written as literals by Motor.Sql.Fecha, so this fragment
                // does not depend on the FechaIni/FechaFin placeholders being bound.
                strClaseCambio = " AND EXISTS( SELECT 'X' " +
                                 "                   FROM Liquidacion_TCL l " +
                                 "                   WHERE " +
                                 "                   l.NumVinculacion = v.NumVinculacion " +
                                 "                   AND l.CodNomina LIKE " + Motor.Sql.Cadena(Periodo) + Motor.Sql.Concat() + "'%' " +
                                 "                   AND l.Fecha BETWEEN " + Motor.Sql.Fecha(FechaIni) + " AND " + Motor.Sql.Fecha(FechaFin) +
                                 "                   AND l.ClaseConcepto = 'VN' " +
                                 "                   AND l.CodProcedencia IN (" + Procedencia + ") )";
            }

            // Payroll type 3 picks its liquidation filter from GrupoProcedencia. Any origin other
            // than 13, 4 or 32 leaves strClaseCambio empty, so no liquidation condition is added.
            if (CodPlanillaTipo == 3)
            {
                if (GrupoProcedencia == 13)
                {
                    // This list is inlined unquoted into the IN clause, so it must remain
                    // comma-separated numbers.
                    Procedencia = "13, 20, 21";
                    // Origin group 13 requires an 'RJ' liquidation line dated in the window from
                    // process 13, 20 or 21. Unlike the vacation case, the list is matched against
                    // CodProceso, not CodProcedencia.
                    strClaseCambio = " AND EXISTS(  SELECT 'X' FROM Liquidacion_TCL l WHERE  " +
                        " l.NumVinculacion = v.NumVinculacion " +
                        " AND l.CodNomina LIKE " + Motor.Sql.Cadena(Periodo) +
                            Motor.Sql.Concat() + "'%' " +
                        " AND l.Fecha BETWEEN " + Motor.Sql.Fecha(FechaIni) +
                        " AND " + Motor.Sql.Fecha(FechaFin) +
                        " AND l.ClaseConcepto = 'RJ' " +
                        " AND l.CodProceso IN (" + Procedencia + ") " +
                    " )";
                }
                else if (GrupoProcedencia == 4) // Censantia
                {
                    Procedencia = "1,4";
                    // Origin group 4 requires a 'VN' line whose CodProcedencia is 4, with the same
                    // CodNomina prefix match. The window test uses the line's Fechaini column
                    // rather than Fecha.
                    strClaseCambio = " AND EXISTS( SELECT 'X' FROM Liquidacion_TCL l WHERE l.NumVinculacion = v.NumVinculacion " +
                            " AND l.CodNomina LIKE " + Motor.Sql.Cadena(Periodo) + Motor.Sql.Concat() + "'%' " +
                            " AND l.Fechaini BETWEEN " + Motor.Sql.Fecha(FechaIni) +
                            " AND " + Motor.Sql.Fecha(FechaFin) +
                            " AND l.ClaseConcepto = 'VN' " +
                            " AND l.Codprocedencia = 4 )";
                }
                else if (GrupoProcedencia == 32)// Cese de Actividades
                {
                    // Origin group 32 requires an 'RJ' or 'RI' line from process 31 dated exactly
                    // on the linkage's retirofecha, since both BETWEEN bounds are equal. The
                    // employee must also appear in the FIA detail of form SecFormulario for
                    // PeriodoProceso with NOVRET set to 'x' or 'X', compared after UPPER.
                    // SecFormulario goes through Convert.ToDecimal, so null becomes 0 and a
                    // non-numeric string throws FormatException before any query runs.
                    strClaseCambio = " AND EXISTS( SELECT 'X' FROM Liquidacion_TCL l " +
                            "WHERE l.NumVinculacion = v.NumVinculacion " +
                            " AND l.CodNomina LIKE " + Motor.Sql.Cadena(Periodo) + Motor.Sql.Concat() + "'%' " +
                            " AND l.Fecha BETWEEN v.retirofecha  AND v.retirofecha " +
                            " AND l.ClaseConcepto IN ('RJ','RI') " +
                            " AND l.CodProceso IN (31) )  " + // CESE DE ACTIVIDADES
                            " AND  EXISTS( SELECT 'X' FROM FIA_TCL F  " +
                            " INNER JOIN FIADET_TCL FD ON FD.PERIODO = FD.PERIODO " +
                            " AND F.SECFORMULARIO = FD.SECFORMULARIO " +
                            " WHERE FD.PERIODO = " + Motor.Sql.Cadena(PeriodoProceso) + " AND FD.SECFORMULARIO = " + Motor.Sql.Numero(Convert.ToDecimal(SecFormulario)) +
                            " AND FD.CODEMPLEADO = v.CODEMPLEADO AND UPPER(FD.NOVRET) = 'X') ";
                }
            }

            // For base group 0, a linkage is kept if it has a 'CASO' periodic novelty that
            // overlaps the period, or if its detail scheme vd.CodEsquema is one of the configured
            // transfer codes. The outer parentheses keep the OR from mixing with the other ANDed
            // conditions.
            if (BaseGrupo == 0)
            {
                // Para calcular Novedades en Blanco
                //incluir novedades del concepto caso
                if (GrupoProcedencia == 32)
                {
                    // With origin 32, the novelty must span the retirofecha itself and must have
                    // an end date, because a null np.FechaFin fails the >= comparison and there is
                    // no IS NULL alternative here.
                    A = " AND (EXISTS (" +
                         " SELECT 'X' FROM NovPeriodica_TCL np" +
                        String.Format("  WHERE  np.NumVinculacion = v.NumVinculacion" +
                        "  AND np.CodConcepto = '{0}'" +
                         " AND np.FechaIni <= v.retirofecha" +
                         "  AND (np.FechaFin >= v.retirofecha) ) OR vd.CodEsquema IN ({1}))", "CASO", strCodEsquemaTraslado);
                }
                else
                {
                    // String.Format fills {1} with the FechaIni placeholder name and {2} with
                    // FechaFin, so the test reads np.FechaIni <= FechaFin AND (np.FechaFin >=
                    // FechaIni OR open-ended), and any overlap qualifies. For example, with a
                    // window of days 1 to 31, a novelty from day 25 to day 40 passes, while one
                    // starting on day 32 fails. NombreParam only yields the name; the placeholder
                    // itself is created later by CrearParam inside the chosen query shape.
                    A = " AND (EXISTS (" +
                    " SELECT 'X' FROM NovPeriodica_TCL np" +
                   String.Format("  WHERE  np.NumVinculacion = v.NumVinculacion" +
                   "  AND np.CodConcepto = '{0}'" +
                    " AND np.FechaIni <= {2}" +
                    "  AND (np.FechaFin >= {1} OR np.FechaFin IS null) ) OR vd.CodEsquema IN ({3}))",
                    "CASO", Motor.NombreParam("FechaIni"), Motor.NombreParam("FechaFin"), strCodEsquemaTraslado);
                }
            }

            // Base group 3 builds exactly the same text as base group 0 in both origin paths.
            if (BaseGrupo == 3) // Solo SS
            {
                if (GrupoProcedencia == 32)
                {
                    // This is the same retirofecha-based novelty test as in base group 0.
                    A = " AND (EXISTS (" +
                        " SELECT 'X' FROM NovPeriodica_TCL np" +
                       String.Format("  WHERE  np.NumVinculacion = v.NumVinculacion" +
                       "  AND np.CodConcepto = '{0}'" +
                        " AND np.FechaIni <= v.retirofecha" +
                        "  AND (np.FechaFin >= v.retirofecha) ) OR vd.CodEsquema IN ({1}))", "CASO", strCodEsquemaTraslado);
                }
                else
                {
                    // This is the same overlap test as the base group 0 text, with {1} bound to
                    // FechaIni and {2} to FechaFin.
                    A = " AND (EXISTS (" +
                        " SELECT 'X' FROM NovPeriodica_TCL np" +
                       String.Format("  WHERE  np.NumVinculacion = v.NumVinculacion" +
                       "  AND np.CodConcepto = '{0}'" +
                        " AND np.FechaIni <= {2}" +
                        "  AND (np.FechaFin >= {1} OR np.FechaFin IS null) ) OR vd.CodEsquema IN ({3}))",
                        "CASO", Motor.NombreParam("FechaIni"), Motor.NombreParam("FechaFin"), strCodEsquemaTraslado);
                }
            }

            // Base group 2 keeps the inclusive test for origin 32 and reverses it otherwise.
            if (BaseGrupo == 2) // Excluir SS
            {
                if (GrupoProcedencia == 32)
                {
                    // With origin 32, the fragment is identical to the inclusive form used for
                    // base groups 0 and 3.
                    A = " AND (EXISTS (" +
                        " SELECT 'X' FROM NovPeriodica_TCL np" +
                       String.Format("  WHERE  np.NumVinculacion = v.NumVinculacion" +
                       "  AND np.CodConcepto = '{0}'" +
                        " AND np.FechaIni <= v.retirofecha" +
                        "  AND (np.FechaFin >= v.retirofecha) ) OR vd.CodEsquema IN ({1}))", "CASO", strCodEsquemaTraslado);
                }
                else
                {
                    // Outside origin 32 the test is inverted. The linkage must have no 'CASO'
                    // novelty overlapping the window, and its detail scheme must be outside the
                    // configured list. This fragment needs no outer parentheses because its two
                    // conditions are joined by AND, not OR.
                    A = " AND NOT EXISTS (" +
                    " SELECT 'X' FROM NovPeriodica_TCL np" +
                    String.Format("  WHERE  np.NumVinculacion = v.NumVinculacion" +
                    "  AND np.CodConcepto = '{0}'" +
                     " AND np.FechaIni <= {2}" +
                     "  AND (np.FechaFin >= {1} OR np.FechaFin IS null) ) AND vd.CodEsquema NOT IN ({3})", "CASO", Motor.NombreParam("FechaIni"), Motor.NombreParam("FechaFin"), strCodEsquemaTraslado);
                }
            }

            // When configuration entry 1040 (default "S") is "S", linkages whose Vinculacion_TPP
            // row has CodVinculacionEstado 2 are dropped. Any other value leaves the state
            // unfiltered.
            if (Motor.LeerConfiguracion(1040, "S") == "S")
                strVinculacionVigente = " AND NOT EXISTS (" +
                            " SELECT 'X' FROM Vinculacion_TPP v4" +
                            " WHERE v4.NumVinculacion = v.NumVinculacion " +
                            " AND v4.CodVinculacionEstado = 2 )";

            // This runs after the configuration check, so origin 32 always replaces that fragment
            // with the opposite test, keeping only linkages in state 2 regardless of entry 1040.
            if (GrupoProcedencia == 32)
            {
                strVinculacionVigente = " AND EXISTS (" +
                            " SELECT 'X' FROM Vinculacion_TPP v4" +
                            " WHERE v4.NumVinculacion = v.NumVinculacion " +
                            " AND v4.CodVinculacionEstado = 2 )";
            }
            
            // For an additional payroll, linkages already listed in a FIA form detail with the
            // same Periodo, PeriodoProceso and payroll type, and with CodTipo equal to BaseGrupo,
            // are excluded. These values are written into the text as literals by Motor.Sql
            // helpers rather than bound.
            if (PlanillaAdicional)
                strPlanillaAdicional = " AND NOT EXISTS (" +
                    " SELECT 'X' " +
                    " FROM Fia_TCL f, FiaDet_TCL fd" +
                    " WHERE " +
                    " fd.Periodo = f.Periodo " +
                    " AND fd.SecFormulario = f.SecFormulario" +
                    " AND fd.NumVinculacion = v.NumVinculacion" +
                    " AND f.Periodo = " + Motor.Sql.Cadena(Periodo) +
                    " AND f.PeriodoProceso = " + Motor.Sql.Cadena(PeriodoProceso) +
                    " AND f.CodPlanillaTipo = " + Motor.Sql.Numero(CodPlanillaTipo) +
                    " AND f.CodTipo = " + Motor.Sql.Numero(BaseGrupo) + " )";

            // Modo chooses the extra restriction on the chosen detail row: 1 and 5 add none, 2
            // filters by scheme, 3 by branch and 4 by cost center. Every shape joins Empleado_TPP,
            // VinculacionDet_TPP and Vinculacion_TPP and keeps the vd row whose FechaIni equals
            // the latest start among the linkage's TipoReg 1 or 2 details in schemes of
            // GrupoEsquema that overlap the period. Normally that gives one row per linkage, but
            // every detail sharing that latest date is returned.
            switch (Modo)
            {
                // * Todos *
                case 1:
                    // In mode 1 on the retirement path, the five employee columns are correlated
                    // InfoAdicional_TPP subqueries wrapped in Motor.Sql.SiNulo, which defaults to
                    // 'N' or 0 when no row matches, and all are evaluated at retirofecha.
                    // ResExtConEps also requires an open fund-type-1 affiliation and an info row
                    // ending null or exactly on retirofecha. The Basico filter follows
                    // configuration entry 6535: "S" admits Basico 0, and any other value requires
                    // Basico > 0.
                    if (GrupoProcedencia == 32)
                        Cmd.CommandText =
                        "SELECT" +
                        "         e.CodEmpleado," +
                        "         vd.FechaIni," +
                        "         vd.NumVinculacion," +
                        "         vd.VinculacionDet, " + Motor.Sql.SiNulo(
                                                "(SELECT 'S' " +
                                                "FROM INFOADICIONAL_TPP IA " +
                                                "WHERE " +
                                                "IA.CODEMPLEADO = V.CODEMPLEADO " +
                                                "AND IA.CODINFOADICIONALTIPO = 'RESIE' " +
                                                "AND IA.FECHAINI <= v.retirofecha " +
                                                "AND (IA.FECHAFIN  IS NULL OR IA.FECHAFIN <= v.retirofecha ) " +
                                                ")", "'N'") + " ResideEnElExterior, " + Motor.Sql.SiNulo(

                                                        "(SELECT 'S' " +
                                                        "FROM InfoAdicional_TPP ia, FondoxEmpleado_tpp fe " +
                                                        "WHERE ia.codempleado = fe.codempleado " +
                                                        "AND ia.CodInfoAdicionalTipo = 'RESIE' " +
                                                        "AND fe.codfondotipo = 1 " +
                                                        "and ia.CodEmpleado = v.codempleado " +
                                                        "AND ia.fechaini <= v.retirofecha " +
                                                        "and(ia.fechafin is null or ia.fechafin between v.retirofecha and v.retirofecha) " +
                                                        "and fe.fechaafiliacion is not null " +
                                                        "and fe.fechadesafiliacion is null " +
                                                        ")", "'N'") + " ResExtConEps, " + Motor.Sql.SiNulo(
                                                            "(SELECT valor  " +
                                                            "FROM InfoAdicional_TPP ia " +
                                                            "WHERE ia.CodEmpleado = v.codempleado " +
                                                            "AND ia.CodInfoAdicionalTipo = 'COTIZ' " +
                                                            "AND ( (ia.fechaini <= v.retirofecha  and (ia.fechafin > v.retirofecha or ia.fechafin IS NULL))" +
                                                            "       OR (ia.fechaINI < v.retirofecha AND (ia.fechafin > v.retirofecha OR  ia.fechafin is null))" +
                                                            "    ))", "0") + "CodTipoCotizante, " + Motor.Sql.SiNulo(
                                                            "(SELECT valor  " +
                                                            "FROM InfoAdicional_TPP ia " +
                                                            "WHERE ia.CodEmpleado = v.codempleado " +
                                                            "AND ia.CodInfoAdicionalTipo = 'SUBCO' " +
                                                            "AND ( (ia.fechaini <= v.retirofecha  and (ia.fechafin > v.retirofecha or ia.fechafin IS NULL))" +
                                                            "       OR (ia.fechaINI < v.retirofecha AND (ia.fechafin > v.retirofecha OR  ia.fechafin is null))" +
                                                            "    ))", "0") + " CodSubtipoCotizante, " + Motor.Sql.SiNulo(
                                                            "(SELECT 'S'  " +
                                                            "FROM InfoAdicional_TPP ia " +
                                                            "WHERE " +
                                                            "ia.CodEmpleado = v.codempleado " +
                                                            "AND ia.CodInfoAdicionalTipo = 'EXNOP' " +
                                                            "AND ia.fechaini <= v.retirofecha " +
                                                            "and (ia.fechafin  is null or ia.fechafin <= v.retirofecha))", "'N'") +

                                                        " ExtranjeroNoPension " +
                            " FROM" +
                            " Empleado_TPP e," +
                            " VinculacionDet_TPP vd," +
                            " Vinculacion_TPP v" +
                            " WHERE" +
                            " vd.NumVinculacion = v.NumVinculacion" +
                            " AND e.CodEmpleado = v.CodEmpleado" +
                            " AND vd.TipoReg IN (1, 2)" +
                            " AND vd.FechaIni = (" +
                            "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                            "  WHERE" +
                            "  v2.NumVinculacion = v.NumVinculacion" +
                            "  AND v2.CodEsquema = eg.CodEsquema" +
                            "  AND v2.TipoReg IN (1, 2)" +
                            "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                            "  AND v2.FechaIni <= v.retirofecha " +
                            "  AND (v2.FechaFin >= v.retirofecha)" +
                            " )" +
                            " AND NOT EXISTS (" +
                            "  SELECT 'X' FROM Vinculacion_TPP v3" +
                            "  WHERE" +
                            "  v3.NumVinculacion = v.NumVinculacion" +
                            "  AND v3.RetiroFechaLiq >= v.retirofecha" +
                            "  AND v3.RetiroFecha < v.retirofecha" +
                            " )" +
                            (Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 ")
                            + strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado";
                    else
                        Cmd.CommandText =
                            "SELECT" +
                            "         e.CodEmpleado," +
                            "         vd.FechaIni," +
                            "         vd.NumVinculacion," +
                            "         vd.VinculacionDet, " + Motor.Sql.SiNulo(
                            "(SELECT 'S' " +
                            "FROM INFOADICIONAL_TPP IA " +
                            "WHERE " +
                            "IA.CODEMPLEADO = V.CODEMPLEADO " +
                            "AND IA.CODINFOADICIONALTIPO = 'RESIE' " +
                            "AND IA.FECHAINI <= " + Motor.CrearParam(Cmd, "FechaIni") +
                            " AND (IA.FECHAFIN  IS NULL OR IA.FECHAFIN <= " + Motor.CrearParam(Cmd, "FechaFin") + " )" +
                            ")", "'N'") + " ResideEnElExterior, " + Motor.Sql.SiNulo(

                        "(SELECT 'S' " +
                        "FROM InfoAdicional_TPP ia, FondoxEmpleado_tpp fe " +
                        "WHERE ia.codempleado = fe.codempleado " +
                        "AND ia.CodInfoAdicionalTipo = 'RESIE' " +
                        "AND fe.codfondotipo = 1 " +
                        "and ia.CodEmpleado = v.codempleado " +
                        "AND ia.fechaini <= " + Motor.NombreParam("FechaIni") +
                        " and (ia.fechafin  is null or ia.fechafin  between " + Motor.NombreParam("FechaIni") + " and " + Motor.NombreParam("FechaFin") + ") " +
                        "and fe.fechaafiliacion is not null " +
                        "and fe.fechadesafiliacion is null " +
                        ")", "'N'") + " ResExtConEps, " +

                        Motor.Sql.SiNulo(
                            "(SELECT valor  " +
                            "FROM InfoAdicional_TPP ia " +
                            "WHERE ia.CodEmpleado = v.codempleado " +
                            "AND ia.CodInfoAdicionalTipo = 'COTIZ' " +
                            "AND ( (ia.fechaini <= " + Motor.NombreParam("FechaIni") + "  and (ia.fechafin > " + Motor.NombreParam("FechaFin") + " or ia.fechafin IS NULL))" +
                            "       OR (ia.fechaINI < " + Motor.NombreParam("FechaFin") + " AND (ia.fechafin > " + Motor.NombreParam("FechaFin") + " OR  ia.fechafin is null))" +
                            "    ))", "0") + "CodTipoCotizante, " +

                        Motor.Sql.SiNulo(
                            "(SELECT valor  " +
                            "FROM InfoAdicional_TPP ia " +
                            "WHERE ia.CodEmpleado = v.codempleado " +
                            "AND ia.CodInfoAdicionalTipo = 'SUBCO' " +
                            "AND ( (ia.fechaini <= " + Motor.NombreParam("FechaIni") + "  and (ia.fechafin > " + Motor.NombreParam("FechaFin") + " or ia.fechafin IS NULL))" +
                            "       OR (ia.fechaINI < " + Motor.NombreParam("FechaFin") + " AND (ia.fechafin > " + Motor.NombreParam("FechaFin") + " OR  ia.fechafin is null))" +
                            "    ))", "0") + " CodSubtipoCotizante, " +

                        Motor.Sql.SiNulo(
                            "(SELECT 'S'  " +
                            "FROM InfoAdicional_TPP ia " +
                            "WHERE " +
                            "ia.CodEmpleado = v.codempleado " +
                            "AND ia.CodInfoAdicionalTipo = 'EXNOP' " +
                            "AND ia.fechaini <= " + Motor.NombreParam("FechaIni") +
                            " and (ia.fechafin  is null or ia.fechafin <= " + Motor.NombreParam("FechaFin") + "))", "'N'")
                    +
                            " ExtranjeroNoPension " +
                        " FROM" +
                        " Empleado_TPP e," +
                        " VinculacionDet_TPP vd," +
                        " Vinculacion_TPP v" +
                        " WHERE" +
                        " vd.NumVinculacion = v.NumVinculacion" +
                        " AND e.CodEmpleado = v.CodEmpleado" +
                        " AND vd.TipoReg IN (1, 2)" +
                        " AND vd.FechaIni = (" +
                        "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                        "  WHERE" +
                        "  v2.NumVinculacion = v.NumVinculacion" +
                        "  AND v2.CodEsquema = eg.CodEsquema" +
                        "  AND v2.TipoReg IN (1, 2)" +
                        "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                        "  AND v2.FechaIni <= " + Motor.NombreParam("FechaFin") + "" +
                        "  AND (v2.FechaFin >= " + Motor.NombreParam("FechaIni") + " OR v2.FechaFin IS null)" +
                        " )" +
                        " AND NOT EXISTS (" +
                        "  SELECT 'X' FROM Vinculacion_TPP v3" +
                        "  WHERE" +
                        "  v3.NumVinculacion = v.NumVinculacion" +
                        "  AND v3.RetiroFechaLiq >= " + Motor.NombreParam("FechaIni") + "" +
                        "  AND v3.RetiroFecha < " + Motor.NombreParam("FechaIni") + "" +
                        " )" +
                        (Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 ")
                        + strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";
                    // Both mode 1 texts end here, and mode 1 applies the Basico filter for every
                    // payroll type. In the period text, the first CrearParam calls for FechaIni
                    // and FechaFin are inside the ResideEnElExterior subquery, so all later
                    // NombreParam references resolve to them. Its COTIZ/SUBCO test keeps info rows
                    // starting before FechaFin and ending after it or open; with a window of days
                    // 1 to 31, a row from day 10 to day 40 matches and one ending on day 31 does
                    // not. The v3 clause excludes linkages retired before FechaIni but liquidated
                    // on or after it.
                    break;

                // Mode 2 restricts the chosen detail to scheme code Parametro. Its five flag
                // columns call database functions prefixed by Motor.Sql.Owner() instead of inline
                // subqueries, and the Basico filter is skipped entirely for payroll type 4.
                case 2: // * Uno por Esquema (Subproceso) *
                    // On the retirement path, each function receives retirofecha as both date
                    // bounds, and the v3 exclusion compares against retirofecha as well.
                    if (GrupoProcedencia == 32)
                        Cmd.CommandText =
                        "SELECT e.CodEmpleado, vd.FechaIni, vd.NumVinculacion, vd.VinculacionDet," + Motor.Sql.Owner() + " ResideEnElExterior_frcl "+
                        "(e.codempleado,v.retirofecha,v.retirofecha)AS ResideEnElExterior," + Motor.Sql.Owner() + " ResExteriorConEPS_FRCL "+
                        "(e.codempleado,v.retirofecha,v.retirofecha)AS ResExtConEps," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL "+
                        "('COTIZ', e.codempleado,v.retirofecha,v.retirofecha)AS CodTipoCotizante," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL "+
                        "('SUBCO', e.codempleado,v.retirofecha,v.retirofecha)AS CodSubtipoCotizante," + Motor.Sql.Owner() + " EXTRANJERONOCOTIZAPENSION_FRCL "+
                        "(e.codempleado,v.retirofecha,v.retirofecha)AS ExtranjeroNoPension "+
                        "FROM" +
                        " Empleado_TPP e," +
                        " VinculacionDet_TPP vd," +
                        " Vinculacion_TPP v" +
                        " WHERE" +
                        " vd.NumVinculacion = v.NumVinculacion" +
                        " AND e.CodEmpleado = v.CodEmpleado" +
                        " AND vd.TipoReg IN (1, 2)" +
                        " AND vd.FechaIni = (" +
                        "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                        "  WHERE" +
                        "  v2.NumVinculacion = v.NumVinculacion" +
                        "  AND v2.CodEsquema = eg.CodEsquema" +
                        "  AND v2.TipoReg IN (1, 2)" +
                        "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                        "  AND v2.CodEsquema = " + Motor.CrearParam(Cmd, "Parametro") + "" +
                        "  AND v2.FechaIni <= v.retirofecha " +
                        "  AND (v2.FechaFin >= v.retirofecha )" +
                        " )" +
                        " AND NOT EXISTS (" +
                        "  SELECT 'X' FROM Vinculacion_TPP v3" +
                        "  WHERE" +
                        "  v3.NumVinculacion = v.NumVinculacion" +
                        "  AND v3.RetiroFechaLiq >= v.retirofecha" +
                        "  AND v3.RetiroFecha < v.retirofecha" +
                        " )" +
                        (CodPlanillaTipo != 4 ? Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 " : "") +
                        strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";
                    else
                        Cmd.CommandText =
                        "SELECT e.CodEmpleado, vd.FechaIni, vd.NumVinculacion, vd.VinculacionDet," + Motor.Sql.Owner() + " ResideEnElExterior_frcl " +
                        "(e.codempleado," + Motor.CrearParam(Cmd, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(Cmd, "FechaFin", DbType.Date, 0) + ")AS ResideEnElExterior," + Motor.Sql.Owner() + " ResExteriorConEPS_FRCL " +
                        "(e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS ResExtConEps," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                        "('COTIZ', e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS CodTipoCotizante," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                        "('SUBCO', e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS CodSubtipoCotizante," + Motor.Sql.Owner() + " EXTRANJERONOCOTIZAPENSION_FRCL " +
                        "(e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS ExtranjeroNoPension " +
                        "FROM" +
                        " Empleado_TPP e," +
                        " VinculacionDet_TPP vd," +
                        " Vinculacion_TPP v" +
                        " WHERE" +
                        " vd.NumVinculacion = v.NumVinculacion" +
                        " AND e.CodEmpleado = v.CodEmpleado" +
                        " AND vd.TipoReg IN (1, 2)" +
                        " AND vd.FechaIni = (" +
                        "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                        "  WHERE" +
                        "  v2.NumVinculacion = v.NumVinculacion" +
                        "  AND v2.CodEsquema = eg.CodEsquema" +
                        "  AND v2.TipoReg IN (1, 2)" +
                        "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                        "  AND v2.CodEsquema = " + Motor.CrearParam(Cmd, "Parametro") + "" +
                        "  AND v2.FechaIni <= " + Motor.NombreParam("FechaFin") + "" +
                        "  AND (v2.FechaFin >= " + Motor.NombreParam("FechaIni") + " OR v2.FechaFin IS null)" +
                        " )" +
                        " AND NOT EXISTS (" +
                        "  SELECT 'X' FROM Vinculacion_TPP v3" +
                        "  WHERE" +
                        "  v3.NumVinculacion = v.NumVinculacion" +
                        "  AND v3.RetiroFechaLiq >= " + Motor.NombreParam("FechaIni") + "" +
                        "  AND v3.RetiroFecha < " + Motor.NombreParam("FechaIni") + " )" +
                        (CodPlanillaTipo != 4 ? Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 " : "") +
                        strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";
                    // The Parametro placeholder is created inside the MAX subquery of whichever
                    // mode 2 branch ran, so it is bound once here after either text is built.
                    Motor.ValorParam(Cmd, "Parametro", Parametro);
                    break;

                // Mode 3 restricts the chosen detail by CodSucursal = Parametro and returns to
                // inline SiNulo subqueries for the flag columns.
                case 3: // * Uno por Sucursal *
                    // This retirement text differs from the others. It also returns v.retirofecha
                    // as an extra column, it has no v3 retirement/liquidation clause, and it
                    // defaults CodSubtipoCotizante to the string '0' rather than the number 0.
                    if (GrupoProcedencia == 32)
                        Cmd.CommandText =
                        " SELECT" +
                        "         e.CodEmpleado," +
                        "         vd.FechaIni," +
                        "         vd.NumVinculacion," +
                        "         vd.VinculacionDet, " + Motor.Sql.SiNulo(
                        "(SELECT 'S' " +
                        "FROM INFOADICIONAL_TPP IA " +
                        "WHERE " +
                        "IA.CODEMPLEADO = V.CODEMPLEADO " +
                        "AND IA.CODINFOADICIONALTIPO = 'RESIE' " +
                        "AND IA.FECHAINI <= v.retirofecha " +
                        "AND (IA.FECHAFIN  IS NULL OR IA.FECHAFIN <= v.retirofecha ) " +
                        ")", "'N'") + " ResideEnElExterior, " + Motor.Sql.SiNulo(

                        "(SELECT 'S' " +
                        "FROM InfoAdicional_TPP ia, FondoxEmpleado_tpp fe " +
                        "WHERE ia.codempleado = fe.codempleado " +
                        "AND ia.CodInfoAdicionalTipo = 'RESIE' " +
                        "AND fe.codfondotipo = 1 " +
                        "and ia.CodEmpleado = v.codempleado " +
                        "AND ia.fechaini <= v.retirofecha " +
                        "and(ia.fechafin is null or ia.fechafin between v.retirofecha and v.retirofecha) " +
                        "and fe.fechaafiliacion is not null " +
                        "and fe.fechadesafiliacion is null " +
                        ")", "'N'") + " ResExtConEps, " + Motor.Sql.SiNulo(
                    "(SELECT valor  " +
                    "FROM InfoAdicional_TPP ia " +
                    "WHERE ia.CodEmpleado = v.codempleado " +
                    "AND ia.CodInfoAdicionalTipo = 'COTIZ' " +
                    "AND ( (ia.fechaini <= v.retirofecha  and (ia.fechafin > v.retirofecha or ia.fechafin IS NULL))" +
                    "       OR (ia.fechaINI < v.retirofecha AND (ia.fechafin > v.retirofecha OR  ia.fechafin is null))" +
                    "    ))", "0") + "CodTipoCotizante, " + Motor.Sql.SiNulo("(SELECT valor  " +
                            "FROM InfoAdicional_TPP ia " +
                            "WHERE ia.CodEmpleado = v.codempleado " +
                            "AND ia.CodInfoAdicionalTipo = 'SUBCO' " +
                            "AND ( (ia.fechaini <= v.retirofecha  and (ia.fechafin > v.retirofecha or ia.fechafin IS NULL))" +
                            "       OR (ia.fechaINI < v.retirofecha AND (ia.fechafin > v.retirofecha OR  ia.fechafin is null))" +
                            "    ))", "'0'") + " CodSubtipoCotizante, " + Motor.Sql.SiNulo(
                            "(SELECT 'S'  " +
                            "FROM InfoAdicional_TPP ia " +
                            "WHERE " +
                            "ia.CodEmpleado = v.codempleado " +
                            "AND ia.CodInfoAdicionalTipo = 'EXNOP' " +
                            "AND ia.fechaini <= v.retirofecha " +
                            "and (ia.fechafin  is null or ia.fechafin <= v.retirofecha))", "'N'") +

                        " ExtranjeroNoPension,                        " +
                        "v.retirofecha " +
                        " FROM" +
                        " Empleado_TPP e," +
                        " VinculacionDet_TPP vd," +
                        " Vinculacion_TPP v" +
                        " WHERE" +
                        " vd.NumVinculacion = v.NumVinculacion" +
                        " AND e.CodEmpleado = v.CodEmpleado" +
                        " AND vd.TipoReg IN (1, 2)" +
                        " AND vd.FechaIni = (" +
                        "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                        "  WHERE" +
                        "  v2.NumVinculacion = v.NumVinculacion" +
                        "  AND v2.CodEsquema = eg.CodEsquema" +
                        "  AND v2.TipoReg IN (1, 2)" +
                        "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                        "  AND v2.CodSucursal = " + Motor.CrearParam(Cmd, "Parametro") + "" +
                        "  AND v2.FechaIni <= v.retirofecha " +
                        "  AND (v2.FechaFin >= v.retirofecha )" +
                        " ) " +
                        (CodPlanillaTipo != 4 ? Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 " : "") +
                        strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";
                    else
                        Cmd.CommandText =
                            "SELECT" +
                            "             e.CodEmpleado," +
                            "             vd.FechaIni," +
                            "             vd.NumVinculacion," +
                            "             vd.VinculacionDet, " + Motor.Sql.SiNulo(
                            "(SELECT 'S' " +
                            "FROM INFOADICIONAL_TPP IA " +
                            "WHERE " +
                            "IA.CODEMPLEADO = V.CODEMPLEADO " +
                            "AND IA.CODINFOADICIONALTIPO = 'RESIE' " +
                            "AND IA.FECHAINI <= " + Motor.CrearParam(Cmd, "FechaIni") +
                            " AND (IA.FECHAFIN  IS NULL OR IA.FECHAFIN <= " + Motor.CrearParam(Cmd, "FechaFin") + " )" +
                            ")", "'N'") + " ResideEnElExterior, " + Motor.Sql.SiNulo(

                            "(SELECT 'S' " +
                            "FROM InfoAdicional_TPP ia, FondoxEmpleado_tpp fe " +
                            "WHERE ia.codempleado = fe.codempleado " +
                            "AND ia.CodInfoAdicionalTipo = 'RESIE' " +
                            "AND fe.codfondotipo = 1 " +
                            "and ia.CodEmpleado = v.codempleado " +
                            "AND ia.fechaini <= " + Motor.NombreParam("FechaIni") +
                            " and (ia.fechafin  is null or ia.fechafin  between " + Motor.NombreParam("FechaIni") + " and " + Motor.NombreParam("FechaFin") + ") " +
                            "and fe.fechaafiliacion is not null " +
                            "and fe.fechadesafiliacion is null " +
                            ")", "'N'") + " ResExtConEps, " +

                            Motor.Sql.SiNulo(
                                "(SELECT valor  " +
                                "FROM InfoAdicional_TPP ia " +
                                "WHERE ia.CodEmpleado = v.codempleado " +
                                "AND ia.CodInfoAdicionalTipo = 'COTIZ' " +
                                "AND ( (ia.fechaini <= " + Motor.NombreParam("FechaIni") + "  and (ia.fechafin > " + Motor.NombreParam("FechaFin") + " or ia.fechafin IS NULL))" +
                                "       OR (ia.fechaINI < " + Motor.NombreParam("FechaFin") + " AND (ia.fechafin > " + Motor.NombreParam("FechaFin") + " OR  ia.fechafin is null))" +
                                "    ))", "0") + "CodTipoCotizante, " +

                            Motor.Sql.SiNulo(
                                "(SELECT valor  " +
                                "FROM InfoAdicional_TPP ia " +
                                "WHERE ia.CodEmpleado = v.codempleado " +
                                "AND ia.CodInfoAdicionalTipo = 'SUBCO' " +
                                "AND ( (ia.fechaini <= " + Motor.NombreParam("FechaIni") + "  and (ia.fechafin > " + Motor.NombreParam("FechaFin") + " or ia.fechafin IS NULL))" +
                                "       OR (ia.fechaINI < " + Motor.NombreParam("FechaFin") + " AND (ia.fechafin > " + Motor.NombreParam("FechaFin") + " OR  ia.fechafin is null))" +
                                "    ))", "0") + " CodSubtipoCotizante, " +

                            Motor.Sql.SiNulo(
                                "(SELECT 'S'  " +
                                "FROM InfoAdicional_TPP ia " +
                                "WHERE " +
                                "ia.CodEmpleado = v.codempleado " +
                                "AND ia.CodInfoAdicionalTipo = 'EXNOP' " +
                                "AND ia.fechaini <= " + Motor.NombreParam("FechaIni") +
                                " and (ia.fechafin  is null or ia.fechafin <= " + Motor.NombreParam("FechaFin") + "))", "'N'")
                        +
                                " ExtranjeroNoPension" +
                            " FROM" +
                            " Empleado_TPP e," +
                            " VinculacionDet_TPP vd," +
                            " Vinculacion_TPP v" +
                            " WHERE" +
                            " vd.NumVinculacion = v.NumVinculacion" +
                            " AND e.CodEmpleado = v.CodEmpleado" +
                            " AND vd.TipoReg IN (1, 2)" +
                            " AND vd.FechaIni = (" +
                            "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                            "  WHERE" +
                            "  v2.NumVinculacion = v.NumVinculacion" +
                            "  AND v2.CodEsquema = eg.CodEsquema" +
                            "  AND v2.TipoReg IN (1, 2)" +
                            "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                            "  AND v2.CodSucursal = " + Motor.CrearParam(Cmd, "Parametro") + "" +
                            "  AND v2.FechaIni <= " + Motor.NombreParam("FechaFin") + "" +
                            "  AND (v2.FechaFin >= " + Motor.NombreParam("FechaIni") + " OR v2.FechaFin IS null)" +
                            " )" +
                            " AND NOT EXISTS (" +
                            "  SELECT 'X' FROM Vinculacion_TPP v3" +
                            "  WHERE" +
                            "  v3.NumVinculacion = v.NumVinculacion" +
                            "  AND v3.RetiroFechaLiq >= " + Motor.NombreParam("FechaIni") + "" +
                            "  AND v3.RetiroFecha < " + Motor.NombreParam("FechaIni") + " )" +
                            (CodPlanillaTipo != 4 ? Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 " : "") +
                            strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";

                    // Binds Parametro for either mode 3 text, since both create that placeholder
                    // in the MAX subquery.
                    Motor.ValorParam(Cmd, "Parametro", Parametro);
                    break;

                // Mode 4 restricts the chosen detail by CodCentroCosto = Parametro. Apart from
                // that it mirrors mode 2, including the function-based columns and the Basico
                // exemption for payroll type 4.
                case 4: // * Uno por Centro de Costo *
                    // On the retirement path, the functions and the detail overlap test use
                    // retirofecha, and no date placeholders are created.
                    if(GrupoProcedencia==32)
                        Cmd.CommandText = "SELECT e.CodEmpleado, vd.FechaIni, vd.NumVinculacion, vd.VinculacionDet," + Motor.Sql.Owner() + " ResideEnElExterior_frcl " +
                            "(e.codempleado,v.retirofecha,v.retirofecha)AS ResideEnElExterior," + Motor.Sql.Owner() + " ResExteriorConEPS_FRCL " +
                            "(e.codempleado,v.retirofecha,v.retirofecha)AS ResExtConEps," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                            "('COTIZ', e.codempleado,v.retirofecha,v.retirofecha)AS CodTipoCotizante," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                            "('SUBCO', e.codempleado,v.retirofecha,v.retirofecha)AS CodSubtipoCotizante," + Motor.Sql.Owner() + " EXTRANJERONOCOTIZAPENSION_FRCL " +
                            "(e.codempleado,v.retirofecha,v.retirofecha)AS ExtranjeroNoPension " +
                            "FROM" +
                            " Empleado_TPP e," +
                            " VinculacionDet_TPP vd," +
                            " Vinculacion_TPP v" +
                            " WHERE" +
                            " vd.NumVinculacion = v.NumVinculacion" +
                            " AND e.CodEmpleado = v.CodEmpleado" +
                            " AND vd.TipoReg IN (1, 2)" +
                            " AND vd.FechaIni = (" +
                            "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                            "  WHERE" +
                            "  v2.NumVinculacion = v.NumVinculacion" +
                            "  AND v2.CodEsquema = eg.CodEsquema" +
                            "  AND v2.TipoReg IN (1, 2)" +
                            "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                            "  AND v2.CodCentroCosto = " + Motor.CrearParam(Cmd, "Parametro") + "" +
                            "  AND v2.FechaIni <= v.retirofecha " +
                            "  AND (v2.FechaFin >= v.retirofecha)" +
                            " )" +
                            " AND NOT EXISTS (" +
                            "  SELECT 'X' FROM Vinculacion_TPP v3" +
                            "  WHERE" +
                            "  v3.NumVinculacion = v.NumVinculacion" +
                            "  AND v3.RetiroFechaLiq >= v.retirofecha" +
                            "  AND v3.RetiroFecha < v.retirofecha" +
                            " )" +
                            (CodPlanillaTipo != 4 ? Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 " : "") +
                            strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";
                    else
                        Cmd.CommandText = "SELECT e.CodEmpleado, vd.FechaIni, vd.NumVinculacion, vd.VinculacionDet," + Motor.Sql.Owner() + " ResideEnElExterior_frcl " +
                            "(e.codempleado," + Motor.CrearParam(Cmd, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(Cmd, "FechaFin", DbType.Date, 0) + ")AS ResideEnElExterior," + Motor.Sql.Owner() + " ResExteriorConEPS_FRCL " +
                            "(e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS ResExtConEps," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                            "('COTIZ', e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS CodTipoCotizante," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                            "('SUBCO', e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS CodSubtipoCotizante," + Motor.Sql.Owner() + " EXTRANJERONOCOTIZAPENSION_FRCL " +
                            "(e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS ExtranjeroNoPension " +
                            "FROM" +
                            " Empleado_TPP e," +
                            " VinculacionDet_TPP vd," +
                            " Vinculacion_TPP v" +
                            " WHERE" +
                            " vd.NumVinculacion = v.NumVinculacion" +
                            " AND e.CodEmpleado = v.CodEmpleado" +
                            " AND vd.TipoReg IN (1, 2)" +
                            " AND vd.FechaIni = (" +
                            "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                            "  WHERE" +
                            "  v2.NumVinculacion = v.NumVinculacion" +
                            "  AND v2.CodEsquema = eg.CodEsquema" +
                            "  AND v2.TipoReg IN (1, 2)" +
                            "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                            "  AND v2.CodCentroCosto = " + Motor.CrearParam(Cmd, "Parametro") + "" +
                            "  AND v2.FechaIni <= " + Motor.NombreParam("FechaFin") + "" +
                            "  AND (v2.FechaFin >= " + Motor.NombreParam("FechaIni") + " OR v2.FechaFin IS null)" +
                            " )" +
                            " AND NOT EXISTS (" +
                            "  SELECT 'X' FROM Vinculacion_TPP v3" +
                            "  WHERE" +
                            "  v3.NumVinculacion = v.NumVinculacion" +
                            "  AND v3.RetiroFechaLiq >= " + Motor.NombreParam("FechaIni") + "" +
                            "  AND v3.RetiroFecha < " + Motor.NombreParam("FechaIni") + " )" +
                            (CodPlanillaTipo != 4 ? Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 " : "") +
                            strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";

                    // Binds Parametro for either mode 4 text.
                    Motor.ValorParam(Cmd, "Parametro", Parametro);
                    break;

                // Mode 5 has no Parametro filter and ignores GrupoProcedencia. It always builds
                // the period-window text, creating the FechaIni/FechaFin placeholders typed as
                // DbType.Date in the first function call.
                case 5: // * Por tipo de Cargo *
                    Cmd.CommandText = "SELECT e.CodEmpleado, vd.FechaIni, vd.NumVinculacion, vd.VinculacionDet," + Motor.Sql.Owner() + " ResideEnElExterior_frcl " +
                        "(e.codempleado," + Motor.CrearParam(Cmd, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(Cmd, "FechaFin", DbType.Date, 0) + ")AS ResideEnElExterior," + Motor.Sql.Owner() + " ResExteriorConEPS_FRCL " +
                        "(e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS ResExtConEps," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                        "('COTIZ', e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS CodTipoCotizante," + Motor.Sql.Owner() + " ObtenerValorInfoAdicional_FRCL " +
                        "('SUBCO', e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS CodSubtipoCotizante," + Motor.Sql.Owner() + " EXTRANJERONOCOTIZAPENSION_FRCL " +
                        "(e.codempleado," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + ")AS ExtranjeroNoPension " +
                        "FROM" +
                        " Empleado_TPP e," +
                        " VinculacionDet_TPP vd," +
                        " Vinculacion_TPP v" +
                        " WHERE" +
                        " vd.NumVinculacion = v.NumVinculacion" +
                        " AND e.CodEmpleado = v.CodEmpleado" +
                        " AND vd.TipoReg IN (1, 2)" +
                        " AND vd.FechaIni = (" +
                        "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2, EsquemaGrupoDet_TCL eg" +
                        "  WHERE" +
                        "  v2.NumVinculacion = v.NumVinculacion" +
                        "  AND v2.CodEsquema = eg.CodEsquema" +
                        "  AND v2.TipoReg IN (1, 2)" +
                        "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(Cmd, "GrupoEsquema") + "" +
                        "  AND v2.FechaIni <= " + Motor.NombreParam("FechaFin") + "" +
                        "  AND (v2.FechaFin >= " + Motor.NombreParam("FechaIni") + " OR v2.FechaFin IS null)" +
                        " )" +
                        " AND NOT EXISTS (" +
                        "  SELECT 'X' FROM Vinculacion_TPP v3" +
                        "  WHERE" +
                        "  v3.NumVinculacion = v.NumVinculacion" +
                        "  AND v3.RetiroFechaLiq >= " + Motor.NombreParam("FechaIni") + "" +
                        "  AND v3.RetiroFecha < " + Motor.NombreParam("FechaIni") + " )" +
                        (CodPlanillaTipo != 4 ? Motor.LeerConfiguracion(6535, "N") == "S" ? " AND vd.Basico >= 0 " : " AND vd.Basico > 0 " : "") +
                        strVinculacionVigente + A + strClaseCambio + Concatenar + strPlanillaAdicional + " ORDER BY e.CodEmpleado ";
                    break;
            }

            // Every mode creates the GrupoEsquema placeholder in its MAX subquery, so it is always
            // given a value.
            Motor.ValorParam(Cmd, "GrupoEsquema", GrupoEsquema);
            // Modes 1 to 4 create the date placeholders only outside the origin-32 path, where
            // retirofecha is used instead. For that reason the dates are bound only when the
            // origin is not 32.
            if (GrupoProcedencia != 32)
            {
                Motor.ValorParam(Cmd, "FechaIni", FechaIni);
                Motor.ValorParam(Cmd, "FechaFin", FechaFin);
            }
            // Runs the command and loads the rows, ordered by CodEmpleado, into dsFia's Empleado
            // table. The rows carry CodEmpleado, FechaIni, NumVinculacion, VinculacionDet and the
            // five flag columns.
            Motor.CargarDatos(dsFia.Empleado, Cmd);
            // Releases the command once the data has been loaded; it was only used for this single
            // load.
            Cmd.Dispose(); Cmd = null;
        }
    }
}
