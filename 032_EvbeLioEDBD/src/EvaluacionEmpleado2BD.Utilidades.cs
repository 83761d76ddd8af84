/*
 * Data-access helpers for employee evaluation records, built on the Motor command and scalar-read
 * helpers inherited from BaseBD, split into three groups. The first group copies a period segment
 * into a new Secuencia along with its attribute, element and commitment rows, and later shifts or
 * resizes adjacent segments through the FechaFin+1 link. The second group holds scalar lookups and
 * counts that return 0, "" or a formatted string when nothing matches. The third deletes the
 * detail rows under one segment. Most methods run on the shared cnBD connection field, and
 * BorrarEnCascada replaces that field with a connection of its own.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// EvbeLio.ED.BD: EvaluacionEmpleado2BD 
    /// Clase de BaseDatos de EvaluacionEmpleado2 
    /// </summary>
    public partial class EvaluacionEmpleado2BD : EVROLIN.HG.BD.BaseBD
    {
        #region MIENTRAS

        /// <summary>
        /// Splits one evaluation segment in two. The rows are copied under the new Secuencia
        /// dCodigo, and the copy becomes the closed part ending at FechaFin. The original row keeps
        /// its Secuencia and is moved to start on FechaFin+1. Example: original row with 100 days
        /// and Dias=30. The copy is inserted with 70, the original is reduced to 70, and the final
        /// update sets the copy to 30. No transaction is opened here, and cnBD is used as it
        /// stands, so a failure partway leaves the earlier statements applied.
        /// </summary>
        public void CopiarEvaluacionEmpleado(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal dCodigo, System.DateTime FechaCorte, decimal CodEvaluacionMotivo, System.DateTime FechaFin, decimal Dias)
        {
            //Copia de EvaluacionEmpleado2
            IDbCommand cmd;
            // Each statement gets a fresh command on the shared connection and is disposed right
            // after execution. The three key parameters are re-created for each command.
            cmd = this.Motor.CrearCommand(this.cnBD);
            // The header copy keeps every column except three: Secuencia becomes the literal
            // dCodigo, Dias is reduced by Dias, and both scores are reset to 0. FechaIni is copied
            // unchanged, so this must run before the later update moves the original's FechaIni.
            cmd.CommandText = "insert into EvaluacionEmpleado2_TED (CodEvaluacion, " +
                                "CodEmpleado, Secuencia, Tipo,VinculacionDet, NumVinculacion," +
                                "FechaCorte,CodCiudad,CodEvaluacionMotivo,CodEmpleadoJefeInmediato," +
                                "EmpleoJefeInmediato, AreaJefeInmediato,CodEmpleadoEvaluador,AreaEvaluador, " +
                                "EmpleoEvaluador,FechaIni,FechaFin,Dias,FechaFirma,CalificacionControlInterno, " +
                                "Obs,CalificacionEvaluacion,CalificacionFinal, PlanMejoramiento, Estado, CodCargoEmpresaEval, FechaCompromisos)" +
                                " Select CodEvaluacion, CodEmpleado, " + this.Motor.Sql.Numero(dCodigo.ToString())+ ",Tipo, VinculacionDet, " +
                                "NumVinculacion,FechaCorte,CodCiudad,CodEvaluacionMotivo," +
                                "CodEmpleadoJefeInmediato,EmpleoJefeInmediato, " +
                                "AreaJefeInmediato,CodEmpleadoEvaluador,AreaEvaluador, " +
                                "EmpleoEvaluador, FechaIni," +
                                "FechaFin,Dias-" + this.Motor.Sql.Numero(Dias) + ",FechaFirma,CalificacionControlInterno, " +
                                "Obs,0,0, PlanMejoramiento, Estado, CodCargoEmpresaEval, FechaCompromisos " +
                                "From EvaluacionEmpleado2_TED " +
                                "where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") + " and " +
                                "CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") + " and " +
                                "Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");
            // The key values are bound as strings through ValorParam. These identify the source
            // segment, not the new one.
            this.Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            this.Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());

            this.Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = this.Motor.CrearCommand(this.cnBD);
            // Copies the attribute rows under dCodigo with Calificacion reset to 0, so the new
            // segment starts with no scored competencies.
            cmd.CommandText = "insert into EvaluacionEmpleadoAtributo_TED (CodEvaluacion, " +
                               "CodEmpleado, Secuencia, CodAtributo," +
                               "CodAtributoTipo, Puntaje, Calificacion) Select CodEvaluacion, CodEmpleado, " + this.Motor.Sql.Numero(dCodigo.ToString()) + ", CodAtributo," +
                               "CodAtributoTipo, Puntaje, 0 " +
                               "From EvaluacionEmpleadoAtributo_TED " +
                               "where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") + " and " +
                               "CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") + " and " +
                               "Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");
            this.Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            this.Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());

            this.Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();
            
            //Copia de EvaluacionEmpleadoElemento
            cmd = this.Motor.CrearCommand(this.cnBD);
            // Copies the element rows under dCodigo with Calificacion set to 0.
            // ObtieneCompetenciasCalificadas therefore reports 0 for the copy until it is
            // re-scored.
            cmd.CommandText = "insert into EvaluacionEmpleadoElemento_TED (CodElemento," +
                                "Elemento,CodEvaluacion,CodEmpleado, Secuencia,CodAtributo," +
                                "Meta,FechaLimite, " +
                                "Criterios,Evidencias,Puntaje,Calificacion, Observaciones) " +
                                "Select CodElemento,Elemento,CodEvaluacion,CodEmpleado, " + this.Motor.Sql.Numero(dCodigo.ToString()) + ", CodAtributo," +
                                "Meta,FechaLimite, " +
                                "Criterios,Evidencias,Puntaje,0, Observaciones " +
                                "From EvaluacionEmpleadoElemento_TED " +
                                "where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") + " and " +
                                "CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") + " and " +
                                "Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");
            this.Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            this.Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());

            this.Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();

            cmd = this.Motor.CrearCommand(this.cnBD);
            // Commitment rows are copied under dCodigo, but unlike attributes and elements they
            // keep their existing Calificacion.
            cmd.CommandText = "insert into  evalempleadocompromiso_ted(CodEvaluacion, CodEmpleado, Secuencia, " +
                "CodCompromiso, CodCompromisoTipo, CodAtributo, Compromiso,ESEstandar, " +
                "Meta,FechaMeta,Criterios, Puntaje, Calificacion, Observaciones) select " +
                "CodEvaluacion, CodEmpleado, " + this.Motor.Sql.Numero(dCodigo.ToString()) + ", " +
                "CodCompromiso, CodCompromisoTipo, CodAtributo, Compromiso,ESEstandar, Meta,FechaMeta," +
                "Criterios, Puntaje, Calificacion, Observaciones " +
                "from evalempleadocompromiso_ted   " +
                "where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") + " and  " +
                "CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") + " and " +
                "Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");
            this.Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            this.Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());

            this.Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();
            
            cmd = this.Motor.CrearCommand(this.cnBD);
            // Moves the original segment to start the day after FechaFin and takes the split days
            // away from it. This runs after all copies, because those copies read the original
            // FechaIni.
            cmd.CommandText = "update EvaluacionEmpleado2_TED set " +
                                "FechaIni=" + this.Motor.Sql.Fecha(FechaFin.AddDays(1)) + ", " +
                                "Dias= Dias-" + this.Motor.Sql.Numero(Dias) + " " +
                                "where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") + " and " +
                                "CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") + " and " +
                                "Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");
            this.Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            this.Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());

            this.Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();
            
            cmd = this.Motor.CrearCommand(this.cnBD);
            // Marks the new segment with Tipo 'P' and stores the cut-off date, reason and end date
            // passed in. Dias is overwritten with the split length, replacing the reduced value
            // written by the header insert.
            cmd.CommandText = "update EvaluacionEmpleado2_TED set " +
                                "Tipo='P', FechaFin= " + this.Motor.Sql.Fecha(FechaFin) + "," +
                                "FechaCorte=" + this.Motor.Sql.Fecha(FechaCorte) + "," +
                                "CodEvaluacionMotivo=" + this.Motor.Sql.Numero(CodEvaluacionMotivo.ToString()) + "," +
                                "Dias=" + this.Motor.Sql.Numero(Dias) + " " +
                                "where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") + " and " +
                                "CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") + " and " +
                                "Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");
            this.Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            // The key here is dCodigo, not Secuencia, so only the copied row is updated.
            this.Motor.ValorParam(cmd, "Secuencia", dCodigo.ToString());

            this.Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();
        }

        /// <summary>
        /// Resolves the name of the employee's current department for one employment-detail row.
        /// When CodEncargo is null it uses the row's CodDependencia, otherwise
        /// CodDependenciaEncargo.
        /// </summary>
        public string SugiereDependenciaEmpleado(decimal VinculacionDet, decimal NumVinculacion)
        {
            string sSQL;
            string dependencia = "";

            // Numeric keys are written into the SQL text through Sql.Numero rather than bound as
            // parameters.
            sSQL = "select  Dependencia  from Dependencia_TEO d, VinculacionDet_TPP vd   " +
                   "where  d.CodDependencia = " +
                   "case when CodEncargo is null then vd.CodDependencia else vd.CodDependenciaEncargo end " +
                   "and VinculacionDet=" + this.Motor.Sql.Numero(VinculacionDet.ToString()) + " and NumVinculacion=" + this.Motor.Sql.Numero(NumVinculacion.ToString());


            // LeerEscalar falls back to "" when the query yields no value, and that is what the
            // caller gets.
            dependencia = (string)this.Motor.LeerEscalar(sSQL, "");

            return dependencia;

        }

        /// <summary>
        /// Counts the header rows with Tipo 'N' for an evaluation and employee. Segments created by
        /// CopiarEvaluacionEmpleado are set to Tipo 'P' and are not counted.
        /// </summary>
        public int GetNumeroEvaluacionesInsertadas(decimal CodEvaluacion, decimal CodEmpleado)
        {
            int nro = 0;

            using (System.Data.IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = "select count(codempleado) from " +
                                    " evaluacionempleado2_ted " +
                                    " where codevaluacion= " + this.Motor.CrearParam(cmd, "CodEvaluacion", CodEvaluacion) +
                                    " and codempleado= " + this.Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado) +
                                    " and tipo='N'";
                // The scalar defaults to 0 when nothing is read, and it is converted through its
                // string form to int.
                nro = System.Convert.ToInt32(this.Motor.LeerEscalar(cmd, 0).ToString());
            }
            return nro;
        }

        /// <summary>
        /// Builds a label of the form "code - name" for the employee's position. CodEncargo is
        /// preferred when present, otherwise CodCargoEmpresa. The same choice drives both the
        /// displayed code and the join to CargoEmpresa_TPP.
        /// </summary>
        public string SugiereCargoEmpleado(decimal VinculacionDet, decimal NumVinculacion)
        {
            string sSQL;
            string cargo = "";

            // Sql.Concat supplies the database's string concatenation operator, so the expression
            // joins code, separator and CargoEmpresa in the query.
            sSQL = "select " +
                   " (case when CodEncargo is null then vd.CodCargoEmpresa else vd.CodEncargo end) " +
                   this.Motor.Sql.Concat() + "' - '" + this.Motor.Sql.Concat() +
                   "  CargoEmpresa " +
                   "  from CargoEmpresa_TPP ce, VinculacionDet_TPP vd " +
                   "   where " +
                   "  ce.CodCargoEmpresa = case when CodEncargo is null then vd.CodCargoEmpresa else vd.CodEncargo end " +
                   "  and VinculacionDet=" + this.Motor.Sql.Numero(VinculacionDet.ToString()) +
                   "  and NumVinculacion=" + this.Motor.Sql.Numero(NumVinculacion.ToString());

            cargo = (string)this.Motor.LeerEscalar(sSQL, "");

            return cargo;
        }

        /// <summary>
        /// Counts the element rows of one segment whose Calificacion is above 0. Elements still at
        /// 0, including all those just copied, are not counted.
        /// </summary>
        public decimal ObtieneCompetenciasCalificadas(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sSQL = "Select Count(*) from EvaluacionEmpleadoElemento_TED " +
            "Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion.ToString()) +
            " And CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado.ToString()) +
            " And Secuencia=" + this.Motor.Sql.Numero(Secuencia.ToString()) +
            " And Calificacion > 0";

            // The count is read as a scalar with default 0 and parsed back to decimal from its
            // string form.
            decimal nro = Decimal.Parse(this.Motor.LeerEscalar(sSQL, 0).ToString());
            return nro;

         }

        /// <summary>
        /// Counts every header segment of an evaluation and employee, whatever their Tipo or
        /// Estado.
        /// </summary>
        public decimal ObtieneEvaluacionesExistentes(decimal CodEvaluacion, decimal CodEmpleado)
        {
            string sSQL = "Select Count(*) from EvaluacionEmpleado2_TED " +
            "Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion.ToString()) +
            " And CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado.ToString());

            decimal nro = Decimal.Parse(this.Motor.LeerEscalar(sSQL, 0).ToString());
            return nro;

        }

        /// <summary>
        /// Counts the attribute rows under one segment. Comparing this with
        /// ObtieneCompetenciasCalificadas shows whether every competency has been scored.
        /// </summary>
        public decimal ObtieneCompetenciasExistentes(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sSQL = "Select Count(*) from EvaluacionEmpleadoAtributo_TED " +
            "Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion.ToString()) +
            " And CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado.ToString()) +
            " and secuencia=" + this.Motor.Sql.Numero(Secuencia.ToString());

            decimal nro = Decimal.Parse(this.Motor.LeerEscalar(sSQL, 0).ToString());
            return nro;

        }

        /// <summary>
        /// Deletes the element and attribute detail rows of one segment through their own BD
        /// classes. The EvaluacionEmpleado2_TED row and its commitment rows are not touched. The
        /// shared cnBD field is replaced by a newly created connection that the using block opens
        /// and disposes.
        /// </summary>
        public void BorrarEnCascada(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            IDbCommand cmd;
            IDataReader rd;
            decimal CodAtributo;
            decimal CodElemento = 0;

            // The assignment chain stores the new connection both in cn, which the using block
            // disposes, and in the cnBD field, which later calls on this instance will see.
            using (IDbConnection cn = this.cnBD = this.Motor.CrearConnection())
            {
                this.cnBD.Open();
                using (IDbCommand cm = cmd = this.Motor.CrearCommand(this.cnBD))
                {
                    // The Oracle (+) marks make the element side an outer join. An attribute with
                    // no elements yields one row with a null codelemento, and an attribute with n
                    // elements yields n rows.
                    cmd.CommandText = "select eea.codatributo,eee.codelemento from evaluacionempleado2_ted ee,evaluacionempleadoatributo_ted eea,evaluacionempleadoelemento_ted eee where eea.codevaluacion=ee.codevaluacion and eea.codempleado=ee.codempleado and eea.secuencia=ee.secuencia and eee.codevaluacion(+)=eea.codevaluacion and eee.codempleado(+)=eea.codempleado and eee.secuencia(+)=eea.secuencia and eee.codatributo(+)=eea.codatributo and ee.codevaluacion=" + this.Motor.Sql.Numero(CodEvaluacion.ToString()) + " and ee.codempleado=" + this.Motor.Sql.Numero(CodEmpleado.ToString()) + " and ee.secuencia=" + this.Motor.Sql.Numero(Secuencia.ToString());
                    using (IDataReader dr = rd = cmd.ExecuteReader())
                    {
                        // Both child BD objects are built on the same Motor and live only for the
                        // read loop. Their Borrar calls run while the reader is still open.
                        using (EvaluacionEmpleadoAtributoBD evaempatrBD = new EvaluacionEmpleadoAtributoBD(this.Motor))
                        {
                            using (EvaluacionEmpleadoElementoBD evaempelemBD = new EvaluacionEmpleadoElementoBD(this.Motor))
                            {
                                while (rd.Read())
                                {
                                    CodAtributo = decimal.Parse(rd.GetValue(0).ToString());
                                    // The element delete is skipped for attributes with no
                                    // elements, because the outer-join column is null for them.
                                    // CodElemento is only read when it is present.
                                    if (!rd.IsDBNull(1))
                                    {
                                        CodElemento = decimal.Parse(rd.GetValue(1).ToString());
                                        evaempelemBD.Borrar(CodEvaluacion, CodEmpleado, Secuencia, CodAtributo, CodElemento);
                                    }
                                    // The attribute delete runs once per result row. An attribute
                                    // with several elements is therefore passed to Borrar once per
                                    // element, after each of its elements is removed.
                                    evaempatrBD.Borrar(CodEvaluacion, CodEmpleado, Secuencia, CodAtributo);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the segment's start date as a short date string in the current culture. Any
        /// failure, including a missing row or an unparseable value, is caught and turned into "".
        /// </summary>
        public string GetFechaIni(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            try
            {
                string sSQL = "Select FechaIni from EvaluacionEmpleado2_TED " +
                "Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion) +
                " And CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado) +
                " And Secuencia=" + this.Motor.Sql.Numero(Secuencia);

                // LeerEscalar is called without a default here, so a missing row surfaces as an
                // exception that the catch turns into "".
                string fechaIni = DateTime.Parse(this.Motor.LeerEscalar(sSQL).ToString()).ToShortDateString();
                return fechaIni;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Same pattern as GetFechaIni for the end date, with "" returned on any exception.
        /// </summary>
        public string GetFechaFin(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            try
            {
                string sSQL = "Select FechaFin from EvaluacionEmpleado2_TED " +
                "Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion) +
                " And CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado) +
                " And Secuencia=" + this.Motor.Sql.Numero(Secuencia);

                string fechaFin = DateTime.Parse(this.Motor.LeerEscalar(sSQL).ToString()).ToShortDateString();
                return fechaFin;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Finds the segment that starts the day after FechaFin, which is the link
        /// CopiarEvaluacionEmpleado creates between a split's two parts. It returns 0 when no such
        /// segment exists.
        /// </summary>
        public decimal GetSecuencia(decimal CodEvaluacion, decimal CodEmpleado, DateTime FechaFin)
        {
            // FechaFin is formatted as yyyyMMdd and parsed with Oracle to_date, and then one day
            // is added in SQL. A FechaFin of 2020-03-31 therefore matches FechaIni 2020-04-01.
            string sSQL = "Select Secuencia from EvaluacionEmpleado2_TED " +
            "Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion) +
            " And CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado) +
            " And FechaIni=to_date('" + FechaFin.ToString("yyyyMMdd")+ "','yyyymmdd')+1";

            decimal secuencia = Decimal.Parse(this.Motor.LeerEscalar(sSQL, 0).ToString());
            return secuencia;
        }

        /// <summary>
        /// Re-anchors the segment that follows FechaFin. Its FechaIni becomes FechaIni and its Dias
        /// is recomputed from the new start up to FechaFinSig. Every row of that evaluation and
        /// employee starting on FechaFin+1 is updated.
        /// </summary>
        public void ActualizaFecha_Dias(decimal CodEvaluacion, decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin, DateTime FechaFinSig)
        {
            string sSQL;
            // Fecha.DiferenciaDias from the shared Comun library yields the day count, which is
            // parsed to decimal via its string form.
            decimal dias = Decimal.Parse(Fecha.DiferenciaDias(FechaIni, FechaFinSig).ToString());
            sSQL = "Update EvaluacionEmpleado2_TED Set FechaIni=to_date('" + FechaIni.ToString("yyyyMMdd")+ "','yyyymmdd')"+
                   ", Dias=" + this.Motor.Sql.Numero(dias) +
                   " Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion) +
                   " And CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado) +
                   " And FechaIni=to_date('" + FechaFin.ToString("yyyyMMdd")+ "','yyyymmdd')" +"+1";

            // This overload runs plain SQL text with no command object or parameters.
            this.Motor.EjecutarNoQuery(sSQL);
        }

        /// <summary>
        /// Returns 1 when the evaluation's ESVERSIONANTERIOR is 'S', and 0 for any other value or
        /// when the evaluation is not found, since the scalar default is 0.
        /// </summary>
        public decimal obtenerEstadoVersionAnterior(decimal CodEvaluacion)
        {
            string sSQL = "SELECT (CASE WHEN ESVERSIONANTERIOR = 'S' THEN 1 ELSE 0 END) FROM EVALUACION_TED WHERE CODEVALUACION=" + this.Motor.Sql.Numero(CodEvaluacion);
            decimal nro = Convert.ToDecimal(this.Motor.LeerEscalar(sSQL, 0).ToString());
            return nro;
        }

        /// <summary>
        /// Returns the evaluation's FechaIni as whatever string the provider's value gives. When no
        /// row exists, the default makes this "0" rather than an empty string.
        /// </summary>
        public string ObtenerFechaEvaluacion(decimal CodEvaluacion)
        {
            string sSQL = "Select FechaIni from Evaluacion_TED Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion);
            string fechaEval = this.Motor.LeerEscalar(sSQL, 0).ToString();
            return fechaEval;
        }

        /// <summary>
        /// Returns the evaluation's type code, or 0 when the evaluation does not exist.
        /// </summary>
        public decimal ObtenerTipoEvaluacion(decimal CodEvaluacion)
        {
            string sSQL = "Select codevaluaciontipo from Evaluacion_TED Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion);
            decimal tipoEval = Decimal.Parse(this.Motor.LeerEscalar(sSQL, 0).ToString());
            return tipoEval;
        }

        /// <summary>
        /// Picks the most recent FechaIni among the employee's segments in any evaluation,
        /// excluding Estado 'A'. The inner ORDER BY runs before ROWNUM = 1 is applied, which is why
        /// the subquery is needed. It returns "0" when there are none.
        /// </summary>
        public string ObtenerFechaUltimaEvaluacion(decimal CodEmpleado)
        {
            string sSQL = " Select * FROM ( Select FechaIni from EvaluacionEmpleado2_TED Where CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado) + " And Estado <> 'A'  Order by FechaIni Desc ) WHERE ROWNUM = 1";
            string fechaEval = this.Motor.LeerEscalar(sSQL, 0).ToString();
            return fechaEval;
         }

        /// <summary>
        /// Reports whether the employee has at least one segment in the evaluation. DBNull.Value is
        /// passed as the default so that "no row" can be told apart from any real value.
        /// </summary>
        public bool ExisteEmpleadoEvaluacion(decimal CodEvaluacion, decimal CodEmpleado)
        {
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = "SELECT 'X' FROM EvaluacionEmpleado2_TED WHERE CodEvaluacion = " + Motor.CrearParam(cmd, "CodEvaluacion", CodEvaluacion) + " AND CodEmpleado = " + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado);
                object obj = Motor.LeerEscalar(cmd, DBNull.Value);
                if (obj != DBNull.Value)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Counts the commitment rows of one type within a single segment. Parameters are created
        /// with their values in one call.
        /// </summary>
        public decimal NumeroComprimisos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromisoTipo, decimal dSecuencia)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select Count(CodEvaluacion) From EvalEmpleadoCompromiso_TED " +
                    " Where CodEvaluacion = " + Motor.CrearParam(cmd, "CodEvaluacion", dCodEvaluacion) + 
                    " And CodEmpleado = " + Motor.CrearParam(cmd, "CodEmpleado", dCodEmpleado) +
                    " And CodCompromisoTipo = " + Motor.CrearParam(cmd, "CodCompromisoTipo", dCodCompromisoTipo) +
                    " And Secuencia = " + Motor.CrearParam(cmd, "Secuencia", dSecuencia);

                decimal nro = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                return nro;
            }
        }

        /// <summary>
        /// Loads the full list of adjustment reasons, code and text, into a DataTable with no
        /// filter or ordering.
        /// </summary>
        public DataTable MotivosAjusteCompromiso()
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Select CodMotivoAjuste, MotivoAjuste " +
                                  "From MotivoAjusteCompromiso_TED";

                DataTable datos = Motor.CargarDatos(cmd);

                return datos;
            }
        }

        /// <summary>
        /// Returns the evaluation's FechaCierre as a string, or "0" when the evaluation is not
        /// found.
        /// </summary>
        public string ObtenerFechaCorteEvaluacion(decimal CodEvaluacion)
        {
            string sSQL = "Select FechaCierre from Evaluacion_TED Where CodEvaluacion=" + this.Motor.Sql.Numero(CodEvaluacion);
            string fechaEval = this.Motor.LeerEscalar(sSQL, 0).ToString();
            return fechaEval;
        }

        /// <summary>
        /// Follows VinculacionDet to CargoEmpresa to Cargo to get CodCargoTipo. Unlike
        /// SugiereCargoEmpleado, it always uses CodCargoEmpresa and ignores CodEncargo. It returns
        /// 0 when no match is found.
        /// </summary>
        public decimal ObtenerCodCargoTipo(decimal dNumVinculacion, decimal dVinculacionDet)
        {
            string sSQL;
            decimal nro = 0;

            sSQL = "select CA.CodCargoTipo from VinculacionDet_TPP VD, CargoEmpresa_TPP CE, Cargo_TPP CA " +
                           "Where VD.CodCargoEmpresa = CE.CodCargoEmpresa " +
                           " and CE.CodCargo = CA.CodCargo " +
                           " and NumVinculacion=" + this.Motor.Sql.Numero(dNumVinculacion.ToString()) + " and VinculacionDet=" + this.Motor.Sql.Numero(dVinculacionDet.ToString());

            nro = decimal.Parse(this.Motor.LeerEscalar(sSQL, 0).ToString());
            return nro;
        }

        /// <summary>
        /// True when any of the employee's Vinculacion_TPP rows has at least dTiempoServicio days
        /// between its company entry date and the evaluation's FechaFin. The count comes from the
        /// database function DiferenciaDias_FRCL, prefixed with Sql.Owner. The join condition only
        /// pins the evaluation, so each vinculacion row is checked against that one evaluation.
        /// </summary>
        public bool EsTiempoServicio(decimal dCodEmpleado, decimal dCodEvaluacion, decimal dTiempoServicio)
        {
            string sSQL;
            bool bEsTiempoServicio = false;

            sSQL = "Select 'X' from Vinculacion_TPP vt " +
                            " Inner Join Evaluacion_TED e On e.CodEvaluacion = " + this.Motor.Sql.Numero(dCodEvaluacion.ToString()) +
                            " Where vt.CodEmpleado = " + this.Motor.Sql.Numero(dCodEmpleado.ToString()) +
                            " and " + this.Motor.Sql.Owner() + " DiferenciaDias_FRCL(vt.fechaingresoempresa, e.fechafin, 1)" +
                            " >= " + this.Motor.Sql.Numero(dTiempoServicio.ToString());

            // An empty default stands for no qualifying row, and only the literal "X" counts as a
            // match.
            bEsTiempoServicio = (this.Motor.LeerEscalar(sSQL, "").ToString() == "X" ? true : false);
            return bEsTiempoServicio;
        }

        /// <summary>
        /// Reads the labour situation code of one employment-detail row, or 0 when the row is
        /// missing.
        /// </summary>
        public decimal ObtenerCodSituacionLaboral(decimal dNumVinculacion, decimal dVinculacionDet)
        {
            string sSQL;
            decimal nro = 0;

            sSQL = " Select CodSituacionLaboral " +
                           " From VinculacionDet_TPP " +
                           " Where NumVinculacion = " + this.Motor.Sql.Numero(dNumVinculacion.ToString()) +
                           " And VinculacionDet = " + this.Motor.Sql.Numero(dVinculacionDet.ToString());

            nro = decimal.Parse(this.Motor.LeerEscalar(sSQL, 0).ToString());

            return nro;
        }

        /// <summary>
        /// Sets Estado on a single segment. The parameters are declared in SQL text order and then
        /// given values by name, so the order of the ValorParam calls does not matter.
        /// </summary>
        public void ActualizarEstado(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, string sEstado)
        {
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = " Update EvaluacionEmpleado2_TED " +
                                  " Set ESTADO = " + this.Motor.CrearParam(cmd, "Estado") +
                                  " Where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") + " And CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") +" And Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");
                
                this.Motor.ValorParam(cmd, "CodEvaluacion", dCodEvaluacion);
                this.Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                this.Motor.ValorParam(cmd, "Secuencia", dSecuencia);
                this.Motor.ValorParam(cmd, "Estado", sEstado);

                this.Motor.EjecutarNoQuery(cmd);
            }
        }

        /// <summary>
        /// Counts the employee's segments in the evaluation that end before sFechaIni and whose
        /// Estado is not 'C'. A result above 0 means earlier segments are still open.
        /// </summary>
        public decimal EvaluacionesSinCalificar(decimal dCodEvaluacion, decimal dCodEmpleado, DateTime sFechaIni)
        {
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = "Select Count(*) from EvaluacionEmpleado2_TED" +
                                 " Where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") +
                                 " And CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") +
                                 " and FechaFin < " + this.Motor.CrearParam(cmd, "FechaFin", DbType.DateTime, 0) +
                                 " and Estado != 'C'";

                this.Motor.ValorParam(cmd, "CodEvaluacion", dCodEvaluacion);
                this.Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                // The parameter is declared as DbType.DateTime, but it is given the short-date
                // string of sFechaIni. The provider handles the conversion of that string.
                this.Motor.ValorParam(cmd, "FechaFin", sFechaIni.ToShortDateString());

                decimal nro = decimal.Parse(this.Motor.LeerEscalar(cmd, 0).ToString());
                return nro;
            }
        }

        /// <summary>
        /// Returns the segment's Estado code, or "" when the segment does not exist.
        /// </summary>
        public string ValidarEstadoEvaluacion(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = "Select Estado from EvaluacionEmpleado2_TED" +
                                 " Where CodEvaluacion=" + this.Motor.CrearParam(cmd, "CodEvaluacion") +
                                 " And CodEmpleado=" + this.Motor.CrearParam(cmd, "CodEmpleado") +
                                 " and Secuencia=" + this.Motor.CrearParam(cmd, "Secuencia");

                this.Motor.ValorParam(cmd, "CodEvaluacion", dCodEvaluacion);
                this.Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                this.Motor.ValorParam(cmd, "Secuencia", dSecuencia);

                string sEstado = this.Motor.LeerEscalar(cmd, "").ToString();
                return sEstado;
            }
        }

        /// <summary>
        /// Returns false only when the segment exists and its FechaModificacion is null. When the
        /// field is filled, or no such segment exists, it returns true.
        /// </summary>
        public bool EvaluacionModificada(decimal CodEvaluacion, decimal CodEmpleado, decimal dSecuencia)
        {
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = "SELECT 'X' FROM EvaluacionEmpleado2_TED WHERE CodEvaluacion = " + Motor.CrearParam(cmd, "CodEvaluacion", CodEvaluacion) + " AND CodEmpleado = " + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado) + " AND Secuencia = " + Motor.CrearParam(cmd, "Secuencia", dSecuencia) + " AND FechaModificacion is null ";
                object obj = Motor.LeerEscalar(cmd, DBNull.Value);
                if (obj != DBNull.Value)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Counts the employee's segments in this evaluation whose CodEvaluacionMotivo equals
        /// configuration entry 6089, and returns true for a count above 0. The configuration value
        /// is read on every call, and "" is used when it is absent.
        /// </summary>
        public bool TieneEvaluacionExtraordinaria(decimal dCodEvaluacion, decimal dCodEmpleado)
        {
            string evaluacionExtraordinaria = this.Motor.LeerConfiguracion(6089, "");
            bool resultado = false;
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = "SELECT COUNT(CODEVALUACION) " +
                                    " FROM evaluacionempleado2_ted" +
                                    " WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") +
                                    " AND CODEVALUACIONMOTIVO = " + Motor.CrearParam(cmd, "CodEvaluacionExtraordinaria");

                this.Motor.ValorParam(cmd, "CodEvaluacion", dCodEvaluacion);
                this.Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                this.Motor.ValorParam(cmd, "CodEvaluacionExtraordinaria", evaluacionExtraordinaria);

                // The scalar defaults to 0, so a missing count reads as false.
                resultado = decimal.Parse(this.Motor.LeerEscalar(cmd, 0).ToString()) == decimal.Zero ? false : true;
            }
            return resultado;
        }

        /// <summary>
        /// Same check as TieneEvaluacionExtraordinaria, but compared against configuration entry
        /// 6115.
        /// </summary>
        public bool TieneEvaluacionPeriodoInferiorAUnAnno(decimal dCodEvaluacion, decimal dCodEmpleado)
        {
            string valorEval = this.Motor.LeerConfiguracion(6115, "");
            bool resultado = false;
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                cmd.CommandText = "SELECT COUNT(CODEVALUACION) " +
                                  " FROM evaluacionempleado2_ted" +
                                  " WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") +
                                  " AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") +
                                  " AND CODEVALUACIONMOTIVO = " + Motor.CrearParam(cmd, "CodEvalPeriodoInferiorAUnAnno");

                this.Motor.ValorParam(cmd, "CodEvaluacion", dCodEvaluacion);
                this.Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                this.Motor.ValorParam(cmd, "CodEvalPeriodoInferiorAUnAnno", valorEval);

                resultado = decimal.Parse(this.Motor.LeerEscalar(cmd, 0).ToString()) == decimal.Zero ? false : true;
            }
            return resultado;
        }

        /// <summary>
        /// True when the given segment starts on or before the FechaIni of the segment whose motivo
        /// equals configuration entry 6089. When no segment has that motivo, the comparison yields
        /// no rows and the result is false.
        /// </summary>
        public bool EstaDentroDeExtraordinaria(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            string evaluacionExtraordinaria = this.Motor.LeerConfiguracion(6089, "");
            bool resultado = false;
            using (IDbCommand cmd = this.Motor.CrearCommand(this.cnBD))
            {
                // NombreParam reuses the CodEvaluacion and CodEmpleado placeholders already
                // created with CrearParam, so each value is bound once but appears three times.
                // Only CodEvaluacionExtraordinaria gets a new parameter inside the subquery.
                cmd.CommandText = "SELECT 'X' " +
                                "FROM evaluacionempleado2_ted" +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") + " AND SECUENCIA = " + Motor.CrearParam(cmd, "Secuencia") +
                                " AND SECUENCIA IN(" +
                                  " SELECT secuencia FROM evaluacionempleado2_ted " +
                                  " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                  " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                  " AND FECHAINI <= (" +
                                      " SELECT fechaini FROM evaluacionempleado2_ted" +
                                      " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                      " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                      " AND CODEVALUACIONMOTIVO = " + Motor.CrearParam(cmd, "CodEvaluacionExtraordinaria") +
                                  " )" +
                                " )";
                Motor.ValorParam(cmd, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(cmd, "Secuencia", dSecuencia);
                Motor.ValorParam(cmd, "CodEvaluacionExtraordinaria", evaluacionExtraordinaria);

                // The result is true only when the query returns the literal "X", and the ""
                // default covers the case where the segment falls outside that range.
                resultado = (Motor.LeerEscalar(cmd, "").ToString() == "X" ? true : false);
            }
            return resultado;
        }

        #endregion
    }
}
