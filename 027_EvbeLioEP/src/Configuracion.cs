/*
 * Reads a custom configuration section from the application config and exposes its process
 * collection, either directly or as a lazily yielded sequence without null entries.
 */
using System.Collections.Generic;
using System.Configuration;

namespace EvbeLio.EP
{
    public class Configuracion
    {
        public ProcesoSeccion ProcesoConfiguracion
        {
            get
            {
                // The section is looked up by its type name, so the config file must declare a
                // section with that exact name.
                return (ProcesoSeccion)ConfigurationManager.GetSection(nameof(ProcesoSeccion));
            }
        }

        public ProcesoColeccion Procesos => ProcesoConfiguracion.ProcesoElementos;

        public IEnumerable<Proceso> ProcesoElementos
        {
            get
            {
                var Procesos = ProcesoConfiguracion.ProcesoElementos;

                // Runs only as the caller enumerates, re-reading the section each time.
                foreach (Proceso Proceso in Procesos)
                {
                    if (Proceso != null)
                        yield return Proceso;
                }
            }
        }
    }
}
