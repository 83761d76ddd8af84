namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Tipo de consulta de un filtro (TipoConsulta): "G" gestión, "C" consulta, como en los demás filtros de trámites.
    /// </summary>
    public static class FC
    {
        public const string Gestion = "G";
        public const string Consulta = "C";
    }
}
