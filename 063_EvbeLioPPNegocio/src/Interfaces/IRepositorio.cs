namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Repositorio de una tabla de Humano; Startup lo registra por entidad.
    /// </summary>
    public interface IRepositorio<T> where T : class
    {
    }
}
