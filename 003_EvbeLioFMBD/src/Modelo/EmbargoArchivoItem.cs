namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Fila del archivo de embargos de un cronograma.
    /// </summary>
    public class EmbargoArchivoItem
    {
        public string SUCURSALORIGEN { get; set; }

        public string SUCURSALDESTINO { get; set; }

        public decimal TIPOPROCESO { get; set; }

        public string PROCESO { get; set; }

        public decimal JUZGADO { get; set; }

        public string NUMEROCUENTA { get; set; }

        public decimal VALORPAGADO { get; set; }

        public string TIPODOCUMENTODEMANDANTE { get; set; }

        public string NUMERODOCUMENTODEMANDANTE { get; set; }

        public decimal TIPODOCUMENTOFUNCIONARIO { get; set; }

        public string NUMERODOCUMENTOFUNCIONARIO { get; set; }

        public string APELLIDOSDEMANDANTE { get; set; }

        public string NOMBRESDEMANDANTE { get; set; }

        public string APELLIDOSFUNCIONARIO { get; set; }

        public string NOMBRESFUNCIONARIO { get; set; }

        public string CODIGODANE { get; set; }

        public string CLASEJUZGADO { get; set; }

        public string NUMEROJUZGADO { get; set; }

        public decimal? ANIOEMBARGO { get; set; }

        public string NUMEROEXPEDIENTE { get; set; }

        public string INSTANCIA { get; set; }
    }
}
