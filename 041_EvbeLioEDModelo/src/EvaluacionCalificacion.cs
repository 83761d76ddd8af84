/*
 * Bundles one EvaluacionCalificacion_MED header with its attribute group, attribute type and
 * attribute lists; none is initialized, so each is null until assigned.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionCalificacion
    {
        public EvaluacionCalificacion_MED EvaluacionCalificacion_MED { get; set; }
        public List<EvaCalAtributoGrupo_MED> CalificacionAtributoGrupoLista { get; set; }
        public List<EvaCalAtributoTipo_MED> CalificacionAtributoTipoLista { get; set; }
        public List<EvaCalAtributo_MED> CalificacionAtributoLista { get; set; }
    }
}
