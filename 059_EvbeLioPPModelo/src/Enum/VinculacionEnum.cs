namespace EvbeLio.PP.Modelo.Enum
{
    /// <summary>
    /// Valores de la vinculación (017 PortabilidadPrc marca con Origen.Portabilidad las vinculaciones traídas de otra entidad).
    /// </summary>
    public class VinculacionEnum
    {
        public enum Origen
        {
            // 017 PortabilidadPrc: code shown by no file; 0 and 1 are the ORIGEN values the other files write (VinculacionDetPrc, TrasladoEmpleadoPrc), next free number
            Portabilidad = 2
        }
    }
}
