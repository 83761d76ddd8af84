/*
 * Handles transfer requests from the employee portal, from the first draft to each decision.
 * CargarDatosGeneralesTraslado builds a new model from the employee's active appointment.
 * CargarDatosTraslado refills a model from a saved transfer. Insertar files it inside a Motor
 * transaction. Actualizar saves later edits. HomologarPaso turns a screen origin into a flow step
 * for both of those paths. Files wait in modelo.Archivos until GuardarArchivos writes and clears
 * them. RegistrarEvolucion adds a history line and then sets the request's state. Each query goes
 * through the base class's Consultar, Escalar or Ejecutar, which open a connection per call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.TR.BD;

namespace EvbeLio.TR.Proceso
{
    /// <summary>Transfer requests between establishments (TRAMITETRASLADO_TTR) and their history.</summary>
    public class TramiteTrasladoPrc : TramiteBasePrc
    {
        public TramiteTrasladoPrc(Motor motor) : base(motor, false) { }

        public TramiteTrasladoPrc(Motor motor, bool accesoAFinalizacion) : base(motor, accesoAFinalizacion) { }

        /// <summary>The transfer types (CODTRASLADOTIPO, TRASLADOTIPO).</summary>
        public IEnumerable<DataRow> ObtenerTrasladoTipo()
        {
            // Sorting by name gives the drop-down its order.
            DataTable tabla = Consultar("SELECT CODTRASLADOTIPO, TRASLADOTIPO FROM TRASLADOTIPO_TTR ORDER BY TRASLADOTIPO");
            List<DataRow> filas = new List<DataRow>();
            foreach (DataRow fila in tabla.Rows)
                filas.Add(fila);
            // When the catalogue is empty, a blank row from NewRow (never added to the table) is
            // returned instead, so callers always get at least one row to bind.
            if (filas.Count == 0)
                filas.Add(tabla.NewRow());
            return filas;
        }

        /// <summary>
        /// Step of the transfer flow that each origin of the screen acts on: 1 the employee (step 5, the request), 2 the first
        /// head (6), 3 the second head (7), 4 the entity (8) — the steps 042's transfer follow-up report reads.
        /// </summary>
        public long HomologarPaso(long origen)
        {
            // The steps are consecutive, so the mapping is a fixed offset. For example, origin 3
            // (second head) gives 3 + 4 = 7. No range check is made: origin 0 would give step 4.
            return origen + 4;
        }

        /// <summary>Step at which the request is now.</summary>
        public long ObtenerPasoTramite(string codTramite)
        {
            // codTramite arrives as text and is converted before it becomes a parameter, so
            // non-numeric text fails in Convert.ToDecimal. The 0L is the default handed to Escalar
            // when no value is read.
            return Convert.ToInt64(Escalar("SELECT CODTRAMITEPASO FROM TRAMITE_TTR WHERE CODTRAMITE = {0}", 0L, "codTramite", Convert.ToDecimal(codTramite)));
        }

        /// <summary>The states a head or the entity may give at a level (1 first head = 2, second head = 3, entity = 4): Codigo, Descripcion.</summary>
        public DataTable ObtenerEstado(int nivel)
        {
            // The request type is fixed to Traslado, so only transfer states are listed. ORDER BY
            // 2 sorts by the Descripcion column.
            return Consultar("SELECT CODTRAMITEESTADO Codigo, TRAMITEESTADO Descripcion FROM TRAMITEESTADO_TTR WHERE CODTRAMITETIPO = {0} AND NIVEL = {1} ORDER BY 2",
                "codTramiteTipo", (decimal)EnumTramiteTipo.Traslado, "nivel", nivel);
        }

        public DataTable ObtenerCentrosCosto()
        {
            return Consultar("SELECT CODCENTROCOSTO, CENTROCOSTO FROM CENTROCOSTO_TPP ORDER BY CENTROCOSTO");
        }

        /// <summary>The establishments a transfer asks for (its destinations 1 to 3), from which the entity picks the final one.</summary>
        public DataTable ObtenerEstablecimientosDefinitivos(decimal codTramite)
        {
            // Each cost centre is joined once if its code equals any of the three destination
            // columns. Destinations left null match nothing, and a centre named twice still
            // appears in a single row.
            return Consultar("SELECT CC.CODCENTROCOSTO, CC.CENTROCOSTO FROM TRAMITETRASLADO_TTR TTS INNER JOIN CENTROCOSTO_TPP CC"
                + " ON CC.CODCENTROCOSTO IN (TTS.ESTABLECIMIENTODESTINO, TTS.ESTABLECIMIENTODESTINO2, TTS.ESTABLECIMIENTODESTINO3) WHERE TTS.CODTRAMITE = {0}",
                "codTramite", codTramite);
        }

        /// <summary>The current post of the employee a swap (permuta) names: SEXO, post, grade and cost centre.</summary>
        public DataTable ObtnereInfoPermuta(decimal codEmpleado)
        {
            // Only active appointments count, and for each one only the detail row with the
            // highest VINCULACIONDET. An employee with two active appointments would give two
            // rows.
            return Consultar("SELECT E.SEXO, VD.CODCARGOEMPRESA, CE.CARGOEMPRESA, VD.GRADO, VD.CODCENTROCOSTO, CC.CENTROCOSTO FROM EMPLEADO_VIPP E"
                + " INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO AND V.ESTADO = 'A' INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION"
                + " AND VD.VINCULACIONDET = (SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = V.NUMVINCULACION)"
                + " LEFT JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = VD.CODCARGOEMPRESA LEFT JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = VD.CODCENTROCOSTO"
                + " WHERE E.CODEMPLEADO = {0}", "codEmpleado", codEmpleado);
        }

        /// <summary>The employee's spouse with that document (FAMILIAR_TPP) and whether the spouse also works for the entity.</summary>
        public DataTable ObtenerInformacionConyuge(decimal numDocumento, decimal codEmpleado)
        {
            // LABORAENENTIDAD is 'S' when any employee has the relative's document number, else
            // 'N'. The FAMILIAR_TPP row must belong to codEmpleado, so a document of someone
            // else's relative returns no rows.
            return Consultar("SELECT F.NUMDOC, F.NOMBRECOMPLETO NOMBRE, F.CODCIUDAD, C.CIUDAD,"
                + " CASE WHEN EXISTS (SELECT 1 FROM EMPLEADO_VIPP E WHERE E.NUMDOCUMENTO = F.NUMDOC) THEN 'S' ELSE 'N' END LABORAENENTIDAD"
                + " FROM FAMILIAR_TPP F LEFT JOIN CIUDAD_TH C ON C.CODCIUDAD = F.CODCIUDAD WHERE F.CODEMPLEADO = {0} AND F.NUMDOC = {1}",
                "codEmpleado", codEmpleado, "numDocumento", numDocumento);
        }

        /// <summary>A new transfer of the employee: his current appointment and cost centre, at the request step.</summary>
        public TramiteXTrasladoGeneral CargarDatosGeneralesTraslado(decimal codEmpleado)
        {
            TramiteXTrasladoGeneral modelo = new TramiteXTrasladoGeneral();
            modelo.Tramite.CodTramiteTipo = (decimal)EnumTramiteTipo.Traslado;
            // A new transfer starts at the request step: origin 1 maps to step 5.
            modelo.Tramite.CodTramitePaso = HomologarPaso(1);
            modelo.TrasladoInfo.CodEmpleado = codEmpleado;
            // This is the same current-appointment query as ObtnereInfoPermuta, limited to the
            // columns the new model needs.
            DataTable tabla = Consultar("SELECT E.EMPLEADO, V.NUMVINCULACION, VD.VINCULACIONDET, CC.CENTROCOSTO FROM EMPLEADO_VIPP E"
                + " INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO AND V.ESTADO = 'A' INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION"
                + " AND VD.VINCULACIONDET = (SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = V.NUMVINCULACION)"
                + " LEFT JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = VD.CODCENTROCOSTO WHERE E.CODEMPLEADO = {0}", "codEmpleado", codEmpleado);
            // Without an active appointment the transfer can't record NUMVINCULACION and
            // VINCULACIONDET, so the method stops here.
            if (tabla.Rows.Count == 0)
                throw new ApplicationException("El empleado no tiene una vinculación activa");
            // Only the first row is read when several active appointments exist.
            modelo.TrasladoInfo.Empleado = Convert.ToString(tabla.Rows[0]["EMPLEADO"]);
            modelo.TrasladoInfo.NumVinculacion = Convert.ToDecimal(tabla.Rows[0]["NUMVINCULACION"]);
            modelo.TrasladoInfo.VinculacionDet = Convert.ToDecimal(tabla.Rows[0]["VINCULACIONDET"]);
            modelo.TrasladoInfo.CentroCosto = Convert.ToString(tabla.Rows[0]["CENTROCOSTO"]);
            return modelo;
        }

        /// <summary>Fills the model with the saved transfer codTramite (request, transfer and its files).</summary>
        public void CargarDatosTraslado(decimal codTramite, ref TramiteXTrasladoGeneral modelo, string origen)
        {
            // Only request and transfer columns are read here; the model's file list is not filled
            // by this query.
            DataTable tabla = Consultar("SELECT T.CODTRAMITE, T.CODTRAMITETIPO, T.CODTRAMITEPASO, TTS.RADICADONUMERO, TTS.CODTRASLADOTIPO, TTS.ESTABLECIMIENTODESTINO,"
                + " TTS.ESTABLECIMIENTODESTINO2, TTS.ESTABLECIMIENTODESTINO3, TTS.NUMDOCUMENTOCONYUGE FROM TRAMITE_TTR T"
                + " INNER JOIN TRAMITETRASLADO_TTR TTS ON TTS.CODTRAMITE = T.CODTRAMITE WHERE T.CODTRAMITE = {0}", "codTramite", codTramite);
            if (tabla.Rows.Count == 0)
                throw new ApplicationException("No se encuentra el traslado " + codTramite);
            DataRow fila = tabla.Rows[0];
            modelo.Tramite.CodTramite = codTramite;
            modelo.Tramite.CodTramiteTipo = Convert.ToDecimal(fila["CODTRAMITETIPO"]);
            modelo.Tramite.CodTramitePaso = Convert.ToDecimal(fila["CODTRAMITEPASO"]);
            modelo.TrasladoInfo.CodTramite = codTramite;
            modelo.TrasladoInfo.RadicadoNumero = Convert.ToString(fila["RADICADONUMERO"]);
            // The type stays null when unset, so ValidarCampos can tell that it is missing.
            modelo.TrasladoInfo.CodTrasladoTipo = fila.IsNull("CODTRASLADOTIPO") ? (decimal?)null : Convert.ToDecimal(fila["CODTRASLADOTIPO"]);
            // Convert.ToString turns a database null into an empty string, so empty destinations
            // reach the screen as "".
            modelo.TrasladoInfo.EstablecimientoDestino = Convert.ToString(fila["ESTABLECIMIENTODESTINO"]);
            modelo.TrasladoInfo.EstablecimientoDestino2 = Convert.ToString(fila["ESTABLECIMIENTODESTINO2"]);
            modelo.TrasladoInfo.EstablecimientoDestino3 = Convert.ToString(fila["ESTABLECIMIENTODESTINO3"]);
            modelo.TrasladoInfo.NumDocumentoConyuge = Convert.ToString(fila["NUMDOCUMENTOCONYUGE"]);
        }

        /// <summary>A transfer needs its type and at least its first destination.</summary>
        public void ValidarCampos(TramiteXTrasladoGeneral modelo)
        {
            // Only the type and the first destination are required; destinations 2 and 3 and the
            // spouse's document may stay empty.
            if (!modelo.TrasladoInfo.CodTrasladoTipo.HasValue)
                throw new ApplicationException("Debe seleccionar el tipo de traslado");
            if (string.IsNullOrWhiteSpace(modelo.TrasladoInfo.EstablecimientoDestino))
                throw new ApplicationException("Debe seleccionar el establecimiento de destino");
        }

        /// <summary>
        /// Files the transfer: the request (state Solicitud, step 5), its filing number (year and request code), the transfer
        /// row, its files and the first line of its history. The model gets the new codes.
        /// </summary>
        public void Insertar(ref TramiteXTrasladoGeneral modelo)
        {
            // The inserts of request, transfer, files and history are wrapped in one Motor
            // transaction.
            Motor.BeginTransaction();
            try
            {
                InsertarTraslado(modelo);
                Motor.CommitTransaction();
            }
            catch
            {
                // On any failure the transaction is rolled back and the same exception is rethrown
                // with its stack trace.
                Motor.RollbackTransaction();
                throw;
            }
        }

        private void InsertarTraslado(TramiteXTrasladoGeneral modelo)
        {
            // The code is taken before any insert because the transfer row, the files, the history
            // and the filing number all need it.
            decimal codTramite = Motor.SecuenciaCodigo("TRAMITE_TTR", "CODTRAMITE");
            DateTime ahora = DateTime.Now;
            // The model is updated first, so GuardarArchivos reads the new CODTRAMITE from
            // modelo.TrasladoInfo.
            modelo.Tramite.CodTramite = codTramite;
            modelo.Tramite.CodTramiteTipo = (decimal)EnumTramiteTipo.Traslado;
            modelo.Tramite.CodTramitePaso = HomologarPaso(1);
            modelo.TrasladoInfo.CodTramite = codTramite;
            // The filing number is the current year, a dash and the request code; request 57 gives
            // the year followed by "-57".
            modelo.TrasladoInfo.RadicadoNumero = ahora.Year + "-" + codTramite;
            // The request is stored in state Solicitud (1) at the step set above (5), with the
            // same timestamp as the transfer row.
            Ejecutar("INSERT INTO TRAMITE_TTR (CODTRAMITE, CODTRAMITETIPO, CODEMPLEADO, CODTRAMITEESTADO, CODTRAMITEPASO, FECHACREACION) VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
                "codTramite", codTramite, "codTramiteTipo", modelo.Tramite.CodTramiteTipo, "codEmpleado", modelo.TrasladoInfo.CodEmpleado,
                "codTramiteEstado", (decimal)EnumTramiteEstado.Solicitud, "codTramitePaso", modelo.Tramite.CodTramitePaso, "fechaCreacion", ahora);
            Ejecutar("INSERT INTO TRAMITETRASLADO_TTR (CODTRAMITE, RADICADONUMERO, CODTRASLADOTIPO, NUMVINCULACION, VINCULACIONDET, ESTABLECIMIENTODESTINO,"
                + " ESTABLECIMIENTODESTINO2, ESTABLECIMIENTODESTINO3, NUMDOCUMENTOCONYUGE, FECHACREACION) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})",
                "codTramite", codTramite, "radicadoNumero", modelo.TrasladoInfo.RadicadoNumero, "codTrasladoTipo", modelo.TrasladoInfo.CodTrasladoTipo,
                "numVinculacion", modelo.TrasladoInfo.NumVinculacion, "vinculacionDet", modelo.TrasladoInfo.VinculacionDet,
                "destino", modelo.TrasladoInfo.EstablecimientoDestino, "destino2", modelo.TrasladoInfo.EstablecimientoDestino2,
                "destino3", modelo.TrasladoInfo.EstablecimientoDestino3, "numDocumentoConyuge", modelo.TrasladoInfo.NumDocumentoConyuge, "fechaCreacion", ahora);
            // Any files uploaded before the first save are written now and then cleared from the
            // model.
            GuardarArchivos(modelo);
            // The previous state is empty, so the history text reads " - Solicitud". Responsible
            // -1 records the signed-in user.
            RegistrarEvolucion(codTramite, (decimal)EnumTramiteEstado.Solicitud, string.Empty, "Solicitud", (long)modelo.Tramite.CodTramitePaso, -1, string.Empty);
        }

        /// <summary>
        /// Saves the changes of the screen's origin: the employee (1) edits the transfer type and destinations; a head or the
        /// entity records the step it acts on. New files are kept in both cases.
        /// </summary>
        public TramiteXTrasladoGeneral Actualizar(TramiteXTrasladoGeneral modelo, decimal origen)
        {
            // Only the employee's origin (1) may change the transfer data, and only after the same
            // validation used before inserting.
            if (origen == 1)
            {
                ValidarCampos(modelo);
                Ejecutar("UPDATE TRAMITETRASLADO_TTR SET CODTRASLADOTIPO = {1}, ESTABLECIMIENTODESTINO = {2}, ESTABLECIMIENTODESTINO2 = {3}, ESTABLECIMIENTODESTINO3 = {4},"
                    + " NUMDOCUMENTOCONYUGE = {5} WHERE CODTRAMITE = {0}",
                    "codTramite", modelo.TrasladoInfo.CodTramite, "codTrasladoTipo", modelo.TrasladoInfo.CodTrasladoTipo,
                    "destino", modelo.TrasladoInfo.EstablecimientoDestino, "destino2", modelo.TrasladoInfo.EstablecimientoDestino2,
                    "destino3", modelo.TrasladoInfo.EstablecimientoDestino3, "numDocumentoConyuge", modelo.TrasladoInfo.NumDocumentoConyuge);
            }
            // Every origin moves the request to its own step: origin 2 sets step 6, and origin 1
            // resets it to 5. The state is not changed here; RegistrarEvolucion sets that.
            Ejecutar("UPDATE TRAMITE_TTR SET CODTRAMITEPASO = {1} WHERE CODTRAMITE = {0}", "codTramite", modelo.TrasladoInfo.CodTramite,
                "codTramitePaso", HomologarPaso((long)origen));
            // These statements run without the transaction that Insertar uses, so each one is
            // applied on its own.
            GuardarArchivos(modelo);
            return modelo;
        }

        private void GuardarArchivos(TramiteXTrasladoGeneral modelo)
        {
            // Each pending file gets its own sequence code and is tied to the request in
            // modelo.TrasladoInfo.CodTramite, which must already be set.
            foreach (DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow archivo in modelo.Archivos)
                Ejecutar("INSERT INTO DATODIGITALXTRAMITE_TTR (CODDATODIGITALXTRAMITE, CODTRAMITE, NOMBRE, FORMATO, ARCHIVO, ELIMINADO) VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
                    "codDatoDigitalXTramite", Motor.SecuenciaCodigo("DATODIGITALXTRAMITE_TTR", "CODDATODIGITALXTRAMITE"), "codTramite", modelo.TrasladoInfo.CodTramite,
                    "nombre", archivo.NOMBRE, "formato", archivo.FORMATO, "archivo", archivo.ARCHIVO, "eliminado", archivo.ELIMINADO);
            // Clearing the list keeps a later save of the same model from inserting the files a
            // second time.
            modelo.Archivos.Clear();
        }

        public TramiteEstadoLsSel Estado(Motor motor)
        {
            return new TramiteEstadoLsSel(motor);
        }

        /// <summary>
        /// Moves the request to state codTramiteEstado and keeps the change in its history (TRAMITEEVOLUCION_TTR): the text
        /// "previous state - new state", the step, who decided (codEmpleadoResponsable; -1 the employee himself) and why.
        /// </summary>
        public void RegistrarEvolucion(decimal codTramite, decimal codTramiteEstado, string estadoAnterior, string estadoNuevo, long codTramitePaso,
            decimal codEmpleadoResponsable, string motivo)
        {
            // The history code comes from the table's sequence before the insert that uses it.
            decimal codTramiteEvolucion = Motor.SecuenciaCodigo("TRAMITEEVOLUCION_TTR", "CODTRAMITEEVOLUCION");
            // EVOLUCION joins both state names with " - ": previous "A" and new "B" are stored as
            // "A - B".
            Ejecutar("INSERT INTO TRAMITEEVOLUCION_TTR (CODTRAMITEEVOLUCION, CODTRAMITE, CODTRAMITEPASO, CODTRAMITEESTADO, EVOLUCION, MOTIVO, CODEMPLEADO, FECHACREACION)"
                + " VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})",
                "codTramiteEvolucion", codTramiteEvolucion, "codTramite", codTramite, "codTramitePaso", codTramitePaso, "codTramiteEstado", codTramiteEstado,
                "evolucion", estadoAnterior + " - " + estadoNuevo, "motivo", motivo,
                "codEmpleado", codEmpleadoResponsable == -1 ? Convert.ToDecimal(Motor.Certificado.Usuario) : codEmpleadoResponsable, "fechaCreacion", DateTime.Now);
            // The state is set after the history line is written, so every state set through this
            // method leaves a matching history entry.
            Ejecutar("UPDATE TRAMITE_TTR SET CODTRAMITEESTADO = {1} WHERE CODTRAMITE = {0}", "codTramite", codTramite, "codTramiteEstado", codTramiteEstado);
        }
    }
}
