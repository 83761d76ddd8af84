using FendaNo.Modelo.PE;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Lo que TrasladoAportePrc llama de PrestacionEconomicaBD y ninguna parte tiene.
    /// </summary>
    public partial class PrestacionEconomicaBD
    {
        /// <summary>
        /// Historia de pasos del traslado (LOGPROCESOTRASLADO_VPE), en el orden de los pasos.
        /// </summary>
        public List<LogProcesoTraslado_MPE> SeleccionarLogProcesoTraslado(decimal codPrestacion)
        {
            return _contexto.LogProcesoTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderBy(x => x.CODPROCESOPRESTACIONTRASLADO).ToList();
        }
    }
}
