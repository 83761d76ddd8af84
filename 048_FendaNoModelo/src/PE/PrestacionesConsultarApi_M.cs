/*
 * Pairs a string array Pretaciones with one EnumTipoPrestacionConsulta value; data only.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionesConsultarApi_M
    {
        public string[] Pretaciones { get; set; }
        public EnumTipoPrestacionConsulta TipoPrestacion { get; set; }
    }
}
