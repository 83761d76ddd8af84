/*
 * Carries a single text message; Mensaje stays null until it is assigned.
 */
namespace FendaNo.Modelo.HG
{
    public class ResponseOk_M
    {
        public string Mensaje { get; set; }
    }
}
