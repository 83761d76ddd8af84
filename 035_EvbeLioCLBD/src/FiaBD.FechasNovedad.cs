/*
 * Data-access helpers on FiaBD read payroll liquidation rows and related employment, absence and
 * vacation records to produce signed totals per collection and boundary dates for a given
 * vinculación within a date range. CargarDatosFIACNC fills the shared Datos dictionary through
 * CargarDatosTabla, using the instance connection cnBD. CargarDatosBeneficiariosEmpleado refills
 * the table exposed by TablaBeneficiariosEmpleado. The Obtener* methods each open their own
 * connection and return one scalar. Most of them share the same filters: liquidation classes
 * VN/RJ, a CodNomina prefix taken from the period, an L.Fecha range, and membership of the row's
 * procedencia in a procedencia group.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public partial class FiaBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Sums liquidation values per child collection whose parent is coleccionCnc, then stores
        /// one entry per collection in Datos, replacing what Datos held before. The
        /// concept-to-collection join goes through CONCEPTOAREALIQUIDACION_TCL, so the area decides
        /// which concept column matches. The connection cnBD belongs to the instance and is opened
        /// and closed here, so it must not already be open when this is called.
        /// </summary>
        public void CargarDatosFIACNC(string coleccionCnc,
                                          decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, string periodo, int grupoProcedencia, int codPlanillaTipo, string areaLiquidacion)
        {
            try
            {
                // The command is bound to the instance connection cnBD rather than a fresh one,
                // which is why this method opens and closes that connection itself.
                using (IDbCommand cmd = Motor.CrearCommand(this.cnBD))
                {
                    IDataReader datosTabla;

                    string inner;
                    // Only "SGP" and "RP" are accepted. The comparison is case-sensitive, so "sgp"
                    // or null reaches the exception before any SQL is built.
                    if (areaLiquidacion == "SGP")
                        inner = " INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON L.CODCONCEPTO = CAL.CODCONCEPTOSGP";
                    else if (areaLiquidacion == "RP")
                        inner = " INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON L.CODCONCEPTO = CAL.CODCONCEPTORP";
                    else
                        throw new ApplicationException("Área de liquidación desconocida. Área: " + areaLiquidacion);

                    // Planilla types 2 and 3 require every row to match both the period prefix and
                    // the date range. For any other type, a row qualifies by the date range when
                    // the collection concept has SIGNO = 0, or by the period prefix when it has
                    // SIGNO = 1. Both SQL texts are otherwise identical.
                    if (codPlanillaTipo == 2 || codPlanillaTipo == 3)
                    {
                        // The CASE adds VN and RJ values and subtracts everything else. Because of
                        // the WHERE clause, only RI can be subtracted, and RI rows are admitted
                        // only for procedencias 30 and 31. For example, VN 100, RJ 20 and RI 30
                        // under procedencia 30 give 100 + 20 − 30 = 90. The same rows under
                        // procedencia 12 give 120, because the RI row is filtered out.
                        cmd.CommandText = "SELECT CC.CODCOLECCION, SUM(l.Valor * (CASE WHEN L.CLASECONCEPTO = 'RJ' OR L.CLASECONCEPTO = 'VN' THEN 1 ELSE -1 END)) Valor " +
                                          " FROM LIQUIDACION_TCL L" + inner + " INNER JOIN COLECCIONCONCEPTO_TCL CC" +
                                          " ON CAL.CODCONCEPTO = CC.CODCONCEPTO" +
                                          " INNER JOIN COLECCION_TH C" +
                                          " ON CC.CODCOLECCION = C.CODCOLECCION" +
                                          " WHERE ( (L.CODPROCEDENCIA IN (30, 31) AND L.CLASECONCEPTO IN('VN', 'RJ', 'RI')) OR (L.CODPROCEDENCIA NOT IN (30, 31) AND L.CLASECONCEPTO IN('VN', 'RJ')) ) " +
                                          " AND C.CODPADRE = " + Motor.CrearParam(cmd, "coleccionCnc") +
                                          " AND L.NUMVINCULACION = " + Motor.CrearParam(cmd, "numVinculacion") +
                                          " AND L.CODNOMINA LIKE " + Motor.CrearParam(cmd, "periodo") + Motor.Sql.Concat() + "'%' " +
                                          " AND L.FECHA BETWEEN " + Motor.CrearParam(cmd, "fechaIni") + " AND " + Motor.CrearParam(cmd, "fechaFin") +
                                          " AND EXISTS ( " +
                                          " SELECT * FROM GRUPOPROCEDENCIADET_TCL P " +
                                          " WHERE P.CODPROCEDENCIA = L.CODPROCEDENCIA " +
                                          " AND P.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd, "grupoProcedencia") + " )" +
                                          " GROUP BY CC.CODCOLECCION";
                    }
                    else
                        cmd.CommandText = "SELECT CC.CODCOLECCION, SUM(l.Valor * (CASE WHEN L.CLASECONCEPTO = 'RJ' OR L.CLASECONCEPTO = 'VN' THEN 1 ELSE -1 END)) Valor " +
                                          " FROM LIQUIDACION_TCL L" + inner + " INNER JOIN COLECCIONCONCEPTO_TCL CC" +
                                          " ON CAL.CODCONCEPTO = CC.CODCONCEPTO" +
                                          " INNER JOIN COLECCION_TH C" +
                                          " ON CC.CODCOLECCION = C.CODCOLECCION" +
                                          " WHERE ( (L.CODPROCEDENCIA IN (30, 31) AND L.CLASECONCEPTO IN('VN', 'RJ', 'RI')) OR (L.CODPROCEDENCIA NOT IN (30, 31) AND L.CLASECONCEPTO IN('VN', 'RJ')) ) " +
                                          " AND C.CODPADRE = " + Motor.CrearParam(cmd, "coleccionCnc") +
                                          " AND L.NUMVINCULACION = " + Motor.CrearParam(cmd, "numVinculacion") +
                                          " AND ((L.FECHA BETWEEN " + Motor.CrearParam(cmd, "fechaIni") + " AND " +
                                          Motor.CrearParam(cmd, "fechaFin") + " AND CC.SIGNO = 0)" +
                                          " OR (L.CODNOMINA LIKE " + Motor.CrearParam(cmd, "periodo") +
                                                                            Motor.Sql.Concat() + "'%' AND CC.SIGNO = 1)) " +
                                                                            " AND EXISTS ( " +
                                          " SELECT * FROM GRUPOPROCEDENCIADET_TCL P " +
                                          " WHERE P.CODPROCEDENCIA = L.CODPROCEDENCIA " +
                                          " AND P.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd, "grupoProcedencia") + " )" +
                                          " GROUP BY CC.CODCOLECCION";

                    // The placeholders were created by CrearParam while the SQL string was
                    // assembled. These calls bind values by the same names, so every name used
                    // above must appear here exactly once.
                    Motor.ValorParam(cmd, "coleccionCnc", coleccionCnc);
                    Motor.ValorParam(cmd, "numVinculacion", numVinculacion);
                    Motor.ValorParam(cmd, "periodo", periodo);
                    Motor.ValorParam(cmd, "fechaIni", fechaIni);
                    Motor.ValorParam(cmd, "fechaFin", fechaFin);
                    Motor.ValorParam(cmd, "grupoProcedencia", grupoProcedencia);

                    // The reader is created only after Open, because cnBD is not opened anywhere
                    // else in this method.
                    this.cnBD.Open();
                    datosTabla = Motor.CrearDataReader(cmd);

                    // Clearing here, after the query succeeded in starting, means that a failure
                    // earlier leaves the previous Datos contents untouched.
                    this.Datos.Clear();

                    //Almacenar los datos devueltos por el data reader
                    while (datosTabla.Read())
                    {
                        // The key drops the first six characters of the collection code, so a code
                        // of ten characters keeps only its last four. The summed value is stored
                        // as its string form, not as a number.
                        CargarDatosTabla(datosTabla["CODCOLECCION"].ToString().Substring(6), datosTabla["VALOR"].ToString());
                    }
                    // The reader is released before the using block ends; the connection itself is
                    // closed in finally.
                    datosTabla.Dispose();
                    datosTabla.Close();
                }
            }
            catch (Exception ex)
            {
                // Closes the shared connection before rethrowing. The new exception carries only
                // the original message, not its type or inner exception.
                cnBD.Close();
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs after both success and failure. It closes cnBD only if it is still open, so
                // the Close already done in catch is not repeated.
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Replaces the contents of the beneficiaries table with the Consecutivo and CodConceptoUPC
        /// of the employee's relatives. Rows without a CodConceptoUPC are skipped. This method uses
        /// its own connection, not cnBD.
        /// </summary>
        public void CargarDatosBeneficiariosEmpleado(decimal CodEmpleado)
        {
            // The table is emptied before the query runs, so if the query fails the table is left
            // empty rather than holding stale rows.
            this.TablaBeneficiariosEmpleado.Clear();
            IDbCommand cmBeneficiariosEmpleado;
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (cmBeneficiariosEmpleado = Motor.CrearCommand(cn))
                {
                    //Identificador FIA de cada beneficiario del empleado 
                    //el campo consecutivo tiene pk con el CodEmpleado, debería ser único el consecutivo
                    cmBeneficiariosEmpleado.CommandText = "SELECT f.Consecutivo, f.CodConceptoUPC FROM Familiar_TPP f WHERE f.CodEmpleado = " +
                                                           Motor.CrearParam(cmBeneficiariosEmpleado, "CodEmpleado", CodEmpleado) + " AND CodConceptoUPC IS NOT null";
                    // Motor.CargarDatos fills the same DataTable instance that
                    // TablaBeneficiariosEmpleado returns, so holders of that reference see the new
                    // rows.
                    Motor.CargarDatos(this.TablaBeneficiariosEmpleado, cmBeneficiariosEmpleado);
                }
            }
        }

        /// <summary>
        /// Returns the backing DataTable itself, not a copy. Callers read whatever the last
        /// CargarDatosBeneficiariosEmpleado call loaded.
        /// </summary>
        public DataTable TablaBeneficiariosEmpleado
        {
            get { return this.dtBeneficiariosEmpleado; }
        }

        /// <summary>
        /// Adds a key only when it is absent. When two keys collide, the first value read wins and
        /// later ones are silently dropped. This matters after CargarDatosFIACNC trims collection
        /// codes, because two different codes can share the same suffix.
        /// </summary>
        public void CargarDatosTabla(string sKey, string sValor)
        {
            // Duplicate keys are ignored rather than overwritten or rejected, so no exception is
            // raised for repeated collections.
            if (!Datos.ContainsKey(sKey))
            {
                Datos.Add(sKey, sValor);
            }
        }

        /// <summary>
        /// Returns a start date for the vinculación, drawn from two sources combined with UNION
        /// ALL. The first source is the start of each employment-detail row that overlaps the range
        /// and has an allowed labour situation. The second is the start of each absence (any type
        /// except 1) that starts inside the range or covers FechaIni. Unlike CargarDatosFIACNC, the
        /// collection is matched directly on cc.CodColeccion, not through its parent.
        /// </summary>
        public object ObtenerFechaIniVinculacion(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, 
                                                    DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cn))
            {
                string strsqlConfigSitLab;
                // The collection code picks which configuration row supplies the allowed labour
                // situation codes. The same rule is repeated in ObtenerFechaFinVinculacion, so the
                // two methods stay paired.
                if (ColeccionCnc == "FIACNCDCOM")
                    strsqlConfigSitLab = @"Select Configuracion From Configuracion_TH Where CodConfiguracion=6890";
                else
                    strsqlConfigSitLab = @"Select Configuracion From Configuracion_TH Where CodConfiguracion=6891";

                // The configuration text is pasted verbatim inside IN (...), not bound as a
                // parameter. It must therefore already be a comma-separated list that is valid in
                // SQL.
                string ConfigSitLab = Motor.LeerEscalar(strsqlConfigSitLab, "").ToString();

                // An employment-detail row overlaps the range when it starts before FechaFin and
                // either has no end or ends after FechaIni. For a range of 1 to 31 March, a detail
                // running from 15 January with no end qualifies, while one that ended on 28
                // February does not. In the second branch, NombreParam reuses the parameters that
                // CrearParam created in the first branch.
                Comando.CommandText =
                    "WITH FechaIniVinculacion AS (" +
                       " SELECT vd.fechaini " +
                       " FROM " +
                       " Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c, " +
                        " VinculacionDet_TPP vd " +
                        " WHERE cc.CodColeccion = c.CodColeccion " +
                        " AND cc.CodConcepto = l.CodConcepto " +
                        " AND l.ClaseConcepto IN ('VN', 'RJ') " +
                        " AND cc.CodColeccion = " + Motor.CrearParam(Comando, "ColeccionCnc") +
                        " AND l.NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion") +
                        " AND l.CodNomina LIKE " + Motor.CrearParam(Comando, "Periodo") + Motor.Sql.Concat() + "'%' " +
                        " AND vd.FechaIni < " + Motor.CrearParam(Comando, "FechaFin") +
                        " AND (vd.FechaFin IS NULL OR vd.FechaFin > " + Motor.CrearParam(Comando, "FechaIni") + ") " +
                        " AND vd.codsituacionlaboral IN (" + ConfigSitLab.ToString() + ") " +
                        " AND EXISTS ( " +
                        " SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
                        " WHERE  p.CodProcedencia = l.CodProcedencia " +
                        " AND p.CodGrupoProcedencia = " + Motor.CrearParam(Comando, "GrupoProcedencia") + " ) " +
                        " And vd.numvinculacion = l.numvinculacion " +

                    " UNION ALL " +

                    "SELECT a.fechainicio " +
                        " FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c, Ausencia_TSS a, " +
                        " NOVVINCULACION_TPP n " +
                        " WHERE " +
                        " cc.CodColeccion = c.CodColeccion " +
                        " AND n.DETORIGEN = a.SECUENCIAAUSENCIA " +
                        " AND cc.CodConcepto = l.CodConcepto " +
                        " AND l.ClaseConcepto IN ('VN', 'RJ') " +
                        " AND n.NumVinculacion = l.NumVinculacion " +
                        " AND cc.CodColeccion = " + Motor.NombreParam("ColeccionCnc") +
                        " AND l.NumVinculacion = " + Motor.NombreParam("NumVinculacion") +
                        " AND l.CodNomina LIKE " + Motor.NombreParam("Periodo") + Motor.Sql.Concat() + "'%' " +
                        " AND l.Fecha BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") +
                        " AND ((A.FECHAINICIO BETWEEN " + Motor.NombreParam("FechaIni") +
                        " AND " + Motor.NombreParam("FechaFin") + ")" +
                        " OR (" + Motor.NombreParam("FechaIni") + " BETWEEN a.FECHAINICIO AND A.FECHAFIN)) " +
                        " AND a.CodAusenciaTipo <> 1 " +
                        " AND N.CODSITUACIONLABORAL IN (" + ConfigSitLab.ToString() + ") " +
                        " AND EXISTS ( " +
                        " SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
                        " WHERE p.CodProcedencia = l.CodProcedencia " +
                        " AND p.CodGrupoProcedencia = " + Motor.NombreParam("GrupoProcedencia") + " ) " +
                        " And a.numvinculacion = l.numvinculacion)" +

                        " SELECT FechaIni FROM FechaIniVinculacion";

                // Parameters are bound by name after the text is complete. The order of these
                // calls does not matter, but each name created above needs a value.
                Motor.ValorParam(Comando, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(Comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(Comando, "FechaIni", FechaIni);
                Motor.ValorParam(Comando, "FechaFin", FechaFin);
                Motor.ValorParam(Comando, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(Comando, "Periodo", Periodo);

                // DBNull.Value is passed to LeerEscalar as the value to use when nothing is read,
                // so callers should test for DBNull rather than null.
                return Motor.LeerEscalar(Comando, DBNull.Value);
            }
        }

        /// <summary>
        /// Returns the earliest start among absences (type other than 1) linked to the vinculación
        /// through NOVVINCULACION rows with ORIGEN 2. Only novelty codes found in configuration
        /// 6171 count. Unlike ObtenerFechaIniVinculacion, employment-detail rows are not
        /// considered.
        /// </summary>
        public object ObtenerFechaIniVinculacionLR(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, 
                                                    DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cn))
            {
                // The configuration is fixed here and does not depend on ColeccionCnc. Its text is
                // inserted verbatim into the IN list on CODVINCULACIONNOVEDAD.
                string strsqlConfigSitLab = @"Select Configuracion From Configuracion_TH Where CodConfiguracion=6171"; ;
                string ConfigSitLab = Motor.LeerEscalar(strsqlConfigSitLab, "").ToString();

                // An absence counts if it starts inside the range or if FechaIni falls within it,
                // so the result can fall before the range. With a range of 1 to 31 March and an
                // absence from 25 February to 5 March, 1 March lies inside the absence and MIN
                // returns 25 February. The inner column is aliased FECHAINI so that the outer MIN
                // can refer to it.
                Comando.CommandText =
                        "SELECT MIN(FechaIni) from (\r\n" +

                        //10 de abril de 2014 se agrega consulta con ausencias cuando liquida licencia remunerada
                        " SELECT a.fechainicio FECHAINI\r\n" +
                        " FROM\r\n" +
                        " Liquidacion_TCL l,\r\n" +
                        " ColeccionConcepto_TCL cc,\r\n" +
                        " Coleccion_TH c,\r\n" +
                        " Ausencia_TSS a, \r\n" +
                        " NOVVINCULACION_TPP n \r\n" +
                        " WHERE \r\n" +
                        " cc.CodColeccion = c.CodColeccion\r\n" +
                        " AND cc.CodConcepto = l.CodConcepto\r\n" +
                        " AND l.ClaseConcepto IN ('VN', 'RJ') \r\n" +
                        " AND n.NumVinculacion = l.NumVinculacion \r\n" +
                        " AND cc.CodColeccion = " + Motor.CrearParam(Comando, "ColeccionCnc") + "\r\n" +
                        " AND l.NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion") + "\r\n" +
                        " AND l.CodNomina LIKE " + Motor.CrearParam(Comando, "Periodo") + Motor.Sql.Concat() + "'%' \r\n" +
                        " AND l.Fecha BETWEEN " + Motor.CrearParam(Comando, "FechaIni") + " AND " + Motor.CrearParam(Comando, "FechaFin") + "\r\n" +
                        " AND ((A.FECHAINICIO BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + ") OR (" + Motor.NombreParam("FechaIni") + " BETWEEN a.FECHAINICIO AND A.FECHAFIN))\r\n" +
                        " AND a.CodAusenciaTipo <> 1 \r\n" +
                        " AND N.ORIGEN=2 AND N.DETORIGEN=A.SECUENCIAAUSENCIA\r\n" +
                        " AND n.CODVINCULACIONNOVEDAD IN (" + ConfigSitLab.ToString() + ") \r\n" +
                        " AND EXISTS (\r\n" +
                        " SELECT 'X' FROM GrupoProcedenciaDet_TCL p\r\n" +
                        " WHERE\r\n" +
                        " p.CodProcedencia = l.CodProcedencia\r\n" +
                        " AND p.CodGrupoProcedencia = " + Motor.CrearParam(Comando, "GrupoProcedencia") + "\r\n" +
                        " )\r\n" +
                        " And a.numvinculacion = l.numvinculacion\r\n" +
                        ") " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.Oledb) ? " L" : string.Empty);

                // Values are bound by name, matching the placeholders created by CrearParam in the
                // text above.
                Motor.ValorParam(Comando, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(Comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(Comando, "FechaIni", FechaIni);
                Motor.ValorParam(Comando, "FechaFin", FechaFin);
                Motor.ValorParam(Comando, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(Comando, "Periodo", Periodo);

                // MIN over no rows still yields one row holding NULL, so an absence of matches
                // comes back as a database null rather than a missing row.
                return Motor.LeerEscalar(Comando, DBNull.Value);
            }
        }

        /// <summary>
        /// Mirror of ObtenerFechaIniVinculacionLR that returns the latest absence end instead of
        /// the earliest start. It selects absences with the same start-based overlap test, not an
        /// end-based one.
        /// </summary>
        public object ObtenerFechaFinVinculacionLR(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, 
                                                    DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo, DateTime FechaIniSLN)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cn))
            {
                string strsqlConfigSitLab = @"Select Configuracion From Configuracion_TH Where CodConfiguracion=6171";
                string ConfigSitLab = Motor.LeerEscalar(strsqlConfigSitLab, "").ToString();

                // Because absences are chosen by their start, an absence from 20 to 31 March with
                // a March range qualifies, and MAX returns 31 March. One running from 28 February
                // to 10 March also qualifies, because 1 March lies inside it, and contributes 10
                // March. The derived table gets the alias L only under the OLE DB provider; other
                // providers receive it unaliased.
                Comando.CommandText =
                    "SELECT MAX(FechaFin) from (\r\n" +
                    //10 de abril de 2014 se agrega consulta con ausencias cuando liquida licencia remunerada
                    " SELECT a.fechafin\r\n" +
                    " FROM\r\n" +
                    " Liquidacion_TCL l,\r\n" +
                    " ColeccionConcepto_TCL cc,\r\n" +
                    " Coleccion_TH c,\r\n" +
                    " Ausencia_TSS a, \r\n" +
                    " NOVVINCULACION_TPP n \r\n" +
                    " WHERE \r\n" +
                    " cc.CodColeccion = c.CodColeccion\r\n" +
                    " AND cc.CodConcepto = l.CodConcepto\r\n" +
                    " AND l.ClaseConcepto IN ('VN', 'RJ') \r\n" +
                    " AND n.NumVinculacion = l.NumVinculacion \r\n" +
                    " AND cc.CodColeccion = " + Motor.CrearParam(Comando, "ColeccionCnc") + "\r\n" +
                    " AND l.NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion") + "\r\n" +
                    " AND l.CodNomina LIKE " + Motor.CrearParam(Comando, "Periodo") + Motor.Sql.Concat() + "'%' \r\n" +
                    " AND l.Fecha BETWEEN " + Motor.CrearParam(Comando, "FechaIni") + " AND " + Motor.CrearParam(Comando, "FechaFin") + "\r\n" +
                    " AND ((A.FECHAINICIO BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + ") OR (" + Motor.NombreParam("FechaIni") + " BETWEEN a.FECHAINICIO AND A.FECHAFIN))\r\n" +
                    " AND a.CodAusenciaTipo <> 1 \r\n" +
                    " AND N.ORIGEN=2 AND N.DETORIGEN=A.SECUENCIAAUSENCIA\r\n" +
                    " AND n.CODVINCULACIONNOVEDAD IN (" + ConfigSitLab.ToString() + ") \r\n" +
                    " AND EXISTS (\r\n" +
                    " SELECT 'X' FROM GrupoProcedenciaDet_TCL p\r\n" +
                    " WHERE\r\n" +
                    " p.CodProcedencia = l.CodProcedencia\r\n" +
                    " AND p.CodGrupoProcedencia = " + Motor.CrearParam(Comando, "GrupoProcedencia") + "\r\n" +
                    " )\r\n" +
                    " And a.numvinculacion = l.numvinculacion\r\n" +
                    ") " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.Oledb) ? " L" : string.Empty);

                // Parameters are bound by the same names used when the text was built.
                Motor.ValorParam(Comando, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(Comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(Comando, "FechaIni", FechaIni);
                Motor.ValorParam(Comando, "FechaFin", FechaFin);
                Motor.ValorParam(Comando, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(Comando, "Periodo", Periodo);

                // As in the other LR query, no matching absences gives a single NULL from MAX.
                return Motor.LeerEscalar(Comando, DBNull.Value);
            }
        }

        /// <summary>
        /// Returns an end date from two UNION ALL sources. The first is employment-detail rows
        /// overlapping the range with an allowed labour situation; an open-ended row reports
        /// FechaFin itself. The second is absences (type other than 1) that end inside the range or
        /// that cover FechaFin.
        /// </summary>
        public object ObtenerFechaFinVinculacion(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, 
                                                    DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo, DateTime FechaIniSLN)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cn))
            {
                string strsqlConfigSitLab;
                // Same configuration choice as ObtenerFechaIniVinculacion: one row for the
                // "FIACNCDCOM" collection, another for everything else.
                if (ColeccionCnc == "FIACNCDCOM")
                    strsqlConfigSitLab = @"Select Configuracion From Configuracion_TH Where CodConfiguracion=6890";
                else
                    strsqlConfigSitLab = @"Select Configuracion From Configuracion_TH Where CodConfiguracion=6891";
                string ConfigSitLab = Motor.LeerEscalar(strsqlConfigSitLab, "").ToString();

                // The FechaFin placeholder is created inside the CASE, which is its first
                // occurrence. That is why the later vd.FechaIni comparison uses NombreParam
                // instead of CrearParam. ConvDate wraps the parameter so an open-ended detail row
                // yields the range end as a date. In the absence branch, an absence from 28 March
                // to 10 April with a March range qualifies because 31 March lies inside it, and
                // contributes 10 April.
                Comando.CommandText =
                    "WITH FechaFinVinculacion AS " +
                        "( SELECT CASE WHEN vd.fechafin IS NULL THEN " + Motor.Sql.ConvDate(Motor.CrearParam(Comando, "FechaFin")) +
                        " ELSE vd.fechafin END fechafin " +
                        " FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c, " +
                        " VinculacionDet_TPP vd  " +
                        " WHERE cc.CodColeccion = c.CodColeccion " +
                        " AND cc.CodConcepto = l.CodConcepto " +
                        " AND l.ClaseConcepto IN ('VN', 'RJ') " +
                        " AND cc.CodColeccion = " + Motor.CrearParam(Comando, "ColeccionCnc") +
                        " AND l.NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion") +
                        " AND l.CodNomina LIKE " + Motor.CrearParam(Comando, "Periodo") + Motor.Sql.Concat() + "'%' " +
                        " AND vd.FechaIni < " + Motor.NombreParam("FechaFin") +
                        " AND (vd.FechaFin IS NULL OR vd.FechaFin > " +
                        Motor.CrearParam(Comando, "FechaIni") + ") " +
                        " AND vd.codsituacionlaboral IN (" + ConfigSitLab.ToString() + ") " +
                        " AND EXISTS ( " +
                        " SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
                        " WHERE  p.CodProcedencia = l.CodProcedencia " +
                        " AND p.CodGrupoProcedencia = " + Motor.CrearParam(Comando, "GrupoProcedencia") + " ) " +
                        " And vd.numvinculacion = l.numvinculacion " +

                        " UNION ALL " +

                        //10 de abril de 2014 se agrega consulta con ausencias cuando liquida licencia remunerada
                        " SELECT a.fechafin " +
                        " FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c, Ausencia_TSS a, " +
                        " NOVVINCULACION_TPP n " +
                        " WHERE cc.CodColeccion = c.CodColeccion " +
                        " AND cc.CodConcepto = l.CodConcepto " +
                        " AND n.DETORIGEN = a.SECUENCIAAUSENCIA " +
                        " AND l.ClaseConcepto IN ('VN', 'RJ') " +
                        " AND n.NumVinculacion = l.NumVinculacion " +
                        " AND cc.CodColeccion = " + Motor.NombreParam("ColeccionCnc") +
                        " AND l.NumVinculacion = " + Motor.NombreParam("NumVinculacion") +
                        " AND l.CodNomina LIKE " + Motor.NombreParam("Periodo") + Motor.Sql.Concat() + "'%' " +
                        " AND l.Fecha BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") +
                        " AND (a.FECHAFIN BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + " OR" +
                        "(" + Motor.NombreParam("FechaFin") + " BETWEEN a.FECHAINICIO AND A.FECHAFIN)) " +
                        " AND a.CodAusenciaTipo <> 1 " +
                        " AND N.CODSITUACIONLABORAL IN (" + ConfigSitLab.ToString() + ") " +
                        " AND EXISTS ( " +
                        " SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
                        " WHERE p.CodProcedencia = l.CodProcedencia " +
                        " AND p.CodGrupoProcedencia = " + Motor.NombreParam("GrupoProcedencia") + " ) " +
                        " And a.numvinculacion = l.numvinculacion)" +

                        " SELECT FechaFin FROM FechaFinVinculacion";

                Motor.ValorParam(Comando, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(Comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(Comando, "FechaIni", FechaIni);
                Motor.ValorParam(Comando, "FechaFin", FechaFin);
                Motor.ValorParam(Comando, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(Comando, "Periodo", Periodo);

                // DBNull.Value is supplied as the value to use when nothing is read.
                return Motor.LeerEscalar(Comando, DBNull.Value);
            }
        }

        /// <summary>Obtiene la fecha inicial de la vacaicón dada una fecha inicial de novedad </summary>
        /// <param name="ColeccionCnc">Colección de cnc</param>
        /// <param name="NumVinculacion">Número de vinculación</param>
        /// <param name="Periodo">Período de liquidación</param>
        /// <param name="GrupoProcedencia">Grupo de procedencia</param>
        /// <param name="CodPlanillaTipo">Tipo de la planilla liquidación</param>
        /// <param name="dtFechaIni">Fecha inicial de liquidación</param>
        /// <param name="dtFechaFin">Fecha final de liquidación</param>
        public object ObtenerFechaIniVacaciones(string ColeccionCnc, decimal NumVinculacion, string Periodo, int GrupoProcedencia, int CodPlanillaTipo, DateTime dtFechaIni, DateTime dtFechaFin)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cn))
            {
                // Takes the earliest vacation start among vacations that overlap a liquidation
                // row's own span, from l.FechaIni to l.Fecha. A vacation overlaps when it starts
                // inside that span or when the row's start falls within it. Rows are picked by
                // L.FECHA in the given range; no CodNomina prefix filter is applied. For a row
                // spanning 1 to 15 March and a vacation from 25 February to 4 March, the second
                // test holds and the result is 25 February.
                Comando.CommandText = "SELECT min(vac.fechaini) fechaini" +
                    " FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c, " +
                    " VACACIONESTOMADAS_TCL vac  " +
                    " WHERE cc.CodColeccion = c.CodColeccion " +
                    " AND cc.CodConcepto = l.CodConcepto " +
                    " AND l.ClaseConcepto IN ('VN', 'RJ') " +
                    " AND cc.CodColeccion = " + Motor.CrearParam(Comando, "ColeccionCnc") +
                    " AND l.NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion") +
                    " AND L.FECHA BETWEEN " + Motor.CrearParam(Comando, "FechaIni") + " AND " + Motor.CrearParam(Comando, "FechaFin") +
                    " AND ((vac.FechaIni BETWEEN l.FechaIni And l.Fecha) OR " +
                    "      (L.FechaIni BETWEEN vac.FechaIni AND vac.FechaFin)) " +
                    " AND EXISTS ( " +
                    " SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
                    " WHERE  p.CodProcedencia = l.CodProcedencia " +
                    " AND p.CodGrupoProcedencia = " + Motor.CrearParam(Comando, "GrupoProcedencia") + " ) " +
                    " And vac.numvinculacion = l.numvinculacion ";

                // Only five parameters appear in the text, so only five values are bound.
                Motor.ValorParam(Comando, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(Comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(Comando, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(Comando, "FechaIni", dtFechaIni);
                Motor.ValorParam(Comando, "FechaFin", dtFechaFin);

                // MIN over no qualifying vacations returns NULL, not DBNull.Value from the
                // fallback, because the aggregate always yields a row.
                return Motor.LeerEscalar(Comando, DBNull.Value);
            }
        }

        /// <summary>Obtiene la fecha final de la vacaicón dada una fecha final de novedad </summary>
        /// <param name="ColeccionCnc">Colección de cnc</param>
        /// <param name="NumVinculacion">Número de vinculación</param>
        /// <param name="Periodo">Período de liquidación</param>
        /// <param name="GrupoProcedencia">Grupo de procedencia</param>
        /// <param name="CodPlanillaTipo">Tipo de la planilla liquidación</param>
        /// <param name="dtFechaIni">Fecha inicial de liquidación</param>
        /// <param name="dtFechaFin">Fecha final de liquidación</param>
        public object ObtenerFechaFinVacaciones(string ColeccionCnc, decimal NumVinculacion, string Periodo, int GrupoProcedencia, int CodPlanillaTipo, DateTime dtFechaIni, DateTime dtFechaFin)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cn))
            {
                // Takes the latest vacation end among vacations that end inside the row's span or
                // that contain the row's Fecha. For a row spanning 1 to 15 March and a vacation
                // from 10 to 22 March, 15 March lies inside the vacation and the result is 22
                // March.
                Comando.CommandText = "SELECT Max(vac.fechafin) fechafin" +
                    "  FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c, " +
                    " VACACIONESTOMADAS_TCL vac " +
                    " WHERE cc.CodColeccion = c.CodColeccion " +
                    " AND cc.CodConcepto = l.CodConcepto " +
                    " AND l.ClaseConcepto IN ('VN', 'RJ') " +
                    " AND cc.CodColeccion = " + Motor.CrearParam(Comando, "ColeccionCnc") +
                    " AND l.NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion") +
                    " AND L.FECHA BETWEEN " + Motor.CrearParam(Comando, "FechaIni") + " AND " + Motor.CrearParam(Comando, "FechaFin") +
                    " AND ((vac.FechaFin BETWEEN l.FechaIni And l.Fecha) OR " +
                    "      (l.Fecha BETWEEN vac.FechaIni AND vac.FechaFin)) " +
                    " AND EXISTS ( " +
                    " SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
                    " WHERE  p.CodProcedencia = l.CodProcedencia " +
                    " AND p.CodGrupoProcedencia = " + Motor.CrearParam(Comando, "GrupoProcedencia") + " ) " +
                    " And vac.numvinculacion = l.numvinculacion ";

                Motor.ValorParam(Comando, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(Comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(Comando, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(Comando, "FechaIni", dtFechaIni);
                Motor.ValorParam(Comando, "FechaFin", dtFechaFin);

                // The result may fall after dtFechaFin when a vacation extends past the
                // liquidation row.
                return Motor.LeerEscalar(Comando, DBNull.Value);
            }
        }

        /// <summary>
        /// Returns, as text, the start of the employment-detail row that was active most recently
        /// within the range. A row counts as active when it starts on or before FechaFin and ends
        /// on or after FechaIni, or has no end.
        /// </summary>
        public string ObtenerFechaIniNovVct(decimal iNumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            // The dates become short-date strings in the current culture. Motor.Sql.Fecha then
            // embeds them in the SQL as literals, while the vinculación number is bound as a
            // parameter.
            string dtFechaIni = FechaIni.ToShortDateString();
            string dtFechaFin = FechaFin.ToShortDateString();

            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cIni = Motor.CrearCommand(cn))
            {
                // The subquery finds the latest FechaIni among active rows of the same
                // vinculación, and the outer query returns the row with that start. For a March
                // range with detail rows starting on 1 January and 10 March, the result is 10
                // March.
                cIni.CommandText =
                    " Select v.FechaIni " +
                    " From VinculacionDet_TPP V " +
                    " where v.FechaIni=( " +
                    " Select Max(Act.FechaIni) from VinculacionDet_TPP Act  " +
                    " Where Act.fechaini <=" + Motor.Sql.Fecha(dtFechaFin) +
                    " and (FechaFin>=" + Motor.Sql.Fecha(dtFechaIni) + " or FechaFin is null)" +
                    " and Act.numvinculacion = V.numvinculacion)" +
                    " and V.numvinculacion=" + Motor.CrearParam(cIni, "numVinculacion", iNumVinculacion);

                // When nothing is found the fallback DBNull.Value is converted, and
                // DBNull.ToString() gives an empty string, so callers must check for "" rather
                // than null.
                return Motor.LeerEscalar(cIni, DBNull.Value).ToString();
            }
        }

        /// <summary>
        /// Returns the end of the same most-recent active employment-detail row that
        /// ObtenerFechaIniNovVct selects. The end is pulled back to FechaFin when it falls in a
        /// later month.
        /// </summary>
        public object ObtenerFechaFinNovVct(decimal iNumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            string dtFechaIni = FechaIni.ToShortDateString();
            string dtFechaFin = FechaFin.ToShortDateString();
            object Retorno;

            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cFin = Motor.CrearCommand(cn))
            {
                cFin.CommandText =
                    " Select v.FechaFin " +
                    " From VinculacionDet_TPP V " +
                    " where v.FechaIni=( " +
                    " Select Max(Act.FechaIni) from VinculacionDet_TPP Act  " +
                    " Where Act.fechaini <=" + Motor.Sql.Fecha(dtFechaFin) +
                    " and (FechaFin>=" + Motor.Sql.Fecha(dtFechaIni) + " or FechaFin is null)" +
                    " and Act.numvinculacion = V.numvinculacion)" +
                    " and V.numvinculacion=" + Motor.CrearParam(cFin, "numVinculacion", iNumVinculacion);

                // Retorno stays DBNull.Value when no row matches, or when the selected row has no
                // end.
                Retorno = Motor.LeerEscalar(cFin, DBNull.Value);

                if (Retorno != DBNull.Value)
                {
                    // Only the month numbers are compared. With FechaFin on 31 March and a detail
                    // row ending 15 April, 4 > 3, so FechaFin is returned as a DateTime. A row
                    // ending 20 March is returned unchanged, in whatever type the provider
                    // produced.
                    return (DateTime.Parse(Retorno.ToString()).Month > (FechaFin).Month ?
                            FechaFin : Retorno);
                }

                // Reached when there is no row, or when the active row is open-ended; both cases
                // return DBNull.Value.
                return Retorno;
            }
        }

        /// <summary>
        /// Returns the earliest start among type-1 absences that overlap a liquidation row's own
        /// span. This is the counterpart of the vinculación methods, which exclude type 1.
        /// </summary>
        public object ObtenerFechaIniAusencia(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, 
                                                            DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand Comando = Motor.CrearCommand(cn))
            {
                // An absence overlaps when it starts between l.FechaIni and l.Fecha, or when
                // l.FechaIni lies within it. For a row spanning 1 to 15 March and an absence from
                // 27 February to 3 March, the second test holds and MIN gives 27 February.
                Comando.CommandText = "SELECT MIN(a.fechainicio) fechainicio" +
                    " FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c, " +
                    " Ausencia_TSS a  " +
                    " WHERE cc.CodColeccion = c.CodColeccion " +
                    " AND cc.CodConcepto = l.CodConcepto " +
                    " AND l.ClaseConcepto IN ('VN', 'RJ') " +
                    " AND cc.CodColeccion = " + Motor.CrearParam(Comando, "ColeccionCnc") +
                    " AND l.NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion") +
                    " AND l.CodNomina LIKE " + Motor.CrearParam(Comando, "Periodo") + Motor.Sql.Concat() + "'%' " +
                    " AND l.Fecha BETWEEN " + Motor.CrearParam(Comando, "FechaIni") + " AND " + Motor.CrearParam(Comando, "FechaFin") +
                    " AND ((a.FechaInicio BETWEEN l.FechaIni And l.Fecha) OR" +
                    "       (L.FechaIni BETWEEN a.FechaInicio AND a.FechaFin)) " +
                    " AND a.CodAusenciaTipo = 1 " +
                    " AND EXISTS ( " +
                    " SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
                    " WHERE  p.CodProcedencia = l.CodProcedencia " +
                    " AND p.CodGrupoProcedencia = " + Motor.CrearParam(Comando, "GrupoProcedencia") + " ) " +
                    " And a.numvinculacion = l.numvinculacion";

                Motor.ValorParam(Comando, "ColeccionCnc", ColeccionCnc);
                Motor.ValorParam(Comando, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(Comando, "FechaIni", FechaIni);
                Motor.ValorParam(Comando, "FechaFin", FechaFin);
                Motor.ValorParam(Comando, "GrupoProcedencia", GrupoProcedencia);
                Motor.ValorParam(Comando, "Periodo", Periodo);

                // With no qualifying absence, MIN yields a database null.
                return Motor.LeerEscalar(Comando, DBNull.Value);
            }
        }
    }
}
