namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Letras de permiso, como en Permiso: S consultar, I insertar, U modificar, D eliminar.
    /// </summary>
    public static class EnumAccion
    {
        public const string S = Permiso.Seleccionar;
        public const string I = Permiso.Insertar;
        public const string U = Permiso.Editar;
        public const string D = Permiso.Eliminar;
    }
}
