/*
 * Reply for one document: its number, a status flag and any error messages.
 */
namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class RespuestaBeneficiarioNovedad
    {
        public string DocumentNumber { get; set; }
        public bool Status { get; set; }
        public string[] ErrorMessages { get; set; }

    }
}
