/*
 * Groups one attribute grade row with its activity rows and role grade rows. The two lists are
 * null until assigned.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class GerenteCalificacionAtributo
    {
        public EvaCalAtributo_MED EvaCalAtributo_MED { get; set; }
        public List<EvaCalAtributoActividad_MED> EvaCalAtributoActividadLista { get; set; }
        public List<EvaCalEmpleadoRol_MED> EvaCalEmpleadoRolLista { get; set; }
    }
}
