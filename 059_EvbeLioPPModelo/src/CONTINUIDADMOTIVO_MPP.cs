/*
 * Pairs a continuity-reason code with its text, plus an extra OPCIONES number.
 */
namespace EvbeLio.PP.Modelo
{
    public class CONTINUIDADMOTIVO_MPP
    {
        public decimal CODCONTINUIDADMOTIVO { get; set; }
        public string CONTINUIDADMOTIVO { get; set; }

        //Atributos extendidos
        public decimal OPCIONES { get; set; }
    }
}
