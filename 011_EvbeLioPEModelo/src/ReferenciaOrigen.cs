namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Objetos de rol con los que se asigna el usuario de cada paso del bono: los mismos nombres con los que
    /// BonoPensionalPrc valida el permiso de cada paso.
    /// </summary>
    public static class ReferenciaOrigen
    {
        public const string ValidarBonoDoc = "ValidarBonoDoc";
        public const string SustanciarBono = "SustanciarBono";
        public const string LiquidarBono = "LiquidarBono";
    }
}
