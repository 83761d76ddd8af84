namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Constantes comunes de CertificacionPrc: marcas S/N, la acción de permiso "U" (usar) y tamaños de campo.
    /// </summary>
    public static class CC
    {
        public const string Si = "S";
        public const string No = "N";
        public const string Usar = "U";

        public static class TamanoCampo
        {
            public const int Msj1000 = 1000;
        }
    }
}
