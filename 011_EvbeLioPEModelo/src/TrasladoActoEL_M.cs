namespace EvbeLio.PE.Modelo
{
    public class TrasladoActoEL_M
    {
    }
}
