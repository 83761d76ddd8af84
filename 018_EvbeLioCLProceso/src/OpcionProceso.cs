namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Bits de las opciones (Opciones) de un proceso de importacion; VacacionesDerechoPrc salta la primera linea del archivo cuando IGNORA_PRIMERA_LINEA esta encendido.
    /// </summary>
    public enum OpcionProceso
    {
        IGNORA_PRIMERA_LINEA = 1
    }
}
