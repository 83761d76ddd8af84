using System.Collections.Generic;
using EvbeLio.PE.Modelo;
using Entidad_MH = FendaNo.Modelo.PE.Entidad_MH;
using PensionadoRUAF_MPE = FendaNo.Modelo.Particular.PE.PensionadoRUAF_MPE;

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
