namespace FendaNo.Modelo.PE
{
    public class Sexo_MPP
    {
        /// <summary>
        /// Unlike most lookups here, the code is a string, not a decimal.
        /// </summary>
        public string CODSEXO { get; set; }
        public string SEXO { get; set; }
    }
}
