/*
 * Builds the document checklist of a pension or OT prestación by left-joining the configured
 * document types with the files uploaded for it, so each configuration row yields one item with
 * Existe 1 when a file was found and 0 when not. Pension items get criteria only when a phase is
 * passed, while OT items always use the phase that ObtenerFaseOT gives for the prestación.
 * ValidarDocumentosPrestacionPension reuses the pension list without a phase to test the mandatory
 * items. Each criterion's Cumple comes from its own query over the recorded evaluations.
 */
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Documentos de la pensión y de la prestación OT que llama el proceso TO PrestacionDocumentoPrc, con la lógica de sus
    /// homónimas de EvbeLio.PE.BD.PrestacionDocumentoBD sobre el contexto PE.
    /// </summary>
    public partial class PrestacionDocumentoBD_TO
    {
        /// <summary>
        /// Documentos configurados para el tipo de pensión (el dado o el de la prestación) y su trámite, con el archivo cargado
        /// (Existe 1) o no (Existe 0) y, con fase, sus criterios con lo registrado.
        /// </summary>
        public List<PrestacionDocumentoPension_TO> CargarDocumentosPension(decimal codPrestacion, decimal? codTipoPension = null, decimal? fase = null)
        {
            // The pension row supplies the tramite, the state and, when no type is passed, the
            // pension type; without it the method returns an empty list and runs no other query.
            var pension = _peContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (pension == null)
                return new List<PrestacionDocumentoPension_TO>();
            // Only the type can be overridden: with codTipoPension 3 on a pension of type 1, the
            // type 3 configuration is read with the pension's own tramite.
            decimal tipoPension = codTipoPension ?? pension.CODTIPOPENSION;

            // The group join with DefaultIfEmpty is a left outer join, so configured types with no
            // uploaded file still appear with pd null, and two uploaded files of one type give two
            // items. Requiring CODTIPOPENCONVERTIR null keeps only configuration rows that carry
            // no conversion type.
            var lista = (from tt in _peContexto.TDocumentoXTPension_MPE
                         join td in _peContexto.TipoDocumentoPre_MPE on tt.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in _peContexto.PrestacionDocPension_MPE.Where(x => x.CODPRESTACION == codPrestacion) on tt.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where tt.CODTIPOPENSION == tipoPension && tt.CODTIPOTRAMITEPENSION == pension.CODTIPOTRAMITEPENSION && tt.CODTIPOPENCONVERTIR == null
                         select new { tt, td, pd }).ToList();

            // The projection runs in memory over the loaded rows, so the pd null checks work on
            // objects and one criteria query is sent per listed document when a phase is given.
            return lista.Select(x => new PrestacionDocumentoPension_TO
            {
                CodPrestacion = codPrestacion,
                CodEstadoPrestacion = pension.CODESTADOPRESTACIONPENSION,
                CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                EsObligatorio = x.tt.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                NombreFase = fase?.ToString(),
                Criterios = fase.HasValue
                    ? (from c in _peContexto.CriterioDocPension_MPE
                       join cd in _peContexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                       where c.CODTDOCUMENTOXTPENSION == x.tt.CODTDOCUMENTOXTPENSION && c.FASE == fase.Value
                       select new CriterioDocumento_M_TO
                       {
                           // Cumple is the first evaluation recorded for this prestación, document
                           // type, criterion and phase, or the type's default when none is
                           // recorded.
                           CodCriterioDocumento = cd.CODCRITERIODOCUMENTO,
                           CriterioDocumento = cd.CRITERIODOCUMENTO,
                           Cumple = _peContexto.PresDocPenCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.tt.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase.Value).Select(y => y.CUMPLE).FirstOrDefault()
                       }).ToList()
                    : new List<CriterioDocumento_M_TO>()
            }).ToList();
        }

        /// <summary>
        /// Verdadero cuando ningún documento obligatorio de la pensión falta por cargar.
        /// </summary>
        public bool ValidarDocumentosPrestacionPension(decimal codPrestacion, decimal? codTipoPension = null)
        {
            // Passing no phase skips every criteria query. Items count as mandatory only when
            // EsObligatorio is exactly "S"; with two mandatory types and one file loaded the
            // result is false, and an unknown prestación gives an empty list and so true.
            return !CargarDocumentosPension(codPrestacion, codTipoPension, null).Any(x => x.EsObligatorio == "S" && x.Existe == 0);
        }

        /// <summary>
        /// Documentos configurados para el tipo de prestación padre, tipo de prestación y trámite (los dados o los de la
        /// prestación OT), con el archivo cargado (Existe 1) o no (Existe 0) y los criterios de la fase actual
        /// </summary>
        public List<PrestacionDocumentoOT_TO> CargarDocumentosOT(decimal codPrestacion, decimal? codTipoPrestacionPadre = null, decimal? codTipoPrestacion = null, decimal? codTipoTramite = null)
        {
            // An unknown prestación is tolerated: every missing code falls back to 0, the phase to
            // 0 and the state to 0, so only configuration rows keyed with 0 can match.
            var prestacion = _peContexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // With no parent type passed and a prestación whose parent type is 5, tipoPadre is 5;
            // a passed value always wins over the prestación's.
            decimal tipoPadre = codTipoPrestacionPadre ?? prestacion?.CODTIPOPRESTACIONPADRE ?? 0;
            decimal tipoPrestacion = codTipoPrestacion ?? prestacion?.CODTIPOPRESTACION ?? 0;
            decimal tipoTramite = codTipoTramite ?? prestacion?.CODTIPOTRAMITE ?? 0;
            // ObtenerFaseOT runs only when the prestación exists.
            decimal fase = prestacion == null ? 0 : ObtenerFaseOT(codPrestacion);

            var lista = (from cf in _peContexto.PrestacionOTConfigDoc_MPE
                         join td in _peContexto.TipoDocumentoPre_MPE on cf.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in _peContexto.PrestacionDocOT_MPE.Where(x => x.CODPRESTACION == codPrestacion) on cf.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where cf.CODTIPOPRESTACIONPADRE == tipoPadre && cf.CODTIPOPRESTACION == tipoPrestacion && cf.CODTIPOTRAMITE == tipoTramite
                         select new { cf, td, pd }).ToList();

            // NombreFase holds the phase number as text, "0" when the prestación was not found.
            return lista.Select(x => new PrestacionDocumentoOT_TO
            {
                CodPrestacion = codPrestacion,
                CodEstadoPrestacion = prestacion?.CODESTADOPRESTACION ?? 0,
                CodTipoDocumento = x.cf.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                EsObligatorio = x.cf.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                NombreFase = fase.ToString(),
                Criterios = (from c in _peContexto.CriterioDocOT_MPE
                             join cd in _peContexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODPRESTACIONOTCONFIG == x.cf.CODPRESTACIONOTCONFIG && c.FASE == fase
                             select new CriterioDocOT_M_TO
                             {
                                 // Cumple is the first evaluation recorded for this prestación,
                                 // document type, criterion and the current phase, or the type's
                                 // default when none is recorded.
                                 CodCriterioDocumento = cd.CODCRITERIODOCUMENTO,
                                 CriterioDocumento = cd.CRITERIODOCUMENTO,
                                 Cumple = _peContexto.PresDocOTCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.cf.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault()
                             }).ToList()
            }).ToList();
        }
    }
}
