namespace FendaNo.BD
{
    /// <summary>
    /// Native query of a filter (PrestacionEconomicaBD.CargarConsultaFiltro): the filter model's base table, the join
    /// text (first entry of condiciones) and the other entries joined by AND.
    /// </summary>
    public static class PaginacionDinamica
    {
        private static readonly Dictionary<Type, string> TablaBase = new Dictionary<Type, string>
        {
            { typeof(FendaNo.Modelo.PE.ConsultaPrestacionFiltro_M), "MPE_PRESTACIONECONOMICA" }
        };

        public static string[] ObtenerConsultaNativa<T>(T modelo, List<string> condiciones)
        {
            string consulta = $" FROM {TablaBase[typeof(T)]} {condiciones[0]}";
            if (condiciones.Count > 1)
                consulta += " WHERE " + string.Join(" AND ", condiciones.Skip(1));
            return new[] { consulta };
        }
    }
}
