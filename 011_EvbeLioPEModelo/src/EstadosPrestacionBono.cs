namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la prestación de bono (CODESTADOPRESTACIONBONO) que nombra el flujo de BonoPensionalPrc, con los
    /// códigos de EnumEstadoPrestacionBono: validación documental (2), sustanciación (3), documentos devueltos (4) y
    /// liquidación GALBEDEX (7: el paso 4 la pasa a validación de la liquidación, 9, y una liquidación devuelta, 12, vuelve a ella).
    /// </summary>
    public static class EstadosPrestacionBono
    {
        public const decimal ValidarDocumentos = (decimal)EnumEstadoPrestacionBono.EnValidaciónDocumental;
        public const decimal Sustanciacion = (decimal)EnumEstadoPrestacionBono.EnSustanciacion;
        public const decimal DocumentosInvalidos = (decimal)EnumEstadoPrestacionBono.ValidaciónDocumentosDevuelta;
        public const decimal Galbedex = (decimal)EnumEstadoPrestacionBono.EnLiquidacion;
    }
}
