/*
 * Reads and updates the benefit-request records behind one economic benefit code through the
 * shared EF Core context `_contexto`. Most methods are single queries that filter by that code and
 * return lists or the first match, or null when nothing matches. ObtenerListaBeneficiarios joins
 * beneficiaries to bank and account-type tables and fills display fields in memory.
 * ConsultarInformacionMQuintas builds one lookup URL per identification type from a template.
 * ManipularBeneficiarioFinalSolicitud is the only writer: it loads a final-beneficiary row,
 * changes the fields chosen by an action key, stamps the modification time and saves.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.BD.PE;
public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
{
    public async Task<List<ActualizarConsultaPrestacion>> ListarEstadosSolicitudes(decimal codPrestacionEconomica)
    {
        // Only rows whose document type code is 2 are returned, each reduced to its document
        // number and benefit code.
        return await _contexto.BeneficiarioSolicitud_MPE.Where(bs =>
        bs.CODPRESTACIONECONOMICA == codPrestacionEconomica && bs.CODTIPODOCUMENTO == 2).Select(bs => new ActualizarConsultaPrestacion
        {
            NumeroDocumento = bs.NUMDOCUMENTO,
            CodPrestacion = bs.CODPRESTACIONECONOMICA
        }).ToListAsync();
    }

    public async Task<Empleado_MPE> ConsultaEmpleado(decimal codEmpleado)
    {
        var emp = await _contexto.Empleado_MPE.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefaultAsync();
        return emp;
    }

    public async Task<List<InformacionEmbargos>> ConsultarInformacionMQuintas(string numDocumento)
    {
        var dat = "link";
        // Yields one entry per identification-type row: the template string goes through
        // DesencriptarGALBEDEX, then its document-number and identification-type placeholders are
        // replaced with the given document and that row's SIGLA.
        var tarea = _contexto.TipoIdentificacion_F.Select(x =>
            new InformacionEmbargos
            {
                URLProceso = dat.DesencriptarGALBEDEX().Replace("{#NumInferior}", numDocumento)
                         .Replace("{#TipoIdentificacon}", x.SIGLA),
                TipoIdentificacion = x.SIGLA
            }).ToListAsync();
        return await tarea;
    }

    public async Task<List<BeneficiarioSolicitud_MPE>> ObtenerListaBeneficiarios(decimal codPrestacionEconomica)
    {
        // These are inner joins, so a beneficiary with no matching bank or account-type row is
        // left out of the result.
        var lista = await (from beneficiario in _contexto.BeneficiarioSolicitud_MPE
                           join banco in _contexto.Banco_MH on beneficiario.CODBANCOBENEFICIARIO equals banco.CODBANCO
                           join tipoCuenta in _contexto.CuentaTipo_MPP on beneficiario.CODTIPOCUENTA equals tipoCuenta.CODCUENTATIPO
                                 where beneficiario.CODPRESTACIONECONOMICA == codPrestacionEconomica
                           select new { beneficiario, banco, tipoCuenta }).ToListAsync();

        // Copies the bank name and account-type name from the joined rows onto the beneficiary
        // entities themselves; nothing here is saved to the database.
        return lista.Select(item =>
        {
            var benef = item.beneficiario;
            benef.BANCOBENEFICIARIO = item.banco.BANCO;
            benef.SUCURSALBENEFICIARIO = item.beneficiario.CODSUCURSALBENEFICIARIO;
            benef.TIPOCUENTA = item.tipoCuenta.CUENTATIPO;
            benef.NUMEROCUENTABENEFICIARIO = item.beneficiario.NUMEROCUENTABENEFICIARIO;
            return benef;
        }).ToList();
    }

    public async Task<Configuracion_MH> ValidarPagoFraccionado(decimal codConfiguracion)
    {
        var r = await _contexto.Configuracion_MH.Where(x =>
        x.CODCONFIGURACION == codConfiguracion).FirstOrDefaultAsync();
        return r;
    }

    private async Task<List<HistoriaLaboral_MPE>> ConsultarHistoriaLaboral(decimal codPrestacionEconomica)
    {
        // Returns every work-history row for the benefit, or an empty list.
        var r = await _contexto.HistoriaLaboral_MPE.Where(x =>
        x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        return r;
    }

    private async Task<List<HistoriaSalarial_MPE>> consultarHistoriaSalarial(decimal codPrestacionEconomica)
    {
        var r = await _contexto.HistoriaSalarial_MPE.Where(x =>
        x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        return r;
    }

    public async Task<InfoBancariaTercero_MPE> ConsultarInfoBancariaTercero(decimal codPrestacionEconomica)
    {
        var r = await _contexto.InfoBancariaTercero_MPE.Where(x =>
        x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
        return r;
    }

    public async Task<ResultadoDTO<BeneficiarioFinalSolicitud_MPE>> ManipularBeneficiarioFinalSolicitud(
    decimal codPrestacionEconomica, string accion, decimal? codEstado, int? codEstadoJudicial, decimal? codFormaPago, decimal? codBancoFinal, decimal? codEstadoBancario, decimal? codTipoTitular, string? llaveMaestra, bool? llaveCorrecta, int? codDocumento, int codPago)
    {
        var resultado = new ResultadoDTO<BeneficiarioFinalSolicitud_MPE>();

        // The row is identified by both the benefit code and the payment code; if several match,
        // FirstOrDefaultAsync takes the first.
        var filtro = _contexto.BeneficiarioFinalSolicitud_MPE
            .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODPAGO == codPago);


        var entidad = await filtro.FirstOrDefaultAsync();


        if (entidad == null)
        {
            resultado.Mensaje = ConstanteComunPE.MODIFICAR_NO_EXISTE_BENEFICIARIO_FINAL;
            resultado.HayError = true;
            return resultado;
        }

        switch (accion)
        {
            // Each case reads only the parameters it needs, so the caller must supply them.
            // Casting a null nullable value to decimal throws InvalidOperationException.
            case MPE.ConsultarBeneficiario.EstadoBeneficiario:
                entidad.CODESTADO = (decimal)codEstado;
                break;
            case MPE.ConsultarBeneficiario.EstadoJudicial:
                entidad.CODESTADOJUDICIAL = (decimal)codEstadoJudicial!;
                break;
            case MPE.ConsultarBeneficiario.EstadoBancarioBeneficiario:
                entidad.CODFORMAPAGO = (decimal)codFormaPago!;
                entidad.CODBANCOFINAL = (decimal?)codBancoFinal;
                entidad.CODESTADOBANCARIO = (decimal?)codEstadoBancario;
                break;
            case MPE.ConsultarBeneficiario.TipoTitular:
                entidad.CODTIPOTITULAR = (decimal)codTipoTitular!;
                break;
            case MPE.ConsultarBeneficiario.Documento:
                entidad.LLAVEMAESTRADOCUMENTO = llaveMaestra!;
                entidad.LLAVECORRECTA = llaveCorrecta;
                entidad.CODDOCUMENTO = (decimal?)codDocumento;
                break;
            // An unknown action changes no field, but the row is still stamped and saved below.
            default:
                break;
        }
        entidad.FECHAMODIFICACION = DateTime.Now;
        _contexto.BeneficiarioFinalSolicitud_MPE.Update(entidad);
        // HayError becomes true when SaveChangesAsync reports no affected rows. Mensaje gets the
        // modification constant in either case, so callers must read HayError to tell the outcome.
        resultado.HayError = await _contexto.SaveChangesAsync() <= 0;
        resultado.Elemento = entidad;
        resultado.Mensaje = ConstanteComunPE.MODIFICAR_BENEFICIARIO_FINAL;
        return resultado;
    }
}
