/*
 * Pensioner log reason with a single member, CambioPorcentajeParticipacion, coded 1.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumPensionadoLogMotivo
    {
        CambioPorcentajeParticipacion = 1
    }
}
