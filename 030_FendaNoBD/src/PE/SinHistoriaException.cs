using System;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// El empleado no tiene historia salarial consolidada (TrasladoAporteBD.SeleccionarListaXEmpleado).
    /// </summary>
    public class SinHistoriaException : ApplicationException
    {
        public SinHistoriaException() : base("El empleado no tiene historia salarial consolidada") { }
    }
}
