/*
 * Builds SQL that selects employment links (vinculaciones) for a payroll run and loads the rows
 * into DataTables held by LiquidacionBD (TablaVinculacionLista, TablaReLiqLista, TablaCargoLista,
 * TablaRetroActivoLista). Most methods follow the same path: when PensionLiquidacionBD reports a
 * pension schema they join the pension tables and may add a visibility filter, then a base WHERE
 * with date or state rules, then one filter chosen by Opcion with Lista spliced into an IN clause,
 * an optional filter for links with error messages, and an ORDER BY. The text then goes to a
 * command created by Motor on the shared connection cnBD, Motor.CargarDatos fills the table, and
 * the command is disposed in finally.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using System;
using System.Data;
using EvbeLio.PP.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        #region Funciones

        /// <summary>
        /// Carga la lista de las vinculaciones en un DataTable
        /// </summary>
        /// <param name="Opcion">Son las opciones posibles de filtro</param>
        /// <param name="Lista">Es la Lista de los valores(CodigoEsquema) o entidades seleccionadas(Filtro de Entidades),["Empleados", "Esquemas", "Centros de Costo", "Cargos","Sucursales"]</param>
        /// <param name="Erroneos">Ultima Liquidacion con Error </param>
        public void CargarVinculacionLista(DateTime FechaIni, DateTime FechaFin, string Opcion, string Lista, bool Erroneos, int CodProceso, string CodNomina)
        {
            // Both fragments stay empty outside a pension schema, so the query then gains no join
            // and no extra condition.
            string sJoinPension = "";
            string sWherePension = "";
            // The INNER JOINs drop every link that has no PENSIONADO_TPP row, so in a pension
            // schema only pensioner links can be returned.
            if (PensionLiquidacionBD.EsEsquemaPensionado(Motor))
            {
                sJoinPension = " INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION";
                // Users who are not liquidation coordinators see a pensioner only if its state
                // differs from 1 or its pension is assigned to the current user from
                // Motor.Certificado.
                if (!PensionLiquidacionBD.EsCoordinadorLiquidacion(Motor))
                {
                    sWherePension = " AND (PE.CODESTADOPENSIONADO <> " + Motor.Sql.Numero(1) + " OR P.USUARIOASIGNADO = " + Motor.Sql.Cadena(Motor.Certificado.Usuario) + ")";
                }
                
            }
            // Keeps one detail row per link: the latest FechaIni among details with TipoReg other
            // than 4 that start on or before FechaFin. The link qualifies if that detail ends on
            // or after FechaIni (or is open), or its retirement date for payroll is on or after
            // FechaIni, or it retired earlier but has a liquidation row for a process other than
            // 10 within FechaIni..FechaFin. Example: details starting on days 1 and 15 of the
            // period give MAX = day 15, so only that detail row is kept.
            string sSql = "";
            // The EXISTS subquery is cut to one row with TOP 1 on SqlClient or ROWNUM=1 on
            // OracleClient; other providers get neither. _tablaLiquidacion supplies the
            // liquidation table name.
            sSql = @"Select V.NumVinculacion from Vinculacion_TPP V
                     INNER JOIN VinculacionDet_TPP VD ON V.NumVinculacion = VD.NumVinculacion
                     " + sJoinPension + @"
                     where VD.FechaIni is not null
                     " + sWherePension + @"
                     and VD.FechaIni=(Select Max(FechaIni) from VinculacionDet_TPP VD2
                                      where V.NumVinculacion = VD2.NumVinculacion
                                            and VD2.TipoReg!=4 and VD2.FechaIni<=" + Motor.Sql.Fecha(FechaFin) + @"
                                            and ( (VD2.FechaFin is null or VD2.FechaFin>=" + Motor.Sql.Fecha(FechaIni) + @" OR (V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHALIQ >= " + Motor.Sql.Fecha(FechaIni) + @")) OR (V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHALIQ < " + Motor.Sql.Fecha(FechaIni) + " AND EXISTS(SELECT " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? " TOP 1 " : string.Empty) + " 1 FROM " + _tablaLiquidacion + " L WHERE L.CODEMPLEADO=VD2.CODEMPLEADO AND L.NUMVINCULACION=VD2.NUMVINCULACION AND L.CODPROCESO != 10 AND L.FECHALIQUIDACION BETWEEN " + Motor.Sql.Fecha(FechaIni) + " AND " + Motor.Sql.Fecha(FechaFin) + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM=1 " : string.Empty) + @")) )
                                      )";

            // Lista is inserted verbatim, so it must already be a comma-separated list of SQL
            // literals, e.g. "101,102" gives "in (101,102)"; an empty Lista gives "in ()", which
            // the database rejects. An Opcion that matches no case, or null, adds no filter and
            // loads every link the base query finds.
            switch (Opcion)
            {
                // "Empleado" and "Retiro" share the same filter on the link's employee code.
                case "Empleado":
                case "Retiro":
                    sSql += " and V.CodEmpleado in (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " and VD.CodEsquema in(" + Lista + ")";
                    break;
                case "CentroCosto":
                    // The column is unqualified here; the database resolves it among the joined
                    // tables.
                    sSql += " and CodCentroCosto in(" + Lista + ")";
                    break;
                // Lista holds CodCargo values; the detail row stores CodCargoEmpresa, so the match
                // goes through CargoEmpresa_TPP.
                case "Cargo":
                    sSql += " and exists( Select * from CargoEmpresa_TPP CE where VD.CodCargoEmpresa = CE.CodCargoEmpresa and CE.CodCargo in(" + Lista + "))";
                    break;
                case "Sucursal":
                    sSql += " and CodSucursal in(" + Lista + ")";
                    break;
                // This case and "NuevosPensionados" use the aliases P and PE, which exist only
                // when the pension join was added above.
                case "Usuario":
                    sSql += " AND P.USUARIOASIGNADO IN (" + Lista + ")";
                    break;
                case "NuevosPensionados":
                    sSql += " AND PE.CODESTADOPENSIONADO IN (" + Lista + ")";
                    break;
                // Lista holds list codes; an employee is included when its code appears as VALOR
                // in a LISTADET_TH row of any of those lists.
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }

            // Keeps only links with at least one message of type 'E' for this CodProceso and
            // CodNomina; the int process code is concatenated directly, while CodNomina is quoted
            // by Motor.Sql.Cadena.
            if (Erroneos)
                sSql += " and Exists(Select * from LiquidacionMensaje_TCL LM where LM.Tipo='E'" +
                        " and V.NumVinculacion = LM.NumVinculacion" +
                        " and LM.CodProceso=" + CodProceso + " and LM.CodNomina=" + Motor.Sql.Cadena(CodNomina) + ")";

            // Process 10 orders by employee, link and company hire date; any other process orders
            // by schema and link, and rows reach TablaVinculacionLista in that order.
            sSql += CodProceso == 10 ?  " order by v.codempleado, VD.NumVinculacion, v.FechaIngresoEmpresa" : " order by VD.CodEsquema,VD.NumVinculacion";


            // The command uses the class's shared connection cnBD; this method creates it and is
            // the only owner that disposes it.
            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            // try/finally disposes the command even when loading throws; the exception still
            // reaches the caller.
            try
            {
                Motor.CargarDatos(TablaVinculacionLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Loads links in state 1 whose detail row (TipoReg other than 4) is in force at
        /// FechaCorte: it starts on or before the cut date and is open or ends on or after it. With
        /// no MAX subquery, a link with two details in force returns two rows. Example: a detail
        /// ending the day before FechaCorte is excluded; an open one starting earlier is kept.
        /// </summary>
        public void CargarVinculacionListaActivos(DateTime FechaCorte, string Opcion, string Lista, bool Erroneos, int CodProceso, string CodNomina)
        {
            
            string sJoinPension = "";
            string sWherePension = "";
            if (PensionLiquidacionBD.EsEsquemaPensionado(Motor))
            {
                sJoinPension = " INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION";
                if (!PensionLiquidacionBD.EsCoordinadorLiquidacion(Motor))
                {
                    sWherePension = " AND (PE.CODESTADOPENSIONADO <> " + Motor.Sql.Numero(1) + " OR P.USUARIOASIGNADO = " + Motor.Sql.Cadena(Motor.Certificado.Usuario) + ")";
                }
            }

            string sSql = "";
            // sJoinPension begins with a space, so it can follow the VD join text directly.
            sSql = "Select V.NumVinculacion from Vinculacion_TPP V " +
                   "INNER JOIN VinculacionDet_TPP VD ON V.NumVinculacion = VD.NumVinculacion" + sJoinPension +
                   " where V.CodVinculacionEstado=1 " +
                            " and VD.FechaIni is not null " +
                            " and VD.TipoReg!=4" +
                            " and VD.FechaIni<=" + Motor.Sql.Fecha(FechaCorte) +
                            " and (VD.FechaFin is null or VD.FechaFin>=" + Motor.Sql.Fecha(FechaCorte) + ")" +
                            sWherePension;

            switch (Opcion)
            {
                case "Empleado":
                case "Retiro":
                    sSql += " and V.CodEmpleado in (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " and VD.CodEsquema in(" + Lista + ")";
                    break;
                case "CentroCosto":
                    sSql += " and CodCentroCosto in(" + Lista + ")";
                    break;
                case "Cargo":
                    sSql += " and exists( Select * from CargoEmpresa_TPP CE where VD.CodCargoEmpresa = CE.CodCargoEmpresa and CE.CodCargo in(" + Lista + "))";
                    break;
                case "Sucursal":
                    sSql += " and CodSucursal in(" + Lista + ")";
                    break;
                case "Usuario":
                    sSql += " AND P.USUARIOASIGNADO IN (" + Lista + ")";
                    break;
                case "NuevosPensionados":
                    sSql += " AND PE.CODESTADOPENSIONADO IN (" + Lista + ")";
                    break;
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }

            if (Erroneos)
                sSql += " and Exists(Select * from LiquidacionMensaje_TCL LM where LM.Tipo='E'" +
                        " and V.NumVinculacion = LM.NumVinculacion" +
                        " and LM.CodProceso=" + CodProceso + " and LM.CodNomina=" + Motor.Sql.Cadena(CodNomina) + ")";

            // Unlike the period overload, the order does not depend on CodProceso.
            sSql += " order by VD.CodEsquema,VD.NumVinculacion";
            

            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            try
            {
                Motor.CargarDatos(TablaVinculacionLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Selects details in force at FechaCorte, or, when liquidaInteresesCesantias is true,
        /// links assigned for severance interest on exactly that date.
        /// </summary>
        public void CargarVinculacionLista(DateTime FechaCorte, string Opcion, string Lista, bool Erroneos, int CodProceso, string CodNomina, bool liquidaInteresesCesantias = false)
        {
            string sJoinPension = "";
            string sWherePension = "";
            if (PensionLiquidacionBD.EsEsquemaPensionado(Motor))
            {
                sJoinPension = " INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION";
                if (!PensionLiquidacionBD.EsCoordinadorLiquidacion(Motor))
                {
                    sWherePension = " AND (PE.CODESTADOPENSIONADO <> " + Motor.Sql.Numero(1) + " OR P.USUARIOASIGNADO = " + Motor.Sql.Cadena(Motor.Certificado.Usuario) + ")";
                }
                
            }

            // The OR has two branches. The first is a detail (TipoReg not 4) in force at
            // FechaCorte. The second needs an ASIGNADOINTCESANTIAS_TCL row dated FechaCorte, takes
            // the latest detail of TipoReg 1 or 2, and applies only when the employee has no
            // detail in force at that date on any link. The flag is written into SQL as 'S' = 'S'
            // or 'N' = 'S', so false makes the second branch always false. The outer parentheses
            // make sWherePension and later filters apply to both branches.
            string sSql = @"SELECT V.NUMVINCULACION FROM VINCULACION_TPP V INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION" + sJoinPension + @" 
WHERE (
    (VD.TIPOREG != 4 
    AND VD.FECHAINI <= " + Motor.Sql.Fecha(FechaCorte) + @" 
    AND (VD.FECHAFIN IS NULL OR VD.FECHAFIN >= " + Motor.Sql.Fecha(FechaCorte) + @")) 
    OR 
    (" + (liquidaInteresesCesantias ? "'S'" : "'N'") + @" = 'S' 
     AND EXISTS (SELECT 1 FROM ASIGNADOINTCESANTIAS_TCL AID 
    WHERE AID.NUMVINCULACION = V.NUMVINCULACION AND AID.FECHA = " + Motor.Sql.Fecha(FechaCorte) + @") 
     AND VD.FECHAINI IS NOT NULL AND VD.TIPOREG IN (1, 2) 
     AND VD.FECHAINI = ( 
         SELECT MAX(VD2.FECHAINI) FROM VINCULACIONDET_TPP VD2 WHERE VD2.NUMVINCULACION = V.NUMVINCULACION 
         AND VD2.FECHAINI IS NOT NULL AND VD2.TIPOREG IN (1, 2)) 
     AND NOT EXISTS ( 
         SELECT 1 FROM VINCULACIONDET_TPP VD3 WHERE VD3.CODEMPLEADO = VD.CODEMPLEADO 
         AND VD3.TIPOREG != 4 AND VD3.FECHAINI <= " + Motor.Sql.Fecha(FechaCorte) + @" 
         AND (VD3.FECHAFIN IS NULL OR VD3.FECHAFIN >= " + Motor.Sql.Fecha(FechaCorte) + @")))
)" + sWherePension;

            // Same Opcion filters as the other overloads, written in upper case; Lista is again
            // spliced unchanged.
            switch (Opcion)
            {
                case "Empleado":
                case "Retiro":
                    sSql += " AND V.CODEMPLEADO IN (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " AND VD.CODESQUEMA IN (" + Lista + ")";
                    break;
                case "CentroCosto":
                    sSql += " AND CODCENTROCOSTO IN (" + Lista + ")";
                    break;
                case "Cargo":
                    sSql += " AND EXISTS (SELECT * FROM CARGOEMPRESA_TPP CE WHERE VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA AND CE.CODCARGO IN (" + Lista + "))";
                    break;
                case "Sucursal":
                    sSql += " AND CODSUCURSAL IN (" + Lista + ")";
                    break;
                case "Usuario":
                    sSql += " AND P.USUARIOASIGNADO IN (" + Lista + ")";
                    break;
                case "NuevosPensionados":
                    sSql += " AND PE.CODESTADOPENSIONADO IN (" + Lista + ")";
                    break;
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }

            if (Erroneos)
                sSql += " AND EXISTS (SELECT * FROM LIQUIDACIONMENSAJE_TCL LM WHERE LM.TIPO = 'E' AND V.NUMVINCULACION = LM.NUMVINCULACION AND LM.CODPROCESO = " + CodProceso + " AND LM.CODNOMINA = " + Motor.Sql.Cadena(CodNomina) + ")";

            // Ordering is by schema then link, whatever the process.
            sSql += " ORDER BY VD.CODESQUEMA,VD.NUMVINCULACION";

            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            try
            {
                Motor.CargarDatos(TablaVinculacionLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Shorthand for the frequency overload: -1 turns off the frequency filter, and simulation
        /// is off with no frequency dates.
        /// </summary>
        public void CargarVinculacionLista(string Opcion, string Lista, bool Erroneos, int CodProceso, string CodNomina)
        {
            CargarVinculacionLista(Opcion, Lista, Erroneos, CodProceso, -1, CodNomina, false, null, null);
        }

        /// <summary>
        /// Loads links in state 1 with detail rows of TipoReg 2 and applies no date test; each
        /// matching detail row gives one result row.
        /// </summary>
        public void CargarVinculacionLista(string Opcion, string Lista, bool Erroneos, int CodProceso, decimal CodFrecuencia, string CodNomina, bool esProcesoSimulacion = false, DateTime? fechaIniFrecuencia = null, DateTime? fechaFinFrecuencia = null)
        {
            string sJoinPension = "";
            string sWherePension = "";
            if (PensionLiquidacionBD.EsEsquemaPensionado(Motor))
            {
                sJoinPension = " INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION";
                if (!PensionLiquidacionBD.EsCoordinadorLiquidacion(Motor))
                {
                    sWherePension = " AND (PE.CODESTADOPENSIONADO <> " + Motor.Sql.Numero(1) + " OR P.USUARIOASIGNADO = " + Motor.Sql.Cadena(Motor.Certificado.Usuario) + ")";
                }
                // Only in a pension schema, and only when simulating with both frequency dates
                // set, the query also requires pension process state 2 and a payroll entry date
                // within those dates, both ends included. If either date is null this is skipped.
                if (esProcesoSimulacion && fechaIniFrecuencia.HasValue && fechaFinFrecuencia.HasValue)
                {
                    sWherePension += " AND PE.CODPROCESOPENSIONADOESTADO = " + Motor.Sql.Numero(2)
                        + " AND V.FECHAINGRESONOMINA BETWEEN " + Motor.Sql.Fecha(fechaIniFrecuencia.Value) + " AND " + Motor.Sql.Fecha(fechaFinFrecuencia.Value);
                }
            }
            string sSql = "";
            // CodVinculacionEstado is unqualified and resolves among the joined tables.
            sSql = "Select V.NumVinculacion from Vinculacion_TPP V INNER JOIN VinculacionDet_TPP VD ON V.NumVinculacion = VD.NumVinculacion" + sJoinPension + @" where CodVinculacionEstado = 1 and VD.TipoReg=2" + sWherePension;

            switch (Opcion)
            {
                case "Empleado":
                case "Retiro":
                    sSql += " and V.CodEmpleado in (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " and VD.CodEsquema in(" + Lista + ")";
                    break;
                case "CentroCosto":
                    sSql += " and CodCentroCosto in(" + Lista + ")";
                    break;
                case "Cargo":
                    sSql += " and exists( Select * from CargoEmpresa_TPP CE where VD.CodCargoEmpresa = CE.CodCargoEmpresa and CE.CodCargo in(" + Lista + "))";
                    break;
                case "Sucursal":
                    sSql += " and CodSucursal in(" + Lista + ")";
                    break;
                case "Usuario":
                    sSql += " AND P.USUARIOASIGNADO IN (" + Lista + ")";
                    break;
                case "NuevosPensionados":
                    sSql += " AND PE.CODESTADOPENSIONADO IN (" + Lista + ")";
                    break;
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }

            if (Erroneos)
                sSql += " and Exists(Select * from LiquidacionMensaje_TCL LM where LM.Tipo='E'" +
                        " and V.NumVinculacion = LM.NumVinculacion" +
                        " and LM.CodProceso=" + CodProceso + " and LM.CodNomina=" + Motor.Sql.Cadena(CodNomina) + ")";

            // -1 means no frequency filter; any other value is appended as a number, e.g. 3 adds
            // "and VD.CodFrecuencia=3".
            if (CodFrecuencia != -1)
                sSql += " and VD.CodFrecuencia=" + CodFrecuencia;

            // Rows are ordered by employee first, then schema and link.
            sSql += " order by vd.codempleado,VD.CodEsquema,VD.NumVinculacion";

            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            try
            {
                Motor.CargarDatos(TablaVinculacionLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Carga la lista de las vinculaciones en un DataTable
        /// </summary>
        /// <param name="Opcion">Son las opciones posibles de filtro</param>
        /// <param name="Lista">Es la Lista de los valores(CodigoEsquema) o entidades seleccionadas(Filtro de Entidades),["Empleados", "Esquemas", "Centros de Costo", "Cargos","Sucursales"]</param>
        public void CargarVinculacionLista(string Opcion, string Lista, bool Erroneos, int CodProceso, decimal CodFrecuencia, string CodNomina, decimal codEmpleadoIni, decimal codEmpleadoFin, bool esProcesoSimulacion = false, DateTime? fechaIniFrecuencia = null, DateTime? fechaFinFrecuencia = null)
        {
            // Same selection as the overload above, with columns qualified by VD and an optional
            // employee code range.
            string sJoinPension = "";
            string sWherePension = "";
            if (PensionLiquidacionBD.EsEsquemaPensionado(Motor))
            {
                sJoinPension = " INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION";
                if (!PensionLiquidacionBD.EsCoordinadorLiquidacion(Motor))
                {
                    sWherePension = " AND (PE.CODESTADOPENSIONADO <> " + Motor.Sql.Numero(1) + " OR P.USUARIOASIGNADO = " + Motor.Sql.Cadena(Motor.Certificado.Usuario) + ")";
                }
                // As above, the simulation condition lives inside the pension block, so outside a
                // pension schema the frequency dates have no effect.
                if (esProcesoSimulacion && fechaIniFrecuencia.HasValue && fechaFinFrecuencia.HasValue)
                {
                    sWherePension += " AND PE.CODPROCESOPENSIONADOESTADO = " + Motor.Sql.Numero(2)
                        + " AND V.FECHAINGRESONOMINA BETWEEN " + Motor.Sql.Fecha(fechaIniFrecuencia.Value) + " AND " + Motor.Sql.Fecha(fechaFinFrecuencia.Value);
                }
            }
            string sSql = "";
            // Active links (state 1) joined to every detail row of TipoReg 2, with no date test.
            sSql = "SELECT V.NUMVINCULACION FROM VINCULACION_TPP V INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION" + sJoinPension + @" WHERE V.CODVINCULACIONESTADO = 1 AND VD.TIPOREG=2" + sWherePension;

            switch (Opcion)
            {
                case "Empleado":
                case "Retiro":
                    sSql += " AND V.CODEMPLEADO IN (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " AND VD.CODESQUEMA IN (" + Lista + ")";
                    break;
                case "CentroCosto":
                    sSql += " AND VD.CODCENTROCOSTO IN (" + Lista + ")";
                    break;
                case "Cargo":
                    sSql += " AND EXISTS( SELECT * FROM CARGOEMPRESA_TPP CE WHERE VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA AND CE.CODCARGO IN (" + Lista + ") )";
                    break;
                case "Sucursal":
                    sSql += " AND VD.CODSUCURSAL IN (" + Lista + ")";
                    break;
                case "Usuario":
                    sSql += " AND P.USUARIOASIGNADO IN (" + Lista + ")";
                    break;
                case "NuevosPensionados":
                    sSql += " AND PE.CODESTADOPENSIONADO IN (" + Lista + ")";
                    break;
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }
            if (Erroneos)
                sSql += " and Exists(Select * from LiquidacionMensaje_TCL LM where LM.Tipo='E'" +
                        " and V.NumVinculacion = LM.NumVinculacion" +
                        " and LM.CodProceso=" + CodProceso + " and LM.CodNomina=" + Motor.Sql.Cadena(CodNomina) + ")";

            if (CodFrecuencia != -1)
                sSql += " and VD.CodFrecuencia=" + CodFrecuencia;

            // The range applies only when both bounds are positive, and BETWEEN includes both
            // ends: 100 and 200 keep employees 100 through 200. If either bound is zero or
            // negative, every employee is kept.
            if (codEmpleadoIni > 0 && codEmpleadoFin > 0)
                sSql += " AND V.CODEMPLEADO BETWEEN " + Motor.Sql.Numero(codEmpleadoIni) + " AND " + Motor.Sql.Numero(codEmpleadoFin);

            // Unlike the overload above, ordering starts with the schema, not the employee.
            sSql += " ORDER BY VD.CODESQUEMA, VD.NUMVINCULACION";

            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            try
            {
                Motor.CargarDatos(TablaVinculacionLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Carga la lista de las vinculaciones en un DataTable
        /// </summary>
        /// <param name="Opcion">Son las opciones posibles de filtro</param>
        /// <param name="Lista">Es la Lista de los valores(CodigoEsquema) o entidades seleccionadas(Filtro de Entidades),["Empleados", "Esquemas", "Centros de Costo", "Cargos","Sucursales"]</param>
        public void CargarVinculacionLiqDefDesligadaLista(DateTime FechaCorte, DateTime FechaIniLiq, string Opcion, string Lista, bool Erroneos, int CodProceso, string CodNomina, bool esProcesoSimulacion = false)
        {
            // Same pension join and visibility rule as the other loaders.
            string sJoinPension = "";
            string sWherePension = "";
            if (PensionLiquidacionBD.EsEsquemaPensionado(Motor))
            {
                sJoinPension = " INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION";
                if (!PensionLiquidacionBD.EsCoordinadorLiquidacion(Motor))
                {
                    sWherePension = " AND (PE.CODESTADOPENSIONADO <> " + Motor.Sql.Numero(1) + " OR P.USUARIOASIGNADO = " + Motor.Sql.Cadena(Motor.Certificado.Usuario) + ")";
                }
                
            }
            string sSql = "";

            // Simulation reads the retirement flags from NOVRETIROSIMULACION_TCL; a real run reads
            // them from the link itself and also requires RetiroConfirmado = 'S'.
            if (esProcesoSimulacion)
            {
                // VD comes in through a comma join placed after the pension joins; those ON
                // clauses reference only V, so they resolve before VD appears and the WHERE
                // supplies the V–VD match. The liquidation date must equal FechaCorte exactly.
                sSql = "Select V.NumVinculacion from Vinculacion_TPP V inner join NOVRETIROSIMULACION_TCL no on no.numvinculacion = v.numvinculacion" + sJoinPension + ",VinculacionDet_TPP VD where V.NumVinculacion = VD.NumVinculacion and CodVinculacionEstado = 1 and VD.TipoReg=2 and no.RetiroDesligar  = 'S' and no.RetiroFechaLiquidacion = " + Motor.Sql.Fecha(FechaCorte) + sWherePension;

            }
            else
            {
                // Both branches keep only links in state 1 with detail rows of TipoReg 2, marked
                // to be unlinked ('S') with a retirement liquidation date equal to FechaCorte.
                sSql = "Select V.NumVinculacion from Vinculacion_TPP V" +
                    " INNER JOIN VinculacionDet_TPP VD ON V.NumVinculacion = VD.NumVinculacion" + sJoinPension +
                   " where CodVinculacionEstado = 1 and VD.TipoReg=2 and V.RetiroConfirmado = 'S' and V.RetiroDesligar  = 'S' and V.RetiroFechaLiq = " + Motor.Sql.Fecha(FechaCorte) + sWherePension;
            }

            switch (Opcion)
            {
                case "Empleado":
                case "Retiro":
                    sSql += " and V.CodEmpleado in (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " and VD.CodEsquema in(" + Lista + ")";
                    break;
                case "CentroCosto":
                    sSql += " and CodCentroCosto in(" + Lista + ")";
                    break;
                case "Cargo":
                    sSql += " and exists( Select * from CargoEmpresa_TPP CE where VD.CodCargoEmpresa = CE.CodCargoEmpresa and CE.CodCargo in(" + Lista + "))";
                    break;
                case "Sucursal":
                    sSql += " and CodSucursal in(" + Lista + ")";
                    break;
                case "Usuario":
                    sSql += " AND P.USUARIOASIGNADO IN (" + Lista + ")";
                    break;
                case "NuevosPensionados":
                    sSql += " AND PE.CODESTADOPENSIONADO IN (" + Lista + ")";
                    break;
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }

            // Same error-message filter as the other loaders, tied to this process and payroll.
            if (Erroneos)
                sSql += " and Exists(Select * from LiquidacionMensaje_TCL LM where LM.Tipo='E'" +
                        " and V.NumVinculacion = LM.NumVinculacion" +
                        " and LM.CodProceso=" + CodProceso + " and LM.CodNomina=" + Motor.Sql.Cadena(CodNomina) + ")";

            sSql += " order by VD.CodEsquema,VD.NumVinculacion";

            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            try
            {
                Motor.CargarDatos(TablaVinculacionLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Groups pending ('P') reliquidation rows per link into TablaReLiqLista, returning the
        /// earliest FechaIni, the latest FechaFin and the employee code.
        /// </summary>
        public void CargarReLiqVinculaciones(string Opcion, string Lista, bool Erroneos, int CodProceso, string CodNomina, object FechaCorte)
        {

            // Process 31 takes links in state 2 with detail TipoReg 1; any other process takes
            // state 1 with TipoReg 2. Each pending row is joined to every matching detail row;
            // this repeats rows, but MIN and MAX are unaffected. Example: pending periods day 1–15
            // and day 16–30 give one row covering day 1 to day 30.
            string sSql = @"
                    SELECT
                        NR.NUMVINCULACION, 
                        MIN(NR.FECHAINI) FECHAINI,
                        MAX(NR.FECHAFIN) FECHAFIN, 
                        V.CODEMPLEADO
                    FROM VINCULACION_TPP V
                        INNER JOIN NOVRELIQUIDACION_TCL NR ON NR.NUMVINCULACION = V.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                        INNER JOIN FRECUENCIA_TCL F ON F.CODFRECUENCIA = VD.CODFRECUENCIA
                    WHERE                  
                        NR.ESTADO IN ('P')                        
                        AND V.CODVINCULACIONESTADO = " + (CodProceso == 31 ? 2 : 1) + @"
                        AND TIPOREG = " + (CodProceso == 31 ? 1 : 2);
                         
            //Es necesario filtrar los periodos de reliquidación que están dentro de la frecuencia que se va a liquidar.
            if(CodProceso == 30)
                sSql += " AND NR.FECHALIQUIDACION BETWEEN F.FECHAINI AND F.FECHAFIN " ;
            // FechaCorte is read only for process 31, converted through its string form under the
            // current culture; a null value throws here. Other processes ignore it.
            if (CodProceso == 31)
                sSql += " AND NR.FECHALIQUIDACION <= " + Motor.Sql.Fecha(Convert.ToDateTime(FechaCorte.ToString()));
            // This method offers no "Usuario" or "NuevosPensionados" case because it never joins
            // the pension tables.
            switch (Opcion)
            {
                case "Empleado":
                case "Retiro":
                    sSql += " AND v.CodEmpleado IN (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " AND vd.CodEsquema IN (" + Lista + ")";
                    break;
                case "CentroCosto":
                    sSql += " AND vd.CodCentroCosto IN (" + Lista + ")";
                    break;
                case "Cargo":
                    sSql += " AND EXISTS (SELECT 'X' FROM CargoEmpresa_TPP ce WHERE ce.CodCargoEmpresa = vd.CodCargoEmpresa AND ce.CodCargo IN (" + Lista + "))";
                    break;
                case "Sucursal":
                    sSql += " AND vd.CodSucursal IN (" + Lista + ")";
                    break;
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }

            if (Erroneos)
                sSql += " AND EXISTS(SELECT 'X' FROM LiquidacionMensaje_TCL lm where lm.Tipo = 'E' AND lm.NumVinculacion = v.NumVinculacion AND lm.CodProceso = " + CodProceso +
                    " AND lm.CodNomina = " + Motor.Sql.Cadena(CodNomina) + ")";

            // VD.CODESQUEMA is grouped so it can be ordered by; a link whose matching details span
            // two schemas comes back as two rows.
            sSql += " GROUP BY VD.CODESQUEMA, NR.NUMVINCULACION, V.CODEMPLEADO ORDER BY vd.CodEsquema, nr.NumVinculacion";

            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            try
            {
                Motor.CargarDatos(TablaReLiqLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Loads active (Activo = 'S') position and grade pairs into TablaCargoLista.
        /// </summary>
        public void CargarCargoLista(string Opcion, string Lista)
        {            
            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = "Select CodCargo,Grado  from CargoGrado_TPP where Activo='S'";

            // Here "Cargo" filters by CodCargoGrado, so Lista must hold grade-row codes rather
            // than the CodCargo values the link loaders expect; any other Opcion loads every
            // active grade.
            if (Opcion == "Cargo")
                cmdBusqueda.CommandText += " and CodCargoGrado in(" + Lista + ")";

            cmdBusqueda.CommandText += " order by CodCargo,Grado";

            try
            {
                Motor.CargarDatos(TablaCargoLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        /// <summary>
        /// Loads pending ('P') retroactive novelties into TablaRetroActivoLista; only process codes
        /// 21, 20 and 13 build a base query, and the filters below assume one of them did.
        /// </summary>
        public void CargarRetroActivoLista(string Opcion, string Lista, DateTime FechaLiq, bool Erroneos, int CodProceso, string CodNomina)
        {
            String sSql = "";

            // Process 21: links in state 1, each detail row of TipoReg 2, with no date test.
            if (CodProceso == 21)
            {
                sSql = @"SELECT nr.NumVinculacion, nr.FechaIni, nr.FechaFin FROM NovRetroactivo_TCL nr, VinculacionDet_TPP vd, Vinculacion_TPP v WHERE v.Numvinculacion = vd.Numvinculacion AND nr.NumVinculacion = v.Numvinculacion AND nr.Estado IN ('P')" +
                      "  AND v.CodVinculacionEstado = 1 AND TipoReg = 2";
            }

            // Process 20: links in state 2, using only the detail with the latest non-null
            // FechaIni among all of the link's details.
            if (CodProceso == 20)
            {
                sSql = @"SELECT nr.NumVinculacion, nr.FechaIni, nr.FechaFin FROM NovRetroactivo_TCL nr, Vinculacion_TPP v, VinculacionDet_TPP vd WHERE v.Numvinculacion = nr.NumVinculacion AND vd.Numvinculacion = v.Numvinculacion AND nr.Estado IN ('P')" +
            " AND v.CodVinculacionEstado = 2 AND vd.FechaIni IS NOT NULL AND vd.FechaIni = (" +
            "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2 " +
            " WHERE v2.NumVinculacion = vd.NumVinculacion " +
            " AND v2.FechaIni IS NOT NULL )";
            }

            // Process 13: no link state test; the detail kept is the one whose FechaIni is the
            // latest among details of TipoReg 1 or 2.
            if (CodProceso == 13)
            {
                sSql = @"SELECT nr.NumVinculacion, nr.FechaIni, nr.FechaFin FROM NovRetroactivo_TCL nr, VinculacionDet_TPP vd, Vinculacion_TPP v WHERE v.Numvinculacion = nr.NumVinculacion AND vd.Numvinculacion = v.Numvinculacion AND nr.Estado IN ('P')" +
            " AND vd.FechaIni IS NOT NULL AND vd.FechaIni = (" +
            "  SELECT MAX(v2.FechaIni) FROM VinculacionDet_TPP v2 " +
            " WHERE v2.NumVinculacion = vd.NumVinculacion " +
            " AND v2.FechaIni IS NOT NULL " +
            " AND v2.TipoReg IN (1, 2) )";
            }

            // Every base query already has a WHERE, so each filter can start with AND.
            switch (Opcion)
            {
                case "Empleado":
                case "Retiro":
                    sSql += " AND v.CodEmpleado IN (" + Lista + ")";
                    break;
                case "Esquema":
                    sSql += " AND vd.CodEsquema IN (" + Lista + ")";
                    break;
                case "CentroCosto":
                    sSql += " AND vd.CodCentroCosto IN (" + Lista + ")";
                    break;
                case "Cargo":
                    sSql += " AND EXISTS (SELECT 'X' FROM CargoEmpresa_TPP ce WHERE ce.CodCargoEmpresa = vd.CodCargoEmpresa AND ce.CodCargo IN (" + Lista + "))";
                    break;
                case "Sucursal":
                    sSql += " AND vd.CodSucursal IN (" + Lista + ")";
                    break;
                case "Lista":
                    sSql += " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
                    break;
            }

            // Error messages are matched on this same CodProceso, so 13, 20 and 21 each keep
            // separate error lists.
            if (Erroneos)
                sSql += " AND EXISTS(SELECT 'X' FROM LiquidacionMensaje_TCL lm where lm.Tipo = 'E' AND lm.NumVinculacion = v.NumVinculacion AND lm.CodProceso = " + CodProceso +
                    " AND lm.CodNomina = " + Motor.Sql.Cadena(CodNomina) + ")";

            // Ordering by schema and link matches the other loaders that fill lists for a run.
            sSql += " ORDER BY vd.CodEsquema, vd.NumVinculacion";

            IDbCommand cmdBusqueda = Motor.CrearCommand(cnBD);
            cmdBusqueda.CommandText = sSql;

            try
            {
                Motor.CargarDatos(TablaRetroActivoLista, cmdBusqueda);
            }
            finally
            {
                cmdBusqueda.Dispose();
            }
        }

        #endregion
    }
}
