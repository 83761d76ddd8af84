/*
 * A sequence code with its decimal SECUENCIA value.
 */
namespace FendaNo.Modelo.AH
{
    public class SecuenciaGlobal_MH
    {
        public string CODSECUENCIA { get; set; }
        public decimal SECUENCIA { get; set; }
    }
}
