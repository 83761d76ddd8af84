namespace EvbeLio.PP.Recursos
{
    public static class RecursosEnum
    {
        /// <summary>
        /// Archivos de recursos del API.
        /// </summary>
        public enum ResourceName
        {
            Messages
        }
    }
}
