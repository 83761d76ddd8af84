namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Values of TipoPrestacion_MPE.OPCIONES (PE ExpedienteController lists the parent types); code in no file: guessed.
    /// </summary>
    public enum EnumTipoPrestacionOpciones
    {
        Padre = 1
    }
}
