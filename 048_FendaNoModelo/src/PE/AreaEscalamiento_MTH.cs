/*
 * Describes an escalation area by code, name, description and an ESFOMAG text flag.
 */
namespace FendaNo.Modelo.PE
{
    public class AreaEscalamiento_MTH
    {
        public decimal CODAREAESC { get; set; }
        public string AREA { get; set; }
        public string DESCRIPCION { get; set; }
        public string ESFOMAG { get; set; }
    }
}
