namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Modelo para la tabla VACACIONESTOMADAS_TCL, con la llave que le dan los contextos que la mapean.
    /// </summary>
    public class VacacionesTomadas_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal PROCESO { get; set; }
    }
}
