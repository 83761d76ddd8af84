using Microsoft.AspNetCore.Http;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Modelo utilizado como entrada y salida de los datos de Pago
    /// </summary>
    public class PagoViewModel
    {
        /// <summary>
        /// CodCronograma
        /// </summary>
        public string CodCronogramaTexto { get; set; }
        /// <summary>
        /// Ejecutar
        /// </summary>
        public string Ejecutar { get; set; }
        /// <summary>
        /// Consultar
        /// </summary>
        public string Consultar { get; set; }
        /// <summary>
        /// Resultados
        /// </summary>
        public string Resultados { get; set; }
    }
}
