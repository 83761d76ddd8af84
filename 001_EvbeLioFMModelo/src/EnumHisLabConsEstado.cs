namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Estado de la historia laboral consolidada (CODESTADOHISTORIALAB) que detiene la validación: pendiente de revisión externa,
    /// el mismo código que EvbeLio.PE.Modelo.EnumEstadoHistoriaLab.Solicitud_Revision_Externa.
    /// </summary>
    public enum EnumHisLabConsEstado
    {
        Pendiente_Externo = 4
    }
}
