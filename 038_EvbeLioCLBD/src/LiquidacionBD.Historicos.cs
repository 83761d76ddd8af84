/*
 * Data-access helpers for payroll settlement (liquidación) history, used by a partial class that
 * keeps the open connection cnBD, the current employee and vinculación (dCodEmpleado,
 * dNumVinculacion, NumVinculacion), the hire date dtFechaIngreso and the settlement table name
 * _tablaLiquidacion. Each method builds a single SQL command through Motor with named parameters,
 * runs it as a scalar, a reader or a DataTable load, and returns plain values: vacation spans,
 * sums of signed settlement values, percentages, factors, dates or lookup tables. Methods that
 * open cnBD themselves close it in a finally block. The other methods leave the connection to
 * Motor, so they can run between those calls without clashing over its state. Several methods
 * depend on the current employee and vinculación already being set on the instance.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;

#endregion

namespace EvbeLio.CL.BD
{
    /// <summary>
    ///     Clase Accesso a Datos Generada Automaticamente
    /// </summary>
    public partial class LiquidacionBD : BaseBD
    {
        #region "VacacionesHistorico"
        /// <summary>
        /// Returns the start and end dates of the current vinculación's taken-vacation records that
        /// overlap [fechaIni, fechaFin], keyed by start date; with esAnticipado, records in state
        /// 'H' are left out.
        /// </summary>
        public Dictionary<DateTime, DateTime> ObtenerVacacionesTomadasFechasV1(DateTime fechaIni, DateTime fechaFin, bool esAnticipado)
        {
            try
            {
                // Keys are start dates, so two rows with the same start but different ends would
                // make Dictionary.Add throw.
                Dictionary<DateTime, DateTime> tablaVacacionesTomadasFechas = new Dictionary<DateTime, DateTime>();
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    // Overlap test: a record from 10 Jan to 20 Jan matches a window from 15 Jan to
                    // 31 Jan because 10 Jan <= 31 Jan and 20 Jan >= 15 Jan.
                    dbCommand.CommandText = "SELECT vt.fechaini, vt.fechafin " +
                                            "FROM VacacionesTomadas_TCL vt " +
                                            "WHERE vt.fechaini <= " + Motor.CrearParam(dbCommand, "FechaFin", DbType.DateTime, 0) +
                                            " AND vt.fechafin >= " + Motor.CrearParam(dbCommand, "FechaIni", DbType.DateTime, 0) +
                                            " AND vt.numvinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion");
                    if (esAnticipado)
                        dbCommand.CommandText += " AND vt.estado <> 'H'";
                    // GROUP BY collapses repeated identical start/end pairs, so each pair reaches
                    // the dictionary once.
                    dbCommand.CommandText += " GROUP BY vt.fechaini, vt.fechafin ";
                    Motor.ValorParam(dbCommand, "FechaIni", fechaIni);
                    Motor.ValorParam(dbCommand, "FechaFin", fechaFin);
                    // The vinculación comes from the instance field, not from a parameter, so it
                    // must be set before the call.
                    Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    // The connection is opened here and closed in the finally block below, so the
                    // reader runs on a connection this method owns for the duration.
                    cnBD.Open();

                    using (IDataReader dataReader = Motor.CrearDataReader(dbCommand))
                    {
                        while (dataReader.Read())
                            tablaVacacionesTomadasFechas.Add(dataReader.GetDateTime(0), dataReader.GetDateTime(1));
                    }
                }
                return tablaVacacionesTomadasFechas;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closes only when open, so a failure before Open does not cause a second error
                // here.
                if (cnBD.State.Equals(ConnectionState.Open))
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Converts a day count into a number of vacation periods, using the days-per-period of the
        /// vacation method assigned to the given vinculación.
        /// </summary>
        public decimal VacacionesNumeroPeriodos(decimal dNumVinculacion, decimal dDias)
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                // Divides the days by VM.DIAS and rounds to four decimals. For example, 22.5 days
                // rounds first to 23, and with DIAS = 15 the result is 1.5333.
                dcAux.CommandText = @"SELECT 
                ROUND(" + Motor.CrearParam(dcAux, "Dias") + @" /VM.DIAS, 4)
            FROM VINCULACION_TPP V
                INNER JOIN VACACIONESMETODODET_TCL VM ON VM.CODVACACIONESMETODO = V.CODVACACIONESMETODO
            WHERE 1 = 1
                AND V.NUMVINCULACION = " + Motor.CrearParam(dcAux, "NumVinculacion");
                // Rounds the days to a whole number first, with halves rounded away from zero, so
                // 22.5 becomes 23 and 22.4 becomes 22.
                Motor.ValorParam(dcAux, "Dias", Math.Round(Convert.ToDouble(dDias), MidpointRounding.AwayFromZero));
                Motor.ValorParam(dcAux, "NumVinculacion", dNumVinculacion);

                // The scalar is turned to text and parsed, so whatever LeerEscalar returns,
                // including the value it gets as its second argument, must parse as a decimal.
                return Decimal.Parse(Motor.LeerEscalar(dcAux, "0").ToString());
            }
        }

        /// <summary>
        /// Counts the non-working dates of calendar 1 that fall between the two dates, with both
        /// ends included.
        /// </summary>
        public decimal DiasCalendario(DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                // FECHANOHABIL is truncated to its date, so a time part stored with a holiday does
                // not push it outside the BETWEEN range.
                dcAux.CommandText = "SELECT COUNT(*) FROM CALENDARIODET_TH " +
                                    "WHERE 1 = 1 " +
                                    "AND CODCALENDARIO = 1 " +
                                    "AND "+Motor.Sql.TruncDate("FECHANOHABIL")+" BETWEEN " + Motor.CrearParam(dcAux, "FechaIni") +
                                    " AND " + Motor.CrearParam(dcAux, "FechaFin");
                Motor.ValorParam(dcAux, "FechaIni", FechaIni);
                Motor.ValorParam(dcAux, "FechaFin", FechaFin);

                return Decimal.Parse(Motor.LeerEscalar(dcAux, "0").ToString());
            }
        }
        #endregion

        #region ObtenerCamposVisualizacion
        /// <summary>
        /// Loads the CODENTRADA codes of alias list CONSNOMINAINFO whose CODSALIDA is not zero. A
        /// nonzero output marks which entries are returned.
        /// </summary>
        public DataTable ObtenerCamposVisualizacion()
        {
            using (var dcAux = Motor.CrearCommand(cnBD))
            {
                dcAux.CommandText = @"SELECT 
                                CODENTRADA
                                FROM 
                                ALIASNUMERODET_TH
                                WHERE
                                1=1
                                AND CODALIASNUMERO='CONSNOMINAINFO'
                                AND CODSALIDA!=0";
                var dtAux = Motor.CargarDatos(dcAux);
                return dtAux;
            }
        }
        #endregion

        /// <summary>
        /// Busca el basico última de la vinculacion
        /// Se uso RiesgoMatriz_TSG.CargarBasico(), este metodo genera lazo puesto que trata de traer la vinculación con CargarVinculacionCL()
        /// </summary>
        /// <param name="codempleado"></param>
        /// <returns></returns>
        #region BasicoXFechainicio
        public decimal BasicoXFechaInicio(decimal codempleado, DateTime Fechaini)
        {
            // The employee code is written into the SQL text, and only the start date goes in as a
            // parameter.
            var dcAux = Motor.CrearCommand(cnBD);
            // Matches the detail row whose start date equals Fechaini exactly, so a date inside a
            // period but not at its start returns nothing.
            dcAux.CommandText =
                    "Select Basico from vinculaciondet_tpp where codempleado = " + codempleado.ToString() +
                    " and Fechaini = " + Motor.CrearParam(dcAux, "FechaIni", DbType.DateTime, 0);
            Motor.ValorParam(dcAux, "FechaIni", Fechaini);
            return decimal.Parse(Motor.LeerEscalar(dcAux, "0").ToString());
        }
        #endregion

        #region ValidarPagosTerceraParte

        /// <summary>
        /// Sums the settled values of one concept for an employee over every year from Periodo
        /// onward.
        /// </summary>
        public decimal ValidarPagosTerceraParte(decimal CodEmpleado, string Periodo, string ConceptoTP)
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                // The CASE turns the NULL that SUM gives on no rows into 0.
                dcAux.CommandText = @"SELECT 
                                    (CASE WHEN SUM(L.VALOR) IS NULL THEN 0 ELSE SUM(L.VALOR) END)VALOR
                                    FROM
                                    " + _tablaLiquidacion + @" L 
                                    WHERE
                                    1=1
                                    AND " + Motor.Sql.ConvChar(Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? "EXTRACT(YEAR FROM L.FECHAINI)" : "YEAR(L.FECHAINI)") + @" >=" +
                                            Motor.CrearParam(dcAux, "Periodo", Periodo) + @"
                                    AND L.CODEMPLEADO=" + Motor.CrearParam(dcAux, "CodEmpleado", CodEmpleado) + @"
                                    AND L.CODCONCEPTO=" + Motor.CrearParam(dcAux, "CodConcepto", ConceptoTP);
                return Decimal.Parse(Motor.LeerEscalar(dcAux, "0").ToString());
            }
        }
        #endregion

        #region ObtenerCargoMatriz
        /// <summary>
        /// Returns every position-matrix row in force on FechaIniFrec: either the date lies within
        /// the row's range, or the row started on or before it and has no end date.
        /// </summary>
        public DataTable ObtenerCargoMatriz(DateTime FechaIniFrec)
        {
            using (var dcAux = Motor.CrearCommand(cnBD))
            {
                // The second condition reuses the same parameter by name through NombreParam
                // instead of creating a new one, so a single value set below serves both places.
                dcAux.CommandText = @"SELECT
                            CODCARGOMATRIZ,
                            CODCONCEPTO,
                            CODCARGOTIPO,
                            CODCARGO,
                            CODCARGOEMPRESA,
                            FECHAINI,
                            FECHAFIN,
                            CODACTOADMINISTRATIVO,
                            FECHAACTOADMINISTRATIVO,
                            NUMEROACTOADMINISTRATIVO,
                            USUARIO,
                            FECHACREACION,
                            FECHAMODIFICACION
                        FROM
                            CARGOMATRIZ_TPP
                        WHERE 1 = 1
                            AND (" + Motor.CrearParam(dcAux, "FechaIniFrec", DbType.DateTime, 0) + @" BETWEEN FECHAINI AND FECHAFIN 
                            OR FECHAINI <= " + Motor.NombreParam("FechaIniFrec") + @" AND FECHAFIN IS NULL )";
                Motor.ValorParam(dcAux, "FechaIniFrec", FechaIniFrec);
                var dtAux = Motor.CargarDatos(dcAux);
                return dtAux;
            }
        }
        #endregion

        #region ObtenerValorHistorico

        /// <summary>
        /// Returns the value of a concept in the employee's most recent settlement (highest
        /// CODNOMINA) among settlements with CODPROCEDENCIA 1 or 4 in state 'H'.
        /// </summary>
        public decimal ObtenerValorHistorico(decimal CodEmpleado, string CodConcepto)
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                // The subquery correlates on the employee, so the highest CODNOMINA is chosen per
                // employee. Rows whose VALOR is exactly 360 are excluded.
                dcAux.CommandText = @"SELECT 
                                    L.VALOR 
                                    FROM 
                                    " + _tablaLiquidacion + @" L 
                                    WHERE 
                                    L.CODNOMINA=(SELECT MAX(L2.CODNOMINA) FROM " + _tablaLiquidacion + @" L2 WHERE L2.CODEMPLEADO=L.CODEMPLEADO AND L2.CODPROCEDENCIA IN(1,4) AND L2.ESTADO='H') 
                                    AND L.CODEMPLEADO=" + Motor.CrearParam(dcAux, "CODEMPLEADO", CodEmpleado) + @" 
                                    AND L.VALOR != 360 
                                    AND L.CODCONCEPTO=" + Motor.CrearParam(dcAux, "CODCONCEPTO", CodConcepto);

                return Decimal.Parse(Motor.LeerEscalar(dcAux, "0").ToString());
            }
        }
        #endregion

        #region "Tiempo Servicio"
        /// <summary>
        /// Loads the concepts of collection TIEMPOSERVICIOSUMA, which is paired with the
        /// TIEMPOSERVICIOREINIC collection loaded next.
        /// </summary>
        public DataTable CargarConceptosSumTiempoServicio()
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                dcAux.CommandText = "SELECT * FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='TIEMPOSERVICIOSUMA'";
                return Motor.CargarDatos(dcAux);
            }
        }

        /// <summary>
        /// Loads the concepts of collection TIEMPOSERVICIOREINIC, counterpart of the suma
        /// collection above.
        /// </summary>
        public DataTable CargarConceptosReiTiempoServicio()
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                dcAux.CommandText = "SELECT * FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='TIEMPOSERVICIOREINIC'";
                return Motor.CargarDatos(dcAux);
            }
        }
        #endregion

        #region rbAux DatosFrecuencia
        /// <summary>
        /// Busca fechas fecha inicio y fin de frecuencia por el codnomina
        /// </summary>
        /// <param name="codNomina"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        public void DatosFrecuencia(string codNomina, ref DateTime FechaIni, ref DateTime FechaFin)
        {
            // Stores the command in the instance field dcDatosFrecuencia. The using block disposes
            // it on exit, so the field is left referring to a disposed command.
            using (dcDatosFrecuencia = Motor.CrearCommand(cnBD))
            {
                dcDatosFrecuencia.CommandText = "SELECT fechaini, fechafin FROM ProcesoLiquidacionDet_TCL WHERE codnomina = " + Motor.CrearParam(dcDatosFrecuencia, "codNomina");
                Motor.ValorParam(dcDatosFrecuencia, "codNomina", codNomina);

                // Opens the connection here; the finally below closes it even when the not-found
                // exception is thrown.
                cnBD.Open();
                try
                {
                    var rbAux = Motor.CrearDataReader(dcDatosFrecuencia);

                    // Only the first row is read. The ref arguments are overwritten only when a
                    // row exists; otherwise the caller's dates stay as they were and an
                    // ApplicationException is thrown.
                    if (rbAux.Read())
                    {
                        FechaIni = (DateTime)rbAux["FechaIni"];
                        FechaFin = (DateTime)rbAux["FechaFin"];
                    }
                    else
                        throw new ApplicationException("Datos no encontrados para frecuencia en funcion DatosFrecuencia");
                    rbAux.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }

        #endregion

        #region "Retroactivos"

        /// <summary>
        /// Loads pending retroactive novelties (state 'P') dated exactly FechaLiq into
        /// TablaRetroActivoLista. The base query is chosen by CodProceso, and the rows are then
        /// narrowed by Opcion and optionally to vinculaciones with errors.
        /// </summary>
        public void CargarRetroActivoVinculaciones(string Opcion, string Lista, DateTime FechaLiq, bool Erroneos, int CodProceso,
            string CodNomina)
        {
            string sQry = "";

            // Process 21 (retirement) keeps vinculaciones in state 1 whose detail rows have
            // TipoReg 2.
            if (CodProceso == 21)
            { // RetroActivos de Retiro
                sQry = "SELECT nr.NumVinculacion, nr.FechaIni, nr.FechaFin " +
                        "FROM NovRetroactivo_TCL nr, VinculacionDet_TPP vd, Vinculacion_TPP v " +
                        "WHERE v.Numvinculacion = vd.Numvinculacion " +
                        "AND nr.NumVinculacion = v.Numvinculacion " +
                        "AND nr.Estado IN ('P') " +
                        "AND nr.fechaliquidacion = " + Motor.Sql.Fecha(FechaLiq) + " " +
                        "AND v.CodVinculacionEstado = 1 " +
                        "AND TipoReg = 2";
            }
            // Process 20 (reinstatement) keeps vinculaciones in state 2 and joins only their
            // latest dated detail row, the one with the highest non-null FechaIni.
            if (CodProceso == 20)
            { // RetroActivos de Reintegro
                sQry = "SELECT nr.NumVinculacion, nr.FechaIni, nr.FechaFin " +
                        "FROM NovRetroactivo_TCL nr, Vinculacion_TPP v, VinculacionDet_TPP vd " +
                        "WHERE v.Numvinculacion = nr.NumVinculacion " +
                        "AND vd.Numvinculacion = v.Numvinculacion " +
                        "AND nr.Estado IN ('P') " +
                        "AND nr.fechaliquidacion = " + Motor.Sql.Fecha(FechaLiq) + " " +
                        "AND v.CodVinculacionEstado = 2 " +
                        "AND vd.FechaIni IS NOT NULL " +
                        "AND vd.FechaIni = ( " +
                        " SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2 " +
                        " WHERE v2.NumVinculacion = vd.NumVinculacion " +
                        " AND v2.FechaIni IS NOT NULL " +
                        ")";
            }
            // Process 13 (incapacity only) applies no vinculación-state filter and uses the latest
            // dated detail row with TipoReg 1 or 2.
            if (CodProceso == 13)
            { // Sólo incapacidad
                sQry = "SELECT nr.NumVinculacion, nr.FechaIni, nr.FechaFin " +
                        "FROM NovRetroactivo_TCL nr, VinculacionDet_TPP vd, Vinculacion_TPP v " +
                        "WHERE v.Numvinculacion = nr.NumVinculacion " +
                        "AND vd.Numvinculacion = v.Numvinculacion " +
                        "AND nr.Estado IN ('P') " +
                        "AND nr.fechaliquidacion = " + Motor.Sql.Fecha(FechaLiq) + " " +
                        "AND vd.FechaIni IS NOT NULL " +
                        "AND vd.FechaIni = ( " +
                        " SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2 " +
                        " WHERE v2.NumVinculacion = vd.NumVinculacion " +
                        " AND v2.FechaIni IS NOT NULL " +
                        " AND v2.TipoReg IN (1, 2) " +
                        ")";
            }

            IDbCommand dbCommand = Motor.CrearCommand(cnBD);
            try
            {
                // All three base queries use the aliases v and vd, so the filters below apply to
                // whichever was chosen. An Opcion not listed adds no filter.
                switch (Opcion)
                {
                    case "Empleado":
                    case "Retiro":
                        // "Empleado" and "Retiro" both filter by employee code. ParametrosLista
                        // builds the IN contents on this same command.
                        sQry = sQry + " AND v.CodEmpleado IN (" + ParametrosLista(dbCommand, "Lista", Lista) + ")";
                        break;
                    case "Esquema":
                        sQry = sQry + " AND vd.CodEsquema IN (" + ParametrosLista(dbCommand, "Lista", Lista) + ")";
                        break;
                    case "CentroCosto":
                        sQry = sQry + " AND vd.CodCentroCosto IN (" + ParametrosLista(dbCommand, "Lista", Lista) + ")";
                        break;
                    case "Cargo":
                        sQry = sQry + " AND EXISTS (SELECT 'X' FROM CargoEmpresa_TPP ce WHERE ce.CodCargoEmpresa = vd.CodCargoEmpresa AND ce.CodCargo IN (" + ParametrosLista(dbCommand, "Lista", Lista) + "))";
                        break;
                    case "Sucursal":
                        sQry = sQry + " AND vd.CodSucursal IN (" + ParametrosLista(dbCommand, "Lista", Lista) + ")";
                        break;
                    case "Lista":
                        // "Lista" treats the given codes as saved lists and takes the employee
                        // codes stored as their VALOR entries.
                        sQry = sQry + " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + ParametrosLista(dbCommand, "Lista", Lista) + "))";
                        break;
                }
                // Keeps only vinculaciones that have an error message (Tipo 'E') for this process
                // and payroll.
                if (Erroneos)
                    sQry = sQry + " AND EXISTS(SELECT 'X' FROM LiquidacionMensaje_TCL lm where lm.Tipo = 'E' AND lm.NumVinculacion = v.NumVinculacion AND lm.CodProceso = " + CodProceso + " AND lm.CodNomina = " + Motor.Sql.Cadena(CodNomina) + ")";
                // The ordering groups the results by scheme and then by vinculación.
                sQry += " ORDER BY vd.CodEsquema, vd.NumVinculacion";
                dbCommand.CommandText = sQry;
                Motor.CargarDatos(TablaRetroActivoLista, dbCommand);
            }
            finally
            {
                // The command is disposed in finally whether or not the load succeeded.
                dbCommand.Dispose();
            }
        }
        #endregion

        #region rbDs Suma Valor Concepto Fecha Estado
        /// <summary>
        /// Sums the signed settlement value (the expression from ValorSigno) in LIQUIDACION_TCL for
        /// the current employee and vinculación, one concept and state, on one exact date.
        /// </summary>
        public decimal SumaValorFechaEstadoLiquidacion(string CodConcepto, DateTime Fecha, string Estado)
        {
            // The command is also stored in the instance field dcSumaValorFechaEstado, and the
            // using block disposes it on exit.
            using (IDbCommand cmd = dcSumaValorFechaEstado = Motor.CrearCommand(cnBD))
            {

                dcSumaValorFechaEstado.CommandText = "SELECT SUM(" + ValorSigno() + ") FROM LIQUIDACION_TCL WHERE CODEMPLEADO = " + Motor.CrearParam(dcSumaValorFechaEstado, "CodEmpleado") + " AND NUMVINCULACION = " + Motor.CrearParam(dcSumaValorFechaEstado, "NumVinculacion") + " AND CODCONCEPTO = " + Motor.CrearParam(dcSumaValorFechaEstado, "CodConcepto") + " AND ESTADO = " + Motor.CrearParam(dcSumaValorFechaEstado, "Estado") + " AND FECHA = " + Motor.CrearParam(dcSumaValorFechaEstado, "Fecha", DbType.Date, 0);
                Motor.ValorParam(dcSumaValorFechaEstado, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaValorFechaEstado, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaValorFechaEstado, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcSumaValorFechaEstado, "Estado", Estado);
                Motor.ValorParam(dcSumaValorFechaEstado, "Fecha", Fecha);
                // The scalar is cast straight to decimal, so LeerEscalar must yield a decimal
                // here. 0M is given to it as the second argument.
                return (decimal)Motor.LeerEscalar(dcSumaValorFechaEstado, 0M);
            }
        }
        #endregion

        #region rbDtAux ObtenerFechasConceptoHistorico

        /// <summary>
        /// Returns the FECHAINI and FECHA of settlement rows of one concept and state, for the
        /// current employee and vinculación, whose span overlaps [FechaIni, FechaFin].
        /// </summary>
        public DataTable ObtenerFechasConceptoHistorico(string CodConcepto, DateTime FechaIni, DateTime FechaFin, string Estado)
        {
            // Clamps the start to the hire date, so a window from 1 Jan with hire on 15 Mar is
            // searched from 15 Mar.
            if (FechaIni < dtFechaIngreso)
                FechaIni = dtFechaIngreso;

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {

                DataTable dtAux = new DataTable();
                // Overlap test: a row from 10 Mar to 20 Mar matches a window from 15 Mar to 31 Mar
                // because 10 Mar <= 31 Mar and 20 Mar >= 15 Mar.
                cmd.CommandText = "SELECT FECHAINI, FECHA FROM " + _tablaLiquidacion + " WHERE ESTADO = " + Motor.CrearParam(cmd, "Estado") + " AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") + " AND NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion") + " AND CODCONCEPTO = " + Motor.CrearParam(cmd, "CodConcepto") + " AND FECHAINI <= " + Motor.CrearParam(cmd, "FechaFin", DbType.Date, 0) + " AND FECHA >= " + Motor.CrearParam(cmd, "FechaIni", DbType.Date, 0);
                Motor.ValorParam(cmd, "Estado", Estado);
                Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(cmd, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(cmd, "CodConcepto", CodConcepto);
                Motor.ValorParam(cmd, "FechaIni", FechaIni);
                Motor.ValorParam(cmd, "FechaFin", FechaFin);
                Motor.CargarDatos(dtAux, cmd);
                return dtAux;
            }
        }

        #endregion

        #region rbAux CargarNovedadesParticion
        /// <summary>
        /// Builds a map from input code to output code for alias list NOVPER_LIQDET.
        /// </summary>
        public Dictionary<string, string> CargarNovedadesParticion()
        {
            var respuesta = new Dictionary<string, string>();
            try
            {
                using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
                {
                    dcAux.CommandText =
                        "SELECT CODENTRADA, CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'NOVPER_LIQDET'";
                    // The connection is opened here because the reader runs straight on the
                    // command; the finally below closes it.
                    cnBD.Open();
                    using (IDataReader rbAux = dcAux.ExecuteReader())
                    {
                        while (rbAux.Read())
                        {
                            // GetString requires both columns to be strings. A repeated CODENTRADA
                            // would make Add throw.
                            respuesta.Add(rbAux.GetString(0), rbAux.GetString(1));
                        }
                    }
                }
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

            return respuesta;
        }
        #endregion

        #region rbDr CargarPorcentajes Area
        /// <summary>
        /// Returns the SGP and RP percentages for the position value of one detail row of a
        /// vinculación in force on a date, as (SGP, RP).
        /// </summary>
        public Tuple<decimal, decimal> CargarPorcentajeArea(decimal numVinculacion, decimal vinculacionDet, DateTime fecha)
        {
            try
            {
                using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
                {
                    // The acting position (CODENCARGO) and acting grade (GRADOENCARGO) override
                    // the regular ones when present. A CODESQUEMA of 0 in CARGOVALOR_TPP matches
                    // any scheme.
                    dcAux.CommandText = @"SELECT CV.PORCENTAJESGP, CV.PORCENTAJERP
                        FROM VINCULACIONDET_TPP VD
                        INNER JOIN CARGOEMPRESA_TPP CE ON CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END = CE.CODCARGOEMPRESA
                        INNER JOIN CARGOVALOR_TPP CV
                            ON CE.CODCARGO = CV.CODCARGO
                            AND CASE WHEN VD.GRADOENCARGO IS NOT NULL THEN VD.GRADOENCARGO ELSE VD.GRADO END = CV.GRADO
                            AND (CV.CODESQUEMA = 0 OR VD.CODESQUEMA = CV.CODESQUEMA)
                            AND CV.FECHAINI <= " + Motor.CrearParam(dcAux, "fecha", fecha) + @"
                            AND (CV.FECHAFIN IS NULL OR CV.FECHAFIN >= " + Motor.NombreParam("fecha") + @")
                        WHERE VD.NUMVINCULACION = " + Motor.CrearParam(dcAux, "numVinculacion", numVinculacion) + @"
                        AND VD.VINCULACIONDET = " + Motor.CrearParam(dcAux, "vinculacionDet", vinculacionDet) + @"
                        ORDER BY CASE CV.CODESQUEMA WHEN 0 THEN 2 ELSE 1 END";
                    cnBD.Open();
                    using (IDataReader rbAux = dcAux.ExecuteReader())
                    {
                        if (rbAux.Read())
                        {
                            // A NULL percentage becomes 0 instead of failing in GetDecimal.
                            decimal porcentajeSGP = 0, porcentajeRP = 0;

                            if (!rbAux.IsDBNull(0))
                                porcentajeSGP = rbAux.GetDecimal(0);
                            if (!rbAux.IsDBNull(1))
                                porcentajeRP = rbAux.GetDecimal(1);

                            return new Tuple<decimal, decimal>(porcentajeSGP, porcentajeRP);
                        }

                        // With no matching position value, both percentages are returned as 0.
                        return new Tuple<decimal, decimal>(0M, 0M);
                    }
                }
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        #endregion

        #region rbAux Tabla Ajuste
        /// <summary>
        /// Returns the adjustment factor of a table for a given year and month. 0M is given to
        /// LeerEscalar as its second argument.
        /// </summary>
        public decimal TablaAjusteDet(decimal codTablaAjuste, int periodo, int mes)
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                dcAux.CommandText = "SELECT FACTOR FROM TABLAAJUSTEDET_TCL WHERE CODTABLAAJUSTE = " + Motor.CrearParam(dcAux, "codTablaAjuste", codTablaAjuste) + " AND PERIODO = " + Motor.CrearParam(dcAux, "periodo", periodo) + " AND MES = " + Motor.CrearParam(dcAux, "mes", mes);
                return Convert.ToDecimal(Motor.LeerEscalar(dcAux, 0M));
            }
        }
        #endregion

        #region CargarBasicoUltimaSuspension Suspensión
        /// <summary>
        /// Returns the base salary of the latest detail row (highest VINCULACIONDET) whose labour
        /// situation is in the given list; 0M is the second argument to LeerEscalar.
        /// </summary>
        public decimal CargarBasicoUltimaSuspension(decimal numVinculacion, string sitLabSuspensionLista)
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                dcAux.CommandText = "SELECT BASICO FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = " + Motor.CrearParam(dcAux, "numVinculacion", numVinculacion) + " AND CODSITUACIONLABORAL IN (" + ParametrosLista(dcAux, "sitLab", sitLabSuspensionLista) + ") ORDER BY VINCULACIONDET DESC";
                return Convert.ToDecimal(Motor.LeerEscalar(dcAux, 0M));
            }
        }

        // ParametrosLista: second copy left out; the kept copy is in LiquidacionBD.DatosProceso.cs.
        #endregion

        #region SumaConceptoFecha
        public decimal SumaConceptoFecha(string Coleccion, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {

                DataTable dt = new DataTable();
                // Sums signed values for every concept in the collection, dated from FechaIni to
                // FechaFin inclusive, for the current employee.
                cmd.CommandText = "SELECT SUM(" + ValorSigno() + ") SUMA FROM " + _tablaLiquidacion + " WHERE CODEMPLEADO = " + Motor.CrearParam(cmd, "CodEmpleado") + " AND CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = " + Motor.CrearParam(cmd, "Coleccion") + ")  AND FECHA >= " + Motor.CrearParam(cmd, "FechaIni", DbType.Date, 0) + " AND FECHA <= " + Motor.CrearParam(cmd, "FechaFin", DbType.Date, 0) + " AND NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion");
                Motor.ValorParam(cmd, "CodEmpleado", dCodEmpleado);
                // This query takes the vinculación from the NumVinculacion property, while other
                // methods here use the field dNumVinculacion.
                Motor.ValorParam(cmd, "NumVinculacion", this.NumVinculacion);
                Motor.ValorParam(cmd, "Coleccion", Coleccion);
                Motor.ValorParam(cmd, "FechaIni", FechaIni);
                Motor.ValorParam(cmd, "FechaFin", FechaFin);

                return Convert.ToDecimal(Motor.LeerEscalar(cmd, 0));
            }
        }
        #endregion

        #region DiasVacacionesHistoricos

        /// <summary>
        /// Counts the vacation days recorded under one concept and state that fall within
        /// [FechaIniLiq, FechaFinLiq]. Each history row's end date and day count are used to
        /// rebuild its start date, and the overlap is then measured.
        /// </summary>
        public decimal DiasVacacionesHistoricos(string CodConcepto, DateTime FechaIniLiq, DateTime FechaFinLiq, string Estado, DateTime FechaIniMinLiq, DateTime FechaFinMaxLiq)
        {
            decimal DiasVacacionesHistoricos = 0;
            DataTable dt = new DataTable();
            // Clamps the window start to the hire date, as in ObtenerFechasConceptoHistorico.
            if (FechaIniLiq < dtFechaIngreso)
                FechaIniLiq = dtFechaIngreso;

            using (IDbCommand cmd = dcVacacionesHistoricas = Motor.CrearCommand(cnBD))
            {

                // Rows are read from the clamped start up to FechaFinMaxLiq and sorted by date, so
                // the loop below can stop at the first row past FechaFinLiq.
                dcVacacionesHistoricas.CommandText = "Select Valor, Fecha from " + _tablaLiquidacion + " Where NumVinculacion=" + Motor.CrearParam(dcVacacionesHistoricas, "NumVinculacion") + " and Estado=" + Motor.CrearParam(dcVacacionesHistoricas, "Estado") + " and CodConcepto=" + Motor.CrearParam(dcVacacionesHistoricas, "CodConcepto") + " and Fecha between " + Motor.CrearParam(dcVacacionesHistoricas, "FechaIni", DbType.Date, 0) + " and " + Motor.CrearParam(dcVacacionesHistoricas, "FechaFin", DbType.Date, 0) + " order by Fecha";
                Motor.ValorParam(dcVacacionesHistoricas, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcVacacionesHistoricas, "Estado", Estado);
                Motor.ValorParam(dcVacacionesHistoricas, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcVacacionesHistoricas, "FechaIni", FechaIniLiq);
                Motor.ValorParam(dcVacacionesHistoricas, "FechaFin", FechaFinMaxLiq);
                dt = Motor.CargarDatos(dcVacacionesHistoricas);
            }
            DateTime dFechaHistorica = new DateTime();
            DateTime dFechaHistoricaIni = new DateTime();
            int dTempValor = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (!DBNull.Value.Equals(dt.Rows[i]["Fecha"]) && !DBNull.Value.Equals(dt.Rows[i]["Valor"]))
                {
                    dFechaHistorica = Convert.ToDateTime(dt.Rows[i]["Fecha"]);
                    dTempValor = Convert.ToInt32(dt.Rows[i]["Valor"]);
                    // Rebuilds the start by going back Valor days, plus one unless the end falls
                    // on day 31. For example, end 15 Mar with 10 days gives 6 Mar, and end 31 Mar
                    // with 10 days gives 21 Mar.
                    dFechaHistoricaIni = dFechaHistorica.AddDays(dTempValor * (-1) + (dFechaHistorica.Day == 31 ? 0 : 1));
                    // The cases are tried in order. A span fully inside adds all its days. A span
                    // that starts inside and ends after adds the days from its start to
                    // FechaFinLiq. A span that starts before and ends inside adds the days from
                    // FechaIniLiq to its end. A span covering the whole window adds the window's
                    // days.
                    if (dFechaHistoricaIni >= FechaIniLiq && dFechaHistorica <= FechaFinLiq)
                        DiasVacacionesHistoricos += dTempValor;
                    else if (dFechaHistoricaIni >= FechaIniLiq && dFechaHistoricaIni <= FechaFinLiq)
                        DiasVacacionesHistoricos += Fecha.DiferenciaDias(dFechaHistoricaIni, FechaFinLiq);
                    else if (dFechaHistorica >= FechaIniLiq && dFechaHistorica <= FechaFinLiq)
                        DiasVacacionesHistoricos += Fecha.DiferenciaDias(FechaIniLiq, dFechaHistorica);
                    else if (dFechaHistoricaIni <= FechaIniLiq && dFechaHistorica >= FechaFinLiq)
                        DiasVacacionesHistoricos += Fecha.DiferenciaDias(FechaIniLiq, FechaFinLiq);
                    // Because rows are sorted by date, once an end date passes FechaFinLiq no
                    // later row can end inside the window, so the loop stops.
                    if (dFechaHistorica > FechaFinLiq)
                    {
                        break;
                    }
                }
            }
            return DiasVacacionesHistoricos;
        }
        /// <summary>
        /// Reports whether an initial vacation novelty of the given concept, running within the
        /// dates, is tied through a shared vacation period to a deferral ('D') record with a VACINT
        /// novelty whose state is 'H'. Only process type "I" is checked; any other type returns
        /// false without querying.
        /// </summary>
        public bool EsHistoricoVacacionesInicialInterrOAplaz(string sConcepto, string sTipoProceso, DateTime dFechaIniLiq, DateTime dFechaFinLiq)
        {
            using (IDbCommand dcAux = Motor.CrearCommand(cnBD))
            {
                if (sTipoProceso == "I")
                {
                    // The chain is: the novelty of origin 3 leads to the initial taken record
                    // (tipo 'I', not unlinked), then through its detail period to the deferral
                    // record, which must have its own origin-14 VACINT novelty. The distinct state
                    // of that deferral record is what gets returned.
                    dcAux.CommandText = @" SELECT distinct VTO.ESTADO
                        FROM NOVPERIODICA_TCL N
                        INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = N.NUMVINCULACION
                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = N.CODCONCEPTO
                        INNER JOIN VACACIONESTOMADAS_TCL VT ON VT.NUMVINCULACION = N.NUMVINCULACION AND
                                                                N.ORIGEN = 3 AND
                                                                VT.PROCESO = N.DETORIGEN
						INNER JOIN VACACIONESTOMADASDET_TCL vdt on vdt.numvinculacion = vt.numvinculacion and vt.proceso = vdt.proceso
                        INNER JOIN VACACIONESTOMADASDET_TCL vdto ON vdto.NUMVINCULACION = vdt.NUMVINCULACION AND vdto.PERIODO = vdt.PERIODO
                        INNER JOIN VACACIONESTOMADAS_TCL VTO ON VTO.NUMVINCULACION = vdto.NUMVINCULACION AND VTO.PROCESO = vdto.PROCESO AND VTO.TIPO = 'D'
                        INNER JOIN NOVPERIODICA_TCL N2 ON N2.NUMVINCULACION = VTO.NUMVINCULACION AND N2.ORIGEN = 14 AND VTO.PROCESO = N2.DETORIGEN AND N2.CODCONCEPTO = 'VACINT' 
                        WHERE N.NUMVINCULACION = " + Motor.CrearParam(dcAux, "NumVinculacion", this.NumVinculacion) + @"
                                AND N.FECHAINI <= " + Motor.CrearParam(dcAux, "FechaFin", dFechaFinLiq) + @"
                                AND (N.FECHAFIN >= " + Motor.CrearParam(dcAux, "FechaIni", dFechaIniLiq) + @" OR N.FECHAFIN IS null)
                                AND N.ESTADO IN ('R')
								AND C.CODCONCEPTO = " + Motor.CrearParam(dcAux, "CodConcepto", sConcepto) + @"
								and vt.tipo = 'I'
                                AND C.FUNCIONNOVEDAD IN ('D')
								  AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";
                }
                else
                    return false;

                // LeerEscalar reads one value. With no rows, the empty-string second argument
                // reaches the check below, and only a value of exactly "H" gives true.
                string sRbAux = Motor.LeerEscalar(dcAux, "").ToString();
                if (!String.IsNullOrWhiteSpace(sRbAux) && sRbAux == "H")
                    return true;
                return false;
            }
        }
        #endregion
    }
}
