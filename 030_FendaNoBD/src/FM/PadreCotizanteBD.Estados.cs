/*
 * Records status changes on a Novedad_MFM row and looks up related data through _fmContexto. Each
 * of the three update methods loads the row whose CODNOVEDAD matches the view model's, sets one
 * pair of motive fields, clears the other pair or both, and calls SaveChangesAsync. The row is
 * loaded as a tracked entity, so only the fields changed in memory are written back. The two
 * lookups read a NovedadPadreCotizante_MFM row by novelty code and an affiliate code by document
 * number and type.
 */
using FendaNo.Modelo.FM;
using Dapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Common;

namespace FendaNo.BD.FM
{
    public partial class PadreCotizanteBD : BaseBD
    {

        public async Task ActualizarPadreCotizanteRadicado(PadreCotizanteViewModel padreCotizante)
        {
            // Validation happens before any database access, so a missing return description or
            // return code throws without loading or changing anything.
            if(string.IsNullOrEmpty(padreCotizante.Novedad.MOTIVODEVOLUCIONDESCRIPCION) || 
                padreCotizante.Novedad.CODMOTIVODEVOLUCION == null)
                throw new ApplicationException("Los campos Descripción Motivo y Motivo de rechazo no pueden ser vacios");

            Novedad_MFM novedad = await _fmContexto.Novedad_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == padreCotizante.Novedad.CODNOVEDAD);
            // Clears the in-process motive pair so that only the return motive remains set on a
            // filed novelty.
            novedad.MOTIVODESCRIPCION = null;
            novedad.CODMOTIVO = null;
            novedad.MOTIVODEVOLUCIONDESCRIPCION = padreCotizante.Novedad.MOTIVODEVOLUCIONDESCRIPCION;
            novedad.CODMOTIVODEVOLUCION = padreCotizante.Novedad.CODMOTIVODEVOLUCION;

            // Priority is 1 only when FALLOJUDICIAL is exactly "S". Null, "N" or a lowercase "s"
            // all give 2.
            if (novedad.FALLOJUDICIAL != "S")
            {
                novedad.ORDENPRIORIDAD = 2;
            }else
            {
                novedad.ORDENPRIORIDAD = 1;
            }

            await _fmContexto.SaveChangesAsync();
        }

        public async Task ActualizarPadreCotizanteEnTramite(PadreCotizanteViewModel padreCotizante)
        {
            if (string.IsNullOrEmpty(padreCotizante.Novedad.MOTIVODESCRIPCION) ||
                padreCotizante.Novedad.CODMOTIVO == null)
                throw new ApplicationException("Los campos Descripción Motivo y Motivo de rechazo no pueden ser vacios");

            Novedad_MFM novedad = await _fmContexto.Novedad_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == padreCotizante.Novedad.CODNOVEDAD);
            // This is the reverse of the filed case: the return motive is cleared and the
            // in-process motive pair is kept.
            novedad.MOTIVODEVOLUCIONDESCRIPCION = null;
            novedad.CODMOTIVODEVOLUCION = null;
            novedad.MOTIVODESCRIPCION = padreCotizante.Novedad.MOTIVODESCRIPCION;
            novedad.CODMOTIVO = padreCotizante.Novedad.CODMOTIVO;

            await _fmContexto.SaveChangesAsync();
        }

        public async Task ActualizarPadreCotizanteRechazadoPorEntidadExterna(PadreCotizanteViewModel padreCotizante)
        {
            // No input is checked here, because this method only clears both motive pairs.
            Novedad_MFM novedad = await _fmContexto.Novedad_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == padreCotizante.Novedad.CODNOVEDAD);
            novedad.MOTIVODESCRIPCION = null;
            novedad.CODMOTIVO = null;
            novedad.MOTIVODEVOLUCIONDESCRIPCION = null;
            novedad.CODMOTIVODEVOLUCION = null;

            await _fmContexto.SaveChangesAsync();
        }

        public async Task<NovedadPadreCotizante_MFM> SeleccionarPadreCotizanteIntermediacionCobroAsync(decimal codNovedad)
        {
            return await _fmContexto.NovedadPadreCotizante_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == codNovedad);
        }

        public async Task<decimal> ObtenerCodAfiliadoPorRadicadoAsync(string numeroDocumento, decimal? codTipoDocumento)
        {
            Afiliado_MFM afiliado = await _fmContexto.Afiliado_MFM
                .FirstOrDefaultAsync(x => x.NUMERODOCUMENTO == numeroDocumento && x.CODTIPODOCUMENTO == codTipoDocumento);

            // Throws rather than returning a default code, so callers never receive 0 for a
            // missing affiliate.
            if (afiliado == null)
                throw new ApplicationException("La novedad no tiene afiliado asociado");

            return afiliado.CODAFILIADO;
        }
    }
}
