/*
 * Reads and writes report data through one shared context: active reports for filters, signatures,
 * report-to-signature links, query definitions and images. Signatures get new codes from
 * ConsecutivoFirma, which only computes the number, so the caller must put it on the model before
 * calling InsertarFirma. Each write saves right away, and a missing row makes updates and deletes
 * do nothing, with no error.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.AH;

public class ReporteBD : BaseBD
{
    private readonly AHContexto _ahContexto;

    /// <summary>
    /// The context is read from the Motor passed to the base class, so every query here shares it
    /// and its tracked entities.
    /// </summary>
    public ReporteBD(Motor motor) : base(motor)
    {
        _ahContexto = Motor.AHContexto;
    }

    /// <summary>
    /// Only reports whose ACTIVO flag is "S" are returned, reduced to code and name.
    /// </summary>
    public async Task<List<ReporteFiltroItem_M>> CargarFiltro() => await _ahContexto.Reporte_MFM
        .Where(x => x.ACTIVO == "S")
        .Select(x => new ReporteFiltroItem_M
        {
            CodReporte = x.CODREPORTE,
            Reporte = x.REPORTE
        })
        .ToListAsync();

    public async Task<List<Firma_M>> CargarFirmaLista() => await _ahContexto.Firma_MFM.Select(x => new Firma_M
    {
        CodFirma = x.CODFIRMA,
        Firma = x.FIRMA
    }).ToListAsync();

    /// <summary>
    /// Returns null when no signature has that code.
    /// </summary>
    public async Task<Firma_MFM> CargarFirma(decimal codFirma) =>
        await _ahContexto.Firma_MFM.FirstOrDefaultAsync(x => x.CODFIRMA == codFirma);

    /// <summary>
    /// Next code is the highest existing code plus one: with codes 3 and 7 it returns 8, and an
    /// empty table gives 0 + 1 = 1.
    /// </summary>
    public async Task<decimal> ConsecutivoFirma()
    {
        var consecutivo = _ahContexto.Firma_MFM.Any() ? await _ahContexto.Firma_MFM.MaxAsync(x => x.CODFIRMA) : 0 ;
        
        return ++consecutivo;
    }

    public async Task InsertarFirma(Firma_MFM modelo)
    {
        await _ahContexto.Firma_MFM.AddAsync(modelo);
        await _ahContexto.SaveChangesAsync();
    }

    public async Task ActualizarFirma(Firma_MFM modelo)
    {
        // Matches on the code, so a model whose code is not stored is silently ignored.
        var model = await _ahContexto.Firma_MFM.FirstOrDefaultAsync(x => x.CODFIRMA == modelo.CODFIRMA);

        if (model is not null)
        {
            model.CODFIRMA = modelo.CODFIRMA;
            model.FIRMA = modelo.FIRMA;
            model.IMAGENNOMBRE = modelo.IMAGENNOMBRE;
            model.IMAGENRUTA = modelo.IMAGENRUTA;
            model.LINEA1 = modelo.LINEA1;
            model.LINEA2 = modelo.LINEA2;
            model.LINEA3 = modelo.LINEA3;
            model.LINEA4 = modelo.LINEA4;
            model.LINEA5 = modelo.LINEA5;
            await _ahContexto.SaveChangesAsync();
        }
        
    }

    public async Task<ReporteFirma_MFM> SeleccionarReporteFirma(decimal codReporte) =>
        await _ahContexto.ReporteFirma_MFM.FirstOrDefaultAsync(x => x.CODREPORTE == codReporte);

    public async Task EditarReporteFirma(ReporteFirma_MFM modelo)
    {
        // The match uses the report code only, so linking a report to another signature changes
        // the existing row instead of adding a new one.
        var model =
            await _ahContexto.ReporteFirma_MFM.FirstOrDefaultAsync(x =>
                x.CODREPORTE == modelo.CODREPORTE);

        // When the report already links to the same signature, neither branch runs and nothing is
        // saved.
        if (model is null)
        {
            await _ahContexto.ReporteFirma_MFM.AddAsync(modelo);
            await _ahContexto.SaveChangesAsync();
        }
        else if (model.CODFIRMA != modelo.CODFIRMA)
        {
            // CODFIRMA is part of the key, so the old link is replaced by a new row.
            _ahContexto.ReporteFirma_MFM.Remove(model);
            await _ahContexto.ReporteFirma_MFM.AddAsync(modelo);
            await _ahContexto.SaveChangesAsync();
        }
    }

    public async Task EliminarReporteFirma(decimal codReporte)
    {
        // Only the first link found for the report is removed.
        var modelo = await _ahContexto.ReporteFirma_MFM.FirstOrDefaultAsync(x => x.CODREPORTE == codReporte);

        if (modelo is not null)
        {
            _ahContexto.ReporteFirma_MFM.Remove(modelo);
            await _ahContexto.SaveChangesAsync();
        }
    }

    public async Task<Firma_MFM> SeleccionarFirmaXReporte(decimal codReporte)
    {
        // Joins each link to its signature and keeps only the signature; null when the report has
        // no link.
        var list = _ahContexto.ReporteFirma_MFM.Join(_ahContexto.Firma_MFM, rf => rf.CODFIRMA, f => f.CODFIRMA,
                (reporteFirma, firma) => new { rf = reporteFirma, f = firma })
            .Where(x => x.rf.CODREPORTE == codReporte)
            .Select(x => x.f);

        return await list.FirstOrDefaultAsync();
    }

    public async Task<ReporteConsulta_MFM> SeleccionarReporteConsulta(decimal codReporte) =>
        await _ahContexto.ReporteConsulta_MFM.FirstOrDefaultAsync(x => x.CODREPORTE == codReporte);

    /// <summary>
    /// Yields an empty list when the report has no images.
    /// </summary>
    public async Task<List<ReporteImagen_MFM>> SeleccionarReporteImagenLista(decimal codReporte) =>
        await _ahContexto.ReporteImagen_MFM.Where(x => x.CODREPORTE == codReporte).ToListAsync();
}
