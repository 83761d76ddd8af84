/*
 * Body of a retirement or reinstatement novelty: novelty code, document, date and cause. One
 * builder copies five given strings. The other derives them from a beneficiary novelty,
 * translating codes through Homologar and picking the date.
 */
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using System;
using System.Globalization;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class NovedadRetiroReintegro
    {
        public string NoveltyCode { get; set; }
        public string DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string DateNovelty { get; set; }
        public string RetirementCause { get; set; }


        /// <summary>
        /// Copies the arguments unchanged, with no translation or date formatting.
        /// </summary>
        public static NovedadRetiroReintegro AgregarRetiroReintegro(string NoveltyCode, string DocumentType, string DocumentNumber, string DateNovelty, string RetirementCause)
        {
            NovedadRetiroReintegro modelo = new()
            {
                NoveltyCode = NoveltyCode,
                DocumentType = DocumentType,
                DocumentNumber = DocumentNumber,
                DateNovelty = DateNovelty,
                RetirementCause = RetirementCause
            };

            return modelo;
        }
        /// <summary>
        /// Novelty type is translated through table HOSVCONFIG and the document type through
        /// HOSTIPDOC, and the retirement cause is always "14" here, whatever the novelty type.
        /// </summary>
        public static NovedadRetiroReintegro AgregarRetiroReintegro(NovedadBeneficiarioViewModel novedadBeneficiario, string tipoNovedad, AliasNumeroDetPrc aliasNumeroDetPrc,DateTime? fechaDesafiliacion = null)
        {

            // The pt-BR short date pattern writes dates as dd/MM/yyyy with slashes, regardless of
            // the server culture.
            CultureInfo culture = new("pt-BR");
            
            NovedadRetiroReintegro modelo = new()
            {
                NoveltyCode = aliasNumeroDetPrc.Homologar("HOSVCONFIG", tipoNovedad),
                DocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.TIPODOCUMENTO.ToString()),
                DocumentNumber = novedadBeneficiario.NUMERODOCUMENTO.ToString(),
                DateNovelty = DateTime.Today.ToString("d", culture),
                RetirementCause = "14"
            };
            // Date precedence is today, then fechaDesafiliacion, then FECHAEFECTIVARETIRO: each
            // later assignment overwrites the earlier one, so the novelty's own effective date
            // wins when both are set.
            if (fechaDesafiliacion != null) modelo.DateNovelty = fechaDesafiliacion.Value.ToString("d", culture);
            if (novedadBeneficiario.FECHAEFECTIVARETIRO != null) modelo.DateNovelty = novedadBeneficiario.FECHAEFECTIVARETIRO.Value.ToString("d", culture);
            return modelo;
        }
    }
}
