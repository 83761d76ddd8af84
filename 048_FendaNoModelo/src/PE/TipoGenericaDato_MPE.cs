namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Fila de la tabla TIPO_GENERICA_DATO (valores genéricos: cronogramas, tipos de valor de cesantías).
    /// </summary>
    public class TipoGenericaDato_MPE
    {
        public decimal Id { get; set; }
        public string VALOR { get; set; }
        public string TEXTO2 { get; set; }
        public string TEXTO3 { get; set; }
    }
}
