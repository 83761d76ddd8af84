/*
 * Forwards list queries for any reference type to a PEListaBD_TO built on the same Motor. Results
 * come back either unfiltered or filtered by a LINQ expression, exactly as that object returns
 * them.
 */
using FendaNo.Modelo.PE.TO;
using FendaNo.BD.PE.TO;
using System.Linq.Expressions;

namespace FendaNo.Proceso.PE.TO {
	public class PEListaPrc : BasePrc {
		private readonly PEListaBD_TO _listaBD;

		public PEListaPrc(FendaNo.BD.Motor motor) : base(motor) {
			_listaBD = new FendaNo.BD.PE.TO.PEListaBD_TO(motor);
		}

		#region Métodos públicos

		public IEnumerable<T> ObtenerLista<T>() where T : class {
			return _listaBD.ObtenerLista<T>();
		}
		public IEnumerable<T> ObtenerLista<T>(Expression<Func<T, bool>> filtro) where T : class {
			return _listaBD.ObtenerLista<T>(filtro);
		}

		#endregion
	}
}
