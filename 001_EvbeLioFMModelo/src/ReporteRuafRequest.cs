using System.Collections.Generic;
using EvbeLio.PE.Modelo;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Datos para generar los reportes RUAF.
    /// </summary>
    public class ReporteRuafRequest
    {
        /// <summary>
        /// Obtiene o establece la entidad.
        /// </summary>
        public Entidad_MH Entidad { get; set; }

        /// <summary>
        /// Obtiene o establece la lista de pensionados.
        /// </summary>
        public List<PensionadoRUAF_MPE> ListaPensionados { get; set; }
    }
}
