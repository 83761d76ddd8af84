/*
 * Three string fields, the same shape as Usuario_MHG.
 */
namespace EvbeLio.HG.Modelo
{
   public class Usuario_MFMG
    {
        public string USUARIO { get; set; }
        public string INACTIVO { get; set; }
        public string DESCRIPCIONUSUARIO { get; set; }
    }
}
