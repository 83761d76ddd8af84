namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Detalle de un alias numérico (tabla ALIASNUMERODET_TH).
    /// </summary>
    public class AliasNumeroDet_M
    {
        public string CODALIASNUMERO { get; set; }

        public decimal CODENTRADA { get; set; }
    }
}
