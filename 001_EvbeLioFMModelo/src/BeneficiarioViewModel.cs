namespace EvbeLio.FM.Modelo
{
    public class BeneficiarioViewModel
    {
    }
}
