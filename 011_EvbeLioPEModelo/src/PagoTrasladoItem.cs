namespace EvbeLio.PE.Modelo
{
    public class PagoTrasladoItem
    {
    }
}
