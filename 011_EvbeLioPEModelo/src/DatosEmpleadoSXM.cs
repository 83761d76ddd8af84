namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Datos del empleado en una solicitud de sanción por mora (un trámite de otros trámites).
    /// </summary>
    public class DatosEmpleadoSXM : DatosEmpleadoOT
    {
    }
}
