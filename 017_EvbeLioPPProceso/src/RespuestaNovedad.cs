/*
 * Per-document outcome: a success flag plus any error messages.
 */
namespace EvbeLio.PP.Proceso
{
    public class RespuestaNovedad
    {
        public string DocumentNumber { get; set; }

        public bool Status { get; set; }

        public string[] ErrorMessages { get; set; }
    }
}
