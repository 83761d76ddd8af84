/*
 * Reads and writes pension benefit records. Some queries load SQL text from files under Constante
 * and run it with Dapper on a MySQL connection from Motor. Others go through the shared EF context
 * `_contexto`, either as LINQ or as Dapper over its underlying connection, and CargarBancos opens
 * its own context from a given connection string. The payroll-reversal methods form a small flow:
 * DevolverNominaReverso adds a new reversal row with ESTADOREVISION 1, and
 * ActualizarNominaPrestacion sets a reversal to 0 and advances the benefit's process steps in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PP;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace FendaNo.BD.PE;

public partial class PrestacionOTBD : BaseBD
{
    public async Task<PrestacionPrevias_VPE?> ObtenerDatosSolicitudPrestacion(decimal codPrestacionRef, string tipo)
    {
        // The path is relative, so it resolves against the process's current directory, and the
        // file is read again on every call; if it is missing, ReadAllTextAsync throws.
        var sql = await File.ReadAllTextAsync(@"Constante/ObtenerDatosSolicitud.sql");
        using var connection = Motor.ObtenerConexionMySql();
        // The anonymous object's property names must match the parameter names used inside the SQL
        // file; the result is null when no row comes back.
        return await connection.QueryFirstOrDefaultAsync<PrestacionPrevias_VPE>(sql, new
        {
            codPrestacionRef, tipo
        });
    }
    public async Task<List<PrestacionOTMotivo_VPE>> ObtenerListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, 
        decimal codTipoTramite)
    {
        var sql = await File.ReadAllTextAsync(@"Constante/ObtenerListaMotivo.sql");
        using var connection = Motor.ObtenerConexionMySql();
        // Rows are materialized at once, so callers get an empty list rather than null when
        // nothing matches.
        return (await connection.QueryAsync<PrestacionOTMotivo_VPE>(sql, new
        {
            codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite
        })).ToList();
    }
    
    public async Task<PensionadoOTDatos?> ObtenerPensionadoOTDatos(decimal identificador)
    {
        var sql = await File.ReadAllTextAsync(@"Constante/ObtenerPensionadoOTDatos.sql");
        using var connection = Motor.ObtenerConexionMySql();
        // Returns null when the query yields no row.
        return await connection.QueryFirstOrDefaultAsync<PensionadoOTDatos>(sql, new
        {
            identificador
        });
    }

    public List<FactorManualRef_M> SeleccionarFactorManualRefLista(decimal codPrestacion)
    {
        // The inner join drops any manual factor whose CODFACTOR has no row in
        // PrestacionFactor_MPE, and the query runs only at ToList.
        var lista = (from fm in _contexto.FactorManualRef_MPE
                join f in _contexto.PrestacionFactor_MPE on fm.CODFACTOR equals f.CODFACTOR
                where fm.CODPRESTACION == codPrestacion
                select new FactorManualRef_M
                {
                    CodPrestacion = fm.CODPRESTACION,
                    CodFactor = fm.CODFACTOR,
                    Factor = f.FACTOR,
                    Valor = fm.VALOR
                }).ToList();
        return lista;
    }

    public async Task<List<Banco_MH>> CargarBancos(string cadenaConexion)
    {
        // The context is built from the caller's connection string plus Motor.Settings and is
        // disposed asynchronously once the bank list has been loaded.
        await using var contexto = new PEParticularContexto(
            cadenaConexion, Motor.Settings);
        return await contexto.Banco_MH.ToListAsync();
    }
    public async Task<PensionSustitucion_MPE?> SeleccionarPensionSustitucion(object codPrestacion)
    {
        // The interpolated string has no holes; the value reaches the query only as the bound
        // :codPrestacion parameter, with whatever runtime type the object argument carries.
        var sql = $"""
                        SELECT  
                            CODPENSIONSUSTITUCION ,
                            CODPRESTACION ,
                            CODCLASEPENSIONADO ,
                            NUMVINCULACIONAFI ,
                            NOMDOCUMENTORESOLUCION ,
                            DOCUMENTORESOLUCION ,
                            ORIGENDOCUMENTOPENSION
                        FROM 
                            PENSIONSUSTITUCION_MPE
                        WHERE 
                            CODPRESTACION = :codPrestacion
                    """;
        // Dapper runs on the context's own connection, opening it for the call if it is closed.
        return await _contexto.Database.GetDbConnection().QueryFirstOrDefaultAsync<PensionSustitucion_MPE?>(sql, new { codPrestacion });
    }
    public async Task<PensionSustitucion_MPE?> ObtenerSustitucion(decimal codPrestacion, string origen)
    {
        // Same columns as SeleccionarPensionSustitucion, but filtered by ORIGENDOCUMENTOPENSION
        // too, so it picks the substitution record of one origin.
        var sql = """
                    SELECT CODPENSIONSUSTITUCION, CODPRESTACION, CODCLASEPENSIONADO, NUMVINCULACIONAFI, ORIGENDOCUMENTOPENSION, DOCUMENTORESOLUCION, NOMDOCUMENTORESOLUCION
                    FROM PENSIONSUSTITUCION_MPE WHERE CODPRESTACION = :codPrestacion AND ORIGENDOCUMENTOPENSION = :origen
                    """;
        return await _contexto.Database.GetDbConnection()
            .QueryFirstOrDefaultAsync<PensionSustitucion_MPE>(sql, new { codPrestacion, origen });
    }
    public async Task<PensionSustitucion_MPE?> ObtenerSustitucion(decimal codPrestacionRef)
    {
        // Unlike the other overload, this one uses the MySQL connection with an @ parameter and
        // selects every column, which Dapper maps to properties by name.
        var sql = "SELECT * FROM PENSIONSUSTITUCION_MPE WHERE CODPRESTACION = @codPrestacionRef";
        var dbConnection = Motor.ObtenerConexionMySql();
        return await dbConnection.QueryFirstOrDefaultAsync<PensionSustitucion_MPE>(sql, new
        {
            codPrestacionRef
        });
    }
    
    //reverso nomina    
    public async Task<ReversarNomina_MPP> ObtenerInfoRevesoNomina(decimal codReversoNomina)
    {
             // Walks from the reversal through benefit data and pension to cause and benefit type;
             // because every join is inner, a missing link anywhere yields null.
             var q = @"select c.NUMEROINFORME, c.FECHAINFORME, c.PERIODOPAGADO, c.CODPERIODOPAGAR, c.VALORPENSION, e.CODTIPOPRESTACIONPENSION, c.CODIGOPENSIONADO, c.NUMVINCULACION,c.CODEMPLEADO  from ReversarNomina_MPP a
                        inner join PrestacionOTDat_MPE b on a.CODPRESTACION = b.CODPRESTACION
                        inner join PrestacionOTPen_MPE c on b.CODPRESTACION = c.CODPRESTACION
                        inner join CausaPrestacionPension_MPE d on b.CODCAUSAPRESTACION = d.CODCAUSAPRESTACION
                        inner join TipoPrestacionPension_MPE e on d.CODTIPOPRESTACIONPENSION = e.CODTIPOPRESTACIONPENSION
                          where CODREVERSONOMINA = :codReversoNomina";
        return await _contexto.Database.GetDbConnection().QueryFirstOrDefaultAsync<ReversarNomina_MPP>(q,
         new { codReversoNomina});
    }
    public TipoTramitePension_MPE? SeleccionarTipoTramite(decimal codTipoTramitePension)

    {
        // Returns null when no trámite type has that code.
        return _contexto.TipoTramitePension_MPE.FirstOrDefault(x => x.CODTIPOTRAMITEPENSION == codTipoTramitePension); 
    }
    public async Task<List<ObservacionReversarNomina>> CargarListaObservacionPrestacion(decimal codPrestacion)
    {
        // Returns all reversal observations recorded for the benefit, or an empty list.
        var q = @"select  OBSERVACION,FECHAREVERSION,USUARIOREVERSO from ReversarNomina_MPP
                        where CODPRESTACION = :codPrestacion";
        return (await _contexto.Database.GetDbConnection().QueryAsync<ObservacionReversarNomina>(q,
            new { codPrestacion })).ToList();
    }
    public async Task<ReversarNominaDoc_MPP> ObtenerDocReversoNomina(decimal codReversoNomina)
    {
        // The file content comes from PENSIONOTDOCUMENTO_MPP through the link row, while the name
        // comes from ReverseNominaDoc_MPP itself.
        var q = @"select d.DOCUMENTO,a.NOMBREDOCUMENTO from ReversoNominaDoc_MPP a
                        inner join PENSIONOTDOCUMENTO_MPP d on d.CODPENSIONDOCUMENTO = a.CODPENSIONDOCUMENTO
                        where CODREVERSONOMINA = :codReversoNomina";
        return await _contexto.Database.GetDbConnection().QueryFirstOrDefaultAsync<ReversarNominaDoc_MPP>(q,
         new { codReversoNomina });
    }
    
    public (decimal codReverso, decimal codPrestacion) DevolverNominaReverso(decimal codReversoNomina,string observacion)
    {
        // The existing reversal supplies the benefit, pensioner, vinculación and employee values
        // that are copied into the new row.
        var reversoNomina =
            _contexto.ReversarNomina_MPP.FirstOrDefault(x => x.CODREVERSONOMINA == codReversoNomina);
        // New key is the table's highest CODREVERSONOMINA plus one, or 1 on an empty table; for
        // example, a maximum of 41 gives 42.
        decimal consecutivo = 1;
        if (_contexto.ReversarNomina_MPP.Any())
            consecutivo = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;
            // The new row is stamped with the current user and local time, fixed MODULO and IDMM
            // values, and ESTADOREVISION 1.
            var nuevo = new ReversarNomina_MPP
            {
                CODREVERSONOMINA = consecutivo,
                CODPRESTACION = reversoNomina.CODPRESTACION,
                OBSERVACION = observacion,
                CODIGOPENSIONADO = reversoNomina.CODIGOPENSIONADO,
                NUMVINCULACION = reversoNomina.NUMVINCULACION,
                FECHAREVERSION = DateTime.Now,
                USUARIOREVERSO = Motor.Usuario,
                MODULO = "NF",
                ESTADOREVISION = 1,
                IDMM = "PPNPCP",
                CODEMPLEADO = reversoNomina.CODEMPLEADO
            };
        _contexto.ReversarNomina_MPP.Add(nuevo);
       _contexto.SaveChanges();
       // Returns the new reversal key together with the benefit it belongs to.
       return (consecutivo,reversoNomina.CODPRESTACION);
    }
    public decimal ActualizarNominaPrestacion(decimal codReversoNomina)
    {
        // Both the status updates and the new process step are saved and committed together;
        // disposal without Commit rolls everything back.
        using (IDbContextTransaction transaccion = _contexto.Database.BeginTransaction())
        {
            var reversoNom = _contexto.ReversarNomina_MPP.FirstOrDefault(x => x.CODREVERSONOMINA == codReversoNomina);
            if (reversoNom != null)
            {
                //se actualiza reverso nomina
                reversoNom.ESTADOREVISION = 0;
                // State 19 is written to the pension record, and the same value is used on the new
                // process step below.
                var prestacionOT = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == reversoNom.CODPRESTACION);
                prestacionOT.CODESTADOPRESTACION = 19;
                // Among step-0 rows with state 0, the one with the highest CODPROCESOPRESTACION is
                // taken as the latest and closed with CODESTADOPASO 2.
                var procesoPrestacionOT = _contexto.ProcesoPrestacionOT_MPE
                    .Where(x => x.CODPRESTACION == reversoNom.CODPRESTACION && x.CODPROCESOPASO == 0 && x.CODESTADOPRESTACION == 0)
                    .OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                procesoPrestacionOT.CODESTADOPASO = 2;
                procesoPrestacionOT.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacionOT.USUARIOMODIFICACION = Motor.Usuario;
                // The maximum is read from the database before SaveChanges, so unsaved rows are
                // not counted; a maximum of 120 gives 121, and an empty table gives 1.
                decimal codProceso =
                    _contexto.ProcesoPrestacionOT_MPE.Any() ? _contexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION) + 1 : 1;
                // Appends step 99 as an open step (CODESTADOPASO 1) carrying benefit state 19.
                ProcesoPrestacionOT_MPE procesoPrestacionNuevo = new ProcesoPrestacionOT_MPE
                {
                    CODPROCESOPRESTACION = codProceso,
                    CODPRESTACION = reversoNom.CODPRESTACION,
                    CODPROCESOPASO = 99,
                    CODESTADOPASO = 1,
                    FECHA = DateTime.Now,
                    CODESTADOPRESTACION = 19,
                    USUARIO = Motor.Usuario
                };
                _contexto.ProcesoPrestacionOT_MPE.Add(procesoPrestacionNuevo);
            }
            // Runs even when no reversal matched, in which case there are no changes to write.
            _contexto.SaveChanges();
            transaccion.Commit();
            // The caller receives the reversal's NUMVINCULACION.
            return reversoNom.NUMVINCULACION;
        }
    }
    
    /// <summary>
    /// Looks up a connection by its string code; null when none matches.
    /// </summary>
    public Conexion_MH? Seleccionar(string codConexion)
        => _contexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
}
