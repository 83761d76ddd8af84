/*
 * Looks up search definitions and query parameters, and runs SQL text supplied by the caller.
 * Results come back either as typed ResultadoBusqueda_MH rows through Entity Framework or as
 * dictionaries through DapperBD. Typed queries use the AH context chosen at construction, and
 * parameter lookups use the motor's FM context. Dictionary queries use a DapperBD created per
 * call, on either the FM connection string or one passed in.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.AH
{
    public class BuscarBD : BaseBD
    {
        /// <summary>
        /// Either the motor's shared AH context or one built for a separate connection string;
        /// every Entity Framework search here goes through it.
        /// </summary>
        private readonly AHContexto _AHcontexto;

        /// <summary>
        /// Constructor con motor
        /// </summary>
        /// <param name="motor"></param>
        public BuscarBD(Motor motor) : base(motor)
        {
            // Reuses the motor's context instead of creating another one.
            _AHcontexto = motor.AHContexto;
        }

        public BuscarBD(Motor motor, string cadenaConexion) : base(motor)
        {
            // Builds its own context so lookups can target another database with the same model.
            _AHcontexto = new AHContexto(motor, cadenaConexion);
        }
        public async Task<Buscar_MH> SeleccionarAsync(string codBuscar)
        {
            // Returns null when no row has this code.
            Buscar_MH consulta = await _AHcontexto.Buscar_MH.FirstOrDefaultAsync(x => x.CODBUSCAR== codBuscar);

            return consulta;
        }

        public async Task<ConsultaParametro_MFM> SeleccionarConsultaParametro(decimal codConsulta, decimal codParametro)
        {
            // Both codes must match; returns null when none does.
            ConsultaParametro_MFM consulta =  await Motor.FMContexto.ConsultaParametro_MFM.FirstOrDefaultAsync(x => x.CODCONSULTA== codConsulta && x.CODPARAMETRO==codParametro);

            return consulta;
        }
        //---------------------------------- SELECT CAMPOS DE CONSULTA
        #region Version con dbcontext
        public async Task<ResultadoBusqueda_MH> Buscar(string consulta)
        {
            // The query's columns must map to ResultadoBusqueda_MH; only the first row is kept,
            // and the result is null if there are none.
            ResultadoBusqueda_MH resultado = await _AHcontexto.ResultadoBusqueda_MH.FromSqlRaw(consulta).FirstOrDefaultAsync();
            return resultado;
        }

        public async Task<IDictionary<string, object>> Buscar2(string consulta)
        {
            using DapperBD dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);
            // The using declaration disposes this DapperBD when the method returns, so each call
            // gets a new one.
            IDictionary<string, object> resultado = await dapperBD.SeleccionarRegistroDinamico(consulta);
            return resultado;
        }
        public async Task<IDictionary<string, object>> Buscar(string consulta, string cadenaConexion)
        {
            using DapperBD dapperBD = new DapperBD(Motor, cadenaConexion);
            IDictionary<string, object> resultado = await dapperBD.SeleccionarRegistroDinamico(consulta);
            return resultado;
        }

        public async Task<List<ResultadoBusqueda_MH>> BuscarLista(string consulta)
        {
            // Take(25) caps the result, so a query matching 100 rows yields only 25.
            List<ResultadoBusqueda_MH> resultado = await _AHcontexto.ResultadoBusqueda_MH.FromSqlRaw(consulta).Take(25).ToListAsync();
            return resultado;
        }

        public async Task<List<IDictionary<string, object>>> BuscarLista2(string consulta)
        {
            using DapperBD dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);
            // Unlike BuscarLista, no row cap is applied here.
            List<IDictionary<string, object>> resultado = await dapperBD.SeleccionarListaDinamica(consulta);
            return resultado;
        }

        public async Task<List<IDictionary<string, object>>> BuscarLista(string consulta, string cadenaConexion)
        {
            using DapperBD dapperBD = new DapperBD(Motor, cadenaConexion);
            // Same as BuscarLista2, but on the connection string given by the caller.
            List<IDictionary<string, object>> resultado = await dapperBD.SeleccionarListaDinamica(consulta);
            return resultado;
        }
        #endregion
    }
}
