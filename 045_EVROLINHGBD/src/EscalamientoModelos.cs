using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;

namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// Datos de un escalamiento automatico que arma EscalamientoBD.CrearEscalamientoAutomatico:
    /// valores anteriores y nuevos en JSON, areas y motivo.
    /// </summary>
    public class NuevoEscalamientoAutomatico
    {
        public string ValoresAnteriores { get; set; }
        public string ValoresNuevos { get; set; }
        public EnumAreaEscalamiento AreaSolicitud { get; set; }
        public EnumAreaEscalamiento AreaEscalado { get; set; }
        public EnumMotivoEscalamiento MotivoEscalamiento { get; set; }
    }

    /// <summary>
    /// Escalamiento abierto encontrado para una referencia (EscalamientoBD.TieneProcesoEscalamiento).
    /// </summary>
    public class EscalamientoExiste_M
    {
        public decimal CodEscalamiento { get; set; }
        public string Entidad { get; set; }
    }

    /// <summary>
    /// Vinculacion del empleado (VINCULACION_TPP) que lee HGEscalamientoContexto.
    /// </summary>
    public class Vinculacion_MESC
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }

    /// <summary>
    /// Detalle de vinculacion del empleado (VINCULACIONDET_TPP) que lee HGEscalamientoContexto.
    /// </summary>
    public class VinculacionDet_MESC
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }

    /// <summary>
    /// Ausencia del empleado (AUSENCIA_TSS) que lee HGEscalamientoContexto.
    /// </summary>
    public class Ausencia_MESC
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }

    /// <summary>
    /// Vinculacion docente (DOCENTE_TPP) que lee HGEscalamientoContexto.
    /// </summary>
    public class Docente_MESC
    {
        public decimal NUMVINCULACION { get; set; }
    }

    /// <summary>
    /// Pedido del usuario a asignar a un escalamiento (servicio ESC_API_ASIGUSUARIO / ESCAPICREAR).
    /// </summary>
    public class EscalamientoAsignacion_M
    {
        public decimal? CodEscalamiento { get; set; }
        public decimal CodAreaEscalamiento { get; set; }
        public decimal CodSubAreaEscalamiento { get; set; }
        public decimal? CodEntidad { get; set; }
    }

    /// <summary>
    /// Respuesta del servicio de asignacion: el usuario asignado.
    /// </summary>
    public class EscalamientoAsigRespuesta_M
    {
        public string Usuario { get; set; }
    }
}
