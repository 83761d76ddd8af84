/*
 * Reads alert definitions from the FM context and runs the query text they store. The two async
 * "Obtener" methods find an Alerta_MFM by code and select from its CONSULTACONTEO, mapped onto
 * different result types. SeleccionarAlerta loads an Alerta2_MFM, and SeleccionarAlertaDetalle
 * builds a query from that record's fragments and runs it through Dapper. ObtenerAlertasXUsuario
 * lists the active alerts assigned to a user.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System.Data;

namespace FendaNo.BD.FM
{
    public class AlertaBD : BaseBD
    {
        private readonly FMContexto _contexto;
        public AlertaBD(Motor motor) : base(motor)
        {
            _contexto = motor.FMContexto;
        }

        /// <summary>
        /// Takes the first alert with the matching code and appends its CONSULTACONTEO to "SELECT *
        /// FROM ", so the stored text serves as the source; rows map onto DetalleAlertaViewModel.
        /// </summary>
        public async Task<List<DetalleAlertaViewModel>> ObtenerDetalleAlertaAsync(string codAlerta)
        {
            var alerta = await _contexto.Alerta_MFM.FirstOrDefaultAsync(x => x.CODALERTA == codAlerta);
            string consulta = "SELECT * FROM " + alerta.CONSULTACONTEO;
            var respuesta = await _contexto.DetalleAlertaViewModel.FromSqlRaw(consulta).ToListAsync();
            return respuesta;
        }

        /// <summary>
        /// Same lookup and query as ObtenerDetalleAlertaAsync, but the columns must fit
        /// AlertaTiempos.
        /// </summary>
        public async Task<List<AlertaTiempos>> ObtenerAlertaTiemposAsync(string codAlerta)
        {
            var alerta = await _contexto.Alerta_MFM.FirstOrDefaultAsync(x => x.CODALERTA == codAlerta);
            string consulta = "SELECT * FROM " + alerta.CONSULTACONTEO;
            var respuesta = await _contexto.AlertaTiempos.FromSqlRaw(consulta).ToListAsync();
            return respuesta;
        }
        /// <summary>
        /// Returns null when no Alerta2_MFM has this code.
        /// </summary>
        public async Task<Alerta2_MFM> SeleccionarAlerta(decimal codAlerta)
        {
            var alerta = await _contexto.Alerta2_MFM
                .FirstOrDefaultAsync(x => x.CODALERTA == codAlerta);
            return alerta;
        }

        /// <summary>
        /// Joins each alert with its user rows, keeps those with ACTIVA "S" for this user, and
        /// takes CantidadRegistros from the user row.
        /// </summary>
        public async Task<List<Alerta2ViewModel>> ObtenerAlertasXUsuario(string usuario)
        {
            var alertaUsuario = _contexto.Alerta2_MFM
                .Join(_contexto.AlertaUsuario_MFM,
                      a => a.CODALERTA,
                      au => au.CODALERTA,
                      (a, au) => new
                      {
                          a,
                          au
                      })
                .Where(au => au.au.USUARIO == usuario && au.a.ACTIVA == "S")
                .Select(au => new Alerta2ViewModel
                {
                    CodAlerta = au.a.CODALERTA,
                    Alerta = au.a.ALERTA,
                    CantidadRegistros = au.au.CANTIDADREGISTROS
                });

            return await alertaUsuario.ToListAsync();
        }

        public async Task<List<IDictionary<string, object>>> SeleccionarAlertaDetalle(decimal codAlerta)
        {
            using DapperBD dapperBD = new DapperBD(this.Motor, this.Motor.CadenaConexionFM);
            Alerta2_MFM alerta = await this.SeleccionarAlerta(codAlerta);
            // The subquery wrapper applies the ROWNUM cap after CAMPOORDERBY ordering: 500
            // matching rows return the first 200 in that order.
            string query = $"SELECT * FROM ({alerta.CAMPOSELECT} {alerta.CAMPOFROM} {alerta.CAMPOWHERE} {alerta.CAMPOORDERBY}) T WHERE ROWNUM <= 200";
            List<IDictionary<string, object>> detalle = await dapperBD.SeleccionarListaDinamica(query); ;
            return detalle;
        }
    }
}
