
/*
 * Returns the matching rows; the list is null until assigned.
 */
namespace FendaNo.Modelo.PE
{
    public class ConsultaPrestacionFiltroResponse
    {
        public List<ConsultaPrestacionFiltroItem> FiltroLista { get; set; }
    }
}
