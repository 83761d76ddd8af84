namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Un acto administrativo con su archivo en base64 (PensionadoConsultaActos).
    /// </summary>
    public class PensionadoConsultaActo
    {
        public decimal CodActoAdministrativo { get; set; }
        public string Nombre { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        public string Archivo { get; set; }
    }
}
