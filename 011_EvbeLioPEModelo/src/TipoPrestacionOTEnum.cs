namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tipos de prestación OT que ValidarCierreSolicitudOTPrc escribe por su nombre (CES, PEN, AUX), con los códigos de EnumTipoPrestacionOT (Cesantias, Pension, Auxilio).
    /// </summary>
    public enum TipoPrestacionOTEnum
    {
        CES = 1,
        PEN = 2,
        AUX = 3
    }
}
