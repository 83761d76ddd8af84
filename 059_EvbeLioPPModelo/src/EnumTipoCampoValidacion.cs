namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Contiene los tipos de validacion con los que se realiza la validacion externa
    /// </summary>
    public enum EnumTipoCampoValidacion
    {
        Vinculacion = 1,
        Banco = 2,
        Sucursal = 3,
        Ciudad = 4,
        CuentaTipo = 5,
        /// <summary>
        /// Names the field being validated; this is not a value of EnumEstadoCuentaBancaria.
        /// </summary>
        EstadoCuentaBancaria = 6,
        TipoDocumento = 7
    }
}
