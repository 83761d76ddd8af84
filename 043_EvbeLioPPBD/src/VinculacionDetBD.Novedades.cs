/*
 * Reads and updates vinculación detail data for one employee or one detail row, using the shared
 * Motor helper on the cnBD connection. Read methods build SQL, bind values as Motor parameters and
 * either fill a DataTable or read one scalar with a fallback. Motor.Sql supplies the
 * engine-specific pieces (concatenation, current time, owner prefix, null substitution), so the
 * same text runs on more than one database. The two methods that update several fields build their
 * SET clause from whichever arguments are present. They also snapshot the row through Seleccionar
 * before and after the update, and pass both JSON states to the audit trail. Several checks take
 * their rule from numbered Configuracion_TH rows, read at call time.
 */
#region Using de Referencias
using System;
using System.Data;
using System.Linq;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
#endregion

namespace EvbeLio.PP.BD
{
    public partial class VinculacionDetBD : BaseBD
    {
        /// <summary>
        /// Returns an employee's administrative history, ordered by start date. It combines
        /// detail-row novelties that have a start date with the employee's absences. Any novelty
        /// code listed in VALOR1, or absence type listed in VALOR2, of the
        /// 'HISTORIALADMINISTRATIVAS' list value is left out.
        /// </summary>
        public DataTable CargarNovedadesPorEmpleado(object CodEmpleado)
        {
            DataTable dtDatos = new DataTable();
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {

                // Codes are excluded by wrapping both sides in commas. For example, VALOR1 '3,7'
                // becomes ',3,7,', which matches code 7 through '%,7,%', while code 17 gives
                // ',17,' and does not match. For an absence, the end date counts DIASCALENDARIO
                // days from FECHAOCURRENCIA inclusively: 3 days from the 10th ends on the 12th,
                // and 0 or 1 day ends on the same day. UNION also drops rows that are identical
                // across both branches.
                cmdTransaccionFactory.CommandText = @" WITH base AS (
            SELECT
                VD.NUMVINCULACION,
                VN.VinculacionNovedad AS TipoNovedad,
                act.ActoAdministrativo AS ActoAdministrativo,
                VD.NumeroActoAdministrativo AS NumeroActoAdministrativo,
                VD.FechaActoAdministrativo AS FechaActoAdministrativo,
                VD.FechaIni AS FechaInicioNovedad,
                VD.FechaFin AS FechaFinNovedad,
                VD.Obs AS Observaciones
            FROM VinculacionDet_TPP VD
            LEFT JOIN VinculacionNovedad_TPP VN 
                ON VN.CodVinculacionNovedad = VD.CodVinculacionNovedad
            LEFT JOIN ActoAdministrativo_TH ACT 
                ON ACT.CodActoAdministrativo = VD.CodActoAdministrativo
            WHERE VD.CodEmpleado = " + Motor.CrearParam(cmdTransaccionFactory, "CodEmpleado") + @"
                AND VD.FechaIni IS NOT NULL
                AND NOT EXISTS (
                SELECT 1
                FROM LISTAVALOR_TH LV
                WHERE LV.CODLISTAVALOR = 'HISTORIALADMINISTRATIVAS'
                  AND ',' " + Motor.Sql.Concat() + @" LV.VALOR1 " + Motor.Sql.Concat() + @" ',' LIKE '%,' " + Motor.Sql.Concat() + @" " + Motor.Sql.ConvChar("VD.CODVINCULACIONNOVEDAD") + @" " + Motor.Sql.Concat() + @" ',%'
            )

            UNION

            SELECT
                VD.NUMVINCULACION,
                VN.AusenciaTipo AS TipoNovedad,
                act.ActoAdministrativo AS ActoAdministrativo,
                VD.NumeroActoAdministrativo AS NumeroActoAdministrativo,
                VD.FechaActoAdministrativo AS FechaActoAdministrativo,
                VD.FECHAOCURRENCIA AS FechaInicioNovedad,
                (CASE WHEN VD.DIASCALENDARIO > 1 THEN VD.FECHAOCURRENCIA + (VD.DIASCALENDARIO - 1) ELSE VD.FECHAOCURRENCIA END) AS FechaFinNovedad,
                VD.Obs AS Observaciones
            FROM Ausencia_TSS VD
            LEFT JOIN AusenciaTipo_TSS VN 
                ON VN.CodAusenciaTipo = VD.CodAusenciaTipo
            LEFT JOIN ActoAdministrativo_TH ACT 
                ON ACT.CodActoAdministrativo = VD.CodActoAdministrativo
            WHERE VD.CodEmpleado = " + Motor.NombreParam("CodEmpleado") + @"
            AND NOT EXISTS (
                SELECT 1
                FROM LISTAVALOR_TH LV
                WHERE LV.CODLISTAVALOR = 'HISTORIALADMINISTRATIVAS'
                  AND ',' " + Motor.Sql.Concat() + @" LV.VALOR2 " + Motor.Sql.Concat() + @" ',' LIKE '%,' " + Motor.Sql.Concat() + @" " + Motor.Sql.ConvChar("VD.CODAUSENCIATIPO") + @" " + Motor.Sql.Concat() + @" ',%'
            )
            )
            SELECT         
                NUMVINCULACION,
                TipoNovedad,
                ActoAdministrativo,
                NumeroActoAdministrativo,
                FechaActoAdministrativo,
                FechaInicioNovedad,
                FechaFinNovedad,
                Observaciones
            FROM base
            ORDER BY FechaInicioNovedad";
                // CrearParam in the first branch attaches the parameter, and the second branch
                // refers to it only by name through NombreParam. This single value therefore feeds
                // both WHERE clauses.
                Motor.ValorParam(cmdTransaccionFactory, "CodEmpleado", CodEmpleado);
                Motor.CargarDatos(dtDatos, cmdTransaccionFactory);
                return dtDatos;
            }
        }

        /// <summary>
        /// Builds an employee's position and location history and merges in "en funciones"
        /// assignments, sorted by start date. On any exception it returns a one-column MENSAJE
        /// table instead of the history, so callers must check which shape they got.
        /// </summary>
        public DataTable CargarUbicacionesCargo(object CodEmpleado)
        {
            DataTable dtHistorialUbicacionesCargo = new DataTable();

            try
            {
                DataTable dtNovedades = new DataTable();

                using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                // base holds one row per detail record, excluding records with TIPOREG 4, records
                // with no start date and novelty codes listed in 'HISTORIALUBICACIONES'. When
                // CODENCARGO is set, the code, grade, position join and dependency take the
                // encargo values. SEDE, LOCALIDAD and DANE/DEPENDENCIA come from the parent
                // dependency that DEPENDENCIAPADREXTIPO_FREO returns for types 4, 8 and 1. The
                // ESTADO worked out in base is not selected in the final output; the final ESTADO
                // is recomputed from FECHAFIN.
                cmdTransaccionFactory.CommandText = @" WITH base AS (
                    SELECT DISTINCT
                        vd.NUMVINCULACION,
                        cem.CARGOEMPRESA AS CARGO,
                        CASE 
                            WHEN vd.CODENCARGO IS NULL THEN vd.CODCARGOEMPRESA 
                            ELSE vd.CODENCARGO 
                        END AS CODIGOCARGO,
                        CASE 
                            WHEN vd.CODENCARGO IS NULL THEN vd.GRADO 
                            ELSE vd.GRADOENCARGO 
                        END AS GRADOCARGO,
                        aco.VINCULACIONTIPO AS TIPOVINCULACION,
                        car.CARGONIVEL AS NIVELCARGO,
                        ar.AREA AS FUENTEFINANCIACION,
                        dp2.DEPENDENCIA AS LOCALIDAD,
                        dp3.CODALTERNO AS DANE,
                        CASE WHEN dp3.DEPENDENCIA IS NULL THEN dp.DEPENDENCIA ELSE dp3.DEPENDENCIA END DEPENDENCIA,
                        vd.FECHAINI,
                        " + Motor.Sql.Owner() + @"FECHAFINALVINCULACIONDET_FRPP(vd.NUMVINCULACION, vd.CODVINCULACIONNOVEDAD, vd.FECHAINI) AS FECHAFIN,
                        dp1.DEPENDENCIA AS SEDE,
                        CASE 
                            WHEN vd.FECHAINI = (
                                SELECT MAX(vd2.FECHAINI)
                                FROM VINCULACIONDET_TPP vd2
                                WHERE vd2.CODEMPLEADO = v.CODEMPLEADO
                                  AND vd2.FECHAINI IS NOT NULL
                                  AND vd2.TIPOREG IN (2)
                                  AND NOT EXISTS (
                                            SELECT 1
                                            FROM LISTAVALOR_TH LV
                                            WHERE LV.CODLISTAVALOR = 'HISTORIALUBICACIONES'
                                              AND ',' " + Motor.Sql.Concat() + @" LV.VALOR1 " + Motor.Sql.Concat() + @" ',' LIKE '%,' " + Motor.Sql.Concat() + @" " + Motor.Sql.ConvChar("vd2.CODVINCULACIONNOVEDAD") + @" " + Motor.Sql.Concat() + @" ',%'
                                        )
                            )
                            AND ( " + Motor.Sql.Owner() + @"FECHAFINALVINCULACIONDET_FRPP(vd.NUMVINCULACION, vd.CODVINCULACIONNOVEDAD, vd.FECHAINI) IS NULL
                            OR " + Motor.Sql.Owner() + @"FECHAFINALVINCULACIONDET_FRPP(vd.NUMVINCULACION, vd.CODVINCULACIONNOVEDAD, vd.FECHAINI) > " + Motor.Sql.Now() + @")
                            THEN 'A' 
                            ELSE 'H' 
                        END AS ESTADO
                    FROM VINCULACION_TPP v
                    INNER JOIN (
                        SELECT *
                        FROM VINCULACIONDET_TPP
                        WHERE FECHAINI IS NOT NULL
                          AND TIPOREG NOT IN (4)
                              AND NOT EXISTS (
                                  SELECT 1
                                  FROM LISTAVALOR_TH LV
                                  WHERE LV.CODLISTAVALOR = 'HISTORIALUBICACIONES'
                                    AND ',' " + Motor.Sql.Concat() + @" LV.VALOR1 " + Motor.Sql.Concat() + @" ',' LIKE '%,' " + Motor.Sql.Concat() + @" " + Motor.Sql.ConvChar("CODVINCULACIONNOVEDAD") + @" " + Motor.Sql.Concat() + @" ',%'
                              )
                    ) vd ON vd.CODEMPLEADO = v.CODEMPLEADO
                        AND vd.NUMVINCULACION = v.NUMVINCULACION
                    INNER JOIN CARGOEMPRESA_TPP cem
                        ON cem.CODCARGOEMPRESA = COALESCE(vd.CODENCARGO, vd.CODCARGOEMPRESA)
                    INNER JOIN CARGO_TPP ca
                        ON ca.CODCARGO = cem.CODCARGO
                    INNER JOIN CARGONIVEL_TPP car
                        ON car.CODCARGONIVEL = ca.CODCARGONIVEL
                    INNER JOIN AREA_TPP ar
                        ON ar.CODAREA = vd.CODAREA
                    INNER JOIN EMPLEADO_VIPP ev
                        ON ev.CODEMPLEADO = v.CODEMPLEADO
                    INNER JOIN EMPLEADO_TPP e
                        ON e.CODEMPLEADO = v.CODEMPLEADO
                    INNER JOIN DEPENDENCIA_TEO dp
                        ON dp.CODDEPENDENCIA = COALESCE(vd.CODDEPENDENCIAENCARGO, vd.CODDEPENDENCIA)
                    LEFT JOIN DEPENDENCIA_TEO dp1
                        ON dp1.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(dp.CODDEPENDENCIA, 4)
                    LEFT JOIN DEPENDENCIA_TEO dp2
                        ON dp2.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(dp.CODDEPENDENCIA, 8)
                    LEFT JOIN DEPENDENCIA_TEO dp3
                        ON dp3.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(dp.CODDEPENDENCIA, 1)
                    INNER JOIN VINCULACIONTIPO_TPP aco
                        ON aco.CODVINCULACIONTIPO = vd.CODVINCULACIONTIPO
                    WHERE v.CODEMPLEADO = " + Motor.CrearParam(cmdTransaccionFactory, "CODEMPLEADO") + @"
                ),
                grupos AS (
                    SELECT 
                        b.*,
                        SUM(cambio) OVER (ORDER BY FECHAINI) AS GRUPO
                    FROM (
                        SELECT 
                            b.*,
                            CASE 
                                WHEN " + Motor.Sql.SiNulo("LAG(b.CODIGOCARGO) OVER (ORDER BY b.FECHAINI)", "'##NULL##'") + " = " + Motor.Sql.SiNulo("b.CODIGOCARGO", "'##NULL##'") + @"
                                    AND " + Motor.Sql.SiNulo("LAG(b.NIVELCARGO) OVER (ORDER BY b.FECHAINI)", "'##NULL##'") + " = " + Motor.Sql.SiNulo("b.NIVELCARGO", "'##NULL##'") + @"
                                    AND " + Motor.Sql.SiNulo("LAG(b.FUENTEFINANCIACION) OVER (ORDER BY b.FECHAINI)", "'##NULL##'") + " = " + Motor.Sql.SiNulo("b.FUENTEFINANCIACION", "'##NULL##'") + @"
                                    AND " + Motor.Sql.SiNulo("LAG(b.LOCALIDAD) OVER (ORDER BY b.FECHAINI)", "'##NULL##'") + " = " + Motor.Sql.SiNulo("b.LOCALIDAD", "'##NULL##'") + @"
                                    AND " + Motor.Sql.SiNulo("LAG(b.DEPENDENCIA) OVER (ORDER BY b.FECHAINI)", "'##NULL##'") + " = " + Motor.Sql.SiNulo("b.DEPENDENCIA", "'##NULL##'") + @"
                                    AND " + Motor.Sql.SiNulo("LAG(b.SEDE) OVER (ORDER BY b.FECHAINI)", "'##NULL##'") + " = " + Motor.Sql.SiNulo("b.SEDE", "'##NULL##'") + @"
                            THEN 0 ELSE 1
                            END AS cambio
                        FROM base b
                    ) b
                )
                SELECT         
                    NUMVINCULACION,
                    CARGO,
                    CODIGOCARGO,
                    MAX(GRADOCARGO) GRADOCARGO,
                    TIPOVINCULACION,
                    NIVELCARGO,
                    FUENTEFINANCIACION,
                    LOCALIDAD,
                    DANE,
                    DEPENDENCIA,
                    SEDE,
                    MIN(FECHAINI) AS FECHAINI,
                    CASE 
                    WHEN SUM(CASE WHEN FECHAFIN IS NULL THEN 1 ELSE 0 END) > 0 
                    THEN NULL 
                    ELSE MAX(FECHAFIN) 
                END AS FECHAFIN,
                CASE 
                        WHEN SUM(CASE WHEN FECHAFIN IS NULL THEN 1 ELSE 0 END) > 0 THEN 'A'
                        ELSE 'H'
                    END AS ESTADO
                FROM grupos
                GROUP BY 
                    GRUPO,
                    NUMVINCULACION,
                    CARGO,
                    CODIGOCARGO,
                    TIPOVINCULACION,
                    NIVELCARGO,
                    FUENTEFINANCIACION,
                    LOCALIDAD,
                    DANE,
                    DEPENDENCIA,
                    SEDE
                ORDER BY FECHAINI";
                // The value is set after the text is built because CrearParam only created the
                // parameter. The same parameter stays on the command for the second query.
                Motor.ValorParam(cmdTransaccionFactory, "CODEMPLEADO", CodEmpleado);
                Motor.CargarDatos(dtHistorialUbicacionesCargo, cmdTransaccionFactory);
                    // The same command is reused with new text. NombreParam refers to the
                    // CODEMPLEADO parameter already bound above, so it is not added again. This
                    // query lists the same fourteen columns in the same order as the first one.
                    // CARGO gets the ' (En Funciones)' suffix, grade, vinculación type and
                    // financing source are NULL, and ESTADO is 'A' while FECHAFIN is NULL or later
                    // than now.
                    cmdTransaccionFactory.CommandText = @"
                SELECT 
                    AD.NUMVINCULACION,
                    CE.CARGOEMPRESA " + Motor.Sql.Concat() + @" ' (En Funciones)' CARGO,
                    CE.CODCARGOEMPRESA CODIGOCARGO,
                    NULL GRADOCARGO,
                    NULL TIPOVINCULACION,
                    CAN.CARGONIVEL NIVELCARGO,
                    NULL FUENTEFINANCIACION,
                    DP2.DEPENDENCIA LOCALIDAD,
                    DP3.CODALTERNO DANE,
                    CASE WHEN DP3.DEPENDENCIA IS NOT NULL THEN DP3.DEPENDENCIA ELSE D.DEPENDENCIA END DEPENDENCIA,
                    DP1.DEPENDENCIA SEDE,
                    AD.FECHAINI,
                    AD.FECHAFIN,
                CASE 
                    WHEN AD.FECHAFIN IS NULL OR AD.FECHAFIN > " + Motor.Sql.Now() + @" THEN 'A'
                    ELSE 'H'
                END AS ESTADO
                FROM ASIGNACIONDEPENDENCIAS_TPP AD 
                INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = AD.NUMVINCULACION
                INNER JOIN DEPENDENCIA_TEO D ON AD.CODDEPENDENCIA = D.CODDEPENDENCIA
                INNER JOIN CARGOEMPRESA_TPP CE ON AD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA
                INNER JOIN ALIASNUMERODET_TH AN2 ON AN2.CODALIASNUMERO = 'OCUHISFILVACOPC' AND AN2.CODENTRADA = '2'
                INNER JOIN CARGO_TPP CA ON CA.CODCARGO = CE.CODCARGO
                INNER JOIN CARGONIVEL_TPP CAN ON CAN.CODCARGONIVEL = CA.CODCARGONIVEL
                LEFT JOIN DEPENDENCIA_TEO DE2 ON DE2.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(D.CODDEPENDENCIA, " + Motor.Sql.ConvNumber("AN2.CODSALIDA") + @") 
                LEFT JOIN DEPENDENCIA_TEO DP3 ON DP3.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(D.CODDEPENDENCIA, 1)
                LEFT JOIN DEPENDENCIA_TEO DP2 ON DP2.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(D.CODDEPENDENCIA, 8)
                LEFT JOIN DEPENDENCIA_TEO DP1 ON DP1.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(D.CODDEPENDENCIA, 4)
                WHERE V.CODEMPLEADO = " + Motor.NombreParam("CODEMPLEADO");

                    // The merge happens only when the second query returns rows; otherwise the
                    // grouped history is returned as loaded.
                    Motor.CargarDatos(dtNovedades, cmdTransaccionFactory);
                    if (dtNovedades.Rows.Count > 0)
                    {
                        // Rows are concatenated and sorted by FECHAINI. Field<DateTime> throws on
                        // a NULL start date in either set, which ends in the catch block below.
                        var enumerable = dtHistorialUbicacionesCargo.AsEnumerable()
                            .Concat(dtNovedades.AsEnumerable())
                            .OrderBy(r => r.Field<DateTime>("FECHAINI"));
                        // CopyToDataTable takes its columns from the first row's table and rejects
                        // an empty sequence, so the result is copied only when there is at least
                        // one row.
                        if (enumerable.Any())
                            dtHistorialUbicacionesCargo = enumerable.CopyToDataTable();
                    }
                }

                return dtHistorialUbicacionesCargo;
            }
            catch(Exception)
            {
                // A new table replaces whatever was partly loaded, so callers never get a
                // half-built history together with the error text.
                dtHistorialUbicacionesCargo = new DataTable();
                dtHistorialUbicacionesCargo.Columns.Add("MENSAJE", typeof(string));
                dtHistorialUbicacionesCargo.Rows.Add("El formulario \"Detalle de Vinculación\" presenta datos inconsistentes en fechas.");
                return dtHistorialUbicacionesCargo;
            }
        }

        /// <summary>
        ///  Retorna el valor del campo 'Display' de la tabla asociada.
        /// </summary>
        public string DataTextField { get { return "Descripcion"; } }
        /// <summary>
        /// Retorna el valor del campo llave de la tabla asociada.
        /// </summary>
        public string DataValueField { get { return "Codigo"; } }
        /// <summary>
        /// Lista de DataTable para enlazar combos 
        /// </summary>
        public DataTable DataSourceDedicacion
        {

            // Returns the class-level dtDatos table as it stands; nothing is loaded here.
            get
            {

                return dtDatos;
            }
        }

        /// <summary>
        /// Configuration 1150 holds a list of continuity-motive codes that is put into the IN
        /// clause as written. If that configuration is empty, the method returns an empty string
        /// rather than "N". Otherwise it returns the continuidad value of a vinculación of the
        /// employee whose motive is in the list, or "N" when none matches.
        /// </summary>
        public string ValidaContinuidadMotivo(decimal CodEmpleado)
        {
            string sSql;
            string ContinuidadMotivo = "";
            string TDocente = "";
            sSql = "Select Configuracion From Configuracion_TH Where CodConfiguracion=1150";
            ContinuidadMotivo = Motor.LeerEscalar(sSql, "").ToString();

            if (ContinuidadMotivo != "")
            {
                // Motor.Sql.Numero formats only the employee code; the configured list is
                // concatenated directly into the SQL text.
                sSql = "Select continuidad from Vinculacion_TPP where CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " and CodContinuidadMotivo in (" + ContinuidadMotivo.ToString() + ") ";
                TDocente = Motor.LeerEscalar(sSql, "").ToString();
                if (TDocente == "")
                {
                    TDocente = "N";
                }
            }
            return TDocente;
        }

        /// <summary>
        /// Returns "S" only when the given situation code equals configuration 1193 and that
        /// situation exists in situacionlaboral_tpp; otherwise it returns "N". For example, with a
        /// configuration of 12, input 12 gives "S" and input 5 gives "N".
        /// </summary>
        public string ValidasRecuperacionLaboral(decimal CodSituacionLaboral)
        {
            string sSql;
            string Recuperacion = "";
            sSql = "Select Configuracion From Configuracion_TH Where CodConfiguracion=1193";
            // decimal.Parse throws if the configuration is empty or not numeric, so the comparison
            // depends on 1193 holding a number.
            decimal SituacionLaboral = decimal.Parse(Motor.LeerEscalar(sSql, "").ToString());
            if (SituacionLaboral == CodSituacionLaboral)
            {
                sSql = "Select 'S' as Recuperacion From situacionlaboral_tpp where codsituacionlaboral  in (" + Motor.Sql.Numero(SituacionLaboral.ToString()) + ") ";
                Recuperacion = Motor.LeerEscalar(sSql, "").ToString();
            }
            if (Recuperacion == "")
            {
                Recuperacion = "N";
            }

            return Recuperacion;
        }

        /// <summary>
        /// True when any vinculación of the employee has the retirement cause set in configuration
        /// 1200, which falls back to "0" when unset. The query returns the text 'true', and the
        /// "false" fallback covers the case with no row, so bool.Parse always gets one of the two.
        /// </summary>
        public bool ValidarRecLaboral(decimal CodEmpleado)
        {

            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Select 'true' from Vinculacion_TPP where CodEmpleado = " + Motor.CrearParam(cmdTransaccionFactory, "CodEmpleado", CodEmpleado) + " and codcausaretiro = " + Motor.LeerConfiguracion(1200, "0");
                return bool.Parse(Motor.LeerEscalar(cmdTransaccionFactory, "false").ToString());

            }

        }

        /// <summary>
        /// Returns the jerarquia of the education level recorded on one detail row, identified by
        /// vinculación and detail number. The result is 0 when no row matches.
        /// </summary>
        public decimal JerarquiaNivelEducacion(decimal NumVinculacion, decimal ViculacionDet)
        {
            decimal Jerarquia = 0;

            IDbCommand cmdTransaccionFactory;
            using (cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "select ne.jerarquia " + " from vinculaciondet_tpp vd, niveleducacion_tpp ne " + " where ne.codniveleducacion = vd.codniveleducacion " + " and " + " vd.numvinculacion = " + Motor.CrearParam(cmdTransaccionFactory,"NumVinculacion",NumVinculacion) + " and " + " vd.vinculaciondet = " + Motor.CrearParam(cmdTransaccionFactory,"ViculacionDet",ViculacionDet);
            }

            Jerarquia = decimal.Parse(Motor.LeerEscalar(cmdTransaccionFactory,0).ToString());
            return Jerarquia;

        }

        /// <summary>
        /// Closes one detail row by writing the same date into FechaFin and FechaFinLiq. It also
        /// sets TipoReg to 1 and stamps FechaModificacion with the database's current time.
        /// </summary>
        public void ActualizarFechaFinal(decimal NumVinculacion, decimal VinculacionDet, System.DateTime Fecha)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                // The date parameter is created with DbType.Date and a placeholder of 0, then
                // given its real value below. FechaFinLiq refers to the same parameter by name.
                cmdTransaccionFactory.CommandText = " Update VinculacionDet_TPP Set FechaFin = " + Motor.CrearParam(cmdTransaccionFactory, "Fecha", DbType.Date, 0) + ", FechaFinLiq = " + Motor.NombreParam("Fecha") + ", TipoReg =1,  FechaModificacion=" + Motor.Sql.Now() + " Where NumVinculacion = " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion") + " And VinculacionDet= " + Motor.CrearParam(cmdTransaccionFactory, "VinculacionDet");

                Motor.ValorParam(cmdTransaccionFactory, "Fecha", Fecha);
                Motor.ValorParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(cmdTransaccionFactory, "VinculacionDet", VinculacionDet);
                Motor.EjecutarNoQuery(cmdTransaccionFactory);
            }

        }

        /// <summary>
        /// True only when the schedule is in state 1 and the date falls between its FechaIni and
        /// FechaFin. BETWEEN includes both end dates.
        /// </summary>
        public bool EstaDentrodeUnCronogramaActivo(decimal CodCronograma, System.DateTime Fecha)
        {
            object EstaDentro;
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "SELECT 'True' " + " FROM Cronograma_TH cn " + " WHERE" + " CodCronograma = " + Motor.CrearParam(cmdTransaccionFactory, "CodCronograma") + " AND" + " CodCronogramaEstado = " + Motor.CrearParam(cmdTransaccionFactory, "CodCronogramaEstado", decimal.One) + " AND " + Motor.CrearParam(cmdTransaccionFactory, "Fecha") + " BETWEEN FechaIni AND FechaFin";
                Motor.ValorParam(cmdTransaccionFactory, "CodCronograma", CodCronograma);
                Motor.ValorParam(cmdTransaccionFactory, "Fecha", Fecha);

                // With no matching row, the fallback "False" is returned, and the text comparison
                // below turns it into false.
                EstaDentro = Motor.LeerEscalar(cmdTransaccionFactory, "False");
            }
            if ((EstaDentro.ToString() == "True"))
                return true;
            else
                return false;

        }

        /// <summary>
        /// Updates only the dependency and cost-centre columns whose argument is not DBNull.Value,
        /// and always stamps FechaModificacion. A C# null is not DBNull.Value, so a null argument
        /// is still written as a column. The row is snapshotted before and after the update for the
        /// audit trail.
        /// </summary>
        public void ActualizarCamposDependenciaoCentroCosto(decimal NumVinculacion, decimal VinculacionDet, object CodDependencia, object CodDependenciaEncargo, object CodCentroCosto, object CodCentroCostoEncargo)
        {

            var Coma = ",";
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                // The statement starts with FechaModificacion so that every optional column can be
                // added with a leading comma. Coma is always "," for that reason.
                cmdTransaccionFactory.CommandText = "Update VinculacionDet_TPP set FechaModificacion=" + Motor.Sql.Now();

                if (!(CodDependencia == System.DBNull.Value))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "CodDependencia = " + Motor.CrearParam(cmdTransaccionFactory, "CodDependencia", CodDependencia);
                    Coma = ",";
                }

                if (!(CodDependenciaEncargo == System.DBNull.Value))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "CodDependenciaEncargo = " + Motor.CrearParam(cmdTransaccionFactory, "CodDependenciaEncargo", CodDependenciaEncargo);
                    Coma = ",";
                }

                if (!(CodCentroCosto == System.DBNull.Value))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "CodCentroCosto = " + Motor.CrearParam(cmdTransaccionFactory, "CodCentroCosto", CodCentroCosto);
                    Coma = ",";
                }


                if (!(CodCentroCostoEncargo == System.DBNull.Value))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "CodCentroCostoEncargo = " + Motor.CrearParam(cmdTransaccionFactory, "CodCentroCostoEncargo", CodCentroCostoEncargo);
                }

                cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + " Where NumVinculacion = " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion) + " And VinculacionDet = " + Motor.CrearParam(cmdTransaccionFactory, "VinculacionDet", VinculacionDet);


                // This snapshot must be taken before EjecutarNoQuery; taken afterwards, the audit
                // would record the new values as the old state.
                Seleccionar(NumVinculacion, VinculacionDet, false);
                string _EstadoActual = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);


                Motor.EjecutarNoQuery(cmdTransaccionFactory);


                Seleccionar(NumVinculacion, VinculacionDet, false);
                string _NuevoEstado = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                // The audit entry receives the new state first and the previous state second,
                // keyed by NumVinculacion.
                Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", _NuevoEstado, _EstadoActual);
            }




        }

        /// <summary>
        /// Actualiza Vinculacion Novedad, Acto Administrativo Nro. y fecha. Asumiendo que todos los campos llegan con informacion 
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="VinculacionDet"></param>
        /// <param name="CodVinculacionNovedad"></param>        
        /// <param name="CodActoAdministrativo"></param>        
        /// <param name="FechaActoAdministrativo"></param>        
        /// <param name="NumeroActoAdministrativo"></param>        

        public void ActualizarVinculacinActoAdministrativo(decimal NumVinculacion, decimal VinculacionDet, System.DateTime FechaIni, System.DateTime FechaIniLiq, object CodVinculacionNovedad, object CodActoAdministrativo, DateTime FechaActoAdministrativo, object NumeroActoAdministrativo)
        {

            // Works like the dependency update: each optional field is added to the SET clause
            // only when present. Dates equal to DateTime.MinValue (the default) and objects equal
            // to DBNull.Value are skipped, so callers pass those to leave a column unchanged.
            var Coma = ",";
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "Update VinculacionDet_TPP set FechaModificacion=" + Motor.Sql.Now();

                if (FechaIni.ToString() != string.Empty && FechaIni != DateTime.MinValue)
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "FechaIni = " + Motor.CrearParam(cmdTransaccionFactory, "FechaIni", FechaIni);
                    Coma = ",";
                }
                if (FechaIniLiq.ToString() != string.Empty && FechaIniLiq != default(DateTime))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "FechaIniLiq = " + Motor.CrearParam(cmdTransaccionFactory, "FechaIniLiq", FechaIniLiq);
                    Coma = ",";
                }
                if (!(CodVinculacionNovedad == System.DBNull.Value))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "CodVinculacionNovedad = " + Motor.CrearParam(cmdTransaccionFactory, "CodVinculacionNovedad", CodVinculacionNovedad);
                    Coma = ",";
                }

                if (!(CodActoAdministrativo == System.DBNull.Value))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "CodActoAdministrativo = " + Motor.CrearParam(cmdTransaccionFactory, "CodActoAdministrativo", CodActoAdministrativo);
                }

                // Coma is already "," from its declaration, so these last columns get a correct
                // separator even when no earlier optional field was added.
                if (FechaActoAdministrativo.ToString() != string.Empty && FechaActoAdministrativo != DateTime.MinValue)
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "FechaActoAdministrativo = " + Motor.CrearParam(cmdTransaccionFactory, "FechaActoAdministrativo", FechaActoAdministrativo);
                }

                if (!(NumeroActoAdministrativo == System.DBNull.Value))
                {
                    cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + Coma + "NumeroActoAdministrativo = " + Motor.CrearParam(cmdTransaccionFactory, "NumeroActoAdministrativo", NumeroActoAdministrativo);
                }

                cmdTransaccionFactory.CommandText = cmdTransaccionFactory.CommandText + " Where NumVinculacion = " + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion) + " And VinculacionDet = " + Motor.CrearParam(cmdTransaccionFactory, "VinculacionDet", VinculacionDet);

                // Before and after snapshots bracket the update in the same order as in the
                // dependency update. This method calls the Pista overload that takes no
                // vinculación number.
                Seleccionar(NumVinculacion, VinculacionDet, false);
                string _EstadoActual = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);

                Motor.EjecutarNoQuery(cmdTransaccionFactory);



                Seleccionar(NumVinculacion, VinculacionDet, false);
                string _NuevoEstado = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                Motor.Auditoria.Pista("PP", "VinculacionDet", "U", _NuevoEstado, _EstadoActual);

            }

        }

       

        /// <summary>
        /// True when a dedicación laboral row has both the given code and the given monthly hours.
        /// The query returns the literal 'X', so the fallback "" gives false.
        /// </summary>
        public bool ValidaHorasMesconDedicacion( string CodDedicacion, string HorasMes)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "select 'X' from dedicacionlaboral_tpp where CodDedicacionLaboral=" + Motor.CrearParam(cmdTransaccionFactory, "CodDedicacion", CodDedicacion) + " and HorasMes=" + Motor.CrearParam(cmdTransaccionFactory, "HorasMes", HorasMes);
                return Motor.LeerEscalar(cmdTransaccionFactory, "").Equals("X");
            }
        }


        /// <summary>
        /// Fills DataSource with the other TipoReg 3 detail rows of the same vinculación, excluding
        /// the given detail. The permission checks for VinculacionDet selection and for this
        /// vinculación run before the query.
        /// </summary>
        public void CargarRegistrosProyectados(decimal NumVinculacion, decimal VinculacionDet)
        {
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                Motor.Seguridad.Permiso("VinculacionDet", "S");
                Motor.Seguridad.PermisoVinculacion(NumVinculacion);
                cmdTransaccionFactory.CommandText = "Select CodEmpleado,VinculacionDet,NumVinculacion,FechaIni,FechaFin,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,TipoReg,RefNumVinculacion,RealVinculacionDet,RefVinculacionDet,CodAreaEducativa,CodAreaEducativaTecnica,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,HorasTrab,Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,Origen,DetOrigen,DetOrigen2,FechaLiqRetroActivo,OtraAreaEducativaTecnica, CodDependenciaEncargo, CodCentroCostoEncargo From VinculacionDet_TPP Where  NumVinculacion=" + Motor.CrearParam(cmdTransaccionFactory, "NumVinculacion") + " And VinculacionDet != " + Motor.CrearParam(cmdTransaccionFactory, "VinculacionDet") + " And TipoReg = 3";
                Motor.ValorParam(cmdTransaccionFactory, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(cmdTransaccionFactory, "VinculacionDet", VinculacionDet);
                Motor.CargarDatos(DataSource, cmdTransaccionFactory);
            }
        }

        /// <summary>
        /// Retorna X si existe la situación laboral  en 5131
        /// </summary>
        /// <param name="sSituacionLaboral"></param>
        /// <returns></returns>
        public bool ValidaSituacionLaboralConConfig(string sSituacionLaboral)
        {
            // The value is wrapped in % wildcards, so it matches as a substring anywhere in
            // configuration 5131's text, with no delimiters checked.
            using (IDbCommand cmdTransaccionFactory = Motor.CrearCommand(cnBD))
            {
                cmdTransaccionFactory.CommandText = "select 'X' from configuracion_th where CODCONFIGURACION='5131' and configuracion like " + Motor.CrearParam(cmdTransaccionFactory, "SituacionLaboral", "%" + sSituacionLaboral + "%");
                return Motor.LeerEscalar(cmdTransaccionFactory, "").Equals("X");
            }
        }















    }



}
