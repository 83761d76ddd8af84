/*
 * Links one escalation area to another area it can escalate to, with an ACTIVO text flag.
 */
namespace FendaNo.Modelo.PE
{
    public class AreaXAreaEscalar_MTH
    {
        public decimal CODAREAXAREAE { get; set; }
        public decimal CODAREAESC { get; set; }
        public decimal CODAREAESCALARESC { get; set; }
        public string ACTIVO { get; set; }
    }
}
