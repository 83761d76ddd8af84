/*
 * Records one assignment of a benefit to a user, with the assigning user and a non-nullable date.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoAsignacionDet_MPE
    {
        public decimal CODPRESTACION { get; set; }

        public decimal CODBONOASIGNACION { get; set; }

        public string USUARIO { get; set; }

        public DateTime FECHA { get; set; }

        public string USUARIOASIGNA { get; set; }
    }
}
