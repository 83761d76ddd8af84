/*
 * Wraps a team entry, a replacement entry and an Empleado_MPP record. The constructor creates all
 * three, so a new instance starts with no null members.
 */
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.EO.Modelo
{
    public class EquipoTrabajo_MEOE
    {
        public EquipoTrabajo_MEOE()
        {
            EquipoTrabajo = new EquipoTrabajo_MEO();
            EquipoReemplazo = new EquipoTrabajo_MEO();
            Empleado = new Empleado_MPP();
        }

        public EquipoTrabajo_MEO EquipoTrabajo { get; set; }

        public EquipoTrabajo_MEO EquipoReemplazo { get; set; }

        public Empleado_MPP Empleado { get; set; }
    }
}
