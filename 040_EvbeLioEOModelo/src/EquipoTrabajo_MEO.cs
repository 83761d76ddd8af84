/*
 * One team link between an employee and a parent employee, with team code, state, description,
 * optional start and end dates, and string flags for confirmed and replacement.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class EquipoTrabajo_MEO
    {
        public decimal CODEQUIPOTRABAJO { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public decimal CODEMPLEADOPADRE { get; set; }

        public String ESTADO { get; set; }

        public String DESCRIPCION { get; set; }

        public DateTime? FECHAINICIAL { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public String CONFIRMADO { get; set; }
        public String ESREEMPLAZANTE { get; set; }
    }
}
