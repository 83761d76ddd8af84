namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Same numbers as EnumTrasladoAsignacion, with Galbedex at 3.
    /// </summary>
    public enum EnumTutelaAsignacion
    {
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        Galbedex = 3,

        // Filing (step 3) and appeal (step 4) assignments: the numbers 011's EnumTutelaAsignacion gives these steps (Tutela, Primo).
        Radicado = 4,

        InterposicionRecurso = 5,

        // names 002 PrestacionTutelaPrc asks the validator and the reviewer by (011 calls them ASIGNVALDOC, ASIGNSUST)
        Validador = ValidacionDocumentos,

        Sustanciador = Sustanciacion
    }

}
