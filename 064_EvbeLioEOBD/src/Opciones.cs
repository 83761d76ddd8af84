namespace EvbeLio.EO.BD
{
    /// <summary>Opciones de la estructura organizacional (códigos supuestos)</summary>
    public static class Opciones
    {
        public static class Ocurrencia
        {
            public enum Estado
            {
                NA = 0,
                Vacante = 1,
                Provisto = 2
            }
        }
    }
}
