/*
 * Removes and resets an employee's calculated grading data, checks date windows between the
 * employee's evaluation rows, records and lists motive-change history, annuls evaluation rows,
 * asks database functions for absence days and lists teaching staff still lacking an evaluation.
 * Every method reaches the database through Motor and the shared connection cnBD. Most methods
 * build their own disposable commands, while InsertarMotivoCambio, Anular and
 * ObtenerEmpleadosDocenteAnual reuse the class-level command after clearing its parameters. The
 * state letter links the methods: Anular writes 'A', both clearing methods skip 'A' rows when
 * resetting, and the employee listing ignores 'A' rows when deciding who already has an
 * evaluation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using System.Data.Common;
using EvbeLio.ED.Modelo;
// using EVROLIN.HG.Comun.Datos;  (a namespace that no part holds; nothing in this file uses it)

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Clase que implementa la tabla EvaluacionEmpleado2_
    /// </summary>
    public partial class EvaluacionEmpleado2BD : BaseBD
    {
        #region Métodos
        /// <summary>
        /// Limpiar datos de calificacion escenciales del empleado en la evaluacion
        /// </summary>
        public void LimpiarDatosDeCalificacion(decimal dCodevaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            // Clears the calculated grading results of one evaluation row, identified by
            // evaluation, employee and sequence. It runs ten DELETE statements and then one UPDATE
            // that resets the row itself. Each statement has its own command and runs through
            // Motor.LeerEscalar, whose returned value is ignored. The statements run one after
            // another, so an exception in a later one leaves the earlier deletions already
            // executed. A DELETE that matches nothing is not an error, so a row with no grading
            // data simply leaves the tables unchanged.
            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                // CrearParam adds a parameter and returns the text that is placed in the SQL as
                // its placeholder. ValorParam must later use exactly the same names
                // (CodEvaluacion, CodEmpleado, Secuencia) to give those placeholders their values.
                command.CommandText = "DELETE EVALPUNTAJEXCALIFICACION_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALPROMEDIOCALIFICACION_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALSUMAPUNTAJEXCAL_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALPORCENTDIASEVALUADOS_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALCOMPROMISOXDIAS_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALCOMPROMXSEMESTRE_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALCALIFICAXTIPOCOMP_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALPORCENTPORTIPOCOMPROM_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                // CALIFICACIONEMPLEADO_TED is deleted only after the nine other tables have been
                // cleared for the same key.
                command.CommandText = "DELETE CALIFICACIONEMPLEADO_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                // The reset runs last and sets the final grade to 0 and the state to 'P'. Rows
                // already in state 'A' keep their grade and state, although the deletions above
                // still removed their detail rows.
                command.CommandText = "UPDATE EVALUACIONEMPLEADO2_TED " +
                            " SET CALIFICACIONFINAL=0, ESTADO='P' " +
                            " WHERE ESTADO <> 'A' " +
                            " AND CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                            " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado") +
                            " AND SECUENCIA = " + Motor.CrearParam(command, "Secuencia");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(command, "Secuencia", dSecuencia);
                Motor.LeerEscalar(command, "0");
            }
        }

        /// <summary>
        /// Limpiar datos de calificacion escenciales del empleado en la evaluacion
        /// </summary>
        public void LimpiarTodosLosDatosDeCalificacion(decimal dCodevaluacion, decimal dCodEmpleado)
        {
            // Runs the same sequence of statements as LimpiarDatosDeCalificacion, but the WHERE
            // clauses leave out SECUENCIA. Every sequence of the employee in this evaluation
            // therefore loses its grading data. For example, an employee with rows at sequences 1
            // and 2 has both cleared in one call.
            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALPUNTAJEXCALIFICACION_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALPROMEDIOCALIFICACION_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALSUMAPUNTAJEXCAL_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALPORCENTDIASEVALUADOS_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALCOMPROMISOXDIAS_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALCOMPROMXSEMESTRE_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALTOTALCALIFICAXTIPOCOMP_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE EVALPORCENTPORTIPOCOMPROM_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "DELETE CALIFICACIONEMPLEADO_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }

            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                // All of the employee's rows in this evaluation go back to grade 0 and state 'P',
                // except those in state 'A'.
                command.CommandText = "UPDATE EVALUACIONEMPLEADO2_TED " +
                            " SET CALIFICACIONFINAL=0, ESTADO='P' " +
                            " WHERE ESTADO <> 'A' " +
                            " AND CODEVALUACION = " + Motor.CrearParam(command, "CodEvaluacion") +
                            " AND CODEMPLEADO = " + Motor.CrearParam(command, "CodEmpleado");

                Motor.ValorParam(command, "CodEvaluacion", dCodevaluacion);
                Motor.ValorParam(command, "CodEmpleado", dCodEmpleado);
                Motor.LeerEscalar(command, "0");
            }
        }


        /// <summary>
        /// Valida si la evaluación de desempeño al que se le quiere cambiar de motivo esta dentro del rango de los valores en el parametro 620004000012
        /// </summary>
        public bool EstaDentroDeSemestral(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodEvaluacionMotivoParametro)
        {
            // Returns true only when the row (evaluation, employee, sequence) starts on or before
            // the end date of the employee's row in the same evaluation whose motive is
            // dCodEvaluacionMotivoParametro. The query selects the literal 'X', so any match reads
            // back as "X" and gives true. No match gives false.
            bool dentroDeSemestral = false;

            using (IDbCommand comandoEvaMoviEspecial = Motor.CrearCommand(cnBD))
            {
                // Buscar el motivo de la evaluación que no sea anual para saber si el motivo de la evaluación esta dentro del rango para validar y que no deje cambiar el motivo de la evaluaciond e desempeño
                comandoEvaMoviEspecial.CommandText = "SELECT " + "'X' " +
                "FROM EVALUACIONEMPLEADO2_TED EE " +
                "WHERE CODEVALUACION=" + Motor.CrearParam(comandoEvaMoviEspecial, "CodEvaluacion") +
                " AND CODEMPLEADO=" + Motor.CrearParam(comandoEvaMoviEspecial, "CodEmpleado") +
                " AND SECUENCIA=" + Motor.CrearParam(comandoEvaMoviEspecial, "Secuencia") +
                 " AND FECHAINI <= (";

                // The subquery is used as a single value, so at most one row of the employee in
                // this evaluation may carry that motive, because the database rejects a scalar
                // subquery that returns several rows. If no row has the motive, the subquery is
                // NULL, the comparison is not true and the result is false. Example: the motive
                // row ends on day 181; a row starting on day 150 gives true, and one starting on
                // day 200 gives false.
                comandoEvaMoviEspecial.CommandText += "SELECT FECHAFIN FROM EVALUACIONEMPLEADO2_TED EE2 WHERE ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEVALUACION = EE.CODEVALUACION AND ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEMPLEADO = EE.CODEMPLEADO AND ";
                // The motive code is written into the SQL text as a literal through ToString,
                // while the other three values are bound as parameters.
                comandoEvaMoviEspecial.CommandText += "EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionMotivoParametro.ToString() + " )";

                Motor.ValorParam(comandoEvaMoviEspecial, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(comandoEvaMoviEspecial, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(comandoEvaMoviEspecial, "Secuencia", dSecuencia);

                dentroDeSemestral = Motor.LeerEscalar(comandoEvaMoviEspecial, "").ToString() == "X";
            }

            return dentroDeSemestral;
        }


        /// <summary>
        /// Valida si la evaluación de desempeño al que se le quiere cambiar de motivo esta dentro del rango de los valores en el parametro 620004000012
        /// </summary>
        public bool EstaDentroDeAnual(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            bool dentroDeAnual = false;

            // Both motive codes come from configuration entries 6113 and 6088, each defaulting to
            // "0". decimal.Parse throws a FormatException before any query runs if an entry holds
            // non-numeric text.
            decimal evalmotivoSemestal = decimal.Parse(Motor.LeerConfiguracion(6113, "0"));
            decimal evalMotivoAnual = decimal.Parse(Motor.LeerConfiguracion(6088, "0"));

            // Returns true when the row starts no later than the end of the employee's
            // evalMotivoAnual row and strictly after the end of the evalMotivoSemestal row, both
            // in the same evaluation. Example: if the semestral row ends on day 181 and the annual
            // one on day 365, a row starting on day 200 gives true. A row starting on day 181
            // gives false, because the second bound is strict.
            using (IDbCommand comandoEvaMoviEspecial = Motor.CrearCommand(cnBD))
            {
                // Buscar el motivo de la evaluación que no sea anual para saber si el motivo de la evaluación esta dentro del rango para validar y que no deje cambiar el motivo de la evaluaciond e desempeño
                comandoEvaMoviEspecial.CommandText = "SELECT " + "'X' " +
                "FROM EVALUACIONEMPLEADO2_TED EE " +
                "WHERE CODEVALUACION=" + Motor.CrearParam(comandoEvaMoviEspecial, "CodEvaluacion") +
                " AND CODEMPLEADO=" + Motor.CrearParam(comandoEvaMoviEspecial, "CodEmpleado") +
                " AND SECUENCIA=" + Motor.CrearParam(comandoEvaMoviEspecial, "Secuencia") +
                " AND FECHAINI <= (";

                //Inmerso a la consulta se busca la evaluacion de desempeño anual que debe estar definida en el parámetro 6088
                comandoEvaMoviEspecial.CommandText += "SELECT FECHAFIN FROM EVALUACIONEMPLEADO2_TED EE2 WHERE ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEVALUACION = EE.CODEVALUACION AND ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEMPLEADO = EE.CODEMPLEADO AND ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEVALUACIONMOTIVO = " + evalMotivoAnual.ToString() + " ) ";

                // If either motive row is missing, its subquery yields NULL, the comparison is not
                // true and the method returns false. As in EstaDentroDeSemestral, each subquery
                // must find at most one row.
                comandoEvaMoviEspecial.CommandText += " AND FECHAINI > (";
                comandoEvaMoviEspecial.CommandText += "SELECT FECHAFIN FROM EVALUACIONEMPLEADO2_TED EE2 WHERE ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEVALUACION = EE.CODEVALUACION AND ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEMPLEADO = EE.CODEMPLEADO AND ";
                comandoEvaMoviEspecial.CommandText += "EE2.CODEVALUACIONMOTIVO = " + evalmotivoSemestal.ToString() + " ) ";

                Motor.ValorParam(comandoEvaMoviEspecial, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(comandoEvaMoviEspecial, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(comandoEvaMoviEspecial, "Secuencia", dSecuencia);

                dentroDeAnual = Motor.LeerEscalar(comandoEvaMoviEspecial, "").ToString() == "X";
            }

            return dentroDeAnual;
        }


        /// <summary>
        /// Returns true when the employee has, in the same evaluation, a row in state 'C' that
        /// starts strictly after the end date of the row at sequence dSecuencia. The outer query
        /// filters on evaluation, employee and state but not on sequence, so a graded row at any
        /// sequence counts.
        /// </summary>
        public bool TieneEvalCalificadasPosteriores(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            bool tieneevalcalificadaPosteriores = false;

            using (IDbCommand comando_eva_motivo_calificadas = Motor.CrearCommand(cnBD))
            {
                comando_eva_motivo_calificadas.CommandText = "SELECT " + "'X' " +
                   "FROM EVALUACIONEMPLEADO2_TED EE " +
                   "WHERE CODEVALUACION=" + Motor.CrearParam(comando_eva_motivo_calificadas, "CodEvaluacion") +
                   " AND CODEMPLEADO=" + Motor.CrearParam(comando_eva_motivo_calificadas, "CodEmpleado") +
                   " AND ESTADO = 'C' ";

                comando_eva_motivo_calificadas.CommandText += " AND FECHAINI > (";
                comando_eva_motivo_calificadas.CommandText += "SELECT FECHAFIN FROM EVALUACIONEMPLEADO2_TED EE2 WHERE ";
                comando_eva_motivo_calificadas.CommandText += "EE2.CODEVALUACION = EE.CODEVALUACION AND ";
                comando_eva_motivo_calificadas.CommandText += "EE2.CODEMPLEADO = EE.CODEMPLEADO AND ";
                // The unqualified SECUENCIA resolves to EE2, the nearest table in scope, so the
                // parameter selects the reference row whose FECHAFIN is the lower bound. If no row
                // has that sequence, the subquery is NULL and the result is false.
                comando_eva_motivo_calificadas.CommandText += "SECUENCIA = " + Motor.CrearParam(comando_eva_motivo_calificadas, "Secuencia") + " )";



                Motor.ValorParam(comando_eva_motivo_calificadas, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(comando_eva_motivo_calificadas, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(comando_eva_motivo_calificadas, "Secuencia", dSecuencia);

                tieneevalcalificadaPosteriores = Motor.LeerEscalar(comando_eva_motivo_calificadas, "").ToString() == "X";
            }

            return tieneevalcalificadaPosteriores;
        }


        public bool AplicaValidacionJefeInmediato(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodEvaluacionMotivo)
        {
            // Configuration entry 6116 is read as raw text and pasted inside IN(...), so it has to
            // be a comma-separated list of numeric codes. The default "0" produces IN(0).
            string evalMotivoConJefeInmediato = Motor.LeerConfiguracion(6116, "0");
            bool aplicaValidacion = false;
            using (IDbCommand comandoEvaMoviEspecial = Motor.CrearCommand(cnBD))
            {
                // The motive test uses no table column: the literal dCodEvaluacionMotivo is
                // compared with the configured list, and the table only confirms that the row
                // exists. Example: with the entry "3,7" and motive 7 the condition reads 7
                // IN(3,7), and the method returns true if the row exists. With motive 5 it returns
                // false.
                comandoEvaMoviEspecial.CommandText = "SELECT 'X' " +
                "FROM EVALUACIONEMPLEADO2_TED " +
                "WHERE CODEVALUACION=" + Motor.CrearParam(comandoEvaMoviEspecial, "CodEvaluacion") +
                " AND CODEMPLEADO=" + Motor.CrearParam(comandoEvaMoviEspecial, "CodEmpleado") +
                " AND SECUENCIA=" + Motor.CrearParam(comandoEvaMoviEspecial, "Secuencia") +
                " AND " + dCodEvaluacionMotivo.ToString() + " IN(" + evalMotivoConJefeInmediato + ") ";

                Motor.ValorParam(comandoEvaMoviEspecial, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(comandoEvaMoviEspecial, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(comandoEvaMoviEspecial, "Secuencia", dSecuencia);

                aplicaValidacion = Motor.LeerEscalar(comandoEvaMoviEspecial, "").ToString() == "X";
            }

            return aplicaValidacion;
        }

        /// <summary>
        /// Inserts one change-history row. The key codEvaluacionMotivoCambio is supplied by the
        /// caller, not generated here.
        /// </summary>
        public void InsertarMotivoCambio(decimal codEvaluacionMotivoCambio, decimal codEvaluacion, decimal codEmpleado,
            decimal secuencia, decimal codMotivoCambio, DateTime fechaCambio, string detalle, string detalleAnterior)
        {
            // The class-level command is reused, so its parameters are cleared first and nothing
            // bound by an earlier use stays attached.
            command.Parameters.Clear();
            // Values are written straight into the SQL text. Motor.Sql.Fecha and Motor.Sql.Cadena
            // turn the date and the strings into literals, and the usuario column is filled from
            // Motor.Certificado.Usuario rather than from an argument.
            command.CommandText =
                "INSERT INTO EvaluacionMotivoCambio_TED (codevaluacionmotivocambio, codevaluacion, codempleado, secuencia, " +
                "codmotivocambio, fechacambio, detalle, detalleanterior, usuario) VALUES (" +
                $"{codEvaluacionMotivoCambio}" +
                $", {codEvaluacion}" +
                $", {codEmpleado}" +
                $", {secuencia}" +
                $", {codMotivoCambio}" +
                $", {Motor.Sql.Fecha(fechaCambio)}" +
                $", {Motor.Sql.Cadena(detalle)}" +
                $", {Motor.Sql.Cadena(detalleAnterior)}" +
                $", {Motor.Sql.Cadena(Motor.Certificado.Usuario)})";

            Motor.EjecutarNoQuery(command);
        }
        /// <summary>
        /// Asks the database function DIASAUSENCIAEVALUACIONPP_FRED, prefixed with
        /// Motor.Sql.Owner(), for the employee's absence days between the two dates. It selects the
        /// function FROM DUAL as a single-value query.
        /// </summary>
        public decimal DiasAusenciasEmpleadoPPrueba(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            decimal dias = 0;
            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                try
                {
                    command.CommandText = $"SELECT {Motor.Sql.Owner()}DIASAUSENCIAEVALUACIONPP_FRED({codEmpleado}" +
                        $",{Motor.Sql.Fecha(fechaIni)},{Motor.Sql.Fecha(fechaFin)}) DIAS FROM DUAL";
                    // The scalar is converted to text and parsed with decimal.Parse, so a
                    // non-numeric result throws and the exception reaches the caller.
                    dias = decimal.Parse(Motor.LeerEscalar(command, "0").ToString());
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // cnBD is closed whether or not the query succeeded, even if the caller had
                    // opened it before the call. A caller that still needs the connection
                    // afterwards has to open it again.
                    cnBD.Close();
                }
            }
            return dias;
        }
        /// <summary>
        /// Works like DiasAusenciasEmpleadoPPrueba but calls CALDIASAUSENCIAEVALUACION_FRED. The
        /// parsing, and the closing of cnBD in finally, behave the same way.
        /// </summary>
        public decimal DiasAusenciasEmpleado(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            decimal dias = 0;
            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                try
                {
                    command.CommandText = $"SELECT {Motor.Sql.Owner()}CALDIASAUSENCIAEVALUACION_FRED({codEmpleado}" +
                        $",{Motor.Sql.Fecha(fechaIni)},{Motor.Sql.Fecha(fechaFin)}) DIAS FROM DUAL";
                    dias = decimal.Parse(Motor.LeerEscalar(command, "0").ToString());
                }
                catch
                {
                    throw;
                }
                finally
                {
                    cnBD.Close();
                }
            }
            return dias;
        }

        /// <summary>
        /// Returns the change history of one evaluation row as a list of dictionaries with the keys
        /// FechaCambio, Detalle and DetalleAnterior, sorted by descending history key. An empty
        /// list means no history row matched.
        /// </summary>
        public List<Dictionary<string, object>> MotivoCambioDetalle(decimal codEvaluacion, decimal codEmpleado,
            decimal secuencia)
        {
            List<Dictionary<string, object>> detalles = new List<Dictionary<string, object>>();
            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                // The inner join with MotivoCambio_TED drops history rows whose codmotivocambio
                // has no match there. The three key values are interpolated into the text as
                // literals.
                command.CommandText = "SELECT fechacambio, detalle, detalleanterior " +
                    "FROM EvaluacionMotivoCambio_TED emc " +
                    "INNER JOIN MotivoCambio_TED mc ON mc.codmotivocambio = emc.codmotivocambio" +
                    $" WHERE emc.codevaluacion = {codEvaluacion}" +
                    $" AND emc.codempleado = {codEmpleado}" +
                    $" AND emc.secuencia = {secuencia}" +
                    " ORDER BY emc.codevaluacionmotivocambio DESC";

                try
                {
                    // The connection is opened here because a data reader needs an open
                    // connection. The finally block closes it again even when reading fails.
                    cnBD.Open();
                    using (IDataReader dr = Motor.CrearDataReader(command))
                    {
                        while (dr.Read())
                        {
                            Dictionary<string, object> detalle = new Dictionary<string, object>();
                            // Columns are read by position, so the indexes 0, 1 and 2 must keep
                            // following the order of the SELECT list if that list changes.
                            detalle.Add("FechaCambio", dr.GetDateTime(0));
                            detalle.Add("Detalle", dr.GetString(1));
                            detalle.Add("DetalleAnterior", dr.GetString(2));

                            detalles.Add(detalle);
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    cnBD.Close();
                }
            }
            return detalles;
        }
        /// <summary>
        /// Marks one evaluation row as annulled with state 'A', using the class-level command after
        /// clearing its parameters. Both clearing methods then leave this row's grade and state
        /// alone, and ObtenerEmpleadosDocenteAnual no longer counts it as an existing evaluation.
        /// </summary>
        public void Anular(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            command.Parameters.Clear();
            command.CommandText =
                "UPDATE EvaluacionEmpleado2_TED SET estado = 'A'" +
                $" WHERE codevaluacion = {codEvaluacion}" +
                $" AND codempleado = {codEmpleado}" +
                $" AND secuencia = {secuencia}";

            Motor.EjecutarNoQuery(command);
        }
        /// <summary>
        /// Obtiene los empleados docentes que requieren evaluación de desempeño anual.
        /// </summary>
        /// <param name="codEvaluacion">Código de evaluación de desempeño</param>
        /// <param name="nivelContratacionLista">Códigos de niveles de contratación con cadena de texto lista para usar en IN</param>
        /// <param name="cargoTipoLista">Códigos de tipos de cargo docente con cadena de texto lista para usar en IN</param>
        /// <param name="gradoLista">Códigos de grados con cadena de texto lista para usar en IN</param>
        /// <returns>Tabla con empleados docentes que requieren evaluación de desempeño anual</returns>
        public DataTable ObtenerEmpleadosDocenteAnual(decimal codEvaluacion, string nivelContratacionLista,
            string cargoTipoLista, string gradoLista)
        {
            // Builds a table of employment details with active vinculation state 1 whose period
            // overlaps the evaluation's period. It keeps only employees who have no non-annulled
            // row in any evaluation that starts in the same year as this one.
            DataTable dt = new DataTable();
            command.Parameters.Clear();
            // Each returned period is the overlap of the detail and the evaluation: the later of
            // the two starts and the earlier of the two ends, with a NULL detail end treated as
            // open. Example: for an evaluation covering days 1 to 365 and a detail starting on day
            // 100 with no end, the result is days 100 to 365. Dependency codes are replaced by
            // DependenciaGobiernaXTipo_FREO(code, 4) when it returns a value. The cargo joined is
            // the encargo cargo when one is set. Evaluacion_TED is joined on a constant, so an
            // unknown code yields an empty table.
            command.CommandText =
                "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, " +
                "CASE WHEN e.fechaini >= vd.fechaini THEN e.fechaini ELSE vd.fechaini END fechaini, " +
                "CASE WHEN e.fechafin <= vd.fechafin OR vd.fechafin IS NULL THEN e.fechafin ELSE vd.fechafin END fechafin, " +
                "vd.codciudadubicacionlaboral, vd.codcargoempresa, vd.codencargo, " +
                "CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) IS NOT NULL THEN " +
                Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) ELSE vd.coddependencia END coddependencia, " +
                "CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) IS NOT NULL THEN " +
                Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) ELSE vd.coddependenciaencargo END coddependenciaencargo, " +
                "e.fechacierre " +
                "FROM VinculacionDet_TPP vd " +
                "INNER JOIN Vinculacion_TPP v ON v.numvinculacion = vd.numvinculacion" +
                $" INNER JOIN Evaluacion_TED e ON e.codevaluacion = {codEvaluacion}" +
                " INNER JOIN CargoEmpresa_TPP ce ON ce.codcargoempresa = (CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END) " +
                "INNER JOIN Cargo_TPP c ON c.codcargo = ce.codcargo " +
                "WHERE v.codvinculacionestado = 1 " +
                "AND NOT EXISTS (" +
                "  SELECT 1 FROM EvaluacionEmpleado2_TED ee" +
                "  INNER JOIN Evaluacion_TED e2 ON e2.codevaluacion = ee.codevaluacion" +
                "  WHERE ee.codempleado = vd.codempleado" +
                "  AND ee.estado <> 'A'" +
                $"  AND {Motor.Sql.Year("e2.fechaini")} = {Motor.Sql.Year("e.fechaini")}" +
                ") " +
                "AND vd.tiporeg IN (1, 2) " +
                "AND vd.fechaini IS NOT NULL " +
                "AND vd.fechaini <= e.fechafin " +
                "AND (vd.fechafin >= e.fechaini OR vd.fechafin IS NULL)";

            // Each list filter is added only when its string is not empty. The text is inserted as
            // given, so it must already be a comma-separated list that is valid inside IN. The
            // grade filter compares gradoencargo when it is set and grado otherwise.
            if (nivelContratacionLista != "")
                command.CommandText += " AND vd.codnivelcontratacion IN (" + nivelContratacionLista + ")";

            if (cargoTipoLista != "")
                command.CommandText += " AND c.codcargotipo IN (" + cargoTipoLista + ")";

            if (gradoLista != "")
                command.CommandText += " AND (CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo ELSE vd.grado END) IN (" + gradoLista + ")";

            // Ordering uses the computed fechaini alias, so an employee's rows come out by the
            // start of their overlap.
            command.CommandText += " ORDER BY v.codempleado, fechaini";

            // Motor.CargarDatos fills dt with the query result. When no rows match, the returned
            // table is empty.
            Motor.CargarDatos(dt, command);
            return dt;
        }


        #endregion


    }
}
