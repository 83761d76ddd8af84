using EvbeLio.FM.Modelo;
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    public class InformacionParaFiltrar_M
    {
        /// <summary>
        /// Indica si usa o no la base de datos con información de GALBEDEX para retornar los reportes.
        /// </summary>
        public bool UsaBDFOMAG { get; set; }

        /// <summary>
        /// Both lists start empty, so reading them needs no null check unless a caller assigns
        /// null.
        /// </summary>
        public List<AsignadoIntCesantias_MFM> AsignadoLista { get; set; } = new List<AsignadoIntCesantias_MFM>();
        public List<EstadoAsignado_MFM> EstadoLista { get; set; } = new List<EstadoAsignado_MFM>();
    }
}
