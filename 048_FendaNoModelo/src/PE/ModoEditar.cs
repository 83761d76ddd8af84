/*
 * Four edit modes, 1 to 4 without gaps; zero names none.
 */
namespace FendaNo.Modelo.PE
{
    public enum ModoEditar
    {
        Validacion = 1,
        Sustanciacion = 2,
        Consulta = 3,
        Finaliza = 4,
    }
}
