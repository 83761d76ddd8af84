namespace FendaNo.Modelo.AH
{
    /// <summary>
    /// Request type (Peticion_MH.PETICIONTIPO) and its description.
    /// </summary>
    public class TipoPeticion_MH
    {
        public string CODTIPOPETICION { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
