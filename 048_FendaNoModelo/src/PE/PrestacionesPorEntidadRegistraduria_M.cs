/*
 * Pairs one decimal CodEntidad with a string array of prestaciones; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionesPorEntidadRegistraduria_M
    {
        public decimal CodEntidad { get; set; }
        public string[] prestaciones { get; set; }
    }
}
