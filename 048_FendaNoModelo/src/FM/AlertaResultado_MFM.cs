/*
 * Wraps a single integer count, CANTIDAD.
 */
namespace FendaNo.Modelo.FM
{
    public partial class AlertaResultado_MFM
    {

        public int CANTIDAD { get; set; }

    }
}
