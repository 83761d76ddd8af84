/*
 * Carries one row of the embargo file as plain get/set properties with no logic. Codes held as
 * numbers (TipoProceso, Juzgado, TipoDocumentoFuncionario) are decimal, while document numbers,
 * the account, names and court data stay text and keep any leading zeros exactly as given.
 */
namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Fila del archivo de embargos de un cronograma.
    /// </summary>
    public class EmbargoArchivoItem
    {
        public string SucursalOrigen { get; set; }

        public string SucursalDestino { get; set; }

        public decimal TipoProceso { get; set; }

        public string Proceso { get; set; }

        public decimal Juzgado { get; set; }

        public string NumeroCuenta { get; set; }

        public decimal ValorPagado { get; set; }

        public string TipoDocumentoDemandante { get; set; }

        public string NumeroDocumentoDemandante { get; set; }

        public decimal TipoDocumentoFuncionario { get; set; }

        public string NumeroDocumentoFuncionario { get; set; }

        public string ApellidosDemandante { get; set; }

        public string NombresDemandante { get; set; }

        public string ApellidosFuncionario { get; set; }

        public string NombresFuncionario { get; set; }

        public string CodigoDane { get; set; }

        public string ClaseJuzgado { get; set; }

        public string NumeroJuzgado { get; set; }

        /// <summary>
        /// AnioEmbargo is the only nullable member, so an unset year stays null, whereas any unset
        /// decimal above reads as 0.
        /// </summary>
        public decimal? AnioEmbargo { get; set; }

        public string NumeroExpediente { get; set; }

        public string Instancia { get; set; }
    }
}
