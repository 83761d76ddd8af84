namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Entity type chosen in the certification filter. Ninguno means no type was chosen. The code is
    /// a guess (no file gives it).
    /// </summary>
    public enum TipoEntidadEntEnum
    {
        Ninguno = 0
    }
}
