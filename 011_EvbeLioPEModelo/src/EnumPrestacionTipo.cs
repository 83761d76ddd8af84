namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tipo de prestación (CODTIPOPRESTACION) que lee la liquidación de cesantías; código supuesto (siguiente libre
    /// después de EnumTipoPrestacion).
    /// </summary>
    public enum EnumPrestacionTipo
    {
        CesantiasAdministradasMagisterio = 45
    }
}
