namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Estados de la prestación económica (CODESTADOPRESTACION) con los nombres de la otra versión de la validación
    /// documental de cesantías (025 ValidacionDocumentalController). Desistir es el mismo estado que
    /// EvbeLio.PE.Modelo.EnumEstadoPrestacion.SolicitudDesistida; los demás códigos no los muestra ningún archivo:
    /// siguientes números libres de CODESTADOPRESTACION (132 a 146 ya supuestos en EvbeLio.PE.Modelo).
    /// </summary>
    public enum EnumPrestacionEconomicaEstado
    {
        Desistir = 99,
        EnProcesoAprobacion = 147,
        ConceptoMedico = 148,
        AprobacionJefe = 149,
        SolicitudCargada = 150
    }
}
