namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Letras de permiso que PrestacionEconomicaPrc.ValidarPermiso pasa a Motor.Seguridad.Permiso
    /// (las que SeguridadBD describe: S consultar, U modificar, I insertar, D eliminar).
    /// </summary>
    public static class Permiso
    {
        public const string Seleccionar = "S";
        public const string Editar = "U";
        public const string Insertar = "I";
        public const string Eliminar = "D";
    }
}
