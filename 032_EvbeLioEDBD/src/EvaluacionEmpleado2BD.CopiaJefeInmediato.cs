/*
 * Splits one employee evaluation period, identified by CodEvaluacion, CodEmpleado and Secuencia,
 * into two rows of EvaluacionEmpleado2_TED. The source row and its attribute, element and
 * commitment rows are copied under the new sequence dCodigo, with grades reset to 0. The source
 * row is then moved to start the day after FechaFin, and the copy is closed at FechaFin with the
 * given motive and day count. Both methods run their statements in a fixed order on cnBD through
 * Motor, and each command is created, bound, executed and disposed before the next. The first
 * method also writes a new immediate boss onto the later rows, and a motive matching configuration
 * key 6089 triggers a score recomputation and a state change.
 */
using EVROLIN.HG.BD;
using EvbeLio.ED.Modelo;
using System;
using System.Data;
using System.Linq;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Clase para la tabla [EvaluacionEmpleado2_TED]
    /// </summary>
    public partial class EvaluacionEmpleado2BD : BaseBD
    {
        /// <summary>
        /// Makes sequence dCodigo the part of period Secuencia that ends at FechaFin and lasts Dias
        /// days; it keeps the original FechaIni. Secuencia is left as the remainder, and then
        /// dCodJefeInmediato, sCargoJefeInmediato and sAreaJefeInmediato are written onto the
        /// employee's rows that start after FechaFin. The boss update finds the remainder only
        /// because its FechaIni has already been moved past FechaFin. The final state update reads
        /// the motive written onto the new row just before it. dtFechaIni is used only when the
        /// motive matches configuration key 6089. Example: a source Dias of 180 with Dias 60 leaves
        /// the new row with 60 and the source with 120.
        /// </summary>
        public void CopiarEvaluacionEmpleadoConJefeInmediato(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal dCodigo, DateTime FechaCorte, decimal CodEvaluacionMotivo, DateTime FechaFin, decimal Dias, decimal dCodJefeInmediato, string sCargoJefeInmediato, string sAreaJefeInmediato, DateTime dtFechaIni)
        {
            // The header copy takes every column from the source row but writes dCodigo as
            // Secuencia, sets CalificacionEvaluacion and CalificacionFinal to 0, and stores the
            // source Dias minus the Dias argument. That day count is provisional: the closing
            // update further down replaces it. Tipo, FechaFin and CodEvaluacionMotivo keep the
            // source's values until that update. The new key values go into the select list as
            // literals through Motor.Sql.Numero, while the filter uses bound parameters.
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = @"insert into EvaluacionEmpleado2_TED (CodEvaluacion, CodEmpleado, Secuencia, Tipo,VinculacionDet, NumVinculacion,FechaCorte,CodCiudad,CodEvaluacionMotivo,CodEmpleadoJefeInmediato,EmpleoJefeInmediato, AreaJefeInmediato,
                        CodEmpleadoEvaluador,AreaEvaluador, EmpleoEvaluador,FechaIni,FechaFin,Dias,FechaFirma,CalificacionControlInterno, Obs,CalificacionEvaluacion,CalificacionFinal, PlanMejoramiento, Estado, CodCargoEmpresaEval, FechaCompromisos)
                        Select " + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + " as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, Tipo, VinculacionDet, NumVinculacion,FechaCorte,CodCiudad,CodEvaluacionMotivo, CodEmpleadoJefeInmediato,
                        EmpleoJefeInmediato, AreaJefeInmediato, CodEmpleadoEvaluador,AreaEvaluador, EmpleoEvaluador, FechaIni,FechaFin,Dias-" +
                        Motor.Sql.Numero(Dias) + @" as Dias ,FechaFirma,CalificacionControlInterno, Obs,0 as CalificacionEvaluacion,0 as CalificacionFinal, PlanMejoramiento, Estado, CodCargoEmpresaEval, FechaCompromisos
                        From EvaluacionEmpleado2_TED " +
                        " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + @" and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + @" and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + @"";

            // The filter parameters point at the source sequence, not dCodigo, so the select reads
            // the existing row being split.
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = Motor.CrearCommand(cnBD);
            // Attributes of the source sequence are copied to dCodigo with Puntaje kept and
            // Calificacion reset to 0.
            cmd.CommandText = @"insert into EvaluacionEmpleadoAtributo_TED (CodEvaluacion, CodEmpleado, Secuencia, CodAtributo, CodAtributoTipo, Puntaje, Calificacion)
                        Select " + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, CodAtributo,CodAtributoTipo, Puntaje, 0 as Calificacion
                        From EvaluacionEmpleadoAtributo_TED " +
                        " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + "";

            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = Motor.CrearCommand(cnBD);
            // Elements are copied the same way; CodElemento comes from the source rows unchanged,
            // so a copied element differs from its original only by Secuencia and the zeroed
            // Calificacion.
            cmd.CommandText = @"insert into EvaluacionEmpleadoElemento_TED (CodElemento,Elemento,CodEvaluacion,CodEmpleado, Secuencia,CodAtributo,Meta,FechaLimite,Criterios,Evidencias,Puntaje,Calificacion,Observaciones)
                        Select CodElemento,Elemento," + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, CodAtributo,Meta,FechaLimite,Criterios,Evidencias,Puntaje,0 as Calificacion,Observaciones
                        From EvaluacionEmpleadoElemento_TED " +
                        " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + "";

            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            // The setting is parsed with decimal.Parse, with "0" passed as the default. A
            // non-numeric value throws here, after the three copies above have already been
            // executed.
            decimal motivoEvaluarosPeriodos = decimal.Parse(Motor.LeerConfiguracion(6089, "0"));

            // Chooses how commitments are copied. For this motive their Puntaje is recomputed from
            // earlier periods; any other motive copies them unchanged. The same comparison is made
            // again at the end to decide whether later rows are set to state 'A'.
            if (CodEvaluacionMotivo == motivoEvaluarosPeriodos)
            {
                // These three configured motives select which of the employee's sequences feed the
                // average below. Their values are concatenated into the SQL text rather than
                // bound.
                decimal motivoRAVancen = decimal.Parse(Motor.LeerConfiguracion(6113, "0"));
                decimal motivoCERetiro = decimal.Parse(Motor.LeerConfiguracion(6088, "0"));
                decimal motivoPATraslado = decimal.Parse(Motor.LeerConfiguracion(6114, "0"));

                cmd = Motor.CrearCommand(cnBD);
                // Each commitment of the source sequence (EEC3) is copied under dCodigo with a new
                // Puntaje. That Puntaje is the commitment's average Puntaje over the employee's
                // sequences whose motive is one of the three above, minus its Puntaje in the
                // sequence ending on the latest FechaFin before dtFechaIni. Example: scores of 80
                // and 90 average to 85, and a latest earlier period scoring 70 leaves 15. If
                // either subquery finds no row, the difference is NULL. Calificacion and
                // Observaciones are kept, unlike in the attribute and element copies.
                cmd.CommandText = @"
                    insert into 
                        evalempleadocompromiso_ted(CodEvaluacion, CodEmpleado, Secuencia, 
                        CodCompromiso, CodCompromisoTipo, CodAtributo, Compromiso,
                        ESEstandar, Meta,FechaMeta,Criterios, Puntaje, Calificacion, Observaciones)
                        SELECT 
                            " + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, 
                            EEC3.CodCompromiso, EEC3.CodCompromisoTipo, EEC3.CodAtributo,
                            EEC3.Compromiso,ESEstandar, EEC3.Meta,FechaMeta,EEC3.Criterios,
                            (
                                (
                                    SELECT AVG(EEC1.PUNTAJE)
                                    FROM EVALEMPLEADOCOMPROMISO_TED EEC1
                                    WHERE EEC1.CODEVALUACION = EEC3.CODEVALUACION
                                    AND EEC1.CODCOMPROMISO = EEC3.CODCOMPROMISO
                                    AND EEC1.CODEMPLEADO = EEC3.CODEMPLEADO
                                    AND EEC1.SECUENCIA IN (
                                        SELECT SECUENCIA
                                        FROM EVALUACIONEMPLEADO2_TED
                                        WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") + @"
                                       AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") + @"
                                       AND CODEVALUACIONMOTIVO IN( " + motivoCERetiro.ToString() + ", " + motivoRAVancen.ToString() + ", " + motivoPATraslado.ToString() + @")
                                    )
                                    GROUP BY codcompromiso
                                )
                                -
                                (
                                    SELECT EEC2.PUNTAJE
                                    FROM EVALEMPLEADOCOMPROMISO_TED EEC2
                                    WHERE EEC2.CODEVALUACION = EEC3.CODEVALUACION
                                    AND EEC2.CODCOMPROMISO = EEC3.CODCOMPROMISO
                                    AND EEC2.CODEMPLEADO = EEC3.CODEMPLEADO
                                    AND EEC2.SECUENCIA IN (
                                        SELECT SECUENCIA
                                        FROM EVALUACIONEMPLEADO2_TED
                                        WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @"
                                       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @"
                                       AND FECHAFIN = (
                                            SELECT MAX(FECHAFIN)
                                            FROM EVALUACIONEMPLEADO2_TED
                                            WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @"
                                           AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @"
                                           AND FECHAFIN < " + Motor.CrearParam(cmd, "FechaIniEvaluacion", DbType.DateTime, 0) + @"
                                           GROUP BY CODEVALUACION
                                        )
                                    )
                                )
                            ) AS PUNTAJE,
                            EEC3.Calificacion, EEC3.Observaciones
                        FROM EVALEMPLEADOCOMPROMISO_TED EEC3  
                        WHERE EEC3.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @" AND EEC3.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @" AND EEC3.SECUENCIA = " + Motor.CrearParam(cmd, "Secuencia") + @"
                                    ";


                // CodEvaluacion and CodEmpleado appear several times in the text, written with
                // Motor.NombreParam after their first Motor.CrearParam, and are bound only once
                // here.
                Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
                Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
                // dtFechaIni is bound as a DateTime and only limits which earlier FechaFin is
                // taken for the subtracted score.
                Motor.ValorParam(cmd, "FechaIniEvaluacion", dtFechaIni);

                Motor.EjecutarNoQuery(cmd);
                cmd.Dispose();
            }
            else
            {
                // For any other motive, the commitments of the source sequence are copied to
                // dCodigo with Puntaje and Calificacion unchanged.
                cmd = Motor.CrearCommand(cnBD);
                cmd.CommandText = @"insert into  evalempleadocompromiso_ted(CodEvaluacion, CodEmpleado, Secuencia, CodCompromiso, CodCompromisoTipo, CodAtributo,Compromiso,ESEstandar, Meta,FechaMeta,Criterios,Puntaje,Calificacion,Observaciones)
                        select " + Motor.Sql.Numero(CodEvaluacion.ToString()) + @" as CodEvaluacion, " +
                                Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                                Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, 
                                CodCompromiso, CodCompromisoTipo, CodAtributo, Compromiso,ESEstandar, Meta,FechaMeta,Criterios, Puntaje, Calificacion, Observaciones
                        from evalempleadocompromiso_ted " +
                           " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + "";
                Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
                Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
                Motor.EjecutarNoQuery(cmd);
                cmd.Dispose();
            }

            // Shrinks the source row to the remainder: it now starts the day after FechaFin and
            // loses the Dias days given to the new row, so 180 becomes 120 when Dias is 60. This
            // has to run before the boss update, which selects rows by FechaIni > FechaFin.
            cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = @"update EvaluacionEmpleado2_TED set 
                            FechaIni=" + Motor.Sql.Fecha(FechaFin.AddDays(1)) + ", Dias= Dias-" + Motor.Sql.Numero(Dias) + @" 
                            where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + @"";
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = Motor.CrearCommand(cnBD);
            // Closes the new row with Tipo 'P', the given FechaFin, FechaCorte and motive. Dias is
            // set to the Dias argument, replacing the reduced count copied by the first insert.
            cmd.CommandText = @"update EvaluacionEmpleado2_TED set Tipo='P', FechaFin= " + Motor.Sql.Fecha(FechaFin) + ",FechaCorte=" + Motor.Sql.Fecha(FechaCorte) + ",CodEvaluacionMotivo=" +
                Motor.Sql.Numero(CodEvaluacionMotivo.ToString()) + " ,Dias=" + Motor.Sql.Numero(Dias) +
                                " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") +
                                " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + "";
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            // Secuencia is bound to dCodigo here, so only the new row changes; the previous update
            // was bound to the source sequence.
            Motor.ValorParam(cmd, "Secuencia", dCodigo.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();


            cmd = Motor.CrearCommand(cnBD);
            // Gives the new immediate boss to each row of this employee and evaluation starting
            // after FechaFin. After the previous updates that set includes the source remainder,
            // and it leaves out the new row as long as its original FechaIni is not after
            // FechaFin. The boss code is concatenated into the text, while the post and area are
            // bound.
            cmd.CommandText = @"update EvaluacionEmpleado2_TED set CodEmpleadoJefeInmediato = " + dCodJefeInmediato.ToString() + @", EmpleoJefeInmediato = " + Motor.CrearParam(cmd, "EmpleoJefeInmediato") + @",
                                                                    AreaJefeInmediato= " + Motor.CrearParam(cmd, "AreaJefeInmediato") + @" 
                            where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + @" and FechaIni > " +
                                                                                                Motor.CrearParam(cmd, "FechaFin", DbType.DateTime, 0) + @"";

            // A null post or area is stored as an empty string.
            Motor.ValorParam(cmd, "EmpleoJefeInmediato", sCargoJefeInmediato ?? "");
            Motor.ValorParam(cmd, "AreaJefeInmediato", sAreaJefeInmediato ?? "");
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            // FechaFin is bound as ToShortDateString text, so its time of day is dropped and the
            // text follows the current culture's short date format.
            Motor.ValorParam(cmd, "FechaFin", FechaFin.ToShortDateString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            // For the motive from key 6089, each row of the employee in this evaluation that
            // starts after the FechaFin of the row carrying that motive is set to state 'A'. The
            // subquery finds the new row only because its CodEvaluacionMotivo was written by the
            // closing update above. The subquery is used as a single value.
            if (CodEvaluacionMotivo == motivoEvaluarosPeriodos)
            {
                cmd = Motor.CrearCommand(cnBD);
                cmd.CommandText = @"
                        UPDATE EVALUACIONEMPLEADO2_TED
                            SET ESTADO = 'A' 
                            WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") + @"
                            AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") + @"
                            AND FECHAINI > (
                                SELECT FECHAFIN
                                FROM EVALUACIONEMPLEADO2_TED
                                WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @"
                            AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @"
                            AND CODEVALUACIONMOTIVO = " + motivoEvaluarosPeriodos.ToString() + @"
                            )
                        ";

                Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());

                Motor.EjecutarNoQuery(cmd);
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Performs the same split as CopiarEvaluacionEmpleadoConJefeInmediato with the same
        /// parameters except the boss fields, and it never changes the immediate boss. The new row
        /// therefore carries the boss copied from the source row, and the later rows keep the boss
        /// they had.
        /// </summary>
        public void CopiarEvaluacionEmpleadoSinJefeInmediato(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal dCodigo, DateTime FechaCorte,
            decimal CodEvaluacionMotivo, DateTime FechaFin, decimal Dias, DateTime dtFechaIni)
        {
            // As in the other method, the copy gets dCodigo, zeroed grades and a provisional Dias
            // that the closing update replaces.
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = @"insert into EvaluacionEmpleado2_TED (CodEvaluacion, CodEmpleado, Secuencia, Tipo,VinculacionDet, NumVinculacion,FechaCorte,CodCiudad,CodEvaluacionMotivo,CodEmpleadoJefeInmediato,EmpleoJefeInmediato, AreaJefeInmediato,CodEmpleadoEvaluador,AreaEvaluador, EmpleoEvaluador,FechaIni,FechaFin,Dias,FechaFirma,CalificacionControlInterno, Obs,CalificacionEvaluacion,CalificacionFinal, PlanMejoramiento, Estado, CodCargoEmpresaEval, FechaCompromisos)
                        Select " + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + " as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, Tipo, VinculacionDet, NumVinculacion,FechaCorte,CodCiudad,CodEvaluacionMotivo,
                        CodEmpleadoJefeInmediato, EmpleoJefeInmediato, AreaJefeInmediato, CodEmpleadoEvaluador,AreaEvaluador, EmpleoEvaluador, FechaIni,FechaFin,Dias-" +
                        Motor.Sql.Numero(Dias) + @" as Dias ,FechaFirma,CalificacionControlInterno, Obs,0 as CalificacionEvaluacion,0 as CalificacionFinal, PlanMejoramiento, Estado, CodCargoEmpresaEval, FechaCompromisos
                        From EvaluacionEmpleado2_TED " +
                        " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + @" and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + @" and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + @"";
            // The filter reads the source sequence; the new key values are already literals in the
            // select list.
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = Motor.CrearCommand(cnBD);
            // Attributes are copied under dCodigo with Puntaje kept and Calificacion reset to 0.
            cmd.CommandText = @"insert into EvaluacionEmpleadoAtributo_TED (CodEvaluacion, CodEmpleado, Secuencia, CodAtributo, CodAtributoTipo, Puntaje, Calificacion)
                        Select " + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, CodAtributo,CodAtributoTipo, Puntaje, 0 as Calificacion
                        From EvaluacionEmpleadoAtributo_TED " +
                        " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + "";
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = Motor.CrearCommand(cnBD);
            // Elements are copied under dCodigo with Calificacion reset to 0 and every other
            // column kept.
            cmd.CommandText = @"insert into EvaluacionEmpleadoElemento_TED (CodElemento,Elemento,CodEvaluacion,CodEmpleado, Secuencia,CodAtributo,Meta,FechaLimite,Criterios,Evidencias,Puntaje,Calificacion,Observaciones)
                        Select CodElemento,Elemento," + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, CodAtributo,Meta,FechaLimite,Criterios,Evidencias,Puntaje,0 as Calificacion,Observaciones
                        From EvaluacionEmpleadoElemento_TED " +
                        " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + "";
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            // The same setting from key 6089, with "0" as default, decides both the commitment
            // branch and the final state update.
            decimal motivoEvaluarosPeriodos = decimal.Parse(Motor.LeerConfiguracion(6089, "0"));

            if (CodEvaluacionMotivo == motivoEvaluarosPeriodos)
            {
                // These motives choose the sequences averaged in the Puntaje recomputation below,
                // and they are concatenated into the SQL text.
                decimal motivoRAVancen = decimal.Parse(Motor.LeerConfiguracion(6113, "0"));
                decimal motivoCERetiro = decimal.Parse(Motor.LeerConfiguracion(6088, "0"));
                decimal motivoPATraslado = decimal.Parse(Motor.LeerConfiguracion(6114, "0"));

                cmd = Motor.CrearCommand(cnBD);

                // The recomputation is the same as in the other method. It takes each commitment's
                // average Puntaje over sequences with the three configured motives, minus its
                // Puntaje in the sequence ending latest before dtFechaIni. The result is NULL when
                // either side finds no row.
                cmd.CommandText = @"
                    insert into 
                        evalempleadocompromiso_ted(CodEvaluacion, CodEmpleado, Secuencia, 
                        CodCompromiso, CodCompromisoTipo, CodAtributo, Compromiso,
                        ESEstandar, Meta,FechaMeta,Criterios, Puntaje, Calificacion, Observaciones)
                        SELECT 
                            " + Motor.Sql.Numero(CodEvaluacion.ToString()) + " as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                            Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, 
                            EEC3.CodCompromiso, EEC3.CodCompromisoTipo, EEC3.CodAtributo,
                            EEC3.Compromiso,ESEstandar, EEC3.Meta,FechaMeta,EEC3.Criterios,
                            (
                                (
                                    SELECT AVG(EEC1.PUNTAJE)
                                    FROM EVALEMPLEADOCOMPROMISO_TED EEC1
                                    WHERE EEC1.CODEVALUACION = EEC3.CODEVALUACION
                                    AND EEC1.CODCOMPROMISO = EEC3.CODCOMPROMISO
                                    AND EEC1.CODEMPLEADO = EEC3.CODEMPLEADO
                                    AND EEC1.SECUENCIA IN (
                                        SELECT SECUENCIA
                                        FROM EVALUACIONEMPLEADO2_TED
                                        WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") + @"
                                       AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") + @"
                                       AND CODEVALUACIONMOTIVO IN( " + motivoCERetiro.ToString() + ", " + motivoRAVancen.ToString() + ", " + motivoPATraslado.ToString() + @")
                                    )
                                    GROUP BY codcompromiso
                                )
                                -
                                (
                                    SELECT EEC2.PUNTAJE
                                    FROM EVALEMPLEADOCOMPROMISO_TED EEC2
                                    WHERE EEC2.CODEVALUACION = EEC3.CODEVALUACION
                                    AND EEC2.CODCOMPROMISO = EEC3.CODCOMPROMISO
                                    AND EEC2.CODEMPLEADO = EEC3.CODEMPLEADO
                                    AND EEC2.SECUENCIA IN (
                                        SELECT SECUENCIA
                                        FROM EVALUACIONEMPLEADO2_TED
                                        WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @"
                                       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @"
                                       AND FECHAFIN = (
                                            SELECT MAX(FECHAFIN)
                                            FROM EVALUACIONEMPLEADO2_TED
                                            WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @"
                                           AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @"
                                           AND FECHAFIN < " + Motor.CrearParam(cmd, "FechaIniEvaluacion", DbType.DateTime, 0) + @"
                                           GROUP BY CODEVALUACION
                                        )
                                    )
                                )
                            ) AS PUNTAJE,
                            EEC3.Calificacion, EEC3.Observaciones
                        FROM EVALEMPLEADOCOMPROMISO_TED EEC3  
                        WHERE EEC3.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @" AND EEC3.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @" AND EEC3.SECUENCIA = " + Motor.CrearParam(cmd, "Secuencia") + @"";

                Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
                Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());

                // dtFechaIni only limits the FechaFin search for the subtracted score.
                Motor.ValorParam(cmd, "FechaIniEvaluacion", dtFechaIni);
                Motor.EjecutarNoQuery(cmd);
                cmd.Dispose();
            }
            else
            {
                // Other motives copy the commitments with Puntaje and Calificacion unchanged.
                cmd = Motor.CrearCommand(cnBD);
                cmd.CommandText = @"insert into  evalempleadocompromiso_ted(CodEvaluacion, CodEmpleado, Secuencia, CodCompromiso, CodCompromisoTipo, CodAtributo,Compromiso,ESEstandar, Meta,FechaMeta,Criterios,Puntaje,Calificacion,Observaciones)
                        select " + Motor.Sql.Numero(CodEvaluacion.ToString()) + @" as CodEvaluacion, " + Motor.Sql.Numero(CodEmpleado.ToString()) + @" as CodEmpleado, " +
                    Motor.Sql.Numero(dCodigo.ToString()) + @" as Secuencia, 
                                CodCompromiso, CodCompromisoTipo, CodAtributo, Compromiso,ESEstandar, Meta,FechaMeta,Criterios, Puntaje, Calificacion, Observaciones
                        from evalempleadocompromiso_ted" +
                        " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + " and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + "";
                Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
                Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
                Motor.EjecutarNoQuery(cmd);
                cmd.Dispose();
            }

            cmd = Motor.CrearCommand(cnBD);
            // The source row becomes the remainder starting the day after FechaFin, and its Dias
            // is reduced by the days moved to the new row.
            cmd.CommandText = @"update EvaluacionEmpleado2_TED set 
                            FechaIni=" + Motor.Sql.Fecha(FechaFin.AddDays(1)) + ", Dias= Dias-" + Motor.Sql.Numero(Dias) + @" 
                            where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + @" and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + @"";
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = Motor.CrearCommand(cnBD);
            // Closes the new row with Tipo 'P', FechaFin, FechaCorte, the motive and the Dias
            // argument as its final day count.
            cmd.CommandText = @"update EvaluacionEmpleado2_TED set Tipo='P', FechaFin= " + Motor.Sql.Fecha(FechaFin) + @",FechaCorte=" + Motor.Sql.Fecha(FechaCorte) + @",CodEvaluacionMotivo=" +
                Motor.Sql.Numero(CodEvaluacionMotivo.ToString()) + @" ,Dias=" + Motor.Sql.Numero(Dias) + @" where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") +
                @" and CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") + @" and Secuencia=" + Motor.CrearParam(cmd, "Secuencia") + @"";
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            // Bound to dCodigo, so this update touches only the new row.
            Motor.ValorParam(cmd, "Secuencia", dCodigo.ToString());
            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            if (CodEvaluacionMotivo == motivoEvaluarosPeriodos)
            {
                // This is the same state 'A' marking as in the other method, and it depends on the
                // motive written onto the new row just above.
                cmd = Motor.CrearCommand(cnBD);
                cmd.CommandText = @"
                        UPDATE EVALUACIONEMPLEADO2_TED
                            SET ESTADO = 'A' 
                            WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") + @"
                            AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") + @"
                            AND FECHAINI > (
                                SELECT FECHAFIN
                                FROM EVALUACIONEMPLEADO2_TED
                                WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") + @"
                            AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + @"
                            AND CODEVALUACIONMOTIVO = " + motivoEvaluarosPeriodos.ToString() + @"
                            )
                        ";

                Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());

                Motor.EjecutarNoQuery(cmd);
                cmd.Dispose();
            }
        }
    }
}
