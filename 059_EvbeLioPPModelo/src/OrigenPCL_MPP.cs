/*
 * Maps a PCL origin code to its abbreviation, and pension documents refer to it through
 * CODORIGENPCL.
 */
namespace EvbeLio.PP.Modelo
{
    public class OrigenPCL_MPP
    {
        public decimal CODORIGENPCL { get; set; }
        public string SIGLAPCL { get; set; }
    }
}
