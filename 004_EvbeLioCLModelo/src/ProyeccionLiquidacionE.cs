/*
 * Holds one result row with a process code, position, grade, concept and two amounts. Each member
 * also appears, with the same type, in ProyeccionLiquidacion_MCL.
 */
namespace EvbeLio.CL.Modelo
{
    public class ProyeccionLiquidacionE
    {
        public string CODPROYECCIONPROCESO { get; set; }
        public string PROCESOTIPO { get; set; }
        public decimal PERIODOSPROYECTADOS { get; set; }
        public string CODCARGO { get; set; }
        public string GRADO { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal VALOR { get; set; }
        public decimal VALORPROYECTADO { get; set; }
    }
}
