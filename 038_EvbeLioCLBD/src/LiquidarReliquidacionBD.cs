/*
 * Reads and writes payroll liquidation data for reliquidation, each method building one SQL
 * command (or, in the last two methods, an entity query) and running it through the Motor helper
 * on a single shared connection. The working table LiquidacionReliquidacion_TCL is filled by
 * copying rows from Liquidacion_TCL, then read by concept, summed, re-flagged and deleted. Other
 * methods list the liquidation periods to reprocess, read lookup values and message counts, and
 * fill or empty the NOVRELIQUIDACION_TCL queue for one payroll code. The class itself enforces no
 * call order; the reading methods only see what earlier copy or insert calls stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using System.Data.Entity.Core.Objects;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Data-access object; the connection it creates is owned by the instance and lives until
    /// Dispose.
    /// </summary>
    public class LiquidarReliquidacionBD : BaseBD
    {
        /// <summary>
        /// Created once in the constructor and handed to every command, so all methods of one
        /// instance share this connection.
        /// </summary>
        private IDbConnection cnBD;
        public LiquidarReliquidacionBD(Motor MotorBD) : base(MotorBD) 
        {
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// The connection is disposed only on the explicit disposing path, but the reference is
        /// cleared on both paths before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
            }
            cnBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes every working-table row for one employee; it uses codempleado, not the
        /// vinculación number the other delete overloads use.
        /// </summary>
        public void BorrarLiquidacionReliquidacion(decimal CodEmpleado)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                cmmBD.CommandText = string.Format(@"DELETE FROM LiquidacionReliquidacion_TCL WHERE codempleado = {0}", CodEmpleado);
                Motor.EjecutarNoQuery(cmmBD);
            }
        }

        /// <summary>
        /// Removes the working-table rows of one vinculación for a single payroll code and process,
        /// the same key ActualizarEstadoLiquidacionReliquidacion updates.
        /// </summary>
        public void BorrarLiquidacionReliquidacion(decimal numVinculacion, string codNomina, decimal codProceso)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                cmmBD.CommandText = string.Format(@"DELETE FROM LiquidacionReliquidacion_TCL WHERE numvinculacion = {0}", numVinculacion) +
                    " AND codnomina = " + Motor.Sql.Cadena(codNomina) +
                    string.Format(" AND codproceso = {0}", codProceso);
                Motor.EjecutarNoQuery(cmmBD);
            }
        }

        /// <summary>
        /// Always clears the concept from the working table; the second delete runs only when
        /// Conceptos is above zero, so the default of 0 leaves LIQUIDACION_TCL untouched.
        /// </summary>
        public void BorrarLiquidacionReliquidacionConcepto(decimal numVinculacion, string codNomina, string CodConcepto, decimal Conceptos = 0)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                cmmBD.CommandText = string.Format(@"DELETE FROM LIQUIDACIONRELIQUIDACION_TCL WHERE NUMVINCULACION = {0}", numVinculacion) +
                    " AND CODNOMINA = " + Motor.Sql.Cadena(codNomina) +
                    " AND CODCONCEPTO = " + Motor.Sql.Cadena(CodConcepto);
                Motor.EjecutarNoQuery(cmmBD);
            }

            // This branch also removes the concept from LIQUIDACION_TCL, limited to rows with
            // CODPROCESO 32 for the same vinculación and payroll code.
            if ( Conceptos > 0)
            {
                using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
                {
                    cmmBD.CommandText = string.Format(@"DELETE FROM LIQUIDACION_TCL WHERE NUMVINCULACION = {0}", numVinculacion) +
                    " AND CODNOMINA = " + Motor.Sql.Cadena(codNomina) +
                    " AND CODCONCEPTO = " + Motor.Sql.Cadena(CodConcepto) +
                    " AND CODPROCESO = 32 ";
                    Motor.EjecutarNoQuery(cmmBD);
                }
            }
        }

        /// <summary>
        /// Maps every CONCEPTOLOG row to a ConceptoLog; NUMVINCULACION is unboxed straight to
        /// decimal, so the column must come back as decimal and not be null.
        /// </summary>
        public List<ConceptoLog> ConceptosLog()
        {
            List<ConceptoLog> listado = new List<ConceptoLog>();

            // Any exception is swallowed, so the caller gets whatever rows were added before the
            // failure, or an empty list, and never an error.
            try 
            {
                using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
                {
                    DataTable dtbDatos = new DataTable();
                    cmmBD.CommandText = @"
                                            SELECT NUMVINCULACION, CODCONCEPTO, PERIODO
                                            FROM CONCEPTOLOG";
                    Motor.CargarDatos(dtbDatos, cmmBD);
                    if (dtbDatos.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtbDatos.Rows.Count; i++)
                            listado.Add(new ConceptoLog {
                                NumVinculacion = (decimal)dtbDatos.Rows[i]["NUMVINCULACION"],
                                CodConcepto = dtbDatos.Rows[i]["CODCONCEPTO"].ToString(),
                                Periodo = dtbDatos.Rows[i]["PERIODO"].ToString()
                            });

                    }
                }
            }
            catch { }
            return listado;
        }

        /// <summary>
        /// Returns the concept codes and concept classes of one collection; the collection code
        /// goes in as a command parameter, and an unknown code yields an empty table.
        /// </summary>
        public DataTable ConceptosColecccion(string Coleccion)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                cmmBD.CommandText = @"
                                    SELECT cc.codconcepto, cc.claseconcepto
                                    FROM ColeccionConcepto_TCL cc
                                    WHERE cc.codcoleccion = " + Motor.CrearParam(cmmBD, "CODCOLECCION", Coleccion);
                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Reads the state code of one vinculación; the 0 handed to LeerEscalar is the fallback
        /// used when the query yields no value.
        /// </summary>
        public decimal ObtenerCodVinculacionEstado(decimal numVinculacion)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                cmmBD.CommandText = "SELECT codvinculacionestado FROM Vinculacion_TPP" +
                    string.Format(" WHERE numvinculacion = {0}", numVinculacion);
                return Convert.ToDecimal(Motor.LeerEscalar(cmmBD, 0));
            }
        }


        /// <summary>
        /// Counts the messages of TIPO 'E' stored for one payroll code and vinculación, with 0 as
        /// the fallback; a positive result means at least one such message exists.
        /// </summary>
        public int MensajesError(string CodNomina, decimal NumVinculacion)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                cmmBD.CommandText = " SELECT COUNT(*) FROM LIQUIDACIONMENSAJE_TCL WHERE TIPO = 'E' " +
                    string.Format(" AND CODNOMINA = {0} and NUMVINCULACION = {1} ", Motor.CrearParam(cmmBD, "CODNOMINA", CodNomina), NumVinculacion);            
                return Convert.ToInt32(Motor.LeerEscalar(cmmBD, 0));
            }
        }

        /// <summary>
        /// Returns one row holding the signed total of VALORINI for a concept, or no row when the
        /// concept has no working-table entries.
        /// </summary>
        public DataTable ObtenerValorConcepto(decimal numVinculacion, string CodConcepto, string CodNomina)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                // Classes RJ and VN add and every other class subtracts; for example VN 100 plus
                // RI 30 gives 100 - 30 = 70.
                cmmBD.CommandText = 
            " SELECT  SUM(VALORINI * (CASE WHEN CLASECONCEPTO = 'RJ' OR CLASECONCEPTO = 'VN' THEN 1 ELSE -1 END)) VALORINI    FROM LIQUIDACIONRELIQUIDACION_TCL " +
            string.Format(" WHERE NUMVINCULACION = {0} AND ", numVinculacion) +
            " CODCONCEPTO = " + Motor.CrearParam(cmmBD, "CODCONCEPTO", CodConcepto) + " AND  CODNOMINA = " + Motor.CrearParam(cmmBD, "CODNOMINA", CodNomina) + " GROUP BY CODCONCEPTO ";

            Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Finds the earliest period start among VN liquidation rows of the vinculación that fall
        /// in the window; the process state filter is 'A' when Proceso is 30 and 'H' for any other
        /// value, such as 31.
        /// </summary>
        public DateTime ObtenerFechaIniProceso(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, decimal Proceso)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                // A period without fechaini falls back to its fechacorte; a row also qualifies
                // when its date lies between fechaIni and the end of its own period, even past
                // fechaFin.
                cmmBD.CommandText = "SELECT MIN(CASE WHEN pl.fechaini IS NOT NULL THEN pl.fechaini ELSE pl.fechacorte END) fecha" +
                    " FROM Liquidacion_TCL l" +
                    " INNER JOIN ProcesoLiquidacionDet_TCL pl ON pl.codnomina = l.codnomina AND pl.codproceso = l.codproceso" +
                    " INNER JOIN ProcesoLiquidacion_TCL p ON p.codnomina = pl.codnomina" +
                    string.Format(" WHERE l.numvinculacion = {0}", numVinculacion) +
                    " AND (l.fecha BETWEEN " + Motor.Sql.Fecha(fechaIni) + " AND " + Motor.Sql.Fecha(fechaFin) +
                    "  OR l.fecha BETWEEN " + Motor.Sql.Fecha(fechaIni) + " AND PL.FECHAFIN) " +
                    " AND p.ESTADO = " + (Proceso == 30 ? "'A'" : "'H'") +
                    " AND l.claseconcepto = 'VN' ";

                // DateTime.MinValue is the fallback LeerEscalar returns when no row matches, so
                // callers must test for it.
                return Convert.ToDateTime(Motor.LeerEscalar(cmmBD, DateTime.MinValue));
            }
        }

        /// <summary>
        /// Lists the state-'H' periods whose payroll code starts with the given period and where
        /// this vinculación already has liquidation rows, each with its latest liquidation date.
        /// </summary>
        public DataTable CargarProcesoLiquidacion(decimal numVinculacion, string periodo)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                // ORDEN puts process 1 after the other processes: process 1 gets 2, all others get
                // 1, so within the same SubStr3 prefix of the payroll code the others sort first,
                // then by last liquidation date.
                cmmBD.CommandText = string.Format(@"
                                        SELECT PL.CODNOMINA, PL.CODPROCESOLIQUIDACIONDET, PL.CODPROCESO, PL.CODFRECUENCIA, PL.FECHACORTE, PL.CODCONCEPTOGRUPO, PL.FECHAINI, PL.FECHAFIN
                                        , CASE WHEN PL.CODPROCESO = 1 THEN 2 ELSE 1 END ORDEN
                                        , (SELECT MAX(L.FECHALIQUIDACION) FROM LIQUIDACION_TCL L WHERE L.NUMVINCULACION = {0} AND L.CODNOMINA = PL.CODNOMINA AND L.CODPROCESO = PL.CODPROCESO) FECHALIQUIDACION
                                        FROM PROCESOLIQUIDACIONDET_TCL PL
                                        INNER JOIN PROCESOLIQUIDACION_TCL P ON P.CODNOMINA = PL.CODNOMINA
                                        INNER JOIN PROCESO_TCL PR ON PR.CODPROCESO = PL.CODPROCESO
                                        WHERE 
                                            PL.CODNOMINA LIKE {1} {2} '%'
                                        AND P.ESTADO = 'H'
                                        AND EXISTS (SELECT 1 FROM LIQUIDACION_TCL L WHERE L.NUMVINCULACION = {3} AND L.CODNOMINA = PL.CODNOMINA AND L.CODPROCESO = PL.CODPROCESO)
                                        ORDER BY {4}, ORDEN, FECHALIQUIDACION, PL.CODPROCESOLIQUIDACIONDET"
                                          ,numVinculacion, Motor.CrearParam(cmmBD, "PERIODO", periodo), Motor.Sql.Concat(), numVinculacion, Motor.Sql.SubStr3("PL.CODNOMINA", "0", "6"));
                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Same period list as CargarProcesoLiquidacion, but selected by date instead of by period
        /// prefix and accepting states 'H' or 'A'.
        /// </summary>
        public DataTable CargarProcesosLiquidacion(DateTime fechaIniProceso, decimal numVinculacion, DateTime fechaIniReLiq, DateTime fechaFinReLiq)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                // A period qualifies when it starts, or is cut, on or after fechaIniProceso and
                // the vinculación has a liquidation row dated inside the reliquidation window, or
                // between fechaIniReLiq and that period's own end date.
                cmmBD.CommandText = string.Format(@"
                                    SELECT pl.codnomina, pl.codprocesoliquidaciondet, pl.codproceso, pl.codfrecuencia, pl.fechacorte, pl.codconceptogrupo, pl.fechaini, pl.fechafin
                                    , CASE WHEN pl.codproceso = 1 THEN 2 ELSE 1 END orden
                                    , (SELECT MAX(l.fechaliquidacion) FROM Liquidacion_TCL l WHERE l.numvinculacion = {0} AND l.codnomina = pl.codnomina AND l.codproceso = pl.codproceso) fechaliquidacion
                                    FROM ProcesoLiquidacionDet_TCL pl
                                    INNER JOIN ProcesoLiquidacion_TCL p ON p.codnomina = pl.codnomina
                                    INNER JOIN Proceso_TCL pr ON pr.codproceso = pl.codproceso
                                    WHERE 
                                     (pl.fechaini >= {1} OR pl.fechacorte >= {2})
                                    AND (p.estado = 'H' OR p.ESTADO = 'A')
                                    AND EXISTS (
                                     SELECT 1 FROM Liquidacion_TCL l WHERE l.numvinculacion = {3} AND l.codnomina = pl.codnomina AND l.codproceso = pl.codproceso
                                     AND ( l.fecha BETWEEN {4} AND {5}  or l.fecha BETWEEN {6} AND PL.FECHAFIN)
                                    )
                                    ORDER BY {7}, orden, fechaliquidacion, pl.codprocesoliquidaciondet", numVinculacion,
                                    Motor.Sql.Fecha(fechaIniProceso), Motor.Sql.Fecha(fechaIniProceso), numVinculacion,
                                    Motor.Sql.Fecha(fechaIniReLiq), Motor.Sql.Fecha(fechaFinReLiq), Motor.Sql.Fecha(fechaIniReLiq),
                                    Motor.Sql.SubStr3("pl.codnomina", "0","6"));

                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Lists state-'H' periods with liquidation rows of this vinculación whose CODPROCEDENCIA
        /// is 4 and whose date lies in the reliquidation window; fechaIniProceso is accepted but
        /// not used in the query.
        /// </summary>
        public DataTable CargarProcesosLiquidacionDef(DateTime fechaIniProceso, decimal numVinculacion, DateTime fechaIniReLiq, DateTime fechaFinReLiq)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                // Placeholder {0} receives the literal 4 and {3} is reused for both vinculación
                // filters; the inner join can match many LQ rows per period, and the GROUP BY
                // folds them back to one row each.
                cmmBD.CommandText = string.Format(@"
                                    SELECT PL.CODNOMINA, PL.CODPROCESOLIQUIDACIONDET, PL.CODPROCESO, PL.CODFRECUENCIA, PL.FECHACORTE, PL.CODCONCEPTOGRUPO, PL.FECHAINI, PL.FECHAFIN
                                    , CASE WHEN PL.CODPROCESO = 1 THEN 2 ELSE 1 END ORDEN
                                    , (SELECT MAX(L.FECHALIQUIDACION) FROM LIQUIDACION_TCL L WHERE L.NUMVINCULACION = {3} AND L.CODNOMINA = PL.CODNOMINA AND L.CODPROCESO = PL.CODPROCESO) FECHALIQUIDACION
                                    FROM PROCESOLIQUIDACIONDET_TCL PL
                                    INNER JOIN PROCESOLIQUIDACION_TCL P ON P.CODNOMINA = PL.CODNOMINA
                                    INNER JOIN PROCESO_TCL PR ON PR.CODPROCESO = PL.CODPROCESO
                                    INNER JOIN LIQUIDACION_TCL LQ ON LQ.CODNOMINA = PL.CODNOMINA AND LQ.CODPROCESO = PL.CODPROCESO
                                    WHERE                                      
                                     P.ESTADO = 'H'
                                     AND LQ.CODPROCEDENCIA = {0}
                                     AND LQ.FECHA BETWEEN {1} AND {2}
                                     AND LQ.NUMVINCULACION = {3}                                                                        
                                    GROUP BY PL.CODNOMINA, PL.CODPROCESOLIQUIDACIONDET, PL.CODPROCESO, PL.CODFRECUENCIA, PL.FECHACORTE, PL.CODCONCEPTOGRUPO, PL.FECHAINI, PL.FECHAFIN
                                    ORDER BY {4}, orden, fechaliquidacion, pl.codprocesoliquidaciondet", 4,
                Motor.Sql.Fecha(fechaIniReLiq),
                Motor.Sql.Fecha(fechaFinReLiq), numVinculacion,
               Motor.Sql.SubStr3("pl.codnomina", "0", "6"));

                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }


        /// <summary>
        /// Builds the period list for one frequency without looking at any vinculación;
        /// FECHALIQUIDACION here is just the period start, so that column of the ORDER BY sorts by
        /// start date.
        /// </summary>
        public DataTable CargarProcesoLiquidacion(string periodo, decimal codFrecuencia)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                // A null CODFRECUENCIA matches any frequency, and the MAX(CODNOMINA) subquery
                // keeps, for each process, only the highest matching payroll code; the second LIKE
                // refers back to the PERIODO parameter by name instead of adding a new one.
                cmmBD.CommandText = string.Format(@"
                                        SELECT DISTINCT PL.CODNOMINA, PL.CODPROCESOLIQUIDACIONDET, PL.CODPROCESO, PL.CODFRECUENCIA, PL.FECHACORTE, PL.CODCONCEPTOGRUPO, PL.FECHAINI, PL.FECHAFIN
                                        , CASE WHEN PL.CODPROCESO = 1 THEN 2 ELSE 1 END ORDEN
                                        , PL.FECHAINI FECHALIQUIDACION
                                        FROM PROCESOLIQUIDACIONDET_TCL PL
                                        INNER JOIN PROCESOLIQUIDACION_TCL P ON P.CODNOMINA = PL.CODNOMINA
                                        INNER JOIN PROCESO_TCL PR ON PR.CODPROCESO = PL.CODPROCESO
                                        WHERE 
                                         PL.CODNOMINA LIKE {0} {1} '%'
                                        AND (PL.CODFRECUENCIA = {2} OR PL.CODFRECUENCIA IS NULL)
                                        AND PL.CODNOMINA = (
                                         SELECT MAX(PL2.CODNOMINA) FROM PROCESOLIQUIDACIONDET_TCL PL2
                                         WHERE PL2.CODNOMINA LIKE {3} {4} '%'
                                         AND (PL2.CODFRECUENCIA = {5} OR PL2.CODFRECUENCIA IS NULL)
                                         AND PL2.CODPROCESO = PL.CODPROCESO
                                        )
                                        AND P.ESTADO = 'H'
                                        ORDER BY {6}, ORDEN, FECHALIQUIDACION, PL.CODPROCESOLIQUIDACIONDET"
                                          , Motor.CrearParam(cmmBD, "PERIODO", periodo), Motor.Sql.Concat(), codFrecuencia, Motor.NombreParam("PERIODO"), Motor.Sql.Concat(), codFrecuencia, Motor.Sql.SubStr3("PL.CODNOMINA", "0", "6"));
                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Copies an employee's state-'H' liquidation rows whose period falls in the window from
        /// fechaIniCopia up to, but not including, fechaIniProceso.
        /// </summary>
        public void CopiarALiquidacionReliquidacion(decimal CodEmpleado, DateTime fechaIniCopia, DateTime fechaIniProceso)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                // SELECT l.* inserts by column position, so both tables need the same column
                // layout; DISTINCT collapses copies of one row produced when several period rows
                // join to it.
                cmmBD.CommandText = "INSERT INTO LiquidacionReliquidacion_TCL SELECT DISTINCT l.* FROM Liquidacion_TCL l " +
                    "INNER JOIN ProcesoLiquidacionDet_TCL pl " +
                    "ON pl.codnomina = l.codnomina AND pl.codproceso = l.codproceso INNER JOIN ProcesoLiquidacion_TCL p ON p.codnomina = pl.codnomina" +
                    string.Format(" WHERE l.codempleado  = {0}", CodEmpleado) +
                    " AND ((pl.fechaini < " + Motor.Sql.Fecha(fechaIniProceso) +
                    " AND pl.fechafin >= " + Motor.Sql.Fecha(fechaIniCopia) +
                    ") OR (pl.fechacorte < " + Motor.Sql.Fecha(fechaIniProceso) +
                    " AND pl.fechaCorte >= " + Motor.Sql.Fecha(fechaIniCopia) +
                    ")) AND p.estado = 'H'";
                Motor.EjecutarNoQuery(cmmBD);
            }
        }

        /// <summary>
        /// Sets the estado of every working-table row for one vinculación, payroll code and
        /// process; when no rows match, nothing changes.
        /// </summary>
        public void ActualizarEstadoLiquidacionReliquidacion(decimal numVinculacion, string codNomina, decimal codProceso, string estado)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                cmmBD.CommandText = "UPDATE LiquidacionReliquidacion_TCL SET estado = " + Motor.Sql.Cadena(estado) +
                    string.Format(" WHERE numvinculacion = {0}", numVinculacion) +
                    " AND codnomina = " + Motor.Sql.Cadena(codNomina) +
                    string.Format(" AND codproceso = {0}", codProceso);
                Motor.EjecutarNoQuery(cmmBD);
            }
        }

        /// <summary>
        /// Returns the liquidated concepts of one payroll code and process, each value raised by
        /// the adjustments that process-30 and process-31 rows recorded against that payroll code
        /// through NOMINAREF.
        /// </summary>
        public DataTable CargarConceptosLiquidacionHistorica(decimal numVinculacion, string codNomina, decimal codProceso)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                // L2 adds VN and RJ values, subtracts RI and ignores other classes; COALESCE turns
                // a missing adjustment into 0, so a base of 500 with VN 50 and RI 20 gives 500 +
                // 30 = 530.
                cmmBD.CommandText = "SELECT L.CODCONCEPTO, C.TIPOCONCEPTO, L.CLASECONCEPTO, L.FECHA, L.FECHAINI, SUM(L.VALOR + " +
                    "COALESCE(L2.VALOR, 0)) VALOR, L.CODESQUEMA, L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO, l.CODPROCESO " +
                    "FROM LIQUIDACION_TCL L " +
                    "INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO " +
                    "INNER JOIN PROCESOLIQUIDACION_TCL P ON P.CODNOMINA = L.CODNOMINA " +
                    "LEFT JOIN (SELECT NUMVINCULACION, CODCONCEPTO, FECHA, NOMINAREF, " +
                    "SUM(CASE WHEN CLASECONCEPTO IN ('VN','RJ') THEN VALOR " +
                    "WHEN CLASECONCEPTO = 'RI' THEN VALOR * (-1)" +
                    " ELSE 0 END) VALOR FROM LIQUIDACION_TCL" +
                    string.Format(" WHERE CODPROCESO in ( {0} , {1} )", 30m, 31m) +
                    " GROUP BY NUMVINCULACION, CODCONCEPTO, FECHA, NOMINAREF) L2" +
                    " ON L2.NUMVINCULACION = L.NUMVINCULACION AND L2.CODCONCEPTO = L.CODCONCEPTO " +
                    "AND L2.FECHA = L.FECHA AND L2.NOMINAREF = L.CODNOMINA" +
                    string.Format(" WHERE L.NUMVINCULACION = {0}", numVinculacion) +
                    " AND L.CODNOMINA = " + Motor.Sql.Cadena(codNomina) +
                    string.Format(" AND L.CODPROCESO = {0}", codProceso) +
                    " AND (L.ESTADO = 'H' OR P.ESTADO = 'A') " +
                    " GROUP BY L.CODCONCEPTO, C.TIPOCONCEPTO, L.CLASECONCEPTO, L.FECHA, L.FECHAINI, L.CODESQUEMA, L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO,l.CODPROCESO";
                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Same column set as CargarConceptosLiquidacionHistorica, but summing plain VALOR over
        /// every process of the payroll code, with no adjustment join and no state filter.
        /// </summary>
        public DataTable CargarConceptosLiquidacionNomina(decimal numVinculacion, string codNomina)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                cmmBD.CommandText = "SELECT L.CODCONCEPTO, C.TIPOCONCEPTO, L.CLASECONCEPTO, L.FECHA, L.FECHAINI, SUM(L.VALOR) VALOR, L.CODESQUEMA, L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO, l.CODPROCESO " +
                    "FROM LIQUIDACION_TCL L " +
                    "INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO" +
                    string.Format(" WHERE L.NUMVINCULACION = {0}", numVinculacion) +
                    " AND L.CODNOMINA = " + Motor.Sql.Cadena(codNomina) +
                    " GROUP BY L.CODCONCEPTO, C.TIPOCONCEPTO, L.CLASECONCEPTO, L.FECHA, L.FECHAINI, L.CODESQUEMA, L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO,l.CODPROCESO";
                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Returns the VALOR1 to VALOR3 columns of the CONCEPNOPRO list as stored, leaving their
        /// meaning to the caller.
        /// </summary>
        public DataTable DescuentoNovPeriodica()
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                cmmBD.CommandText = " SELECT  VALOR1,  VALOR2,  VALOR3  FROM LISTAVALOR_TH  WHERE CODLISTAVALOR = 'CONCEPNOPRO' ";
                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Reads working-table concepts for one vinculación, payroll code and process; campoValor
        /// picks which column is read and aliases it as VALOR, so callers always find the value
        /// under the same name.
        /// </summary>
        public DataTable CargarConceptosLiquidacionReliquidacion(decimal numVinculacion, string codNomina, decimal codProceso, string nominaRef = "", string campoValor = "valor")
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                DataTable dtbDatos = new DataTable();
                cmmBD.CommandText = "SELECT L.CODCONCEPTO, C.TIPOCONCEPTO, L.CLASECONCEPTO, L.FECHA, L.FECHAINI, L." + campoValor + " VALOR, L.CODESQUEMA, " +
                    "L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO, l.CODPROCESO " +
                    "FROM LIQUIDACIONRELIQUIDACION_TCL l " +
                    "INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO" +
                    string.Format(" WHERE L.NUMVINCULACION = {0}", numVinculacion) +
                    " AND L.CODNOMINA = " + Motor.Sql.Cadena(codNomina) +
                    string.Format(" AND L.CODPROCESO = {0}", codProceso);
                // A null, empty or whitespace nominaRef leaves out the NOMINAREF filter and
                // returns rows for every reference.
                if (!string.IsNullOrWhiteSpace(nominaRef))
                    cmmBD.CommandText += " AND L.NOMINAREF = " + Motor.Sql.Cadena(nominaRef);
                Motor.CargarDatos(dtbDatos, cmmBD);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Queues every vinculación touched since the last process-1 liquidation of the payroll
        /// prefix into NOVRELIQUIDACION_TCL and returns what EjecutarNoQuery reports for the
        /// insert.
        /// </summary>
        public int CargarNovReliquidacion(string codNomina)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                // codNomina must have at least six characters, or Substring throws
                // ArgumentOutOfRangeException before any query runs.
                string proceso = codNomina.Substring(0, 6);
                cmmBD.CommandText = "SELECT MAX(FECHALIQUIDACION) FECHA FROM LIQUIDACION_TCL WHERE CODPROCESO = 1 AND CODNOMINA LIKE " + Motor.CrearParam(cmmBD, "PROCESO", proceso) + " " +
                Motor.Sql.Concat() + " '%'";
                // The cut date is the latest FECHALIQUIDACION of process 1 among payroll codes
                // starting with those six characters.
                DateTime fechaCorte = Convert.ToDateTime(Motor.LeerEscalar(cmmBD, DateTime.MinValue));
                // With no such liquidation, LeerEscalar falls back to DateTime.MinValue and the
                // method throws instead of queueing every vinculación ever created.
                if (fechaCorte == DateTime.MinValue)
                    throw new System.ApplicationException("No se pudo obtener la fecha de corte para cargar reliquidaciones");
                // The command is reused, so the PROCESO parameter is cleared before FECHACORTE is
                // created for the insert.
                cmmBD.Parameters.Clear();
                // UNION removes duplicates across vinculaciones, details and both novelty tables,
                // and NOT EXISTS skips pairs already queued, so running the method twice for the
                // same codNomina inserts nothing new.
                cmmBD.CommandText = string.Format(@"
INSERT INTO NOVRELIQUIDACION_TCL
SELECT NUMVINCULACION, CODNOMINA FROM (
 SELECT NUMVINCULACION, {0} CODNOMINA FROM VINCULACION_TPP V
 WHERE (V.FECHACREACION >= {1} OR V.FECHAMODIFICACION >= {2}) UNION
 SELECT NUMVINCULACION, {3} FROM VINCULACIONDET_TPP VD
 WHERE (VD.FECHACREACION >= {4} OR VD.FECHAMODIFICACION >= {5}) UNION
 SELECT NUMVINCULACION, {6} FROM NOVOCASIONAL_TCL NO
 WHERE NO.FECHACREACION >= {7} UNION
 SELECT NUMVINCULACION, {8} FROM NOVPERIODICA_TCL NP
 WHERE NP.FECHACREACION >= {9}
) T
WHERE NOT EXISTS (SELECT 1 FROM NOVRELIQUIDACION_TCL NR WHERE NR.NUMVINCULACION = T.NUMVINCULACION AND NR.CODNOMINA = T.CODNOMINA)",
Motor.Sql.Cadena(codNomina), Motor.CrearParam(cmmBD, "FECHACORTE", fechaCorte), Motor.NombreParam("FECHACORTE"), Motor.Sql.Cadena(codNomina), Motor.NombreParam("FECHACORTE"),
Motor.NombreParam("FECHACORTE"), Motor.Sql.Cadena(codNomina), Motor.NombreParam("FECHACORTE"), Motor.Sql.Cadena(codNomina), Motor.NombreParam("FECHACORTE")
);
                return Motor.EjecutarNoQuery(cmmBD);
            }
        }

        /// <summary>
        /// Empties the queue for one payroll code and returns what EjecutarNoQuery reports for the
        /// delete; 0 means nothing was queued.
        /// </summary>
        public int DescargarNovReliquidacion(string codNomina)
        {
            using (IDbCommand cmmBD = Motor.CrearCommand(cnBD))
            {
                cmmBD.CommandText = "DELETE FROM NOVRELIQUIDACION_TCL WHERE CODNOMINA = " + Motor.CrearParam(cmmBD, "CODNOMINA", codNomina);
                return Motor.EjecutarNoQuery(cmmBD);
            }
        }

        /// <summary>
        /// Counts vinculación detail rows joined to this vinculación's queue entries of the given
        /// origin that also have a liquidation with procedencia 30 or 31 in the queued date range;
        /// the int count is returned as decimal.
        /// </summary>
        public decimal NovLiquidadaReliq(decimal Numvinculacion, decimal Origen)
        {
            using (var dbContext = new EvbeLio.CL.BD.Contexto.BDContextoLiquidacion(Motor))
            {

                // Detail rows of TIPOREG 2 always count, TIPOREG 1 only when the queue entry has
                // ESTADO "P"; the range runs from FECHAINI to one month after FECHAFIN, with
                // AddMonths evaluated in the database query.
                Int32 cantReg = (from vd in dbContext.VinculacionDet_MPP
                                 join nr in dbContext.NovReliquidacion_MCL
                                 on vd.NUMVINCULACION equals nr.NUMVINCULACION
                                 where (vd.TIPOREG == 2 || (vd.TIPOREG == 1 && nr.ESTADO == "P")) && nr.ORIGEN == (decimal?)Origen
                                 && nr.NUMVINCULACION == Numvinculacion
                                 && dbContext.Liquidacion_MCL.Any(l => l.NUMVINCULACION == vd.NUMVINCULACION
                                 && (l.CODPROCEDENCIA == 30 || l.CODPROCEDENCIA == 31)
                                 && l.FECHA >= nr.FECHAINI && l.FECHA <= EntityFunctions.AddMonths(nr.FECHAFIN, 1)
                                 )
                                 select vd).Count();

                return cantReg;
            }
        }
        /// <summary>
        /// Counts this vinculación's liquidation rows with the given procedencia and ESTADO "P" on
        /// any payroll code other than CodNomina; zero means no such row.
        /// </summary>
        public decimal ExisteProceso(decimal Numvinculacion, decimal Procedencia, string CodNomina)
        {
            decimal cantReg;
            using (var dbContext = new EvbeLio.CL.BD.Contexto.BDContextoLiquidacion(Motor))
            {
                // ToList loads Liquidacion_MCL before Where runs, so the filter is applied in
                // memory with plain C# comparisons.
                cantReg = dbContext.Liquidacion_MCL.ToList().Where(x => x.NUMVINCULACION == Numvinculacion &&
                                                                        x.CODPROCEDENCIA == Procedencia &&
                                                                        x.ESTADO == "P" &&
                                                                        x.CODNOMINA != CodNomina).Count();

                return cantReg;


            }
        }
    }
}
