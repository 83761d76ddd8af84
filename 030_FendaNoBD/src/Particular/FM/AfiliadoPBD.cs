/*
 * Queries contributing members for a date window through an EF Core context that this class owns
 * and disposes with the standard dispose pattern. The query method turns both dates into yyyyMMdd
 * text, sends an interpolated SQL statement whose holes become parameters, and returns at most 200
 * rows.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace FendaNo.BD.Particular.FM;

public class AfiliadoPBD(Motor motor, FMParticularContexto contexto) : BaseBD(motor), IDisposable
{
    private bool _disposed = false;
    private FMParticularContexto _contexto = contexto;

    ~AfiliadoPBD() => Dispose(false);

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// From the finalizer disposing is false, so the context is left alone; the flag makes repeat
    /// calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        if (disposing)
            _contexto.Dispose();

        _disposed = true;
    }


    public async Task<List<AfiliadoCotizante_MFM>> ConsultaAfiliadosCotizante(DateTime fechaIni, DateTime fechaFin, decimal codEmpleado)
    {
        // The dates go in as text for TO_DATE, so any time of day is dropped.
        string fechaIniParam = fechaIni.ToString("yyyyMMdd");
        string fechaFinParam = fechaFin.ToString("yyyyMMdd");
        
        // A row matches when its start is the earliest qualifying start for its NumVinculacion. It
        // must also fall in the window, or start before the window's end and have been created
        // within it. A codEmpleado of 0 matches every employee.
        FormattableString query = $"SELECT * FROM AFILIADOCOTIZANTE_VFM T\r\n                            WHERE (CODEMPLEADO ={codEmpleado} OR {codEmpleado} = 0)\r\n                            AND T.FechaIni = (\r\n                             SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde\r\n                             WHERE\r\n                             vde.NumVinculacion = T.NumVinculacion\r\n                             AND vde.FechaIni IS NOT null\r\n                             AND vde.TipoReg IN (1,2)\r\n                             AND (vde.Origen NOT IN (6) OR vde.Origen IS NULL)\r\n                            )\r\n                            AND (\r\n                             (T.FECHAINI BETWEEN  TO_DATE({fechaIniParam}, 'yyyyMMdd') And TO_DATE({fechaFinParam}, 'yyyyMMdd') OR (T.FECHAINI < TO_DATE({fechaFinParam}, 'yyyyMMdd') AND T.FechaCreacion BETWEEN  TO_DATE({fechaIniParam}, 'yyyyMMdd') And (TO_DATE({fechaFinParam}, 'yyyyMMdd')+1))\r\n                            )\r\n)\r\n                            ORDER BY Apellido1, Apellido2, Nombre1, Nombre2";
        // Take caps the result at 200 rows.
        return await _contexto.AfiliadoCotizante_MFM.FromSqlInterpolated(query).Take(200).ToListAsync();
    }
}
