/*
 * A plain data holder that pairs an integer code with a description.
 */
namespace FendaNo.Web.Areas.PE.Models
{
    public class EmpleadoModel
    {
        public int Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
