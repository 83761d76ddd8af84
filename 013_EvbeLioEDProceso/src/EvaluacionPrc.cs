/*
 * Manages performance evaluation processes: it creates, updates, validates, reads and deletes
 * evaluation headers through EvaluacionBD, and it assigns or reverses the employees evaluated
 * under each one. Assignment takes two steps. InicializarAsignacion stores an evaluation code and
 * a process-state id in instance fields. IniciarEvaluacion then reads those fields and hands
 * certain class and type pairs to the provisional, docente, managers and Rama Judicial processors;
 * for any other pair it loads candidate employees, resolves each one's boss and level, inserts one
 * row per employee and reports progress through ProcesoEstadoPrc. Create and update paths run a
 * form validator and a uniqueness check by year or by overlapping period before writing. Rama
 * Judicial evaluations have their own validator, plus a calculator that derives follow-up, end and
 * closing dates from a start date and stored configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Xsl;
using System.Text;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun.Entidades;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Owns one EvaluacionBD and three sub-processors, all created in the constructor and released
    /// in Dispose. Assignment state lives in the fields CodEvaluacion and lCodProcesoEstado, so two
    /// assignments run on one instance would overwrite each other's evaluation code and process id.
    /// </summary>
    public class EvaluacionPrc : BasePrc 
    {
        #region Variables
        /// <summary>
        /// Data access for evaluation headers, criteria, candidate employees and deletions; almost
        /// every method goes through it, and it is null after Dispose.
        /// </summary>
        private EvaluacionBD bdEvaluacion;
        /// <summary>
        /// Writes the progress and status records for an assignment; InicializarAsignacion creates
        /// the record, and IniciarEvaluacion updates it with the letters P, T and E.
        /// </summary>
        private ProcesoEstadoPrc prcProcesoEstado;
        /// <summary>
        /// Id of the status record that every EstadoSet call and every delegated assignment writes
        /// to; it stays 0 until one of the InicializarAsignacion overloads sets it.
        /// </summary>
        private long lCodProcesoEstado;
        /// <summary>
        /// The public properties from Evaluacion to CodEvaluacionTipo are filled only by
        /// Seleccionar; no other method here reads or writes them.
        /// </summary>
        public string Evaluacion { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public DateTime FechaCierre { get; set; }
        public DateTime FechaCalificacion { get; set; }
        public decimal CodEvaluacionClase { get; set; }
        public decimal CodEvaluacionTipo { get; set; }
        /// <summary>
        /// Set by Seleccionar to whether the lookup returned a row; when it is false, the other
        /// properties keep whatever values they held before.
        /// </summary>
        public Boolean Existe { get; set; }
        decimal _codClaseRamaJudicial = 0;
        /// <summary>
        /// Lazily read class code that IniciarEvaluacion compares against to route an evaluation to
        /// the Rama Judicial assignment.
        /// </summary>
        public decimal CodClaseRamaJudicial
        {
            get
            {
                // Zero is used as the "not loaded yet" marker. If the configuration itself yields
                // 0, the read is repeated on every access and the property keeps returning 0.
                if(_codClaseRamaJudicial==0)
                    _codClaseRamaJudicial = Convert.ToDecimal(Motor.LeerConfiguracion((int)6230, "0"));
                return _codClaseRamaJudicial;
            }
        }
        decimal _trimestralRamaJudicial = 0;
        decimal _semestralRamaJudicial = 0;
        /// <summary>
        /// Sub-processors that carry out assignment and reversal for the special class and type
        /// combinations; they share this instance's Motor and are disposed with it.
        /// </summary>
        EvaluacionEmpleado2Prc _evaluacionEmpleado2Prc;
        EvaluacionAdmProvisionalPrc _evaluacionAdmProvisionalPrc;
        EvaluacionEmpleado3Prc _evaluacionEmpleado3Prc;

        /// <summary>
        /// Class and type pair that marks a provisional evaluation. It is read once in the
        /// constructor, with fallback strings that Convert.ToDecimal turns into the defaults.
        /// </summary>
        decimal _codClaseEvaluacionProvisionales = 0;
        decimal _codTipoEvaluacionProvisionales = 0;

        /// <summary>
        /// Second class and type pair, used by assignment, reversal, Insertar and Actualizar. When
        /// it matches, they check for overlapping periods instead of a one-per-year rule.
        /// </summary>
        decimal _codClaseEvaluacionTemporalesProvisionales = 0;
        decimal _codTipoEvaluacionTemporalesProvisionales = 0;

        /// <summary>
        /// Evaluation code stored by InicializarAsignacion and read by the parameterless
        /// IniciarEvaluacion overloads; 0 means no initialization has happened yet.
        /// </summary>
        private decimal CodEvaluacion = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds every collaborator on the same Motor and reads the four class and type
        /// configuration values here. A later configuration change is only seen by a new instance,
        /// while CodClaseRamaJudicial is read on first use instead.
        /// </summary>
        public EvaluacionPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
            bdEvaluacion = new EvaluacionBD(Motor);
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            _evaluacionEmpleado2Prc = new EvaluacionEmpleado2Prc(Motor);
            _evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor);
            _evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor);
            _codClaseEvaluacionProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)6196, "1"));
            _codTipoEvaluacionProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)6197, "8"));

            _codClaseEvaluacionTemporalesProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)9440, "1"));
            _codTipoEvaluacionTemporalesProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)9441, "36"));
        }
        #endregion

        #region Destructor
        /// <summary>
        /// When disposing is true, releases the data object and the three sub-processors before
        /// base.Dispose; prcProcesoEstado is not released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdEvaluacion.Dispose();
                _evaluacionEmpleado2Prc.Dispose();
                _evaluacionAdmProvisionalPrc.Dispose();
                _evaluacionEmpleado3Prc.Dispose();
             }
            // The references are cleared even when disposing is false, so any later call on this
            // instance fails with a NullReferenceException.
            bdEvaluacion = null;
            _evaluacionEmpleado2Prc = null;
            _evaluacionAdmProvisionalPrc = null;
            _evaluacionEmpleado3Prc = null;
            //cierre de todos los objetos del motor y la página.. agregar aquí justo antes del base.Dispose            
            base.Dispose(disposing);
        }
        #endregion

        #region AsignarEvaluacion
        //PROCESO DE ASIGNACION: 1. Inicializar. 2. Accion Iniciar Evaluacion.
        public long InicializarAsignacion(decimal dCodEvaluacion)
        {
            // First step of an assignment: remember the evaluation, create a fresh status record
            // tagged "AED" whose description embeds the code, and mark it P at 0 progress. The
            // returned id lets the caller poll that record while IniciarEvaluacion runs.
            CodEvaluacion = dCodEvaluacion;
            //Nuevo Proceso
            lCodProcesoEstado = prcProcesoEstado.Nuevo("Asignación de empleados a evaluación = " + CodEvaluacion.ToString(), "AED");
            //Adicionar estado al proceso para iniciar
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
            // The same id is also kept in lCodProcesoEstado, which is where IniciarEvaluacion and
            // the sub-processors take it from.
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Alternative first step for a caller that already created the status record: it only
        /// stores both values and writes no status.
        /// </summary>
        public void InicializarAsignacion(long codProceso, decimal dCodEvaluacion)
        {
            CodEvaluacion = dCodEvaluacion;
            lCodProcesoEstado = codProceso;            
        }

        /// <summary>
        /// Runs the assignment for the evaluation stored by InicializarAsignacion and ignores its
        /// argument, so it fits a delegate that takes one object. It throws ApplicationException
        /// when CodEvaluacion is still 0, and it discards the result message.
        /// </summary>
        public void IniciarEvaluacion(object o)
        {
            if (CodEvaluacion != 0)
                IniciarEvaluacion(CodEvaluacion);
            else
                throw new ApplicationException("No se ha inicializado la evaluación para el proceso.");
        }

        /// <summary>
        /// Same as the object overload: it requires a prior InicializarAsignacion and discards the
        /// message returned by the decimal overload.
        /// </summary>
        public void IniciarEvaluacion()
        {
            if (CodEvaluacion != 0)
                IniciarEvaluacion(CodEvaluacion);
            else
                throw new ApplicationException("No se ha inicializado la evaluación para el proceso.");
        }


        //PROCESO DE ASIGNACION Y ACTUALIZACION AUTOMÁTICA DE LOS EMPLEADOS A EVALUAR
        public String IniciarEvaluacion(decimal CodEvaluacion)
        {
            // Every failure inside is caught at the end: the status becomes E at 100 and the
            // exception message is returned, so callers get text rather than an exception. The
            // decimal parameter shadows the CodEvaluacion field, but lCodProcesoEstado is still
            // taken from the field.
            try
            {
                // These locals shadow the public CodEvaluacionClase and CodEvaluacionTipo
                // properties, which stay untouched here.
                decimal CodEvaluacionClase = bdEvaluacion.ObtieneClaseEvaluacion(CodEvaluacion);
                decimal CodEvaluacionTipo = bdEvaluacion.ObtieneTipoEvaluacion(CodEvaluacion);
                // The checks run in order and the first match wins. Class 2 with type 5 goes to
                // the docente annual assignment, and its message is returned as is; the next three
                // special paths return an empty string and write their own status.
                if (CodEvaluacionClase == 2 && CodEvaluacionTipo == 5)
                    return _evaluacionEmpleado2Prc.AsignarDocentesAnual(lCodProcesoEstado, CodEvaluacion);

                if (CodEvaluacionClase == _codClaseEvaluacionProvisionales && CodEvaluacionTipo == _codTipoEvaluacionProvisionales)
                {
                    _evaluacionAdmProvisionalPrc.AsignarEvaluados(lCodProcesoEstado, CodEvaluacion);
                    return string.Empty;
                }

                if (CodEvaluacionClase == _codClaseEvaluacionTemporalesProvisionales && CodEvaluacionTipo == _codTipoEvaluacionTemporalesProvisionales)
                {
                    _evaluacionAdmProvisionalPrc.AsignarEvaluadosTemporalesYProvisionales(lCodProcesoEstado, CodEvaluacion);
                    return string.Empty;
                }

                if (CodEvaluacionClase == _evaluacionEmpleado3Prc.CodEvaluacionClaseGerentes && CodEvaluacionTipo == _evaluacionEmpleado3Prc.CodEvaluacionTipoGerentes)
                {
                    _evaluacionEmpleado3Prc.AsignarGerentes(lCodProcesoEstado, CodEvaluacion);
                    return string.Empty;
                }

                // Any type under the Rama Judicial class goes to that assignment, because only the
                // class is compared here.
                if (CodEvaluacionClase == CodClaseRamaJudicial)
                {
                    _evaluacionEmpleado3Prc.AsignarEvaluadosRamaJudicial(lCodProcesoEstado, CodEvaluacion);
                    return string.Empty;
                }

                // Generic path: the variables below are reused across loop iterations. sCodJefe
                // and its companions are overwritten for each employee by the boss lookup or the
                // fallback.
                int iTotalEmpleados = 0;
                int iEmpleadosAgr = 0;
                int iEmpleadosNoAgr = 0;
                decimal dProgreso = 0;
                DataTable dtEmpleadosEva = new DataTable();
                string sCodCargoEmpresa = "";
                string sNumVinculacion = "";
                string sVinculacionDet = "";
                string sCodEmpleado = "";
                DateTime dFechaO;
                DateTime oFechaFinPeriodo;
                string sCodDependencia = "";
                string sCodJefe = "";
                string sCargoJefe = "";
                string sDepJefe = "";
                int iNivel = -1;
                // First progress report at 0 so the status record shows the process has started
                // loading data.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " CodEvaluacion=" + CodEvaluacion.ToString() + " Cargando Datos.", dProgreso, false);

                string sCampoFiltroCEM = string.Empty;
                string sNegarCargoTipoLista = string.Empty;
                decimal dTiempoServicio = 0;
                string sCargoNivelLista = string.Empty;
                int iCodEvaluacionMotivo = 0;
                string sEsquemaDeTrabajoLista = string.Empty;

                // Loads the selection criteria for this class and type into the ref variables.
                // They then filter the employee query, and the motive and service time are written
                // into every inserted row.
                bdEvaluacion.ObtenerCriterios(CodEvaluacionClase, CodEvaluacionTipo, ref sCampoFiltroCEM, ref sNegarCargoTipoLista, ref dTiempoServicio, ref sCargoNivelLista, ref iCodEvaluacionMotivo, ref sEsquemaDeTrabajoLista);

                // Only three combinations load employees: class 1 with type 3 or 5, and class 2
                // with type 3. Any other pair leaves the table empty and ends below with the "no
                // employees" message.
                switch ((int)CodEvaluacionClase)
                {
                    case 1://Administrativos
                        switch ((int)CodEvaluacionTipo)
                        {
                            case 3://Anual
                                // Annual and trial-period administrative evaluations share one
                                // query and differ only in the final boolean argument.
                                dtEmpleadosEva = bdEvaluacion.ObtenerEmpleadosEvaluacionAdministrativoAnual(CodEvaluacion, sCampoFiltroCEM, sNegarCargoTipoLista, dTiempoServicio, sCargoNivelLista, sEsquemaDeTrabajoLista, true);
                                break;

                            case 5://Periodo de Prueba
                                dtEmpleadosEva = bdEvaluacion.ObtenerEmpleadosEvaluacionAdministrativoAnual(CodEvaluacion, sCampoFiltroCEM, sNegarCargoTipoLista, dTiempoServicio, sCargoNivelLista, sEsquemaDeTrabajoLista, false);
                                break;

                        }
                        break;

                    case 2://Docentes
                        switch ((int)CodEvaluacionTipo)
                        {
                            case 3://Periodo de Prueba
                                dtEmpleadosEva = bdEvaluacion.ObtenerEmpleadosEvaluacionDocentePeriodoPrueba(CodEvaluacion, sCampoFiltroCEM, sNegarCargoTipoLista, dTiempoServicio, sCargoNivelLista);
                                break;
                        }

                        break;

                }

                // With no candidates, the status is closed as T at 100 and the method returns
                // before any insert.
                iTotalEmpleados = dtEmpleadosEva.Rows.Count;
                if (dtEmpleadosEva.Rows.Count == 0)
                {
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "No hay empleados para asignar a la evaluación " + CodEvaluacion.ToString() + ". Proceso Terminado.", 100, false);
                    return "No hay empleados para asignar a la evaluación " + CodEvaluacion.ToString() + ".";
                }
                StringBuilder sb = new StringBuilder();
                // Boss lookups for administrative evaluations are cached per dependency and period
                // start. Employees who share both values therefore trigger one database query
                // instead of one each.
                var jefesCache = new List<EvaluacionDesempenioJefeInmediato>();
                for (int iFilaActual = 0; iFilaActual < dtEmpleadosEva.Rows.Count; iFilaActual++)
                {
                    // The columns are read by name; a missing column throws and is caught by the
                    // outer catch, which ends the whole run as E.
                    sCodEmpleado = dtEmpleadosEva.Rows[iFilaActual]["codempleado"].ToString();
                    sCodCargoEmpresa = dtEmpleadosEva.Rows[iFilaActual]["codcargoempresa"].ToString();
                    sNumVinculacion = dtEmpleadosEva.Rows[iFilaActual]["numvinculacion"].ToString();
                    sVinculacionDet = dtEmpleadosEva.Rows[iFilaActual]["vinculaciondet"].ToString();

                    // Direct casts, so a DBNull in fechacierre, fechaini or fechafin throws
                    // InvalidCastException and stops the whole run rather than skipping the
                    // employee.
                    dFechaO = (DateTime)(dtEmpleadosEva.Rows[iFilaActual]["fechacierre"]);
                    DateTime dFechaIni = (DateTime)(dtEmpleadosEva.Rows[iFilaActual]["fechaini"]);
                    DateTime dFechaFin = (DateTime)(dtEmpleadosEva.Rows[iFilaActual]["fechafin"]);
                    DateTime? FechaIniVD = dFechaIni;
                    DateTime? FechaFinVD = dFechaFin;

                    // For annual administrative evaluations, the period comes from the row's
                    // FechaIniVD column. Its end is Fecha.SumaDias30 applied to that start and the
                    // criteria's service time, instead of the row's fechaini and fechafin.
                    if (CodEvaluacionClase == 1 && CodEvaluacionTipo == 3)
                    {
                        FechaIniVD = (DateTime)(dtEmpleadosEva.Rows[iFilaActual]["FechaIniVD"]);
                        FechaFinVD = Fecha.SumaDias30(FechaIniVD.Value, Convert.ToInt32(dTiempoServicio));
                    }


                    // Integer arithmetic before the decimal assignment truncates the result. With
                    // 3 employees, the first row gives (1*100)/3 = 33, the second 66 and the last
                    // exactly 100.
                    dProgreso = ((iFilaActual + 1) * 100) / iTotalEmpleados;
                    // Progress is written for row index 1, every tenth row and the last row. Row 0
                    // also qualifies because 0 % 10 is 0, so a single-row run reports once.
                    if (iFilaActual == 1 || iFilaActual % 10 == 0 || iFilaActual == dtEmpleadosEva.Rows.Count - 1)
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " CodEvaluacion=" + CodEvaluacion.ToString() + " Asignando Empleado CodEmpleado=" + sCodEmpleado, dProgreso, false);

                    // A null dependency becomes the empty string. That both shares one cache entry
                    // and later forces the configured fallback boss.
                    if (dtEmpleadosEva.Rows[iFilaActual]["Dependencia"] != DBNull.Value)
                        sCodDependencia = dtEmpleadosEva.Rows[iFilaActual]["Dependencia"].ToString();
                    else
                        sCodDependencia = "";
                    oFechaFinPeriodo = (DateTime)(dtEmpleadosEva.Rows[iFilaActual]["fechafin"]);

                    if (CodEvaluacionClase == 1)
                    {
                        // A cache hit needs the same dependency string and the same start date
                        // with the time part removed.
                        var jefeInmediato = jefesCache.FirstOrDefault(x => x.CodDependencia.Equals(sCodDependencia) && x.FechaIni == FechaIniVD.Value.Date);
                        if (jefeInmediato != null)
                        {
                            sCodJefe = jefeInmediato.CodJefe;
                            sCargoJefe = jefeInmediato.CargoJefe;
                            sDepJefe = jefeInmediato.DependenciaJefe;
                        }
                        else
                        {
                            // The period end is passed as a short date string inside an object,
                            // while the start is a DateTime; the lookup receives both as object.
                            ObtenerDatosResponsablesAdministrativos(sCodDependencia, FechaIniVD.Value.Date, (object)dFechaFin.ToShortDateString(),
                                out sCodJefe, out sCargoJefe, out sDepJefe);
                            jefesCache.Add(new EvaluacionDesempenioJefeInmediato()
                            {
                                CodDependencia = sCodDependencia,
                                FechaIni = FechaIniVD.Value.Date,
                                CodJefe = sCodJefe,
                                CargoJefe = sCargoJefe,
                                DependenciaJefe = sDepJefe
                            });
                        }
                    }
                    else if (CodEvaluacionClase == 2)
                    {
                        // Docentes skip the cache and resolve the boss from the position,
                        // dependency and period end on every row.
                        ObtenerDatosResponsables(sCodCargoEmpresa, sCodDependencia, oFechaFinPeriodo, out sCodJefe, out sCargoJefe, out sDepJefe);
                    }                    

                    // A missing boss code or dependency replaces all three boss values with
                    // configured defaults. This also overrides a boss found for an employee whose
                    // dependency is empty.
                    if (sCodJefe == "" || sCodDependencia == "")
                    {
                        sCodJefe = Convert.ToString(Motor.LeerConfiguracion((int)1108, ""));
                        sCargoJefe = Convert.ToString(Motor.LeerConfiguracion((int)1109, ""));
                        sDepJefe = Convert.ToString(Motor.LeerConfiguracion((int)1110, ""));
                    }


                    // Reset to -1 for each row, so a failed level lookup is stored as -1; the
                    // exception from ObtenerNivelEmpleado is deliberately swallowed.
                    iNivel = -1;
                    try
                    {
                        iNivel = ObtenerNivelEmpleado(sNumVinculacion, sVinculacionDet, sCodCargoEmpresa);
                    }
                    catch (Exception)
                    {
                    }                    

                    // Calendar days between the row's start and end, used as the worked-days value
                    // only in the class 2 insert; class 1 stores the criteria's service time in
                    // that position.
                    int iDiasLaborados = Fecha.DiferenciaDias(dFechaIni, dFechaFin);

                    // A new data object per employee, disposed after each insert, so a failure on
                    // one row does not leave a shared connection object in a broken state for the
                    // next.
                    using (EvaluacionEmpleado2BD bdEvaluacionEmpleado2 = new EvaluacionEmpleado2BD(Motor))
                    {
                        try
                        {
                            if (CodEvaluacionClase == 1)
                            {
                                // Administrative insert: decimal.Parse on the employee,
                                // vinculación, boss and city codes throws when a value is empty or
                                // not numeric, for example an empty configured boss code. Such a
                                // row is counted as not added.
                                bdEvaluacionEmpleado2.Insertar(CodEvaluacion, decimal.Parse(sCodEmpleado), 1, "N", decimal.Parse(sVinculacionDet), decimal.Parse(sNumVinculacion),
                                    dFechaO, decimal.Parse(dtEmpleadosEva.Rows[iFilaActual]["codciudadubicacionlaboral"].ToString()), iCodEvaluacionMotivo,
                                    decimal.Parse(sCodJefe), sCargoJefe, sDepJefe,
                                    DBNull.Value, DBNull.Value, DBNull.Value, FechaIniVD.Value, FechaFinVD.Value, dTiempoServicio, DBNull.Value, 0, " ", 0, 0, "", "V", sCodCargoEmpresa, DBNull.Value, 1, DBNull.Value, iNivel);
                            }
                            else
                            {
                                // Docente insert: it repeats the boss code, position and
                                // dependency in the three positions that the administrative insert
                                // fills with DBNull, and it uses the row's own dates.
                                bdEvaluacionEmpleado2.Insertar(CodEvaluacion, decimal.Parse(sCodEmpleado), 1, "N", decimal.Parse(sVinculacionDet), decimal.Parse(sNumVinculacion),
                                    dFechaO, decimal.Parse(dtEmpleadosEva.Rows[iFilaActual]["codciudadubicacionlaboral"].ToString()), iCodEvaluacionMotivo,
                                    decimal.Parse(sCodJefe), sCargoJefe, sDepJefe, sCodJefe, sCargoJefe,
                                    sDepJefe, dFechaIni, dFechaFin, iDiasLaborados, DBNull.Value, 0, " ", 0, 0, "", "V", sCodCargoEmpresa, DBNull.Value, 1, DBNull.Value, iNivel);
                            }
                            string sDetalle = string.Format("Asignacion CodProceso={0} CodEvaluacion={1} CodEmpleado={2}", lCodProcesoEstado, CodEvaluacion, sCodEmpleado);
                            // The audit entry is written only after a successful insert, and
                            // inside the same try, so an audit failure also counts the employee as
                            // not added.
                            Motor.Auditoria.Pista("ED", "AsignarEvaluacion", "E", sDetalle);
                            iEmpleadosAgr++;
                        }
                        catch (Exception)
                        {
                            // A failed employee does not stop the loop; its code is appended to
                            // the text that the final status message carries.
                            iEmpleadosNoAgr++;
                            sb.Append("\n No fue posible agregar el CODEMPLEADO  : " + sCodEmpleado + ". ");
                        }
                    }
                }
                // The final status reports added versus total plus the failure list. Its progress
                // is the last dProgreso, which is 100 after the last row.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", string.Format(" Se han asignado ({0} de {1}) empleados que cumplen los criterios. Proceso Terminado. {2}", iEmpleadosAgr, iTotalEmpleados, sb.ToString()), dProgreso, false);
                return "Se han asignado (" + iEmpleadosAgr.ToString() + " de " + iTotalEmpleados.ToString() + ") empleados que cumplen los criterios para la evaluación " + CodEvaluacion.ToString() + ".";
            }
            catch (Exception ex)
            {
                // Any failure outside the per-row try, including a bad date cast or a
                // sub-processor exception, ends here with status E and the message also returned
                // to the caller.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.Message ?? "", 100, false);
                return ex.Message;
            }
        }

        /// <summary>
        /// Derives an employee's level from the position's level configuration. Returns 0 when the
        /// position does not discriminate by level and a positive looked-up level otherwise. It
        /// throws when the configuration is missing, ambiguous or has no matching level, and
        /// IniciarEvaluacion turns that into -1.
        /// </summary>
        public int ObtenerNivelEmpleado(string sNumVinculacion, string sVinculacionDet, string sCargoEmpresa)
        {
            DataTable dtCampos = new DataTable();
            int iNivel = -1;
            string sCampo = "";
            string sValor = "";
            int columnaAleer = 0;
            dtCampos = bdEvaluacion.ConsultarCampoCargoEmpresaNivel(sCargoEmpresa);
            if (dtCampos.Rows.Count == 0)
                throw new ApplicationException("El CargoEmpresa :" + sCargoEmpresa + " No tiene niveles parametrizados");

            // More than two configuration rows, or two rows whose first names a field, count as
            // several criterion fields and are rejected.
            if (dtCampos.Rows.Count > 2 || dtCampos.Rows.Count == 2 && dtCampos.Rows[0]["campo"] != System.DBNull.Value)
                throw new ApplicationException("Existe mas de un campo como criterio para determinar el Nivel del CargoEmpresa :" + sCargoEmpresa);


            // With two rows and a null field in the first, the second row holds the field. For
            // example, rows {null, "grado"} read index 1.
            if (dtCampos.Rows.Count == 2 && dtCampos.Rows[0]["campo"] == System.DBNull.Value)
                columnaAleer = 1;

            // A single row always yields level 0, even if it names a field, because the Count == 1
            // test short-circuits the lookup.
            if (dtCampos.Rows[columnaAleer]["campo"] == System.DBNull.Value || dtCampos.Rows.Count == 1)
                iNivel = 0;//  NO Parameterizado para el cargo empresa discriminar por nivel (CampoNivel=NULL)
            else
            {
                sCampo = dtCampos.Rows[columnaAleer]["campo"].ToString().ToUpper();
                // The field name is upper-cased, its value is read from the employee's vinculación
                // detail, and that value is mapped to a level for this position.
                sValor = bdEvaluacion.ObtenerValorCampoVinculacionDet(sNumVinculacion, sVinculacionDet, sCampo);
                iNivel = bdEvaluacion.DefinirNivelCargoEmpresa(sCargoEmpresa, sCampo, sValor);
                // A negative level from the mapping means no level matches the value, and it is
                // reported with the position, field and value.
                if (iNivel < 0)
                    throw new ApplicationException("No existe nivel asociado al CargoEmpresa:" + sCargoEmpresa + " Campo: " + sCampo + " Valor: " + sValor);
            }
            return iNivel;
        }

        /// <summary>
        /// Resolves the boss for a docente on a cut-off date. A position flagged as responsible
        /// gets the configured default boss. Otherwise the first responsible found in the
        /// employee's dependency on that date is used, with another configured code when none is
        /// found.
        /// </summary>
        public void ObtenerDatosResponsables(string codCargoEmpresa, string codDependencia, DateTime fechaCorte, out string CodJefe, out string CargoJefe, out string DependenciaJefe)
        {
            CodJefe = "";
            CargoJefe = "";
            DependenciaJefe = "";

            DataTable dtJefe = new DataTable();
            //Si Cargo Responsable el jefe es el equipo ResponsableUG
            if (bdEvaluacion.CargoEmpresaEsResponsable(codCargoEmpresa))
            {
                // Same three configuration entries that IniciarEvaluacion uses as its fallback
                // boss, so those employees end up with the configured boss either way.
                CodJefe = Convert.ToString(Motor.LeerConfiguracion((int)1108, ""));
                CargoJefe = Convert.ToString(Motor.LeerConfiguracion((int)1109, ""));
                DependenciaJefe = Convert.ToString(Motor.LeerConfiguracion((int)1110, ""));
            }
            else
            {
                //Se busca en la dependencia del empleado el jefe
                dtJefe = bdEvaluacion.ObetenerResponsable(codDependencia, fechaCorte);
                // With no responsible in the dependency, only the code comes from configuration;
                // the position and area are fixed placeholder texts.
                if (dtJefe.Rows.Count == 0)
                {
                    CodJefe = Convert.ToString(Motor.LeerConfiguracion((int)1111, ""));
                    CargoJefe = "Sin Cargo";
                    DependenciaJefe = "Sin Area";
                }
                else
                {
                    // When several responsibles are returned, the first row is taken.
                    CodJefe = dtJefe.Rows[0]["codempleado"].ToString();
                    CargoJefe = dtJefe.Rows[0]["cargoEmpresa"].ToString();
                    DependenciaJefe = dtJefe.Rows[0]["Dependencia"].ToString();
                }
            }
        }

        /// <summary>
        /// Resolves the boss for administrative evaluations from the dependency's responsible
        /// during a start and end window. Only an unambiguous single row is used; zero or several
        /// rows fall back to a configured code.
        /// </summary>
        public void ObtenerDatosResponsablesAdministrativos(string sDependencia, object oFechaIni, object oFechaFin, out string CodJefe, out string CargoJefe, out string DependenciaJefe)
        {
            CodJefe = "";
            CargoJefe = "";
            DependenciaJefe = "";

            DataTable dtJefe = new DataTable();

            dtJefe = bdEvaluacion.ObetenerResponsableAdministrativo(sDependencia, oFechaIni, oFechaFin);
            if (dtJefe.Rows.Count == 0 || dtJefe.Rows.Count >= 2)//Varios responsables, tipos de vinculación, retornar responsablesUG
            {
                // The placeholder texts are non-empty, so the caller's empty-boss fallback fires
                // only if this configured code itself is empty.
                CodJefe = Convert.ToString(Motor.LeerConfiguracion((int)6081, ""));
                CargoJefe = "Sin Cargo";
                DependenciaJefe = "Sin Area";
            }
            else
            {
                // Column names differ in case from ObtenerDatosResponsables; DataRow lookup by
                // name ignores case when no exact match exists, so both forms resolve.
                CodJefe = dtJefe.Rows[0]["CodEmpleado"].ToString();
                CargoJefe = dtJefe.Rows[0]["CargoEmpresa"].ToString();
                DependenciaJefe = dtJefe.Rows[0]["Dependencia"].ToString();
            }
        }
        #endregion

        #region Reversar Evaluación
        /// <summary>
        /// Deletes the assigned employees of an evaluation by routing on its class and type in the
        /// same order as assignment. The special paths delete only when the header's ESTADO is "R";
        /// the provisional ones also require that no concertación exists. The default path deletes
        /// without a state check here.
        /// </summary>
        public String ReversarEvaluacion(decimal dCodEvaluacion)
        {
            int iCantidadEliminada = 0;
            var objeto = SeleccionarModelo(dCodEvaluacion);

            // The first two branches run the same code and differ only in which configured class
            // and type pair they match.
            if (objeto.CODEVALUACIONCLASE == _codClaseEvaluacionProvisionales && objeto.CODEVALUACIONTIPO == _codTipoEvaluacionProvisionales)
            {
                if (objeto.ESTADO == "R")
                {
                    using (var bdEvaluacionConcertacionBD = new EvaluacionConcertacionBD(Motor))
                    {
                        // ValidarEvaluacion true means concertación data already exists; the
                        // delete is skipped and the count stays 0.
                        var existeEnValoracion = bdEvaluacionConcertacionBD.ValidarEvaluacion(dCodEvaluacion);
                        if (!existeEnValoracion)
                            iCantidadEliminada = bdEvaluacion.EliminarEvaluacionEmpleado3(dCodEvaluacion);
                    }
                }
            }
            else if (objeto.CODEVALUACIONCLASE == _codClaseEvaluacionTemporalesProvisionales && objeto.CODEVALUACIONTIPO == _codTipoEvaluacionTemporalesProvisionales)
            {
                if (objeto.ESTADO == "R")
                {
                    using (var bdEvaluacionConcertacionBD = new EvaluacionConcertacionBD(Motor))
                    {
                        var existeEnValoracion = bdEvaluacionConcertacionBD.ValidarEvaluacion(dCodEvaluacion);
                        if (!existeEnValoracion)
                            iCantidadEliminada = bdEvaluacion.EliminarEvaluacionEmpleado3(dCodEvaluacion);
                    }
                }            
            }
            else if (objeto.CODEVALUACIONCLASE == _evaluacionEmpleado3Prc.CodEvaluacionClaseGerentes && objeto.CODEVALUACIONTIPO == _evaluacionEmpleado3Prc.CodEvaluacionTipoGerentes)
            {
                if (objeto.ESTADO == "R")
                    iCantidadEliminada = _evaluacionEmpleado3Prc.ReversarEvaluacionGerentes(dCodEvaluacion);
            }
            else if(objeto.CODEVALUACIONCLASE == _evaluacionEmpleado3Prc.CodClaseRamaJudicial)
            {
                if (objeto.ESTADO == "R")
                    iCantidadEliminada = _evaluacionEmpleado3Prc.ReversarEvaluadosRamaJudicial(dCodEvaluacion);
            }
            else
                iCantidadEliminada = bdEvaluacion.EliminarEvaluacionEmpleado2(dCodEvaluacion);

            // Any zero count, whether from the state rule, existing concertación or nothing to
            // delete, yields the same advisory message asking to check the state.
            if (iCantidadEliminada > 0)                
                return "Se han eliminado " + iCantidadEliminada.ToString() + " registros de empleados de la evaluación " + dCodEvaluacion.ToString() + ".";                
            else
                return "No se han eliminado empleados en la evaluación " + dCodEvaluacion.ToString() + ". Válide el estado de la misma.";
        }
        #endregion

        #region Modicicar evaluacion
        /// <summary>
        /// Validator used by the 13-argument Insertar and Actualizar. Field checks run in a fixed
        /// order and stop at the first failure, which is thrown; the date-order rules run after
        /// them. Follow-up and grading dates are bounded here by the closing date, not the end
        /// date. A null observaciones throws NullReferenceException instead of a message.
        /// </summary>
        private String ValidarFormulario(string evaluacion, string codEvaluacionClase, string codEvaluacionTipo,
            string codEvaluacionInterpretacion, string fechaIni, string fechaFin, string fechaCierre, string observaciones,
            string fechaConcertacion, string fechaSeguimiento1, string fechaSeguimiento2, string fechaCalificacion, string fechaCalificacion2)
        {
            string error = "";
            if (string.IsNullOrWhiteSpace(evaluacion))
                error = "Debe ingresar la Descripcion para la evaluación";
            else if (string.IsNullOrWhiteSpace(codEvaluacionClase))
                error = "Debe escoger un Tipo de clase evaluación";
            else if (string.IsNullOrWhiteSpace(codEvaluacionTipo))
                error = "Debe escoger un Tipo de evaluación";
            else if (string.IsNullOrWhiteSpace(codEvaluacionInterpretacion))
                error = "Debe escoger un Tipo de Interpretacion";
            else if (!Validar.EsFecha(fechaIni))
                error = "La Fecha Inicial no es válida";
            else if (!string.IsNullOrWhiteSpace(fechaConcertacion) && !Validar.EsFecha(fechaConcertacion))
                error = "La Fecha de concertación no es válida";
            else if (!string.IsNullOrWhiteSpace(fechaSeguimiento1) && !Validar.EsFecha(fechaSeguimiento1))
                error = "La Fecha de seguimiento 1 no es válida";
            else if (!string.IsNullOrWhiteSpace(fechaSeguimiento2) && !Validar.EsFecha(fechaSeguimiento2))
                error = "La Fecha de seguimiento 2 no es válida";
            else if (!string.IsNullOrWhiteSpace(fechaCalificacion) && !Validar.EsFecha(fechaCalificacion))
                error = "La Fecha de calificación no es válida";
            else if (!string.IsNullOrWhiteSpace(fechaCalificacion2) && !Validar.EsFecha(fechaCalificacion2))
                error = "La Fecha de calificación II no es válida";
            else if (!Validar.EsFecha(fechaFin))
                error = "La Fecha Final no es válida";
            else if (!Validar.EsFecha(fechaCierre))
                error = "La Fecha de Cierre no es válida";
            else if (observaciones.Length > 500)
                error = "La longitud de la observación excede los 500 caracteres";

            if (!string.IsNullOrWhiteSpace(error))
                throw new ApplicationException(error);

            // Safe to parse only because the checks above have already confirmed all three are
            // valid dates.
            DateTime dIni = Fecha.ParseFecha(fechaIni);
            DateTime dFin = Fecha.ParseFecha(fechaFin);
            DateTime dCierr = Fecha.ParseFecha(fechaCierre);

            if (dIni > dFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final del proceso");

            // Concertación must lie inside start to end inclusive; equal dates pass because only
            // strict comparisons fail.
            if (!string.IsNullOrWhiteSpace(fechaConcertacion) &&
                    (dIni > Fecha.ParseFecha(fechaConcertacion)
                    || Fecha.ParseFecha(fechaConcertacion) > dFin
                    ))
                throw new ApplicationException("La fecha de concertación debe estar entre la fecha inicial y la fecha final del proceso");

            // Follow-up and grading dates may go past the end date up to the closing date
            // inclusive.
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento1) &&
 (dIni > Fecha.ParseFecha(fechaSeguimiento1)
 || Fecha.ParseFecha(fechaSeguimiento1) > dCierr
 ))
                throw new ApplicationException("La fecha de seguimiento 1 debe estar entre la fecha inicial y la fecha de cierre del proceso");

            if (!string.IsNullOrWhiteSpace(fechaSeguimiento2) &&
 (dIni > Fecha.ParseFecha(fechaSeguimiento2)
 || Fecha.ParseFecha(fechaSeguimiento2) > dCierr
 ))
                throw new ApplicationException("La fecha de seguimiento 2 debe estar entre la fecha inicial y la fecha de cierre del proceso");

            if (!string.IsNullOrWhiteSpace(fechaCalificacion) &&
  (dIni > Fecha.ParseFecha(fechaCalificacion)
  || Fecha.ParseFecha(fechaCalificacion) > dCierr
  ))
                throw new ApplicationException("La fecha de calificación debe estar entre la fecha inicial y la fecha de cierre del proceso");

            if (!string.IsNullOrWhiteSpace(fechaCalificacion2) &&
 (dIni > Fecha.ParseFecha(fechaCalificacion2)
 || Fecha.ParseFecha(fechaCalificacion2) > dCierr
 ))
                throw new ApplicationException("La fecha de calificación II debe estar entre la fecha inicial y la fecha de cierre del proceso");

            // Checked last, so an end date after the closing date is reported only if every
            // optional date passed.
            if (dFin > dCierr)
                throw new ApplicationException("La fecha final debe ser menor a la fecha de cierre del proceso");

            // Always an empty string here; any error has already been thrown.
            return error;
        }
        /// <summary>
        /// Validates, checks uniqueness, takes a new code from the "Evaluacion_TED" sequence,
        /// inserts the header with positional arguments and returns the new code. A blank
        /// observación is stored as a single space, and optional dates are stored as DBNull.
        /// </summary>
        public decimal Insertar(string evaluacion, string codEvaluacionClase, string codEvaluacionTipo,
            string codEvaluacionInterpretacion, string fechaIni, string fechaFin, string fechaCierre, string observaciones,
            string estado, bool versionAnterior,
            string fechaConcertacion, string fechaSeguimiento1, string fechaSeguimiento2, string fechaCalificacion, string fechaCalificacion2)
        {
            ValidarFormulario(evaluacion, codEvaluacionClase, codEvaluacionTipo,
                codEvaluacionInterpretacion, fechaIni, fechaFin, fechaCierre, observaciones, fechaConcertacion,
                fechaSeguimiento1, fechaSeguimiento2, fechaCalificacion, fechaCalificacion2);

            // A single space rather than empty, so the column always receives a non-blank string.
            object oObservaciones = " ";

            if (!string.IsNullOrWhiteSpace(observaciones))
                oObservaciones = observaciones;

            object oFConcertacion = DBNull.Value;
            object oFSeguimiento1 = DBNull.Value;
            object oFSeguimiento2 = DBNull.Value;
            object oFCalificacion = DBNull.Value;
            object oFCalificacion2 = DBNull.Value;

            // Only valid dates replace the DBNull defaults; blank inputs passed validation and
            // stay DBNull.
            if (Validar.EsFecha(fechaConcertacion)) oFConcertacion = Fecha.ParseFecha(fechaConcertacion);
            if (Validar.EsFecha(fechaSeguimiento1)) oFSeguimiento1 = Fecha.ParseFecha(fechaSeguimiento1);
            if (Validar.EsFecha(fechaSeguimiento2)) oFSeguimiento2 = Fecha.ParseFecha(fechaSeguimiento2);
            if (Validar.EsFecha(fechaCalificacion)) oFCalificacion = Fecha.ParseFecha(fechaCalificacion);
            if (Validar.EsFecha(fechaCalificacion2)) oFCalificacion2 = Fecha.ParseFecha(fechaCalificacion2);
            // Class and type are parsed with Convert.ToDecimal, which throws FormatException for
            // non-numeric text because the validator only checks for blanks. The second configured
            // pair uses a period-overlap check, and everything else allows one evaluation per
            // class, type and start year.
            if(Convert.ToDecimal(codEvaluacionClase)== _codClaseEvaluacionTemporalesProvisionales && Convert.ToDecimal(codEvaluacionTipo)== _codTipoEvaluacionTemporalesProvisionales)
            {
                ValidarEvaluacionxPeriodo(Convert.ToDecimal(codEvaluacionClase), Convert.ToDecimal(codEvaluacionTipo), Fecha.ParseFecha(fechaIni), Fecha.ParseFecha(fechaFin));
            }
            else
            {
                ValidarEvaluacionXAnio(Convert.ToDecimal(codEvaluacionClase), Convert.ToDecimal(codEvaluacionTipo), Fecha.ParseFecha(fechaIni));
            }
            // The code is drawn before the insert, so a failed insert still consumes a sequence
            // value.
            decimal rCodEvaluacion = decimal.Parse(Motor.ValorSecuencia("Evaluacion_TED").ToString());
            bdEvaluacion.Insertar((decimal)rCodEvaluacion, evaluacion, decimal.Parse(codEvaluacionTipo),
                decimal.Parse(codEvaluacionInterpretacion), Fecha.ParseFecha(fechaIni), Fecha.ParseFecha(fechaFin),
                Fecha.ParseFecha(fechaCierre), oObservaciones, estado, decimal.Parse(codEvaluacionClase), versionAnterior ? "S" : "N",
                oFConcertacion, oFSeguimiento1, oFSeguimiento2, oFCalificacion, oFCalificacion2);

            return rCodEvaluacion;
        }
        /// <summary>
        /// Replaces the stage calendar of an evaluation. A null list leaves it untouched, while an
        /// empty list deletes every stage and inserts none.
        /// </summary>
        public void GuardarCalendario(decimal codEvaluacion, IEnumerable<EtapaFechaItem> items)
        {
            if (items == null) return;
            // Delete-then-insert with no transaction here, so a failure mid-loop leaves only the
            // stages inserted so far.
            bdEvaluacion.EliminarPorEvaluacion(codEvaluacion);
            foreach (var it in items)
            {
                bdEvaluacion.Insertar(codEvaluacion, it.CodEtapa, it.FechaInicio, it.FechaFin, it.FechaLimite);
            }
        }

        public List<EtapaFechaItem> SeleccionarCalendario(decimal codEvaluacion)
        {
            // Uses its own EvaluacionBD, disposed on exit, rather than the shared bdEvaluacion.
            using (var bd = new EvaluacionBD(Motor))
            {
                bd.SeleccionarPorEvaluacion(codEvaluacion);
                var dt = bd.DataSourceCalendario;
                var list = new List<EtapaFechaItem>();
                // Every date column goes through Convert.ToDateTime, so a DBNull in any of them
                // throws InvalidCastException and no list is returned.
                foreach (DataRow row in dt.Rows)
                {
                    list.Add(new EtapaFechaItem()
                    {
                        CodEtapa = Convert.ToDecimal(row["CODETAPA"]),
                        NombreEtapa = Convert.ToString(row["NOMBREETAPA"]),
                        FechaInicio = Convert.ToDateTime(row["FECHAINICIO"]),
                        FechaFin = Convert.ToDateTime(row["FECHAFIN"]),
                        FechaLimite = Convert.ToDateTime(row["FECHALIMITE"])
                    });
                }
                return list;
            }
        }

        /// <summary>
        /// Model-based create that also accepts a third follow-up date. It uses the 14-argument
        /// validator and always the per-year uniqueness rule, and it does not return the new code.
        /// </summary>
        public void Insertar(
        string evaluacion,
        string codEvaluacionClase,
        string codEvaluacionTipo,
        string codEvaluacionInterpretacion,
        string fechaIni,
        string fechaFin,
        string fechaCierre,
        string observaciones,
        string estado,
        bool versionAnterior,
        string fechaConcertacion,
        string fechaSeguimiento1,
        string fechaSeguimiento2,
        string fechaSeguimiento3,
        string fechaCalificacion,
        string fechaCalificacion2)
        {
            // With 14 arguments this binds to the overload that bounds every optional date by the
            // end date.
            ValidarFormulario(evaluacion, codEvaluacionClase, codEvaluacionTipo,
                codEvaluacionInterpretacion, fechaIni, fechaFin, fechaCierre, observaciones, fechaConcertacion,
                fechaSeguimiento1, fechaSeguimiento2, fechaSeguimiento3, fechaCalificacion, fechaCalificacion2);

            // Runs before the sequence call, so a duplicate-year rejection consumes no code.
            ValidarEvaluacionXAnio(Convert.ToDecimal(codEvaluacionClase), Convert.ToDecimal(codEvaluacionTipo), Fecha.ParseFecha(fechaIni));
            var item = new Evaluacion_MED();
            item.CODEVALUACION = decimal.Parse(Motor.ValorSecuencia("Evaluacion_TED").ToString());
            item.CODEVALUACIONCLASE = Convert.ToDecimal(codEvaluacionClase);
            item.CODEVALUACIONTIPO = Convert.ToDecimal(codEvaluacionTipo);
            item.CODEVALUACIONINTERPRETACION = Convert.ToDecimal(codEvaluacionInterpretacion);
            item.EVALUACION = evaluacion;
            item.FECHAINI = Fecha.ParseFecha(fechaIni);
            item.FECHAFIN = Fecha.ParseFecha(fechaFin);
            item.FECHACIERRE = Fecha.ParseFecha(fechaCierre);
            // Unlike the other Insertar, observaciones is stored as given; blank text is not
            // replaced by a space.
            item.OBS = observaciones;
            item.ESTADO = estado;
            if (Validar.EsFecha(fechaConcertacion)) item.FECHACONCERTACION = Fecha.ParseFecha(fechaConcertacion);
            if (Validar.EsFecha(fechaSeguimiento1)) item.FECHASEGUIMIENTO1 = Fecha.ParseFecha(fechaSeguimiento1);
            if (Validar.EsFecha(fechaSeguimiento2)) item.FECHASEGUIMIENTO2 = Fecha.ParseFecha(fechaSeguimiento2);
            if (Validar.EsFecha(fechaSeguimiento3)) item.FECHASEGUIMIENTO3 = Fecha.ParseFecha(fechaSeguimiento3);
            if (Validar.EsFecha(fechaCalificacion)) item.FECHACALIFICACION = Fecha.ParseFecha(fechaCalificacion);
            if (Validar.EsFecha(fechaCalificacion2)) item.FECHACALIFICACION2 = Fecha.ParseFecha(fechaCalificacion2);
            item.ESVERSIONANTERIOR = versionAnterior ? "S" : "N";
            bdEvaluacion.Insertar(item);
        }

        /// <summary>
        /// Update counterpart of the first Insertar. The same validation and date conversion apply,
        /// and its own code is passed to the uniqueness checks so the record does not conflict with
        /// itself.
        /// </summary>
        public void Actualizar(string codEvaluacion, string evaluacion, string codEvaluacionClase, string codEvaluacionTipo,
            string codEvaluacionInterpretacion, string fechaIni, string fechaFin, string fechaCierre, string observaciones,
            string estado, bool versionAnterior,
            string fechaConcertacion, string fechaSeguimiento1, string fechaSeguimiento2, string fechaCalificacion, string fechaCalificacion2)
        {
            ValidarFormulario(evaluacion, codEvaluacionClase, codEvaluacionTipo,
                codEvaluacionInterpretacion, fechaIni, fechaFin, fechaCierre, observaciones, fechaConcertacion,
                fechaSeguimiento1, fechaSeguimiento2, fechaCalificacion, fechaCalificacion2);



            object oObservaciones = " ";
            if (!string.IsNullOrWhiteSpace(observaciones))
                oObservaciones = observaciones;

            object oFConcertacion = DBNull.Value;
            object oFSeguimiento1 = DBNull.Value;
            object oFSeguimiento2 = DBNull.Value;
            object oFCalificacion = DBNull.Value;
            object oFCalificacion2 = DBNull.Value;
            if (Validar.EsFecha(fechaConcertacion)) oFConcertacion = Fecha.ParseFecha(fechaConcertacion);
            if (Validar.EsFecha(fechaSeguimiento1)) oFSeguimiento1 = Fecha.ParseFecha(fechaSeguimiento1);
            if (Validar.EsFecha(fechaSeguimiento2)) oFSeguimiento2 = Fecha.ParseFecha(fechaSeguimiento2);
            if (Validar.EsFecha(fechaCalificacion)) oFCalificacion = Fecha.ParseFecha(fechaCalificacion);
            if (Validar.EsFecha(fechaCalificacion2)) oFCalificacion2 = Fecha.ParseFecha(fechaCalificacion2);



            if (Convert.ToDecimal(codEvaluacionClase) == _codClaseEvaluacionTemporalesProvisionales && Convert.ToDecimal(codEvaluacionTipo) == _codTipoEvaluacionTemporalesProvisionales)
            {
                // Passing codEvaluacion excludes this evaluation when looking for overlapping
                // periods of the same class and type.
                ValidarEvaluacionxPeriodo(Convert.ToDecimal(codEvaluacionClase), Convert.ToDecimal(codEvaluacionTipo), Fecha.ParseFecha(fechaIni), Fecha.ParseFecha(fechaFin), Convert.ToDecimal(codEvaluacion));
            }
            else
            {
                ValidarEvaluacionXAnio(Convert.ToDecimal(codEvaluacionClase), Convert.ToDecimal(codEvaluacionTipo), Fecha.ParseFecha(fechaIni), Convert.ToDecimal(codEvaluacion));
            }
            bdEvaluacion.Actualizar(decimal.Parse(codEvaluacion), evaluacion, decimal.Parse(codEvaluacionTipo),
                decimal.Parse(codEvaluacionInterpretacion), Fecha.ParseFecha(fechaIni), Fecha.ParseFecha(fechaFin),
                Fecha.ParseFecha(fechaCierre), oObservaciones, estado, decimal.Parse(codEvaluacionClase), versionAnterior ? "S" : "N",
                oFConcertacion, oFSeguimiento1, oFSeguimiento2, oFCalificacion, oFCalificacion2);
        }

        /// <summary>
        /// Model-based update with a third follow-up date. It mirrors the second Insertar but
        /// always applies the per-year rule, excluding its own code, and unset optional dates
        /// become null in the model.
        /// </summary>
        public void Actualizar(
            string codEvaluacion,
            string evaluacion,
            string codEvaluacionClase,
            string codEvaluacionTipo,
            string codEvaluacionInterpretacion,
            string fechaIni,
            string fechaFin,
            string fechaCierre,
            string observaciones,
            string estado,
            bool versionAnterior,
            string fechaConcertacion,
            string fechaSeguimiento1,
            string fechaSeguimiento2,
            string fechaSeguimiento3,
            string fechaCalificacion,
            string fechaCalificacion2)
        {
            ValidarFormulario(evaluacion, codEvaluacionClase, codEvaluacionTipo,
                codEvaluacionInterpretacion, fechaIni, fechaFin, fechaCierre, observaciones, fechaConcertacion,
                fechaSeguimiento1, fechaSeguimiento2, fechaSeguimiento3, fechaCalificacion, fechaCalificacion2);
            ValidarEvaluacionXAnio(Convert.ToDecimal(codEvaluacionClase), Convert.ToDecimal(codEvaluacionTipo), Fecha.ParseFecha(fechaIni), Convert.ToDecimal(codEvaluacion));
            // Nullable locals are assigned to the model unconditionally, so a date left blank
            // clears the stored value instead of keeping it.
            DateTime? oFConcertacion = null;
            DateTime? oFSeguimiento1 = null;
            DateTime? oFSeguimiento2 = null;
            DateTime? oFSeguimiento3 = null;
            DateTime? oFCalificacion = null;
            DateTime? oFCalificacion2 = null;
            if (Validar.EsFecha(fechaConcertacion)) oFConcertacion = Fecha.ParseFecha(fechaConcertacion);
            if (Validar.EsFecha(fechaSeguimiento1)) oFSeguimiento1 = Fecha.ParseFecha(fechaSeguimiento1);
            if (Validar.EsFecha(fechaSeguimiento2)) oFSeguimiento2 = Fecha.ParseFecha(fechaSeguimiento2);
            if (Validar.EsFecha(fechaSeguimiento3)) oFSeguimiento3 = Fecha.ParseFecha(fechaSeguimiento3);
            if (Validar.EsFecha(fechaCalificacion)) oFCalificacion = Fecha.ParseFecha(fechaCalificacion);
            if (Validar.EsFecha(fechaCalificacion2)) oFCalificacion2 = Fecha.ParseFecha(fechaCalificacion2);
            var item = new Evaluacion_MED();
            item.CODEVALUACION = Convert.ToDecimal(codEvaluacion);
            item.CODEVALUACIONCLASE = Convert.ToDecimal(codEvaluacionClase);
            item.CODEVALUACIONTIPO = Convert.ToDecimal(codEvaluacionTipo);
            item.CODEVALUACIONINTERPRETACION = Convert.ToDecimal(codEvaluacionInterpretacion);
            item.EVALUACION = evaluacion;
            item.FECHAINI = Fecha.ParseFecha(fechaIni);
            item.FECHAFIN = Fecha.ParseFecha(fechaFin);
            item.FECHACIERRE = Fecha.ParseFecha(fechaCierre);
            item.OBS = observaciones;
            item.ESTADO = estado;
            item.FECHACONCERTACION = oFConcertacion;
            item.FECHASEGUIMIENTO1 = oFSeguimiento1;
            item.FECHASEGUIMIENTO2 = oFSeguimiento2;
            item.FECHASEGUIMIENTO3 = oFSeguimiento3;
            item.FECHACALIFICACION = oFCalificacion;
            item.FECHACALIFICACION2 = oFCalificacion2;
            item.ESVERSIONANTERIOR = versionAnterior ? "S" : "N";
            bdEvaluacion.Actualizar(item);
        }

        /// <summary>
        /// Rejects a second evaluation with the same class, type and start year. A codEvaluacion of
        /// 0, as on insert, excludes nothing, while updates pass their own code.
        /// </summary>
        private void ValidarEvaluacionXAnio(decimal codEvaluacionClase, decimal codEvaluacionTipo, DateTime fechaIni, decimal codEvaluacion = 0)
        {
            var existeEvaluacion = bdEvaluacion.ExisteEvaluacionXAnio(codEvaluacionClase, codEvaluacionTipo, fechaIni.Year, codEvaluacion);
            if (existeEvaluacion)
                throw new ApplicationException($"Ya existe un proceso de evaluación del año {fechaIni.Year} para la clase y tipo seleccionados");
        }

        /// <summary>
        /// Rejects a start-to-end range that overlaps another evaluation of the same class and
        /// type; updates pass their own code so they are not compared with themselves.
        /// </summary>
        private void ValidarEvaluacionxPeriodo(decimal codEvaluacionClase, decimal codEvaluacionTipo, DateTime fechaIni, DateTime fechaFin, decimal codEvaluacion = 0)
        {
            var existeEvaluacion = bdEvaluacion.ExisteEvaluacionxPeriodo(codEvaluacionClase, codEvaluacionTipo, fechaIni, fechaFin, codEvaluacion);
            // Any non-null result from the lookup counts as a conflicting evaluation.
            if (existeEvaluacion != null)
                throw new ApplicationException("Las fechas seleccionadas se cruzan con un proceso de evaluación ya existente para la misma clase y tipo. Por favor verifique el rango de fechas.");
        }
        #endregion

        public decimal ObtenerCodEvaluacionClase(decimal codEvaluacion)
        {
            return bdEvaluacion.ObtieneClaseEvaluacion(codEvaluacion);
        }

        public decimal ObtenerCodEvaluacionTipo(decimal codEvaluacion)
        {
            return bdEvaluacion.ObtieneTipoEvaluacion(codEvaluacion);
        }

        #region Seleccionar Evaluacion
        /// <summary>
        /// Loads one evaluation header into the public properties and sets Existe.
        /// </summary>
        public void Seleccionar(decimal codEvaluacion)
        {
            bdEvaluacion.Seleccionar(codEvaluacion);
            EvaluacionDs.Evaluacion_TEDDataTable tTabla = (EvaluacionDs.Evaluacion_TEDDataTable)bdEvaluacion.DataSource;
            Existe = tTabla.Rows.Count > 0;
            if (Existe)
            {
                EvaluacionDs.Evaluacion_TEDRow tRegistro = (EvaluacionDs.Evaluacion_TEDRow)tTabla.Rows[0];
                Evaluacion = tRegistro.Evaluacion;
                FechaIni = tRegistro.FechaIni;
                FechaFin = tRegistro.FechaFin;
                FechaCierre = tRegistro.FechaCierre;
                // A null grading date leaves FechaCalificacion at its previous value, which after
                // earlier calls may belong to another evaluation.
                if (!tRegistro.IsFechaCalificacionNull())
                    FechaCalificacion = tRegistro.FechaCalificacion;
                CodEvaluacionClase = tRegistro.CodEvaluacionClase;
                CodEvaluacionTipo = tRegistro.CodEvaluacionTipo;
            }
        }

        /// <summary>
        /// Builds notices for the milestones already reached, keyed by column name: concertación,
        /// two follow-ups and grading. A milestone that is unset or still in the future produces no
        /// entry.
        /// </summary>
        public Dictionary<string, string> MensajesFechasEvaluacion(decimal codEvaluacion)
        {
            var msg = new Dictionary<string, string>();
            bdEvaluacion.Seleccionar(codEvaluacion);
            EvaluacionDs.Evaluacion_TEDDataTable tTabla = (EvaluacionDs.Evaluacion_TEDDataTable)bdEvaluacion.DataSource;
            // An unknown evaluation returns an empty dictionary rather than throwing.
            if (tTabla.Rows.Count == 0) return msg;
            EvaluacionDs.Evaluacion_TEDRow tRegistro = (EvaluacionDs.Evaluacion_TEDRow)tTabla.Rows[0];
            if (!tRegistro.IsFechaConcertacionNull())
            {
                // Compared with the current local time including the hour, so on the milestone day
                // itself the notice appears once the stored time has passed.
                if (DateTime.Now >= tRegistro.FechaConcertacion)
                    msg.Add("FECHACONCERTACION", "A partir del " + tRegistro.FechaConcertacion.ToShortDateString() + " inicio el proceso de concertación");
            }
            if (!tRegistro.IsFechaSeguimiento1Null())
            {
                if (DateTime.Now >= tRegistro.FechaSeguimiento1)
                    msg.Add("FECHASEGUIMIENTO1", "A partir del " + tRegistro.FechaSeguimiento1.ToShortDateString() + " inicio el primer seguimiento del proceso");
            }
            if (!tRegistro.IsFechaSeguimiento2Null())
            {
                if (DateTime.Now >= tRegistro.FechaSeguimiento2)
                    msg.Add("FECHASEGUIMIENTO2", "A partir del " + tRegistro.FechaSeguimiento2.ToShortDateString() + " inicio el segundo seguimiento del proceso");
            }
            if (!tRegistro.IsFechaCalificacionNull())
            {
                if (DateTime.Now >= tRegistro.FechaCalificacion)
                    msg.Add("FECHACALIFICACION", "A partir del " + tRegistro.FechaCalificacion.ToShortDateString() + " inicio la calificación del proceso");
            }
            return msg;
        }
        #endregion
        #region Cargar Grid, Filtro Y Eliminar
        /// <summary>
        /// Returns the query command for filtering an evaluation's assigned employees by employee
        /// and motive; execution is left to the caller.
        /// </summary>
        public IDbCommand CargarFiltro(decimal CodEvaluacion, decimal CodEmpleado,decimal MotivoEva)
        {
            EvaluacionEmpleado2BD bead2 = new EvaluacionEmpleado2BD(Motor);
            return bead2.CargarFiltro(CodEvaluacion, CodEmpleado, MotivoEva);
        }

        /// <summary>
        /// Returns the listing command for evaluations filtered by code, class, type and a from/to
        /// range passed as text.
        /// </summary>
        public IDbCommand CargarGrid(decimal CodEvaluacion, decimal CodEvaluacionClase, decimal CodEvaluacionTipo, string Desde, string Hasta)
        {
            EvaluacionBD be = new EvaluacionBD(Motor);

            return be.CargarGrid(CodEvaluacion, CodEvaluacionClase, CodEvaluacionTipo, Desde, Hasta);
        }



        /// <summary>
        /// The code arrives as text and is parsed with decimal.Parse, so non-numeric input throws
        /// FormatException before any delete.
        /// </summary>
        public void Eliminar(String sCodEvaluacion)
        {
            EvaluacionBD be = new EvaluacionBD(Motor);
            be.Borrar(decimal.Parse(sCodEvaluacion));
        }
        #endregion

        /// <summary>
        /// Full header model, used by ReversarEvaluacion to read class, type and ESTADO.
        /// </summary>
        public Evaluacion_MED SeleccionarModelo(decimal codEvaluacion)
        {
            return bdEvaluacion.SeleccionarModelo(codEvaluacion);
        }

        /// <summary>
        /// Validator for the 14-argument model-based Insertar and Actualizar. Each check throws
        /// immediately. End must not pass closing, and every optional date, including follow-ups
        /// and grading, must lie within start and end inclusive.
        /// </summary>
        private void ValidarFormulario(string evaluacion, string codEvaluacionClase, string codEvaluacionTipo,
            string codEvaluacionInterpretacion, string fechaIni, string fechaFin, string fechaCierre, string observaciones,
            string fechaConcertacion, string fechaSeguimiento1, string fechaSeguimiento2, string fechaSeguimiento3, string fechaCalificacion, string fechaCalificacion2)
        {
            if (string.IsNullOrWhiteSpace(evaluacion))
                throw new ApplicationException("Debe ingresar la Descripcion para la evaluación");
            if (string.IsNullOrWhiteSpace(codEvaluacionClase))
                throw new ApplicationException("Debe escoger un Tipo de clase evaluación");
            if (string.IsNullOrWhiteSpace(codEvaluacionTipo))
                throw new ApplicationException("Debe escoger un Tipo de evaluación");
            if (string.IsNullOrWhiteSpace(codEvaluacionInterpretacion))
                throw new ApplicationException("Debe escoger un Tipo de Interpretacion");
            if (!Validar.EsFecha(fechaIni))
                throw new ApplicationException("La Fecha Inicial no es válida");
            if (!string.IsNullOrWhiteSpace(fechaConcertacion) && !Validar.EsFecha(fechaConcertacion))
                throw new ApplicationException("La Fecha de concertación no es válida");
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento1) && !Validar.EsFecha(fechaSeguimiento1))
                throw new ApplicationException("La Fecha de seguimiento 1 no es válida");
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento2) && !Validar.EsFecha(fechaSeguimiento2))
                throw new ApplicationException("La Fecha de seguimiento 2 no es válida");
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento3) && !Validar.EsFecha(fechaSeguimiento3))
                throw new ApplicationException("La Fecha de seguimiento 3 no es válida");
            if (!string.IsNullOrWhiteSpace(fechaCalificacion) && !Validar.EsFecha(fechaCalificacion))
                throw new ApplicationException("La Fecha de calificación no es válida");
            if (!string.IsNullOrWhiteSpace(fechaCalificacion2) && !Validar.EsFecha(fechaCalificacion2))
                throw new ApplicationException("La Fecha de calificación II no es válida");
            if (!Validar.EsFecha(fechaFin))
                throw new ApplicationException("La Fecha Final no es válida");
            if (!Validar.EsFecha(fechaCierre))
                throw new ApplicationException("La Fecha de Cierre no es válida");
            // Throws NullReferenceException if observaciones is null.
            if (observaciones.Length > 500)
                throw new ApplicationException("La longitud de la observación excede los 500 caracteres");

            DateTime dIni = Fecha.ParseFecha(fechaIni);
            DateTime dFin = Fecha.ParseFecha(fechaFin);
            DateTime dCierr = Fecha.ParseFecha(fechaCierre);

            if (dIni > dFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final del proceso");
            // Checked before the optional dates, so the end-versus-closing error takes priority
            // here, unlike the 13-argument validator.
            if (dFin > dCierr)
                throw new ApplicationException("La fecha final debe ser menor a la fecha cierre del proceso");

            if (!string.IsNullOrWhiteSpace(fechaConcertacion) &&
                    (dIni > Fecha.ParseFecha(fechaConcertacion)
                    || Fecha.ParseFecha(fechaConcertacion) > dFin
                    ))
                throw new ApplicationException("La fecha de concertación debe estar entre la fecha inicial y la fecha final del proceso");

            if (!string.IsNullOrWhiteSpace(fechaSeguimiento1) &&
 (dIni > Fecha.ParseFecha(fechaSeguimiento1)
 || Fecha.ParseFecha(fechaSeguimiento1) > dFin
 ))
                throw new ApplicationException("La primer fecha de seguimiento debe estar entre la fecha inicial y la fecha final del proceso");

            if (!string.IsNullOrWhiteSpace(fechaSeguimiento2) &&
 (dIni > Fecha.ParseFecha(fechaSeguimiento2)
 || Fecha.ParseFecha(fechaSeguimiento2) > dFin
 ))
                throw new ApplicationException("La segunda fecha de seguimiento debe estar entre la fecha inicial y la fecha final del proceso");

            if (!string.IsNullOrWhiteSpace(fechaSeguimiento3) &&
 (dIni > Fecha.ParseFecha(fechaSeguimiento3)
 || Fecha.ParseFecha(fechaSeguimiento3) > dFin
 ))
                throw new ApplicationException("La tercer fecha de seguimiento debe estar entre la fecha inicial y la fecha final del proceso");

            if (!string.IsNullOrWhiteSpace(fechaCalificacion) &&
  (dIni > Fecha.ParseFecha(fechaCalificacion)
  || Fecha.ParseFecha(fechaCalificacion) > dFin
  ))
                throw new ApplicationException("La primer fecha de calificación debe estar entre la fecha inicial y la fecha final del proceso");

            if (!string.IsNullOrWhiteSpace(fechaCalificacion2) &&
 (dIni > Fecha.ParseFecha(fechaCalificacion2)
 || Fecha.ParseFecha(fechaCalificacion2) > dFin
 ))
                throw new ApplicationException("La segunda fecha de calificación debe estar entre la fecha inicial y la fecha final del proceso");
        }

        /// <summary>
        /// Pass-through to the criteria lookup with seven outputs, which adds the cargo-nivel list
        /// to the six values the assignment reads.
        /// </summary>
        public void ObtenerCriteriosEvaluacion(decimal codEvaluacionClase,decimal codEvaluacionTipo,ref string nivelContratacionLista,
            ref string cargoTipoLista,
            ref decimal tiempoServicio,
            ref string gradoLista,
           ref int codEvaluacionMotivo,
            ref string esquemaLista, ref string codCargoNivelLista
           )
        {
            bdEvaluacion.ObtenerCriterios(codEvaluacionClase, codEvaluacionTipo, ref nivelContratacionLista,
                    ref cargoTipoLista,
                    ref tiempoServicio,
                    ref gradoLista,
                    ref codEvaluacionMotivo,
                    ref esquemaLista,ref codCargoNivelLista);
        }

        /// <summary>
        /// Creates a Rama Judicial evaluation with up to four follow-up dates and one grading date.
        /// It validates with the dedicated validator and rejects overlapping periods of the same
        /// class and type. Concertación is not checked by that validator, so an invalid
        /// concertación string is stored as null.
        /// </summary>
        public void InsertarTipoRamaJudicial(string evaluacion,
        string codEvaluacionClase,
        string codEvaluacionTipo,
        string codEvaluacionInterpretacion,
        string fechaIni,
        string fechaFin,
        string fechaCierre,
        string observaciones,
        string estado,
        bool versionAnterior,
        string fechaConcertacion,
        string fechaSeguimiento1,
        string fechaSeguimiento2,
        string fechaSeguimiento3,
        string fechaSeguimiento4,
        string fechaCalificacion)
        {
            ValidarTipoRamaJudicial(evaluacion, codEvaluacionClase, codEvaluacionTipo,
                codEvaluacionInterpretacion, fechaIni, fechaFin, fechaCierre, observaciones, fechaConcertacion,
                fechaSeguimiento1, fechaSeguimiento2, fechaSeguimiento3, fechaSeguimiento4 ,fechaCalificacion);
           // The period-overlap rule, not the per-year rule, applies to every Rama Judicial
           // insert.
           ValidarEvaluacionxPeriodo(Convert.ToDecimal(codEvaluacionClase), Convert.ToDecimal(codEvaluacionTipo), Fecha.ParseFecha(fechaIni), Fecha.ParseFecha(fechaFin));

            DateTime? oFConcertacion = null;
            DateTime? oFSeguimiento1 = null;
            DateTime? oFSeguimiento2 = null;
            DateTime? oFSeguimiento3 = null;
            DateTime? oFSeguimiento4 = null;
            DateTime? oFCalificacion = null;
            // Dates that fail Validar.EsFecha stay null in the model, which is the only way blank
            // optional inputs reach the database.
            if (Validar.EsFecha(fechaConcertacion)) oFConcertacion = Fecha.ParseFecha(fechaConcertacion);
            if (Validar.EsFecha(fechaSeguimiento1)) oFSeguimiento1 = Fecha.ParseFecha(fechaSeguimiento1);
            if (Validar.EsFecha(fechaSeguimiento2)) oFSeguimiento2 = Fecha.ParseFecha(fechaSeguimiento2);
            if (Validar.EsFecha(fechaSeguimiento3)) oFSeguimiento3 = Fecha.ParseFecha(fechaSeguimiento3);
            if (Validar.EsFecha(fechaSeguimiento4)) oFSeguimiento4 = Fecha.ParseFecha(fechaSeguimiento4);
            if (Validar.EsFecha(fechaCalificacion)) oFCalificacion = Fecha.ParseFecha(fechaCalificacion);
            var item = new Evaluacion_MED();
            item.CODEVALUACION = decimal.Parse(Motor.ValorSecuencia("Evaluacion_TED").ToString());
            item.CODEVALUACIONCLASE = Convert.ToDecimal(codEvaluacionClase);
            item.CODEVALUACIONTIPO = Convert.ToDecimal(codEvaluacionTipo);
            item.CODEVALUACIONINTERPRETACION = Convert.ToDecimal(codEvaluacionInterpretacion);
            item.EVALUACION = evaluacion;
            item.FECHAINI = Fecha.ParseFecha(fechaIni);
            item.FECHAFIN = Fecha.ParseFecha(fechaFin);
            item.FECHACIERRE = Fecha.ParseFecha(fechaCierre);
            item.OBS = observaciones;
            item.ESTADO = estado;
            item.FECHACONCERTACION = oFConcertacion;
            item.FECHASEGUIMIENTO1 = oFSeguimiento1;
            item.FECHASEGUIMIENTO2 = oFSeguimiento2;
            item.FECHASEGUIMIENTO3 = oFSeguimiento3;
            item.FECHASEGUIMIENTO4 = oFSeguimiento4;
            item.FECHACALIFICACION = oFCalificacion;
            item.ESVERSIONANTERIOR = versionAnterior ? "S" : "N";
            bdEvaluacion.Insertar(item);
        }

        /// <summary>
        /// Updates a Rama Judicial evaluation with the same validation as insert but without any
        /// overlap check, and writes through the dedicated ActualizarTipoRamaJudicial data call.
        /// </summary>
        public void ActualizarTipoRamaJudicial(
            string codEvaluacion,
            string evaluacion,
            string codEvaluacionClase,
            string codEvaluacionTipo,
            string codEvaluacionInterpretacion,
            string fechaIni,
            string fechaFin,
            string fechaCierre,
            string observaciones,
            string estado,
            bool versionAnterior,
            string fechaConcertacion,
            string fechaSeguimiento1,
            string fechaSeguimiento2,
            string fechaSeguimiento3,
            string fechaSeguimiento4,
            string fechaCalificacion)// Valido y actualizo
        {
            ValidarTipoRamaJudicial(evaluacion, codEvaluacionClase, codEvaluacionTipo,
                codEvaluacionInterpretacion, fechaIni, fechaFin, fechaCierre, observaciones, fechaConcertacion,
                fechaSeguimiento1, fechaSeguimiento2, fechaSeguimiento3, fechaSeguimiento4, fechaCalificacion);

            DateTime? oFConcertacion = null;
            DateTime? oFSeguimiento1 = null;
            DateTime? oFSeguimiento2 = null;
            DateTime? oFSeguimiento3 = null;
            DateTime? oFSeguimiento4 = null;
            DateTime? oFCalificacion = null;
            if (Validar.EsFecha(fechaConcertacion)) oFConcertacion = Fecha.ParseFecha(fechaConcertacion);
            if (Validar.EsFecha(fechaSeguimiento1)) oFSeguimiento1 = Fecha.ParseFecha(fechaSeguimiento1);
            if (Validar.EsFecha(fechaSeguimiento2)) oFSeguimiento2 = Fecha.ParseFecha(fechaSeguimiento2);
            if (Validar.EsFecha(fechaSeguimiento3)) oFSeguimiento3 = Fecha.ParseFecha(fechaSeguimiento3);
            if (Validar.EsFecha(fechaSeguimiento4)) oFSeguimiento4 = Fecha.ParseFecha(fechaSeguimiento4);
            if (Validar.EsFecha(fechaCalificacion)) oFCalificacion = Fecha.ParseFecha(fechaCalificacion);
            var item = new Evaluacion_MED();
            item.CODEVALUACION = Convert.ToDecimal(codEvaluacion);
            item.CODEVALUACIONCLASE = Convert.ToDecimal(codEvaluacionClase);
            item.CODEVALUACIONTIPO = Convert.ToDecimal(codEvaluacionTipo);
            item.CODEVALUACIONINTERPRETACION = Convert.ToDecimal(codEvaluacionInterpretacion);
            item.EVALUACION = evaluacion;
            item.FECHAINI = Fecha.ParseFecha(fechaIni);
            item.FECHAFIN = Fecha.ParseFecha(fechaFin);
            item.FECHACIERRE = Fecha.ParseFecha(fechaCierre);
            item.OBS = observaciones;
            item.ESTADO = estado;
            item.FECHACONCERTACION = oFConcertacion;
            item.FECHASEGUIMIENTO1 = oFSeguimiento1;
            item.FECHASEGUIMIENTO2 = oFSeguimiento2;
            item.FECHASEGUIMIENTO3 = oFSeguimiento3;
            item.FECHASEGUIMIENTO4 = oFSeguimiento4;
            item.FECHACALIFICACION = oFCalificacion;
            item.ESVERSIONANTERIOR = versionAnterior ? "S" : "N";
            bdEvaluacion.ActualizarTipoRamaJudicial(item);
        }


        /// <summary>
        /// Validator for Rama Judicial evaluations. Start must not pass end or closing, and end
        /// must not pass closing. The ordering rules for follow-ups and grading apply only when all
        /// four follow-up dates are filled, so leaving any one blank skips them and the grading
        /// check.
        /// </summary>
        private void ValidarTipoRamaJudicial(string evaluacion, string codEvaluacionClase, string codEvaluacionTipo,
            string codEvaluacionInterpretacion, string fechaIni, string fechaFin, string fechaCierre, string observaciones,
            string fechaConcertacion, string fechaSeguimiento1, string fechaSeguimiento2, string fechaSeguimiento3, string fechaSeguimiento4, string fechaCalificacion)
        {
            if (string.IsNullOrWhiteSpace(evaluacion))
                throw new ApplicationException("Debe ingresar la Descripcion para la evaluación");
            if (string.IsNullOrWhiteSpace(codEvaluacionClase))
                throw new ApplicationException("Debe escoger un Tipo de clase evaluación");
            if (string.IsNullOrWhiteSpace(codEvaluacionTipo))
                throw new ApplicationException("Debe escoger un Tipo de evaluación");
            if (string.IsNullOrWhiteSpace(codEvaluacionInterpretacion))
                throw new ApplicationException("Debe escoger un Tipo de Interpretacion");
            if (!Validar.EsFecha(fechaIni))
                throw new ApplicationException("La Fecha Inicial no es válida");
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento1) && !Validar.EsFecha(fechaSeguimiento1))
                throw new ApplicationException("La Fecha de seguimiento 1 no es válida");
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento2) && !Validar.EsFecha(fechaSeguimiento2))
                throw new ApplicationException("La Fecha de seguimiento 2 no es válida");
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento3) && !Validar.EsFecha(fechaSeguimiento3))
                throw new ApplicationException("La Fecha de seguimiento 3 no es válida");
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento4) && !Validar.EsFecha(fechaSeguimiento4))
                throw new ApplicationException("La Fecha de seguimiento 4 no es válida");
            if (!string.IsNullOrWhiteSpace(fechaCalificacion) && !Validar.EsFecha(fechaCalificacion))
                throw new ApplicationException("La Fecha de calificación no es válida");
            if (!Validar.EsFecha(fechaFin))
                throw new ApplicationException("La Fecha Final no es válida");
            if (!Validar.EsFecha(fechaCierre))
                throw new ApplicationException("La Fecha de Cierre no es válida");
            // Throws NullReferenceException if observaciones is null.
            if (observaciones.Length > 500)
                throw new ApplicationException("La longitud de la observación excede los 500 caracteres");

            DateTime dIni = Fecha.ParseFecha(fechaIni);
            DateTime dFin = Fecha.ParseFecha(fechaFin);
            DateTime dCierr = Fecha.ParseFecha(fechaCierre);

            if (dIni > dFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final del proceso");
            if (dIni > dCierr)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha cierre del proceso");
            if (dFin > dCierr)
                throw new ApplicationException("La  fecha final debe ser menor a la fecha cierre del proceso");
            // The format checks inside repeat the ones above and cannot fail here, because
            // non-blank invalid dates were already rejected.
            if (!string.IsNullOrWhiteSpace(fechaSeguimiento1) && !string.IsNullOrWhiteSpace(fechaSeguimiento2) && !string.IsNullOrWhiteSpace(fechaSeguimiento3) && !string.IsNullOrWhiteSpace(fechaSeguimiento4))
            {
                if (!Validar.EsFecha(fechaSeguimiento1))
                    throw new ApplicationException("La Fecha de seguimiento 1 no es válida");
                if (!Validar.EsFecha(fechaSeguimiento2))
                    throw new ApplicationException("La Fecha de seguimiento 2 no es válida");
                if (!Validar.EsFecha(fechaSeguimiento3))
                    throw new ApplicationException("La Fecha de seguimiento 3 no es válida");
                if (!Validar.EsFecha(fechaSeguimiento4))
                    throw new ApplicationException("La Fecha de seguimiento 4 no es válida");

                DateTime dFechaseguimiento1 = Fecha.ParseFecha(fechaSeguimiento1);
                DateTime dFechaseguimiento2 = Fecha.ParseFecha(fechaSeguimiento2);
                DateTime dFechaseguimiento3 = Fecha.ParseFecha(fechaSeguimiento3);
                DateTime dFechaseguimiento4 = Fecha.ParseFecha(fechaSeguimiento4);
                if (dIni > dFechaseguimiento1 || dFechaseguimiento1 > dFin)
                    throw new ApplicationException("La fecha de seguimiento 1 debe estar entre la fecha inicial y la fecha final del proceso");
                if (dIni > dFechaseguimiento2 || dFechaseguimiento2 > dFin)
                    throw new ApplicationException("La fecha de seguimiento 2 debe estar entre la fecha inicial y la fecha final del proceso");
                if (dIni > dFechaseguimiento3 || dFechaseguimiento3 > dFin)
                    throw new ApplicationException("La fecha de seguimiento 3 debe estar entre la fecha inicial y la fecha final del proceso");
                if (dIni > dFechaseguimiento4 || dFechaseguimiento4 > dFin)
                    throw new ApplicationException("La fecha de seguimiento 4 debe estar entre la fecha inicial y la fecha final del proceso");
                // Together these require start ≤ follow-up 1 ≤ 2 ≤ 3 ≤ 4 ≤ end. For example,
                // follow-ups at months 3, 6, 9 and 12 pass, while swapping 2 and 3 fails on
                // follow-up 2.
                if (dIni > dFechaseguimiento1 || dFechaseguimiento1 > dFechaseguimiento2)
                    throw new ApplicationException("La fecha de seguimiento 1 debe estar entre la fecha inicial y la fecha seguimiento 2");
                if (dFechaseguimiento1 > dFechaseguimiento2 || dFechaseguimiento2 > dFechaseguimiento3)
                    throw new ApplicationException("La fecha de seguimiento 2 debe estar entre la fecha seguimiento 1 y la fecha seguimiento 3");
                if (dFechaseguimiento2 > dFechaseguimiento3 || dFechaseguimiento3 > dFechaseguimiento4)
                    throw new ApplicationException("La fecha de seguimiento 3 debe estar entre la fecha seguimiento 2 y la fecha seguimiento 4");
                if (dFechaseguimiento3 > dFechaseguimiento4 || dFechaseguimiento4 > dFin)
                    throw new ApplicationException("La fecha de seguimiento 4 debe estar entre la fecha seguimiento 3 y la fecha fin");
                if (!string.IsNullOrWhiteSpace(fechaCalificacion))
                {
                    if (!Validar.EsFecha(fechaCalificacion))
                        throw new ApplicationException("La fecha de califiación no es válida");
                    DateTime dFechaCalificacion = Fecha.ParseFecha(fechaCalificacion);
                    // Grading must fall between follow-up 4 and closing inclusive, so with
                    // follow-up 4 equal to the end date it may land on that day.
                    if (dFechaseguimiento4 > dFechaCalificacion || dFechaCalificacion > dCierr)
                        throw new ApplicationException("La fecha de califiación debe estar entre la fecha seguimiento 4 y la fecha cierre");
                }
            }

        }

        /// <summary>
        /// Returns the stored period, closing month and follow-up flag for a class and type;
        /// CalculoPeriodoRamaJudicial uses all three.
        /// </summary>
        public RamaJudicialConfiguracion_MED SeleccionarModeloRamaJudicial(decimal codEvaluacionClase, decimal codEvaluacionTipo)
        {
            return bdEvaluacion.SeleccionarModeloRamaJudicial(codEvaluacionClase, codEvaluacionTipo);
        }

        /// <summary>
        /// Proposes the dates for a new Rama Judicial evaluation. Four follow-ups fall at the ends
        /// of consecutive 3- or 6-month blocks from the start month, the end equals the fourth, and
        /// closing is the last day of the configured month in the year after the end. For example,
        /// a mid-February start with a quarterly period gives the ends of April, July, October and
        /// the following January.
        /// </summary>
        public IntervalosMeses CalculoPeriodoRamaJudicial(string fechaInicio, string codClaseRamaJudicial, string codEvaluacionTipo)
        {
            var criterios=SeleccionarModeloRamaJudicial(Convert.ToDecimal(codClaseRamaJudicial), Convert.ToDecimal(codEvaluacionTipo));
            IntervalosMeses Intervalo = new IntervalosMeses();
            string fechaSeguimiento = string.Empty;
            DateTime oFechaIni = Fecha.ParseFecha(fechaInicio);
            // If the stored period matches neither constant, Seguimiento keeps the value
            // IntervalosMeses gives it, and every follow-up is computed from that.
            if (criterios.PERIODO == (decimal)Modelo.EDRamaJudicialConfig.PeriodoTrimestral)
                Intervalo.Seguimiento = 3;
            else if (criterios.PERIODO == (decimal)Modelo.EDRamaJudicialConfig.PeriodoSemestral)
                Intervalo.Seguimiento = 6;

            var intervaloSeguimiento = 0;
            // intervaloSeguimiento accumulates across the four calls, giving offsets of 3, 6, 9
            // and 12 months (or 6, 12, 18 and 24) from the first of the start month.
            fechaSeguimiento = CalculoFechaEvaluacion(ref intervaloSeguimiento, Intervalo.Seguimiento, oFechaIni);
            Intervalo.FechaSeguimiento1 = fechaSeguimiento;
            fechaSeguimiento = CalculoFechaEvaluacion(ref intervaloSeguimiento, Intervalo.Seguimiento, oFechaIni);
            Intervalo.FechaSeguimiento2 = fechaSeguimiento;
            fechaSeguimiento = CalculoFechaEvaluacion(ref intervaloSeguimiento, Intervalo.Seguimiento, oFechaIni);
            Intervalo.FechaSeguimiento3 = fechaSeguimiento;
            Intervalo.FechaSeguimiento4 = CalculoFechaEvaluacion(ref intervaloSeguimiento, Intervalo.Seguimiento, oFechaIni);

            //************ fecha fin periodo evaluacion
            Intervalo.FechaFin = Intervalo.FechaSeguimiento4;

            //*********fecha de cierre
            DateTime oFechaNueva;
            // A closing month outside 1 to 12 makes DaysInMonth and the DateTime constructor throw
            // ArgumentOutOfRangeException.
            int iMes = (int)criterios.MESCIERRE;

             
            // The end date is parsed back from its short string. An end in January of year Y+1
            // with closing month 3 gives the last day of March in Y+2.
            oFechaNueva = new DateTime(Fecha.ParseFecha(Intervalo.FechaFin).Year + 1, iMes, DateTime.DaysInMonth(Fecha.ParseFecha(Intervalo.FechaFin).Year + 1, iMes));
            fechaSeguimiento = oFechaNueva.ToShortDateString();

            Intervalo.FechaCierre = fechaSeguimiento;
            // The end and closing dates are already set, so they survive even when
            // MostrarSeguimiento blanks the follow-up dates.
            return MostrarSeguimiento(Intervalo, criterios.SEGUIMIENTOACTIVO);
        }

        /// <summary>
        /// Calcula los intervalos de seguimiento y calificación de la evaluación
        /// </summary>
        /// <param name="intervaloSeguimiento">llevo el intervalo de seguimiento con respecto a la fecha inicio </param>
        /// <param name="intervalo">Define el periodo de seguimiento tres o seis meses </param>
        /// <param name="oFechaInicio">Fecha inicio de la evaluación</param>
        /// <returns></returns>
        private string CalculoFechaEvaluacion(ref int intervaloSeguimiento, int intervalo, DateTime oFechaInicio)
        {
            DateTime oFecha;
            // Anchoring on day 1 before adding months, then stepping back a day, always lands on a
            // month's last day. Adding months to a 31st would instead clip to shorter months.
            oFecha = new DateTime(oFechaInicio.Year, oFechaInicio.Month, 1);
            // The caller's counter is advanced first, so the first call uses one full interval and
            // never returns the start month itself.
            intervaloSeguimiento = intervaloSeguimiento + intervalo;
            DateTime fechaSeguimiento = oFecha.AddMonths(intervaloSeguimiento).AddDays(-1);
            return fechaSeguimiento.ToShortDateString();
        }

        /// <summary>
        /// Deshabilita los campos de seguimiento según la bandera del tipo de seguimiento
        /// </summary>
        /// <param name="Intervalo">Representa el periodo de seguimiento</param>
        /// <param name="bandera">1: seguimiento activo</param>
        private IntervalosMeses MostrarSeguimiento(IntervalosMeses Intervalo, decimal bandera)
        {
            //Sin seguimiento activo se ocultan todas las fechas de seguimiento
            if (bandera != 1)
            {
                // Only the follow-ups are cleared; FechaFin was copied from the fourth follow-up
                // before this call and keeps its value.
                Intervalo.FechaSeguimiento1 = string.Empty;
                Intervalo.FechaSeguimiento2 = string.Empty;
                Intervalo.FechaSeguimiento3 = string.Empty;
                Intervalo.FechaSeguimiento4 = string.Empty;
            }
            return Intervalo;
        }
    }
}
