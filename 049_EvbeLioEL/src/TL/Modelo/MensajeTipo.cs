namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Modo del mensaje de éxito de ExcepcionGeneral.AgregarExitoso: I al crear, U al actualizar.
    /// </summary>
    public enum MensajeTipo
    {
        I,
        U
    }
}
