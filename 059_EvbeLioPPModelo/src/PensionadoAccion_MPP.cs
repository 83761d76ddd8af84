namespace EvbeLio.PP.Modelo
{
    public class PensionadoAccion_MPP
    {
        public decimal CODPENSIONADOACCION { get; set; }
    }
}
