/*
 * Reads one Indicador_MFM from the Motor's AHContexto by CODINDICADOR, returning null when no row
 * matches.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.AH; 

public class IndicadorBD : BaseBD {
    private readonly AHContexto _contexto;

    public IndicadorBD(Motor motor) : base(motor) {
        _contexto = motor.AHContexto;
    }

    public async Task<Indicador_MFM> SeleccionarIndicador(decimal codIndicador) {
        return await _contexto.Indicador_MFM.FirstOrDefaultAsync(x => x.CODINDICADOR == codIndicador);
    }
}
