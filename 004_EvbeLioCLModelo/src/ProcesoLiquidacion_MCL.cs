/*
 * Holds one record of string fields plus a nullable CODEMPRESA, with no behavior.
 */
namespace EvbeLio.CL.Modelo
{
    public class ProcesoLiquidacion_MCL
    {
        public string CODNOMINA { get; set; }

        public string NOMINA { get; set; }

        public string ESTADO { get; set; }

        public string PUBLICAR { get; set; }

        public string MENSAJE { get; set; }

        public decimal? CODEMPRESA { get; set; }

    }
}
