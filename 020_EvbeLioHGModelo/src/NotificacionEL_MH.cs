/*
 * A plain record of a code, a text, an ACTIVA string and a non-nullable decimal minute count.
 */
namespace EvbeLio.HG.Modelo
{
   public class NotificacionEL_MH
    {
        public decimal CODNOTIFICACIONEL { get; set; }
        public string NOTIFICACIONEL { get; set; }
        public string ACTIVA { get; set; }
        public decimal MINUTOSPROXIMAEJECUCION { get; set; }
    }
}
