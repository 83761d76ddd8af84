/*
 * Pairs one Persona with one Entidad from the view models; both stay null until assigned.
 */
using EvbeLio.PP.Modelo.Cetil.ViewModel;

namespace EvbeLio.PP.Modelo.Cetil.Dto
{
    public class DtoModeloSolicitud
    {
        public Persona Persona { get; set; }
        public Entidad Entidad { get; set; }
    }
}
