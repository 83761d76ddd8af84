using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace FendaNo.BD
{
    /// <summary>
    /// Loads the references and lists of an entity that its context does not map as navigations
    /// (PrestacionEconomicaBD.SeleccionarAsync): the referenced row is the one whose key equals the entity's property of
    /// the same name (converted to the key's type), and a list holds the rows whose key property matches it likewise.
    /// </summary>
    public static class EntityHelper
    {
        public static async Task LoadReferenceAsync<TEntity, TProperty>(DbContext contexto, TEntity entidad,
            Expression<Func<TEntity, TProperty>> referencia) where TEntity : class where TProperty : class
        {
            IProperty clave = contexto.Model.FindEntityType(typeof(TProperty)).FindPrimaryKey().Properties.Single();
            object valor = typeof(TEntity).GetProperty(clave.Name).GetValue(entidad);
            object registro = valor == null ? null
                : await contexto.FindAsync(typeof(TProperty), Convert.ChangeType(valor, Nullable.GetUnderlyingType(clave.ClrType) ?? clave.ClrType));
            ((PropertyInfo)((MemberExpression)referencia.Body).Member).SetValue(entidad, registro);
        }

        public static async Task LoadCollection<TEntity, TElement>(DbContext contexto, TEntity entidad,
            Expression<Func<TEntity, List<TElement>>> lista, Expression<Func<TElement, bool>> filtro)
            where TEntity : class where TElement : class
        {
            IProperty clave = contexto.Model.FindEntityType(typeof(TElement)).FindPrimaryKey().Properties.Single();
            object valor = typeof(TEntity).GetProperty(clave.Name).GetValue(entidad);
            ParameterExpression x = Expression.Parameter(typeof(TElement), "x");
            var igual = Expression.Lambda<Func<TElement, bool>>(Expression.Equal(Expression.Property(x, clave.Name),
                Expression.Constant(Convert.ChangeType(valor, Nullable.GetUnderlyingType(clave.ClrType) ?? clave.ClrType), clave.ClrType)), x);
            List<TElement> registros = await contexto.Set<TElement>().Where(igual).Where(filtro).ToListAsync();
            ((PropertyInfo)((MemberExpression)lista.Body).Member).SetValue(entidad, registros);
        }

        /// <summary>
        /// Attaches the entity to the set when the context does not track it yet.
        /// </summary>
        public static void Attached<TEntity>(DbSet<TEntity> conjunto, TEntity entidad) where TEntity : class
        {
            if (!conjunto.Local.Contains(entidad))
                conjunto.Attach(entidad);
        }
    }
}
