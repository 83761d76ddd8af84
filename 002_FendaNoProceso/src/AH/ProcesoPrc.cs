/*
 * Queues background processes in the process store and lists them, always against the FM
 * connection from Motor's settings.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Modelo.AH;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Proceso.AH
{
    public class ProcesoPrc : BasePrc
    {
        private readonly ProcesoBD _ProcesoBD;

        public ProcesoPrc(Motor motor) : base(motor)
        {
            _ProcesoBD = new ProcesoBD(motor);
        }

        /// <summary>
        /// Overwrites the caller's type, user, dates, state, progress and owner with "PFM", the
        /// current user, the current time, "I"/"Iniciado", 0 and "ND", then returns the code
        /// ProcesoBD assigns.
        /// </summary>
        public async Task<decimal> InsertarPFM(Proceso_MH Proceso)
        {
            Proceso.PROCESOTIPO = "PFM";
            Proceso.USUARIO = Motor.Usuario;
            Proceso.FECHA = DateTime.Now;
            Proceso.ESTADO = "I";
            Proceso.ESTADODESCRIPCION = "Iniciado";
            Proceso.ESTADOFECHA = DateTime.Now;
            Proceso.PORC = 0;
            Proceso.PROPIETARIO = "ND";
            Proceso.CODCONEXION = Motor.Settings.FMCodConexion;

            decimal codProceso = await _ProcesoBD.Insertar(Proceso);

            return codProceso;
        }

        public async Task<List<ProcesoItem>> CargarFiltro(ProcesoFiltroViewModel ProcesoFiltro)
        {
            return await _ProcesoBD.CargarFiltro(ProcesoFiltro, Motor.Settings.FMCodConexion);
        }
    }
}
