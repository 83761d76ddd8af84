/*
 * Reads and writes the documents attached to a novedad, their per-period payment documents
 * (DocumentoNovMensPago_MFM) and their observations, all through one FMContexto. That context
 * either comes from the Motor or is built from a connection string. Lookups filter by novedad
 * code, document type and, for payment documents, period, and return the first match or null. Each
 * write calls SaveChangesAsync right away. New observations get their code from the table's
 * current maximum plus one.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class NovedadDocumentoBD : BaseBD
    {
        private readonly FMContexto _FMContexto;

        /// <summary>
        /// Uses the context held by the motor, so a save here also persists any other pending
        /// changes tracked by that same context.
        /// </summary>
        public NovedadDocumentoBD(Motor motor)
           : base(motor)
        {
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// Builds a separate context from the given connection string instead of using the motor's.
        /// </summary>
        public NovedadDocumentoBD(Motor motor, string cadenaConexion)
            : base(motor)
        {
            _FMContexto = new FMContexto(motor, cadenaConexion);
        }

        public async Task<List<NovedadDocumento_MFM>> SeleccionarNovedadDocumentoListaAsync(decimal codNovedad)
        {
            return await _FMContexto.NovedadDocumento_MFM.Where(x => x.CODNOVEDAD == codNovedad).ToListAsync();
        }

        /// <summary>
        /// Finds the novedad's first document of type 39 and copies its fields into a new
        /// DocumentoNovMensPago_MFM, with PERIODOPAGO set to the literal "PERIODO" rather than
        /// modelo.PeriodoPago. The copy is not added to the context. Returns null when the novedad
        /// has no type-39 document.
        /// </summary>
        public async Task<DocumentoNovMensPago_MFM> SeleccionarNovedadDocumentoCuponListaAsync(PadreCotizantePagoMensualDetalle modelo)
        {
            var tipoDocumentos = new decimal[] { 39 };
            DocumentoNovMensPago_MFM? documento = null;
            var padresCupon = await _FMContexto.NovedadDocumento_MFM
                .Where(x => x.CODNOVEDAD == modelo.CodNovedad)
                .Where(x => tipoDocumentos.Contains(x.CODTIPODOCUMENTO)).FirstOrDefaultAsync();
            if (padresCupon != null)
                documento = new DocumentoNovMensPago_MFM() { CODNOVEDAD = modelo.CodNovedad, CODTIPODOCUMENTO = padresCupon.CODTIPODOCUMENTO, PERIODOPAGO = "PERIODO", NOMBRE = padresCupon.NOMBRE, NOMBREORIGINAL = padresCupon.NOMBREORIGINAL, RUTA = padresCupon.RUTA, ESVALIDO = padresCupon.ESVALIDO };
            return documento;
        }

        /// <summary>
        /// Reads the payment-document table directly for type 40, also matching modelo.PeriodoPago,
        /// and returns null when nothing matches.
        /// </summary>
        public async Task<DocumentoNovMensPago_MFM> SeleccionarNovedadDocumentoCuponNuevoListaAsync(PadreCotizantePagoMensualDetalle modelo)
        {
            var tipoDocumentos = new decimal[] { 40 };

            return await _FMContexto.DocumentoNovMensPago_MFM.Where(x => x.CODNOVEDAD == modelo.CodNovedad)
                .Where(x => tipoDocumentos.Contains(x.CODTIPODOCUMENTO))
                .Where(x => x.PERIODOPAGO == modelo.PeriodoPago)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns the first row for this novedad and document type, or null when none exists;
        /// EliminarDocumentoAsync relies on this lookup.
        /// </summary>
        public async Task<NovedadDocumento_MFM> SeleccionarAsync(decimal codNovedad, decimal codTipoDocumento)
        {
            return await _FMContexto.NovedadDocumento_MFM.Where(x => x.CODNOVEDAD == codNovedad)
                .Where(x => x.CODTIPODOCUMENTO == codTipoDocumento)
                .FirstOrDefaultAsync();
        }

        public async Task<DocumentoNovMensPago_MFM> SeleccionarMensPagAsync(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            return await _FMContexto.DocumentoNovMensPago_MFM.Where(x => x.CODNOVEDAD == codNovedad)
                .Where(x => x.CODTIPODOCUMENTO == codTipoDocumento)
                .Where(x => x.PERIODOPAGO == periodoPago)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Orders by FECHA descending, so the newest observation comes first.
        /// </summary>
        public async Task<List<NovedadDocumentoObs_MFM>> SeleccionarObservacionListaAsync(decimal codNovedad, decimal codTipoDocumento)
        {
            return await _FMContexto.NovedadDocumentoObs_MFM.Where(x => x.CODNOVEDAD == codNovedad)
                .Where(x => x.CODTIPODOCUMENTO == codTipoDocumento).OrderByDescending(x => x.FECHA).ToListAsync();
        }

        /// <summary>
        /// Loads the tracked row and changes only ESVALIDO, so SaveChangesAsync writes just that
        /// column change.
        /// </summary>
        public async Task ActualizarEsValido(decimal codNovedad, decimal codTipoDocumento, string esValido)
        {
            var modelo = _FMContexto.NovedadDocumento_MFM
                .FirstOrDefault(x => x.CODNOVEDAD == codNovedad && x.CODTIPODOCUMENTO == codTipoDocumento);
            modelo.ESVALIDO = esValido;
            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Runs AnyAsync first because MaxAsync on an empty set cannot produce a value. Example: an
        /// empty table gives 1, and a current maximum of 57 gives 58.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivoObservacionesAsync()
        {
            decimal consecutivo = 0;
            if (await _FMContexto.NovedadDocumentoObs_MFM.AnyAsync())
            {
                consecutivo = await _FMContexto.NovedadDocumentoObs_MFM.MaxAsync(x => x.CODNOVEDADDOCUMENTOOBS);
            }
            return consecutivo + 1;
        }

        public async Task InsertarObservacionesAsync(NovedadDocumentoObs_MFM modelo, string usuario)
        {
            // Overwrites any code, date or user the caller set; FECHA takes the local clock time
            // of the machine running this code.
            modelo.CODNOVEDADDOCUMENTOOBS = await ObtenerConsecutivoObservacionesAsync();
            modelo.FECHA = System.DateTime.Now;
            modelo.USUARIO = usuario;
            await _FMContexto.NovedadDocumentoObs_MFM.AddAsync(modelo);
            await _FMContexto.SaveChangesAsync();
        }

        public async Task InsertarDocumentoAsync(NovedadDocumento_MFM modelo)
        {
            await _FMContexto.NovedadDocumento_MFM.AddAsync(modelo);
            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Does nothing when SeleccionarAsync finds no matching document; otherwise removes that
        /// one row and saves.
        /// </summary>
        public async Task EliminarDocumentoAsync(decimal codNovedad, decimal codTipoDocumento)
        {
            var modelo = await SeleccionarAsync(codNovedad, codTipoDocumento);
            if (modelo != null)
            {
                _FMContexto.NovedadDocumento_MFM.Remove(modelo);
                await _FMContexto.SaveChangesAsync();
            }
        }
    }
}
