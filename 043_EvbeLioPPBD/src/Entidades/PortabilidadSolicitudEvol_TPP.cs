/*
 * Adds no members and carries every field of PortabilidadSolicitud_TPP unchanged.
 */
namespace EvbeLio.PP.BD.Entidades
{
    public class PortabilidadSolicitudEvol_TPP : PortabilidadSolicitud_TPP
    {
    }
}
