/*
 * Contracting level row with an int code, unlike the decimal CODNIVELCONTRATACION in other rows,
 * with TERMINODEFINIDO and ACTIVO kept as strings.
 */
namespace EvbeLio.PP.Modelo
{
    public class NivelContratacion_MPP
    {
        public int CODNIVELCONTRATACION { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string TERMINODEFINIDO { get; set; }
        public string VINCULACIONCLASE { get; set; }
        public string ACTIVO { get; set; }
    }
}
