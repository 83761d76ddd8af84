/*
 * View data with act identifiers, file name fields, an Empleado_TO and a list of
 * PrestacionRecurso_MPE_TO rows. The list starts null.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionRecursoViewModel_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodPrestacionActo { get; set; }
        public string Observaciones { get; set; }
        public string Nombre { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public Empleado_TO Empleado { get; set; }
        public List<PrestacionRecurso_MPE_TO> PrestacionRecursoLista { get; set; }
    }
}
