/*
 * Plain data holder pairing an origin code with its text.
 */
namespace EvbeLio.FM.BD
{
    public class Origen_MFM
    {
        public decimal CODORIGEN { get; set; }
        public string ORIGEN { get; set; }
    }
}
