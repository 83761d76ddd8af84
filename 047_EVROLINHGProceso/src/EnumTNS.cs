namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// Operación de IntegracionServiciosPrc.PostTNS (comprobante, parámetro, disponibilidad, registro o definitiva presupuestal).
    /// </summary>
    public enum EnumTNS
    {
        COMP,
        Parametro,
        Disponibilidad,
        Registro,
        Definitiva
    }
}
