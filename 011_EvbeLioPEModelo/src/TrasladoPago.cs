namespace EvbeLio.PE.Modelo
{
    public class TrasladoPago
    {
    }
}
