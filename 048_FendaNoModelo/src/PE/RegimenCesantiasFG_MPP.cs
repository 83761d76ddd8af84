/*
 * Decimal code and text name pair for one REGIMENCESANTIASFG entry; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class RegimenCesantiasFG_MPP
    {
        public decimal CODREGIMENCESANTIASFG { get; set; }
        public string REGIMENCESANTIASFG { get; set; }
    }
}
