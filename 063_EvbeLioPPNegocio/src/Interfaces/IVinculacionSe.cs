namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Servicio de vinculaciones (VinculacionSe).
    /// </summary>
    public interface IVinculacionSe
    {
    }
}
