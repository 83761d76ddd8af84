/*
 * Defines the data access for rows of VinculacionDet_TPP and for several related tables. The
 * constructor opens no connection; it creates one shared connection through Motor, builds every
 * command it uses on that connection, and assigns each one fixed, parameterized SQL. The class's
 * methods then only need to fill in parameter values and execute. Three select commands are
 * wrapped in data adapters so their results can fill datasets. MarcarMonitoreoUpd adjusts the text
 * of the main update just before it runs. Dispose releases the connection, the commands and the
 * main dataset.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    public partial class VinculacionDetBD : BaseBD
    {
        /// <summary>
        /// Typed dataset created in the constructor and released in Dispose.
        /// </summary>
        private VinculacionDetDs dsVinculacionDet;
        /// <summary>
        /// Public dataset of the same typed schema, created empty in the constructor so callers can
        /// read or fill it without a null check.
        /// </summary>
        public VinculacionDetDs dsVinculacionDetAuditoria;
        private VinculacionDs dsVinculacionAuditoria;
        /// <summary>
        /// Every command in this list that the constructor creates is bound to cnBD, so they all
        /// share one connection.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcUpMesad, dcUpdFecha, dcUpdRegistro, dcUpdRegistro2, dcUpdRegistro3, dcUpdRegistro4, dcUpdVinculacionDetHist, dcUpdVinculacionDetAct, dcUpdVinculacionAct, dcUpdVinculacionDetTiempo;
        private IDbCommand dcDel, dcDelLiquidacion, dcSel, dcSelFiltro, dcSelConfirmar, dcUpdActulizar, dcUpdEstadoProSeleccion;
        /// <summary>
        /// The one connection, created by Motor.CrearConnection, owned by this instance and
        /// disposed in Dispose.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// daDatos is built over dcSel, so filling it runs the select keyed by NumVinculacion and
        /// VinculacionDet.
        /// </summary>
        private IDbDataAdapter daDatos, daFiltro, daConfirmar;
        /// <summary>
        /// Table named "ListaSel", created with the instance rather than in the constructor.
        /// </summary>
        private DataTable dtDatos = new DataTable("ListaSel");
        public DataSet dsFiltro, dsConfirmar;
        private IDbCommand dcSelVinculacionDetLiqDef, dcSelCerrarVinD;
        private IDbDataAdapter daDatosDetLiqDef, daDatosCerrarVinD;

        //Para parametrizar si esta en Humano  Ep
        public bool bEsHumanoEL = false;

        /// <summary>
        /// Builds the objects in dependency order: datasets, then the connection, then the
        /// commands, then the adapters, then the SQL text. Each Motor.CrearParam call receives the
        /// command and returns text that is spliced into the SQL. Because of this, the parameter
        /// markers appear in the statement in the same order as the calls, and later code must bind
        /// values under the same names.
        /// </summary>
        public VinculacionDetBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsVinculacionDet = new VinculacionDetDs();
            dsVinculacionDetAuditoria = new VinculacionDetDs();
            dsVinculacionAuditoria = new VinculacionDs();

            // The connection must exist first, because every CrearCommand call below takes it as
            // its argument.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpMesad = Motor.CrearCommand(cnBD);
            dcUpdFecha = Motor.CrearCommand(cnBD);
            dcUpdRegistro = Motor.CrearCommand(cnBD);
            dcUpdRegistro2 = Motor.CrearCommand(cnBD);
            dcUpdRegistro3 = Motor.CrearCommand(cnBD);
            dcUpdRegistro4 = Motor.CrearCommand(cnBD);
            dcUpdVinculacionDetHist = Motor.CrearCommand(cnBD);
            dcUpdVinculacionDetAct = Motor.CrearCommand(cnBD);
            dcUpdVinculacionAct = Motor.CrearCommand(cnBD);
            dcUpdVinculacionDetTiempo = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcDelLiquidacion = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcUpdEstadoProSeleccion = Motor.CrearCommand(cnBD);

            // Created before dcSel has any text; the adapter holds the command object itself, so
            // the text assigned later is what actually runs.
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcSelVinculacionDetLiqDef = Motor.CrearCommand(cnBD);
            dcSelCerrarVinD = Motor.CrearCommand(cnBD);
            // Adapters for the two extra selects. Filling them runs the retirement-date select and
            // the TipoReg=2 select defined at the end of the constructor.
            daDatosDetLiqDef = Motor.CrearDataAdapter(dcSelVinculacionDetLiqDef);
            daDatosCerrarVinD = Motor.CrearDataAdapter(dcSelCerrarVinD);

            // Each column in the insert list pairs by position with the parameter at the same
            // place in the values list. Adding or moving a column therefore means adding or moving
            // its CrearParam call at the same index. Parameters are created as DbType.Date with
            // size 0 for seven columns: FechaIni, FechaFin, FechaActoAdministrativo,
            // FechaCreacion, FechaIniLiq, FechaFinLiq and FechaLiqRetroActivo. All other
            // parameters use CrearParam's default form.
            dcIns.CommandText = "Insert into VinculacionDet_TPP(CodEmpleado,VinculacionDet,NumVinculacion,FechaIni,FechaFin,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,TipoReg,RefNumVinculacion,RealVinculacionDet,RefVinculacionDet,CodAreaEducativa,CodAreaEducativaTecnica,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,HorasTrab,Origen,DetOrigen,DetOrigen2,Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,FechaLiqRetroActivo,OtraAreaEducativaTecnica, CodDependenciaEncargo, CodCentroCostoEncargo, codocurrencia, codocurrenciaref, CodPosicion) values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "VinculacionDet") + "," + Motor.CrearParam(dcIns, "NumVinculacion") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "CodEsquema") + "," + Motor.CrearParam(dcIns, "CodCargoEmpresa") + "," + Motor.CrearParam(dcIns, "CodNivelContratacion") + "," + Motor.CrearParam(dcIns, "CodFrecuencia") + "," + Motor.CrearParam(dcIns, "CodDedicacionLaboral") + "," + Motor.CrearParam(dcIns, "CodCentroCosto") + "," + Motor.CrearParam(dcIns, "Basico") + "," + Motor.CrearParam(dcIns, "CodTurno") + "," + Motor.CrearParam(dcIns, "CodSituacionLaboral") + "," + Motor.CrearParam(dcIns, "CodEncargo") + "," + Motor.CrearParam(dcIns, "BasicoEncargo") + "," + Motor.CrearParam(dcIns, "CodGrupoRiesgo") + "," + Motor.CrearParam(dcIns, "CodSucursal") + "," + Motor.CrearParam(dcIns, "CodDependencia") + "," + Motor.CrearParam(dcIns, "ManejaPuntos") + "," + Motor.CrearParam(dcIns, "CodVinculacionNovedad") + "," + Motor.CrearParam(dcIns, "CodArea") + "," + Motor.CrearParam(dcIns, "CodCiudadUbicacionLaboral") + "," + Motor.CrearParam(dcIns, "TipoReg") + "," + Motor.CrearParam(dcIns, "RefNumVinculacion") + "," + Motor.CrearParam(dcIns, "RealVinculacionDet") + "," + Motor.CrearParam(dcIns, "RefVinculacionDet") + "," + Motor.CrearParam(dcIns, "CodAreaEducativa") + "," + Motor.CrearParam(dcIns, "CodAreaEducativaTecnica") + "," + Motor.CrearParam(dcIns, "CodNivelEducacion") + "," + Motor.CrearParam(dcIns, "CodNivelDicta") + "," + Motor.CrearParam(dcIns, "CodVinculacionTipo") + "," + Motor.CrearParam(dcIns, "Obs") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "FechaActoAdministrativo", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "NumeroActoAdministrativo") + "," + Motor.CrearParam(dcIns, "FechaCreacion", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "Usuario") + "," + Motor.CrearParam(dcIns, "HorasTrab") + "," + Motor.CrearParam(dcIns, "Origen") + "," + Motor.CrearParam(dcIns, "DetOrigen") + "," + Motor.CrearParam(dcIns, "DetOrigen2") + "," + Motor.CrearParam(dcIns, "Grado") + "," + Motor.CrearParam(dcIns, "GradoEncargo") + "," + Motor.CrearParam(dcIns, "FechaIniLiq", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaFinLiq", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaLiqRetroActivo", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "OtraAreaEducativaTecnica") + "," + Motor.CrearParam(dcIns, "CodDependenciaEncargo") + "," + Motor.CrearParam(dcIns, "CodCentroCostoEncargo") + "," + Motor.CrearParam(dcIns, "CodOcurrencia") + "," + Motor.CrearParam(dcIns, "CodOcurrenciaRef") + "," + Motor.CrearParam(dcIns, "CodPosicion") + ")";

            // Rewrites one detail row, identified by NumVinculacion plus VinculacionDet, and
            // stamps FechaModificacion with the database's current time. Origen, DetOrigen and
            // DetOrigen2 are inserted but never set here, so they keep their inserted values.
            // "FechaMonitoreo=FechaMonitoreo" leaves the column unchanged. That exact text is what
            // MarcarMonitoreoUpd searches for, so it must not be reformatted.
            dcUpd.CommandText = "Update VinculacionDet_TPP set CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + ",FechaIniLiq="
                + Motor.CrearParam(dcUpd, "FechaIniLiq", DbType.Date, 0) + ",FechaFinLiq=" + Motor.CrearParam(dcUpd, "FechaFinLiq", DbType.Date, 0) + ",FechaLiqRetroActivo=" + Motor.CrearParam(dcUpd, "FechaLiqRetroActivo", DbType.Date, 0) + ",FechaIni="
                + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date, 0) + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date, 0) + ",CodEsquema=" + Motor.CrearParam(dcUpd, "CodEsquema") + ",CodCargoEmpresa="
                + Motor.CrearParam(dcUpd, "CodCargoEmpresa") + ",CodNivelContratacion=" + Motor.CrearParam(dcUpd, "CodNivelContratacion") + ",CodFrecuencia=" + Motor.CrearParam(dcUpd, "CodFrecuencia") + ",CodDedicacionLaboral="
                + Motor.CrearParam(dcUpd, "CodDedicacionLaboral") + ",CodCentroCosto=" + Motor.CrearParam(dcUpd, "CodCentroCosto") + ",Basico=" + Motor.CrearParam(dcUpd, "Basico") + ",CodTurno="
                + Motor.CrearParam(dcUpd, "CodTurno") + ",CodSituacionLaboral=" + Motor.CrearParam(dcUpd, "CodSituacionLaboral") + ",CodEncargo=" + Motor.CrearParam(dcUpd, "CodEncargo") + ",BasicoEncargo="
                + Motor.CrearParam(dcUpd, "BasicoEncargo") + ",CodGrupoRiesgo=" + Motor.CrearParam(dcUpd, "CodGrupoRiesgo") + ",CodSucursal=" + Motor.CrearParam(dcUpd, "CodSucursal") + ",CodDependencia="
                + Motor.CrearParam(dcUpd, "CodDependencia") + ",ManejaPuntos=" + Motor.CrearParam(dcUpd, "ManejaPuntos") + ",CodVinculacionNovedad=" + Motor.CrearParam(dcUpd, "CodVinculacionNovedad") + ",CodArea="
                + Motor.CrearParam(dcUpd, "CodArea") + ",CodCiudadUbicacionLaboral=" + Motor.CrearParam(dcUpd, "CodCiudadUbicacionLaboral") + ",TipoReg=" + Motor.CrearParam(dcUpd, "TipoReg") + ",RefNumVinculacion="
                + Motor.CrearParam(dcUpd, "RefNumVinculacion") + ",RealVinculacionDet=" + Motor.CrearParam(dcUpd, "RealVinculacionDet") + ",RefVinculacionDet=" + Motor.CrearParam(dcUpd, "RefVinculacionDet") + ",CodAreaEducativa="
                + Motor.CrearParam(dcUpd, "CodAreaEducativa") + ",CodAreaEducativaTecnica=" + Motor.CrearParam(dcUpd, "CodAreaEducativaTecnica") + ",CodNivelEducacion=" + Motor.CrearParam(dcUpd, "CodNivelEducacion") + ",CodNivelDicta="
                + Motor.CrearParam(dcUpd, "CodNivelDicta") + ",CodVinculacionTipo=" + Motor.CrearParam(dcUpd, "CodVinculacionTipo") + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ",FechaActoAdministrativo=" + Motor.CrearParam(dcUpd, "FechaActoAdministrativo", DbType.Date, 0) + ",NumeroActoAdministrativo="
                + Motor.CrearParam(dcUpd, "NumeroActoAdministrativo") + ",FechaCreacion=" + Motor.CrearParam(dcUpd, "FechaCreacion", DbType.Date, 0) + ",Usuario=" + Motor.CrearParam(dcUpd, "Usuario") + ",HorasTrab="
                + Motor.CrearParam(dcUpd, "HorasTrab") + ",Grado=" + Motor.CrearParam(dcUpd, "Grado") + ",GradoEncargo=" + Motor.CrearParam(dcUpd, "GradoEncargo") + ",OtraAreaEducativaTecnica=" + Motor.CrearParam(dcUpd, "OtraAreaEducativaTecnica") + ",CodDependenciaEncargo=" + Motor.CrearParam(dcUpd, "CodDependenciaEncargo") + ",CodCentroCostoEncargo=" + Motor.CrearParam(dcUpd, "CodCentroCostoEncargo") + ",codocurrencia=" + Motor.CrearParam(dcUpd, "CodOcurrencia") + ",codocurrenciaref=" + Motor.CrearParam(dcUpd, "CodOcurrenciaRef") + ",FechaModificacion=" + Motor.Sql.Now() + ",FechaMonitoreo=FechaMonitoreo" + ",CodPosicion=" + Motor.CrearParam(dcUpd, "CodPosicion") + " where "
                + " NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcUpd, "VinculacionDet") + "";

            // Sets OBSERVACION on every AUMENTOMESADA_TPP row that matches the employee, the
            // vinculacion and ACCIONTIPO together. If nothing matches, zero rows change and no
            // error is raised.
            dcUpMesad.CommandText = " UPDATE AUMENTOMESADA_TPP SET "
                + " OBSERVACION=" + Motor.CrearParam(dcUpMesad, "Observacion")
                    + " WHERE CODEMPLEADO=" + Motor.CrearParam(dcUpMesad, "CodEmpleado")
                        + " AND NUMVINCULACION=" + Motor.CrearParam(dcUpMesad, "NumVinculacion")
                            + " AND ACCIONTIPO=" + Motor.CrearParam(dcUpMesad, "ACCIONTIPO") + "";

            // Unlike the VinculacionDet_TPP date updates, FechaFin here uses CrearParam's default
            // form rather than DbType.Date. The update touches only the employee's rows whose
            // CodInfoAdicionalTipo is the literal 'AMENZ'.
            dcUpdFecha.CommandText = "Update Infoadicional_TPP set "
                    + " FechaFin=" + Motor.CrearParam(dcUpdFecha, "FechaFin")
                    + " where "
                    + " CodEmpleado=" + Motor.CrearParam(dcUpdFecha, "CodEmpleado")
                    + " AND  CodInfoAdicionalTipo='AMENZ'";

            // Changes FechaFin, FechaFinLiq and TipoReg of one detail row in a single statement,
            // so the three values cannot end up half-applied by this command.
            dcUpdRegistro.CommandText = " Update VinculacionDet_TPP set FechaFin=" + Motor.CrearParam(dcUpdRegistro, "FechaFin", DbType.Date, 0) + ",FechaFinLiq=" + Motor.CrearParam(dcUpdRegistro, "FechaFinLiq", DbType.Date, 0) + ",TipoReg=" + Motor.CrearParam(dcUpdRegistro, "TipoReg") +
                    ",FechaModificacion=" + Motor.Sql.Now() + " where "
                    + " NumVinculacion=" + Motor.CrearParam(dcUpdRegistro, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcUpdRegistro, "VinculacionDet") + "";

            // Moves only FechaIni of one detail row; its end dates and TipoReg stay as they were.
            dcUpdRegistro2.CommandText = " Update VinculacionDet_TPP set FechaIni=" + Motor.CrearParam(dcUpdRegistro2, "FechaIni", DbType.Date, 0) +
                    ",FechaModificacion=" + Motor.Sql.Now() + " where "
                    + " NumVinculacion=" + Motor.CrearParam(dcUpdRegistro2, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcUpdRegistro2, "VinculacionDet") + "";

            // Same as dcUpdRegistro2, but also replaces CodVinculacionNovedad in the same
            // statement.
            dcUpdRegistro3.CommandText = " Update VinculacionDet_TPP set FechaIni=" + Motor.CrearParam(dcUpdRegistro3, "FechaIni", DbType.Date, 0) + ",CodVinculacionNovedad=" + Motor.CrearParam(dcUpdRegistro3, "CodVinculacionNovedad") +
                    ",FechaModificacion=" + Motor.Sql.Now() + " where "
                    + " NumVinculacion=" + Motor.CrearParam(dcUpdRegistro3, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcUpdRegistro3, "VinculacionDet") + "";

            // Sets only FechaFin. Unlike dcUpdRegistro, it leaves FechaFinLiq and TipoReg
            // untouched.
            dcUpdRegistro4.CommandText = " Update VinculacionDet_TPP set FechaFin=" + Motor.CrearParam(dcUpdRegistro4, "FechaFin", DbType.Date, 0) +
                    ",FechaModificacion=" + Motor.Sql.Now() + " where "
                    + " NumVinculacion=" + Motor.CrearParam(dcUpdRegistro4, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcUpdRegistro4, "VinculacionDet") + "";

            // Changes FechaFin only when the row's TipoReg is 1. For a row with any other TipoReg,
            // the statement affects zero rows, even though the key matches.
            dcUpdVinculacionDetHist.CommandText = " Update VinculacionDet_TPP set  FechaFin =" + Motor.CrearParam(dcUpdVinculacionDetHist, "FechaFin", DbType.Date, 0) + ", FechaModificacion=" + Motor.Sql.Now() + " Where TipoReg =1 and NumVinculacion=" + Motor.CrearParam(dcUpdVinculacionDetHist, "NumVinculacion") + " and VinculacionDet=" + Motor.CrearParam(dcUpdVinculacionDetHist, "VinculacionDet");

            // Changes only TipoReg, plus the FechaModificacion stamp, on one detail row.
            dcUpdVinculacionDetAct.CommandText = "Update VinculacionDet_TPP Set "
                 + " TipoReg = " + Motor.CrearParam(dcUpdVinculacionDetAct, "TipoReg") + ", FechaModificacion=" + Motor.Sql.Now() + " where NumVinculacion =" + Motor.CrearParam(dcUpdVinculacionDetAct, "NumVinculacion")
                        + " and VinculacionDet = " + Motor.CrearParam(dcUpdVinculacionDetAct, "VinculacionDet") + "";

            // Removes exactly the row identified by NumVinculacion and VinculacionDet. It does not
            // touch related rows in other tables.
            dcDel.CommandText = "Delete from VinculacionDet_TPP "
                    + " where "
                    + " NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcDel, "VinculacionDet") + "";

            // Deletes the vinculacion's Liquidacion_TCL rows only when CodProcedencia is 1 or 4
            // and Estado is not 'H'. Under SQL comparison rules, a row whose Estado is NULL fails
            // "Estado <> 'H'" and is therefore kept.
            dcDelLiquidacion.CommandText = "Delete From Liquidacion_TCL"
                + " where "
                + " NumVinculacion =" + Motor.CrearParam(dcDelLiquidacion, "NumVinculacion")
                      + " and CodProcedencia in (1,4) and Estado <>'H'";


            // Returns the same columns the insert writes, in a different order, which does not
            // matter for adapter filling by name. A missing key yields an empty result rather than
            // an error.
            dcSel.CommandText = "Select "
                    + "CodEmpleado,VinculacionDet,NumVinculacion,FechaIni,FechaFin,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,TipoReg,RefNumVinculacion,RealVinculacionDet,RefVinculacionDet,CodAreaEducativa,CodAreaEducativaTecnica,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,HorasTrab,Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,Origen,DetOrigen,DetOrigen2,FechaLiqRetroActivo,OtraAreaEducativaTecnica, CodDependenciaEncargo, CodCentroCostoEncargo, codocurrencia, codocurrenciaref, CodPosicion from VinculacionDet_TPP "
                    + " where "
                    + " NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion") + " And VinculacionDet=" + Motor.CrearParam(dcSel, "VinculacionDet") + "";


            // Clears FechaIni and FechaFin for every row of the vinculacion that starts strictly
            // after Fecha and whose FechaFinLiq is strictly before FechaIniLiq. For example, a row
            // starting one day after Fecha, with FechaFinLiq one day before FechaIniLiq, is
            // cleared. A row starting on Fecha itself, or with a NULL FechaFinLiq, is not cleared.
            dcUpdVinculacionDetTiempo.CommandText = "Update VinculacionDet_TPP set FechaFin = null, FechaIni = null, FechaModificacion=" + Motor.Sql.Now() + " where FechaIni>"
                        + Motor.CrearParam(dcUpdVinculacionDetTiempo, "Fecha", DbType.Date, 0) + " and  FechaFinLiq <" + Motor.CrearParam(dcUpdVinculacionDetTiempo, "FechaIniLiq", DbType.Date, 0) + " and NumVinculacion="
                        + Motor.CrearParam(dcUpdVinculacionDetTiempo, "NumVinculacion");

            // Moves the vinculacion to CodVinculacionEstado 1 only from state 4. Rows in any other
            // state are left alone, so running the command again changes nothing.
            dcUpdVinculacionAct.CommandText = "Update Vinculacion_TPP set CodVinculacionEstado = 1, FechaModificacion=" + Motor.Sql.Now() + " where NumVinculacion =" + Motor.CrearParam(dcUpdVinculacionAct, "NumVinculacion") + " and  CodVinculacionEstado = 4";

            // Sets CodEstadoAspiranteProceso to 5 for the aspirant row matched by process, process
            // detail and employee together.
            dcUpdEstadoProSeleccion.CommandText = "Update AspiranteXProcesoSeleccion_TSP set CodEstadoAspiranteProceso=5 Where CodProcesoSeleccion=" + Motor.CrearParam(dcUpdEstadoProSeleccion, "CodProcesoSeleccion")
                + " and CodProcesoSeleccionDet=" + Motor.CrearParam(dcUpdEstadoProSeleccion, "CodProcesoSeleccionDet") + " and CodEmpleado=" + Motor.CrearParam(dcUpdEstadoProSeleccion, "CodEmpleado");

            // Selects the vinculacion's detail rows whose FechaIni is strictly later than
            // RetiroFecha. A row starting on RetiroFecha itself is excluded.
            dcSelVinculacionDetLiqDef.CommandText = "Select " +
               "CodEmpleado,VinculacionDet,NumVinculacion,FechaIni,FechaFin,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,TipoReg,RefNumVinculacion,RealVinculacionDet,RefVinculacionDet,CodAreaEducativa,CodAreaEducativaTecnica,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,HorasTrab,Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,Origen,DetOrigen,DetOrigen2,FechaLiqRetroActivo, OtraAreaEducativaTecnica, CodDependenciaEncargo, CodCentroCostoEncargo, codocurrencia, codocurrenciaref, CodPosicion from VinculacionDet_TPP "
               + " where  FechaIni >" + Motor.CrearParam(dcSelVinculacionDetLiqDef, "RetiroFecha", DbType.Date, 0)
               + " and NumVinculacion=" + Motor.CrearParam(dcSelVinculacionDetLiqDef, "NumVinculacion");

            // Selects every detail row of the vinculacion with TipoReg 2, with no date condition.
            dcSelCerrarVinD.CommandText = "Select " +
               "CodEmpleado,VinculacionDet,NumVinculacion,FechaIni,FechaFin,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,TipoReg,RefNumVinculacion,RealVinculacionDet,RefVinculacionDet,CodAreaEducativa,CodAreaEducativaTecnica,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,HorasTrab,Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,Origen,DetOrigen,DetOrigen2,FechaLiqRetroActivo, OtraAreaEducativaTecnica, CodDependenciaEncargo, CodCentroCostoEncargo, codocurrencia, codocurrenciaref, CodPosicion from VinculacionDet_TPP "
               + " where NumVinculacion=" + Motor.CrearParam(dcSelCerrarVinD, "NumVinculacion") + " and TipoReg=2";
        }

        /// <summary>
        /// When disposing is true, releases the connection, the main dataset and the listed
        /// commands. The references are cleared on both paths, so any later use of these fields
        /// throws NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsVinculacionDet.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcUpdFecha.Dispose();
                dcUpdRegistro.Dispose();
                dcUpdRegistro2.Dispose();
                dcUpdRegistro3.Dispose();
                dcUpdRegistro4.Dispose();
                dcUpdVinculacionDetHist.Dispose();
                dcUpdVinculacionDetAct.Dispose();
                dcUpdVinculacionAct.Dispose();
                dcUpdVinculacionDetTiempo.Dispose();
                dcDel.Dispose();
                dcDelLiquidacion.Dispose();
                dcSel.Dispose();
                dcUpdEstadoProSeleccion.Dispose();
            }

            // Runs whether or not disposing is true, so the finalizer path also drops these
            // references.
            cnBD = null;
            dsVinculacionDet = null;
            dcIns = null;
            dcUpd = null;
            dcUpd = null;
            dcUpdRegistro = null;
            dcUpdRegistro2 = null;
            dcUpdRegistro3 = null;
            dcUpdRegistro4 = null;
            dcUpdVinculacionDetHist = null;
            dcUpdVinculacionDetAct = null;
            dcUpdVinculacionDetTiempo = null;
            dcUpdVinculacionAct = null;
            dcDel = null;
            dcDelLiquidacion = null;
            dcSel = null;
            dcUpdEstadoProSeleccion = null;
            // Called last, after this class has released its own objects.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Resets the FechaMonitoreo stamp in dcUpd to the "FechaMonitoreo=FechaMonitoreo"
        /// placeholder, then writes the database's current time back in when the pending update
        /// parameters differ from the pre-update snapshot in a value monitored under setting 5107.
        /// </summary>
        private void MarcarMonitoreoUpd(string snapshotAntes)
        {
            // Restores the placeholder left by an earlier call, so each call starts from unchanged
            // text. The search string includes the trailing space that the later Replace appends;
            // if that spacing changes in one place, the two replacements stop matching. If the
            // text already holds the placeholder, this Replace does nothing.
            dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=" + Motor.Sql.Now() + " ", "FechaMonitoreo=FechaMonitoreo");
            // Call after dcUpd's parameters are set and before it runs, because the comparison
            // reads the pending parameter values. The cast to DbCommand throws
            // InvalidCastException if Motor returned a command of another type. Configuration 5107
            // is read with string.Empty as its default.
            if (Validar.EsCambioMonitoreo((System.Data.Common.DbCommand)dcUpd, snapshotAntes, Motor.LeerConfiguracion(5107, string.Empty)))
                dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=FechaMonitoreo", "FechaMonitoreo=" + Motor.Sql.Now() + " ");
        }

        /// <summary>
        /// Public constant with value 1, available to callers of this class.
        /// </summary>
        public const int T_REF_NOVVINDET = 1;
        /// <summary>
        /// The two TipoSL values are distinct powers of two: 8 is bit 3 and 16 is bit 4.
        /// </summary>
        public const int TipoSL_GeneraVacante = 8;
        public const int TipoSL_OcupaVacante = 16;
    }
}
