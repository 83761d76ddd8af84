namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Parámetro de una petición de reporte (código, tipo de dato y valor), como lo arman PrestacionPensionPrc y
    /// RespuestaPrestacionPrc antes de escribir el XML de la petición.
    /// </summary>
    public class b<TCodParametro, TTipoDato, TValor>
    {
        public b(TCodParametro codParametro, TTipoDato tipoDato, TValor valor)
        {
            CodParametro = codParametro;
            TipoDato = tipoDato;
            Valor = valor;
        }

        public TCodParametro CodParametro { get; }
        public TTipoDato TipoDato { get; }
        public TValor Valor { get; }
    }
}
