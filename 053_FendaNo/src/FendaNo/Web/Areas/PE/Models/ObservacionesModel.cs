/*
 * A plain data holder that pairs an integer code with observation text.
 */
namespace FendaNo.Web.Areas.PE.Models
{
    public class ObservacionesModel
    {
        public int Codigo { get; set; }
        public string Observacion { get; set; }
    }
}
