/*
 * Reads vinculación, frequency, concept, third-party, employee and administrative-act data for
 * payroll settlement, building each command on one connection owned by the instance and binding
 * values through Motor's named parameters. Most lookups are single-value reads through
 * Motor.LeerEscalar, each passing a default (-1, -100, 2, 0, "" or DBNull.Value) that the method
 * or its caller reads as no row; the two reader-based methods open and close the shared connection
 * themselves. FraccionarPorCantidad and FraccionarPorFecha build on VinculacionDetFrecuencia: they
 * find the frequency period that holds a start date, then walk consecutive periods and emit
 * FraccionFecha rows, splitting any period that crosses a month end. The cupo-availability methods
 * chain ObtenerUltimaNomina and ObtenerConceptosDisponibilidadCupo to sum liquidation values for a
 * configured concept list. Instances must be disposed to release their connection.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using System.Linq;

namespace EvbeLio.CL.BD
{
    ///<summary>
    /// Clase que contiene utilidades para la capa de datos en Liquidación de Nómina
    /// </summary>
    public class UtilCLBD : BaseBD
    {
        #region Constructor y Destructor
        
        /// <summary>
        /// Connection owned by this instance; every command in the class is created on it, and it
        /// lives until Dispose.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// MotorBD is handed to BaseBD, which exposes it as the Motor property used by every method
        /// here.
        /// </summary>
        public UtilCLBD(Motor MotorBD)
            : base(MotorBD)
        {

            // Created but not opened here; VinculacionDetFrecuencia and ReglaValidacion open it
            // themselves around their reads and close it again in finally.
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// Destructor de la clase
        /// </summary>
        /// <param name="disposing">Indica si deben liberarse objetos administrados</param>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose (disposing true) releases the connection; on the finalizer
            // path the reference is just dropped, as the connection is another managed object.
            if (disposing) cnBD.Dispose();
            cnBD = null;

            // Base cleanup runs after this class has released its own connection.
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Busca el codigo de vinculacion frecuencia que le corresponde a un periodo de vinculacion
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación</param>
        /// <param name="Fecha">Fecha dentro del rango del periodo</param>
        public decimal VinculacionDetFecha(decimal NumVinculacion, DateTime Fecha)
        {
            decimal iVinculacionDet;
            // Keeps detail rows whose validity range covers Fecha: FechaIni on or before it, and
            // FechaFin on or after it or still open (null). The Fecha placeholder is created once
            // and named again through NombreParam, so the single ValorParam call below binds both
            // comparisons.
            IDbCommand cmdSQL = Motor.CrearCommand(cnBD);

            cmdSQL.CommandText = "Select VinculacionDet from VinculacionDet_TPP where NumVinculacion = " + Motor.CrearParam(cmdSQL, "NumVinculacion") +
                                    " and FechaIni <=" + Motor.CrearParam(cmdSQL, "Fecha") + " and (FechaFin>=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
            Motor.ValorParam(cmdSQL, "NumVinculacion", NumVinculacion); Motor.ValorParam(cmdSQL, "Fecha", Fecha);

            // -1 is passed as the no-row result, which the check below turns into an
            // ApplicationException carrying both inputs; the cast expects the column to come back
            // as decimal.
            iVinculacionDet = (decimal)Motor.LeerEscalar(cmdSQL, decimal.MinusOne);
            cmdSQL.Dispose();
            if (iVinculacionDet == decimal.MinusOne)
                throw new ApplicationException(String.Format("No existe vinculacion detalle. NumVinculacion={0} Fecha={1}", NumVinculacion, Fecha));

            return iVinculacionDet;
        }

        /// <summary>
        /// Busca la Fecha de Ingreso de Nomina para la vinculación
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación</param>
        public object ObtenerFechaIngresoNomina(decimal NumVinculacion)
        {
            object dFecha;
            IDbCommand cmdSQL = Motor.CrearCommand(cnBD);

            cmdSQL.CommandText = " Select FechaIngresoNomina from Vinculacion_TPP Where NumVinculacion=" + Motor.CrearParam(cmdSQL, "NumVinculacion");
            Motor.ValorParam(cmdSQL, "NumVinculacion", NumVinculacion);

            // DBNull.Value comes back when the vinculación has no row, so callers get an object
            // and must test for DBNull before treating it as a date.
            dFecha = Motor.LeerEscalar(cmdSQL, DBNull.Value);
            cmdSQL.Dispose();

            return dFecha;
        }

        /// <summary>
        /// Busca la frecuencia que le corresponde a un periodo de vinculacion
        /// </summary>
        /// <param name="NumVinculacion">Número de la vinculación</param>
        /// <param name="Fecha">Fecha dentro del rango del periodo</param>
        /// <param name="FrecFechaIni">Fecha de Inicial del rango del periodo</param>
        /// <param name="FrecFechaFin">Fecha de Final del rango del periodo</param>
        /// <param name="FrecDias">Número de días del periodo</param>
        /// <param name="FrecEsCalendario">El periodo usa el algoritmo para calcular días dependiendo</param>
        public void VinculacionDetFrecuencia(decimal NumVinculacion, DateTime Fecha, ref DateTime FrecFechaIni, ref DateTime FrecFechaFin, ref int FrecDias, ref string FrecEsCalendario)
        {
            IDbCommand cmdSQL = Motor.CrearCommand(cnBD);

            // Joins the detail row valid on Fecha (same range test as VinculacionDetFecha) to its
            // frequency, but returns the frequency's own FechaIni and FechaFin, which describe a
            // reference period that may lie before Fecha; FraccionarPorCantidad and
            // FraccionarPorFecha step forward from it.
            cmdSQL.CommandText =
                "Select F.FechaIni,F.FechaFin,Dias,EsCalendario from VinculacionDet_TPP VD,Frecuencia_TCL F where VD.CodFrecuencia = F.CodFrecuencia and NumVinculacion = " +
                Motor.CrearParam(cmdSQL, "NumVinculacion") + " and VD.FechaIni <=" + Motor.CrearParam(cmdSQL, "Fecha") + " and (VD.FechaFin>=" +
                Motor.NombreParam("Fecha") + " or VD.FechaFin is null)";
            Motor.ValorParam(cmdSQL, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(cmdSQL, "Fecha", Fecha);
            // A data reader needs an open connection, unlike the scalar reads; the finally block
            // closes it so the instance can serve the next call.
            cnBD.Open();

            try
            {
                IDataReader drwConsulta = Motor.EjecutarReader(cmdSQL);

                // Only the first matching row is read. When none matches, the ref arguments keep
                // the caller's values and an ApplicationException is raised; the finally block
                // still disposes the command and closes the connection.
                if (drwConsulta.Read())
                {
                    // The direct casts need FechaIni, FechaFin and EsCalendario to hold values,
                    // since a DBNull would make them throw; Dias goes through Convert.ToInt32,
                    // which accepts any numeric column type.
                    FrecFechaIni = (DateTime)drwConsulta["FechaIni"];
                    FrecFechaFin = (DateTime)drwConsulta["FechaFin"];
                    FrecDias = Convert.ToInt32(drwConsulta["Dias"]);
                    FrecEsCalendario = (string)drwConsulta["EsCalendario"];
                }
                else
                    throw new ApplicationException(String.Format("No se encuentra informacion en funcion VinculacionDetFrecuencia. NumVinculacion={0} Fecha={1}", NumVinculacion, Fecha));

                // The reader is released before the finally block closes the connection beneath
                // it.
                drwConsulta.Dispose();
                drwConsulta.Close();
            }
            finally
            {
                cmdSQL.Dispose();
                cnBD.Close();
            }
        }

        /// <summary>
        /// Busca la regla definida para el concepto
        /// </summary>
        /// <param name="CodConcepto">código del concepto para el cual se quiere la informacion</param>
        public void ReglaValidacion(string CodConcepto, ref string Posfijo, ref string MensajeError)
        {
            IDbCommand cmdSQL;

            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Follows the concept to its validation rule through CodReglaValidacion and
                // returns that rule's suffix and error message.
                cmdSQL.CommandText =
                    "Select RV.Posfijo,RV.MensajeError from Concepto_TCL C,ReglaValidacion_TCL RV where C.CodReglaValidacion = RV.CodReglaValidacion and CodConcepto = " +
                    Motor.CrearParam(cmdSQL, "CodConcepto");

                Motor.ValorParam(cmdSQL, "CodConcepto", CodConcepto);
                cnBD.Open();

                try
                {
                    // Posfijo is reset before reading so a concept without a rule yields an empty
                    // suffix, while MensajeError keeps whatever value the caller passed in.
                    Posfijo = "";
                    IDataReader drwConsulta = Motor.EjecutarReader(cmdSQL);

                    if (drwConsulta.Read())
                    {
                        // The string casts require both rule columns to hold text; a DBNull in
                        // either would throw.
                        Posfijo = (string)drwConsulta["Posfijo"];
                        MensajeError = (string)drwConsulta["MensajeError"];
                    }
                    drwConsulta.Dispose();
                    drwConsulta.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Busca si el empleado esta activo
        /// </summary>
        /// <param name="dCodEmpleado">código del empleado</param>

        public bool EsEmpleadoActivo(decimal dCodEmpleado)
        {
            decimal dCon;
            IDbCommand cmdSQL;
            cmdSQL = Motor.CrearCommand(cnBD);

            // Only employees flagged Activo='S' return a row; a missing or inactive employee
            // yields the -1 default and so false below.
            cmdSQL.CommandText = "Select CodEmpleado from Empleado_TPP where Activo='S' and CodEmpleado = " + Motor.CrearParam(cmdSQL, "CodEmpleado");
            Motor.ValorParam(cmdSQL, "CodEmpleado", dCodEmpleado);
            dCon = (decimal)Motor.LeerEscalar(cmdSQL, decimal.MinusOne);

            cmdSQL.Dispose();

            if (dCon == decimal.MinusOne)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Busca la vinculación actual del empleado
        /// </summary>
        /// <param name="dCodEmpleado">código del empleado</param>
        public decimal ObtieneVinculacionActual(decimal dCodEmpleado)
        {
            decimal dCon;
            IDbCommand cmdSQL;
            cmdSQL = Motor.CrearCommand(cnBD);

            // Returns the NumVinculacion of a state-1 vinculación of the employee, or -1 when
            // there is none.
            cmdSQL.CommandText = "Select NumVinculacion from Vinculacion_TPP where CodVinculacionEstado=1 and CodEmpleado = " + Motor.CrearParam(cmdSQL, "CodEmpleado");
            Motor.ValorParam(cmdSQL, "CodEmpleado", dCodEmpleado);
            dCon = (decimal)Motor.LeerEscalar(cmdSQL, decimal.MinusOne);

            cmdSQL.Dispose();
            return dCon;
        }

        /// <summary>
        /// Busca la vinculación actual del empleado por empleado
        /// </summary>
        /// <param name="dCodEmpleado">código del empleado</param>
        public decimal ObtieneVinculacionActual2(decimal dCodEmpleado)
        {
            decimal dCon;
            // Configuration 6009 supplies the CodSituacionLaboral values excluded below; with the
            // default "0" the filter becomes NOT IN(0). The value is placed into the SQL text as
            // is, so it must already read as a comma-separated list valid inside an IN clause.
            string SituacionNoActivas = Motor.LeerConfiguracion(6009, "0");
            IDbCommand cmdSQL;
            cmdSQL = Motor.CrearCommand(cnBD);

            // Among the employee's state-1 vinculaciones, keeps the one with the latest
            // FECHAINGRESOEMPRESA, skips ORIGEN 6 and requires a TIPOREG 2 detail whose labour
            // situation is not excluded. The employee parameter is created inside the subquery and
            // reused by name in the outer filter; -1 comes back when nothing qualifies.
            cmdSQL.CommandText = @"Select  
                                V.NUMVINCULACION 
                                from 
                                Vinculacion_TPP V 
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION 
                                where 
                                V.CodVinculacionEstado = 1 
                                AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODVINCULACIONESTADO = 1 AND V2.CODEMPLEADO =" + Motor.CrearParam(cmdSQL, "CodEmpleado") + @") 
                                AND(V.ORIGEN IS NULL OR V.ORIGEN != 6) 
                                AND VD.CODSITUACIONLABORAL NOT IN("+ SituacionNoActivas.ToString() + @") 
                                AND VD.TIPOREG = 2 
                                and V.CodEmpleado =" + Motor.NombreParam("CodEmpleado"); 
            Motor.ValorParam(cmdSQL, "CodEmpleado", dCodEmpleado);
            dCon = (decimal)Motor.LeerEscalar(cmdSQL, decimal.MinusOne);

            cmdSQL.Dispose();
            return dCon;
        }


        /// <summary>
        /// Busca la vinculación actual del empleado para ver si existe mas de una actica
        /// </summary>
        /// <param name="dCodEmpleado">código del empleado</param>
        public bool ExisteUnicaVinculacionActiva(decimal dCodEmpleado)
        {
            decimal dCon;
            dCon = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                cmdSQL.CommandText = "Select count(*) from Vinculacion_TPP where CodVinculacionEstado=1 and CodEmpleado = " + Motor.CrearParam(cmdSQL, "CodEmpleado");
                Motor.ValorParam(cmdSQL, "CodEmpleado", dCodEmpleado);
                // Reads count(*) without a default and parses its text, which accepts whatever
                // numeric type the provider returns for a count.
                dCon = decimal.Parse(Motor.LeerEscalar(cmdSQL).ToString());
            }
            // Exactly one active vinculación gives true; zero, or two and more, give false.
            if (dCon == 1) //Solo tiene una vinculación activa
                return true;
            else
                return false;
        }

        /// <summary>
        /// Busca la vinculación actual del empleado para ver si existe mas de una actica por la comlumna empleado
        /// </summary>
        /// <param name="dCodEmpleado">código del empleado</param>
        public bool ExisteUnicaVinculacionActiva2(decimal dCodEmpleado)
        {
            decimal dCon;
            dCon = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Same selection as ObtieneVinculacionActual2 without the labour-situation filter,
                // but it counts joined rows: a vinculación with two TIPOREG 2 detail rows counts 2
                // and so yields false below.
                cmdSQL.CommandText = @"Select 
                                count(*) 
                                from
                                Vinculacion_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                where
                                V.CodVinculacionEstado = 1
                                AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODVINCULACIONESTADO = 1 AND V2.CODEMPLEADO =" + Motor.CrearParam(cmdSQL, "CodEmpleado") + @") 
                                AND(V.ORIGEN IS NULL OR V.ORIGEN != 6)
                                AND VD.TIPOREG = 2
                                and V.CodEmpleado =" + Motor.NombreParam("CodEmpleado"); 
                Motor.ValorParam(cmdSQL, "CodEmpleado", dCodEmpleado);
                dCon = decimal.Parse(Motor.LeerEscalar(cmdSQL).ToString());
            }
            if (dCon == 1) //Solo tiene una vinculación activa
                return true;
            else
                return false;
        }


        /// <summary>
        /// Obtener Situación Laboral de la  Vinculación Actual
        /// </summary>
        /// <param name="CodEmpelado">Código del empleado</param>
        /// <returns>Retorna la Situación Laboral de la Vinculación</returns>
        public string ObtenerSituacionLaboral(decimal CodEmpelado)
        {
            string dato = "";
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Returns the SITUACIONLABORAL text for the TIPOREG 2 detail of the employee's
                // latest state-1 vinculación with ORIGEN 6 excluded, using the same selection as
                // ObtieneVinculacionActual2 but with no situation filter.
                cmdSQL.CommandText = @"SELECT
                                    EVROLIN.SITUACIONLABORAL
                                    FROM
                                    VINCULACIONDET_TPP VD
                                    INNER JOIN SITUACIONLABORAL_TPP EVROLIN ON EVROLIN.CODSITUACIONLABORAL = VD.CODSITUACIONLABORAL
                                    INNER JOIN VINCULACION_TPP V ON VD.NUMVINCULACION = V.NUMVINCULACION 
                                    WHERE 1=1
                                    AND V.CodVinculacionEstado = 1 
                                    AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODVINCULACIONESTADO = 1 AND V2.CODEMPLEADO =" + Motor.CrearParam(cmdSQL, "CodEmpelado") +@") 
                                    AND V.CODEMPLEADO=" + Motor.NombreParam("CodEmpelado") + @"
                                    AND(V.ORIGEN IS NULL OR V.ORIGEN != 6)
                                    AND VD.TIPOREG = 2";


                Motor.ValorParam(cmdSQL, "CodEmpelado", CodEmpelado);
                // An empty string is the result when no vinculación qualifies.
                dato = Motor.LeerEscalar(cmdSQL, "").ToString();
            }
            return dato;
        }

        /// <summary>
        /// Busca si el empleado tiene vinculacion activa
        /// </summary>
        /// <param name="dCodEmpleado">Código del Empleado</param>
        public decimal ValidarVinculaciones(decimal dCodEmpleado)
        {
            decimal Valor;
            Valor = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Returns the number of state-1 vinculaciones rather than a flag, so callers can
                // tell none (0) from several (2 or more).
                cmdSQL.CommandText = @"SELECT COUNT(1)
                                FROM VINCULACION_TPP V 
                                WHERE V.CODVINCULACIONESTADO = 1
                                and V.CodEmpleado =" + Motor.CrearParam(cmdSQL, "CodEmpleado");

                Motor.ValorParam(cmdSQL, "CodEmpleado", dCodEmpleado);
                Valor = decimal.Parse(Motor.LeerEscalar(cmdSQL).ToString());
            }

            return Valor;
        }


        /// <summary>
        /// Returns the highest CODNOMINA among estado 'H' liquidation rows of the vinculación dated
        /// between FechaIni and FechaFin (both ends included by BETWEEN) and tied to a
        /// process-detail row with CODPROCESO 1. A result of 0 means none, which
        /// ObtenerDiponibilidadCupo tests before summing.
        /// </summary>
        public decimal ObtenerUltimaNomina(decimal dNumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {

            decimal dNomina;
            dNomina = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Both dates are bound through the CrearParam overload that takes the value, so
                // only NumVinculacion needs its own ValorParam call.
                cmdSQL.CommandText =
                   @"SELECT MAX(l.codnomina)
                            FROM liquidacion_tcl l,
                              procesoliquidaciondet_tcl pl
                            WHERE pl.codnomina = l.codnomina
                            AND l.numvinculacion = " + Motor.CrearParam(cmdSQL, "NumVinculacion") + @"
                            AND L.FECHANOMINA BETWEEN " + Motor.CrearParam(cmdSQL, "FECHAINI", FechaIni) + " AND +" + Motor.CrearParam(cmdSQL, "FECHAFIN", FechaFin) + @"
                            AND pl.codproceso = 1
                            AND l.estado = 'H'";
                Motor.ValorParam(cmdSQL, "NumVinculacion", dNumVinculacion);
                // 0 is passed as the no-row result and the value is parsed from its text, so any
                // numeric type returned for MAX is accepted.
                dNomina = decimal.Parse(Motor.LeerEscalar(cmdSQL, 0).ToString());
            }

            return dNomina;

        }

        /// <summary>
        /// Turns configuration 6044 into a quoted list for an SQL IN clause. A value containing
        /// commas is split, each code trimmed and quoted, and the pieces joined with ", ": A, B
        /// becomes 'A', 'B'. A single code without quotes is wrapped: DISPO becomes 'DISPO'.
        /// Anything else, such as the already quoted default, is returned unchanged.
        /// </summary>
        public string ObtenerConceptosDisponibilidadCupo()
        {

            string sConceptos, Conceptos;

            string sParametroCodConceptos = Motor.LeerConfiguracion(6044, "'DISPO'");

            if (sParametroCodConceptos.Contains(","))
            {
                string[] Concepto = sParametroCodConceptos.Split(',');
                sConceptos = string.Empty;
                for (int i = 0; i < Concepto.Length; i++)
                {
                    sConceptos += "'" + Concepto[i].Trim() + "'";
                    // A separator follows every item but the last, so no trailing comma is left in
                    // the list.
                    if (i < Concepto.Length - 1)
                        sConceptos += ", ";
                }
            }
            else if (!sParametroCodConceptos.Contains("'"))
                sConceptos = "'" + sParametroCodConceptos + "'";

            else
                sConceptos = sParametroCodConceptos;

            return sConceptos;

        }

        /// <summary>
        /// Sums VALOR of the configured cupo concepts within the last qualifying payroll of the
        /// vinculación in the date range.
        /// </summary>
        public decimal ObtenerDiponibilidadCupo(decimal dNumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {

            decimal Valor, dNomina;
            Valor = 0;
            dNomina = ObtenerUltimaNomina(dNumVinculacion, FechaIni, FechaFin);

            // No payroll in the range leaves nothing to sum, so 0 is returned without running the
            // second query.
            if (dNomina == 0)
                return 0;

            string sConceptos = ObtenerConceptosDisponibilidadCupo();
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // The concept list is written into the SQL text because an IN list cannot be bound
                // as one parameter, while the nómina and vinculación are bound. 0 is passed to
                // LeerEscalar as the result to use when the read yields nothing.
                cmdSQL.CommandText =
                   @"(SELECT 
                                SUM(VALOR) 
                                FROM 
                                LIQUIDACION_TCL 
                                WHERE 
                                CODNOMINA = " + Motor.CrearParam(cmdSQL, "CodNomina") + @" 
                                AND NUMVINCULACION = " + Motor.CrearParam(cmdSQL, "NumVinculacion") + @" 
                                AND CodConcepto IN (" + sConceptos + ")) ";

                Motor.ValorParam(cmdSQL, "CodNomina", dNomina);
                Motor.ValorParam(cmdSQL, "NumVinculacion", dNumVinculacion);
                Valor = decimal.Parse(Motor.LeerEscalar(cmdSQL, 0).ToString());
            }

            return Valor;

        }

        /// <summary>
        /// Unlike ObtenerDiponibilidadCupo it is not limited to one payroll: it sums the configured
        /// concepts over every liquidation row of the vinculación whose FECHA lies between the two
        /// bounds, inclusive. The bounds are taken as object and bound as given, the same type
        /// FechaInicioFrecuencia and FechaFinFrecuencia return.
        /// </summary>
        public decimal ObtenerDiponibilidadCupoActual(decimal dNumVinculacion, object FechaIniFrec, object FechaFinFrec)
        {

            decimal Valor;
            Valor = 0;

            string sConceptos = ObtenerConceptosDisponibilidadCupo();
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {

                cmdSQL.CommandText =
                   @"(SELECT 
                                SUM(VALOR) 
                                FROM 
                                LIQUIDACION_TCL 
                                WHERE 
                                1=1
                                AND FECHA BETWEEN " + Motor.CrearParam(cmdSQL, "FechaIni") + " AND " + Motor.CrearParam(cmdSQL, "FechaFin") + @"
                                AND NUMVINCULACION = " + Motor.CrearParam(cmdSQL, "NumVinculacion") + @" 
                                AND CodConcepto IN (" + sConceptos + ")) ";

                Motor.ValorParam(cmdSQL, "FechaIni", FechaIniFrec);
                Motor.ValorParam(cmdSQL, "FechaFin", FechaFinFrec);
                Motor.ValorParam(cmdSQL, "NumVinculacion", dNumVinculacion);
                Valor = decimal.Parse(Motor.LeerEscalar(cmdSQL, 0).ToString());
            }

            return Valor;

        }

        /// <summary>
        /// Busca el credito o embargo especial que le corresponde a un tercero
        /// </summary>
        /// <param name="dNit">Número de nit del tercero</param>
        /// <param name="iDV">Dígito de verificiación del nit del tercero</param>
        /// <param name="sCodConcepto">Código del concepto genérico que representa el tercero</param>
        public decimal ObtieneTerceroConcepto(decimal dNit, int iDV, string sCodConcepto)
        {
            decimal dCon;
            IDbCommand cmdSQL = Motor.CrearCommand(cnBD);

            // Returns the CodTercero tied to concept sCodConcepto only when that third party's Nit
            // and DV both match; otherwise -1.
            cmdSQL.CommandText = "Select C.CodTercero from Concepto_TCL C,Terceros_TCL T where C.CodTercero = T.CodTercero and Nit= " +
                Motor.CrearParam(cmdSQL, "Nit") + " and DV=" + Motor.CrearParam(cmdSQL, "DV") + " and CodConcepto=" + Motor.CrearParam(cmdSQL, "CodConcepto");
            Motor.ValorParam(cmdSQL, "Nit", dNit);
            Motor.ValorParam(cmdSQL, "DV", iDV);
            Motor.ValorParam(cmdSQL, "CodConcepto", sCodConcepto);
            dCon = (decimal)Motor.LeerEscalar(cmdSQL, decimal.MinusOne);

            cmdSQL.Dispose();

            return dCon;
        }

        /// <summary>
        /// Busca si una vinculación esta activa
        /// </summary>
        /// <param name="NumVinculacion">Número de la Vinculación</param>
        public bool VinculacionActiva(decimal NumVinculacion)
        {
            decimal Estado;

            using (IDbCommand cmdSQL = Motor.CrearCommand(cnBD))
            {
                // The value overload of CrearParam binds NumVinculacion directly. State 1 counts
                // as active, and 2 is passed as the no-row result, so an unknown vinculación reads
                // as inactive.
                cmdSQL.CommandText = "Select CodVinculacionEstado From Vinculacion_TPP Where NumVinculacion=" +
                    Motor.CrearParam(cmdSQL, "NumVinculacion", NumVinculacion);

                Estado = (decimal)Motor.LeerEscalar(cmdSQL, 2m);

                if (Estado == decimal.One)
                    return true;

                return false;
            }
        }

     
        /// <summary>
        /// Busca si la fecha de Inicio de la frecuencia
        /// </summary>
        /// <param name="NumVinculacion">Número de la Vinculación</param>
        public object FechaInicioFrecuencia(decimal NumVinculacion)
        {
            object FechaInicio;
            using (IDbCommand cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Takes the FechaIni of the frequency attached to the vinculación's TIPOREG 2
                // detail row, with no date filter unlike VinculacionDetFrecuencia; DBNull.Value
                // comes back when no such row exists.
                cmdSQL.CommandText = "Select F.FechaIni from VinculacionDet_TPP V, Frecuencia_TCL F " +
                                     "where V.TipoReg=2 and V.CodFrecuencia=F.CodFrecuencia  and NumVinculacion="+ Motor.CrearParam(cmdSQL, "NumVinculacion");

                Motor.ValorParam(cmdSQL, "NumVinculacion", NumVinculacion);
                FechaInicio = Motor.LeerEscalar(cmdSQL, DBNull.Value);
            }

            return FechaInicio;
        }

        /// <summary>
        /// Busca si la fecha de Inicio de la frecuencia
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        /// <param name="NumVinculacion">Número de la Vinculación</param>
        public object FechaInicioFrecuencia(decimal CodEmpleado, decimal NumVinculacion)
        {
            object FechaInicio;
            using (IDbCommand cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Runs the same lookup as the one-argument overload, keyed on NumVinculacion, and
                // likewise returns DBNull.Value when nothing matches.
                cmdSQL.CommandText = "Select F.FechaIni from VinculacionDet_TPP V, Frecuencia_TCL F " +
                                     "where V.TipoReg=2 and V.CodFrecuencia=F.CodFrecuencia  and NumVinculacion=" + Motor.CrearParam(cmdSQL, "NumVinculacion");

                Motor.ValorParam(cmdSQL, "NumVinculacion", NumVinculacion);
                FechaInicio = Motor.LeerEscalar(cmdSQL, DBNull.Value);
            }

            return FechaInicio;
        }

        /// <summary>
        /// Fracciona un rango por una cantidad de días. 
        /// </summary>
        /// <param name="NumVinculacion">Número de la Vinculación</param>
        /// <param name="FechaIni">Fecha Inicicial. Obligatorio.</param>
        /// <param name="Valor">Valor que representa una cantidad de tiempo</param>
        public CL.Modelo.UtilCLDs.FraccionFechaDataTable FraccionarPorCantidad(decimal NumVinculacion, DateTime FechaIni, int Valor)
        {
            // These defaults stand only until VinculacionDetFrecuencia fills them; it throws when
            // the vinculación has no detail valid on FechaIni, so the loops below always start
            // from a real frequency period.
            int FrecDias = 1;
            DateTime FrecFechaIni = FechaIni;
            DateTime FrecFechaFin = FechaIni, Aux;
            string FrecEsCalendario = "N";
            int RestarDias, DiasMes;

            // A separate UtilCLBD, with its own connection, reads the frequency and is disposed
            // right after the call.
            using (UtilCLBD bd = new UtilCLBD(Motor))
            {
                bd.VinculacionDetFrecuencia(NumVinculacion, FechaIni, ref FrecFechaIni, ref FrecFechaFin, ref FrecDias, ref FrecEsCalendario);
            }

            // Each row added to this table carries a fraction's start date, end date and day
            // count, in the order passed to AddFraccionFechaRow.
            CL.Modelo.UtilCLDs.FraccionFechaDataTable tbDatos = new CL.Modelo.UtilCLDs.FraccionFechaDataTable();

            // The stepping loop below only moves forward, so a FechaIni before the reference
            // period could never be reached and is rejected.
            if (FechaIni < FrecFechaIni)
                throw new Exception("Fecha no puede ser menor a fecha inicial de frecuencia en FraccionarPorCantidad");

            // Advances period by period from the reference one until a period contains FechaIni. A
            // calendar frequency (EsCalendario 'S') ends each period FrecDias - 1 days after its
            // start; otherwise SumaDias30 gives the end. Example with 'S', 15 days and reference
            // Jan 1–Jan 15: for FechaIni Jan 20 one step gives Jan 16–Jan 30.
            while (!(FrecFechaIni <= FechaIni && FrecFechaFin >= FechaIni))
            {
                FrecFechaIni = FrecFechaFin.AddDays(1);

                if (FrecEsCalendario == "S")
                    FrecFechaFin = FrecFechaIni.AddDays(FrecDias - 1);
                else
                    FrecFechaFin = EVROLIN.HG.Comun.Fecha.SumaDias30(FrecFechaIni, FrecDias);
            }

            // The first fraction starts on FechaIni itself, so the first period is partial: Jan
            // 20–Jan 30 in the example.
            FrecFechaIni = FechaIni;

            // Each pass consumes one frequency period and takes its days off Valor; a Valor of 0
            // or less returns an empty table.
            while (Valor > 0)
            {
                // Calendar frequencies count the range with both ends included, so Jan 20–Jan 30
                // gives 11; other frequencies use DiferenciaDias.
                if (FrecEsCalendario == "S")
                    RestarDias = EVROLIN.HG.Comun.Fecha.DateDiff("d", FrecFechaIni, FrecFechaFin) + 1;
                else
                    RestarDias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(FrecFechaIni, FrecFechaFin);

                // When the period holds more days than remain, it is cut to the remaining Valor
                // days, counted as calendar days from the period start.
                if (RestarDias > Valor)
                {
                    RestarDias = Convert.ToInt32(Valor);
                    FrecFechaFin = FrecFechaIni.AddDays(Valor - 1);
                }

                // A period that crosses a month end is split into a row up to the last day of the
                // start month and a rest starting on the 1st. Continuing with Valor 20: after Jan
                // 20–Jan 30 (11), 9 remain; Jan 31–Feb 14 is cut to Jan 31–Feb 8 and split into
                // Jan 31 (1) and Feb 1–Feb 8 (8).
                if (FrecFechaIni.Month != FrecFechaFin.Month)
                {
                    Aux = EVROLIN.HG.Comun.Fecha.UltimoDiaMes(FrecFechaIni);

                    if (FrecEsCalendario == "S")
                        DiasMes = EVROLIN.HG.Comun.Fecha.DateDiff("d", FrecFechaIni, Aux) + 1;
                    else
                        DiasMes = EVROLIN.HG.Comun.Fecha.DiferenciaDias(FrecFechaIni, Aux);

                    tbDatos.AddFraccionFechaRow(FrecFechaIni, Aux, DiasMes);

                    FrecFechaIni = Aux.AddDays(1);
                    // Both counters drop by the days already written, so the row below carries
                    // only the remainder and Valor stays in step with the rows.
                    Valor -= DiasMes;
                    RestarDias -= DiasMes;
                }

                tbDatos.AddFraccionFechaRow(FrecFechaIni, FrecFechaFin, RestarDias);

                Valor -= RestarDias;

                // The next period starts the day after this one ends and gets its end by the same
                // rule as the stepping loop.
                FrecFechaIni = FrecFechaFin.AddDays(1);

                if (FrecEsCalendario == "S")
                    FrecFechaFin = FrecFechaIni.AddDays(FrecDias - 1);
                else
                    FrecFechaFin = EVROLIN.HG.Comun.Fecha.SumaDias30(FrecFechaIni, FrecDias);
            }

            // Fractions come out in date order, and their day counts add up to the requested Valor
            // because the last period is capped to what remains.
            return tbDatos;
        }

        /// <summary>
        /// Fracciona un rango por otras fechas generando un nuevo rango.
        /// </summary>
        /// <param name="NumVinculacion">Número de la Vinculación</param>
        /// <param name="FechaIni">Fecha Inicicial. Obligatorio.</param>
        /// <param name="FechaFin">Fecha Final. Obligatorio.</param>
        public CL.Modelo.UtilCLDs.FraccionFechaDataTable FraccionarPorFecha(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin,DateTime? fechaIniFrecuencia =null,DateTime? fechaFinFrecuencia =null)
        {
            int FrecDias = 1;
            DateTime FrecFechaIni = FechaIni;
            DateTime FrecFechaFin = FechaIni, Aux;
            string FrecEsCalendario = "N";
            int RestarDias, DiasMes;

            using (UtilCLBD bd = new UtilCLBD(Motor))
            {
                bd.VinculacionDetFrecuencia(NumVinculacion, FechaIni, ref FrecFechaIni, ref FrecFechaFin, ref FrecDias, ref FrecEsCalendario);
                // The optional arguments replace the reference period returned by the lookup,
                // while FrecDias and FrecEsCalendario still come from the vinculación's frequency;
                // the lookup runs, and can throw, even when both overrides are given.
                if (fechaIniFrecuencia != null)
                    FrecFechaIni = (DateTime)fechaIniFrecuencia;

                if (fechaFinFrecuencia != null)
                    FrecFechaFin = (DateTime)fechaFinFrecuencia;
            }

            CL.Modelo.UtilCLDs.FraccionFechaDataTable tbDatos = new CL.Modelo.UtilCLDs.FraccionFechaDataTable();

            // Same forward-only check as FraccionarPorCantidad, applied after any override.
            if (FechaIni < FrecFechaIni)
                throw new Exception("Fecha no puede ser menor a fecha inicial de frecuencia en FraccionarPorCantidad");

            // Steps to the period containing FechaIni exactly as FraccionarPorCantidad does.
            while (!(FrecFechaIni <= FechaIni && FrecFechaFin >= FechaIni))
            {
                FrecFechaIni = FrecFechaFin.AddDays(1);

                if (FrecEsCalendario == "S")
                    FrecFechaFin = FrecFechaIni.AddDays(FrecDias - 1);
                else
                    FrecFechaFin = EVROLIN.HG.Comun.Fecha.SumaDias30(FrecFechaIni, FrecDias);
            }

            FrecFechaIni = FechaIni;

            // Covers FechaIni through FechaFin inclusive; a FechaFin earlier than FechaIni yields
            // an empty table.
            while (FrecFechaIni <= FechaFin)
            {
                // The last period is clamped to FechaFin. Example with 'S', 15 days, period Jan
                // 16–Jan 30, FechaIni Jan 20 and FechaFin Feb 5: Jan 20–Jan 30 (11), then Jan
                // 31–Feb 14 clamped to Feb 5 and split into Jan 31 (1) and Feb 1–Feb 5 (5); the
                // next start, Feb 6, ends the loop.
                if (FrecFechaFin > FechaFin)
                    FrecFechaFin = FechaFin;

                if (FrecEsCalendario == "S")
                    RestarDias = EVROLIN.HG.Comun.Fecha.DateDiff("d", FrecFechaIni, FrecFechaFin) + 1;
                else
                    RestarDias = EVROLIN.HG.Comun.Fecha.DiferenciaDias(FrecFechaIni, FrecFechaFin);

                if (FrecFechaIni.Month != FrecFechaFin.Month)
                {
                    Aux = EVROLIN.HG.Comun.Fecha.UltimoDiaMes(FrecFechaIni);

                    if (FrecEsCalendario == "S")
                        DiasMes = EVROLIN.HG.Comun.Fecha.DateDiff("d", FrecFechaIni, Aux) + 1;
                    else
                        DiasMes = EVROLIN.HG.Comun.Fecha.DiferenciaDias(FrecFechaIni, Aux);

                    tbDatos.AddFraccionFechaRow(FrecFechaIni, Aux, DiasMes);

                    FrecFechaIni = Aux.AddDays(1);
                    // Only the part of the period after the month split goes into the second row.
                    RestarDias -= DiasMes;
                }

                tbDatos.AddFraccionFechaRow(FrecFechaIni, FrecFechaFin, RestarDias);

                // Periods follow each other without gaps, so the rows cover the whole requested
                // range in date order.
                FrecFechaIni = FrecFechaFin.AddDays(1);

                if (FrecEsCalendario == "S")
                    FrecFechaFin = FrecFechaIni.AddDays(FrecDias - 1);
                else
                    FrecFechaFin = EVROLIN.HG.Comun.Fecha.SumaDias30(FrecFechaIni, FrecDias);
            }

            return tbDatos;
        }

        /// <summary>
        /// Buscar si existe valor en el campo numero de acto administrativo
        /// </summary>
        /// <param name="dNumVinculacion">Número de la Vinculación</param>
        /// <param name="sDato">Número del acto administrativo</param>
        public bool ValidarActoAdmistrativoNumero(decimal dNumVinculacion, string sDato)
        {
            decimal Valor;
            IDbCommand cmdSQL;
            Valor = 0;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // True when a NOVOCASIONAL_TCL row of this vinculación carries act number sDato;
                // the joins also require the vinculación and its employee to exist. SELECT 1 gives
                // 1 on any match, and '0' is the no-row result, read as false.
                cmdSQL.CommandText =
                    @"SELECT 1
                                    FROM NOVOCASIONAL_TCL NOV
                                    INNER JOIN VINCULACION_TPP VIN ON NOV.NUMVINCULACION=VIN.NUMVINCULACION
                                    INNER JOIN EMPLEADO_TPP EMP ON VIN.CODEMPLEADO=EMP.CODEMPLEADO
                                    WHERE VIN.NUMVINCULACION =" + Motor.CrearParam(cmdSQL, "NumVinculacion") + @" 
                                    AND NOV.ACTOADMINISTRATIVONUMERO =" + Motor.CrearParam(cmdSQL, "sDato");
                Motor.ValorParam(cmdSQL, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(cmdSQL, "sDato", sDato);
                Valor = decimal.Parse(Motor.LeerEscalar(cmdSQL, "0").ToString());
            }
            if (Valor == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Obtiene el código del turno laboral según el origen del dato
        /// </summary>
        /// <param name="sDato">Dato del turno</param>
        /// <param name="Origen">Origen del dato</param>
        public decimal HomologacionTurno(string sDato, decimal Origen)
        {
            decimal CodTurno;
            CodTurno = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Only Origen 6 goes to the database, mapping sDato through ALIASNUMERO_FRH with
                // the 'TURNOLABORAL' key under the owner prefix from Motor.Sql.Owner(). For other
                // origins a numeric sDato is returned straight away as the code.
                if (Origen == 6)
                {
                    cmdSQL.CommandText = @"SELECT " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('TURNOLABORAL'," + Motor.CrearParam(cmdSQL, "Dato") + ") AS TURNO";
                    Motor.ValorParam(cmdSQL, "Dato", sDato);
                }
                else if (decimal.TryParse(sDato, out CodTurno))
                    return CodTurno;

                // Oracle requires a FROM clause on every SELECT, so the function call is read from
                // DUAL there; other providers accept the bare SELECT.
                if (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient && Origen == 6)
                    cmdSQL.CommandText += " FROM DUAL";

                // -1 is the result when the read yields nothing; the text is parsed, so the
                // function must return a number.
                CodTurno = decimal.Parse(Motor.LeerEscalar(cmdSQL, "-1").ToString());
            }
            return CodTurno;

        }

        /// <summary>
        /// Metodo para validar el tipoActoAdministrativo
        /// </summary>
        /// <param name="sDato">Código del acto administrativo</param>
        public decimal TipoActoAdministrativo(string sDato)
        {
            decimal CodActoAdmin;
            CodActoAdmin = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Returns the code as a decimal when sDato exists in ACTOADMINISTRATIVO_TH, or
                // -100 when it does not; the stored code must parse as a number.
                cmdSQL.CommandText =
                   @"
                                     SELECT 
                                     CAM.CODACTOADMINISTRATIVO
                                     FROM ACTOADMINISTRATIVO_TH CAM
                                     WHERE CAM.CODACTOADMINISTRATIVO =" + Motor.CrearParam(cmdSQL, "sDato");
                Motor.ValorParam(cmdSQL, "sDato", sDato);
                CodActoAdmin = decimal.Parse(Motor.LeerEscalar(cmdSQL, "-100").ToString());
            }

            return CodActoAdmin;

        }
        /// <summary>
        /// Busca a los empleados con los actos administrativos
        /// </summary>
        /// <param name="CodActoAdministrativo">Código del acto administrativo</param>
        /// <param name="ActoAdministrativoNumero">Número del acto administrativo</param>
        public bool ValidarTipoActoAdministrativo(string CodActoAdministrativo, string ActoAdministrativoNumero)
        {
            decimal Valor;
            Valor = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // True when any NOVOCASIONAL_TCL row, of any vinculación, has this act code and
                // number; the join only requires that vinculación to exist. '0' is the no-row
                // result.
                cmdSQL.CommandText =
                    @"SELECT 1
                                    FROM NOVOCASIONAL_TCL NOV
                                    INNER JOIN VINCULACION_TPP VIN ON NOV.NUMVINCULACION = VIN.NUMVINCULACION
                                    WHERE NOV.CODACTOADMINISTRATIVO = " + Motor.CrearParam(cmdSQL, "CodActoAdministrativo") + @" AND 
                                          NOV.ACTOADMINISTRATIVONUMERO = " + Motor.CrearParam(cmdSQL, "ActoAdministrativoNumero");
                Motor.ValorParam(cmdSQL, "CodActoAdministrativo", CodActoAdministrativo);
                Motor.ValorParam(cmdSQL, "ActoAdministrativoNumero", ActoAdministrativoNumero);
                Valor = decimal.Parse(Motor.LeerEscalar(cmdSQL, "0").ToString());
            }
            if (Valor == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Buscar existencia de un empleado
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        public bool ValidarEmpleado(decimal CodEmpleado)
        {
            decimal Valor;
            Valor = 0;
            IDbCommand cmdSQL;
            using (cmdSQL = Motor.CrearCommand(cnBD))
            {
                // The employee exists when the query returns 1; '0' is the no-row result and reads
                // as false.
                cmdSQL.CommandText = "SELECT 1 AS CODIGO\r\n                                    FROM EMPLEADO_TPP EMP\r\n                                    WHERE EMP.CODEMPLEADO =" + Motor.CrearParam(cmdSQL, "CodEmpleado");

                Motor.ValorParam(cmdSQL, "CodEmpleado", CodEmpleado);
                Valor = decimal.Parse(Motor.LeerEscalar(cmdSQL, "0").ToString());
            }
            if (Valor == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Busca si la fecha de fin de la frecuencia
        /// </summary>
        /// <param name="NumVinculacion">Número de la Vinculación</param>
        public object FechaFinFrecuencia(decimal NumVinculacion)
        {
            object FechaInicio;
            using (IDbCommand cmdSQL = Motor.CrearCommand(cnBD))
            {
                // Counterpart of FechaInicioFrecuencia that returns the frequency's FechaFin for
                // the TIPOREG 2 detail, or DBNull.Value when no such row exists.
                cmdSQL.CommandText = "Select F.FechaFin from VinculacionDet_TPP V, Frecuencia_TCL F " +
                                     "where V.TipoReg=2 and V.CodFrecuencia=F.CodFrecuencia  and NumVinculacion=" + Motor.CrearParam(cmdSQL, "NumVinculacion");

                Motor.ValorParam(cmdSQL, "NumVinculacion", NumVinculacion);
                FechaInicio = Motor.LeerEscalar(cmdSQL, DBNull.Value);
            }

            return FechaInicio;
        }
    }
}
