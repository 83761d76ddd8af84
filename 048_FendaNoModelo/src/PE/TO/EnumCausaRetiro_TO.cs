/*
 * Retirement cause codes, each number 0 to 21 used once, declared out of numeric order, with
 * POR_FALLECIMIENTO an alias of Fallecimiento at 5. NoAplica is 0, so an unset value reads as
 * NoAplica, and Enum.GetValues lists the causes by value, not in declaration order.
 */
namespace FendaNo.Modelo.PE.TO
{
    public enum EnumCausaRetiro_TO
    {
        Voluntario = 1,
        TerminacionContrato = 2,
        Insubsistencia = 3,
        /// <summary>
        /// Historico is 8 though it is declared before 5.
        /// </summary>
        Historico = 8,
        Fallecimiento = 5,
        /// <summary>
        /// Name under which the TO AuxiliosPrc reads the same cause (CausaRetiroVinculacionEnum_MPP).
        /// </summary>
        POR_FALLECIMIENTO = Fallecimiento,
        TerminacionProvisionalidad = 6,
        DestitucionporSancion = 7,
        RetiroForzosoEdad = 4,
        PensionInvalidez = 9,
        TrasladoNombramiento = 10,
        NoAplica = 0,
        TrasladoConcurso = 16,
        TrasladoSecretaria = 11,
        Trasladosecretariaretirodefinitivo = 12,
        NoSuperoPeriodoPrueba = 13,
        ConcursoMaternVacDef = 15,
        Inhabilidad = 14,
        RevocatoriadeNombramiento = 19,
        AbandonoCargo = 17,
        SupresiónCargo = 18,
        CondenaporDelito = 20,
        TerminacióndePeriododePrueba = 21
    }
}
