namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Valor liquidado a un pensionado por novedad periódica, antes de asignar los embargos.
    /// </summary>
    public class PagoPensionadoEmbargoPrevio_M
    {
        public decimal CODNOVPERIODICA { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public string CODNOMINA { get; set; }

        public decimal VALOR { get; set; }
    }
}
