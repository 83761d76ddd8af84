/*
 * One lookup result: a code and its description, both as text.
 */
namespace FendaNo.Modelo.AH
{
    public class ResultadoBusqueda_MH
    {
        public string CODIGO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
