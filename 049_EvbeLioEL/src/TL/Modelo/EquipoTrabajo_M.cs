using System;

namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Vínculo de un empleado con su jefe (EQUIPOTRABAJO_TEO) y su nombre, para la gestión de personal de los trámites:
    /// el jefe inmediato, el empleado del trámite, los subordinados del jefe y el reemplazo que el jefe tiene asignado.
    /// </summary>
    public class EquipoTrabajo_M
    {
        public decimal CODEMPLEADO { get; set; }

        public string NOMBRESEMPLEADO { get; set; }

        public decimal? CODEMPLEADOPADRE { get; set; }

        public DateTime? FECHAINICIAL { get; set; }

        public DateTime? FECHAFIN { get; set; }
    }
}
