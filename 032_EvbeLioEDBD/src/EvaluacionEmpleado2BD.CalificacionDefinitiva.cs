/*
 * Reads and resets the grading results of an employee's evaluation. Each evaluation and employee
 * pair has several rows in EVALUACIONEMPLEADO2_TED, told apart by SECUENCIA and placed in time by
 * FECHAINI. Nearly every method builds one query on a command created from the shared connection
 * cnBD, binds the evaluation, employee and often the sequence, and runs it through
 * Motor.LeerEscalar. Configuration entries read through Motor.LeerConfiguracion supply motive
 * codes, and several queries compare a row's FECHAINI with the FECHAINI of the row carrying such a
 * code. ObtenerCalificacionDefinitiva uses these comparisons to pick the sequence whose grade
 * counts, ObtenerEvaluacionEscala maps a grade to a scale description, and
 * LimpiarDatosCalificacionPosteriores clears the grading tables for a sequence and every sequence
 * that starts on or after it.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.BD
{
    public partial class EvaluacionEmpleado2BD : BaseBD
    {
        /// <summary>
        /// Tells whether the given sequence starts no later than the row whose CODEVALUACIONMOTIVO
        /// equals configuration entry 6115. It returns true only when the query yields the literal
        /// 'X'.
        /// </summary>
        public bool EstaDentroDePeriodoInferiorAUnAnno(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            IDbCommand cmd;
            // The configuration value is kept as text and bound as a parameter value, so it is
            // never spliced into the SQL text.
            string codEvalPeriodoInferiorAUnAnno = Motor.LeerConfiguracion(6115, "");
            bool bRespuesta = false;
            using (cmd = Motor.CrearCommand(cnBD))
            {
                // The outer filter pins the exact row, and the IN list keeps it only if its
                // FECHAINI is on or before the reference row's FECHAINI. Example with FECHAINI
                // values: sequence 1 at 10, sequence 2 at 20 carrying the configured motive,
                // sequence 3 at 30; sequence 1 or 2 gives true, sequence 3 gives false. If no row
                // carries that motive, the inner subquery yields NULL, the comparison is never
                // true and no row comes back. The reference subquery must return at most one row,
                // or the database rejects the scalar comparison.
                cmd.CommandText = "SELECT 'X' FROM evaluacionempleado2_ted " +
                                  " WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") +
                                  " AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") +
                                  " AND SECUENCIA = " + Motor.CrearParam(cmd, "Secuencia") +
                                  " AND SECUENCIA IN" +
                                  " ( " +
                                  "  SELECT secuencia FROM evaluacionempleado2_ted " +
                                  "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                  "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                  "  AND FECHAINI <= ( " +
                                  "      SELECT fechaini FROM evaluacionempleado2_ted " +
                                  "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                  "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                  "      AND CODEVALUACIONMOTIVO = " + Motor.CrearParam(cmd, "CodEvalPeriodoInferiorAUnAnno") + " " +
                                  "  ) " +
                                  " ) ";
                // CodEvaluacion and CodEmpleado appear several times in the text, but CrearParam
                // created each of them once; the later NombreParam references share the single
                // value set here.
                Motor.ValorParam(cmd, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(cmd, "Secuencia", dSecuencia);
                Motor.ValorParam(cmd, "CodEvalPeriodoInferiorAUnAnno", codEvalPeriodoInferiorAUnAnno);

                // Any outcome other than the text X, including no row at all, leaves the answer
                // false.
                bRespuesta = Motor.LeerEscalar(cmd, "").ToString() == "X";
            }
            return bRespuesta;
        }

        /// <summary>
        /// Returns the CalificacionFinal stored on one evaluation row, addressed by evaluation,
        /// employee and sequence. LimpiarDatosCalificacionPosteriores sets this column to 0, so a
        /// cleared row reads back as 0.
        /// </summary>
        public decimal ObtenerCalificacionFinal(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            decimal dCalificacionFinal = 0.0M;

            using (IDbCommand LCmd = Motor.CrearCommand(cnBD))
            {
                LCmd.CommandText = "select CalificacionFinal from EvaluacionEmpleado2_TED " +
                                   " Where CodEvaluacion =" + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                   " and CodEmpleado =" + Motor.CrearParam(LCmd, "CodEmpleado") +
                                   " and Secuencia = " + Motor.CrearParam(LCmd, "Secuencia");
                Motor.ValorParam(LCmd, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd, "Secuencia", dSecuencia);

                // The scalar goes through ToString and decimal.Parse, which uses the current
                // culture's number format; text that is not a number throws FormatException.
                dCalificacionFinal = decimal.Parse(Motor.LeerEscalar(LCmd, 0).ToString());
                return dCalificacionFinal;
            }
        }

        /// <summary>
        /// Returns the motive code stored on one evaluation row. These are the same codes that
        /// configuration entries 6089, 6090 and 6115 are compared against in the other queries.
        /// </summary>
        public decimal ObtenerCodEvaluacionMotivo(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            decimal dCodEvaluacionMotivo = 0.0M;

            using (IDbCommand LCmd = Motor.CrearCommand(cnBD))
            {
                LCmd.CommandText = "select CODEVALUACIONMOTIVO from EvaluacionEmpleado2_TED " +
                                   " Where CodEvaluacion =" + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                   " and CodEmpleado =" + Motor.CrearParam(LCmd, "CodEmpleado") +
                                   " and Secuencia = " + Motor.CrearParam(LCmd, "Secuencia");
                Motor.ValorParam(LCmd, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd, "Secuencia", dSecuencia);

                // Converted by text in the same way as in ObtenerCalificacionFinal, so a
                // non-numeric value throws instead of defaulting.
                dCodEvaluacionMotivo = decimal.Parse(Motor.LeerEscalar(LCmd, 0).ToString());
                return dCodEvaluacionMotivo;
            }
        }

        /// <summary>
        /// Chooses the sequence whose grade is definitive for the employee and returns that
        /// sequence's grade from CALIFICACIONEMPLEADO_TED, rounded to two decimals. The sequence
        /// passed in is not used to address the grade; it only decides, through
        /// EstaDentroDeExtraordinaria, which side of the reference row's date to look on. Every
        /// path runs two queries in order: first the sequence is found, then its grade is read.
        /// </summary>
        public decimal ObtenerCalificacionDefinitiva(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            decimal dCalificacionDefinitiva = 0.0M;

            // The second instance shares this instance's Motor and is disposed when the block
            // ends; it is only used for the two checks TieneEvaluacionExtraordinaria and
            // EstaDentroDeExtraordinaria.
            using (EvaluacionEmpleado2BD oEvaluacionEmpleado2BD = new EvaluacionEmpleado2BD(this.Motor))
            {
                // Entry 6090 is concatenated as raw text inside IN(...), so it must already be a
                // comma-separated list of codes written as SQL literals, with at least one code.
                string sCodEvaluacionMotivoDefinitiva = Motor.LeerConfiguracion(6090, "");

                // When this check returns false, there is no reference date to compare against,
                // and any row with a motive from the 6090 list is taken.
                bool bTieneExtraordinaria = oEvaluacionEmpleado2BD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);

                if (!bTieneExtraordinaria)
                {
                    IDbCommand LCmd;
                    decimal dSecuenciaDefinitiva = 0.0M;
                    using (LCmd = Motor.CrearCommand(cnBD))
                    {
                        // Only the motive list filters here. When several rows match, only the
                        // single scalar that LeerEscalar returns is used as the sequence.
                        LCmd.CommandText = "SELECT SECUENCIA FROM evaluacionempleado2_ted " +
                                           " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                           " AND CODEMPLEADO = " + Motor.CrearParam(LCmd, "CodEmpleado") +
                                           " AND CODEVALUACIONMOTIVO IN(" + sCodEvaluacionMotivoDefinitiva + ") ";
                        Motor.ValorParam(LCmd, "CodEvaluacion", dCodEvaluacion);
                        Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                        dSecuenciaDefinitiva = decimal.Parse(Motor.LeerEscalar(LCmd, 0).ToString());
                    }

                    IDbCommand LCmd2;
                    using (LCmd2 = Motor.CrearCommand(cnBD))
                    {

                        // The grade is rounded by the database, so 87.456 comes back as 87.46, and
                        // the application never sees the unrounded value.
                        LCmd2.CommandText = " Select round(CalificacionEmpleado, 2) CalificacionEmpleado from CalificacionEmpleado_TED " +
                                            " Where CodEvaluacion =" + Motor.CrearParam(LCmd2, "CodEvaluacion") +
                                            " and CodEmpleado =" + Motor.CrearParam(LCmd2, "CodEmpleado") +
                                            " and Secuencia = " + Motor.CrearParam(LCmd2, "Secuencia");

                        Motor.ValorParam(LCmd2, "CodEvaluacion", dCodEvaluacion);
                        Motor.ValorParam(LCmd2, "CodEmpleado", dCodEmpleado);
                        // Binds the sequence found by the previous query, not the dSecuencia
                        // argument.
                        Motor.ValorParam(LCmd2, "Secuencia", dSecuenciaDefinitiva);

                        dCalificacionDefinitiva = decimal.Parse(Motor.LeerEscalar(LCmd2, 0).ToString());
                    }

                    // The early return here means the final return is reached only through the
                    // branch for an extraordinary evaluation.
                    return dCalificacionDefinitiva;
                }
                else
                {
                    // The only place dSecuencia is used in this method: its answer selects between
                    // the on-or-before query and the strictly-after query below.
                    bool bEsExtraordinaria = oEvaluacionEmpleado2BD.EstaDentroDeExtraordinaria(dCodEvaluacion, dCodEmpleado, dSecuencia);

                    // Entry 6089 defaults to "0" and is parsed as a decimal, then written into the
                    // SQL text as a number.
                    decimal dCodMotivoExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6089, "0").ToString());

                    // Example with FECHAINI values: sequence 1 at 10 with a motive in the 6090
                    // list, sequence 2 at 20 with motive 6089, sequence 3 at 30 with a motive in
                    // the list. The check answers true, so this branch picks sequence 1. The else
                    // branch would pick sequence 3.
                    if (bEsExtraordinaria)
                    {

                        IDbCommand LCmd;
                        decimal dSecuenciaDefinitiva = 0.0M;
                        using (LCmd = Motor.CrearCommand(cnBD))
                        {
                            // Keeps only rows with a motive from the 6090 list whose FECHAINI is
                            // on or before the row carrying motive 6089. A row with the same
                            // FECHAINI is included.
                            LCmd.CommandText = "SELECT SECUENCIA FROM evaluacionempleado2_ted " +
                                               " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                               " AND CODEMPLEADO = " + Motor.CrearParam(LCmd, "CodEmpleado") +
                                               " AND CODEVALUACIONMOTIVO IN(" + sCodEvaluacionMotivoDefinitiva + ") " +
                                               " AND FECHAINI <= ( " +
                                               "   SELECT fechaini " +
                                               "   FROM evaluacionempleado2_ted " +
                                               "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                               "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                               "  AND CODEVALUACIONMOTIVO = " + dCodMotivoExtraordinaria.ToString() + " )";
                            Motor.ValorParam(LCmd, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                            // The sequence must come back as numeric text; when no row qualifies,
                            // the result depends on what LeerEscalar yields for the fallback 0.
                            dSecuenciaDefinitiva = decimal.Parse(Motor.LeerEscalar(LCmd, 0).ToString());

                        }

                        IDbCommand LCmd2;
                        using (LCmd2 = Motor.CrearCommand(cnBD))
                        {

                            // Identical grade lookup to the branch without an extraordinary
                            // evaluation, so the rounding rule stays the same on every path.
                            LCmd2.CommandText = " Select round(CalificacionEmpleado, 2) CalificacionEmpleado from CalificacionEmpleado_TED " +
                                                " Where CodEvaluacion =" + Motor.CrearParam(LCmd2, "CodEvaluacion") +
                                                " and CodEmpleado =" + Motor.CrearParam(LCmd2, "CodEmpleado") +
                                                " and Secuencia = " + Motor.CrearParam(LCmd2, "Secuencia");

                            Motor.ValorParam(LCmd2, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(LCmd2, "CodEmpleado", dCodEmpleado);
                            Motor.ValorParam(LCmd2, "Secuencia", dSecuenciaDefinitiva);

                            dCalificacionDefinitiva = decimal.Parse(Motor.LeerEscalar(LCmd2, 0).ToString());
                        }

                    }
                    else
                    {
                        // When the sequence is not inside the extraordinary evaluation, the
                        // definitive row is looked for strictly after the reference date.
                        IDbCommand LCmd;
                        decimal dSecuenciaDefinitiva = 0.0M;
                        using (LCmd = Motor.CrearCommand(cnBD))
                        {
                            // Uses > rather than <=, so a definitive row dated exactly on the
                            // reference row's FECHAINI can only be picked by the other branch. The
                            // two branches never overlap.
                            LCmd.CommandText = "SELECT SECUENCIA FROM evaluacionempleado2_ted " +
                                               " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                               " AND CODEMPLEADO = " + Motor.CrearParam(LCmd, "CodEmpleado") +
                                               " AND CODEVALUACIONMOTIVO IN(" + sCodEvaluacionMotivoDefinitiva + ") " +
                                               " AND FECHAINI > ( " +
                                               "   SELECT fechaini " +
                                               "   FROM evaluacionempleado2_ted " +
                                               "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                               "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                               "  AND CODEVALUACIONMOTIVO = " + dCodMotivoExtraordinaria.ToString() + " )";
                            Motor.ValorParam(LCmd, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                            dSecuenciaDefinitiva = decimal.Parse(Motor.LeerEscalar(LCmd, 0).ToString());

                        }

                        IDbCommand LCmd2;
                        using (LCmd2 = Motor.CrearCommand(cnBD))
                        {

                            LCmd2.CommandText = " Select round(CalificacionEmpleado, 2) CalificacionEmpleado from CalificacionEmpleado_TED " +
                                                " Where CodEvaluacion =" + Motor.CrearParam(LCmd2, "CodEvaluacion") +
                                                " and CodEmpleado =" + Motor.CrearParam(LCmd2, "CodEmpleado") +
                                                " and Secuencia = " + Motor.CrearParam(LCmd2, "Secuencia");

                            Motor.ValorParam(LCmd2, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(LCmd2, "CodEmpleado", dCodEmpleado);
                            Motor.ValorParam(LCmd2, "Secuencia", dSecuenciaDefinitiva);

                            // After this assignment control falls through to the final return,
                            // like the other extraordinary branch.
                            dCalificacionDefinitiva = decimal.Parse(Motor.LeerEscalar(LCmd2, 0).ToString());
                        }

                    }
                }
            }

            return dCalificacionDefinitiva;
        }

        /// <summary>
        /// Maps a grade to the Descripcion of the EVALUACIONESCALA_TED band for the given
        /// evaluation class whose ValorInicial to ValorFinal range contains it.
        /// </summary>
        public string ObtenerEvaluacionEscala(decimal dCalificacionDefinitiva, decimal dCodEvaluacionClase)
        {
            string sEvaluacionEscala = string.Empty;
            IDbCommand LCmd;
            using (LCmd = Motor.CrearCommand(cnBD))
            {
                // BETWEEN is inclusive at both ends. With bands 80–90 and 90–100, a grade of 90
                // falls in both, and which description comes back is decided only by which scalar
                // LeerEscalar returns. A grade of 85.5 falls only in the 80–90 band.
                LCmd.CommandText = " Select Descripcion from EVALUACIONESCALA_TED " +
                                   " Where " + Motor.CrearParam(LCmd, "CalificacionDefinitiva") + " between ValorInicial and ValorFinal " +
                                   " and CodEvaluacionClase = " + Motor.CrearParam(LCmd, "CodEvaluacionClase");
                Motor.ValorParam(LCmd, "CalificacionDefinitiva", dCalificacionDefinitiva);
                Motor.ValorParam(LCmd, "CodEvaluacionClase", dCodEvaluacionClase);

                // The result is converted with ToString; string.Empty is passed as the second
                // argument of LeerEscalar.
                sEvaluacionEscala = Motor.LeerEscalar(LCmd, string.Empty).ToString();

                return sEvaluacionEscala;
            }
        }

        /// <summary>
        /// Reads the CalificacionControlInterno column of one evaluation row addressed by
        /// evaluation, employee and sequence.
        /// </summary>
        public decimal ObtenerCalificacionControlInterno(decimal dCodevaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            decimal dCalificacionControlInterno = 0;
            IDbCommand LCmd;
            using (LCmd = Motor.CrearCommand(cnBD))
            {
                LCmd.CommandText = " Select CalificacionControlInterno from EvaluacionEmpleado2_TED " +
                                   " Where CodEvaluacion = " + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                   " And CodEmpleado = " + Motor.CrearParam(LCmd, "CodEmpleado") +
                                   " And Secuencia = " + Motor.CrearParam(LCmd, "Secuencia");
                Motor.ValorParam(LCmd, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd, "Secuencia", dSecuencia);
                // The text "0" is passed as LeerEscalar's second argument, and the result is
                // parsed as a decimal like the other readers.
                dCalificacionControlInterno = decimal.Parse(Motor.LeerEscalar(LCmd, "0").ToString());
                return dCalificacionControlInterno;
            }
        }

        /// <summary>
        /// Counts how many different immediate supervisors appear across all sequences of the
        /// employee in this evaluation; no sequence filter is applied.
        /// </summary>
        public decimal NumeroEvaluadoresEvaluacion(decimal dCodevaluacion, decimal dCodEmpleado)
        {
            decimal dNumeroEvaluadores = 0;
            IDbCommand LCmd;
            using (LCmd = Motor.CrearCommand(cnBD))
            {
                // COUNT(DISTINCT ...) ignores repeats and NULLs. Rows with supervisors 7, 7, 9 and
                // NULL give 2.
                LCmd.CommandText = "SELECT COUNT(DISTINCT(codempleadojefeinmediato)) as NumeroEvaluadores " +
                                    " FROM EVALUACIONEMPLEADO2_TED " +
                                    " where codevaluacion = " + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                    " and codempleado = " + Motor.CrearParam(LCmd, "CodEmpleado");
                Motor.ValorParam(LCmd, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);

                // The count comes back through text and decimal.Parse, so the method returns a
                // decimal rather than an integer.
                dNumeroEvaluadores = decimal.Parse(Motor.LeerEscalar(LCmd, "0").ToString());
                return dNumeroEvaluadores;
            }
        }

        /// <summary>
        /// Tells whether one sequence carries a motive from the list in configuration entry 6090.
        /// That is the same list ObtenerCalificacionDefinitiva uses to pick the definitive
        /// sequence, so both methods agree on which rows count as definitive.
        /// </summary>
        public bool EsEvaluacionDefinitiva(decimal dCodevaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            bool bEsDefinitiva = false;
            IDbCommand LCmd;
            string sCodEvalMotivoEvalDefinitiva = Motor.LeerConfiguracion(6090, "");
            using (LCmd = Motor.CrearCommand(cnBD))
            {
                LCmd.CommandText = "SELECT 'X' FROM EVALUACIONEMPLEADO2_TED " +
                                    " where codevaluacion = " + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                    " and codempleado = " + Motor.CrearParam(LCmd, "CodEmpleado") +
                                    " AND SECUENCIA = " + Motor.CrearParam(LCmd, "Secuencia") +
                                    " AND CODEVALUACIONMOTIVO in (" + sCodEvalMotivoEvalDefinitiva + ") ";
                Motor.ValorParam(LCmd, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd, "Secuencia", dSecuencia);
                // True only for the literal X. A missing row does not produce X, so it reads as
                // not definitive.
                bEsDefinitiva = Motor.LeerEscalar(LCmd, "0").ToString() == "X";
                return bEsDefinitiva;
            }
        }

        /// <summary>
        /// Clears every derived grading result for the given sequence and for every other sequence
        /// of the same employee and evaluation whose FECHAINI is on or after it. It then resets
        /// those evaluation rows to CALIFICACIONFINAL 0 and ESTADO 'P'. All ten statements use the
        /// same selection, so the nine tables and the evaluation rows end up covering the same
        /// sequences.
        /// </summary>
        public void LimpiarDatosCalificacionPosteriores(decimal dCodevaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            IDbCommand LCmd;
            using (LCmd = Motor.CrearCommand(cnBD))
            {
                // The inner subquery takes the FECHAINI of the given sequence, and the middle one
                // collects every sequence starting on or after it. Example: sequence 1 at FECHAINI
                // 10, sequence 2 at 20, sequence 3 at 30; passing sequence 2 clears sequences 2
                // and 3 and keeps 1. Another sequence sharing FECHAINI 20 would also be cleared
                // because of >=. If the given sequence does not exist, the subquery is NULL and
                // nothing is deleted.
                LCmd.CommandText = "DELETE EVALPUNTAJEXCALIFICACION_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd, "Secuencia", dSecuencia);
                // The statement is run through LeerEscalar only for its effect; the returned value
                // is discarded.
                Motor.LeerEscalar(LCmd, "0");
            }

            IDbCommand LCmd1;
            using (LCmd1 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALPROMEDIOCALIFICACION_TED.
                LCmd1.CommandText = "DELETE EVALPROMEDIOCALIFICACION_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd1, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd1, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd1, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd1, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd1, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd1, "Secuencia", dSecuencia);
                // Run for its effect only, like the first delete.
                Motor.LeerEscalar(LCmd1, "0");
            }

            IDbCommand LCmd2;
            using (LCmd2 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALSUMAPUNTAJEXCAL_TED.
                LCmd2.CommandText = "DELETE EVALSUMAPUNTAJEXCAL_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd2, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd2, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd2, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd2, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd2, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd2, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd2, "0");
            }

            IDbCommand LCmd3;
            using (LCmd3 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALPORCENTDIASEVALUADOS_TED.
                LCmd3.CommandText = "DELETE EVALPORCENTDIASEVALUADOS_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd3, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd3, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd3, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd3, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd3, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd3, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd3, "0");
            }

            IDbCommand LCmd4;
            using (LCmd4 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALTOTALCOMPROMISOXDIAS_TED.
                LCmd4.CommandText = "DELETE EVALTOTALCOMPROMISOXDIAS_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd4, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd4, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd4, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd4, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd4, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd4, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd4, "0");
            }

            IDbCommand LCmd5;
            using (LCmd5 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALTOTALCOMPROMXSEMESTRE_TED.
                LCmd5.CommandText = "DELETE EVALTOTALCOMPROMXSEMESTRE_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd5, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd5, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd5, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd5, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd5, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd5, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd5, "0");
            }

            IDbCommand LCmd6;
            using (LCmd6 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALTOTALPORTIPOCOMPROMISO_TED.
                LCmd6.CommandText = "DELETE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd6, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd6, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd6, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd6, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd6, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd6, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd6, "0");
            }

            IDbCommand LCmd7;
            using (LCmd7 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALTOTALCALIFICAXTIPOCOMP_TED.
                LCmd7.CommandText = "DELETE EVALTOTALCALIFICAXTIPOCOMP_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd7, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd7, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd7, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd7, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd7, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd7, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd7, "0");
            }

            IDbCommand LCmd8;
            using (LCmd8 = Motor.CrearCommand(cnBD))
            {
                // Same sequence selection, applied to EVALPORCENTPORTIPOCOMPROM_TED.
                LCmd8.CommandText = "DELETE EVALPORCENTPORTIPOCOMPROM_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd8, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd8, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd8, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd8, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd8, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd8, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd8, "0");
            }

            IDbCommand LCmd9;
            using (LCmd9 = Motor.CrearCommand(cnBD))
            {
                // Removing these CALIFICACIONEMPLEADO_TED rows removes the rounded grades that
                // ObtenerCalificacionDefinitiva reads for the affected sequences.
                LCmd9.CommandText = "DELETE CALIFICACIONEMPLEADO_TED " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd9, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd9, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd9, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd9, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd9, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd9, "Secuencia", dSecuencia);
                Motor.LeerEscalar(LCmd9, "0");
            }

            IDbCommand LCmd10;
            using (LCmd10 = Motor.CrearCommand(cnBD))
            {
                // Runs last and changes only CALIFICACIONFINAL and ESTADO, never FECHAINI. Because
                // of that, the date-based selection still finds the same sequences the deletes
                // above used, and the rows themselves are kept rather than removed.
                LCmd10.CommandText = "UPDATE EVALUACIONEMPLEADO2_TED SET CALIFICACIONFINAL=0, ESTADO='P' " +
                                   " WHERE CODEVALUACION = " + Motor.CrearParam(LCmd10, "CodEvaluacion") +
                                   " AND CODEMPLEADO = " + Motor.CrearParam(LCmd10, "CodEmpleado") +
                                   " AND SECUENCIA IN ( " +
                                   "   SELECT SECUENCIA FROM EVALUACIONEMPLEADO2_TED " +
                                   "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "  AND FECHAINI >= ( " +
                                   "     SELECT FECHAINI FROM EVALUACIONEMPLEADO2_TED " +
                                   "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                   "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                   "     AND SECUENCIA = " + Motor.CrearParam(LCmd10, "Secuencia") + " " +
                                   "   ) " +
                                   " ) ";
                Motor.ValorParam(LCmd10, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(LCmd10, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(LCmd10, "Secuencia", dSecuencia);
                // The last statement is also run through LeerEscalar for its effect; the method
                // returns nothing.
                Motor.LeerEscalar(LCmd10, "0");
            }

        }

    }
}
