using System.Collections;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto
{
    /// <summary>
    /// Command repository over one set of a context (NovedadBD: _FMContexto/_PEContexto.RepositorioComando&lt;T&gt;()):
    /// it queries like the set and adds the lookups by key and column that the callers use.
    /// </summary>
    public class RepositorioComando<T> : IQueryable<T> where T : class
    {
        private readonly DbSet<T> _set;

        public RepositorioComando(DbContext contexto)
        {
            _set = contexto.Set<T>();
        }

        public Type ElementType => ((IQueryable<T>)_set).ElementType;
        public Expression Expression => ((IQueryable<T>)_set).Expression;
        public IQueryProvider Provider => ((IQueryable<T>)_set).Provider;
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_set).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Highest value of the column named.
        /// </summary>
        public TValor Max<TValor>(string columna)
        {
            return _set.Max(x => EF.Property<TValor>(x, columna));
        }

        public async Task InsertarAsync(T entidad)
        {
            await _set.AddAsync(entidad);
        }

        public async Task<T> SeleccionarPorCodigoAsync(params object[] codigo)
        {
            return await _set.FindAsync(codigo);
        }
    }

    public static class RepositorioComandoExtension
    {
        public static RepositorioComando<T> RepositorioComando<T>(this DbContext contexto) where T : class
        {
            return new RepositorioComando<T>(contexto);
        }

        public static async Task<int> GuardarCambiosAsync(this DbContext contexto)
        {
            return await contexto.SaveChangesAsync();
        }
    }
}
