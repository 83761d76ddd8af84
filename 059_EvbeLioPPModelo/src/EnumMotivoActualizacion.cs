/*
 * Three update reasons coded 1 to 3; the default value 0 names none.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumMotivoActualizacion
    {
        RevocatoriaRetiro = 1,
        ReintegroOrdenJudicial = 2,
        ReintegroAjusteFecha = 3
    }
}
