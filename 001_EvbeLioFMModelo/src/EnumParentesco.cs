namespace EvbeLio.FM.Modelo
{
    public enum EnumParentesco
    {
        /// <summary>
        /// Numbered 1 to 8 with no 0; Otro holds the highest value.
        /// </summary>
        ConyugeCompañero = 1, HijoDocente = 2, HijoConyuge = 3, HijoAdoptivo = 4, HijoDiscapacitado = 5, Nietomenorigual30dias = 6,
        PadreMadre=7,
        /// <summary>
        /// Code in no file; the next free number.
        /// </summary>
        Hermano = 9,
        Otro = 8 // Esta categoria debe estar siempre al final para las configuraciones de poblar select
    }
}
