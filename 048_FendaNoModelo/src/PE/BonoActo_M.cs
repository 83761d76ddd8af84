/*
 * Bundles a BonoActo_MPE, one BonoActoDet_M, a notification and a list of BonoActoDet_M; the list
 * starts null.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class BonoActo_M
    {
        public BonoActo_MPE BonoActo{ get; set; }
        public BonoActoDet_M BonoActoDet { get; set; }
        public ActoNotifiBono_MPE ActoNotificacion { get; set; }
        public List<BonoActoDet_M> BonoActoDetLista { get; set; }
    }
}
