/*
 * Resolves a display description for a novelty type from a homologation table, falling back to
 * text supplied by the caller.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using System.Linq;

namespace FendaNo.BD.PE
{
    public class HomologacionBD : BaseBD
    {
        private PEParticularContexto _contexto;
        public HomologacionBD(Motor motor, PEParticularContexto contexto) : base(motor)
        {
            _contexto = contexto;
        }
        /// <summary>
        /// Matches entidad and codtiponov together. If no row matches, desc comes back unchanged;
        /// for example, (1, 5, "X") with no row for that pair returns "X".
        /// </summary>
        public string DescripcionTipoNovedad(decimal entidad, decimal codtiponov, string desc)
        {
            Homologacion_MFM datos = _contexto.Homologacion_MFM.Where(x => x.entidad.Equals(entidad) && x.codTipoNov.Equals(codtiponov)).FirstOrDefault();
            string descTipoNov = datos != null ? datos.descTipoNov : desc;
            return descTipoNov;
        }
    }
    
}
