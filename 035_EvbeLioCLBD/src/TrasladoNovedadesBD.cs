/*
 * Reads vinculación and periodic-novelty data for an employee and keeps it in two typed datasets
 * owned by the instance. NovPeriodicaDs is filled through the prepared dcSel and its adapter.
 * TrasladoNovedadesDs is filled through whichever adapter the most recent loader created. The
 * loaders first find the employee's current active vinculación, then list the other vinculaciones,
 * that active one, or all active ones, and fetch the novelties of a chosen vinculación. Read-only
 * properties expose the resulting tables. All queries except ObtenerVinculacionesTraslado run on
 * the connection created in the constructor.
 */
using System;
using System.Data;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public class TrasladoNovedadesBD : EVROLIN.HG.BD.BaseBD
    {
        private IDbCommand dcSel;
        /// <summary>
        /// Snapshot of the constructor's query text and parameter count, which Seleccionar uses to
        /// undo the filter clauses and parameters that an earlier call appended.
        /// </summary>
        private string sSelBase;
        private int iParamsSelBase;
        private IDbConnection cnBD;
        private IDbDataAdapter daNovPeriodica;
        /// <summary>
        /// Reassigned by every loader that fills TrasladoNovedadesDs to an adapter over that
        /// loader's own command, so it belongs to the most recent load.
        /// </summary>
        private IDbDataAdapter daTrasladoNovedades;
        private NovPeriodicaDs dsNovPeriodica;
        private TrasladoNovedadesDs dsTrasladoNovedades;

        /// <summary>
        /// Creates both datasets and the shared connection, then creates daNovPeriodica over dcSel
        /// itself. Seleccionar edits dcSel's text and parameters in place before each fill, so
        /// those edits reach the adapter without rebuilding it.
        /// </summary>
        public TrasladoNovedadesBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            dsNovPeriodica = new NovPeriodicaDs();
            dsTrasladoNovedades = new TrasladoNovedadesDs();

            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            {
                daNovPeriodica = Motor.CrearDataAdapter(dcSel);
                // Selects the periodic novelties of one vinculación that match four conditions.
                // The concept must be in collection CONCEPTOLIB and have TIPOCONCEPTO 'D'.
                // FECHAFIN must be open or not earlier than that vinculación's RETIROFECHA.
                // FECHAINI must be the latest for that concept and vinculación. NumVinculacion is
                // created once with CrearParam and then referenced by name with NombreParam, so
                // the single ValorParam call feeds all three uses. The \r\n after the embedded --
                // comment ends that SQL comment; without it the remaining AND conditions would be
                // commented out.
                dcSel.CommandText = "SELECT NP.*\r\n" +  
                                    "                                    FROM NOVPERIODICA_TCL NP\r\n" +
                                    "                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=NP.CODCONCEPTO\r\n" +
                                    "                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO=NP.CODCONCEPTO\r\n" +
                                    "                                    INNER JOIN COLECCION_TH CL ON CL.CODCOLECCION=CC.CODCOLECCION\r\n" +
                                    "                                    WHERE \r\n" +
                                    "                                    1=1\r\n" +
                                    "                                    AND (NP.FECHAFIN>=(SELECT RETIROFECHA FROM VINCULACION_TPP WHERE NUMVINCULACION=" + Motor.CrearParam(dcSel, "NumVinculacion") + ") OR NP.FECHAFIN IS NULL)\r\n" +
                                    "                                    AND (NP.FECHAINI=(SELECT MAX(FECHAINI) FROM NOVPERIODICA_TCL WHERE CODCONCEPTO=CC.CODCONCEPTO AND NUMVINCULACION=" + Motor.NombreParam("NumVinculacion") + ") ) --distingue la novedad mas reciente del concepto de la numvinculacion seleccionada\r\n"+
                                    "                                    AND CL.CODCOLECCION='CONCEPTOLIB'\r\n" +
                                    "                                    AND C.TIPOCONCEPTO='D'\r\n" +
                                    "                                    AND NP.NUMVINCULACION=" + Motor.NombreParam("NumVinculacion");
                sSelBase = dcSel.CommandText;
                iParamsSelBase = dcSel.Parameters.Count;
            }
        }

       

        /// <summary>
        /// Reloads NovPeriodica_TCL for dNumVinculacion. The base text is restored and the extra
        /// parameters are trimmed from the end first, so filters from earlier calls do not pile up.
        /// With Filtro true, the rows are narrowed to one CodConcepto and SecuenciaNovPeriodica;
        /// with Filtro false, those two arguments are ignored. Example: after a filtered call,
        /// dcSel holds the base parameters plus CodConcepto and Secuencia, and the loop removes
        /// those two before anything is appended again.
        /// </summary>
        public void Seleccionar(decimal dNumVinculacion, bool Filtro, string CodConcepto, decimal Secuencia)
        {
            dcSel.CommandText = sSelBase;
            while (dcSel.Parameters.Count > iParamsSelBase) dcSel.Parameters.RemoveAt(dcSel.Parameters.Count - 1);
            if (Filtro)
            {
                dcSel.CommandText += " AND NP.CODCONCEPTO= " + Motor.CrearParam(dcSel, "CodConcepto", CodConcepto) + " AND NP.SECUENCIANOVPERIODICA=" + Motor.CrearParam(dcSel, "Secuencia", Secuencia);
            }
            Motor.ValorParam(dcSel, "NumVinculacion", dNumVinculacion);
            Motor.CargarDatos(dsNovPeriodica, daNovPeriodica, dsNovPeriodica.NovPeriodica_TCL.TableName);
        }

        /// <summary>
        /// Returns the NUMVINCULACION of the employee's active vinculación (CodVinculacionEstado 1)
        /// whose FECHAINGRESOEMPRESA is the latest among the employee's active ones. Only detail
        /// rows with TIPOREG 2 and a CODSITUACIONLABORAL outside the configured list count.
        /// decimal.MinusOne is handed to LeerEscalar and is the value both callers test to mean
        /// none was found.
        /// </summary>
        public decimal ObtenerUltimaNumVinculacionActiva(decimal dCodEmpleado)
        {
            decimal dMaxVinc;
            string codSitLabInactivas = Motor.LeerConfiguracion(6009, "0");
            IDbCommand dcSMax = Motor.CrearCommand(cnBD);
            // The configured text is inserted verbatim inside NOT IN (...), so it must form a
            // valid SQL value list; the "0" default keeps the clause complete when nothing is
            // configured.
            dcSMax.CommandText = "Select  \r\n"
                              + "                                V.NUMVINCULACION \r\n"
                              + "                                from \r\n"
                              + "                                Vinculacion_TPP V \r\n"
                              + "                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=V.NUMVINCULACION \r\n"
                              + "                                where \r\n"
                              + "                                V.CodVinculacionEstado = 1 \r\n"
                              + "                                AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODVINCULACIONESTADO = 1 AND V2.CODEMPLEADO =" + Motor.CrearParam(dcSMax, "CodEmpleado") + ")\r\n" +
                                "                                AND VD.CODSITUACIONLABORAL NOT IN (" + codSitLabInactivas + ")\r\n" +
                                "                                AND VD.TIPOREG=2\r\n" +
                                "                                AND V.CodEmpleado =" + Motor.NombreParam("CodEmpleado");

            Motor.ValorParam(dcSMax, "CodEmpleado", dCodEmpleado);
            // The unboxing cast requires LeerEscalar to return a boxed decimal, either the column
            // value or the MinusOne argument.
            dMaxVinc = (decimal)Motor.LeerEscalar(dcSMax, decimal.MinusOne);
            dcSMax.Dispose();
            return dMaxVinc;
        }

        /// <summary>
        /// Fills Vinculacion_VIPP with all the employee's vinculaciones except the current active
        /// one, whatever their state, newest FECHAINGRESOEMPRESA first. It throws
        /// ApplicationException before querying when ObtenerUltimaNumVinculacionActiva returns -1,
        /// so nothing loads for an employee with no active vinculación.
        /// </summary>
        public void ObtenerVinculacionesOrigen(decimal dCodEmpleado)
        {
            string codSitLabInactivas = Motor.LeerConfiguracion(6009, "0");
            decimal NumVinculacion = this.ObtenerUltimaNumVinculacionActiva(dCodEmpleado);
            if (NumVinculacion == decimal.MinusOne) throw new ApplicationException("No existe vinculacion activa con referencia de pago");
            IDbCommand dcVinculacionOrigen = Motor.CrearCommand(cnBD);
            daTrasladoNovedades = Motor.CrearDataAdapter(dcVinculacionOrigen);
            // VINCULACION is a display label built from three nested CONCAT calls, each prefixed
            // with Motor.Sql.Owner(). It joins "(A)" for state 1 or "(I)" for any other state, the
            // FECHAINGRESOEMPRESA value, a dash and the employee name.
            dcVinculacionOrigen.CommandText = "SELECT V.NUMVINCULACION,\r\n" +
                              "                              (" + Motor.Sql.Owner() + "CONCAT((case when V.CODVINCULACIONESTADO =1 then '(A)' else '(I)' end)," + Motor.Sql.Owner() + "CONCAT( V.FECHAINGRESOEMPRESA," + Motor.Sql.Owner() + "CONCAT('-',E.EMPLEADO)))) VINCULACION,\r\n" +
                              "                              V.CODEMPLEADO,\r\n" +
                              "                              V.CODVINCULACIONESTADO\r\n" +
                            "                            FROM VINCULACION_TPP V\r\n" +
                            "                            INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO  = E.CODEMPLEADO\r\n" +
                            "                            WHERE\r\n" +
                            "                            1=1\r\n" +                           
                            "                            and V.NUMVINCULACION != " + Motor.CrearParam(dcVinculacionOrigen, "NumVinculacion") + "\r\n" +
                            "                            and V.CODEMPLEADO=" + Motor.CrearParam(dcVinculacionOrigen, "CodEmpleado") + " ORDER BY V.FECHAINGRESOEMPRESA DESC";
            Motor.ValorParam(dcVinculacionOrigen, "CodEmpleado", dCodEmpleado);
            Motor.ValorParam(dcVinculacionOrigen, "NumVinculacion", NumVinculacion);
            Motor.CargarDatos(dsTrasladoNovedades, daTrasladoNovedades, dsTrasladoNovedades.Vinculacion_VIPP.TableName);
            dcVinculacionOrigen.Dispose();
        }

        /// <summary>
        /// Same label query as ObtenerVinculacionesOrigen, but the NUMVINCULACION condition is an
        /// equality, so only the current active vinculación is loaded, under the same -1 check.
        /// </summary>
        public void ObtenerVinculacionesDestino(decimal dCodEmpleado)
        {
            string codSitLabInactivas = Motor.LeerConfiguracion(6009, "0");
            decimal NumVinculacion = this.ObtenerUltimaNumVinculacionActiva(dCodEmpleado);            
            if (NumVinculacion == decimal.MinusOne) throw new ApplicationException("No existe vinculacion activa con referencia de pago");
            IDbCommand dcVinculacionDestino = Motor.CrearCommand(cnBD);
            daTrasladoNovedades = Motor.CrearDataAdapter(dcVinculacionDestino);
            dcVinculacionDestino.CommandText = "SELECT V.NUMVINCULACION,\r\n" +
                              "                              (" + Motor.Sql.Owner() + "CONCAT((case when V.CODVINCULACIONESTADO =1 then '(A)' else '(I)' end)," + Motor.Sql.Owner() + "CONCAT( V.FECHAINGRESOEMPRESA," + Motor.Sql.Owner() + "CONCAT('-',E.EMPLEADO)))) VINCULACION,\r\n" +
                              "                              V.CODEMPLEADO,\r\n" +
                              "                              V.CODVINCULACIONESTADO\r\n" +
                            "                            FROM VINCULACION_TPP V\r\n" +
                            "                            INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO  = E.CODEMPLEADO\r\n" +
                            "                            WHERE\r\n" +
                            "                            1=1\r\n" +
                            "                            and V.NUMVINCULACION = " + Motor.CrearParam(dcVinculacionDestino, "NumVinculacion") + "\r\n" +
                            "                            and V.CODEMPLEADO=" + Motor.CrearParam(dcVinculacionDestino, "CodEmpleado") + " ORDER BY V.FECHAINGRESOEMPRESA DESC";
            Motor.ValorParam(dcVinculacionDestino, "CodEmpleado", dCodEmpleado);
            Motor.ValorParam(dcVinculacionDestino, "NumVinculacion", NumVinculacion);
            Motor.CargarDatos(dsTrasladoNovedades, daTrasladoNovedades, dsTrasladoNovedades.Vinculacion_VIPP.TableName);
            dcVinculacionDestino.Dispose();
        }

        /// <summary>
        /// Loads every active vinculación (state 1) of the employee with the same label format, on
        /// a separate connection that the using block disposes after the load. Unlike the two
        /// methods above it does not require an active vinculación, and an employee with none
        /// simply yields no rows.
        /// </summary>
        public void ObtenerVinculacionesTraslado(decimal dCodEmpleado)
        {
            IDbConnection cnTraslado = Motor.CrearConnection();
            using (cnTraslado)
            {
                IDbCommand dcVinculacionesTraslado = Motor.CrearCommand(cnTraslado);
                daTrasladoNovedades = Motor.CrearDataAdapter(dcVinculacionesTraslado);
                dcVinculacionesTraslado.CommandText = "SELECT V.NUMVINCULACION,\r\n" +
                                  "                              (" + Motor.Sql.Owner() + "CONCAT((case when V.CODVINCULACIONESTADO =1 then '(A)' else '(I)' end)," + Motor.Sql.Owner() + "CONCAT( V.FECHAINGRESOEMPRESA," + Motor.Sql.Owner() + "CONCAT('-',E.EMPLEADO)))) VINCULACION,\r\n" +
                                  "                              V.CODEMPLEADO,\r\n" +
                                  "                              V.CODVINCULACIONESTADO\r\n" +
                                "                            FROM VINCULACION_TPP V\r\n" +
                                "                            INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO  = E.CODEMPLEADO\r\n" +
                                "                            WHERE\r\n" +
                                "                            1=1\r\n" +
                                "                            and V.CODVINCULACIONESTADO=1\r\n" +
                                "                            and V.CODEMPLEADO=" + Motor.CrearParam(dcVinculacionesTraslado, "CodEmpleado") + " ORDER BY V.FECHAINGRESOEMPRESA DESC";
                Motor.ValorParam(dcVinculacionesTraslado, "CodEmpleado", dCodEmpleado);
                Motor.CargarDatos(dsTrasladoNovedades, daTrasladoNovedades, dsTrasladoNovedades.Vinculacion_VIPP.TableName);
                dcVinculacionesTraslado.Dispose();
            }
        }

        /// <summary>
        /// Vinculacion_VIPP table that the Origen, Destino and Traslado loaders all fill, so its
        /// rows come from whichever of them have run.
        /// </summary>
        public TrasladoNovedadesDs.Vinculacion_VIPPDataTable VinculacionesOrigen
        {
            get
            {
                return dsTrasladoNovedades.Vinculacion_VIPP;
            }
        }


        /// <summary>
        /// Lists the novelties of one vinculación as the concept name plus a DETALLENOVEDAD key of
        /// the form CODCONCEPTO,SECUENCIANOVPERIODICA; for example, concept 120 with sequence 3
        /// gives "120,3". The filters match the constructor's query, except that the TIPOCONCEPTO
        /// condition is commented out with --, so concepts of any type in CONCEPTOLIB are returned.
        /// </summary>
        public void ObtenerNovedades(decimal NumVinculacion)
        {
            IDbCommand dcNovedades = Motor.CrearCommand(cnBD);
            daTrasladoNovedades = Motor.CrearDataAdapter(dcNovedades);

            dcNovedades.CommandText = "SELECT \r\n" +
                                    "                                    C.CONCEPTO,\r\n" +
                                    "                                    " + Motor.Sql.Owner() + "CONCAT(NP.CODCONCEPTO," + Motor.Sql.Owner() + "CONCAT(',',NP.SECUENCIANOVPERIODICA)) DETALLENOVEDAD\r\n" +
                                    "                                    FROM NOVPERIODICA_TCL NP\r\n" +
                                    "                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=NP.CODCONCEPTO\r\n" +
                                    "                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCONCEPTO=NP.CODCONCEPTO\r\n" +
                                    "                                    INNER JOIN COLECCION_TH CL ON CL.CODCOLECCION=CC.CODCOLECCION\r\n" +
                                    "                                    WHERE \r\n" +
                                    "                                    1=1\r\n"+
                                    "                                    AND (NP.FECHAFIN>=(SELECT RETIROFECHA FROM VINCULACION_TPP WHERE NUMVINCULACION=" + Motor.CrearParam(dcNovedades, "NumVinculacion") + ") OR NP.FECHAFIN IS NULL)\r\n" +
                                    "                                    AND (NP.FECHAINI=(SELECT MAX(FECHAINI) FROM NOVPERIODICA_TCL WHERE CODCONCEPTO=CC.CODCONCEPTO AND NUMVINCULACION=" + Motor.NombreParam("NumVinculacion") + ") ) --distingue la novedad mas reciente del concepto de la numvinculacion seleccionada\r\n" +
                                    "                                    AND CL.CODCOLECCION='CONCEPTOLIB'\r\n" + 
                                    "                                    --AND C.TIPOCONCEPTO='D'\r\n" +
                                    "                                    AND NP.NUMVINCULACION=" + Motor.NombreParam("NumVinculacion");
            Motor.ValorParam(dcNovedades, "NumVinculacion", NumVinculacion);
            // Loaded into the table named "Novedades", which the Novedades property exposes.
            Motor.CargarDatos(dsTrasladoNovedades, daTrasladoNovedades, "Novedades");
            dcNovedades.Dispose();
        }

        public TrasladoNovedadesDs.NovedadesDataTable Novedades
        {
            get
            {
                return dsTrasladoNovedades.Novedades;
            }
        }

        /// <summary>
        /// Reads FECHAINGRESOEMPRESA for the given vinculación. The cast requires LeerEscalar to
        /// hand back a DateTime, either the column value or the DateTime argument passed in.
        /// </summary>
        public DateTime FechaIngNuevaVinculacion(decimal dNuevaNumVinculacion)
        {
            IDbCommand dcVinculacion = Motor.CrearCommand(cnBD);
            dcVinculacion.CommandText = "SELECT FECHAINGRESOEMPRESA FROM VINCULACION_TPP WHERE NUMVINCULACION=" + Motor.CrearParam(dcVinculacion, "NuevaNumVinculacion");
            Motor.ValorParam(dcVinculacion, "NuevaNumVinculacion", dNuevaNumVinculacion);
            DateTime FechaIng = (DateTime)Motor.LeerEscalar(dcVinculacion, new DateTime(1900, 1, 1));
            return FechaIng;

        }
        /// <summary>
        /// NovPeriodica_TCL table filled by Seleccionar.
        /// </summary>
        public NovPeriodicaDs.NovPeriodica_TCLDataTable NovedadesPeriodicas
        {
            get
            {
                return dsNovPeriodica.NovPeriodica_TCL;
            }
        }
    }
}
