/*
 * Data access for employee evaluation records. One query finds the active employment details that
 * overlap an evaluation's period, so the evaluation rows can be refreshed. Other queries read
 * evaluation rows, attribute models and scored attributes. The writers store attribute scores and
 * the per-type, per-group and final results, and a few methods delete change-reason and evidence
 * rows. Every method except the two ObtenerModeloAtributos overloads reuses the shared `command`
 * field: it clears the parameters, rebuilds CommandText and passes the command to Motor to fill a
 * DataTable, read a scalar or execute, so two calls on one instance must not run at the same time.
 * Most values are written into the SQL text through string.Format or Motor.Sql helpers; some
 * become named parameters through Motor.CrearParam, whose returned name is placed in the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public partial class EvaluacionEmpleado2BD : BaseBD
    {
        /// <summary>
        /// Returns the employment-detail rows of the listed employees that can refresh their
        /// evaluation records. A row qualifies when its link is in state 1, its tiporeg is 1 or 2,
        /// it has a start date, it overlaps the evaluation period, and the employee already has a
        /// record in this evaluation whose estado is not 'A'. Only an empty string skips one of the
        /// three filters; any other value, null included, goes to ParametrosLista.
        /// </summary>
        public DataTable ObtenerEmpleadosDocenteAnualParaActualizar(decimal codEvaluacion, string nivelContratacionLista, string cargoTipoLista, string gradoLista, List<decimal> codEmpleadoLista)
        {
            DataTable t = new DataTable();

            // Parameters must be cleared before any filter below adds new ones, because earlier
            // calls leave theirs on the shared command.
            command.Parameters.Clear();
            // The dates are clipped to the overlap of the detail and the evaluation. Example:
            // evaluation Jan 1 to Dec 31 and detail Mar 1 with no end give fechaini Mar 1 and
            // fechafin Dec 31. A dependency is replaced by
            // DependenciaGobiernaXTipo_FREO(dependency, 4) when that result is not null. The
            // position comes from codencargo when one is set, otherwise from codcargoempresa.
            command.CommandText = "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, " +
                "CASE WHEN e.fechaini >= vd.fechaini THEN e.fechaini ELSE vd.fechaini END fechaini, " +
                "CASE WHEN e.fechafin <= vd.fechafin OR vd.fechafin IS NULL THEN e.fechafin ELSE vd.fechafin END fechafin, " +
                "vd.codciudadubicacionlaboral, vd.codcargoempresa, vd.codencargo, " +
                "CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) IS NOT NULL THEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) ELSE vd.coddependencia END coddependencia, " +
                "CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) IS NOT NULL THEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) ELSE vd.coddependenciaencargo END coddependenciaencargo, " +
                "e.fechacierre " +
                "FROM VinculacionDet_TPP vd " +
                "INNER JOIN Vinculacion_TPP v ON v.numvinculacion = vd.numvinculacion" +
                    string.Format(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = {0}", codEvaluacion) +
                    " INNER JOIN CargoEmpresa_TPP ce ON ce.codcargoempresa = (CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END) " +
                    "INNER JOIN Cargo_TPP c ON c.codcargo = ce.codcargo " +
                "WHERE v.codvinculacionestado = 1 " +
                    "AND EXISTS (" +
                        " SELECT 1 FROM EvaluacionEmpleado2_TED ee " +
                        " WHERE ee.codevaluacion = e.codevaluacion " +
                        " AND ee.codempleado = vd.codempleado " +
                        " AND ee.estado <> 'A' )" +
                    " AND vd.tiporeg IN (1, 2)" +
                    " AND vd.fechaini IS NOT NULL " +
                    " AND vd.fechaini <= e.fechafin " +
                    " AND (vd.fechafin >= e.fechaini OR vd.fechafin IS NULL)" +
                    " AND v.codempleado IN (" + string.Join(",", codEmpleadoLista) + ")";
            // Each filter is expanded into its own parameters. The prefixes keep the names apart,
            // so the three lists can appear in the same command.
            if (nivelContratacionLista != "")
                command.CommandText += " AND vd.codnivelcontratacion IN (" + ParametrosLista(nivelContratacionLista, "nivelContratacion") + ")";

            if (cargoTipoLista != "")
                command.CommandText += " AND c.codcargotipo IN (" + ParametrosLista(cargoTipoLista, "cargoTipo") + ")";

            // The grade compared is gradoencargo when set, otherwise grado, which matches the way
            // the position join picks codencargo.
            if (gradoLista != "")
                command.CommandText += " AND (CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo ELSE vd.grado END) IN (" + ParametrosLista(gradoLista, "grado") + ")";

            // The rows are grouped by employee and then ordered by fechaini, so each employee's
            // periods come in start order.
            command.CommandText += " ORDER BY v.codempleado, fechaini";

            Motor.CargarDatos(t, command);

            return t;
        }

        /// <summary>
        /// Turns a comma-separated list into parameter names joined with ", " for an IN clause, and
        /// adds one parameter to `command` for each element. Each trimmed element becomes a decimal
        /// when it parses with the invariant culture. An element in single quotes becomes its inner
        /// text with doubled quotes undone, and anything else stays a plain string. Example: "1,
        /// '0''2', x" with prefix "grado" adds grado0 = 1m, grado1 = "0'2" and grado2 = "x".
        /// </summary>
        private string ParametrosLista(string lista, string prefijo)
        {
            List<string> nombres = new List<string>();
            // The split happens before any unquoting, so each piece between commas is one element.
            string[] elementos = lista.Split(',');
            for (int i = 0; i < elementos.Length; i++)
            {
                string elemento = elementos[i].Trim();
                decimal numero;
                object valor;
                if (decimal.TryParse(elemento, NumberStyles.Number, CultureInfo.InvariantCulture, out numero))
                    valor = numero;
                else if (elemento.Length >= 2 && elemento.StartsWith("'") && elemento.EndsWith("'"))
                    valor = elemento.Substring(1, elemento.Length - 2).Replace("''", "'");
                else
                    valor = elemento;
                // The index i makes each name unique within one prefix. The parameter is added to
                // the shared command, so the caller must have cleared it first.
                nombres.Add(Motor.CrearParam(command, prefijo + i, valor));
            }
            return string.Join(", ", nombres);
        }
        
        /// <summary>
        /// Reads the evaluation records (estado other than 'A') of the listed employees, together
        /// with the position and dependencies of the employment detail each record points to. The
        /// dependencies are mapped to their governing one in the same way as in
        /// ObtenerEmpleadosDocenteAnualParaActualizar, and the rows are ordered by employee.
        /// </summary>
        public DataTable ObtenerEvaluacionEmpleados(decimal codEvaluacion, List<decimal> codEmpleadoLista)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT ee.codevaluacion, ee.codempleado, ee.secuencia, " +
                "vd.codcargoempresa, vd.codencargo, " +
                "CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) IS NOT NULL THEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) ELSE vd.coddependencia END coddependencia, " +
                "CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) IS NOT NULL THEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) ELSE vd.coddependenciaencargo END coddependenciaencargo, " +
                "ee.codempleadojefeinmediato, ee.codempleadoevaluador " +
                "FROM EvaluacionEmpleado2_TED ee " +
                "INNER JOIN VinculacionDet_TPP vd ON vd.numvinculacion = ee.numvinculacion AND vd.vinculaciondet = ee.vinculaciondet" +
                    string.Format(" WHERE ee.codevaluacion = {0}", codEvaluacion) +
                    " AND ee.estado <> 'A'" +
                    " AND ee.codempleado IN (" + string.Join(",", codEmpleadoLista) + ")";
            command.CommandText += " ORDER BY ee.codempleado";

            Motor.CargarDatos(t, command);

            return t;
        }

        /// <summary>
        /// Lists the evaluation records (estado other than 'A') whose establishment or site equals
        /// codDependencia, for the evaluator codEvaluador. It leaves out the evaluator's own
        /// record, the records where codEvaluador is already the evaluator, and the rows whose
        /// dependency is the establishment itself.
        /// </summary>
        public DataTable ObtenerEvaluacionEmpleados(decimal codEvaluacion, string codDependencia, decimal codEvaluador)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT ee.codevaluacion, ee.codempleado, ee.secuencia, ee.codempleadojefeinmediato, ee.codempleadoevaluador " +
                "FROM EvaluacionEmpleado2_TED ee " +
                "INNER JOIN EvalEmpleadoDependencia2_VED eed " +
                " ON eed.codevaluacion = ee.codevaluacion " +
                " AND eed.codempleado = ee.codempleado " +
                " AND eed.secuencia = ee.secuencia" +
                    string.Format(" WHERE ee.codevaluacion = {0}", codEvaluacion) +
                    " AND ee.estado <> 'A'" +
                    " AND (eed.codestablecimientoeducativo = " + Motor.Sql.Cadena(codDependencia) + " OR eed.codsede = " + Motor.Sql.Cadena(codDependencia) + ")" +
                    string.Format(" AND ee.codempleado <> {0}", codEvaluador) +
                    string.Format(" AND ee.codempleadoevaluador <> {0}", codEvaluador) +
                    " AND eed.coddependencia <> eed.codestablecimientoeducativo";

            Motor.CargarDatos(t, command);

            return t;
        }

        /// <summary>
        /// Looks up the change reason whose stored opciones mask contains every bit of `opciones`,
        /// because the mask ANDed with the argument must equal the argument. Example: opciones = 4
        /// matches a stored 6 (6 AND 4 = 4) but not a stored 3 (3 AND 4 = 0). The result is a
        /// single scalar.
        /// </summary>
        public decimal ObtenerCodMotivoCambio(int opciones)
        {
            command.Parameters.Clear();
            command.CommandText = "SELECT codmotivocambio FROM MotivoCambio_TED" + 
                string.Format(" WHERE {0} = {1}", Motor.Sql.BitAnd2("opciones", opciones), opciones);

            return Convert.ToDecimal(Motor.LeerEscalar(command, 0));
        }

        /// <summary>
        /// Reads the attribute codes already stored for one evaluation record, in ascending order;
        /// the list is empty when there are none. Unlike most methods here it builds its own
        /// command on cnBD, so the shared `command` and its parameters are left untouched.
        /// </summary>
        public List<decimal> ObtenerModeloAtributos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            List<decimal> lista = new List<decimal>();

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT codatributo FROM EvaluacionEmpleadoAtributo_TED" +
                    string.Format(" WHERE codevaluacion = {0}", codEvaluacion) +
                    string.Format(" AND codempleado = {0}", codEmpleado) +
                    string.Format(" AND secuencia = {0}", secuencia) +
                    " ORDER BY codatributo";

                try
                {
                    // The connection is opened here and closed in finally, so it is left closed
                    // whether the read succeeds or throws. The catch only rethrows.
                    cnBD.Open();

                    using (IDataReader dr = Motor.CrearDataReader(cmd))
                    {
                        // GetDecimal(0) reads the first column as a decimal, so codatributo must
                        // come back from the database as a decimal value.
                        while (dr.Read())
                            lista.Add(dr.GetDecimal(0));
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

            return lista;
        }

        /// <summary>
        /// Reads the attribute codes of the evaluation model that matches the evaluation class and
        /// type, the position code and the position level, in ascending order. It uses the same
        /// open/read/close pattern on cnBD as the overload above.
        /// </summary>
        public List<decimal> ObtenerModeloAtributos(decimal codEvaluacionClase, decimal codEvaluacionTipo, string codCargoEmpresa, decimal nivelCargoEmpresa)
        {
            List<decimal> lista = new List<decimal>();

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "SELECT ema.codatributo FROM EvaluacionModelo_TED em INNER JOIN EvaluacionModeloAtributo_TED ema ON ema.codmodelo = em.codmodelo" +
                    string.Format(" WHERE em.codevaluacionclase = {0}", codEvaluacionClase) +
                    string.Format(" AND em.codevaluaciontipo = {0}", codEvaluacionTipo) +
                    " AND em.codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) +
                    string.Format(" AND em.nivelcargoempresa = {0}", nivelCargoEmpresa) +
                    " ORDER BY ema.codatributo";

                try
                {
                    cnBD.Open();

                    using (IDataReader dr = Motor.CrearDataReader(cmd))
                    {
                        while (dr.Read())
                            lista.Add(dr.GetDecimal(0));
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

            return lista;
        }

        /// <summary>
        /// Rewrites one evaluation record, found by codEvaluacion, codEmpleado and secuencia, with
        /// a new employment link, period, city, position and level. The immediate-boss fields and
        /// the evaluator fields both receive the same codJefe, cargoJefe and dependenciaJefe, so
        /// after this call the boss is also the evaluator.
        /// </summary>
        public void Actualizar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal numVinculacion, decimal vinculacionDet, DateTime fechaIni, DateTime fechaFin, decimal codCiudad, string codCargoEmpresa, decimal nivelCargoEmpresa, decimal codJefe, string cargoJefe, string dependenciaJefe)
        {
            command.Parameters.Clear();
            command.CommandText = "UPDATE EvaluacionEmpleado2_TED SET" +
                string.Format(" numvinculacion = {0}", numVinculacion) +
                string.Format(", vinculaciondet = {0}", vinculacionDet) +
                ", fechaini = " + Motor.Sql.Fecha(fechaIni) +
                ", fechafin = " + Motor.Sql.Fecha(fechaFin) +
                string.Format(", codciudad = {0}", codCiudad) +
                ", codcargoempresaeval = " + Motor.Sql.Cadena(codCargoEmpresa) +
                string.Format(", nivelcargoempresa = {0}", nivelCargoEmpresa) +
                string.Format(", codempleadojefeinmediato = {0}", codJefe) +
                ", empleojefeinmediato = " + Motor.Sql.Cadena(cargoJefe) +
                ", areajefeinmediato = " + Motor.Sql.Cadena(dependenciaJefe) +
                string.Format(", codempleadoevaluador = {0}", codJefe) +
                ", empleoevaluador = " + Motor.Sql.Cadena(cargoJefe) +
                ", areaevaluador = " + Motor.Sql.Cadena(dependenciaJefe) +
                string.Format(" WHERE codEvaluacion = {0}", codEvaluacion) +
                string.Format(" AND codempleado = {0}", codEmpleado) +
                string.Format(" AND secuencia = {0}", secuencia);

            Motor.EjecutarNoQuery(command);
        }
        /// <summary>
        /// Returns the highest secuencia of the employee's records in this evaluation, as a single
        /// scalar converted to decimal.
        /// </summary>
        public decimal ObtenerMaxSecuencia(decimal codEvaluacion, decimal codEmpleado)
        {
            command.Parameters.Clear();
            command.CommandText = "SELECT MAX(secuencia) FROM EvaluacionEmpleado2_TED" +
                string.Format(" WHERE codevaluacion = {0}", codEvaluacion) +
                string.Format(" AND codempleado = {0}", codEmpleado);

            return Convert.ToDecimal(Motor.LeerEscalar(command, 0));
        }
        /// <summary>
        /// True when the employee is the evaluator (codempleadoevaluador) of at least one record
        /// whose estado is not 'A', in an evaluation whose estado is 'A'. The scalar 1 is converted
        /// to int and then to bool, so 1 gives true and 0 gives false.
        /// </summary>
        public bool EsJefeInmediato(decimal codEmpleado)
        {
            command.Parameters.Clear();
            command.CommandText = "SELECT 1" +
                " FROM EvaluacionEmpleado2_TED ee" +
                " INNER JOIN Evaluacion_TED e ON e.codevaluacion = ee.codevaluacion" +
                " WHERE e.estado = 'A' AND ee.estado <> 'A'" +
                string.Format(" AND ee.codempleadoevaluador = {0}", codEmpleado);

            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(command, 0)));
        }
        /// <summary>
        /// Reads the scored attributes of one evaluation record with their names and type and group
        /// codes. A value of -1 for codAtributoTipo or codAtributo means no filter on that column,
        /// so with both left out the method returns every attribute of the record.
        /// </summary>
        public DataTable SeleccionarCalificacionAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo = -1, decimal codAtributo = -1)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT a.codatributo, a.atributo, a.codatributotipo, a.codatributogrupo, a.aplicacontribucion, eea.puntaje, eea.contribucion, " +
                "eea.criterios, eea.observaciones, eea.fechaelaboracionplan, eea.accionesmejoramiento, eea.aplicacalificacion " +
                "FROM EvaluacionEmpleadoAtributo_TED eea" +
                    " INNER JOIN Atributo_TEO a ON a.codatributo = eea.codatributo" +
                " WHERE eea.codevaluacion = " + codEvaluacion +
                " AND eea.codempleado = " + codEmpleado +
                " AND eea.secuencia = " + secuencia;
            if (codAtributoTipo != -1)
                command.CommandText += " AND a.codatributotipo = " + codAtributoTipo;

            if (codAtributo != -1)
                command.CommandText += " AND a.codatributo = " + codAtributo;

            Motor.CargarDatos(t, command);

            return t;
        }
        /// <summary>
        /// Returns one row per attribute type among the record's attributes, with the saved
        /// percentage, average and weighting. The LEFT JOIN lets a type with no saved result still
        /// appear, with zeros and existe 0. GROUP BY collapses the one row per attribute into one
        /// row per type. Example: three attributes of type 2 with nothing saved give a single row
        /// for type 2 with porcentaje 0, promedio 0, ponderacion 0 and existe 0.
        /// </summary>
        public DataTable SeleccionarCalificacionAtributoTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo = -1)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT a.codatributotipo, at.atributotipo, a.codatributogrupo, " +
                "CASE WHEN eeat.porcentaje IS NOT NULL THEN eeat.porcentaje ELSE 0 END porcentaje, " +
                "CASE WHEN eeat.promedio IS NOT NULL THEN eeat.promedio ELSE 0 END promedio, " +
                "CASE WHEN eeat.ponderacion IS NOT NULL THEN eeat.ponderacion ELSE 0 END ponderacion, " +
                "CASE WHEN eeat.porcentaje IS NOT NULL THEN 1 ELSE 0 END existe " +
                "FROM EvaluacionEmpleadoAtributo_TED eea" +
                " INNER JOIN Atributo_TEO a ON a.codatributo = eea.codatributo" +
                " INNER JOIN AtributoTipo_TEO at ON at.codatributotipo = a.codatributotipo" +
                " LEFT JOIN EvalEmpleadoAtributoTipo_TED eeat" +
                " ON eeat.codevaluacion = eea.codevaluacion" +
                " AND eeat.codempleado = eea.codempleado" +
                " AND eeat.secuencia = eea.secuencia" +
                " AND eeat.codatributotipo = a.codatributotipo" +
                " WHERE eea.codevaluacion = " + codEvaluacion +
                " AND eea.codempleado = " + codEmpleado +
                " AND eea.secuencia = " + secuencia;
            // As above, -1 means that attribute groups are not filtered.
            if (codAtributoGrupo != -1)
                command.CommandText += " AND a.codatributogrupo = " + codAtributoGrupo;

            // The GROUP BY repeats each CASE expression, because a grouped query can only select
            // those expressions or the grouped columns.
            command.CommandText += " GROUP BY a.codatributotipo, at.atributotipo, a.codatributogrupo, " +
                "CASE WHEN eeat.porcentaje IS NOT NULL THEN eeat.porcentaje ELSE 0 END, " +
                "CASE WHEN eeat.promedio IS NOT NULL THEN eeat.promedio ELSE 0 END, " +
                "CASE WHEN eeat.ponderacion IS NOT NULL THEN eeat.ponderacion ELSE 0 END, " +
                "CASE WHEN eeat.porcentaje IS NOT NULL THEN 1 ELSE 0 END";

            Motor.CargarDatos(t, command);

            return t;
        }
        /// <summary>
        /// Returns one row per attribute group among the record's attributes, with the group's
        /// limitesuperior and the saved calificacion. A missing saved result gives 0 and existe 0.
        /// Because CalificacionLimite3_TED is an inner join, a group with no limit row is left out,
        /// and a group with several limit rows appears once for each distinct limitesuperior.
        /// </summary>
        public DataTable SeleccionarCalificacionAtributoGrupo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT a.codatributogrupo, ag.atributogrupo, cl.limitesuperior, " +
                "CASE WHEN eeag.calificacion IS NOT NULL THEN eeag.calificacion ELSE 0 END calificacion, " +
                "CASE WHEN eeag.calificacion IS NOT NULL THEN 1 ELSE 0 END existe " +
                "FROM EvaluacionEmpleadoAtributo_TED eea" +
                " INNER JOIN Atributo_TEO a ON a.codatributo = eea.codatributo" +
                " INNER JOIN AtributoGrupo_TEO ag ON ag.codatributogrupo = a.codatributogrupo" +
                " INNER JOIN CalificacionLimite3_TED cl ON cl.codatributogrupo = a.codatributogrupo" +
                " LEFT JOIN EvalEmpleadoAtributoGrupo_TED eeag" +
                " ON eeag.codevaluacion = eea.codevaluacion" +
                " AND eeag.codempleado = eea.codempleado" +
                " AND eeag.secuencia = eea.secuencia" +
                " AND eeag.codatributogrupo = a.codatributogrupo" +
                " WHERE eea.codevaluacion = " + codEvaluacion +
                " AND eea.codempleado = " + codEmpleado +
                " AND eea.secuencia = " + secuencia +
                " GROUP BY a.codatributogrupo, ag.atributogrupo, cl.limitesuperior, " +
                "CASE WHEN eeag.calificacion IS NOT NULL THEN eeag.calificacion ELSE 0 END, " +
                "CASE WHEN eeag.calificacion IS NOT NULL THEN 1 ELSE 0 END";

            Motor.CargarDatos(t, command);

            return t;
        }
        /// <summary>
        /// Reads the saved final grade and its valoracion code for one evaluation record. The table
        /// is empty when nothing has been saved yet.
        /// </summary>
        public DataTable SeleccionarCalificacionFinal(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT calificacion, codevaluacionvaloracion FROM EvalEmpleadoCalificacion_TED" +
                string.Format(" WHERE codevaluacion = {0}", codEvaluacion) +
                string.Format(" AND codempleado = {0}", codEmpleado) +
                string.Format(" AND secuencia = {0}", secuencia);

            Motor.CargarDatos(t, command);

            return t;
        }

        /// <summary>
        /// Lists only the attributes marked aplicacalificacion = 1, with their group and type
        /// names. calificado is 1 when puntaje is above 0; a zero or null puntaje gives 0.
        /// </summary>
        public DataTable SeleccionarEvaluacionEmpleadoAtributos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT a.codatributo, a.atributo, ag.atributogrupo, at.atributotipo, " +
                "CASE WHEN eea.puntaje > 0 THEN 1 ELSE 0 END calificado " +
                "FROM EvaluacionEmpleadoAtributo_TED eea" +
                " INNER JOIN Atributo_TEO a ON a.codatributo = eea.codatributo" +
                " INNER JOIN AtributoTipo_TEO at ON at.codatributotipo = a.codatributotipo" +
                " INNER JOIN AtributoGrupo_TEO ag ON ag.codatributogrupo = a.codatributogrupo" +
                " WHERE eea.aplicacalificacion = 1" +
                string.Format(" AND eea.codevaluacion = {0}", codEvaluacion) +
                string.Format(" AND eea.codempleado = {0}", codEmpleado) +
                string.Format(" AND eea.secuencia = {0}", secuencia);

            Motor.CargarDatos(t, command);

            return t;
        }

        /// <summary>
        /// Finds the valoracion range that contains the grade, with both bounds inclusive. Example:
        /// 85.5 falls in a range of 80 to 90. CrearParam registers the parameter once, and
        /// NombreParam repeats its name so the same value is used for the upper-bound check.
        /// </summary>
        public decimal ObtenerCodValoracion(decimal calificacion)
        {
            command.Parameters.Clear();
            command.CommandText = "SELECT codevaluacionvaloracion FROM EvaluacionValoracion_TED"
                + " WHERE valorminimo <= " + Motor.CrearParam(command, "calificacion", calificacion)
                + " AND valormaximo >= " + Motor.NombreParam("calificacion");

            return Convert.ToDecimal(Motor.LeerEscalar(command, 0));
        }
        /// <summary>
        /// Stores the score, contribution, criteria and observations of one attribute of a record,
        /// together with aplicacalificacion, which is 1 unless the caller passes another value. The
        /// row is found by evaluation, employee, secuencia and codAtributo; codAtributoTipo plays
        /// no part in the SQL.
        /// </summary>
        public void ActualizarEvaluacionAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo, 
            decimal codAtributoTipo, decimal puntaje, object contribucion, object criterios, object observaciones, decimal aplicaCalificacion = 1)
        {
            command.Parameters.Clear();
            command.CommandText = "UPDATE EvaluacionEmpleadoAtributo_TED SET"
                + " puntaje = " + Motor.CrearParam(command, "puntaje", puntaje)
                + ", contribucion = " + Motor.CrearParam(command, "contribucion", contribucion)
                + ", criterios = " + Motor.CrearParam(command, "criterios", criterios)
                + ", observaciones = " + Motor.CrearParam(command, "observaciones", observaciones)
                + string.Format(", aplicacalificacion = {0}", aplicaCalificacion)
                + string.Format(" WHERE codevaluacion = {0}", codEvaluacion)
                + string.Format(" AND codempleado = {0}", codEmpleado)
                + string.Format(" AND secuencia = {0}", secuencia)
                + string.Format(" AND codatributo = {0}", codAtributo);

            Motor.EjecutarNoQuery(command);
        }
        /// <summary>
        /// Stores only the improvement-plan date and the improvement actions of one attribute, and
        /// leaves its score fields as they are.
        /// </summary>
        public void ActualizarEvaluacionAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo,
            object fechaElaboracionPlan, object accionesMejoramiento)
        {
            command.Parameters.Clear();
            command.CommandText = "UPDATE EvaluacionEmpleadoAtributo_TED SET"
                + " fechaelaboracionplan = " + Motor.CrearParam(command, "fechaElaboracionPlan", fechaElaboracionPlan)
                + ", accionesmejoramiento = " + Motor.CrearParam(command, "accionesMejoramiento", accionesMejoramiento)
                + string.Format(" WHERE codevaluacion = {0}", codEvaluacion)
                + string.Format(" AND codempleado = {0}", codEmpleado)
                + string.Format(" AND secuencia = {0}", secuencia)
                + string.Format(" AND codatributo = {0}", codAtributo);

            Motor.EjecutarNoQuery(command);
        }
        /// <summary>
        /// Saves the per-type result. modo "I" inserts a new row and "U" updates the existing one,
        /// which matches existe 0 or 1 from SeleccionarCalificacionAtributoTipo. Any other modo
        /// runs nothing. The parameter named "ponderado" fills the ponderacion column.
        /// </summary>
        public void ActualizarEvaluacionAtributoTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributoTipo, decimal porcentaje, decimal promedio, decimal ponderado, string modo)
        {
            if (modo == "I")
            {
                command.Parameters.Clear();
                command.CommandText = "INSERT INTO EvalEmpleadoAtributoTipo_TED (codevaluacion, codempleado, secuencia, codatributotipo, porcentaje, promedio, ponderacion)"
                + " VALUES ("
                + string.Format("{0}", codEvaluacion)
                + string.Format(", {0}", codEmpleado)
                + string.Format(", {0}", secuencia)
                + string.Format(", {0}", codAtributoTipo)
                + ", " + Motor.CrearParam(command, "porcentaje", porcentaje)
                + ", " + Motor.CrearParam(command, "promedio", promedio)
                + ", " + Motor.CrearParam(command, "ponderado", ponderado) + ")";

                Motor.EjecutarNoQuery(command);
            }
            else if (modo == "U")
            {
                command.Parameters.Clear();
                command.CommandText = "UPDATE EvalEmpleadoAtributoTipo_TED SET"
                    + " porcentaje = " + Motor.CrearParam(command, "porcentaje", porcentaje)
                    + ", promedio = " + Motor.CrearParam(command, "promedio", promedio)
                    + ", ponderacion = " + Motor.CrearParam(command, "ponderado", ponderado)
                    + string.Format(" WHERE codevaluacion = {0}", codEvaluacion)
                    + string.Format(" AND codempleado = {0}", codEmpleado)
                    + string.Format(" AND secuencia = {0}", secuencia)
                    + string.Format(" AND codatributotipo = {0}", codAtributoTipo);

                Motor.EjecutarNoQuery(command);
            }
        }
        /// <summary>
        /// Saves the per-group calificacion. modo "I" inserts and "U" updates, which matches existe
        /// from SeleccionarCalificacionAtributoGrupo; any other value does nothing.
        /// </summary>
        public void ActualizarEvaluacionAtributoGrupo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributoGrupo, decimal calificacion, string modo)
        {
            if (modo == "I")
            {
                command.Parameters.Clear();
                command.CommandText = "INSERT INTO EvalEmpleadoAtributoGrupo_TED (codevaluacion, codempleado, secuencia, codatributogrupo, calificacion)"
                + " VALUES ("
                + string.Format("{0}", codEvaluacion)
                + string.Format(", {0}", codEmpleado)
                + string.Format(", {0}", secuencia)
                + string.Format(", {0}", codAtributoGrupo)
                + ", " + Motor.CrearParam(command, "calificacion", calificacion) + ")";

                Motor.EjecutarNoQuery(command);
            }
            else if (modo == "U")
            {
                command.Parameters.Clear();
                command.CommandText = "UPDATE EvalEmpleadoAtributoGrupo_TED SET"
                    + " calificacion = " + Motor.CrearParam(command, "calificacion", calificacion)
                    + string.Format(" WHERE codevaluacion = {0}", codEvaluacion)
                    + string.Format(" AND codempleado = {0}", codEmpleado)
                    + string.Format(" AND secuencia = {0}", secuencia)
                    + string.Format(" AND codatributogrupo = {0}", codAtributoGrupo);

                Motor.EjecutarNoQuery(command);
            }
        }
        /// <summary>
        /// Saves the final grade and its valoracion code, the same column that ObtenerCodValoracion
        /// reads from a grade. modo "I" inserts and "U" updates; any other value does nothing. The
        /// grade is passed as a parameter and the code is written into the SQL text.
        /// </summary>
        public void ActualizarEvaluacionCalificacionFinal(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal calificacion, decimal codEvaluacionValoracion, string modo)
        {
            if (modo == "I")
            {
                command.Parameters.Clear();
                command.CommandText = "INSERT INTO EvalEmpleadoCalificacion_TED (codevaluacion, codempleado, secuencia, calificacion, codevaluacionvaloracion)"
                + " VALUES ("
                + string.Format("{0}", codEvaluacion)
                + string.Format(", {0}", codEmpleado)
                + string.Format(", {0}", secuencia)
                + ", " + Motor.CrearParam(command, "calificacion", calificacion)
                + string.Format(", {0})", codEvaluacionValoracion);

                Motor.EjecutarNoQuery(command);
            }
            else if (modo == "U")
            {
                command.Parameters.Clear();
                command.CommandText = "UPDATE EvalEmpleadoCalificacion_TED SET"
                    + " calificacion = " + Motor.CrearParam(command, "calificacion", calificacion)
                    + string.Format(", codevaluacionvaloracion = {0}", codEvaluacionValoracion)
                    + string.Format(" WHERE codevaluacion = {0}", codEvaluacion)
                    + string.Format(" AND codempleado = {0}", codEmpleado)
                    + string.Format(" AND secuencia = {0}", secuencia);

                Motor.EjecutarNoQuery(command);
            }
        }
        /// <summary>
        /// Lists the behaviours tied to one attribute for one position. The position code is passed
        /// as a parameter, not written into the text.
        /// </summary>
        public DataTable CargarConductasAsociadas(decimal codAtributo, string codCargoEmpresa)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT codconducta, conducta FROM Conducta_TED"
                + string.Format(" WHERE codatributo = {0}", codAtributo)
                + " AND codcargoempresa = " + Motor.CrearParam(command, "codCargoEmpresa", codCargoEmpresa);

            Motor.CargarDatos(t, command);

            return t;
        }
        /// <summary>
        /// Returns each attribute and its type from the model linked to the evaluation record
        /// through the EvaluacionEmpleado2_VED view, whatever is already stored for that record.
        /// </summary>
        public DataTable CargarAtributosModelo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            DataTable t = new DataTable();

            command.Parameters.Clear();
            command.CommandText = "SELECT a.codatributo, a.codatributotipo FROM EvaluacionEmpleado2_VED ee"
                + " INNER JOIN EvaluacionModeloAtributo_TED ema ON ema.codmodelo = ee.codmodelo"
                + " INNER JOIN Atributo_TEO a ON a.codatributo = ema.codatributo"
                + string.Format(" WHERE ee.codevaluacion = {0}", codEvaluacion)
                + string.Format(" AND ee.codempleado = {0}", codEmpleado)
                + string.Format(" AND ee.secuencia = {0}", secuencia);

            Motor.CargarDatos(t, command);

            return t;
        }
        /// <summary>
        /// Inserts one attribute row for a record with a starting puntaje. Any other column is left
        /// to the database's default.
        /// </summary>
        public void InsertarEvaluacionAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo,
            decimal codAtributoTipo, decimal puntaje)
        {
            command.Parameters.Clear();
            command.CommandText = "INSERT INTO EvaluacionEmpleadoAtributo_TED (codevaluacion, codempleado, secuencia, codatributo, codatributotipo, puntaje)"
                + " VALUES ("
                + string.Format("{0}", codEvaluacion)
                + string.Format(", {0}", codEmpleado)
                + string.Format(", {0}", secuencia)
                + string.Format(", {0}", codAtributo)
                + string.Format(", {0}", codAtributoTipo)
                + ", " + Motor.CrearParam(command, "puntaje", puntaje) + ")";

            Motor.EjecutarNoQuery(command);
        }
        /// <summary>
        /// Deletes the change-reason rows of a single evaluation record.
        /// </summary>
        public void EliminarMotivoCambio(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            command.Parameters.Clear();
            command.CommandText = "DELETE FROM EvaluacionMotivoCambio_TED"
                + string.Format(" WHERE codevaluacion = {0}", codEvaluacion)
                + string.Format(" AND codempleado = {0}", codEmpleado)
                + string.Format(" AND secuencia = {0}", secuencia);

            Motor.EjecutarNoQuery(command);
        }
        /// <summary>
        /// Deletes the change-reason rows of every record in the evaluation.
        /// </summary>
        public void EliminarMotivoCambio(decimal codEvaluacion)
        {
            command.Parameters.Clear();
            command.CommandText = "DELETE FROM EvaluacionMotivoCambio_TED"
                + string.Format(" WHERE codevaluacion = {0}", codEvaluacion);

            Motor.EjecutarNoQuery(command);
        }

        /// <summary>
        /// Deletes every evidence row of one attribute of one evaluation record.
        /// </summary>
        public void EliminarEvidenciasAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            command.Parameters.Clear();
            command.CommandText = "DELETE FROM EvalAtributoEvidencia_TED"
                + string.Format(" WHERE codevaluacion = {0}", codEvaluacion)
                + string.Format(" AND codempleado = {0}", codEmpleado)
                + string.Format(" AND secuencia = {0}", secuencia)
                + string.Format(" AND codatributo = {0}", codAtributo);

            Motor.EjecutarNoQuery(command);
        }

        /// <summary>
        /// Sets the date the results were notified on one evaluation record. The value is an object
        /// passed as a parameter, so the caller decides exactly what is stored.
        /// </summary>
        public void ActualizarFechaNotificacionResultados(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, object fechaNotificacion)
        {
            command.Parameters.Clear();
            command.CommandText = "UPDATE EvaluacionEmpleado2_TED SET FechaNotiResultados = " +
                Motor.CrearParam(command, "fechaNotificacion", fechaNotificacion) +
                string.Format(" WHERE codevaluacion = {0}", codEvaluacion) +
                string.Format(" AND codempleado = {0}", codEmpleado) +
                string.Format(" AND secuencia = {0}", secuencia);

            Motor.EjecutarNoQuery(command);
        }
    }
}
