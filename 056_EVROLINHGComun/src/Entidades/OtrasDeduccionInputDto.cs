/*
 * Carries one OtraDeduccion amount as optional text.
 */
namespace EVROLIN.HG.Comun.Entidades
{
        public class OtrasDeduccionInputDto
        {
           public string OtraDeduccion { get; set; }
        }
}
