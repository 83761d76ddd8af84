using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionActoBD_TO
    {
        /// <summary>
        /// Actos de la prestación económica (en orden de creación) con la petición que generó cada documento, leídos de la
        /// base de la entidad como CargarEstadoActoLista. Un acto cuya petición no está queda con CODPETICION y PETICION vacíos.
        /// </summary>
        public List<PrestacionActoPeticion_M_TO> CargarPrestacionActoPeticionLista(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using (PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                return (from pa in _contexto.PrestacionActo_MPE
                        join pt in _contexto.Peticion_MPE on pa.CODPETICION equals pt.CODPETICION into peticiones
                        from pt in peticiones.DefaultIfEmpty()
                        where pa.CODPRESTACIONECONOMICA == codPrestacionEconomica
                        orderby pa.CODPRESTACIONACTO
                        select new PrestacionActoPeticion_M_TO
                        {
                            CODPRESTACIONACTO = pa.CODPRESTACIONACTO,
                            CODESTADOACTO = pa.CODESTADOACTO,
                            CODPETICION = pt == null ? (decimal?)null : pt.CODPETICION,
                            PETICION = pt == null ? null : pt.PETICION
                        }).ToList();
            }
        }
    }
}
