namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Opcion (DependenciaTipo_TEO.Opciones) del tipo de dependencia establecimiento educativo; ver ESTRUCTURADEP (supuesto).
    /// </summary>
    public enum TIPO_DEPENDENCIA
    {
        ESTABLECIMIENTO = 1
    }
}
