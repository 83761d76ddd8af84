/*
 * Lists all act states from a context opened on a caller-supplied connection string and disposed
 * after each call. At construction, the class also creates an Oracle connection from the Motor's
 * prestaciones económicas connection string.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using System.Collections.Generic;
using FendaNo.BD.Contexto;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Data.SqlClient;
using static Dapper.SqlMapper;
using Dapper;
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionActoBD_TO : BaseBD
    {

        private readonly IDbConnection _dbConnection;

        public PrestacionActoBD_TO(Motor motor) : base(motor)
        {
            // The constructor only creates the connection object; it does not open it.
            _dbConnection = new OracleConnection(motor.CadenaConexionBDContextoPrestacionesEconomicasTO);
        }

        #region>>>>> ESTADO ACTO <<<<<<

        /// ********************************************************************************************** 
        /// <summary>
        /// Obtener estados de acto - Toma contexto desde las PE particulares
        /// </summary>
        /// ********************************************************************************************** 
        public List<EstadoActo_MPE> CargarEstadoActoLista(string cadenaConexion)
        {
            // ToList materializes the rows before the context is disposed at the end of the using
            // block, so the returned list stays usable afterwards.
            using (PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                // Every state row is returned, with no filter or ordering applied.
                var estadoActoResponse = _contexto.EstadoActo_MPE.ToList();
                return estadoActoResponse;
            }

        }

        #endregion


    }
}
