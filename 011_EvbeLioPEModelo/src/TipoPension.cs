namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Subtipos de pensión OT que PrestacionOTPrc compara con CodSubTipoPrestacion (códigos de EnumTipoPrestacionOT):
    /// código que ningún archivo muestra, siguiente número libre de EnumTipoPrestacionOT.
    /// </summary>
    public enum TipoPension
    {
        Invalidez_Union_de_Invalidez = 35
    }
}
