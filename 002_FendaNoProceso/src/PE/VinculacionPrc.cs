/*
 * Resolves the connection string for a novedad or an entidad through Conexion, then delegates
 * vinculación queries and monthly payment operations for cotizante parents to VinculacionBD.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.Particular;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Proceso.PE
{
    public class VinculacionPrc : BasePrc
    {
        private PrestacionEconomicaBD _prestacionEconomicaBD;

        private VinculacionBD _vinculacionBD;
        public VinculacionPrc(Motor motor) : base(motor)
        {
            _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
            _vinculacionBD = new VinculacionBD(motor);
        }

        public EmpleadoEntidadActiva SeleccionarUltimaVinculacionActiva(decimal codNovedad, decimal codEmpleado)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNovedad(Motor, codNovedad);
            return _vinculacionBD.SeleccionarUltimaVinculacionActiva(codNovedad, cadenaConexion, codEmpleado);
        }

        public void CrearNovedadPeriodicaMensualidadPago(decimal codNovedad, NovPeriodica_MCL novedad)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNovedad(Motor, codNovedad);
            _vinculacionBD.CrearNovedadPeriodicaMensualidadPago(novedad, cadenaConexion);
        }

        /// <summary>
        /// The caller supplies the connection string, and the work runs synchronously because
        /// nothing is awaited. The returned task is already complete.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> CargarFiltroPadresCotizantesPagoMensual(PadreCotizanteFiltroPagoMensual filtro, string cadenaConexion)
        {
            return _vinculacionBD.CargarFiltroPadreCotizantePagoMensualAlterno(filtro, cadenaConexion);
        }

        /// <summary>
        /// The connection string comes from codEntidad, unlike the novedad-based methods above.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualDetalle(decimal codEntidad, decimal codNovedad, string numeroDocumento)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);
            return await _vinculacionBD.CargarPagoMensualDetalle(codEntidad, codNovedad, numeroDocumento, cadenaConexion);
        }
    }
}
