/*
 * Groups a temporary team list, a list of bosses, and single entries for the boss, the replacement
 * and the employee.
 */
using System.Collections.Generic;

namespace EvbeLio.EO.Modelo
{
    public class EquipoTrabajoNuevo
    {
        /// <summary>
        /// All five members start as empty instances, so none is null unless a caller assigns null
        /// later.
        /// </summary>
        public EquipoTrabajoNuevo()
        {
            EquipoTemporal = new List<EquipoTrabajo_MEOE>();
            EquipoTrabajoJefe = new EquipoTrabajo_MEOE();
            EquipoTrabajoReemplazo = new EquipoTrabajo_MEOE();
            EquipoTrabajoEmpleado = new EquipoTrabajo_MEOE();
            Listajefe = new List<EquipoTrabajo_MEOE>();
        }

        public List<EquipoTrabajo_MEOE> EquipoTemporal { get; set; }
        public List<EquipoTrabajo_MEOE> Listajefe { get; set; }

        public EquipoTrabajo_MEOE EquipoTrabajoJefe { get; set; }

        public EquipoTrabajo_MEOE EquipoTrabajoReemplazo { get; set; }

        public EquipoTrabajo_MEOE EquipoTrabajoEmpleado { get; set; }
    }
}
