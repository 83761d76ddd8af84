using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.Datos
{
    /// <summary>
    /// Repositorio de una tabla de Humano sobre HumanoDbContext; Startup lo registra por entidad.
    /// </summary>
    public class HumanoRepositorio<T> : IRepositorio<T> where T : class
    {
        private readonly HumanoDbContext _contexto;

        public HumanoRepositorio(HumanoDbContext contexto)
        {
            _contexto = contexto;
        }
    }
}
