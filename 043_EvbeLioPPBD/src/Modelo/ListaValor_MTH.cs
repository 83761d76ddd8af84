namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de LISTAVALOR_TH (PPContexto): lista CODLISTAVALOR con los valores que leen ColsanitasBD, NombramientosReportesBD y sus llamadores.
    /// </summary>
    public class ListaValor_MTH
    {
        public string CODLISTAVALOR { get; set; }
        public string VALOR1 { get; set; }
        public string VALOR2 { get; set; }
        public string VALOR3 { get; set; }
        public string VALOR4 { get; set; }
        public string VALOR5 { get; set; }
        public string VALOR7 { get; set; }
        public string VALOR8 { get; set; }
    }
}
