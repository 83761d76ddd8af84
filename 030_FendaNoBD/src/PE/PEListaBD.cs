using FendaNo.BD.Contexto;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using FendaNo.Modelo.PE;

namespace FendaNo.BD.PE
{
    public class PEListaBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public PEListaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// Loads the whole table for any entity type mapped in PEContexto.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>() where T : class
        {
            List<T> lista = await _contexto.Set<T>().ToListAsync();
            return lista;
        }

        /// <summary>
        /// The filter expression runs in the database query.
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaAsync<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            List<T> lista = await _contexto.Set<T>().Where(filtro).ToListAsync();
            return lista;
        }

        /// <summary>
        /// The risk-user record of the user given (null when there is none).
        /// </summary>
        public UsuarioRiesgo_M UsuarioRiesgoRegistro(string usuario)
        {
            return _contexto.Set<UsuarioRiesgo_M>().FirstOrDefault(x => x.USUARIO == usuario);
        }

        /// <summary>
        /// Rows whose column campo holds one of the values given as text (converted to the column's type).
        /// </summary>
        public async Task<IEnumerable<T>> ObtenerListaPorCampoAsync<T>(string campo, string[] valores) where T : class
        {
            Type tipo = typeof(T).GetProperty(campo).PropertyType;
            Type tipoBase = Nullable.GetUnderlyingType(tipo) ?? tipo;
            ParameterExpression x = Expression.Parameter(typeof(T), "x");
            Expression condicion = valores
                .Select(v => (Expression)Expression.Equal(Expression.Property(x, campo), Expression.Constant(Convert.ChangeType(v, tipoBase), tipo)))
                .Aggregate(Expression.OrElse);
            return await _contexto.Set<T>().Where(Expression.Lambda<Func<T, bool>>(condicion, x)).ToListAsync();
        }

        /// <summary>
        /// Total days of the disability follow-ups.
        /// </summary>
        public decimal SumatoriaIncapacidadSeguimiento_MPE(List<IncapacidadSeguimiento_MPE> lista)
        {
            return lista.Sum(x => x.DIAS);
        }
    }
}
