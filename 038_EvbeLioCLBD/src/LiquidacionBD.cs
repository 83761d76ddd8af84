/*
 * Prepares the database access for liquidation records. Each constructor records which liquidation
 * table to read, then calls IniciarObjetos, which creates one connection from Motor. It builds
 * parameterized SQL commands on that connection for LiquidacionBase_TCL and
 * LiquidacionBaseProceso_TCL, plus a detail query that joins the liquidation table to an
 * employee's assignment data. Last, InstanciarObjetos creates fresh typed datasets and reads two
 * configuration values. The SQL text depends on the liquidation table name and on the database
 * provider, so the table name has to be set before IniciarObjetos runs. Command text is only
 * assigned here; no command is executed during construction.
 */
using System;
using System.Data;
using System.Collections.Generic;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using System.Data.Common;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        /// <summary>
        /// Public and replaced with a new, empty LiquidacionDs each time InstanciarObjetos runs, so
        /// any rows loaded before such a call are dropped from this reference.
        /// </summary>
        public LiquidacionDs dsLiquidacion;
        /// <summary>
        /// Like dsLiquidacion, a new FormulaLiqDs is assigned by every InstanciarObjetos call.
        /// </summary>
        public FormulaLiqDs dsFormula;

        /// <summary>
        /// Created once per IniciarObjetos call; every command built in that method is created
        /// against this same connection object.
        /// </summary>
        private IDbConnection cnBD;

        private IDbCommand dcCargarFormulacion;

        private IDbCommand dcCargarProcesoLiquidacion;
        private IDbCommand dcCargarColeccionConcepto;
        private IDbCommand dcCargarProcesoLiquidacionDet;
        private IDbCommand dcFechaUltimoPago;
        private IDbCommand dcFechainiVacBase;
        private IDbCommand dcFechaUltimaNomina;
        private IDbCommand dcInformacionBancaria;
        private IDbCommand dcInfoCargoValor;
        private IDbCommand dcVacacionesDiasDerecho;
        private IDbCommand dcPromedioAnualConcepto;
        private IDbCommand dcValorFechas;
        private IDbCommand dcValorFechasIni;
        private IDbCommand dcValorFechas2;
        private IDbCommand dcValorMesFecha;
        private IDbCommand dcValorMesFecha2;
        private IDbCommand dcBasicoPromedio1;
        private IDbCommand dcValorMesFecha3;
        private IDbCommand dcValorMesFecha4;
        private IDbCommand dcValorNomina;
        private IDbCommand dcValorNominaProcedencia;
        private IDbCommand dcValorNominaProcedenciaFecha;
        private IDbCommand dcValorNominaFecha;
        private IDbCommand dcValorNomina2;
        private IDbCommand dcRegistrosHistoricos;
        private IDbCommand dcSumaValorActual;
        private IDbCommand dcRetiroFecha;
        private IDbCommand dcBasicoFecha;
        private IDbCommand dcBasicoEncargo;
        private IDbCommand dcAumentoMesada;
        private IDbCommand dcPorcRiesgo;
        private IDbCommand dcSumaValorFecha;
        private IDbCommand dcSumaValorFechaEstado;
        private IDbCommand dcCentroCostoFecha;
        private IDbCommand dcCiudadFecha;
        private IDbCommand dcProcedimientoRteFte;
        private IDbCommand dcPorcRteFte;
        private IDbCommand dcPorcTablaRetencion;
        private IDbCommand dcValorTablaRetencion;
        private IDbCommand dcMesesCompletos;
        private IDbCommand dcFondoEmpresa;
        private IDbCommand dcFondo;
        private IDbCommand dcSexo;
        private IDbCommand dcRango;
        private IDbCommand dcVincFechaIniAnteriorAFecha;
        private IDbCommand dcBasicoPromedio;
        private IDbCommand dcBasicoPromedioFecha;
        private IDbCommand dcNovPerFechaIniAnteriorAFecha;
        private IDbCommand dcNovPerPromedio;
        private IDbCommand dcValorGrupo;
        private IDbCommand dcNovPeriodicaValor;
        private IDbCommand dcNovPeriodicaValorLimite;
        private IDbCommand dcSumaNominaHistorica;
        private IDbCommand dcSumaNominaHistValorIni;
        private IDbCommand dcVariableFecha;
        private IDbCommand dcFuncionEjecutar;
        private IDbCommand dcFuncionCargar;

        private IDbCommand dcCargarNovOcasional;
        private IDbCommand dcCargarNovReajuste;

        private IDbCommand dcCargarNovReajuste2;
        private IDbCommand dcCargarNovOcasional2;
        private IDbCommand dcCargarNovPeriodica2;

        private IDbCommand dcCargarNovPeriodica;
        private IDbCommand dcCargarVariables;
        private IDbCommand dcCargarVinculacion;
        private IDbCommand dcCargarPensionado;
        private IDbCommand dcCargarVinculacionDet;
        private IDbCommand dcCargarContrato;
        private IDbCommand dcCargarInfoAdicional;

        private IDbCommand dcInsLiquidacion;
        private IDbCommand dcInsLiquidacionII;
        private IDbCommand dcDelLiquidacion;
        private IDbCommand dcInsMensaje;
        private IDbCommand dcDelMensaje;

        private IDbCommand dcDatosProcesoLiquidacion;
        private IDbCommand dcDatosFrecuencia;
        private IDbCommand dcDatosCargo;

        private IDbCommand dcInsLiquidacionBase;
        private IDbCommand dcUpdLiquidacionBase;
        private IDbCommand dcUpdLiquidacionBase2;
        private IDbCommand dcSelContadorLiquidacionBase;
        private IDbCommand dcSelVacacionesTomar;
        private IDbCommand dcSelVacacionesTomar2;
        private IDbCommand dcSelVacacionesHistoricas;
        private IDbCommand dcSelAusencias;
        private IDbCommand dcInsVacacionesDerecho;
        private IDbCommand dcDelVacacionesDerecho;
        private IDbCommand dcUpdVacacionesDerecho;
        private IDbCommand dcUpdVacacionesDerechoDias;
        private IDbCommand dcDelVacacionesDerechoPeriodo;
        private IDbCommand dcUpdCambioProcedencia;
        private IDbCommand dcSelVacacionesDerecho;
        private IDbCommand dcSelLiqHistorica;
        private IDbCommand dcSelVincFechasRompen;
        private IDbCommand dcSelVinculacionDet;
        private IDbCommand dcSelCodConceptoBase;
        private IDbCommand dcSelFechaNoHabilCalendario;
        private IDbCommand dcInsLiquidacionBaseProceso;
        private IDbCommand dcDelLiquidacionBaseProceso;
        private IDbCommand dcSelCodNominaOtroProceso;
        private IDbCommand dcSelCodNominaOtroProcesoLiqDef;
        private IDbCommand dcSelCodNominaOtroProcesoPen;
        private IDbCommand dcSelInfoAdicionalVinculacion;
        private IDbDataAdapter daInfoAdicionalVinculacion;
        private IDbCommand dcSelIngresoBaseCotizaVac;
        private IDbCommand dcSelIngresoBaseCotizaIncap;
        private IDbCommand dcSelSumPrepagada;
        private IDbCommand dcVacacionesHistoricas;
        private IDbCommand dcValorBaseVacIni;

        private IDbCommand dcInsCosteoMensaje;
        private IDbCommand dcDelCosteoLiquidacion;
        private IDbCommand dcInsCosteoLiquidacion;
        private IDbCommand dcDelCosteoMensaje;

        public string sFormulacionCodConceptoGrupo { get; set; } = "";

        /// <summary>
        /// Created empty at the end of IniciarObjetos, so it is non-null once either constructor
        /// returns; a repeat IniciarObjetos call replaces it with a new empty dictionary.
        /// </summary>
        private Dictionary<decimal, IDbCommand> _liquidacionCondicion;
        private Dictionary<string, IDbCommand> _liquidacionClonar;

        public bool EsLimNDRecalc { get; set; }
        public bool EsFiltroFechaLiq { get; set; }

        private decimal dCodEmpleado;
        private DateTime dtFechaIngreso;

        private decimal dNumVinculacion;
        private decimal dCodEsquema;
        /// <summary>
        /// Spliced into the SQL as plain text in four places in the detail query: the
        /// CupoDisponible subquery, both correlated subqueries and the main join. It must therefore
        /// name a table that has the CODNOMINA, NUMVINCULACION, VINCULACIONDET, CODCONCEPTO, VALOR,
        /// FECHA and FECHANOMINA columns.
        /// </summary>
        private string _tablaLiquidacion;

        /// <summary>
        /// Starts empty and is overwritten in InstanciarObjetos with a configuration value read
        /// with "0" as the second argument.
        /// </summary>
        private string sCodSituacionLaboralAusencias = string.Empty;
        private string sCodNivelContratacionAusencias = string.Empty;

        #region Constructores

        /// <summary>
        /// Uses LIQUIDACION_TCL as the liquidation table, then builds every command; the assignment
        /// must come first because IniciarObjetos reads _tablaLiquidacion while composing SQL.
        /// </summary>
        public LiquidacionBD(Motor Motor)
            : base(Motor)
        {
            _tablaLiquidacion = "LIQUIDACION_TCL";
            IniciarObjetos();
        }

        /// <summary>
        /// Same as the default constructor, but the caller chooses the liquidation table that the
        /// detail query reads.
        /// </summary>
        public LiquidacionBD(Motor Motor, string tablaLiquidacion)
            : base(Motor)
        {
            _tablaLiquidacion = tablaLiquidacion;
            IniciarObjetos();
        }

        /// <summary>
        /// Public and re-runnable: each call creates a new connection and new command objects and
        /// replaces the previous references. Through InstanciarObjetos it also resets both datasets
        /// and rereads the configuration values.
        /// </summary>
        public void IniciarObjetos()
        {
            cnBD = Motor.CrearConnection();

            dcInsLiquidacionBase = Motor.CrearCommand(cnBD);
            // Contador is written as the literal 1, so a new base row always starts its counter at
            // one. Fechado takes the database's own current time from Motor.Sql.Now() rather than
            // a client-side parameter. Both date parameters are declared as DbType.DateTime with
            // size 0.
            dcInsLiquidacionBase.CommandText = " Insert into LiquidacionBase_TCL (CodNomina,NumVinculacion,VinculacionDet,FechaIni,FechaFin,Estado,Fechado,TipoCuenta,CodBanco,NumCuenta,Contador,Mensaje,Obs) values (" +
                Motor.CrearParam(dcInsLiquidacionBase, "CodNomina") + "," + Motor.CrearParam(dcInsLiquidacionBase, "NumVinculacion") + "," + Motor.CrearParam(
                    dcInsLiquidacionBase, "VinculacionDet") + "," + Motor.CrearParam(dcInsLiquidacionBase, "FechaIni", DbType.DateTime, 0) + "," + Motor.CrearParam(
                        dcInsLiquidacionBase, "FechaFin", DbType.DateTime, 0) + "," + Motor.CrearParam(dcInsLiquidacionBase, "Estado") + "," + Motor.Sql.Now() + "," +
                        Motor.CrearParam(dcInsLiquidacionBase, "TipoCuenta") + "," + Motor.CrearParam(dcInsLiquidacionBase, "CodBanco") + "," + Motor.CrearParam(
                            dcInsLiquidacionBase, "NumCuenta") + ",1," + Motor.CrearParam(dcInsLiquidacionBase, "Mensaje") + "," + Motor.CrearParam(
                                dcInsLiquidacionBase, "Obs") + ")";

            dcUpdLiquidacionBase = Motor.CrearCommand(cnBD);
            // Matches one base row by CodNomina and NumVinculacion, rewrites its period, state and
            // bank data, sets Contador to the supplied value and stamps Fechado with the database
            // time.
            dcUpdLiquidacionBase.CommandText = " Update LiquidacionBase_TCL set VinculacionDet=" + Motor.CrearParam(dcUpdLiquidacionBase, "VinculacionDet") + ",FechaIni=" + Motor.CrearParam(
                dcUpdLiquidacionBase, "FechaIni", DbType.DateTime, 0) + ",FechaFin=" + Motor.CrearParam(dcUpdLiquidacionBase, "FechaFin", DbType.DateTime, 0) + ",Estado=" + Motor.CrearParam(
                    dcUpdLiquidacionBase, "Estado") + ",Fechado=" + Motor.Sql.Now() + ",TipoCuenta=" + Motor.CrearParam(dcUpdLiquidacionBase, "TipoCuenta") + ",CodBanco=" +
                    Motor.CrearParam(dcUpdLiquidacionBase, "CodBanco") + ",NumCuenta=" + Motor.CrearParam(dcUpdLiquidacionBase, "NumCuenta") + ",Contador=" + Motor.CrearParam(
                        dcUpdLiquidacionBase, "Contador") + " where CodNomina=" + Motor.CrearParam(dcUpdLiquidacionBase, "CodNomina") + " and NumVinculacion=" + Motor.CrearParam(
                            dcUpdLiquidacionBase, "NumVinculacion");

            // Same target row as dcUpdLiquidacionBase, but FechaIni and FechaFin are left
            // untouched, so only the assignment detail, state, bank data and counter change.
            dcUpdLiquidacionBase2 = Motor.CrearCommand(cnBD);
            dcUpdLiquidacionBase2.CommandText = " Update LiquidacionBase_TCL set VinculacionDet=" + Motor.CrearParam(dcUpdLiquidacionBase2, "VinculacionDet") + ",Estado=" +
                Motor.CrearParam(dcUpdLiquidacionBase2, "Estado") + ",Fechado=" + Motor.Sql.Now() + ",TipoCuenta=" + Motor.CrearParam(dcUpdLiquidacionBase2, "TipoCuenta") + ",CodBanco=" +
                Motor.CrearParam(dcUpdLiquidacionBase2, "CodBanco") + ",NumCuenta=" + Motor.CrearParam(dcUpdLiquidacionBase2, "NumCuenta") + ",Contador=" + Motor.CrearParam(
                    dcUpdLiquidacionBase2, "Contador") + " where CodNomina=" + Motor.CrearParam(dcUpdLiquidacionBase2, "CodNomina") + " and NumVinculacion=" + Motor.CrearParam(
                        dcUpdLiquidacionBase2, "NumVinculacion");

            dcSelContadorLiquidacionBase = Motor.CrearCommand(cnBD);
            // Returns the stored Contador and Fechado together with the database's current time as
            // FechaSistema. The stored stamp and the server clock therefore arrive in the same
            // row, without using the client clock.
            dcSelContadorLiquidacionBase.CommandText = " Select Contador,Fechado," + Motor.Sql.Now() + " FechaSistema from LiquidacionBase_TCL where CodNomina=" + Motor.CrearParam(
                dcSelContadorLiquidacionBase, "CodNomina") + " and NumVinculacion=" + Motor.CrearParam(dcSelContadorLiquidacionBase, "NumVinculacion");

            dcSelVinculacionDet = Motor.CrearCommand(cnBD);
            // The join to VinculacionDet_TPP means a row is returned only when the VinculacionDet
            // stored in the base row still exists for that NumVinculacion; if it does not, the
            // query yields no rows.
            dcSelVinculacionDet.CommandText = " Select lb.VinculacionDet from LiquidacionBase_TCL lb, VinculacionDet_TPP vd " +
                "Where vd.numvinculacion = lb.numvinculacion And vd.vinculaciondet = lb.vinculaciondet " +
                " And lb.CodNomina=" + Motor.CrearParam(dcSelVinculacionDet, "CodNomina") +
                " And  vd.NumVinculacion=" + Motor.CrearParam(dcSelVinculacionDet, "NumVinculacion");

            dcInsLiquidacionBaseProceso = Motor.CrearCommand(cnBD);
            // Records which process detail produced a nomina for an assignment, over the given
            // date range; Fechado is set to the database time.
            dcInsLiquidacionBaseProceso.CommandText = " Insert into LiquidacionBaseProceso_TCL (NumVinculacion,CodNomina,CodProcesoLiquidacionDet,CodProceso,FechaIni,FechaFin,Fechado) values (" +
                Motor.CrearParam(dcInsLiquidacionBaseProceso, "NumVinculacion") + "," + Motor.CrearParam(dcInsLiquidacionBaseProceso, "CodNomina") + "," + Motor.CrearParam(
                    dcInsLiquidacionBaseProceso, "CodProcesoLiquidacionDet") + "," + Motor.CrearParam(dcInsLiquidacionBaseProceso, "CodProceso") + "," + Motor.CrearParam(
                        dcInsLiquidacionBaseProceso, "FechaIni", DbType.DateTime, 0) + "," + Motor.CrearParam(dcInsLiquidacionBaseProceso, "FechaFin",
                DbType.DateTime, 0) + "," + Motor.Sql.Now() + ")";

            dcDelLiquidacionBaseProceso = Motor.CrearCommand(cnBD);
            // Deletes only the row that matches all three keys: assignment, nomina and process
            // detail.
            dcDelLiquidacionBaseProceso.CommandText = "Delete from LiquidacionBaseProceso_TCL where NumVinculacion= " + Motor.CrearParam(dcDelLiquidacionBaseProceso,
                "NumVinculacion") + " and CodNomina= " + Motor.CrearParam(dcDelLiquidacionBaseProceso, "CodNomina") + " and CodProcesoLiquidacionDet= " + Motor.CrearParam(
                    dcDelLiquidacionBaseProceso, "CodProcesoLiquidacionDet");

            dcSelCodNominaOtroProceso = Motor.CrearCommand(cnBD);
            // Finds nominas of the given process for the assignment whose FechaIni equals the
            // supplied date exactly; a differing time part gives no match.
            dcSelCodNominaOtroProceso.CommandText = "SELECT CodNomina FROM LiquidacionBaseProceso_TCL "
                + " WHERE numvinculacion = " + Motor.CrearParam(dcSelCodNominaOtroProceso, "NumVinculacion")
                + " AND CodProceso = " + Motor.CrearParam(dcSelCodNominaOtroProceso, "CodProceso")
                + " AND FechaIni =" + Motor.CrearParam(dcSelCodNominaOtroProceso, "FechaIni", DbType.DateTime, 0);

            dcSelCodNominaOtroProcesoLiqDef = Motor.CrearCommand(cnBD);
            // Differs from dcSelCodNominaOtroProceso only in using FechaIni >=, so it also returns
            // nominas of that process that start after the supplied date.
            dcSelCodNominaOtroProcesoLiqDef.CommandText = "SELECT CodNomina FROM LiquidacionBaseProceso_TCL "
                + " WHERE numvinculacion = " + Motor.CrearParam(dcSelCodNominaOtroProcesoLiqDef, "NumVinculacion")
                + " AND CodProceso = " + Motor.CrearParam(dcSelCodNominaOtroProcesoLiqDef, "CodProceso")
                + " AND FechaIni >=" + Motor.CrearParam(dcSelCodNominaOtroProcesoLiqDef, "FechaIni", DbType.DateTime, 0);

            dcSelCodNominaOtroProcesoPen = Motor.CrearCommand(cnBD);
            // Exact FechaIni match as in dcSelCodNominaOtroProceso, but a nomina is excluded when
            // PROCESOLIQUIDACION_TCL has any row for it with ESTADO 'E'.
            dcSelCodNominaOtroProcesoPen.CommandText = "SELECT LBP.CODNOMINA FROM LIQUIDACIONBASEPROCESO_TCL LBP"
                + " WHERE LBP.NUMVINCULACION = " + Motor.CrearParam(dcSelCodNominaOtroProcesoPen, "NumVinculacion")
                + " AND LBP.CODPROCESO = " + Motor.CrearParam(dcSelCodNominaOtroProcesoPen, "CodProceso")
                + " AND LBP.FECHAINI =" + Motor.CrearParam(dcSelCodNominaOtroProcesoPen, "FechaIni", DbType.DateTime, 0)
                + " AND NOT EXISTS (SELECT * FROM PROCESOLIQUIDACION_TCL PL WHERE PL.CODNOMINA = LBP.CODNOMINA AND PL.ESTADO = 'E')";

            dcSelInfoAdicionalVinculacion = Motor.CrearCommand(cnBD);
            // The adapter is built from this command; the command text is assigned to the same
            // command object in the lines that follow.
            daInfoAdicionalVinculacion = Motor.CrearDataAdapter(dcSelInfoAdicionalVinculacion);

            // The detail query takes its rows from the liquidation table joined to
            // VINCULACIONDET_TPP and LIQUIDACIONBASE_TCL. Only rows whose FECHANOMINA falls
            // between the base row's FECHAINI and FECHAFIN are kept. Cost centre, level,
            // situation, position and city use inner joins, so a missing reference removes the row
            // entirely, while the encargo dependency, encargo cost centre, bank and account type
            // are left joins that yield NULL instead. The dependency name comes from
            // DEPENDENCIAGOBIERNAXTIPO_FREO when that returns a value, otherwise from the
            // assignment's own dependency. ENCARGO is looked up only when CODENCARGO is not null.
            dcSelInfoAdicionalVinculacion.CommandText = @"SELECT
                                                        VD.CODCENTROCOSTO,
                                                        CC.CENTROCOSTO,
                                                        D.DEPENDENCIA,
                                                        DE.DEPENDENCIA DEPENDENCIAENCARGO,
                                                        CCE.CENTROCOSTO CENTROCOSTOENCARGO,
                                                        NC.NIVELCONTRATACION,
                                                        EVROLIN.SITUACIONLABORAL,
                                                        CE1.CARGOEMPRESA,
                                                        (CASE WHEN VD.CODENCARGO IS NOT NULL THEN (SELECT CARGOEMPRESA FROM CARGOEMPRESA_TPP WHERE CODCARGOEMPRESA=VD.CODENCARGO) ELSE NULL END) ENCARGO,
                                                        " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6045) NOMBRECAPACIDAD,";
            // CupoDisponible sums VALOR for the concept codes that
            // ObtenerConceptosDisponibilidadCupo returns, wrapped in TO_NUMBER for Oracle and
            // CONVERT(NUMERIC, ...) otherwise. Both branches create the CodNomina and
            // NumVinculacion parameters here, first in the text. The later WHERE clause refers
            // back to them with Motor.NombreParam instead of calling CrearParam again, so this
            // subquery has to stay ahead of the WHERE.
            if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
                dcSelInfoAdicionalVinculacion.CommandText += "TO_NUMBER((SELECT SUM(VALOR) FROM " + _tablaLiquidacion + " WHERE CODNOMINA = " + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "CodNomina") + " AND NUMVINCULACION = " + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "NumVinculacion") + " AND CodConcepto IN (" + ObtenerConceptosDisponibilidadCupo() + "))) CupoDisponible,";
            else
                dcSelInfoAdicionalVinculacion.CommandText += "CONVERT(NUMERIC,(SELECT SUM(VALOR) FROM " + _tablaLiquidacion + " WHERE CODNOMINA = " + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "CodNomina") + " AND NUMVINCULACION = " + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "NumVinculacion") + " AND CodConcepto IN (" + ObtenerConceptosDisponibilidadCupo() + "))) CupoDisponible,";
            // DIASLABORADOS adds only 'DIASL' values dated within the base period. For example,
            // two rows of 15 inside the period give 30, while a DIASL row dated outside it adds
            // nothing. PROCEDIMIENTORETENCION takes a single row, with TOP 1 on SqlClient and
            // ROWNUM=1 on Oracle, and turns a NULL VALOR into 0. If no row exists it is still
            // NULL. The concept codes come from CONFIGURACION_TH on Oracle and from
            // dbo.CONFIGURACION_FRH otherwise. PORCENTAJERETENCION is an aggregate over the outer
            // rows, so the query groups by L.NUMVINCULACION and L.CODNOMINA, which the correlated
            // subqueries reference, plus every non-aggregated selected column.
            dcSelInfoAdicionalVinculacion.CommandText += @"B.BANCO,
                                                         (SELECT 
                                                            SUM(CASE WHEN L2.CODCONCEPTO = 'DIASL' THEN L2.VALOR ELSE 0 END)DIAS 
                                                        FROM 
                                                            " + _tablaLiquidacion + @" L2 
                                                        INNER JOIN LIQUIDACIONBASE_tCL LB2 ON LB2.CODNOMINA=L2.CODNOMINA AND LB2.NUMVINCULACION=L2.NUMVINCULACION 
                                                        WHERE 
                                                            L2.NUMVINCULACION=L.NUMVINCULACION 
                                                            AND L2.CODNOMINA=L.CODNOMINA
                                                            AND L2.FECHA BETWEEN LB2.FECHAINI AND LB2.FECHAFIN
                                                        ) DIASLABORADOS,
                                                        (SELECT 
                                                                " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? " TOP 1 " : string.Empty) + @"
                                                                (CASE WHEN L2.VALOR IS NOT NULL THEN L2.VALOR ELSE 0 END) VALORPROCRET 
                                                            FROM 
                                                                " + _tablaLiquidacion + @" L2 
                                                            INNER JOIN LIQUIDACIONBASE_tCL LB2 ON LB2.CODNOMINA=L2.CODNOMINA AND LB2.NUMVINCULACION=L2.NUMVINCULACION 
                                                            WHERE 
                                                                L2.NUMVINCULACION=L.NUMVINCULACION 
                                                                AND L2.CODNOMINA=L.CODNOMINA 
                                                                AND L2.CODCONCEPTO = " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " (SELECT configuracion FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6063) " : " dbo.CONFIGURACION_FRH(6063) ") + @"
                                                                " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM=1 " : string.Empty) + @" 
                                                            ) PROCEDIMIENTORETENCION,
                                                        SUM(CASE WHEN L.CODCONCEPTO = " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " (SELECT configuracion FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6064) " : " dbo.CONFIGURACION_FRH(6064) ") + @" THEN L.VALOR ELSE 0 END) PORCENTAJERETENCION,
                                                        LB.NUMCUENTA,
                                                        LB.TIPOCUENTA CUENTATIPO,
                                                        CI.CIUDAD CIUDADUBICACIONLABORAL
                                                        FROM VINCULACIONDET_TPP VD
                                                        INNER JOIN " + _tablaLiquidacion + @" L ON L.NUMVINCULACION=VD.NUMVINCULACION AND L.VINCULACIONDET=VD.VINCULACIONDET
                                                        INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.CODNOMINA=L.CODNOMINA AND LB.NUMVINCULACION=L.NUMVINCULACION AND LB.VINCULACIONDET=L.VINCULACIONDET
                                                        INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO=VD.CODCENTROCOSTO
                                                        INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA=( CASE WHEN " + Motor.Sql.Owner() + "DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,1) IS NULL THEN VD.CODDEPENDENCIA ELSE " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,1) END)
                                                        LEFT JOIN DEPENDENCIA_TEO DE ON DE.CODDEPENDENCIA=( CASE WHEN " + Motor.Sql.Owner() + "DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIAENCARGO,1) IS NULL THEN VD.CODDEPENDENCIAENCARGO ELSE " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIAENCARGO,1) END)
                                                        LEFT JOIN CENTROCOSTO_TPP CCE ON CCE.CODCENTROCOSTO=VD.CODCENTROCOSTOENCARGO
                                                        INNER JOIN NIVELCONTRATACION_TPP NC ON NC.CODNIVELCONTRATACION=VD.CODNIVELCONTRATACION
                                                        INNER JOIN SITUACIONLABORAL_TPP EVROLIN ON EVROLIN.CODSITUACIONLABORAL=VD.CODSITUACIONLABORAL
                                                        INNER JOIN CARGOEMPRESA_TPP CE1 ON CE1.CODCARGOEMPRESA=VD.CODCARGOEMPRESA
                                                        INNER JOIN CIUDAD_TH CI ON CI.CODCIUDAD=VD.CODCIUDADUBICACIONLABORAL
                                                        LEFT JOIN BANCO_TH B ON B.CODBANCO=LB.CODBANCO
                                                        LEFT JOIN CUENTATIPO_TPP CT ON CT.CODCUENTATIPO=LB.TIPOCUENTA
                                                        WHERE L.FECHANOMINA BETWEEN LB.FECHAINI AND LB.FECHAFIN
                                                        AND L.CODNOMINA=" + Motor.NombreParam("CodNomina") + @"
                                                        AND VD.NUMVINCULACION=" + Motor.NombreParam("NumVinculacion") + @"
                                                        AND VD.VINCULACIONDET=" + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "VinculacionDet") + @"
                                                        AND VD.CODCENTROCOSTO=" + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "CodCentroCosto") + @"
                                                        AND VD.CODDEPENDENCIA=" + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "CodDependencia") + @"
                                                        AND VD.CODNIVELCONTRATACION=" + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "CodNivelContratacion") + @"
                                                        AND VD.CODCARGOEMPRESA=" + Motor.CrearParam(dcSelInfoAdicionalVinculacion, "CodCargoEmpresa") + @" 
                                                        GROUP BY
                                                        L.NUMVINCULACION ,
                                                        L.CODNOMINA,
                                                        VD.CODCENTROCOSTO,
                                                        CC.CENTROCOSTO,
                                                        D.DEPENDENCIA,
                                                        VD.CODENCARGO,
                                                        NC.NIVELCONTRATACION,
                                                        EVROLIN.SITUACIONLABORAL,
                                                        CE1.CARGOEMPRESA,
                                                        B.BANCO,
                                                        LB.NUMCUENTA,
                                                        LB.TIPOCUENTA,
                                                        CI.CIUDAD, 
                                                        DE.DEPENDENCIA, 
                                                        CCE.CENTROCOSTO";

            // Both dictionaries are created after all SQL text is composed; neither is filled
            // during construction.
            _liquidacionCondicion = new Dictionary<decimal, IDbCommand>();
            _liquidacionClonar = new Dictionary<string, IDbCommand>();

            // Runs last, so the datasets and configuration values are set only after every command
            // above exists.
            InstanciarObjetos();
        }

        /// <summary>
        /// Resets the in-memory state: new typed datasets, the key on TablaFormulacion, and the two
        /// absence-related configuration codes. It does not touch the connection or the commands.
        /// </summary>
        public void InstanciarObjetos()
        {
            dsLiquidacion = new LiquidacionDs();
            dsFormula = new FormulaLiqDs();

            // Keying TablaFormulacion by CodConcepto lets rows be located with Rows.Find by
            // concept code. With constraints enforced, adding a second row with the same
            // CodConcepto raises a ConstraintException instead of creating a duplicate.
            TablaFormulacion.PrimaryKey = new DataColumn[] { TablaFormulacion.CodConceptoColumn };

            // Both values are read fresh from configuration on every InstanciarObjetos call, with
            // "0" passed as the second argument of LeerConfiguracion.
            sCodSituacionLaboralAusencias = Motor.LeerConfiguracion(6100, "0");
            sCodNivelContratacionAusencias = Motor.LeerConfiguracion(6099, "0");
        }

        #endregion

    }
}
