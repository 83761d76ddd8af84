namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// States of a parent-cotizante request read by PadreCotizantePrc. The codes are in no file and
    /// take free numbers of CODESTADONOVEDAD.
    /// </summary>
    public enum EnumNovedadEstado
    {
        Creada = 14,
        EnValidacion = 15,
        EnProcesamiento = 16,
        DatosIncompletos = 17,
        DevueltaPorEntidad = 18,
        Aprobada = 19,
        Rechazada = 20,
        RechazadaAntes = 21
    }
}
