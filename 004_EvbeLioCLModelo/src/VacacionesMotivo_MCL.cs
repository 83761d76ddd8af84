/*
 * Holds CODVACACIONESMOTIVO, its MOTIVO text, a CODVACACIONESORIGEN number and an ESTADO string.
 */
namespace EvbeLio.CL.Modelo
{
    public class VacacionesMotivo_MCL
    {
        public decimal CODVACACIONESMOTIVO { get; set; }
        public string MOTIVO { get; set; }
        public decimal CODVACACIONESORIGEN { get; set; }
        public string ESTADO { get; set; }
    }
}
