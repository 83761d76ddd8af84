/*
 * A plain pair of two strings that, like RolAccion_MH, carries data only.
 */
namespace EvbeLio.HG.Modelo
{
   public class RolUsuario_MH
    {
        public string ROL { get; set; }
        public string USUARIO { get; set; }
    }
}
