namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Claves de CONFIGURACION_TH que lee la capa de datos TO.
    /// </summary>
    public static class ConfiguracionApp_TO
    {
        public static class Clave
        {
            /// <summary>
            /// Número inicial de los códigos de prestación económica (por defecto 1000): the same key
            /// 6305 that the other TO data classes read, with the same default, for their first code.
            /// </summary>
            public const int IniPresEco = 6305;
        }
    }
}
