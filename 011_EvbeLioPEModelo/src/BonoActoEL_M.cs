namespace EvbeLio.PE.Modelo
{
    public class BonoActoEL_M
    {
    }
}
