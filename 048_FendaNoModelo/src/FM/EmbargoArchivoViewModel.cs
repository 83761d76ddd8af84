namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Modelo utilizado para archivo plano TXT de pagos 
    /// </summary>
    public class EmbargoArchivoViewModel
    {
        /// <summary>
        /// CodCronograma
        /// </summary>
        public string CodCronogramaTexto { get; set; }
    }
}
