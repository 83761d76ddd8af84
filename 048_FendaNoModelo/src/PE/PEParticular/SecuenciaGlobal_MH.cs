/*
 * Holds a numeric SECUENCIA under a string CODSECUENCIA; it has no increment logic of its own.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class SecuenciaGlobal_MH
    {
        public string CODSECUENCIA { get; set; }

        public decimal SECUENCIA { get; set; }
    }
}
