namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador que contiene los diferentes motivos por los cuales la entidad puede solicitar una certificación
    /// </summary>
    public enum EnumMotivoCertificacion
    {
        /// <summary>
        /// Cesantias here is 3, unlike EnumTipoValorCesantia.Cesantias, which is 1.
        /// </summary>
        Pension = 1,
        Auxilio = 2,
        Cesantias = 3,
        BonosPensionales = 4,
        TrasladoAportes = 5,
        // motivos que el EL lleva a SolicitudCertificacion (SolicitudCertificacionController)
        CertificaSalario = 6,
        CertificacionVicerrectoria = 7,
        Honorarios = 8,
        IngresoRetiro = 9,
        SalarioAnual = 10
    }
}
