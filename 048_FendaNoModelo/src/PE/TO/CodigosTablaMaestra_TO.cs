namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Códigos de tablas maestras que compara la capa de datos TO.
    /// </summary>
    public static class CodigosTablaMaestra_TO
    {
        /// <summary>
        /// Tipos de prestación. The two withdrawal-on-end-of-contributions codes are guesses (no file
        /// gives them): the next free ones after the highest benefit type the code compares (122).
        /// </summary>
        public enum TipoPrestacion
        {
            RetiroDefinitivoCeseAporte = 123,
            RetiroParcialCeseAporte = 124
        }

        /// <summary>
        /// Régimen de cesantías: 1 anualizado, 2 retroactivo (as PrestacionSXMPrc and AnticipoPrc read
        /// the code).
        /// </summary>
        public enum RegimenCesantias
        {
            CesantiasAnualizado = 1,
            CesantiasRetroactivo = 2
        }
    }
}
