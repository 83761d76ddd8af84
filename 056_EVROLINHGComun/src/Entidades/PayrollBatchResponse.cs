/*
 * Has no JsonProperty attributes, so the JSON keys are the property names, batchCount and jobId.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollBatchResponse
    {
        public int batchCount { get; set; }
        public string jobId { get; set; }
    }
}
