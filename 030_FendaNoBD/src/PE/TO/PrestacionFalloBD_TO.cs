/*
 * Reads the applicant-type and failure-type catalogues through the context taken from the engine,
 * returning each whole table as a list.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public class PrestacionFalloBD_TO : BaseBD
    {
        private readonly BDContextoPrestacionesEconomicas_TO _contexto;
        private readonly IDbConnection _dbConnection;

        public PrestacionFalloBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoPrestacionesEconomicas_TO;
            // Built from the engine's connection string, but this constructor does not open it.
            _dbConnection = new OracleConnection(motor.CadenaConexionBDContextoPrestacionesEconomicasTO);
        }

        public List<TipoSolicitante_MPE_TO> SeleccionarTipoSolicitante()
        {
            // ToList runs the query at once and loads every row, so an empty table gives an empty
            // list.
            return _contexto.TipoSolicitante_MPE.ToList();
        }

        public List<TipoFallo_MPE_TO> SeleccionarTipoFallo()
        {
            return _contexto.TipoFallo_MPE.ToList();
        }
    }
}
