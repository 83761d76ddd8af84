namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Opcion (DependenciaTipo_TEO.Opciones) del tipo de dependencia sede; las sedes y los establecimientos son las
    /// opciones 1 y 4 (DependenciaBD, DependenciaUC). Cual es cual no esta en ningun archivo (supuesto).
    /// </summary>
    public enum ESTRUCTURADEP
    {
        SEDE = 4
    }
}
