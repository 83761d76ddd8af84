/*
 * Pairs a user name with a decimal Cantidad.
 */
namespace FendaNo.Modelo.PE
{
    public class UsuarioAsignar_M
    {
        public string Usuario { get; set; }
        public decimal Cantidad { get; set; }
    }
}
