namespace FendaNo.Modelo.AH
{
    /// <summary>
    /// Worker who files a request (Peticion_MH.CODTRABAJADOR) and the role he holds.
    /// </summary>
    public class Empleado_MH
    {
        public decimal CODTRABAJADOR { get; set; }
        public decimal CODROL { get; set; }
        public string ROL { get; set; }
    }
}
