namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Codigos de procedencia (CodProcedencia de la liquidacion) que LiquidacionBD excluye de sus sumas;
    /// RetroactivoDepuracion marca los valores que deja la depuracion de retroactivos.
    /// </summary>
    public enum EnumProcedencia
    {
        RetroactivoDepuracion = 32
    }
}
