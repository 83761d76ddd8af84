namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define los campos de la tabla <see cref="GlosarioAnexo4_MFM"/>.
    /// </summary>
    public class GlosarioAnexo4_MFM
    {
        /// <summary>
        /// Obtiene o establece el campo TipoRegistroC0 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? TipoRegistroC0 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo TipoIdCausanteC1 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string TipoIdCausanteC1 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo NumeroIdCausanteC2 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string NumeroIdCausanteC2 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PrimerApellidoCausanteC3 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PrimerApellidoCausanteC3 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo SegundoApellidoCausanteC4 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string SegundoApellidoCausanteC4 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PrimerNombreCausanteC5 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PrimerNombreCausanteC5 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo SegundoNombreCausanteC6 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string SegundoNombreCausanteC6 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo TipoIdPensBeneCasosPagoUnicoC7 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string TipoIdPensBeneCasosPagoUnicoC7 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo NumeroIdPensBeneCasosPagoUnicoC8 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string NumeroIdPensBeneCasosPagoUnicoC8 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo CodigoGeneroPensBeneficiarloCasosPagoUnicoC9 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string CodigoGeneroPensBeneficiarloCasosPagoUnicoC9 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaNacimientoPensBeneCasosPagoUmcoC10 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaNacimientoPensBeneCasosPagoUmcoC10 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo DepartamentoNacimientoPensBeneCasosPagoUmcoC11 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string DepartamentoNacimientoPensBeneCasosPagoUmcoC11 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo MunicipioNacimientoPensBeneCasosPagoUmcoC12 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string MunicipioNacimientoPensBeneCasosPagoUmcoC12 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PrimerApellidoPensBeneCasosPagoUnicoC13 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PrimerApellidoPensBeneCasosPagoUnicoC13 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo SegundoApellidoPensBeneAraCasosPagoUnicoC14 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string SegundoApellidoPensBeneAraCasosPagoUnicoC14 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PrimerNombrePensBeneficianoCasosPagoUnicoC15 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PrimerNombrePensBeneficianoCasosPagoUnicoC15 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo SegundoNombrePensBeneCasosPagoUnicoC16 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string SegundoNombrePensBeneCasosPagoUnicoC16 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo DepartamentoResidenciaPensBeneCasosPagoUnicoC17 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string DepartamentoResidenciaPensBeneCasosPagoUnicoC17 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo MunicipioResidenciaPensBeneficiarioC18 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string MunicipioResidenciaPensBeneficiarioC18 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PensionadoResidenteExtranjeroC19 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PensionadoResidenteExtranjeroC19 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PensionadoCuyoPagoSituaExtranjeroC20 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PensionadoCuyoPagoSituaExtranjeroC20 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo TipoIdEntidadReconocedoraAdmintdrDppeC21 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string TipoIdEntidadReconocedoraAdmintdrDppeC21 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo NumeroIdEntidadReconocedoraAdmintdrDppeC22 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string NumeroIdEntidadReconocedoraAdmintdrDppeC22 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo DigitoVerificacionEntidadReconocedoraAdmintdrDppeC23 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string DigitoVerificacionEntidadReconocedoraAdmintdrDppeC23 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo RazonSocialEntidadReconocedoraAdmintdrDppeC24 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string RazonSocialEntidadReconocedoraAdmintdrDppeC24 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo CodigoTipoPensionOtraPrestacionPagoUnicoC25 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? CodigoTipoPensionOtraPrestacionPagoUnicoC25 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo TipoPensionadoC26 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? TipoPensionadoC26 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo NumeroResolucionActoReconocimientoPensionC27 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string NumeroResolucionActoReconocimientoPensionC27 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaResolucionActoReconocimientoPensionC28 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaResolucionActoReconocimientoPensionC28 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaInicioPagoPensionalC29 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaInicioPagoPensionalC29 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaSuspensionReactivacionPagoMesadaPensionalC30 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaSuspensionReactivacionPagoMesadaPensionalC30 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo CausaSuspensionReactivacionPagoMesadaPensionalC31 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? CausaSuspensionReactivacionPagoMesadaPensionalC31 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo MesadaPensionalC32 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? MesadaPensionalC32 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PorcentajeIngresoBaseLiquidacionC33 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PorcentajeIngresoBaseLiquidacionC33 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PorcentajePerdidaCapacidadLaboralIncapacidadPermanenteParcialC34 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? PorcentajePerdidaCapacidadLaboralIncapacidadPermanenteParcialC34 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PorcentajePerdidaCapacidadLaboralInvalidezC35 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? PorcentajePerdidaCapacidadLaboralInvalidezC35 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaRetiroPensionC36 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaRetiroPensionC36 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo CausaRetiroPensionMovimientosTipoPensionFamiliarC37 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? CausaRetiroPensionMovimientosTipoPensionFamiliarC37 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaFallecimientoC38 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaFallecimientoC38 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaInicialPeriodoInformacionC39 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaInicialPeriodoInformacionC39 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaFinalEriodoInformacionC40 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaFinalEriodoInformacionC40 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo TotalRegistrosRelacionadosArchivoC41 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string TotalRegistrosRelacionadosArchivoC41 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo NombreArchivoC42 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string NombreArchivoC42 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo ModalidadPensionC43 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? ModalidadPensionC43 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo PensionCompartidaC44 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string PensionCompartidaC44 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo TipoIdEntidadEntidadAdmintdrReconoceAdminDppeC45 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string TipoIdEntidadEntidadAdmintdrReconoceAdminDppeC45 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo NumeroIdEntidadEntidadAdmintdrReconoceAdminDppeC46 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string NumeroIdEntidadEntidadAdmintdrReconoceAdminDppeC46 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo RazonSocialEntidadEntldadAdmintdrReconoceAdminDppeC47 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string RazonSocialEntidadEntldadAdmintdrReconoceAdminDppeC47 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo TipoIdPagadorPensionC48 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string TipoIdPagadorPensionC48 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo NumeroIdPagadorPensionC49 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string NumeroIdPagadorPensionC49 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo RazonSocialPagadorPensionC50 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string RazonSocialPagadorPensionC50 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo IdentificadorPensionRuafC51 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? IdentificadorPensionRuafC51 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo EstadoSupervivenciaTitularPensionadoC52 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? EstadoSupervivenciaTitularPensionadoC52 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaFallecimientoTitularPensionadoC53 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaFallecimientoTitularPensionadoC53 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo EstadoSupervivenciaTitularCausanteC54 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public decimal? EstadoSupervivenciaTitularCausanteC54 { get; set; }

        /// <summary>
        /// Obtiene o establece el campo FechaFallecimientoTitularCausanteC55 de la tabla <see cref="GlosarioAnexo4_MFM"/>.
        /// </summary>
        public string FechaFallecimientoTitularCausanteC55 { get; set; }
    }
}
