/*
 * A plain pair of two strings, with no validation or behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class RolAccion_MH
    {
        public string ROL { get; set; }
        public string CODACCION { get; set; }
    }
}
