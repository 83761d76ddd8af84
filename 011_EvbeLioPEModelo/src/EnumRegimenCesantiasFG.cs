namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Régimen de cesantías del docente (CODREGIMENCESANTIASFG); el código es el de
    /// CodigosTablaMaestra_TO.RegimenCesantias.CesantiasRetroactivo.
    /// </summary>
    public enum EnumRegimenCesantiasFG
    {
        Retroactivo = 2,
    }
}
