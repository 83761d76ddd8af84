namespace FendaNo.BD.FM
{
    using FendaNo.Modelo.FM;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// The members PagoPrc.ValidarIntCesantias calls to place the payment of a deceased member's severance in the period
    /// of interest on severance it belongs to (ASIGNADOINTCESANTIAS_TFM; the states are those of EnumEstadoAsignado).
    /// </summary>
    public partial class IntCesantiasBD
    {
        /// <summary>
        /// The assignee of the latest period already reported (state Reportado); null when none was reported yet.
        /// </summary>
        public async Task<AsignadoIntCesantias_MFM> ObtenerUltimoPeriodoReportado()
        {
            return await _contexto.AsignadoIntCesantias_MFM
                .Where(x => x.CODESTADOASIGNADO == (decimal)EnumEstadoAsignado.Reportado)
                .OrderByDescending(x => x.FECHA)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The employee's latest assignee of the period (FECHA on that day); null when the employee has none.
        /// </summary>
        public async Task<AsignadoIntCesantias_MFM> ObtenerAsignadoIntCesantiasAnterior(decimal codEmpleado, DateTime periodo)
        {
            return await _contexto.AsignadoIntCesantias_MFM
                .Where(x => x.CODEMPLEADO == codEmpleado && x.FECHA.Date == periodo.Date)
                .OrderByDescending(x => x.CODASIGNADO)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The employee's latest assignee of the period that was not rejected (whatever benefit it came from); null when
        /// there is none.
        /// </summary>
        public async Task<AsignadoIntCesantias_MFM> ObtenerAsignadoIntCesantiasValido(decimal codEmpleado, DateTime periodo)
        {
            return await _contexto.AsignadoIntCesantias_MFM
                .Where(x => x.CODEMPLEADO == codEmpleado && x.FECHA.Date == periodo.Date
                    && x.CODESTADOASIGNADO != (decimal)EnumEstadoAsignado.Rechazado)
                .OrderByDescending(x => x.CODASIGNADO)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Adds the deceased member's assignee with the next CODASIGNADO.
        /// </summary>
        public async Task InsertarAsignadoFallecido(AsignadoIntCesantias_MFM modelo)
        {
            modelo.CODASIGNADO = ObtenerConsecutivo<AsignadoIntCesantias_MFM>(_contexto, x => x.CODASIGNADO);
            await _contexto.AsignadoIntCesantias_MFM.AddAsync(modelo);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Saves the changes made to the assignee taken over for the deceased member.
        /// </summary>
        public async Task ActualizarAsignadoFallecido(AsignadoIntCesantias_MFM modelo)
        {
            _contexto.AsignadoIntCesantias_MFM.Update(modelo);
            await _contexto.SaveChangesAsync();
        }
    }
}
