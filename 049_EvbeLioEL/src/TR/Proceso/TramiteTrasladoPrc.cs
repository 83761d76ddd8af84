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
            DataTable tabla = Consultar("SELECT CODTRASLADOTIPO, TRASLADOTIPO FROM TRASLADOTIPO_TTR ORDER BY TRASLADOTIPO");
            List<DataRow> filas = new List<DataRow>();
            foreach (DataRow fila in tabla.Rows)
                filas.Add(fila);
            if (filas.Count == 0)
                filas.Add(tabla.NewRow());
            return filas;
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
            decimal codTramiteEvolucion = Motor.SecuenciaCodigo("TRAMITEEVOLUCION_TTR", "CODTRAMITEEVOLUCION");
            Ejecutar("INSERT INTO TRAMITEEVOLUCION_TTR (CODTRAMITEEVOLUCION, CODTRAMITE, CODTRAMITEPASO, CODTRAMITEESTADO, EVOLUCION, MOTIVO, CODEMPLEADO, FECHACREACION)"
                + " VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})",
                "codTramiteEvolucion", codTramiteEvolucion, "codTramite", codTramite, "codTramitePaso", codTramitePaso, "codTramiteEstado", codTramiteEstado,
                "evolucion", estadoAnterior + " - " + estadoNuevo, "motivo", motivo,
                "codEmpleado", codEmpleadoResponsable == -1 ? Convert.ToDecimal(Motor.Certificado.Usuario) : codEmpleadoResponsable, "fechaCreacion", DateTime.Now);
            Ejecutar("UPDATE TRAMITE_TTR SET CODTRAMITEESTADO = {1} WHERE CODTRAMITE = {0}", "codTramite", codTramite, "codTramiteEstado", codTramiteEstado);
        }
    }
}
