/*
 * Link row between a benefit type code and a pension document type code.
 */
namespace EvbeLio.PP.Modelo
{
    public class TPensionXTDocumento_MPP
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODPENSIONTIPODOCUMENTO { get; set; }
    }
}
