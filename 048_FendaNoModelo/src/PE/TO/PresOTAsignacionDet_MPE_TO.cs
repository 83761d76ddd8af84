/*
 * Assignment detail linking CODPRESTACION to CODASIGNACION, with USUARIO, USUARIOASIGNA and FECHA.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTAsignacionDet_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODASIGNACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
