/*
 * Pairs a ConfiguracionProceso with a Guardar flag; either constructor can fill both settable
 * properties, or they can be set afterwards.
 */
namespace EvbeLio.CL.Proceso
{
    public class ConfiguracionProcesoOrden
    {
        public bool Guardar { get; set; }

        public ConfiguracionProceso ConfiguracionProceso { get; set; }

        public ConfiguracionProcesoOrden()
        {
        }

        public ConfiguracionProcesoOrden(bool guardar, ConfiguracionProceso configuracionProceso)
        {
            this.Guardar = guardar;
            this.ConfiguracionProceso = configuracionProceso;
        }
    }
}
