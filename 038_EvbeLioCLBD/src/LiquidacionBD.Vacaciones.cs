/*
 * Reads vacation, benefit, pension and salary data for one employment link and either returns
 * single values or fills the typed tables of the LiquidacionDs dataset held in dsLiquidacion.
 * Nearly every method creates its command on the shared connection cnBD through Motor and builds
 * the SQL text with placeholders returned by CrearParam or NombreParam. Values come either from
 * CrearParam itself or from later ValorParam calls. Most queries are keyed by the dNumVinculacion
 * field, and some join against the table named in _tablaLiquidacion, so both must be set before
 * these methods run. Methods that use a data reader open cnBD themselves, and most of the others
 * close it in a finally block only if it is still open.
 */
using System;
using System.Data;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        #region colecciones

        /// <summary>
        /// Returns CodEmpleado for the given link, converting the scalar with Convert.ToDecimal; 0
        /// is passed to LeerEscalar as its second argument.
        /// </summary>
        public decimal ObtenerCodEmpleado(decimal NumVinculacion)
        {
            IDbCommand dbCommand;
            using (dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = "SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion);

                return Convert.ToDecimal(Motor.LeerEscalar(dbCommand, 0));
            }
        }
        /// <summary>
        /// Returns the CodCausante of the pension record for the given link. The scalar goes
        /// through ToString and decimal.Parse, so any result that is not numeric text throws
        /// FormatException.
        /// </summary>
        public decimal ObtenerCodCausante(decimal NumVinculacion)
        {
            IDbCommand dbCommand;
            using (dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = "SELECT CodCausante FROM Pensionado_TPP WHERE NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion);

                return decimal.Parse(Motor.LeerEscalar(dbCommand, 0).ToString());
            }
        }
        /// <summary>
        /// Lists the other pension links whose CodCausante equals CodEmpleado, excluding the link
        /// in dNumVinculacion. A link qualifies when it is active (state 1), has a TipoReg 2 detail
        /// row, and either has no retirement date or has a confirmed retirement on or after
        /// RetiroFecha. Example: with RetiroFecha 2023-06-30, a link with a confirmed retirement on
        /// 2023-07-15 is kept, one with 2023-05-01 is dropped, and one with an unconfirmed future
        /// date is also dropped.
        /// </summary>
        public DataTable ObtenerCausanteRefMultiple(decimal CodEmpleado, decimal NumVinculacion, DateTime RetiroFecha)
        {
            IDbCommand dbCommand;
            using (dbCommand = Motor.CrearCommand(cnBD))
            {
                // Values are written into the SQL as literals through Motor.Sql.Numero and
                // Motor.Sql.Fecha, not as parameters. GROUP BY collapses the several rows the
                // detail join can produce into one row per link.
                dbCommand.CommandText = "SELECT P.NUMVINCULACION FROM PENSIONADO_TPP P " +
                    " INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = P.NUMVINCULACION " + 
                    " INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = P.NUMVINCULACION " +
                    " WHERE " +
                    " P.CODCAUSANTE = " + Motor.Sql.Numero(CodEmpleado) + " AND P.NUMVINCULACION <> " + Motor.Sql.Numero(dNumVinculacion) +
                    " AND ((V.RETIROFECHA >=" + Motor.Sql.Fecha(RetiroFecha) + " AND V.RETIROCONFIRMADO = 'S') OR V.RETIROFECHA IS NULL)" +
                    " AND VD.TIPOREG = 2 AND V.CODVINCULACIONESTADO = 1 "+
                    " GROUP BY P.NUMVINCULACION";

                return Motor.CargarDatos(dbCommand);
            }
        }
        /// <summary>
        /// Returns the base salary of the given active link from its TipoReg 2 detail row.
        /// BASICOENCARGO is used when it is set and not zero; otherwise BASICO is used. Example:
        /// BASICOENCARGO 0 and BASICO 2,000,000 give 2,000,000. BASICOENCARGO 2,500,000 gives
        /// 2,500,000.
        /// </summary>
        public decimal ObtenerBasicoSegundoCausante(decimal NumVinculacion)
        {
            IDbCommand dbCommand;
            using (dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = " SELECT " +
                                    " (CASE WHEN (VD.BASICOENCARGO IS NOT NULL AND VD.BASICOENCARGO != 0) THEN VD.BASICOENCARGO ELSE VD.BASICO END) BASICO\r\n" +
                                    " from\r\n" +
                                    " Vinculacion_TPP V\r\n" +
                                    " INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION\r\n" +
                                    " where \r\n" +
                                    " V.CodVinculacionEstado = 1 " +
                                    " AND V.NUMVINCULACION=" + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion) + "\r\n" +
                                    " AND VD.TIPOREG = 2 ";
                return decimal.Parse(Motor.LeerEscalar(dbCommand, 0).ToString());
            }
        }
        #endregion

        /// <summary>
        /// Adds up the salary increases recorded for the link in dNumVinculacion whose detail
        /// FechaIni falls between FechaIni and FechaFin, inclusive at both ends. Only novelty codes
        /// listed in CodVinculacionNovedad count, and detail rows already settled under CodConcepto
        /// in _tablaLiquidacion are skipped. Each increase is the row's Basico minus the previous
        /// basic salary. Example: a change from 1,000,000 to 1,100,000 adds 100,000.
        /// </summary>
        public decimal IncBas(DateTime FechaIni, DateTime FechaFin, string CodConcepto, string CodVinculacionNovedad)
        {
            IDbCommand dbCommand;

            IDataReader dataReader;

            decimal res = 0;

            try
            {
                using (dbCommand = Motor.CrearCommand(cnBD))
                {
                    // CodVinculacionNovedad is a comma-separated list. Each item gets its own
                    // parameter, named CodVinculacionNovedad0, CodVinculacionNovedad1 and so on.
                    // Spaces and single quotes are trimmed from the ends of each item, so "'A',
                    // 'B'" yields the values A and B.
                    string[] novedades = CodVinculacionNovedad.Split(',');
                    string listaNovedades = string.Empty;
                    string listaNovedadesNombres = string.Empty;

                    for (int i = 0; i < novedades.Length; i++)
                    {
                        string nombreParam = "CodVinculacionNovedad" + i;

                        if (i > 0)
                        {
                            listaNovedades += ", ";
                            listaNovedadesNombres += ", ";
                        }

                        // listaNovedades gets the placeholders that CrearParam creates for the
                        // first SELECT. listaNovedadesNombres gets the names of the same
                        // parameters, so the UNION branch reuses them instead of creating
                        // duplicates.
                        listaNovedades += Motor.CrearParam(dbCommand, nombreParam, novedades[i].Trim().Trim('\''));
                        listaNovedadesNombres += Motor.NombreParam(nombreParam);
                    }

                    // The first branch pairs each qualifying detail row vd with v, the detail row
                    // that has the latest FechaIni before vd's FechaIni, and it excludes Origen 6
                    // and 8. The second branch handles a vd with no earlier dated row. It excludes
                    // only Origen 6 and pairs vd with the row that has the latest FechaCreacion
                    // before vd's. UNION drops duplicate (Basico, BasicoAnterior) pairs, so two
                    // increases with identical amounts are counted once.
                    dbCommand.CommandText =
                        "SELECT vd.Basico\r\n" +
                            ", v.Basico BasicoAnterior\r\n" +
                        "FROM VinculacionDet_TPP vd\r\n" +
                            ", VinculacionDet_TPP v\r\n" +
                        "WHERE vd.NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion") + "\r\n" +
                            "AND vd.FechaIni IS NOT NULL\r\n" +
                            "AND vd.FechaIni BETWEEN " + Motor.CrearParam(dbCommand, "FechaIni", System.Data.DbType.DateTime) + " AND " + Motor.CrearParam(dbCommand, "FechaFin", System.Data.DbType.DateTime) + "\r\n" +
                            "AND vd.TipoReg IN (1, 2)\r\n" +
                            "AND vd.Origen NOT IN (6, 8)\r\n" +
                            "AND vd.CodVinculacionNovedad IN (" + listaNovedades + ")\r\n" +
                            "AND NOT EXISTS (\r\n" +
                                "SELECT 'X'\r\n" +
                                "FROM " + this._tablaLiquidacion + " l\r\n" +
                                "WHERE l.NumVinculacion = vd.NumVinculacion\r\n" +
                                    "AND l.VinculacionDet = vd.VinculacionDet\r\n" +
                                    "AND l.CodConcepto = " + Motor.CrearParam(dbCommand, "CodConcepto") + "\r\n" +
                            ")\r\n" +
                            "AND v.NumVinculacion = vd.NumVinculacion\r\n" +
                            "AND v.FechaIni IS NOT NULL\r\n" +
                            "AND v.FechaIni = (\r\n" +
                                "SELECT MAX(v1.FechaIni)\r\n" +
                                "FROM VinculacionDet_TPP v1\r\n" +
                                "WHERE v1.NumVinculacion = v.NumVinculacion\r\n" +
                                "AND v1.FechaIni IS NOT NULL\r\n" +
                                "AND v1.FechaIni < vd.FechaIni\r\n" +
                            ")\r\n" +
                        "UNION\r\n" +
                        "SELECT vd.Basico\r\n" +
                            ", v.Basico BasicoAnterior\r\n" +
                        "FROM VinculacionDet_TPP vd\r\n" +
                            ", VinculacionDet_TPP v\r\n" +
                        "WHERE vd.NumVinculacion = " + Motor.NombreParam("NumVinculacion") + "\r\n" +
                            "AND vd.FechaIni IS NOT NULL\r\n" +
                            "AND vd.FechaIni BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + "\r\n" +
                            "AND vd.TipoReg IN (1, 2)\r\n" +
                            "AND vd.Origen NOT IN (6)\r\n" +
                            "AND vd.CodVinculacionNovedad IN (" + listaNovedadesNombres + ")\r\n" +
                            "AND NOT EXISTS (\r\n" +
                                "SELECT 'X'\r\n" +
                                "FROM " + this._tablaLiquidacion + " l\r\n" +
                                "WHERE l.NumVinculacion = vd.NumVinculacion\r\n" +
                                    "AND l.VinculacionDet = vd.VinculacionDet\r\n" +
                                    "AND l.CodConcepto = " + Motor.NombreParam("CodConcepto") + "\r\n" +
                            ")\r\n" +
                            "AND NOT EXISTS(\r\n" +
                                "SELECT 'X'\r\n" +
                                "FROM VinculacionDet_TPP vn\r\n" +
                                "WHERE vn.NumVinculacion = vd.NumVinculacion\r\n" +
                                    "AND vn.FechaIni IS NOT NULL\r\n" +
                                    "AND vn.FechaIni < vd.FechaIni\r\n" +
                            ")\r\n" +
                            "AND v.NumVinculacion = vd.NumVinculacion\r\n" +
                            "AND v.FechaCreacion = (\r\n" +
                                "SELECT MAX(v1.FechaCreacion)\r\n" +
                                "FROM VinculacionDet_TPP v1\r\n" +
                                "WHERE v1.NumVinculacion = v.NumVinculacion\r\n" +
                                "AND v1.FechaCreacion < vd.FechaCreacion\r\n" +
                            ")\r\n" +
                        "";

                    // Values are set only after CommandText is complete, because the parameters
                    // are created while the text is being built.
                    Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);
                    Motor.ValorParam(dbCommand, "FechaIni", FechaIni);
                    Motor.ValorParam(dbCommand, "FechaFin", FechaFin);
                    Motor.ValorParam(dbCommand, "CodConcepto", CodConcepto);

                    // The connection is opened here because the reader needs an open connection.
                    // The finally block closes it.
                    cnBD.Open();

                    using (dataReader = Motor.CrearDataReader(dbCommand))
                    {
                        while (dataReader.Read())
                        {
                            // Each row adds its new basic salary minus the previous one. A
                            // decrease therefore lowers the total.
                            res += (dataReader.GetDecimal(0) - dataReader.GetDecimal(1));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message, not
                // the original exception type.
                throw (new Exception(ex.Message));
            }
            finally
            {
                cnBD.Close();
            }
            return res;
        }
        #region colecciones

        /// <summary>
        /// Typed view of the VacacionesPendientes table in dsLiquidacion, which
        /// CargarVacacionesPendientes fills.
        /// </summary>
        public LiquidacionDs.VacacionesPendientesDataTable TablaVacacionesPendientes
        {
            get
            {
                return (LiquidacionDs.VacacionesPendientesDataTable)dsLiquidacion.Tables["VacacionesPendientes"];
            }
        }
        /// <summary>
        /// Typed view of the VacacionesHistoricas table in dsLiquidacion.
        /// </summary>
        public LiquidacionDs.VacacionesHistoricasDataTable VacacionesHistoricas
        {
            get
            {
                return (LiquidacionDs.VacacionesHistoricasDataTable)dsLiquidacion.Tables["VacacionesHistoricas"];
            }
        }
        /// <summary>
        /// Typed view of the Ausencias table in dsLiquidacion.
        /// </summary>
        public LiquidacionDs.AusenciasDataTable Ausencias
        {
            get
            {
                return (LiquidacionDs.AusenciasDataTable)dsLiquidacion.Tables["Ausencias"];
            }
        }
        /// <summary>
        /// Typed view of the Calendario table in dsLiquidacion.
        /// </summary>
        public LiquidacionDs.CalendarioDataTable Calendario
        {
            get
            {
                return (LiquidacionDs.CalendarioDataTable)this.dsLiquidacion.Tables["Calendario"];
            }
        }

        #endregion

        /// <summary>
        /// Loads the most recent vacation entitlement periods of the link in dNumVinculacion into
        /// TablaVacacionesPendientes. The number of periods is capped by MaxPeriodosVacaciones.
        /// Rows are appended to whatever the table already holds.
        /// </summary>
        public void CargarVacacionesPendientes()
        {
            try
            {
                IDbCommand dbCommand;

                IDataReader dataReader;

                LiquidacionDs.VacacionesPendientesRow filaVacacionPendiente;

                int nroPeriodosMaximos;

                int nroPeriodosActual = 0;

                // The decimal cap is truncated by the int cast, so 2.7 becomes 2. A cap of 0 loads
                // nothing. This call runs before cnBD is opened below.
                nroPeriodosMaximos = (int)MaxPeriodosVacaciones(dNumVinculacion);

                using (dbCommand = Motor.CrearCommand(cnBD))
                {
                    // Periods are read newest first, so the cap keeps the latest ones.
                    dbCommand.CommandText = "SELECT vd.Periodo, vd.Dias, vd.DiasTipo, vd.FechaIni FROM VacacionesDerecho2_VICL vd WHERE vd.NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", dNumVinculacion) +" ORDER BY vd.FechaIni DESC";

                    cnBD.Open();

                    using (dataReader = Motor.CrearDataReader(dbCommand))
                    {
                        // Example: with a cap of 2 and periods starting in 2021, 2022 and 2023,
                        // only the 2023 and 2022 periods are added.
                        while (dataReader.Read() && nroPeriodosActual < nroPeriodosMaximos)
                        {
                            filaVacacionPendiente = (LiquidacionDs.VacacionesPendientesRow)this.TablaVacacionesPendientes.NewRow();

                            filaVacacionPendiente.Periodo = dataReader.GetDecimal(0);

                            filaVacacionPendiente.Dias = dataReader.GetDecimal(1);

                            filaVacacionPendiente.DiasTipo = dataReader.GetString(2);

                            filaVacacionPendiente.FechaIni = dataReader.GetDateTime(3);

                            this.TablaVacacionesPendientes.Rows.Add(filaVacacionPendiente);

                            nroPeriodosActual++;
                        }

                        // Only the default view is re-sorted into ascending FechaIni order, for
                        // example 2022 then 2023. The rows keep their insertion order in the table
                        // itself.
                        TablaVacacionesPendientes.DefaultView.Sort = "FechaIni";
                    }
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Fills TablaVacacionesAplazadasDer with the Periodo and Dias of the link in
        /// dNumVinculacion.
        /// </summary>
        public void CargarVacacionesAplazadasDerecho()
        {
            try
            {
                IDbCommand dbCommand;

                using (dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = " SELECT Periodo,Dias FROM VacacionesAplazadasDer_VICL vd WHERE vd.NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    Motor.CargarDatos(this.TablaVacacionesAplazadasDer, dbCommand);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }
       
        /// <summary>
        /// Fills TablaVacacionesInterrumpidasDer with the Periodo and Dias of the link in
        /// dNumVinculacion. The query filters only on that field.
        /// </summary>
        public void CargarVacacionesInterrumpidasDerecho(decimal NumVinculacionContinuidad = -1)
        {
            try
            {
                IDbCommand dbCommand;

                using (dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = " SELECT Periodo,Dias FROM VACACIONINTERRUMPIDADER_VICL vi WHERE NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    Motor.CargarDatos(this.TablaVacacionesInterrumpidasDer, dbCommand);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }
        /// <summary>
        /// Reads MaxPeriodos from the vacation method assigned to the given link. The value is
        /// parsed with decimal.Parse.
        /// </summary>
        public decimal MaxPeriodosVacaciones(decimal NumVinculacion)
        {
            IDbCommand dbCommand;
            using (dbCommand = Motor.CrearCommand(cnBD))
            {
                dbCommand.CommandText = "SELECT MaxPeriodos FROM Vinculacion_TPP v, VacacionesMetodo_TCL vm WHERE vm.CodVacacionesMetodo = v.CodVacacionesMetodo AND v.NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion);

                return decimal.Parse(Motor.LeerEscalar(dbCommand, 0).ToString());
            }
        }
        /// <summary>
        /// Returns CodConceptoBase for a concept as a raw object, passing DBNull.Value to
        /// LeerEscalar as its second argument. The command is stored in the dcSelCodConceptoBase
        /// field and disposed when the using block ends.
        /// </summary>
        public object CodConceptoBase(string CodConcepto)
        {
            using (dcSelCodConceptoBase = this.Motor.CrearCommand(this.cnBD))
            {
                this.dcSelCodConceptoBase.CommandText = "SELECT CodConceptoBase FROM Concepto_TCL WHERE CodConcepto = " + this.Motor.CrearParam(this.dcSelCodConceptoBase, "CodConcepto");

                this.Motor.ValorParam(this.dcSelCodConceptoBase, "CodConcepto", CodConcepto);

                return this.Motor.LeerEscalar(this.dcSelCodConceptoBase, DBNull.Value);
            }
        }

        /// <summary>
        /// Looks for a taken vacation of the link in dNumVinculacion whose FechaLiquidacion lies
        /// between FechaIni and FechaFin. If one exists, it fills DiasTipo and the vacation's start
        /// and end dates from the first row read, then returns true. On false the ref arguments are
        /// left unchanged.
        /// </summary>
        public bool VacacionesInformacion(DateTime FechaIni, DateTime FechaFin, ref string DiasTipo, ref DateTime FechaIniVac, ref DateTime FechaFinVac)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    // The query has no ORDER BY, so the database decides which matching row comes
                    // first.
                    dbCommand.CommandText =
                    "SELECT\r\n" +
                        "vd.DiasTipo\r\n" +
                        ",vt.FechaIni\r\n" +
                        ",vt.FechaFin\r\n" +
                    "FROM VacacionesDerecho_TCL vd, VacacionesTomadas_TCL vt,VacacionesTomadasDet_TCL vtd\r\n" +
                    "WHERE vtd.NumVinculacion = vt.numvinculacion AND vtd.Proceso = vt.Proceso AND vd.NumVinculacion = vt.NumVinculacion AND vd.Periodo = vtd.Periodo\r\n" +
                        "AND vt.FechaLiquidacion BETWEEN " + Motor.CrearParam(dbCommand, "FechaIni", DbType.DateTime) + " AND " + Motor.CrearParam(dbCommand, "FechaFin", DbType.DateTime) + "\r\n" +
                        "AND vt.NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion");

                    Motor.ValorParam(dbCommand, "FechaIni", FechaIni);
                    Motor.ValorParam(dbCommand, "FechaFin", FechaFin);
                    Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    // There is no catch block, so exceptions reach the caller unchanged. The
                    // finally block still closes the connection.
                    cnBD.Open();

                    using (IDataReader dataReader = Motor.CrearDataReader(dbCommand))
                    {

                        if (dataReader.Read())
                        {
                            DiasTipo = dataReader.GetString(0);
                            FechaIniVac = dataReader.GetDateTime(1);
                            FechaFinVac = dataReader.GetDateTime(2);

                            return true;
                        }
                        return false;
                    }
                }
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }
        /// <summary>
        /// Returns CupoEmpleado of the benefit subscription of the link in dNumVinculacion whose
        /// FechaIni to FechaFin range contains FechaRetiro, bounds included. The value is parsed
        /// with decimal.Parse.
        /// </summary>
        public decimal ObtenerCupoProporcionalEmpleado(DateTime FechaRetiro)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
                        " SELECT CupoEmpleado " +
                        "	FROM BeneficioSuscripcion_TBE " +
                        "	WHERE " + Motor.CrearParam(dbCommand, "FechaRetiro", DbType.DateTime) + " BETWEEN FechaIni AND FechaFin " +
                        "	AND NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion");

                    this.Motor.ValorParam(dbCommand, "FechaRetiro", FechaRetiro);
                    this.Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    return decimal.Parse(this.Motor.LeerEscalar(dbCommand, 0).ToString());
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }
        /// <summary>
        /// Returns FechaIni of the same subscription selected by ObtenerCupoProporcionalEmpleado.
        /// 1900-01-01, parsed through Fecha.ParseFecha, is passed to LeerEscalar as its second
        /// argument. The cast throws InvalidCastException if the scalar is not a DateTime.
        /// </summary>
        public DateTime ObtenerFechaInicialSuscripcion(DateTime FechaRetiro)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
                        " SELECT FechaIni " +
                        "	FROM BeneficioSuscripcion_TBE " +
                        "	WHERE " + Motor.CrearParam(dbCommand, "FechaRetiro", DbType.DateTime) + " BETWEEN FechaIni AND FechaFin " +
                        "	AND NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion");

                    this.Motor.ValorParam(dbCommand, "FechaRetiro", FechaRetiro);
                    this.Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    return (DateTime)this.Motor.LeerEscalar(dbCommand, Fecha.ParseFecha("01/01/1900"));
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }
        /// <summary>
        /// Fills TablaConceptoPagoBeneficio with the payment concept of each benefit mapping whose
        /// benefit appears in the detail of a subscription of the link in dNumVinculacion that is
        /// in force on FechaRetiro.
        /// </summary>
        public void ObtenerConceptoPagoBeneficio(DateTime FechaRetiro)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
                        " SELECT CtoPagoBeneficio " +
                        "FROM BeneficioConceptoMapeo_TBE bcm" +
                        "	WHERE " +
                        "	 EXISTS ( " +
                        "	SELECT CodBeneficio " +
                        "	FROM BeneficioSuscripcionDet_TBE bsd, BeneficioSuscripcion_TBE bs" +
                        "	WHERE bsd.codbeneficio = bcm.codbeneficio" +
                        "	AND bsd.codsuscripcion = bs.codsuscripcion" +
                        "	AND bsd.numvinculacion = bs.numvinculacion" +
                        "	AND bsd.codbeneficio = bcm.codbeneficio" +
                        "	AND " + Motor.CrearParam(dbCommand, "FechaRetiro", DbType.DateTime) + " BETWEEN bs.fechaini and bs.fechafin" +
                        "	AND bs.numvinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion") +
                        "	)";


                    this.Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);
                    this.Motor.ValorParam(dbCommand, "FechaRetiro", FechaRetiro);

                    this.Motor.CargarDatos(this.TablaConceptoPagoBeneficio, dbCommand);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Adds up the settled values in _tablaLiquidacion for the payment concepts mapped to the
        /// link's subscribed benefits. Only entries dated on or after FechaIniSuscripcion count,
        /// and the subscription must start exactly on that date, such as the date returned by
        /// ObtenerFechaInicialSuscripcion.
        /// </summary>
        public decimal ObtenerVlrPagadoBeneficios(DateTime FechaIniSuscripcion, DateTime FechaRetiro)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    // FechaIniSuscripcion is created once with CrearParam and referenced a second
                    // time through NombreParam. GROUP BY yields one sum per subscription group,
                    // and the scalar read takes the first row.
                    dbCommand.CommandText =
								" SELECT SUM(L.VALOR) as VALORPAGADO"+
								"			FROM BENEFICIOSUSCRIPCION_TBE BS,"+
								"		BENEFICIOSUSCRIPCIONDET_TBE BSD,"+
								"		BENEFICIO_TBE B,"+
								"		BENEFICIOCONCEPTOMAPEO_TBE BCM,"+
								"		" + this._tablaLiquidacion + " L,"+
								"		EMPLEADO_VIPP EV,"+
								"		VINCULACION_TPP V,"+
								"		BENEFICIOTIPO_TBE BT"+
								"		WHERE BS.NUMVINCULACION = BSD.NUMVINCULACION"+
								"		AND BS.CODSUSCRIPCION = BSD.CODSUSCRIPCION"+
								"		AND B.CODBENEFICIO = BSD.CODBENEFICIO"+
								"		AND BCM.CODBENEFICIO = BSD.CODBENEFICIO"+
								"		AND L.NUMVINCULACION = BS.NUMVINCULACION"+
								"		AND L.CODEMPLEADO = EV.CODEMPLEADO"+
								"		AND L.CODCONCEPTO = BCM.CTOPAGOBENEFICIO"+
								"		AND l.fecha >= " + Motor.CrearParam(dbCommand, "FechaIniSuscripcion", DbType.Date) +
                    "     AND BS.FECHAINI = " + Motor.NombreParam("FechaIniSuscripcion") +
								"		AND L.NUMVINCULACION = V.NUMVINCULACION"+
								"		AND B.CODBENEFICIOTIPO = BT.CODBENEFICIOTIPO"+
								"		AND L.NUMVINCULACION = " + Motor.CrearParam(dbCommand, "NumVinculacion") +
                    "		GROUP BY L.NUMVINCULACION,EV.EMPLEADO,"+
								"		BS.CODSUSCRIPCION,"+
								"		BS.CUPOEMPLEADO,"+
								"		BS.CUPOSUSCRIPCION,"+
								"		BS.FECHAINI,"+
								"		V.RETIROFECHA"+
								"		ORDER BY L.NUMVINCULACION";

                    this.Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);
                    this.Motor.ValorParam(dbCommand, "FechaIniSuscripcion", FechaIniSuscripcion);

                    return decimal.Parse(this.Motor.LeerEscalar(dbCommand, 0).ToString());
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Returns the concept code of the benefit whose code starts with SAL in the subscription
        /// of the link in dNumVinculacion that is in force on Fecha. An empty string is passed to
        /// LeerEscalar as its second argument, and the result is converted with ToString.
        /// </summary>
        public string ObtenerConceptoSaldo(DateTime Fecha)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
                        "SELECT b.CodConcepto\r\n" +
                        "FROM Beneficio_tbe b, beneficiosuscripcion_tbe bs,  BeneficioSuscripcionDet_TBE bsd\r\n" +
                        "WHERE b.CodBeneficio = bsd.CodBeneficio \r\n" +
                        "AND bs.codsuscripcion = bsd.codsuscripcion\r\n" +
                        "AND bs.numvinculacion = bsd.numvinculacion\r\n" +
                        "AND bsd.CodBeneficio LIKE 'SAL%'\r\n" +
                        "AND bsd.NumVinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion") + "\r\n" +
                        "AND " + Motor.CrearParam(dbCommand, "Fecha", DbType.Date) + " BETWEEN bs.fechaini AND bs.fechafin";

                    this.Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);
                    this.Motor.ValorParam(dbCommand, "Fecha", Fecha);

                    return this.Motor.LeerEscalar(dbCommand, "").ToString();
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Returns ModoCompensacionRetiro for a vacation method as a string. "H" is passed to
        /// LeerEscalar as its second argument.
        /// </summary>
        public string MetodoCompensacionRetiro(decimal CodVacacionesMetodo)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = "SELECT ModoCompensacionRetiro FROM VacacionesMetodo_tcl WHERE codvacacionesmetodo =" + Motor.CrearParam(dbCommand, "CodVacacionesMetodo", CodVacacionesMetodo);

                    return Motor.LeerEscalar(dbCommand, "H").ToString();

                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Returns DiasFijosCompensacion for a vacation method, parsed with decimal.Parse.
        /// </summary>
        public decimal ObtenerDiasFijosCompensacion(decimal CodVacacionesMetodo)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
                        " SELECT DiasFijosCompensacion FROM VacacionesMetodo_TCL WHERE codvacacionesmetodo =" + Motor.CrearParam(dbCommand, "CodVacacionesMetodo", CodVacacionesMetodo);

                    return decimal.Parse(this.Motor.LeerEscalar(dbCommand, 0).ToString());
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Returns FechaFin of the given entitlement period for the link in dNumVinculacion. 1
        /// January 1900 is passed to LeerEscalar as its second argument, and the result is cast to
        /// DateTime.
        /// </summary>
        public DateTime ObtenerFechaFinVacDerecho(decimal Periodo)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = " SELECT FechaFin FROM VacacionesDerecho_TCL WHERE Periodo=" + Motor.CrearParam(dbCommand, "Periodo",Periodo) + " AND NumVinculacion =" + Motor.CrearParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    return (DateTime)Motor.LeerEscalar(dbCommand, new DateTime(1900, 1, 1));

                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Returns FechaIni of the given entitlement period for the link in dNumVinculacion, using
        /// the same lookup and 1900-01-01 argument as ObtenerFechaFinVacDerecho.
        /// </summary>
        public DateTime ObtenerFechaIniVacDerecho(decimal Periodo)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = " SELECT FechaIni FROM VacacionesDerecho_TCL WHERE Periodo=" + Motor.CrearParam(dbCommand, "Periodo", Periodo) + " AND NumVinculacion =" + Motor.CrearParam(dbCommand, "NumVinculacion", dNumVinculacion);

                    return (DateTime)Motor.LeerEscalar(dbCommand, new DateTime(1900, 1, 1));
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Returns the Basico of a position from CargoValor_TPP, taken from a row that is
        /// open-ended or whose FechaFin is on or after FechaFinLiq. Example: with FechaFinLiq
        /// 2023-12-31, a row ending 2024-06-30 or with no end qualifies, and one ending 2023-11-30
        /// does not.
        /// </summary>
        public decimal BasicoCargo(string CodCargo, DateTime FechaIniLiq, DateTime FechaFinLiq)
        {
            try
            {
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText = " SELECT Basico FROM CargoValor_TPP WHERE CodCargo =" + Motor.CrearParam(dbCommand, "CodCargo", CodCargo) + " And ( FechaFin >=" + Motor.CrearParam(dbCommand, "FechaFinLiq", FechaFinLiq) + " OR FechaFin IS NULL)";
                    return decimal.Parse(Motor.LeerEscalar(dbCommand, 0).ToString());
                }
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
            finally
            {
                if (this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Typed view of the InformacionNomina table that SeleccionarInformacionNomina fills.
        /// </summary>
        public LiquidacionDs.InformacionNominaDataTable InformacionNomina
        {
            get { return (LiquidacionDs.InformacionNominaDataTable)this.dsLiquidacion.Tables["InformacionNomina"]; }
        }
        /// <summary>
        /// Sets the seven parameter values on the dcSelInfoAdicionalVinculacion command, then loads
        /// the result through daInfoAdicionalVinculacion into the InformacionNomina table. Both
        /// objects must already be built when this runs. This method does no connection handling of
        /// its own.
        /// </summary>
        public void SeleccionarInformacionNomina(decimal NumVinculacion, decimal VinculacionDet, string CodNomina, string CodCentroCosto, string CodDependencia,
            decimal CodNivelContratacion, string CodCargoEmpresa)
        {
            this.Motor.ValorParam(this.dcSelInfoAdicionalVinculacion, "CodNomina", CodNomina);
            this.Motor.ValorParam(this.dcSelInfoAdicionalVinculacion, "NumVinculacion", NumVinculacion);
            this.Motor.ValorParam(this.dcSelInfoAdicionalVinculacion, "VinculacionDet", VinculacionDet);
            this.Motor.ValorParam(this.dcSelInfoAdicionalVinculacion, "CodCentroCosto", CodCentroCosto);
            this.Motor.ValorParam(this.dcSelInfoAdicionalVinculacion, "CodDependencia", CodDependencia);
            this.Motor.ValorParam(this.dcSelInfoAdicionalVinculacion, "CodNivelContratacion", CodNivelContratacion);
            this.Motor.ValorParam(this.dcSelInfoAdicionalVinculacion, "CodCargoEmpresa", CodCargoEmpresa);
            
            this.Motor.CargarDatos(this.dsLiquidacion, this.daInfoAdicionalVinculacion, "InformacionNomina");
        }
        /// <summary>
        /// Este método selecciona el cupo disponible de un(os) concepto(s) asociado(s) con la vinculación
        /// </summary>
        /// <param name="NumVinculacion">Vinculacion para calcular el cupo disponible</param>
        public decimal ObtenerCupoDisponible(decimal NumVinculacion)
        {
            // Returns the total of the settled entries (state H, process 1) of the given link for
            // the configured concepts. Sums are grouped per payroll and ordered newest first, so
            // the scalar read takes the sum of the latest payroll.
            IDbCommand dbCommand;
            using (dbCommand = Motor.CrearCommand(cnBD))
            {
                // The concept list from ObtenerConceptosDisponibilidadCupo is inserted as literal
                // SQL text, not as parameters.
                dbCommand.CommandText = @"
                        SELECT 
                            SUM(L.VALOR) 
                            FROM " + this._tablaLiquidacion + @" L
                            INNER JOIN PROCESOLIQUIDACIONDET_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                            WHERE PL.CODPROCESO = 1 AND
                                L.ESTADO = 'H' AND
                                L.NUMVINCULACION = " + Motor.CrearParam(dbCommand, "NumVinculacion", NumVinculacion) + @" AND 
                                L.CodConcepto IN (" + ObtenerConceptosDisponibilidadCupo() + @")
                                GROUP BY L.CODNOMINA, L.FECHANOMINA
                                ORDER BY L.FECHANOMINA DESC";

                return decimal.Parse(Motor.LeerEscalar(dbCommand, 0).ToString());
            }
        }
        /// <summary>
        /// Obtiene los conceptos asociados al cupo disponible relacionado en la configuración
        /// </summary>
        public string ObtenerConceptosDisponibilidadCupo()
        {
            // Reads configuration entry 6044, passing "'DISPO'" as the second argument, and turns
            // the result into a quoted SQL list.
            var conceptos = Motor.LeerConfiguracion(6044, "'DISPO'");

            // For a list, each item is trimmed and wrapped in single quotes. Example: "A, B"
            // becomes "'A', 'B'".
            if (conceptos.Contains(","))
            {
                string[] codigosConceptos = conceptos.Split(',');
                conceptos = string.Empty;

                for (int i = 0; i < codigosConceptos.Length; i++)
                {
                    conceptos += "'" + codigosConceptos[i].Trim() + "'";

                    if (i < codigosConceptos.Length - 1)
                        conceptos += ", ";
                }//for
            }
            else if (!conceptos.Contains("'"))
                conceptos = "'" + conceptos + "'";

            return conceptos;
        }
        /// <summary>
        /// Maps each taken vacation (detail TipoDisfrute 'T') of the link in dNumVinculacion to its
        /// end date, keyed by start date. A vacation qualifies when one of its detail rows overlaps
        /// fechaIni to fechaFin. Example: for 1 to 31 March, a detail row from 25 February to 5
        /// March counts.
        /// </summary>
        public Dictionary<DateTime, DateTime> ObtenerVacacionesTomadasFechas(DateTime fechaIni, DateTime fechaFin, bool esAnticipado)
        {
            try
            {
                Dictionary<DateTime, DateTime> detalleVacaciones = new Dictionary<DateTime,DateTime>();
                using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                {
                    dbCommand.CommandText =
                        @"SELECT vt.fechaini, vt.fechafin
                        FROM VacacionesTomadas_TCL vt 
                         inner join VacacionesTomadasdet_TCL vd on vt.NUMVINCULACION=vd.NUMVINCULACION AND vt.PROCESO = vd.PROCESO
                        WHERE 
                         vd.fechaini <= " + Motor.CrearParam(dbCommand, "FechaFin", DbType.DateTime) + @"
                         AND vd.fechafin >= " + Motor.CrearParam(dbCommand, "FechaIni", DbType.DateTime) + @"
                         AND vt.numvinculacion = " + Motor.CrearParam(dbCommand, "NumVinculacion") + @"
                         AND vd.TIPODISFRUTE = 'T'";
                    // For an advance payment, vacations already in state H are left out.
                    if (esAnticipado)
                        dbCommand.CommandText += @" AND vt.estado <> 'H'";

                    // Grouping by the two dates returns one row per vacation, even when it has
                    // several detail rows.
                    dbCommand.CommandText += @" GROUP BY vt.fechaini, vt.fechafin ";
                    Motor.ValorParam(dbCommand, "FechaIni", fechaIni);
                    Motor.ValorParam(dbCommand, "FechaFin", fechaFin);
                    Motor.ValorParam(dbCommand, "NumVinculacion", dNumVinculacion);
                    cnBD.Open();

                    using (IDataReader dataReader = Motor.CrearDataReader(dbCommand))
                    {
                        // Dictionary.Add throws ArgumentException if two vacations share a start
                        // date but have different end dates.
                        while (dataReader.Read())
                            detalleVacaciones.Add(dataReader.GetDateTime(0), dataReader.GetDateTime(1));
                    }
                }

                return detalleVacaciones;
            }
            catch
            {
                // This rethrow keeps the original exception and stack trace. The finally block
                // still closes the connection.
                throw;
            }
            finally
            {
                if (cnBD.State.Equals(ConnectionState.Open))
                    cnBD.Close();
            }
        }
    }

}
