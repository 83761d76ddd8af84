/*
 * Links an escalation area code to a sub-area code.
 */
namespace FendaNo.Modelo.PE
{
    public class AreaXSubArea_MTH
    {
        public decimal CODAREAXSUBAESC { get; set; }
        public decimal CODAREAESC { get; set; }
        public decimal CODSUBAREAESC { get; set; }
    }
}
