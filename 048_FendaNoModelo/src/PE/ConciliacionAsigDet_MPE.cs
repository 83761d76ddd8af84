/*
 * Links a conciliation code to a ConciliacionAsig_MPE code, recording the user, the date and the
 * assigning user.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionAsigDet_MPE
    {
        public decimal CODCONCILIACION { get; set; }
        public decimal CODCONCILIACIONASIG { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
