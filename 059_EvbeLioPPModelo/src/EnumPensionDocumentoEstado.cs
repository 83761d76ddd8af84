/*
 * Five states a pension document can be in, coded 1 to 5.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumPensionDocumentoEstado
    {
        Pendiente_Validar = 1,
        Aprobado = 2,
        Pendiente_Vencer = 3,
        Vencido = 4,
        Devuelto = 5
    }
}
