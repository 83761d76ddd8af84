/*
 * Data class keyed by SECUENCIAAUSENCIA and NUMVINCULACION, the same two keys carried by
 * RecobroDocumento_MSS, RecobroEvolucion_MSS and RecobroPago_MSS.
 */
namespace EvbeLio.SS.Modelo
{
    public class AusenciaRecobro_MSS
    {
        public decimal SECUENCIAAUSENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public string RECOBRO { get; set; }
        public decimal VALORPAGADOFONDO { get; set; }
        public decimal DIASINCAPACIDADNOMINA { get; set; }
        public decimal DIASPENDIENTESNOMINA { get; set; }
        public decimal VALORLIQUIDADONOMINA { get; set; }
    }
}
