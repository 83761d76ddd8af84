namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Fila de la tabla PERSONA (nombres del empleado).
    /// </summary>
    public class Persona_MPE
    {
        public decimal COD_EMPLEADO { get; set; }
        public string PRIMER_NOMBRE { get; set; }
        public string SEGUNDO_NOMBRE { get; set; }
        public string PRIMER_APELLIDO { get; set; }
        public string SEGUNDO_APELLIDO { get; set; }
    }
}
