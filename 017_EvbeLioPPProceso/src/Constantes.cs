namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Valores fijos que comparten las reglas de vinculación: banderas S/N de la configuración y el modo de la operación.
    /// </summary>
    public static class Constantes
    {
        public const string C_SI = "S";
        public const string C_NO = "N";
        public const string C_INSERT = "I";
        public const string C_UPDATE = "U";
    }
}
