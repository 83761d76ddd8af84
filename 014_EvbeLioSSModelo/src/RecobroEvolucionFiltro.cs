/*
 * Groups the state and state-type options for two drop-downs with the list of evolution records
 * shown under them.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace EvbeLio.SS.Modelo
{
    public class RecobroEvolucionFiltro
    {
        /// <summary>
        /// Estados
        /// </summary>
        public SelectList EstadosRecobros { get; set; }
        /// <summary>
        /// Estados Tipos
        /// </summary>
        public SelectList EstadosRecobrosTipos { get; set; }

        public List<RecobroEvolucionModelView> Evolucion { get; set; }
    }
}
