namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Lo que el jefe (o el empleado, al eliminar) envía al decidir sobre un trámite: la acción (Aprobar, Rechazar, Corregir,
    /// Eliminar), el motivo y la observación.
    /// </summary>
    public class TramiteAutorizacionForm
    {
        public decimal CodTramite { get; set; }

        public string Accion { get; set; }

        public decimal? CodMotivoMovimientoTramite { get; set; }

        public string Observacion { get; set; }

        public string CodEmpleadoValidador { get; set; }
    }
}
