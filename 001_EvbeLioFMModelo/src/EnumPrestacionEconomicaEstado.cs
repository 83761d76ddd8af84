namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Estados de la prestación económica (CODESTADOPRESTACION) con los nombres de la otra versión de la validación
    /// documental de cesantías (025 ValidacionDocumentalController). Desistir es el mismo estado que
    /// EvbeLio.PE.Modelo.EnumEstadoPrestacion.SolicitudDesistida; los demás códigos no los muestra ningún archivo:
    /// siguientes números libres de EnumEstadoPrestacion.
    /// </summary>
    public enum EnumPrestacionEconomicaEstado
    {
        Desistir = 99,
        EnProcesoAprobacion = 132,
        ConceptoMedico = 133,
        AprobacionJefe = 134,
        SolicitudCargada = 135
    }
}
