/*
 * Reads reference lists and single lookup values from the databases reached through the Motor.
 * Generic methods return every row of an entity type through one of the Entity Framework contexts
 * taken from the Motor, or run raw SQL through Dapper on Oracle connections. Specific methods load
 * access reasons, active address nomenclature for a group, and a city's CIUDADEXT value. The
 * contexts and both connections are set once in the constructor and shared by all calls on an
 * instance, while the Particular methods work from a connection string given on each call.
 */
namespace FendaNo.BD.HG.TO
{
    using Dapper;
    using FendaNo.BD.Contexto;
    using FendaNo.BD.Contexto.TO;
    using FendaNo.Comun;
    using FendaNo.Modelo.PE;
    using FendaNo.Modelo.PP;
    using Microsoft.EntityFrameworkCore;
    using Oracle.ManagedDataAccess.Client;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    public class ListasBD_TO : BaseBD
    {
        private readonly PEPrestacionContexto_TO _contexto;
        private readonly PPContexto_TO _contextoPP;
        private readonly IDbConnection _dbConnectionPE;
        private readonly IDbConnection _dbConnectionPP;
        private readonly FMContexto _fmContexto;

        private readonly PEContexto _peContexto;

        public ListasBD_TO(Motor motor)
            : base(motor)
        {
            _contexto = motor.PEPrestacionContexto_TO;
            _contextoPP = motor.PPContexto_TO;
            // Both connections use the same general connection string but are separate objects, so
            // PE and PP queries never share one connection instance. They are left closed; Dapper
            // opens a closed connection for a query and closes it afterwards.
            _dbConnectionPE = new OracleConnection(motor.CadenaConexionGeneral);
            _dbConnectionPP = new OracleConnection(motor.CadenaConexionGeneral);
            _peContexto = motor.PEContexto;
            _fmContexto = motor.FMContexto;
        }

        /// <summary>
        /// Carga lista de HumanoPE_PRESTACION
        /// </summary>
        /// <returns>Lista de HumanoPE_PRESTACION</returns>
        public async Task<IEnumerable<T>> ObtenerListaPEPrestacionAsync<T>() where T : class
        {
            // T must be an entity type mapped in PEContexto; the whole set is loaded with no
            // filter.
            List<T> lista = await _peContexto.Set<T>().ToListAsync();

            return lista;
        }

        public async Task<IEnumerable<T>> ObtenerListaParticularAsync<T>(string cadenaConexion) where T : class
        {
            // A new context is created for each call against the given string and disposed when
            // the block ends. The list is fully materialized first, so it stays usable after
            // disposal.
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                List<T> lista = await contexto.Set<T>().ToListAsync();
                return lista;
            }
        }

        public async Task<IEnumerable<T>> ObtenerListaFMListaAsync<T>() where T : class
        {
            List<T> lista = await _fmContexto.Set<T>().ToListAsync();

            return lista;
        }

        public List <Modelo.FM.MotivoAcceso_MH> CargarListaMotivoAcceso()
        {
            // Synchronous, unlike the other loaders, so the caller blocks until the whole table is
            // read.
            return _fmContexto.MotivoAcceso_MH.ToList();

        }

        public async Task<string> ValidarCiudadColombiaExt(decimal codiCiudad)
        {
            // Takes the first city whose CODCIUDAD matches; when none matches the method returns
            // an empty string instead of null.
            CiudadColombia_VPP datosCiudad = await _peContexto.CiudadColombia_VPP.FirstOrDefaultAsync(x => x.CODCIUDAD == codiCiudad);

            return datosCiudad == null ? string.Empty : datosCiudad.CIUDADEXT;
        }

        public async Task<IEnumerable<T>> ObtenerListaPEPrestacionQueryAsync<T>(string query) where T : class
        {
            // The query text is sent as given, with no parameters.
            IEnumerable<T> queryResult = await _dbConnectionPE.QueryAsync<T>(query);

            return queryResult.ToList();
        }

        public async Task<IEnumerable<T>> ObtenerListaParticularPrestacion<T>(string query, string cadenaConexion) where T : class
        {
            OracleConnection dbConnection = new OracleConnection(cadenaConexion);

            IEnumerable<T> queryResult = await dbConnection.QueryAsync<T>(query);

            return queryResult.ToList();
        }

        public async Task<List<Modelo.PE.DireccionNomenclatura_MH>> ObtenerDireccionNomenclatura(string condicion)
        {
            // Only rows of the requested group whose ACTIVO is "S" come back; an unknown group
            // gives an empty list.
            List<Modelo.PE.DireccionNomenclatura_MH> Lista = await _peContexto.DireccionNomenclatura_MH.Where(x => x.GRUPONOMENCLATURA == condicion && x.ACTIVO == "S").ToListAsync();
            return Lista;
        }

        public async Task<IEnumerable<T>> ObtenerListaPPPrestacionAsync<T>() where T : class
        {
            List<T> lista = await _contextoPP.Set<T>().ToListAsync();

            return lista;
        }

        public async Task<IEnumerable<T>> ObtenerListaPPPrestacionQueryAsync<T>(string query) where T : class
        {
            IEnumerable<T> queryResult = await _dbConnectionPP.QueryAsync<T>(query);

            return queryResult.ToList();
        }
    }
}
