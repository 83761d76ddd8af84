/*
 * Requester kinds coded 1 to 3, with no member for zero.
 */
namespace EvbeLio.PE.Proceso
{
    public enum TipoSolicitanteEnum
    {
        Afiliado =1,
        Familiar = 2,
        Tercero =3
    }
}
