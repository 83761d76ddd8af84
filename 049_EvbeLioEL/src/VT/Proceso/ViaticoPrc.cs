using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.VT.Proceso
{
    /// <summary>
    /// Searches and flow of travel-allowance requests: the request list (Filtro), the history of a request's tasks (Visor),
    /// who may act on a task, and the immediate superior's approval. The tasks of a request are the rows of
    /// SOLICITUDVIATICOTAREA_TVT (state 'P' pending, 'A' approved, 'R' rejected).
    /// </summary>
    public class ViaticoPrc
    {
        private Motor _motor;

        /// <summary>Set by the employee portal (EvbeLio.EL): the user acts as an employee, never as an administrator.</summary>
        public bool EsHumanoEL { get; set; }

        public DataTable Filtro { get; private set; }
        public DataTable Visor { get; private set; }

        public ViaticoPrc(Motor motor)
        {
            _motor = motor;
        }

        private static object Valor(string texto)
        {
            return string.IsNullOrEmpty(texto) ? (object)DBNull.Value : texto;
        }

        private static object Fecha(string texto)
        {
            return string.IsNullOrEmpty(texto) ? (object)DBNull.Value : EVROLIN.HG.Comun.Fecha.ParseFecha(texto);
        }

        /// <summary>
        /// Requests that match the filled filters; codResponsable, when given, keeps only those with a pending task in his hands
        /// (the approver's list). Empty filters are left out of the search.
        /// </summary>
        private void Cargar(string codSolicitudViatico, string codEmpleado, string fechaIni, string fechaFin, string codTipoRubro,
            string codDependencia, string codProcesoTarea, string estado, string vigencia, object codResponsable)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT S.CODSOLICITUDVIATICO, S.CODEMPLEADO, E.EMPLEADO, S.FECHAINI, S.FECHAFIN, S.TOTALVIATICO, S.ESTADO, PT.PROCESOTAREA"
                    + " FROM SOLICITUDVIATICO_TVT S INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = S.CODEMPLEADO"
                    + " LEFT JOIN SOLICITUDVIATICOTAREA_TVT T ON T.CODSOLICITUDVIATICO = S.CODSOLICITUDVIATICO AND T.ESTADO = 'P'"
                    + " LEFT JOIN PROCESOTAREA_TVT PT ON PT.CODPROCESOTAREA = T.CODPROCESOTAREA"
                    + " LEFT JOIN VINCULACION_TPP V ON V.CODEMPLEADO = S.CODEMPLEADO AND V.ESTADO = 'A'"
                    + " LEFT JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION"
                    + " AND VD.VINCULACIONDET = (SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = V.NUMVINCULACION)"
                    + " WHERE (" + _motor.CrearParam(dc, "cod1", Valor(codSolicitudViatico)) + " IS NULL OR S.CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "cod2", Valor(codSolicitudViatico)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "emp1", Valor(codEmpleado)) + " IS NULL OR S.CODEMPLEADO = " + _motor.CrearParam(dc, "emp2", Valor(codEmpleado)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "ini1", Fecha(fechaIni)) + " IS NULL OR S.FECHAINI >= " + _motor.CrearParam(dc, "ini2", Fecha(fechaIni)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "fin1", Fecha(fechaFin)) + " IS NULL OR S.FECHAFIN <= " + _motor.CrearParam(dc, "fin2", Fecha(fechaFin)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "rub1", Valor(codTipoRubro)) + " IS NULL OR S.CODTIPORUBRO = " + _motor.CrearParam(dc, "rub2", Valor(codTipoRubro)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "dep1", Valor(codDependencia)) + " IS NULL OR VD.CODDEPENDENCIA = " + _motor.CrearParam(dc, "dep2", Valor(codDependencia)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "tar1", Valor(codProcesoTarea)) + " IS NULL OR T.CODPROCESOTAREA = " + _motor.CrearParam(dc, "tar2", Valor(codProcesoTarea)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "est1", Valor(estado)) + " IS NULL OR S.ESTADO = " + _motor.CrearParam(dc, "est2", Valor(estado)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "vig1", Valor(vigencia)) + " IS NULL OR " + _motor.Sql.Year("S.FECHAINI") + " = " + _motor.CrearParam(dc, "vig2", Valor(vigencia)) + ")"
                    + " AND (" + _motor.CrearParam(dc, "res1", codResponsable) + " IS NULL OR T.CODEMPLEADORESPONSABLE = " + _motor.CrearParam(dc, "res2", codResponsable) + ")"
                    + " ORDER BY S.CODSOLICITUDVIATICO DESC";
                Filtro = _motor.CargarDatosFiltro(dc);
            }
        }

        /// <summary>The requests with a task pending for the signed-in approver (codigoEmpleado).</summary>
        public void CargarFiltro(string codSolicitudViatico, string codEmpleado, string fechaIni, string fechaFin, string codTipoRubro,
            string codDependencia, string codProcesoTarea, string estado, string vigencia, decimal codigoEmpleado)
        {
            Cargar(codSolicitudViatico, codEmpleado, fechaIni, fechaFin, codTipoRubro, codDependencia, codProcesoTarea, estado, vigencia, codigoEmpleado);
        }

        /// <summary>The requests that match the filters, whoever holds them (the employee's own list passes his code).</summary>
        public void CargarFiltro1(string codSolicitudViatico, string codEmpleado, string fechaIni, string fechaFin, string codTipoRubro,
            string codDependencia, string codProcesoTarea, string estado, string vigencia)
        {
            Cargar(codSolicitudViatico, codEmpleado, fechaIni, fechaFin, codTipoRubro, codDependencia, codProcesoTarea, estado, vigencia, DBNull.Value);
        }

        /// <summary>The tasks of a request, oldest first, with who held each and what he decided.</summary>
        public void CargarVisor(decimal codSolicitudViatico)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT PT.PROCESOTAREA, E.EMPLEADO RESPONSABLE, T.FECHA, T.ESTADO, T.OBSERVACION, MR.MOTIVORECHAZO"
                    + " FROM SOLICITUDVIATICOTAREA_TVT T INNER JOIN PROCESOTAREA_TVT PT ON PT.CODPROCESOTAREA = T.CODPROCESOTAREA"
                    + " LEFT JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = T.CODEMPLEADORESPONSABLE LEFT JOIN MOTIVORECHAZO_TVT MR ON MR.CODMOTIVORECHAZO = T.CODMOTIVORECHAZO"
                    + " WHERE T.CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico) + " ORDER BY T.FECHA";
                Visor = _motor.CargarDatos(dc);
            }
        }

        /// <summary>
        /// Whether the signed-in employee holds the pending task of the request; with lanzarExcepcion a refusal is an
        /// ApplicationException that names the request, else it is false.
        /// </summary>
        public bool ValidarAccesoTarea(decimal codSolicitudViatico, TipoProcesoTarea tarea, bool lanzarExcepcion)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT COUNT(*) FROM SOLICITUDVIATICOTAREA_TVT WHERE CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico)
                    + " AND CODPROCESOTAREA = " + _motor.CrearParam(dc, "codProcesoTarea", (int)tarea)
                    + " AND CODEMPLEADORESPONSABLE = " + _motor.CrearParam(dc, "codEmpleado", Convert.ToDecimal(_motor.Certificado.Usuario))
                    + " AND ESTADO = 'P'";
                bool acceso = Convert.ToDecimal(_motor.LeerEscalar(dc, 0m)) > 0;
                if (!acceso && lanzarExcepcion)
                    throw new ApplicationException(string.Format("La solicitud {0} no tiene pendiente la tarea {1} a su cargo", codSolicitudViatico, tarea));
                return acceso;
            }
        }

        /// <summary>
        /// The immediate superior approves ("A") or rejects ("R", with a rejection reason) the pending revision task. A rejection
        /// closes the request (state 'R'); an approval leaves the legalisation task to the employee who asked.
        /// </summary>
        public void AprobarSolicitudJefeInmediato(decimal codSolicitudViatico, string observaciones, string aprobarRechazar, string codMotivoRechazo, decimal usuario)
        {
            ValidarAccesoTarea(codSolicitudViatico, TipoProcesoTarea.ValidacionSolicitudViaticoRevision, true);
            _motor.BeginTransaction();
            try
            {
                IDbConnection cn = _motor.Transaction.Connection;
                using (IDbCommand dc = _motor.CrearCommand(cn))
                {
                    dc.CommandText = "UPDATE SOLICITUDVIATICOTAREA_TVT SET ESTADO = " + _motor.CrearParam(dc, "estado", aprobarRechazar)
                        + ", OBSERVACION = " + _motor.CrearParam(dc, "observacion", observaciones)
                        + ", CODMOTIVORECHAZO = " + _motor.CrearParam(dc, "codMotivoRechazo", string.IsNullOrEmpty(codMotivoRechazo) ? (object)DBNull.Value : Convert.ToDecimal(codMotivoRechazo))
                        + ", FECHA = " + _motor.CrearParam(dc, "fecha", DateTime.Now)
                        + " WHERE CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico)
                        + " AND CODPROCESOTAREA = " + _motor.CrearParam(dc, "codProcesoTarea", (int)TipoProcesoTarea.ValidacionSolicitudViaticoRevision)
                        + " AND CODEMPLEADORESPONSABLE = " + _motor.CrearParam(dc, "usuario", usuario) + " AND ESTADO = 'P'";
                    _motor.EjecutarNoQuery(dc);
                }
                using (IDbCommand dc = _motor.CrearCommand(cn))
                {
                    if (aprobarRechazar == "R")
                        dc.CommandText = "UPDATE SOLICITUDVIATICO_TVT SET ESTADO = 'R' WHERE CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico);
                    else
                        dc.CommandText = "INSERT INTO SOLICITUDVIATICOTAREA_TVT (CODSOLICITUDVIATICO, CODPROCESOTAREA, CODEMPLEADORESPONSABLE, ESTADO, FECHA)"
                            + " SELECT CODSOLICITUDVIATICO, " + _motor.CrearParam(dc, "codProcesoTarea", (int)TipoProcesoTarea.Legalizacion) + ", CODEMPLEADO, 'P', "
                            + _motor.CrearParam(dc, "fecha", DateTime.Now) + " FROM SOLICITUDVIATICO_TVT WHERE CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico);
                    _motor.EjecutarNoQuery(dc);
                }
                _motor.CommitTransaction();
            }
            catch
            {
                _motor.RollbackTransaction();
                throw;
            }
        }
    }
}
