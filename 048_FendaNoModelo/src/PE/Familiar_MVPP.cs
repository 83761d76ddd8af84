/*
 * Holds an employee code, a consecutive number and a full name as plain properties.
 */
namespace FendaNo.Modelo.PE
{
    public class Familiar_MVPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string NOMBRECOMPLETO { get; set; }
    }
}
