using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.TR.BD;

namespace EvbeLio.TR.Proceso
{
    /// <summary>The history of a request (TRAMITEEVOLUCION_TTR).</summary>
    public class TramiteEvolucionPrc : TramiteBasePrc
    {
        public TramiteEvolucionPrc(Motor motor, bool accesoafinalizacion) : base(motor, accesoafinalizacion) { }

        /// <summary>An empty history row to fill in as a filter.</summary>
        public static TramiteEvolucionDs.TRAMITEEVOLUCION_TTRRow CrearModelo()
        {
            return new TramiteEvolucionDs().TRAMITEEVOLUCION_TTR.NewTRAMITEEVOLUCION_TTRRow();
        }

        /// <summary>
        /// The history of the request modelo.CODTRAMITE, oldest first: its first columns (code, request, step) are hidden by the
        /// screen's grid, then the step's name, the state, the text, the reason and the date (FECHACREACION).
        /// </summary>
        public DataTable Filtrar(TramiteEvolucionDs.TRAMITEEVOLUCION_TTRRow modelo, long codTramiteTipo)
        {
            return Consultar("SELECT TE.CODTRAMITEEVOLUCION, TE.CODTRAMITE, TE.CODTRAMITEPASO, PA.TRAMITEPASO, ES.TRAMITEESTADO, TE.EVOLUCION, TE.MOTIVO, TE.FECHACREACION"
                + " FROM TRAMITEEVOLUCION_TTR TE LEFT JOIN TRAMITEPASO_TTR PA ON PA.CODTRAMITEPASO = TE.CODTRAMITEPASO"
                + " LEFT JOIN TRAMITEESTADO_TTR ES ON ES.CODTRAMITEESTADO = TE.CODTRAMITEESTADO AND ES.CODTRAMITETIPO = {1}"
                + " WHERE TE.CODTRAMITE = {0} ORDER BY TE.FECHACREACION",
                "codTramite", modelo.CODTRAMITE, "codTramiteTipo", codTramiteTipo);
        }
    }
}
