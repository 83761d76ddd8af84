/*
 * Writes and lists Log_MFM entries through the Motor's AHContexto.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.AH;

public class LogBD : BaseBD {
    private readonly AHContexto _AHContexto;

    public LogBD(Motor motor) : base(motor) {
        _AHContexto = motor.AHContexto;
    }

    public void Insertar(Log_MFM modelo) {
        // Runs synchronously, numbering each entry as the highest ID plus one, or 1 when the table
        // is empty.
        decimal id = 1;
        if (_AHContexto.Log_MFM.Any())
            id = _AHContexto.Log_MFM.Max(x => x.ID) + 1;
        modelo.ID = id;
        _AHContexto.Add(modelo);
        _AHContexto.SaveChanges();
    }

    public async Task<List<Log_MFM>> SeleccionarLista() {
        // Descending ID puts the 200 highest-numbered entries first.
        return await _AHContexto.Log_MFM.OrderByDescending(x => x.ID).Take(200).ToListAsync();
    }
}
