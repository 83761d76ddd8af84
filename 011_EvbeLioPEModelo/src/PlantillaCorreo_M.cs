namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Formato, asunto y cuerpo de una plantilla de correo (PrestacionPrc.CargarPlantillaCorreo).
    /// </summary>
    public class PlantillaCorreo_M
    {
        public string Formato { get; set; }
        public string Asunto { get; set; }
        public string Cuerpo { get; set; }
    }
}
