namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Tipo de documento del origen de la vinculación, con la ruta del documento cargado para la vinculación (vacía si falta)
    /// </summary>
    public class OrigenVinculacionDocumento
    {
        public string TipoDocOrigenVinc { get; set; }
        public string EsObligatorio { get; set; }
        public string Ruta { get; set; }
    }
}
