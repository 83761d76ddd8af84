namespace EvbeLio.PE.Modelo
{
    /// <summary>
    ///  Motivo de un proceso de certificación.
    ///  Tabla COMMON.CTLGD
    ///  Categoria: [PELQCMOTIV]
    /// </summary>
    public enum CertificacionCesMotivoEnum
    {
        /// <summary>
        /// These values must match the catalog codes, so existing numbers must not change.
        /// </summary>
        Parcial = 1,
        Definitiva =2,
        DefinitivaABeneficiario =3,
        AjusteCesantias=4
    }
}
