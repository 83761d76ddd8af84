/*
 * Reads and writes rows of the evalempleadoevidencia_ted table, where each row is keyed by
 * evaluation, employee, sequence, commitment and evidence codes. The constructor builds one
 * connection and five commands on it with fixed SQL text. Each public method then only sets
 * parameter values through Motor.ValorParam and runs a command through Motor. Seleccionar and
 * SeleccionarFiltro load rows into the EvalEmpleadoEvidencia table held in
 * DSEvalEmpleadoEvidencia, which GetDataSource exposes; SeleccionarFiltroEL, Get_CodigoEvidencia
 * and GetNumeroEvidencias return their results directly. Some methods catch exceptions and report
 * 0, while others let them reach the caller.
 */
using System;
using System.Data;
using System.Diagnostics;
using EVROLIN.HG.BD;
using EvbeLio.ED.Modelo;
using EVROLIN.HG.Comun;


namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Parameter values stay on the command objects between calls, but each method sets every
    /// parameter its command uses before running it, so no key from an earlier call carries over.
    /// </summary>
    public class EvalEmpleadoEvidencia : BaseBD
    {
        /// <summary>
        /// Target of Seleccionar and SeleccionarFiltro; both fill its EvalEmpleadoEvidencia table,
        /// and GetDataSource reads that same table.
        /// </summary>
        EvalEmpleadoEvidencia2Ds DSEvalEmpleadoEvidencia;

        /// <summary>
        /// Read only by GetDataSourceEvalEmpleadoEvidenciaCompromiso, through its "filtro" table.
        /// </summary>
        EvalEmpleadoEvidenciaFiltroDs dsEvalEmpleadoEvidenciaFiltro;
        DataSet dsFiltro = new DataSet();
        /// <summary>
        /// Each command keeps its SQL from the constructor for the life of the instance; methods
        /// only change its parameter values.
        /// </summary>
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbCommand dcSel2;
        /// <summary>
        /// Every command in this class, including the temporary ones in Get_CodigoEvidencia and
        /// GetNumeroEvidencias, is created on this one connection.
        /// </summary>
        IDbConnection cnBD;
        IDbDataAdapter daDatos;
        /// <summary>
        /// Reassigned by Seleccionar and SeleccionarFiltro to a new adapter over the command each
        /// one runs.
        /// </summary>
        IDbDataAdapter daFiltro;
        /// <summary>
        /// Holds the latest result of Borrar, Insertar or Actualizar, and is what they return.
        /// </summary>
        int resultado;

        public EvalEmpleadoEvidencia(Motor MotorBD)
            : base(MotorBD)
        {
            DSEvalEmpleadoEvidencia = new EvalEmpleadoEvidencia2Ds();
            dsEvalEmpleadoEvidenciaFiltro = new EvalEmpleadoEvidenciaFiltroDs();
            // The connection must exist before the commands, because each CrearCommand call below
            // binds its command to cnBD.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSel2 = Motor.CrearCommand(cnBD);
            // Each adapter wraps a select command, so filling through it runs that command with
            // whatever parameter values are set at that moment.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daFiltro = Motor.CrearDataAdapter(dcSel2);

            // The text CrearParam returns is spliced into the SQL, and the names given here are
            // the ones ValorParam uses later. A name must therefore match in both places, or the
            // value set in Insertar will not reach this statement.
            dcIns.CommandText =
                    " insert into evalempleadoevidencia_ted (CODEVALUACION, CODEMPLEADO, SECUENCIA, CODCOMPROMISO, CODEVIDENCIA, " +
                     "                             LUGAREVIDENCIA, EVIDENCIA, OBSERVACIONES, FECHAINCLUSION, CODEVIDENCIAAPORTA, CODEVIDENCIATIPO) values " +
                            "( " + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "Secuencia") + "," +
                                  Motor.CrearParam(dcIns, "CodCompromiso") + "," + Motor.CrearParam(dcIns, "CodEvidencia") + "," + Motor.CrearParam(dcIns, "LugarEvidencia") + "," +
                                  Motor.CrearParam(dcIns, "Evidencia") + "," + Motor.CrearParam(dcIns, "Observaciones") + "," + Motor.CrearParam(dcIns, "FechaInclusion") + "," +
                                Motor.CrearParam(dcIns, "CodEvidenciaAporta") + "," +
                                  Motor.CrearParam(dcIns, "CodEvidenciaTipo") + " )";

            // The five key columns appear only in the where clause, so an update can change the
            // six data columns but never a row's key. FechaInclusion is the one parameter declared
            // with an explicit type here, DbType.DateTime with size 0.
            dcUpd.CommandText =
                    "  update EvalEmpleadoevidencia_ted set " +
                        " LUGAREVIDENCIA = " + Motor.CrearParam(dcUpd, "LugarEvidencia") + ", " +
                        " EVIDENCIA = " + Motor.CrearParam(dcUpd, "Evidencia") + ", " +
                        " OBSERVACIONES = " + Motor.CrearParam(dcUpd, "Observaciones") + ", " +
                          " FECHAINCLUSION = " + Motor.CrearParam(dcUpd, "FechaInclusion", DbType.DateTime, 0) + ", " +

                        " CODEVIDENCIAAPORTA =" + Motor.CrearParam(dcUpd, "CodEvidenciaAporta") + ", " +
                        " CODEVIDENCIATIPO =" + Motor.CrearParam(dcUpd, "CodEvidenciaTipo") +

                        " where " +
                        " CODEVALUACION = " + Motor.CrearParam(dcUpd, "CodEvaluacion") + " and " +
                        " CODEMPLEADO= " + Motor.CrearParam(dcUpd, "CodEmpleado") + " and " +
                        " SECUENCIA = " + Motor.CrearParam(dcUpd, "Secuencia") + " and " +
                        " CODCOMPROMISO = " + Motor.CrearParam(dcUpd, "CodCompromiso") + " and " +
                         " CODEVIDENCIA = " + Motor.CrearParam(dcUpd, "CodEvidencia");

            // Matches on the full five-part key, so it removes a single evidence of a commitment
            // rather than all of them.
            dcDel.CommandText = " delete from EvalEmpleadoevidencia_ted " +
                                 " where " +
                                     " CODEVALUACION = " + Motor.CrearParam(dcDel, "CodEvaluacion") + " and " +
                                     " CODEMPLEADO= " + Motor.CrearParam(dcDel, "CodEmpleado") + " and " +
                                     " SECUENCIA = " + Motor.CrearParam(dcDel, "Secuencia") + " and " +
                                     " CODCOMPROMISO = " + Motor.CrearParam(dcDel, "CodCompromiso") + " and " +
                                     " CODEVIDENCIA = " + Motor.CrearParam(dcDel, "CodEvidencia");

            // Filters on four key columns without CodEvidencia, so it returns every evidence
            // recorded for one commitment.
            dcSel.CommandText =
                        " select " +
                         "   CODEVALUACION, CODEMPLEADO, SECUENCIA, CODCOMPROMISO, CODEVIDENCIA, LUGAREVIDENCIA, EVIDENCIA, OBSERVACIONES, FECHAINCLUSION, CODEVIDENCIAAPORTA, CODEVIDENCIATIPO " +
                         "  from evalempleadoevidencia_ted" +
                            " where " +
                                 " CODEVALUACION = " + Motor.CrearParam(dcSel, "CodEvaluacion") + " and " +
                                 " CODEMPLEADO= " + Motor.CrearParam(dcSel, "CodEmpleado") + " and " +
                                 " SECUENCIA = " + Motor.CrearParam(dcSel, "Secuencia") + " and " +
                                 " CODCOMPROMISO = " + Motor.CrearParam(dcSel, "CodCompromiso");

            // Same columns as dcSel plus a CodEvidencia match, narrowing the result to one
            // evidence code.
            dcSel2.CommandText =
                        " select " +
                         "   CODEVALUACION, CODEMPLEADO, SECUENCIA, CODCOMPROMISO, CODEVIDENCIA, LUGAREVIDENCIA, EVIDENCIA, OBSERVACIONES, FECHAINCLUSION, CODEVIDENCIAAPORTA, CODEVIDENCIATIPO " +
                         "  from evalempleadoevidencia_ted" +
                            " where " +
                                 " CODEVALUACION =     " + Motor.CrearParam(dcSel2, "CodEvaluacion") + " and " +
                                 " CODEMPLEADO=    " + Motor.CrearParam(dcSel2, "CodEmpleado") + " and " +
                                 " SECUENCIA =     " + Motor.CrearParam(dcSel2, "Secuencia") + " and " +
                                 " CODCOMPROMISO = " + Motor.CrearParam(dcSel2, "CodCompromiso") + " and " +
                                 " CODEVIDENCIA =  " + Motor.CrearParam(dcSel2, "CodEvidencia");
        }

        /// <summary>
        /// With disposing true, the connection and four of the commands are released; the fields
        /// below are set to null in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads all evidences of one commitment into the shared dataset. Exceptions are written to
        /// the debug output and passed to UtilHG.EventoCatch instead of being thrown, so the caller
        /// cannot tell a failed load from one that returned nothing.
        /// </summary>
        public void Seleccionar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso)
        {
            try
            {
                Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "Secuencia", Secuencia);
                Motor.ValorParam(dcSel, "CodCompromiso", CodCompromiso);
                // Builds a fresh adapter over dcSel and stores it in daFiltro, replacing the one
                // made for dcSel2 in the constructor.
                daFiltro = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DSEvalEmpleadoEvidencia, daFiltro, "EvalEmpleadoEvidencia");
            }
            catch (Exception E)
            {
                Debug.WriteLine(E.ToString());
                UtilHG.EventoCatch(E);
            }
        }

        /// <summary>
        /// Like Seleccionar but narrowed to one CodEvidencia and filling the same dataset table. It
        /// has no try/catch, so any database exception reaches the caller.
        /// </summary>
        public void SeleccionarFiltro(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodEvidencia)
        {
            Motor.ValorParam(dcSel2, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel2, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel2, "Secuencia", Secuencia);
            Motor.ValorParam(dcSel2, "CodCompromiso", CodCompromiso);
            Motor.ValorParam(dcSel2, "CodEvidencia", CodEvidencia);
            daFiltro = Motor.CrearDataAdapter(dcSel2);
            Motor.CargarDatos(DSEvalEmpleadoEvidencia, daFiltro, "EvalEmpleadoEvidencia");
        }

        /// <summary>
        /// Runs the same five-key query as SeleccionarFiltro but returns the table from CargarDatos
        /// directly and leaves DSEvalEmpleadoEvidencia untouched.
        /// </summary>
        public DataTable SeleccionarFiltroEL(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodEvidencia)
        {
            Motor.ValorParam(dcSel2, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel2, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel2, "Secuencia", Secuencia);
            Motor.ValorParam(dcSel2, "CodCompromiso", CodCompromiso);
            Motor.ValorParam(dcSel2, "CodEvidencia", CodEvidencia);
            return Motor.CargarDatos(dcSel2);
        }

        public DataTable GetDataSourceEvalEmpleadoEvidenciaCompromiso
        {
            get
            {
                return dsEvalEmpleadoEvidenciaFiltro.Tables["filtro"];
            }
        }

        /// <summary>
        /// Reflects whatever Seleccionar or SeleccionarFiltro loaded last into
        /// DSEvalEmpleadoEvidencia.
        /// </summary>
        public DataTable GetDataSource
        {
            get
            {
                return DSEvalEmpleadoEvidencia.Tables["EvalEmpleadoEvidencia"];
            }
        }

        /// <summary>
        /// Deletes one evidence by its full key and returns what EjecutarNoQuery reports. Any
        /// exception is printed to the console and turned into 0, so a 0 result covers both failure
        /// and whatever EjecutarNoQuery itself reports as 0.
        /// </summary>
        public int Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodEvidencia)
        {
            try
            {
                Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcDel, "Secuencia", Secuencia);
                Motor.ValorParam(dcDel, "CodCompromiso", CodCompromiso);
                Motor.ValorParam(dcDel, "CodEvidencia", CodEvidencia);
                resultado = Motor.EjecutarNoQuery(dcDel);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                resultado = 0;
            }
            return resultado;
        }

        /// <summary>
        /// Writes a new evidence row with the caller's key, since this method generates no codes
        /// itself. CodEvidenciaTipo is an object and goes to ValorParam unchanged. Exceptions are
        /// not caught here.
        /// </summary>
        public int Insertar(
            decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodEvidencia, string LugarEvidencia,
            string Evidencia, string Observaciones, DateTime FechaInclusion, decimal CodEvidenciaAporta, object CodEvidenciaTipo)
        {
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Secuencia", Secuencia);
            Motor.ValorParam(dcIns, "CodCompromiso", CodCompromiso);
            Motor.ValorParam(dcIns, "CodEvidencia", CodEvidencia);
            Motor.ValorParam(dcIns, "LugarEvidencia", LugarEvidencia);
            Motor.ValorParam(dcIns, "Evidencia", Evidencia);
            Motor.ValorParam(dcIns, "Observaciones", Observaciones);
            Motor.ValorParam(dcIns, "FechaInclusion", FechaInclusion);
            Motor.ValorParam(dcIns, "CodEvidenciaAporta", CodEvidenciaAporta);
            Motor.ValorParam(dcIns, "CodEvidenciaTipo", CodEvidenciaTipo);
            resultado = Motor.EjecutarNoQuery(dcIns);
            return resultado;
        }

        /// <summary>
        /// Rewrites the six data columns of the row matched by the five key values. On an exception
        /// it reports through the debug output and UtilHG.EventoCatch and returns 0.
        /// </summary>
        public int Actualizar(
            decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodEvidencia, string LugarEvidencia,
            string Evidencia, string Observaciones, DateTime FechaInclusion, decimal CodEvidenciaAporta, object CodEvidenciaTipo)
        {
            try
            {
                Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
                Motor.ValorParam(dcUpd, "CodCompromiso", CodCompromiso);
                Motor.ValorParam(dcUpd, "CodEvidencia", CodEvidencia);
                Motor.ValorParam(dcUpd, "LugarEvidencia", LugarEvidencia);
                Motor.ValorParam(dcUpd, "Evidencia", Evidencia);
                Motor.ValorParam(dcUpd, "Observaciones", Observaciones);
                Motor.ValorParam(dcUpd, "FechaInclusion", FechaInclusion);
                Motor.ValorParam(dcUpd, "CodEvidenciaAporta", CodEvidenciaAporta);
                Motor.ValorParam(dcUpd, "CodEvidenciaTipo", CodEvidenciaTipo);
                resultado = Motor.EjecutarNoQuery(dcUpd);
            }
            catch (Exception E)
            {
                Debug.WriteLine(E.ToString());
                UtilHG.EventoCatch(E);
                resultado = 0;
            }
            return resultado;
        }
        /// <summary>
        /// This proposes the next CodEvidencia as the commitment's highest evidence code plus one. For
        /// example, codes 1, 2 and 3 give 4, and no rows give 1.
        /// </summary>
        public int Get_CodigoEvidencia(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso)
        {
            // The temporary command shares cnBD, and the using block disposes it once the number
            // has been read.
            using (IDbCommand dcCodigo = Motor.CrearCommand(cnBD))
            {
                // MAX(CodEvidencia) skips rows whose CodEvidencia is null.
                string sql = " select COALESCE(MAX(CodEvidencia), 0) + 1" +
                            " from EvalEmpleadoEvidencia_ted" +
                            " where " +
                                " CodEvaluacion =    " + Motor.CrearParam(dcCodigo, "CodEvaluacion") + " and " +
                                " CodEmpleado =  " + Motor.CrearParam(dcCodigo, "CodEmpleado") + " and " +
                                " Secuencia =    " + Motor.CrearParam(dcCodigo, "Secuencia") + " and " +
                                " CodCompromiso =" + Motor.CrearParam(dcCodigo, "CodCompromiso");
                dcCodigo.CommandText = sql;
                Motor.ValorParam(dcCodigo, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcCodigo, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcCodigo, "Secuencia", Secuencia);
                Motor.ValorParam(dcCodigo, "CodCompromiso", CodCompromiso);

                // The single cell is turned into text and parsed, so it must be an integer in
                // Int32 range, or Int32.Parse throws. There is no catch here, so that exception,
                // like any database error, reaches the caller. For example, stored codes 2 and
                // null give MAX 2 and a result of 3.
                int result = Int32.Parse(Motor.CargarDatos(dcCodigo).Rows[0][0].ToString());
                return result;
            }
        }

        /// <summary>
        /// Counts the evidence rows of one commitment. An exception is reported through the debug
        /// output and UtilHG.EventoCatch and yields 0, the same value as a commitment with no
        /// evidences.
        /// </summary>
        public int GetNumeroEvidencias(decimal dCodEvalaucion,
                                        decimal dCodEmpleado,
                                        decimal dSecuencia,
                                        decimal dCodCompromiso)
        {
            int result;
            try
            {
                using (IDbCommand dcNumero = Motor.CrearCommand(cnBD))
                {
                    // count(*) counts every matching row, including rows whose CodEvidencia is
                    // null, so with codes 1, 3 and null this returns 3 while Get_CodigoEvidencia
                    // proposes 4.
                    string sql = "select count(*) from EvalEmpleadoEvidencia_ted " +
                                    " where codevaluacion  =" + Motor.CrearParam(dcNumero, "CodEvaluacion") +
                                    " and codempleado = " + Motor.CrearParam(dcNumero, "CodEmpleado") +
                                    " and secuencia = " + Motor.CrearParam(dcNumero, "Secuencia") +
                                    " and CodCompromiso =" + Motor.CrearParam(dcNumero, "CodCompromiso");
                    dcNumero.CommandText = sql;
                    Motor.ValorParam(dcNumero, "CodEvaluacion", dCodEvalaucion);
                    Motor.ValorParam(dcNumero, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(dcNumero, "Secuencia", dSecuencia);
                    Motor.ValorParam(dcNumero, "CodCompromiso", dCodCompromiso);

                    // count(*) always yields exactly one row, so Rows[0][0] exists whenever the
                    // query runs.
                    result = Int32.Parse(Motor.CargarDatos(dcNumero).Rows[0][0].ToString());
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                UtilHG.EventoCatch(e);
                result = 0;
            }

            return result;
        }

    }
}
