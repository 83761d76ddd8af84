/*
 * Gathers the work-team view of one employee: the employee's own entry, a replacement entry, the
 * boss and boss replacement, and lists for the working group, people in charge, team entries and
 * bosses. Two bools mark whether the employee is the boss or the boss's replacement.
 */
using System.Collections.Generic;

namespace EvbeLio.EO.Modelo
{
    public class EquipoTrabajoGeneral
    {
        /// <summary>
        /// Fills every single entry and list with an empty instance, so callers can read nested
        /// members or call Add without null checks. Each EquipoTrabajo_MEOE also builds its own
        /// empty children.
        /// </summary>
        public EquipoTrabajoGeneral()
        {
            Jefe = new EquipoTrabajo_MEOE();
            JefeReemplazo = new EquipoTrabajo_MEOE();
            EquipoTrabajoEmpleado = new EquipoTrabajo_MEOE();
            EquipoTrabajoReemplazo = new EquipoTrabajo_MEOE();
            GrupoTrabajo = new List<EquipoTrabajo_MEOE>();
            PersonasACargo = new List<EquipoTrabajo_MEOE>();
            ListaEquipoTrabajoEmpleado = new List<EquipoTrabajo_MEOE>();
            ListaJefe = new List<EquipoTrabajo_MEOE>();

        }

        public EquipoTrabajo_MEOE EquipoTrabajoEmpleado { get; set; }

        public EquipoTrabajo_MEOE EquipoTrabajoReemplazo { get; set; }

        public List<EquipoTrabajo_MEOE> GrupoTrabajo { get; set; }

        public EquipoTrabajo_MEOE Jefe { get; set; }

        public bool SoyJefe { get; set; }

        public bool SoyJefeReemplazo { get; set; }

        public EquipoTrabajo_MEOE JefeReemplazo { get; set; }

        public List<EquipoTrabajo_MEOE> PersonasACargo { get; set; }

        public List<EquipoTrabajo_MEOE> ListaEquipoTrabajoEmpleado { get; set; }

        public List<EquipoTrabajo_MEOE> ListaJefe { get; set; }
    }
}
