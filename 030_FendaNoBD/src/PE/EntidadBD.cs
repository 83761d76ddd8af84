/*
 * Looks up single records in the PE context, which the constructor takes from the Motor. One
 * method reads an entity by its decimal code and the other reads a connection by its string code.
 * Each returns the first matching row, or null when no row matches.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.SqlServer.Server;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public class EntidadBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public EntidadBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            return await _contexto.Entidad_MH.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad);
        }

        public async Task<Conexion_MH> SeleccionarConexionAsync(string codConexion)
        {           
                // The connection key is a string, unlike the numeric entity key above.
                return await _contexto.Conexion_MH.FirstOrDefaultAsync(x => x.CODCONEXION == codConexion);           
        }
    }
}
