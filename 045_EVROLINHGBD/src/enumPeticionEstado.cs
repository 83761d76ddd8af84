/*
 * Numbers request states 1 to 9; no member has 0, so an unset value names none.
 */
namespace EVROLIN.HG.BD
{
    public enum enumPeticionEstado
    {
        Inicial = 1,
        Reservado = 2,
        Proceso = 3,
        Terminado = 4,
        Error = 5,
        Cancelado = 6,
        APago = 7,
        FEnviado = 8,
        XmlDian = 9
    }
}
