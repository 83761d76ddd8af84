/*
 * Code and text that ConciliacionAsigDet_MPE refers to through CODCONCILIACIONASIG.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionAsig_MPE
    {
        public decimal CODCONCILIACIONASIG { get; set; }
        public string CONCILIACIONASIG { get; set; }
    }
}
