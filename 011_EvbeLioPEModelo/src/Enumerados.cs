namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Códigos del desistimiento de una prestación de pensión (PrestacionPensionBD: pasos, estados del paso y de la pensión).
    /// </summary>
    public static class Enumerados
    {
        public enum TipoEstadoPaso
        {
            Desistido = 12,
        }

        public enum TipoEstadoPension
        {
            Desistida = 99,
        }

        public enum ProcesosPasosPension
        {
            Desistida = 100,
        }
    }
}
