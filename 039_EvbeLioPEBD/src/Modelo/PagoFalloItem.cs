using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de FalloBD.
    /// </summary>
    public class PagoFalloItem
    {
        public Fallo_MPE Fallo { get; set; }
        public Prestacion_MPE Prestacion { get; set; }
        public PrestacionInfo_MPE PrestacionInfo { get; set; }
    }
}
