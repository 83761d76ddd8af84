namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Grupo activo de un empleado (055 EmpleadoUC).
    /// </summary>
    public class GrupoEmpleado_MAH
    {
        public decimal CODGRUPO { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }
}
