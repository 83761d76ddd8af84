namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Almacena el tipo de clasificacion de la carpeta en el documento documental
    /// </summary>
    public enum EnumPPSharepointCarpeta
    {
        /// <summary>
        /// Same numbers as EnumPPCarpeta and the first two members of EnumOrigenPPCarpeta.
        /// </summary>
        Docente = 0,
        Entidad = 1,
        // libraries of the certification screens of 054; codes guessed (next free)
        Principal = 2,
        HISTORIA_LABORAL = 3,
        HL = 4
    }
}
