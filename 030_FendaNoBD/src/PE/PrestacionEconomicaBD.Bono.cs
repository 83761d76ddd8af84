using FendaNo.Modelo.PE;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD
    {
        /// <summary>
        /// Log de proceso del bono (LogProcesoBono_MPE), ordenado por código de proceso, como SeleccionarLogProcesoAuxilio.
        /// </summary>
        public List<LogProcesoBono_MPE> SeleccionarLogProcesoBono(decimal codPrestacion)
        {
            return _contexto.LogProcesoBono_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .OrderBy(x => x.CODPROCESOPRESTACIONBONO)
                .ToList();
        }
    }
}
