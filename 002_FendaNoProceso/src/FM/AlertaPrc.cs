/*
 * Reads alert data through AlertaBD: per-role alert details, alert timings, a user's alert list,
 * and one alert together with its detail rows. Most methods return the data-layer result
 * unchanged.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using Newtonsoft.Json;
using System.Net.Http;

namespace FendaNo.Proceso.FM
{
    public class AlertaPrc : BasePrc
    {
        private readonly BD.FM.AlertaBD _alertaBD;
        public AlertaPrc(Motor motor) : base(motor)
        {
            _alertaBD = new BD.FM.AlertaBD(motor);
        }
        public async Task<List<DetalleAlertaViewModel>> ObtenerDetalleAlertaAsync(string rolUsuario)
        {
            return await _alertaBD.ObtenerDetalleAlertaAsync(rolUsuario);
        }
        public async Task<List<AlertaTiempos>> ObtenerAlertaTiemposAsync(string codAlerta)
        {
            return await _alertaBD.ObtenerAlertaTiemposAsync(codAlerta);
        }

        #region Módulo de Alertas
        public async Task<List<Alerta2ViewModel>> ObtenerAlertasXUsuario(string usuario)
        {
            var lista = await _alertaBD.ObtenerAlertasXUsuario(usuario);

            // A null result from the data layer becomes an empty list, so callers can enumerate it
            // without a null check.
            if (lista == null)
                lista = [];

            return lista;
        }

        public async Task<AlertaDetalle> ObtenerAlertaDetalle(decimal codAlerta)
        {
            AlertaDetalle alertaDetalle = new AlertaDetalle();

            // If no alert is found and null comes back, reading CODALERTA throws a
            // NullReferenceException before the detail query runs.
            var alerta = await _alertaBD.SeleccionarAlerta(codAlerta);

            alertaDetalle.CodAlerta = alerta.CODALERTA;
            alertaDetalle.Alerta = alerta.ALERTA;

            alertaDetalle.Detalle = await _alertaBD.SeleccionarAlertaDetalle(codAlerta);
           
            return alertaDetalle;
        }

        #endregion
    }
}
