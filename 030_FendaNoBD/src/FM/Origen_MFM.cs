/*
 * Plain data holder pairing a decimal CODORIGEN with a string ORIGEN, both freely settable.
 */
namespace FendaNo.BD.FM
{
    public class Origen_MFM
    {
        public decimal CODORIGEN { get; set; }
        public string ORIGEN { get; set; }

    }
}
