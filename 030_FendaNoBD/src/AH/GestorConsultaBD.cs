/*
 * Provides create, read, update and delete for GestorConsulta_MFM rows through the AHContexto
 * taken from the Motor, so all calls share that context and its change tracking. Insertar sets the
 * key itself, and the other calls find rows by CODGESTORCONSULTA.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.AH;

public class GestorConsultaBD : BaseBD {
    private readonly AHContexto _contexto;

    public GestorConsultaBD(Motor motor) : base(motor) {
        _contexto = motor.AHContexto;
    }

    public async Task<List<GestorConsulta_MFM>> CargarFiltro() {
        // Returns at most 200 rows in whatever order the database yields, since no ordering is
        // applied.
        return await _contexto.GestorConsulta_MFM.Select(gc => gc).Take(200).ToListAsync();
    }

    public async Task<GestorConsulta_MFM> Seleccionar(GestorConsulta_MFM modelo) {
        return await _contexto.GestorConsulta_MFM.FirstOrDefaultAsync(x => x.CODGESTORCONSULTA == modelo.CODGESTORCONSULTA);
    }

    public async Task Insertar(GestorConsulta_MFM modelo) {
        // An empty table starts the key at 1; otherwise a maximum of 7 gives 8. AnyAsync keeps
        // MaxAsync off an empty set.
        decimal consecutivo = 1;
        if (await _contexto.GestorConsulta_MFM.AnyAsync()) {
            consecutivo = await _contexto.GestorConsulta_MFM.MaxAsync(x => x.CODGESTORCONSULTA) + 1;
        }

        modelo.CODGESTORCONSULTA = consecutivo;
        await _contexto.GestorConsulta_MFM.AddAsync(modelo);
        await _contexto.SaveChangesAsync();
    }

    public async Task Actualizar(GestorConsulta_MFM modelo) {
        GestorConsulta_MFM entidad = await _contexto.GestorConsulta_MFM.FirstOrDefaultAsync(x => x.CODGESTORCONSULTA == modelo.CODGESTORCONSULTA);
        // A missing key is ignored silently, and only NOMBRE and CONSULTA are copied onto the
        // tracked entity.
        if (entidad != null) {
            entidad.NOMBRE = modelo.NOMBRE;
            entidad.CONSULTA = modelo.CONSULTA;
            await _contexto.SaveChangesAsync();
        }
    }

    public async Task Eliminar(GestorConsulta_MFM modelo) {
        GestorConsulta_MFM entidad = await _contexto.GestorConsulta_MFM.FirstOrDefaultAsync(x => x.CODGESTORCONSULTA == modelo.CODGESTORCONSULTA);
        if (entidad != null) {
            _contexto.GestorConsulta_MFM.Remove(entidad);
            await _contexto.SaveChangesAsync();
        }
    }
}
