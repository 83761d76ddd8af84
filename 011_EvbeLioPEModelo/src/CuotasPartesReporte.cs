namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Archivo del reporte de cuotas partes (o de silencio administrativo) de una prestación de pensión:
    /// la petición que lo generó, su estado y el archivo (base64 y bytes).
    /// </summary>
    public class CuotasPartesReporte
    {
        public decimal CodReporte { get; set; }
        public string Reporte { get; set; }
        public string Estado { get; set; }
        public string Archivo { get; set; }
        public byte[] ArchivoByte { get; set; }
    }
}
