/*
 * Keeps a fixed lookup from each listed TipoFiltroEspecial value to a ConfigFiltroEspecial, which
 * holds two setting names and a default value as strings; the table is built once, when the static
 * class is first used.
 */
using EvbeLio.HG.Modelo;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class ConfigFiltroEspecial
    {
        public string ConfiguracionCodTipos { get; set; }

        public string ConfiguracionEncendido { get; set; }

        public string ValorPorDefecto { get; set; }
    }

    public static class TipoFiltroOTEspecialExtensions
    {
        /// <summary>
        /// Only SXM and Fallo have entries, both with default "0"; indexing with any other enum
        /// value throws KeyNotFoundException, while TryGetValue returns false instead.
        /// </summary>
        public static readonly Dictionary<TipoFiltroEspecial, ConfigFiltroEspecial> _filtrosEspeciales = new Dictionary<TipoFiltroEspecial, ConfigFiltroEspecial>
    {
        { TipoFiltroEspecial.SXM, new ConfigFiltroEspecial
            {
                ConfiguracionCodTipos = "TIPOTRAMSXM",
                ConfiguracionEncendido = "PRENDERSXM",
                ValorPorDefecto = "0"
            }
        },
        { TipoFiltroEspecial.Fallo, new ConfigFiltroEspecial
            {
                ConfiguracionCodTipos = "TIPOTRAMFALLO",
                ConfiguracionEncendido = "PRENDERFALLO",
                ValorPorDefecto = "0"
            }
        }
    };
    }
}
