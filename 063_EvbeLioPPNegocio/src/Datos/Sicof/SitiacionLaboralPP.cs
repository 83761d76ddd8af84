namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Situación laboral del modelo Sicof con la que SicofSe filtra el personal (CodSitu).
    /// </summary>
    public enum SitiacionLaboralPP
    {
        Activo = 1,
        RetiradoActivoInactivo = 2,
        RetiradoInactivo = 3,
        SituDifinitiva = 4
    }
}
