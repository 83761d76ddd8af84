namespace FendaNo.Modelo.PE
{
    public enum EnumHGEscalamientoCarpeta
    {
        /// <summary>
        /// Zero, so an unset value reads as Galbedex.
        /// </summary>
        Galbedex = 0,
        Secretaria = 1,
        // 055 EscalamientoController: the folder of the escalation documents (the name is the folder); code guessed, next free
        Escalamiento = 2,
        // 053 EscalamientoController: the folder of the escalation's documents (read by name); code guessed, next free
        Documento = 3,
    }
}
