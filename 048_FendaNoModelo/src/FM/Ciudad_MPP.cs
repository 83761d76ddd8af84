/*
 * City code with two text forms, CIUDAD and CIUDADEXT.
 */
namespace FendaNo.Modelo.FM
{
    public partial class Ciudad_MPP
    {
        public decimal CODCIUDAD { get; set; }
        public string CIUDAD { get; set; }
        public string CIUDADEXT { get; set; }
    }
}
