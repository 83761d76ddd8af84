namespace FendaNo.Modelo.AH
{
    /// <summary>
    /// Request state (Peticion_MH.ESTADO) and its description.
    /// </summary>
    public class EstadoPeticion_MH
    {
        public string ESTADO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
