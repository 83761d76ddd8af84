/*
 * One time state; unlike the other state catalogs, its code is an int.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoTiempo_MPE
    {
        public int CODESTADOTIEMPO { get; set; }
        public string ESTADOTIEMPO { get; set; }
    }
}
