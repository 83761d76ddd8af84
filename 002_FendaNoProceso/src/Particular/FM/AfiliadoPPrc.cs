/*
 * Exposes a query of contributing members over a date range for one database, chosen at
 * construction from a novedad code or an entity code. Each constructor resolves a connection
 * string, wraps it in an FMParticularContexto and hands that to an AfiliadoPBD, which later calls
 * use and Dispose releases.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.Particular.FM;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Proceso.Particular.FM
{
    public class AfiliadoPPrc : BasePrc, IDisposable
    {
        AfiliadoPBD _afiliadoPBD;

        public AfiliadoPPrc(Motor motor, decimal codNovedad) : base(motor)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXNovedad(motor, codNovedad);
            FMParticularContexto FMPContexto = new FMParticularContexto(cadenaConexion, Motor.Settings);
            _afiliadoPBD = new AfiliadoPBD(motor, FMPContexto);
        }

        public void Dispose()
        {
            _afiliadoPBD?.Dispose();
        }

        /// <summary>
        /// Both constructors take a Motor and a decimal, so this one is selected by passing any
        /// third argument; here the decimal is treated as an entity code.
        /// </summary>
        public AfiliadoPPrc(Motor motor, decimal codEntidad, object obj) : base(motor)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(motor, codEntidad);
            FMParticularContexto FMPContexto = new FMParticularContexto(cadenaConexion, Motor.Settings);
            _afiliadoPBD = new AfiliadoPBD(motor, FMPContexto);
        }

        public async Task<List<AfiliadoCotizante_MFM>> ConsultaAfiliadosCotizanteIXDEDOR(AfiliadoCotizanteFiltroViewModel AfiliadoCotizanteFiltro)
        {
            // A missing employee code is sent to the data layer as 0.
            decimal codEmpleado = AfiliadoCotizanteFiltro.CodEmpleado ?? 0;
            List<AfiliadoCotizante_MFM> lista = await _afiliadoPBD.ConsultaAfiliadosCotizante(AfiliadoCotizanteFiltro.FechaIni, AfiliadoCotizanteFiltro.FechaFin, codEmpleado);

            return lista;
        }
    }
}
