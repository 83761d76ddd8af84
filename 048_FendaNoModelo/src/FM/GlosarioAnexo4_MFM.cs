/*
 * One flat row of a fixed report layout whose property names end in C0 to C55 in declaration
 * order, so each suffix gives the field's position. The fields cover the causante, a second person
 * in the PensBene fields, an entity in the Admintdr and Dppe fields, pension type and resolution,
 * payment, suspension, retirement and death dates, and file metadata. Later columns add modality,
 * sharing, payer and survival states. Most dates are plain strings and most numeric codes are
 * nullable decimals.
 */
using System;


namespace FendaNo.Modelo.FM
{
    public partial class GlosarioAnexo4_MFM
    {
        /// <summary>
        /// Nullable decimal, whereas GlosarioAnexo2_MFM uses an int record type.
        /// </summary>
        public Nullable<decimal> TipoRegistroC0 { get; set; }
        public string TipoIdCausanteC1 { get; set; }
        public string NumeroIdCausanteC2 { get; set; }
        public string PrimerApellidoCausanteC3 { get; set; }
        public string SegundoApellidoCausanteC4 { get; set; }
        public string PrimerNombreCausanteC5 { get; set; }
        public string SegundoNombreCausanteC6 { get; set; }
        public string TipoIdPensBeneCasosPagoUnicoC7 { get; set; }
        public string NumeroIdPensBeneCasosPagoUnicoC8 { get; set; }
        public string CodigoGeneroPensBeneficiarloCasosPagoUnicoC9 { get; set; }
        /// <summary>
        /// Dates from here on are strings, not DateTime, so this class does no parsing or range
        /// checks on them.
        /// </summary>
        public string FechaNacimientoPensBeneCasosPagoUmcoC10 { get; set; }
        public string DepartamentoNacimientoPensBeneCasosPagoUmcoC11 { get; set; }
        public string MunicipioNacimientoPensBeneCasosPagoUmcoC12 { get; set; }
        public string PrimerApellidoPensBeneCasosPagoUnicoC13 { get; set; }
        public string SegundoApellidoPensBeneAraCasosPagoUnicoC14 { get; set; }
        public string PrimerNombrePensBeneficianoCasosPagoUnicoC15 { get; set; }
        public string SegundoNombrePensBeneCasosPagoUnicoC16 { get; set; }
        public string DepartamentoResidenciaPensBeneCasosPagoUnicoC17 { get; set; }
        public string MunicipioResidenciaPensBeneficiarioC18 { get; set; }
        public string PensionadoResidenteExtranjeroC19 { get; set; }
        public string PensionadoCuyoPagoSituaExtranjeroC20 { get; set; }
        public string TipoIdEntidadReconocedoraAdmintdrDppeC21 { get; set; }
        public string NumeroIdEntidadReconocedoraAdmintdrDppeC22 { get; set; }
        public string DigitoVerificacionEntidadReconocedoraAdmintdrDppeC23 { get; set; }
        public string RazonSocialEntidadReconocedoraAdmintdrDppeC24 { get; set; }
        /// <summary>
        /// Numeric codes such as C25, C26, C31 and C37 are nullable decimals, so null marks an
        /// absent value rather than 0.
        /// </summary>
        public Nullable<decimal> CodigoTipoPensionOtraPrestacionPagoUnicoC25 { get; set; }
        public Nullable<decimal> TipoPensionadoC26 { get; set; }
        public string NumeroResolucionActoReconocimientoPensionC27 { get; set; }
        public string FechaResolucionActoReconocimientoPensionC28 { get; set; }
        public string FechaInicioPagoPensionalC29 { get; set; }
        public string FechaSuspensionReactivacionPagoMesadaPensionalC30 { get; set; }
        public Nullable<decimal> CausaSuspensionReactivacionPagoMesadaPensionalC31 { get; set; }
        public Nullable<decimal> MesadaPensionalC32 { get; set; }
        /// <summary>
        /// C33 is a string, while the percentages in C34 and C35 are nullable decimals, so the
        /// three need different handling when formatted.
        /// </summary>
        public string PorcentajeIngresoBaseLiquidacionC33 { get; set; }
        public Nullable<decimal> PorcentajePerdidaCapacidadLaboralIncapacidadPermanenteParcialC34 { get; set; }
        public Nullable<decimal> PorcentajePerdidaCapacidadLaboralInvalidezC35 { get; set; }
        public string FechaRetiroPensionC36 { get; set; }
        public Nullable<decimal> CausaRetiroPensionMovimientosTipoPensionFamiliarC37 { get; set; }
        public string FechaFallecimientoC38 { get; set; }
        /// <summary>
        /// C39 to C42 describe the whole file but are carried on every row instance.
        /// </summary>
        public string FechaInicialPeriodoInformacionC39 { get; set; }
        public string FechaFinalEriodoInformacionC40 { get; set; }
        public string TotalRegistrosRelacionadosArchivoC41 { get; set; }
        public string NombreArchivoC42 { get; set; }
        /// <summary>
        /// Fields from C43 onward continue the same numbering after the file-level fields.
        /// </summary>
        public Nullable<decimal> ModalidadPensionC43 { get; set; }
        public string PensionCompartidaC44 { get; set; }
        public string TipoIdEntidadEntidadAdmintdrReconoceAdminDppeC45 { get; set; }
        public string NumeroIdEntidadEntidadAdmintdrReconoceAdminDppeC46 { get; set; }
        public string RazonSocialEntidadEntldadAdmintdrReconoceAdminDppeC47 { get; set; }
        public string TipoIdPagadorPensionC48 { get; set; }
        public string NumeroIdPagadorPensionC49 { get; set; }
        public string RazonSocialPagadorPensionC50 { get; set; }
        public Nullable<decimal> IdentificadorPensionRuafC51 { get; set; }
        /// <summary>
        /// C52 and C54 are nullable decimal states, each followed by a string date in C53 and C55.
        /// </summary>
        public Nullable<decimal> EstadoSupervivenciaTitularPensionadoC52 { get; set; }
        public string FechaFallecimientoTitularPensionadoC53 { get; set; }
        public Nullable<decimal> EstadoSupervivenciaTitularCausanteC54 { get; set; }
        public string FechaFallecimientoTitularCausanteC55 { get; set; }
    }

}
