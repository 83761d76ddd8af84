/*
 * Reads employee records from the PE context that the constructor takes from the Motor. It offers
 * a single lookup by employee code and a listing filtered by text. Both build a LINQ query that
 * Entity Framework Core runs asynchronously.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public class EmpleadoBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public EmpleadoBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public async Task<Empleado_MPE> BuscarEmpleadoAsync(decimal? codEmpleado = default)
        {
            // Returns the first row whose code matches, or null when none does.
            return await _contexto.Empleado_MPE.FirstOrDefaultAsync(x => x.CODEMPLEADO == codEmpleado);
        }


        public async Task<List<Empleado_MPE>> ListadoEmpleadoAsync(string filtro = null)
        {
            var query = _contexto.Empleado_MPE.AsQueryable();

            // Verifica si el filtro es un número válido
            if (decimal.TryParse(filtro, out decimal codEmpleado) && codEmpleado != 0)
            {
                // A filter such as "15" matches only employee 15. A filter of "0" skips this
                // branch, so it is searched as text in names.
                query = query.Where(x => x.CODEMPLEADO == codEmpleado);
            }
            else if (!string.IsNullOrEmpty(filtro))
            {
                // A non-numeric filter matches rows whose first or last names contain it.
                query = query.Where(x => x.NOMBRES.Contains(filtro) || x.APELLIDOS.Contains(filtro));
            }

            // With a null or empty filter, no condition is added and every employee row is
            // returned.
            return await query.ToListAsync();
        }

    }

}
