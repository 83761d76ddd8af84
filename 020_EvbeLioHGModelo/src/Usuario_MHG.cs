/*
 * Three string fields, the same shape as Usuario_MFMG.
 */
namespace EvbeLio.HG.Modelo
{
   public class Usuario_MHG
    {
        public string USUARIO { get; set; }
        public string INACTIVO { get; set; }
        public string DESCRIPCIONUSUARIO { get; set; }
    }
}
