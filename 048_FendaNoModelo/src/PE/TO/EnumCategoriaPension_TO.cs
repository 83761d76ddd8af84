namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Categories 1 to 4; default 0 is not a category.
    /// </summary>
    public enum EnumCategoriaPension_TO
    {
        Comun = 1,
        Invalidez = 2,
        Fallecido = 3,
        Ajuste = 4,
        // TO SolicitudPrestacionPensionPrc: the teacher's own (common) pension, as EvbeLio.PE.Modelo.EnumCategoriaPension reads Jubilado
        Docente = Comun
    }
}
