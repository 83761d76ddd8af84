namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Módulo con el que 055 VinculacionDetUC registra sus errores (UtilHGPrc.EventoCatch toma su nombre).
    /// </summary>
    public enum EnumProyecto
    {
        PP
    }
}
