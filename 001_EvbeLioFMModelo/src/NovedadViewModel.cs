namespace EvbeLio.FM.Modelo
{
    public class NovedadViewModel
    {
    }
}
