using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.TR.BD;

namespace EvbeLio.TR.Proceso
{
    /// <summary>
    /// Requests of the employee portal (TRAMITE_TTR) and the checks around them: whether the employee is still active, who heads
    /// a dependency or governs an employee, the steps of a request type, and the searches of the request lists.
    /// </summary>
    public class TramitePrc : TramiteBasePrc
    {
        public TramitePrc(Motor motor) : base(motor, false) { }

        public TramitePrc(Motor motor, bool accesoAFinalizacion) : base(motor, accesoAFinalizacion) { }

        /// <summary>An empty request row to fill in (CODTRAMITE, state, type...).</summary>
        public static TramiteDS.TRAMITE_TTRRow Tramite()
        {
            return new TramiteDS().TRAMITE_TTR.NewTRAMITE_TTRRow();
        }

        public TramiteTipoLsSel TramiteTipo(Motor motor)
        {
            return new TramiteTipoLsSel(motor);
        }

        /// <summary>Whether the employee has an active appointment (VINCULACION_TPP in state 'A').</summary>
        public bool ValidarEstadoEmpleado(decimal codEmpleado)
        {
            return Convert.ToDecimal(Escalar("SELECT COUNT(*) FROM VINCULACION_TPP WHERE CODEMPLEADO = {0} AND ESTADO = 'A'", 0m, "codEmpleado", codEmpleado)) > 0;
        }

        /// <summary>Dependency of an appointment's detail row.</summary>
        public string ObtenerDependencia(decimal numVinculacion, decimal vinculacionDet)
        {
            return Convert.ToString(Escalar("SELECT CODDEPENDENCIA FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = {0} AND VINCULACIONDET = {1}", string.Empty,
                "numVinculacion", numVinculacion, "vinculacionDet", vinculacionDet));
        }

        /// <summary>
        /// nivel when the signed-in employee heads the dependency at that level (1 immediate head, 2 the head above:
        /// JEFEDEPENDENCIA_TTR), else 0.
        /// </summary>
        public int EsJefe(string codDependencia, int nivel)
        {
            decimal cuenta = Convert.ToDecimal(Escalar("SELECT COUNT(*) FROM JEFEDEPENDENCIA_TTR WHERE CODDEPENDENCIA = {0} AND NIVEL = {1} AND CODEMPLEADO = {2}", 0m,
                "codDependencia", codDependencia, "nivel", nivel, "codEmpleado", Convert.ToDecimal(Motor.Certificado.Usuario)));
            return cuenta > 0 ? nivel : 0;
        }

        /// <summary>
        /// Level at which the employee governs others in the requests process (EMPLEADOGOBIERNA_TPP, TIPOPROCESO 'T'):
        /// 1 as CODEMPLEADOGOBIERNA, 2 as CODEMPLEADOGOBIERNA2, 0 when he governs no one.
        /// </summary>
        public int EsJefeXEmpleadoGobierna(decimal codEmpleado)
        {
            if (Convert.ToDecimal(Escalar("SELECT COUNT(*) FROM EMPLEADOGOBIERNA_TPP WHERE TIPOPROCESO = 'T' AND CODEMPLEADOGOBIERNA = {0}", 0m, "codEmpleado", codEmpleado)) > 0)
                return 1;
            if (Convert.ToDecimal(Escalar("SELECT COUNT(*) FROM EMPLEADOGOBIERNA_TPP WHERE TIPOPROCESO = 'T' AND CODEMPLEADOGOBIERNA2 = {0}", 0m, "codEmpleado", codEmpleado)) > 0)
                return 2;
            return 0;
        }

        /// <summary>Whether the request type goes from step pasoOrigen to step pasoDestino (TRAMITEPASOFLUJO_TTR).</summary>
        public bool ValidarPaso(decimal codTramiteTipo, int pasoOrigen, int pasoDestino)
        {
            return Convert.ToDecimal(Escalar("SELECT COUNT(*) FROM TRAMITEPASOFLUJO_TTR WHERE CODTRAMITETIPO = {0} AND CODTRAMITEPASO = {1} AND CODTRAMITEPASOSIGUIENTE = {2}", 0m,
                "codTramiteTipo", codTramiteTipo, "pasoOrigen", pasoOrigen, "pasoDestino", pasoDestino)) > 0;
        }

        /// <summary>Name of a state of a request type (TRAMITEESTADO_TTR).</summary>
        public string ObtenerEstado(decimal codTramiteEstado, decimal codTramiteTipo)
        {
            return Convert.ToString(Escalar("SELECT TRAMITEESTADO FROM TRAMITEESTADO_TTR WHERE CODTRAMITEESTADO = {0} AND CODTRAMITETIPO = {1}", string.Empty,
                "codTramiteEstado", codTramiteEstado, "codTramiteTipo", codTramiteTipo));
        }

        /// <summary>
        /// Withdraws a request: state 0 (a request never processed) removes it with its history; any other state is recorded as
        /// its final state.
        /// </summary>
        public void Eliminar(TramiteDS.TRAMITE_TTRRow tramite)
        {
            if (tramite.CODTRAMITEESTADO == 0)
            {
                Ejecutar("DELETE FROM TRAMITEEVOLUCION_TTR WHERE CODTRAMITE = {0}", "codTramite", tramite.CODTRAMITE);
                Ejecutar("DELETE FROM TRAMITE_TTR WHERE CODTRAMITE = {0}", "codTramite", tramite.CODTRAMITE);
            }
            else
                Ejecutar("UPDATE TRAMITE_TTR SET CODTRAMITEESTADO = {1} WHERE CODTRAMITE = {0}", "codTramite", tramite.CODTRAMITE, "codTramiteEstado", tramite.CODTRAMITEESTADO);
        }

        /// <summary>
        /// Incapacity requests (INCAPACIDAD_TTR joined to TRAMITE_TTR) of a type, absence sub-type ("0" or empty: all) and employee;
        /// codDependencia, when given, also lists the requests of the employees of that dependency and those below it.
        /// soloPendientes keeps those still waiting for a decision (state 1).
        /// The first columns are CODTRAMITE, CODTRAMITEESTADO and CODTRAMITEESTADOACTUAL (the grids hide them).
        /// </summary>
        public DataTable FiltrarIncapacidadXHEL(string codTramiteTipo, string codAusenciaSubTipo, string codEmpleado, bool soloPendientes, string codDependencia)
        {
            return Consultar("SELECT T.CODTRAMITE, T.CODTRAMITEESTADO, T.CODTRAMITEESTADO CODTRAMITEESTADOACTUAL, E.EMPLEADO, AST.AUSENCIASUBTIPO, I.FECHAINI, I.FECHAFIN, I.DIAS,"
                + " TE.TRAMITEESTADO FROM TRAMITE_TTR T INNER JOIN INCAPACIDAD_TTR I ON I.CODTRAMITE = T.CODTRAMITE INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = T.CODEMPLEADO"
                + " LEFT JOIN AUSENCIASUBTIPO_TSS AST ON AST.CODAUSENCIASUBTIPO = I.CODAUSENCIASUBTIPO"
                + " LEFT JOIN TRAMITEESTADO_TTR TE ON TE.CODTRAMITEESTADO = T.CODTRAMITEESTADO AND TE.CODTRAMITETIPO = T.CODTRAMITETIPO"
                + " WHERE T.CODTRAMITETIPO = {0} AND ({1} IS NULL OR I.CODAUSENCIASUBTIPO = {2})"
                + " AND ({3} IS NULL OR T.CODEMPLEADO = {4} OR EXISTS (SELECT 1 FROM VINCULACIONDET_TPP VD WHERE VD.CODEMPLEADO = T.CODEMPLEADO AND VD.TIPOREG = 2"
                + " AND VD.CODDEPENDENCIA LIKE {5}))"
                + " AND ({6} = 'N' OR T.CODTRAMITEESTADO = 1) ORDER BY T.CODTRAMITE DESC",
                "codTramiteTipo", Convert.ToDecimal(codTramiteTipo), "sub1", Nulo(codAusenciaSubTipo), "sub2", Nulo(codAusenciaSubTipo),
                "emp1", Nulo(codEmpleado), "emp2", Nulo(codEmpleado),
                "codDependencia", string.IsNullOrEmpty(codDependencia) ? (object)DBNull.Value : codDependencia + "%", "soloPendientes", soloPendientes ? "S" : "N");
        }

        /// <summary>
        /// Transfer requests (TRAMITETRASLADO_TTR) of a type, transfer type, employee and filing number (empty or "0": all).
        /// porDependencia lists those of the employees of codDependencia and below; porPaso keeps those waiting at step
        /// codTramitePaso for the head of level nivelJefe (codJefe through EMPLEADOGOBIERNA_TPP when given) and, when
        /// codTramiteEstado is not 0, in that state.
        /// The first columns are CODTRAMITE, CODTRAMITEESTADO and CODTRAMITEESTADOACTUAL (the grids hide them).
        /// </summary>
        public DataTable FiltrarTrasladoXHEL(decimal codTramiteTipo, object codTrasladoTipo, object codEmpleado, string radicadoNumero, bool porDependencia,
            string codDependencia, bool porPaso, decimal nivelJefe, decimal codJefe, int codTramitePaso, decimal codTramiteEstado)
        {
            return Consultar("SELECT T.CODTRAMITE, T.CODTRAMITEESTADO, T.CODTRAMITEESTADO CODTRAMITEESTADOACTUAL, TTS.RADICADONUMERO, E.EMPLEADO, TP.TRASLADOTIPO,"
                + " TTS.FECHACREACION, PA.TRAMITEPASO FROM TRAMITETRASLADO_TTR TTS INNER JOIN TRAMITE_TTR T ON T.CODTRAMITE = TTS.CODTRAMITE"
                + " INNER JOIN TRASLADOTIPO_TTR TP ON TP.CODTRASLADOTIPO = TTS.CODTRASLADOTIPO INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = T.CODEMPLEADO"
                + " LEFT JOIN TRAMITEPASO_TTR PA ON PA.CODTRAMITEPASO = T.CODTRAMITEPASO"
                + " WHERE T.CODTRAMITETIPO = {0} AND ({1} IS NULL OR TTS.CODTRASLADOTIPO = {2}) AND ({3} IS NULL OR T.CODEMPLEADO = {4})"
                + " AND ({5} IS NULL OR TTS.RADICADONUMERO = {6})"
                + " AND ({7} = 'N' OR EXISTS (SELECT 1 FROM VINCULACIONDET_TPP VD WHERE VD.CODEMPLEADO = T.CODEMPLEADO AND VD.TIPOREG = 2 AND VD.CODDEPENDENCIA LIKE {8}))"
                + " AND ({9} = 'N' OR (T.CODTRAMITEPASO = {10} AND ({11} = 0 OR EXISTS (SELECT 1 FROM EMPLEADOGOBIERNA_TPP EG WHERE EG.TIPOPROCESO = 'T'"
                + " AND EG.CODEMPLEADO = T.CODEMPLEADO AND ((" + "{12} = 1 AND EG.CODEMPLEADOGOBIERNA = {13}) OR ({14} = 2 AND EG.CODEMPLEADOGOBIERNA2 = {15}))))"
                + " AND ({16} = 0 OR T.CODTRAMITEESTADO = {17}))) ORDER BY T.CODTRAMITE DESC",
                "codTramiteTipo", codTramiteTipo, "tt1", Nulo(codTrasladoTipo), "tt2", Nulo(codTrasladoTipo), "emp1", Nulo(codEmpleado), "emp2", Nulo(codEmpleado),
                "rad1", Nulo(radicadoNumero), "rad2", Nulo(radicadoNumero), "porDependencia", porDependencia ? "S" : "N", "codDependencia", (codDependencia ?? "") + "%",
                "porPaso", porPaso ? "S" : "N", "codTramitePaso", codTramitePaso, "jefe0", codJefe, "nivel1", nivelJefe, "jefe1", codJefe, "nivel2", nivelJefe, "jefe2", codJefe,
                "est1", codTramiteEstado, "est2", codTramiteEstado);
        }

        /// <summary>The employee who filed the request.</summary>
        public decimal ObtenerEmpleadoXTramite(decimal codTramiteTipo, decimal codTramite)
        {
            return Convert.ToDecimal(Escalar("SELECT CODEMPLEADO FROM TRAMITE_TTR WHERE CODTRAMITE = {0} AND CODTRAMITETIPO = {1}", 0m,
                "codTramite", codTramite, "codTramiteTipo", codTramiteTipo));
        }

        /// <summary>The request row; ApplicationException when it does not exist.</summary>
        public TramiteDS.TRAMITE_TTRRow Seleccionar(decimal codTramite)
        {
            DataTable tabla = Consultar("SELECT CODTRAMITE, CODTRAMITETIPO, CODEMPLEADO, CODTRAMITEESTADO, CODTRAMITEPASO, FECHACREACION FROM TRAMITE_TTR WHERE CODTRAMITE = {0}",
                "codTramite", codTramite);
            if (tabla.Rows.Count == 0)
                throw new ApplicationException("No se encuentra el trámite " + codTramite);
            TramiteDS ds = new TramiteDS();
            ds.TRAMITE_TTR.ImportRow(tabla.Rows[0]);
            return (TramiteDS.TRAMITE_TTRRow)ds.TRAMITE_TTR.Rows[0];
        }

        /// <summary>The files of a request (code, name, format), without their content.</summary>
        public DataTable ObtenerArchivos(decimal codTramite)
        {
            return Consultar("SELECT CODDATODIGITALXTRAMITE, NOMBRE, FORMATO FROM DATODIGITALXTRAMITE_TTR WHERE CODTRAMITE = {0} ORDER BY CODDATODIGITALXTRAMITE",
                "codTramite", codTramite);
        }

        /// <summary>
        /// Adds an uploaded file to the transfer being edited; it is kept with the request when the transfer is saved
        /// (TramiteTrasladoPrc.Insertar / Actualizar). The format is the file's extension; longitud is the file's size; eliminado is
        /// the file's deleted flag ("N" for a new file).
        /// </summary>
        public void CargarArchivos(string nombre, byte[] archivo, int longitud, string formato, string eliminado, ref TramiteXTrasladoGeneral modelo)
        {
            if (archivo.Length != longitud)
                throw new ApplicationException("El archivo " + nombre + " no se cargó completo");
            DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow fila = DatoDigitalXTramitePrc.CrearModelo();
            fila.NOMBRE = nombre;
            fila.FORMATO = formato;
            fila.ARCHIVO = archivo;
            fila.ELIMINADO = eliminado;
            modelo.Archivos.Add(fila);
        }

        /// <summary>A filter value: empty, "0" or 0 mean no filter.</summary>
        private static object Nulo(object valor)
        {
            string texto = Convert.ToString(valor);
            return string.IsNullOrEmpty(texto) || texto == "0" ? DBNull.Value : valor;
        }
    }
}
