/*
 * Reads one prestación header by its economic benefit code, using the FM context taken from the
 * Motor passed to the constructor.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class PrestacionBD : BaseBD
    {
        private readonly FMContexto _contexto;

        public PrestacionBD(Motor motor) : base(motor)
        {
            _contexto = motor.FMContexto;
        }

        public async Task<PrestacionEncabezado_MPE> SeleccionarPrestacionEncabezadoAsync(decimal codPrestacionEconomica)
        {
            // Returns null when no header has that code.
            return await _contexto.PrestacionEncabezado_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }
    }
}
