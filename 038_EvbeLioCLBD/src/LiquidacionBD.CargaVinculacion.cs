/*
 * Loads, for one settlement run, the rows of a single NumVinculacion into the class's shared
 * tables: vacations, absences, calendar non-working days, the Vinculacion_TPP header and detail
 * rows, contract data and pension data. It also reads one extra-information value and inserts a
 * costing row. Each method creates a command on cnBD and builds the SQL text, placing placeholders
 * with Motor.CrearParam. It then binds values with Motor.ValorParam and either fills a table with
 * Motor.CargarDatos or runs the statement. Most methods take the record key from the
 * dNumVinculacion or dCodEmpleado fields, not from an argument, so those fields must be set before
 * calling.
 */
using System;
using EVROLIN.HG.Comun;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        /// <summary>
        /// Fills TablaVacacionesTomar with the distinct date ranges of NOVPERIODICA_TCL novelties
        /// (origin 3 or 14, concepts outside the CONEXCLIQVACEXT collection) that belong to
        /// vacations settled between FechaIni and FechaFin. A novelty matches a vacation detail
        /// only when its DETORIGEN equals the detail's Proceso and both of its dates fall inside
        /// that detail's range.
        /// </summary>
        public void CargarVacacionesTomarxFechaLiquidacion(DateTime FechaIni, DateTime FechaFin, bool bVacsIndep, DateTime FechaRetiro, bool esProcesoSimulacion = false)
        {
            // The command is kept in a class field, but the using block disposes it when the
            // method returns.
            using (dcSelVacacionesTomar2 = Motor.CrearCommand(cnBD))
            {
                // NumVinculacion is first created inside the subquery text, so the outer WHERE can
                // only reuse its name through Motor.NombreParam; moving the subquery below that
                // clause would change which call has to create it. Simulation excludes only state
                // 'V', while a real run also excludes 'E'. DateTime.MinValue for FechaRetiro means
                // no retirement cut-off; otherwise only details starting strictly before that date
                // remain.
                dcSelVacacionesTomar2.CommandText = @"
                    SELECT
						 DISTINCT 
						 NOV.FECHAINI,
						 NOV.FECHAFIN
                    FROM
                    VacacionesTomadas_TCL vt,
                    VacacionesTomadasDet_TCL vtd
                    INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=vtd.NUMVINCULACION 
                    INNER JOIN (
								SELECT NP.FECHAINI, NP.FECHAFIN, NP.DETORIGEN
								FROM NOVPERIODICA_TCL NP
                                WHERE NP.NUMVINCULACION = " + Motor.CrearParam(dcSelVacacionesTomar2, "NumVinculacion") + @"
								AND NP.ORIGEN IN (3,14)
                               AND NP.CODCONCEPTO NOT IN(SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'CONEXCLIQVACEXT')
							) NOV ON NOV.DETORIGEN = VTD.PROCESO AND (NOV.FECHAINI BETWEEN VTD.FECHAINI AND VTD.FECHAFIN)
                              AND (NOV.FECHAFIN BETWEEN VTD.FECHAINI AND VTD.FECHAFIN)
                    WHERE
                    vt.NumVinculacion = vtd.NumVinculacion
                    AND vt.Proceso = vtd.Proceso
                    AND VTD.TIPODISFRUTE = 'T' "+ (esProcesoSimulacion ? " AND vt.ESTADO <> 'V'" : " AND vt.ESTADO NOT IN ('V','E')") + @" AND vt.NumVinculacion = " + Motor.NombreParam("NumVinculacion") + @"
                    AND vt.FechaLiquidacion BETWEEN " + Motor.CrearParam(dcSelVacacionesTomar2, "FechaIni") + @" AND " + Motor.CrearParam(dcSelVacacionesTomar2, "FechaFin", FechaFin)+
                    (FechaRetiro != DateTime.MinValue ? " AND vtd.FechaIni < "+ Motor.CrearParam(dcSelVacacionesTomar2, "FechaRetiro") : "");
                // bVacsIndep splits the vacations in two: true keeps only those with DESLIGAR =
                // 'S', false keeps those with DESLIGAR null or 'N'. Every row falls into exactly
                // one of the two sets.
                if (bVacsIndep)
                {
                    dcSelVacacionesTomar2.CommandText += @"
                              AND (VT.DESLIGAR IS NOT NULL AND VT.DESLIGAR = 'S')";
                }
                else
                {
                    dcSelVacacionesTomar2.CommandText += @"
                              AND (VT.DESLIGAR IS NULL OR VT.DESLIGAR = 'N')";
                }
                dcSelVacacionesTomar2.CommandText += @"
                    order by NOV.FECHAINI";
                // NumVinculacion comes from the dNumVinculacion field; it is bound once and serves
                // both the subquery and the outer filter.
                Motor.ValorParam(dcSelVacacionesTomar2, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSelVacacionesTomar2, "FechaIni", FechaIni);
                Motor.ValorParam(dcSelVacacionesTomar2, "FechaFin", FechaFin);
                // Binds FechaRetiro under the same MinValue test that added its placeholder, so a
                // value is set only when the parameter exists in the command.
                if(FechaRetiro != DateTime.MinValue) Motor.ValorParam(dcSelVacacionesTomar2, "FechaRetiro", FechaRetiro);
                Motor.CargarDatos(TablaVacacionesTomar, dcSelVacacionesTomar2);
            }
        }

        /// <summary>
        /// Fills VacacionesHistoricas with the dates of 'T' vacation details that overlap the
        /// window but whose vacation was settled outside it. Overlap means the detail starts on or
        /// before FechaFin and ends on or after FechaIni. For example, a detail that starts before
        /// FechaIni and ends inside the window qualifies, unless its FechaLiquidacion lies between
        /// FechaIni and FechaFin.
        /// </summary>
        public void CargarVacacionesHistoricas(DateTime FechaIni, DateTime FechaFin)
        {
            using (dcSelVacacionesHistoricas = Motor.CrearCommand(cnBD))
            {
                // FechaIni and FechaFin are created in the overlap clauses as dates, and the NOT
                // BETWEEN clause reuses the same parameters by name.
                dcSelVacacionesHistoricas.CommandText = @"SELECT   vtd.FechaIni,  vtd.FechaFin FROM   VacacionesTomadas_TCL vt,   VacacionesTomadasDet_TCL vtd  WHERE   vt.NumVinculacion = vtd.NumVinculacion   AND vt.Proceso = vtd.Proceso  AND TipoDisfrute ='T'  AND vt.NumVinculacion = " + Motor.CrearParam(dcSelVacacionesHistoricas, "NumVinculacion") + "  And vtd.fechaini <= " + Motor.CrearParam(dcSelVacacionesHistoricas, "FechaFin", DbType.Date) + "  And vtd.fechafin >= " + Motor.CrearParam(dcSelVacacionesHistoricas, "FechaIni", DbType.Date) + "  AND vt.FechaLiquidacion NOT BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin");
                Motor.ValorParam(dcSelVacacionesHistoricas, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSelVacacionesHistoricas, "FechaIni", FechaIni);
                Motor.ValorParam(dcSelVacacionesHistoricas, "FechaFin", FechaFin);
                Motor.CargarDatos(VacacionesHistoricas, dcSelVacacionesHistoricas);
            }
        }

        /// <summary>
        /// Loads the Vinculacion_TPP row into TablaVinculacion. With bAmbos false the state must
        /// equal LimCodVinculacionEstado; with bAmbos true any state up to and including it is
        /// accepted.
        /// </summary>
        public void CargarVinculacionRetroactivo(Decimal LimCodVinculacionEstado, bool bAmbos)
        {
            using (dcCargarVinculacion = Motor.CrearCommand(cnBD))
            {
                if (!bAmbos)
                {
                    dcCargarVinculacion.CommandText = "Select CodEmpleado,FechaIngresoNomina,FechaIngresoEmpresa,CodVinculacionCategoria,CodVinculacionEstado,CodVacacionesMetodo,CodCalendario,Continuidad,ContinuidadFecha,RetiroFecha,RetiroFechaLiq,RetiroConfirmado, CodCausaRetiro,RetiroDesligar, FechaPreescripcion FechaPrescripcion, ProcesoIncremento, FechaEjecutoria, PosesionFecha from Vinculacion_TPP where NumVinculacion=" + Motor.CrearParam(dcCargarVinculacion, "NumVinculacion") + " and CodVinculacionEstado =" + Motor.CrearParam(dcCargarVinculacion, "LimCodVinculacionEstado");
                }
                else
                {
                    dcCargarVinculacion.CommandText = "Select CodEmpleado,FechaIngresoNomina,FechaIngresoEmpresa,CodVinculacionCategoria,CodVinculacionEstado,CodVacacionesMetodo,CodCalendario,Continuidad,ContinuidadFecha,RetiroFecha,RetiroFechaLiq,RetiroConfirmado, CodCausaRetiro, RetiroDesligar, FechaPreescripcion FechaPrescripcion, ProcesoIncremento, FechaEjecutoria, PosesionFecha from Vinculacion_TPP where NumVinculacion=" + Motor.CrearParam(dcCargarVinculacion, "NumVinculacion") + " and CodVinculacionEstado <=" + Motor.CrearParam(dcCargarVinculacion, "LimCodVinculacionEstado");
                }

                // The filter key is dNumVinculacion, not an argument.
                Motor.ValorParam(dcCargarVinculacion, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarVinculacion, "LimCodVinculacionEstado", LimCodVinculacionEstado);
                Motor.CargarDatos(TablaVinculacion, dcCargarVinculacion);
            }
        }

        /// <summary>
        /// Loads the Vinculacion_TPP row into TablaVinculacion with any state up to
        /// LimCodVinculacionEstado. In a simulation, retirement values from NOVRETIROSIMULACION_TCL
        /// replace the stored ones.
        /// </summary>
        public void CargarVinculacion(decimal LimCodVinculacionEstado, bool esProcesoSimulacion = false)
        {
            using (dcCargarVinculacion = Motor.CrearCommand(cnBD))
            {
                // Simulation left-joins NOVRETIROSIMULACION_TCL, and each retirement column takes
                // the simulated value when it is not null, falling back to the stored one. A
                // simulated RetiroFecha also forces RetiroConfirmado to 'S'. The query yields one
                // row per matching simulation row, and the stored row alone when there is none.
                // Unlike the other branch, it does not select FechaPrescripcion,
                // ProcesoIncremento, FechaEjecutoria or PosesionFecha.
                if (esProcesoSimulacion)
                {
                    dcCargarVinculacion.CommandText = @"Select 
v.CodEmpleado,
v.FechaIngresoNomina,
v.FechaIngresoEmpresa,
v.CodVinculacionCategoria,
v.CodVinculacionEstado,
v.CodVacacionesMetodo,
v.CodCalendario,
v.Continuidad,
v.ContinuidadFecha,
case when no.RetiroFecha is null then v.RetiroFecha else no.RetiroFecha end RetiroFecha,
case when no.RetiroFechaLiquidacion is null then v.RetiroFechaLiq else no.RetiroFechaLiquidacion end RetiroFechaLiq,
case when no.RetiroFecha is null then v.RetiroConfirmado else 'S' end RetiroConfirmado,
case when no.CodCausaRetiro is null then v.CodCausaRetiro else no.CodCausaRetiro end CodCausaRetiro,
case when no.RetiroDesligar is null then v.RetiroDesligar else no.RetiroDesligar end RetiroDesligar
from Vinculacion_TPP v left join NOVRETIROSIMULACION_TCL no on no.numvinculacion = v.numvinculacion where v.NumVinculacion=" + Motor.CrearParam(dcCargarVinculacion, "NumVinculacion") + " and v.CodVinculacionEstado <=" + Motor.CrearParam(dcCargarVinculacion, "LimCodVinculacionEstado");
                }
                else
                {
                    dcCargarVinculacion.CommandText = "Select CodEmpleado,FechaIngresoNomina,FechaIngresoEmpresa,CodVinculacionCategoria,CodVinculacionEstado,CodVacacionesMetodo,CodCalendario,Continuidad,ContinuidadFecha,RetiroFecha,RetiroFechaLiq,RetiroConfirmado, CodCausaRetiro,RetiroDesligar, FechaPreescripcion FechaPrescripcion, ProcesoIncremento, FechaEjecutoria, PosesionFecha from Vinculacion_TPP where NumVinculacion=" + Motor.CrearParam(dcCargarVinculacion, "NumVinculacion") + " and CodVinculacionEstado <=" + Motor.CrearParam(dcCargarVinculacion, "LimCodVinculacionEstado");
                }

                Motor.ValorParam(dcCargarVinculacion, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarVinculacion, "LimCodVinculacionEstado", LimCodVinculacionEstado);
                Motor.CargarDatos(TablaVinculacion, dcCargarVinculacion);
            }
        }

        /// <summary>
        /// Loads every PENSIONADO_TPP row of the NumVinculacion argument into TablaPensionado; this
        /// method does not read dNumVinculacion.
        /// </summary>
        public void CargarPensionado(decimal NumVinculacion)
        {
            using (dcCargarPensionado = Motor.CrearCommand(cnBD))
            {
                dcCargarPensionado.CommandText = @"SELECT CODEMPLEADO,NUMVINCULACION,CODPENSIONTIPO,CODPENSIONADOTIPO,ESCOMPARTIDA,CODCAUSANTE,CODACTOADMINISTRATIVO,FECHAACTOADMINISTRATIVO,NUMACTOADMINISTRATIVO,PORCENTAJE,PORCENTAJEPARTICIPACION,
                                                FECHAACTONOMBRAMIENTO,FECHAPOSESION,CODORIGENVINCULACION,CODNIVELCONTRATACION,CODAREA,CODESTADOAFILIACION,GRADO,CODESTABLECIMIENTO,CODPENSION,VALORMESADAFECHAEFECTIVIDAD,ULTIMOERROR,POSIBLESUSPENSION,POSIBLEACTIVACION,
                                                POSIBLERETIRO,ULTIMANOVEDADAPLICADA,CODPARENTESCO,SUSPENDIDO,TIENEDISCAPACIDAD,OBSRETIRO,PORCENTAJEINVALIDEZ,SUSPENSIONFECHA,SUSPENSIONCODSITUACION,SUSPENSIONCODNOVEDAD,ACTIVACIONFECHA,ACTIVACIONCODSITUACION,ACTIVACIONCODNOVEDAD,
                                                RETIROFECHA,RETIROCODCAUSA,ERRORSUSACTRET,CODPENSIONADOACCION,CODESTADOPENSIONADO,VALORMESADAINICIAL,CODEMBARGOESTADO,FECHACONSULTARNEC,VALORINICIAL,VALORACTUAL,FECHASTATUS,RESOLUCION,FECHAEFECTIVIDAD,
                                                FECHAININOV
                                                FROM PENSIONADO_TPP
                                                WHERE NUMVINCULACION=" + Motor.CrearParam(dcCargarPensionado, "NumVinculacion");
                Motor.ValorParam(dcCargarPensionado, "NumVinculacion", NumVinculacion);
                Motor.CargarDatos(TablaPensionado, dcCargarPensionado);
            }
        }

        /// <summary>
        /// Fills Ausencias with absences of dNumVinculacion that overlap the window: each starts on
        /// or before FechaFin and ends on or after FechaIni, so partial overlaps at either edge are
        /// included.
        /// </summary>
        public void CargarAusencias(DateTime FechaIni, DateTime FechaFin)
        {
            using (dcSelAusencias = Motor.CrearCommand(cnBD))
            {
                dcSelAusencias.CommandText = "SELECT FechaInicio, FechaFin From Ausencia_TSS Where "
                    + " NumVinculacion = " + Motor.CrearParam(dcSelAusencias, "NumVinculacion") + " "
                    + " And fechainicio <= " + Motor.CrearParam(dcSelAusencias, "FechaFin", DbType.Date) + " "
                    + " And Fechafin >= " + Motor.CrearParam(dcSelAusencias, "FechaIni", DbType.Date);

                Motor.ValorParam(dcSelAusencias, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSelAusencias, "FechaIni", FechaIni);
                Motor.ValorParam(dcSelAusencias, "FechaFin", FechaFin);
                Motor.CargarDatos(Ausencias, dcSelAusencias);
            }
        }

        /// <summary>
        /// Loads all non-working dates of the calendar into Calendario, with no date window, so
        /// every date stored for that CodCalendario is returned.
        /// </summary>
        public void CargarDiaNoHabilCalendario(decimal CodCalendario)
        {
            using (dcSelFechaNoHabilCalendario = Motor.CrearCommand(cnBD))
            {
                dcSelFechaNoHabilCalendario.CommandText = "SELECT FechaNoHabil From Calendariodet_th Where "
                    + " CodCalendario = " + Motor.CrearParam(dcSelFechaNoHabilCalendario, "CodCalendario");
                Motor.ValorParam(dcSelFechaNoHabilCalendario, "CodCalendario", CodCalendario);
                Motor.CargarDatos(Calendario, dcSelFechaNoHabilCalendario);
            }
        }

        /// <summary>
        /// Fills TablaVinculacionDet with the detail rows of dNumVinculacion, ordered by FechaIni
        /// and skipping TipoReg 4. Which rows count as falling in the FechaIni..FechaFin window
        /// depends on the process and on the EsFiltroFechaLiq field. Each branch creates the
        /// NumVinculacion, FechaIni and FechaFin parameters that the shared binding below relies
        /// on.
        /// </summary>
        public void CargarVinculacionDet(DateTime FechaIni, DateTime FechaFin, enumProcesoL iCodProceso, bool liquidaInteresesCesantias = false)
        {
            using (dcCargarVinculacionDet = Motor.CrearCommand(cnBD))
            {
                // IngRet keeps details starting on or before FechaFin that are open, end on or
                // after FechaIni, or belong to a vinculacion whose RETIROFECHALIQ is on or after
                // FechaIni. It also keeps rows whose RETIROFECHALIQ is before FechaIni when
                // _tablaLiquidacion already has a settlement for that employee and vinculacion
                // dated inside the window.
                if (iCodProceso == enumProcesoL.IngRet)
                {
                    // The EXISTS subquery stops at the first row: SqlClient gets TOP 1 and
                    // OracleClient gets ROWNUM=1, and other providers get neither clause.
                    dcCargarVinculacionDet.CommandText = "Select VinculacionDet,VD.FechaIni,VD.FechaFin,CodEsquema,VD.CodCargoEmpresa,CodNivelContratacion,VD.CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,CodAreaEducativa,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,HorasTrab,vd.Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,VD.FechaCreacion,F.FechaIni FrecuenciaFechaIni,F.FechaFin FrecuenciaFechaFin,CE.CodCargo,CASE WHEN CodDependenciaEncargo IS NULL THEN '0' ELSE CodDependenciaEncargo END AS CodDependenciaEncargo, CASE WHEN CodCentroCostoEncargo IS NULL THEN '0' ELSE CodCentroCostoEncargo END AS CodCentroCostoEncargo,  VD.RefNumVinculacion, CA.CodCargoTipo from VinculacionDet_TPP VD,Frecuencia_TCL F,CargoEmpresa_TPP CE,Vinculacion_TPP V, Cargo_TPP CA where V.NUMVINCULACION = VD.NUMVINCULACION AND VD.TipoReg!= 4 and VD.CodFrecuencia = F.CodFrecuencia and VD.CodCargoEmpresa = CE.CodCargoEmpresa and CE.CodCargo = CA.CodCargo and VD.NumVinculacion=" + Motor.CrearParam(dcCargarVinculacionDet, "NumVinculacion") + " and VD.FechaIni<=" + Motor.CrearParam(dcCargarVinculacionDet, "FechaFin", DbType.Date) +
                        " and ( (VD.FechaFin is null or VD.FechaFin>=" + Motor.CrearParam(dcCargarVinculacionDet, "FechaIni", DbType.Date) + " OR (V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHALIQ >= " + Motor.NombreParam("FechaIni") + ")) " +
                        @"OR (V.RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHALIQ < " + Motor.NombreParam("FechaIni") + " AND EXISTS(SELECT " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? @" TOP 1 " : string.Empty) + @" 1 FROM " + _tablaLiquidacion + @" L WHERE L.CODEMPLEADO = VD.CODEMPLEADO AND L.NUMVINCULACION = VD.NUMVINCULACION AND L.FECHALIQUIDACION BETWEEN " + Motor.NombreParam("FechaIni") + @" AND " + Motor.NombreParam("FechaFin") + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? @" AND ROWNUM=1 " : string.Empty) +  " ))" +
                        @"
                        )  order by VD.FechaIni";

                }
                else if(iCodProceso == enumProcesoL.Cesantias & liquidaInteresesCesantias) //Intereses de cesantias
                {
                    // The interest-on-severance branch keeps details that overlap the window. When
                    // ASIGNADOINTCESANTIAS_TCL holds a row for this vinculacion dated exactly
                    // FechaFin, it also keeps the detail with the latest FECHAINI, even if it lies
                    // outside the window. That date is written into the SQL as a literal, not as a
                    // parameter.
                    dcCargarVinculacionDet.CommandText = "SELECT VINCULACIONDET,VD.FECHAINI,VD.FECHAFIN,CODESQUEMA,VD.CODCARGOEMPRESA,CODNIVELCONTRATACION,VD.CODFRECUENCIA,CODDEDICACIONLABORAL,CODCENTROCOSTO,BASICO,CODTURNO,CODSITUACIONLABORAL,CODENCARGO,BASICOENCARGO,CODGRUPORIESGO,CODSUCURSAL,CODDEPENDENCIA,MANEJAPUNTOS,CODVINCULACIONNOVEDAD,CODAREA,CODCIUDADUBICACIONLABORAL,CODAREAEDUCATIVA,CODNIVELEDUCACION,CODNIVELDICTA,CODVINCULACIONTIPO,HORASTRAB,VD.GRADO,GRADOENCARGO,FECHAINILIQ,FECHAFINLIQ,VD.FECHACREACION,F.FECHAINI FRECUENCIAFECHAINI,F.FECHAFIN FRECUENCIAFECHAFIN,CE.CODCARGO,CASE WHEN CODDEPENDENCIAENCARGO IS NULL THEN '0' ELSE CODDEPENDENCIAENCARGO END AS CODDEPENDENCIAENCARGO,CASE WHEN CODCENTROCOSTOENCARGO IS NULL THEN '0' ELSE CODCENTROCOSTOENCARGO END AS CODCENTROCOSTOENCARGO,VD.REFNUMVINCULACION, CA.CODCARGOTIPO FROM VINCULACIONDET_TPP VD,FRECUENCIA_TCL F,CARGOEMPRESA_TPP CE, CARGO_TPP CA, VINCULACION_TPP V WHERE VD.TIPOREG != 4 AND VD.CODFRECUENCIA = F.CODFRECUENCIA AND VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA AND CE.CODCARGO = CA.CODCARGO AND VD.NUMVINCULACION = V.NUMVINCULACION AND VD.NUMVINCULACION = " + Motor.CrearParam(dcCargarVinculacionDet, "NumVinculacion") + " AND (  (VD.FECHAINI <= " + Motor.CrearParam(dcCargarVinculacionDet, "FechaFin", DbType.Date) + "  AND (VD.FECHAFIN >= " + Motor.CrearParam(dcCargarVinculacionDet, "FechaIni", DbType.Date)
                        + " OR VD.FECHAFIN IS NULL)) OR  " //Registros de novedad por fecha inicio o por novedad asignada de intereses de cesantias
                        + " (EXISTS (SELECT 1 FROM ASIGNADOINTCESANTIAS_TCL AID WHERE AID.NUMVINCULACION = V.NUMVINCULACION AND AID.FECHA = " + Motor.Sql.Fecha(FechaFin) + ")"
                        + " AND VD.FECHAINI = (SELECT MAX(VD2.FECHAINI) FROM VINCULACIONDET_TPP VD2 WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION AND VD2.FECHAINI IS NOT NULL)) "
                        + " ) ORDER BY VD.FECHAINI";

                }
                else
                {
                    // With EsFiltroFechaLiq the returned FechaFin column becomes FECHAFINLIQ
                    // whenever that is not null, so later filtering and consumers see the
                    // settlement end date.
                    dcCargarVinculacionDet.CommandText =
                        "Select VinculacionDet,VD.FechaIni," + (EsFiltroFechaLiq ? "(CASE WHEN VD.FECHAFINLIQ IS NOT NULL THEN VD.FECHAFINLIQ ELSE VD.FechaFin END) FechaFin" : "VD.FechaFin") + @",CodEsquema,VD.CodCargoEmpresa,CodNivelContratacion,VD.CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,CodAreaEducativa,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,HorasTrab,VD.Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,VD.FechaCreacion,F.FechaIni FrecuenciaFechaIni,F.FechaFin FrecuenciaFechaFin,CE.CodCargo,CASE WHEN CodDependenciaEncargo IS NULL THEN '0' ELSE CodDependenciaEncargo END AS CodDependenciaEncargo, CASE WHEN CodCentroCostoEncargo IS NULL THEN '0' ELSE CodCentroCostoEncargo END AS CodCentroCostoEncargo,  VD.RefNumVinculacion, CA.CodCargoTipo from VinculacionDet_TPP VD,Frecuencia_TCL F,CargoEmpresa_TPP CE, Cargo_TPP CA where VD.TipoReg!= 4 and VD.CodFrecuencia = F.CodFrecuencia and VD.CodCargoEmpresa = CE.CodCargoEmpresa and CE.CodCargo = CA.CodCargo and NumVinculacion=" + Motor.CrearParam(dcCargarVinculacionDet, "NumVinculacion");
                    // In the FECHAINILIQ filter the FechaFin placeholder is created first. The
                    // FechaIni clause that follows then reuses it by name, so the parameter is
                    // created exactly once on either path.
                    if(EsFiltroFechaLiq)
                    {
                        dcCargarVinculacionDet.CommandText += @"  AND VD.FECHAINILIQ <= " + Motor.CrearParam(dcCargarVinculacionDet, "FechaFin", DbType.Date);
                    }
                    dcCargarVinculacionDet.CommandText +=
                        " and VD.FechaIni<=" + (EsFiltroFechaLiq ? Motor.NombreParam("FechaFin") : Motor.CrearParam(dcCargarVinculacionDet, "FechaFin", DbType.Date));
                    // The end test mirrors the selected column: with EsFiltroFechaLiq it compares
                    // FECHAFINLIQ when present, otherwise VD.FechaFin. A null VD.FechaFin still
                    // counts as open in both cases.
                    if (EsFiltroFechaLiq)
                    {
                        dcCargarVinculacionDet.CommandText +=
                            " and ((CASE WHEN VD.FECHAFINLIQ IS NOT NULL THEN VD.FECHAFINLIQ ELSE VD.FechaFin END) >= " + Motor.CrearParam(dcCargarVinculacionDet, "FechaIni", DbType.Date) + " or VD.FechaFin is null)";
                    }
                    else
                    {
                        dcCargarVinculacionDet.CommandText +=
                        " and (VD.FechaFin>=" + Motor.CrearParam(dcCargarVinculacionDet, "FechaIni", DbType.Date) + " or VD.FechaFin is null)";

                    }

                    dcCargarVinculacionDet.CommandText +=
                    " order by VD.FechaIni";

                }
                // These bindings serve all three branches; each branch placed the same three
                // parameters in its text.
                Motor.ValorParam(dcCargarVinculacionDet, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCargarVinculacionDet, "FechaIni", FechaIni);
                Motor.ValorParam(dcCargarVinculacionDet, "FechaFin", FechaFin);
                Motor.CargarDatos(TablaVinculacionDet, dcCargarVinculacionDet);
            }
        }

        /// <summary>
        /// Loads the Contrato_tpp rows of dNumVinculacion into TablaContrato.
        /// </summary>
        public void CargarContrato()
        {
            using (dcCargarContrato = Motor.CrearCommand(cnBD))
            {
                dcCargarContrato.CommandText = " SELECT CodContratoTipo,NumContrato,NumCDP,FechaCDP,ValorTotal,CodUnidadPresupuestal,CodFuentePresupuestal,CodCuentaPresupuestal,Obs,ObjetoContrato,ObligacionesContrato,RegimenEmpleado,NumRegistroPresupuestal,FechaRegistroPresupuestal,FechaAprobacionPoliza,NumPoliza,CodEntidadAseguradora,ValorCuota FROM Contrato_tpp Where  NumVinculacion=" + Motor.CrearParam(dcCargarContrato, "NumVinculacion");

                Motor.ValorParam(dcCargarContrato, "NumVinculacion", dNumVinculacion);
                Motor.CargarDatos(TablaContrato, dcCargarContrato);
            }
        }

        /// <summary>
        /// Returns the Valor of the extra information of type CodInfoAdicionalTipo for
        /// dCodEmpleado. The end date must be null or fall between FechaIniLiq and FechaFinLiq;
        /// those two bounds are written as SQL literals.
        /// </summary>
        public decimal InfoAdicional(string CodInfoAdicionalTipo, string FechaIni, DateTime FechaIniLiq, DateTime FechaFinLiq)
        {
            decimal dvalor = 0;

            using (var dcInfoAdicional = Motor.CrearCommand(cnBD))
            {
                dcInfoAdicional.CommandText = " Select Valor " +
                    " from infoadicional_tpp " +
                    " where codempleado = " + Motor.CrearParam(dcInfoAdicional, "CodEmpleado") + @" 
                    and CodInfoAdicionalTipo = " + Motor.CrearParam(dcInfoAdicional, "CodInfoAdicionalTipo") + @" 
                    and (fechafin  is null or fechafin between " + Motor.Sql.Fecha(FechaIniLiq) + @" AND " + Motor.Sql.Fecha(FechaFinLiq) + ")";
                // An empty FechaIni string adds no start-date filter. Otherwise rows need a null
                // fechaini or one on or after the parsed date. The test is repeated at binding
                // time so the value is set only when the placeholder exists.
                if (FechaIni != "")
                {
                    dcInfoAdicional.CommandText = dcInfoAdicional.CommandText + " and (fechaini is null or fechaini >=" + Motor.CrearParam(dcInfoAdicional, "FechaIni", DbType.Date) + ")";
                }
                Motor.ValorParam(dcInfoAdicional, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcInfoAdicional, "CodInfoAdicionalTipo", CodInfoAdicionalTipo);
                if (FechaIni != "")
                {
                    DateTime dfech = Fecha.ParseFecha(FechaIni);
                    Motor.ValorParam(dcInfoAdicional, "FechaIni", dfech);
                }
                // Passes "0" to Motor.LeerEscalar and parses the returned object's text with
                // decimal.Parse, which follows the current culture's number format.
                dvalor = decimal.Parse(Motor.LeerEscalar(dcInfoAdicional, "0").ToString());

                return dvalor;
            }           
        }

        /// <summary>
        /// Inserts one CosteoLiquidacion_TCL row from the arguments alone, including
        /// NumVinculacion, and runs it through Motor.EjecutarNoQuery.
        /// </summary>
        public void InsertarCosteoLiquidacion(string CodCosteoProceso, decimal NumVinculacion, string CodCargo, string Grado, string CodConcepto, Decimal Valor)
        {
            using (dcInsCosteoLiquidacion = Motor.CrearCommand(cnBD))
            {
                dcInsCosteoLiquidacion.CommandText = "Insert into CosteoLiquidacion_TCL(CodCosteoProceso,NumVinculacion,CodCargo,Grado,CodConcepto,Valor)" +
                    " values(" + Motor.CrearParam(dcInsCosteoLiquidacion, "CodCosteoProceso") +
                    "," + Motor.CrearParam(dcInsCosteoLiquidacion, "NumVinculacion") +
                    "," + Motor.CrearParam(dcInsCosteoLiquidacion, "CodCargo") +
                    "," + Motor.CrearParam(dcInsCosteoLiquidacion, "Grado") +
                    "," + Motor.CrearParam(dcInsCosteoLiquidacion, "CodConcepto") +
                    "," + Motor.CrearParam(dcInsCosteoLiquidacion, "Valor") +
                    ")";
                Motor.ValorParam(dcInsCosteoLiquidacion, "CodCosteoProceso", CodCosteoProceso);
                Motor.ValorParam(dcInsCosteoLiquidacion, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcInsCosteoLiquidacion, "CodCargo", CodCargo);
                Motor.ValorParam(dcInsCosteoLiquidacion, "Grado", Grado);
                Motor.ValorParam(dcInsCosteoLiquidacion, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcInsCosteoLiquidacion, "Valor", Valor);

                Motor.EjecutarNoQuery(dcInsCosteoLiquidacion);
            }
        }

    }
}
