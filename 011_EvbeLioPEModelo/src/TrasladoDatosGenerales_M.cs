namespace EvbeLio.PE.Modelo
{
    public class TrasladoDatosGenerales_M
    {
    }
}
